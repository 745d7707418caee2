/*
 * Provides static lookup values: index constants with matching "Gr[n]" field names, plus a static
 * list that initialization creates and the finalizer clears.
 */
using System.Collections.Generic;
namespace SynPhaseWindFrm
{
    public class SynPhaseWindFrmUnit
    {
        public void initialization()
        {
            // TempList is static, so each call replaces the one list shared by all instances.
            TempList = new List<object>();
        }

        //~~~~~~~~~~~~~~ Destroyers ~~~~~~~~~~~
        ~SynPhaseWindFrmUnit()
        {
            // Since the list is static, finalizing any instance clears it for every other
            // instance.
            TempList = null;
        }

        public static readonly string[] TermCodes2 = {"sk", "mn", "gp", "sg", "hd", "mx", "pd", "mr", "dw", "cd"};
        public static readonly int Gr90Index = 0;
        public static readonly int Gr70Index = 1;
        public static readonly int Gr50Index = 2;
        public static readonly int Gr30Index = 3;
        public static readonly int Gr10Index = 4;
        /// <summary>
        /// Gives "Gr[0]"; static initializers run in declaration order, so the index is already set
        /// here.
        /// </summary>
        public static readonly string Gr90FieldName = string.Format("Gr[{0}]", Gr90Index);
        public static readonly string Gr70FieldName = string.Format("Gr[{0}]", Gr70Index);
        public static readonly string Gr50FieldName = string.Format("Gr[{0}]", Gr50Index);
        public static readonly string Gr30FieldName = string.Format("Gr[{0}]", Gr30Index);
        public static readonly string Gr10FieldName = string.Format("Gr[{0}]", Gr10Index);

        public static List<object> TempList { get; set; } = null;
    }

}
