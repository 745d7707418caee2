/*
 * Pairs each core model class name string with its runtime Type, so a class named in JSON can be
 * mapped to the Type to create or check. The two arrays are parallel: index i of classNames names
 * the type at index i of classRef, and each string spells the same name as its type.
 */
using System;
using SynchroStudio.Models.V12.Core;

namespace SynchroStudio.Models.V12.Json
{
    public class JSONClassIdentityUnit
    {
        public JSONClassIdentityUnit()
        {
        }

        public static readonly string classNameNetwork = "TCNetwork";

        public static readonly string classNameNode = "TCNode";

        public static readonly string classNameIntersection = "TCIntersection";

        public static readonly string classNameApproach = "TCApproach";

        public static readonly string classNameLaneGroup = "TCLaneGroup";

        public static readonly string classNameBend = "TCBend";

        public static readonly string classNameSignal = "TCSignal";

        public static readonly string classNameUnsig = "TCUnsig";

        public static readonly string classNamePhase = "TCPhase";

        public static readonly string classNameTimePlan = "TCTimePlan";

        public static readonly string classNameDetectTemplate = "TCDetectTemplate";

        /// <summary>
        /// Order matters: entry i must match classRef[i] (for example, index 3 is "TCApproach" and
        /// typeof(TCApproach)), so any addition, removal or reorder here needs the same change in
        /// classRef.
        /// </summary>
        public static readonly string[] classNames = new string[]
        {
            JSONClassIdentityUnit.classNameNetwork,
            JSONClassIdentityUnit.classNameNode,
            JSONClassIdentityUnit.classNameIntersection,
            JSONClassIdentityUnit.classNameApproach,
            JSONClassIdentityUnit.classNameLaneGroup,
            JSONClassIdentityUnit.classNameBend,
            JSONClassIdentityUnit.classNameSignal,
            JSONClassIdentityUnit.classNameUnsig,
            JSONClassIdentityUnit.classNamePhase,
            JSONClassIdentityUnit.classNameTimePlan,
            JSONClassIdentityUnit.classNameDetectTemplate
        };

        /// <summary>
        /// This property has a public setter, so it can be replaced at run time; any replacement
        /// must keep the same length and order as classNames, or lookups by shared index pair a
        /// name with the wrong type.
        /// </summary>
        public static Type[] classRef { get; set; } = new Type[]
        {
            typeof(TCNetwork),
            typeof(TCNode),
            typeof(TCIntersection),
            typeof(TCApproach),
            typeof(TCLaneGroup),
            typeof(TCBend),
            typeof(TCSignal),
            typeof(TCUnsig),
            typeof(TCPhase),
            typeof(TCTimePlan),
            typeof(TCDetectTemplate)
        };
    }
}
