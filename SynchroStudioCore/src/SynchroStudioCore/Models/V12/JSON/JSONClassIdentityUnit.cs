/*
 * Pairs JSON class-name strings with the model types they denote, matched by position in two
 * parallel arrays.
 */
using System;
using SynchroStudioCore.Models.V12.Core;

namespace SynchroStudioCore.Models.V12.JSON
{
    public class JSONClassIdentityUnit
    {
        /// <summary>
        /// Each string equals the C# name of the type at the same position in classRef.
        /// </summary>
        public static readonly String classNameNetwork = "TCNetwork";
        public static readonly String classNameNode = "TCNode";
        public static readonly String classNameIntersection = "TCIntersection";
        public static readonly String classNameApproach = "TCApproach";
        public static readonly String classNameLaneGroup = "TCLaneGroup";
        public static readonly String classNameBend = "TCBend";
        public static readonly String classNameSignal = "TCSignal";
        public static readonly String classNameUnsig = "TCUnsig";
        public static readonly String classNamePhase = "TCPhase";
        public static readonly String classNameTimePlan = "TCTimePlan";
        public static readonly String classNameDetectTemplate = "TCDetectTemplate";

        /// <summary>
        /// Order is significant: entry i here must correspond to classRef[i], so adding, removing
        /// or reordering a name needs the same change in classRef.
        /// </summary>
        public static readonly String[] classNames = { classNameNetwork,
                                                classNameNode,
                                                classNameIntersection,
                                                classNameApproach ,
                                                classNameLaneGroup,
                                                classNameBend,
                                                classNameSignal,
                                                classNameUnsig,
                                                classNamePhase,
                                                classNameTimePlan,
                                                classNameDetectTemplate};
        /// <summary>
        /// The setter is public, so this array can be replaced at runtime. A replacement must keep
        /// the same length and order as classNames, or the pairing breaks.
        /// </summary>
        public static Type[] classRef { get; set; } = { typeof(TCNetwork), typeof(TCNode), typeof(TCIntersection), typeof(TCApproach), typeof(TCLaneGroup), typeof(TCBend), typeof(TCSignal), typeof(TCUnsig), typeof(TCPhase), typeof(TCTimePlan), typeof(TCDetectTemplate) };
    }
}
