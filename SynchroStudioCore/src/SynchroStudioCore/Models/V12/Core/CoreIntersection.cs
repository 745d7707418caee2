/*
 * An intersection node named after the streets on its legs. Get3Names collects up to three
 * distinct, non-empty approach names in the order of CoreApproach.APPROACH_BY_CIRCLE_ORDER.
 * GetIntName and GetIntNameEx build display names from the first two.
 */
using System;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.V12.Interfaces;
using SynchroStudioCore.Models.V12.Factories;

namespace SynchroStudioCore.Models.V12.Core
{
    // A node with traffic control: its legs carry named streets.
    public partial class CoreIntersection : CoreNode, ICoreIntersection
    {
        public CoreIntersection(IBaseClass own, IBaseClass net) : base(own, net)
        {
        }

        public CoreIntersection(IBaseClass own, IBaseClass a_net, int idNum) : base(own, a_net, idNum)
        {
        }

        public override eObjType objectType()
        {
            return eObjType.OT_INT;
        }

        // Up to three different street names of the legs.
        public void Get3Names(ref string nme, ref string nme2, ref string nme3)
        {
            // Empty names and names already taken are skipped. Once three distinct names are
            // found, any further ones are ignored.
            nme = nme2 = nme3 = string.Empty;
            foreach (int d in CoreApproach.APPROACH_BY_CIRCLE_ORDER)
            {
                string s = GetApproachName(d);
                if (s.Length == 0 || s == nme || s == nme2 || s == nme3)
                {
                    continue;
                }
                if (nme.Length == 0) nme = s;
                else if (nme2.Length == 0) nme2 = s;
                else if (nme3.Length == 0) nme3 = s;
            }
        }

        public override string GetIntName(bool bDisp)
        {
            string a = string.Empty, b = string.Empty, c = string.Empty;
            Get3Names(ref a, ref b, ref c);
            // For example, "Main" and "Oak" give "Main & Oak", and a single name is used alone.
            // With no names the result is "Int #" plus the node id only when bDisp is true;
            // otherwise it is empty.
            string name = b.Length > 0 ? a + " & " + b : a;
            return name.Length == 0 && bDisp ? "Int #" + mNodeId : name;
        }

        public override string GetIntNameEx(bool bNodeNumber)
        {
            // Always calls GetIntName with bDisp false, so an intersection without street names
            // gives just "7: " or an empty string rather than "Int #7".
            string name = GetIntName(false);
            return bNodeNumber ? mNodeId + ": " + name : name;
        }
    }
}
