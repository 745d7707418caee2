/*
 * Checks an approach index and a lane index against an HCM input pointer of any edition by reading
 * its nested data through reflection instead of through the edition's own types. Each public
 * overload, for two-way and all-way stop-control inputs of three editions, forwards to the generic
 * IsValidIndex. That method hands the object to one walk: Value, then IntersectionInformation,
 * then the approachesAtIntersection array. The check therefore depends only on those member names,
 * and an input lacking any of them is reported invalid.
 */
using System;
using System.Reflection;
using SynchroStudioCore.Synchro.Models.HCM.HCM7th.Pointers;
using SynchroStudioCore.Synchro.Models.HCM.HCM6th.Pointers;
using SynchroStudioCore.Synchro.Models.HCM.HCM2010.Pointers;

namespace SynchroStudioPresentation.HCM
{
    public static class HCMValidationHelper
    {
        /// <summary>
        /// T is passed on as object, so a value-type pointer is boxed. Value-type and
        /// reference-type pointers then go through the same reflective walk.
        /// </summary>
        public static bool IsValidIndex<T>(T hcmInPtr, int approachId, int intersectionLaneId, out int approachesCount, out int lanesPerApproach)
        {
            return IsValidIndexInternal(hcmInPtr, approachId, intersectionLaneId, out approachesCount, out lanesPerApproach);
        }
        
        private static bool IsValidIndexInternal(object hcmInPtrObj, int approachId, int intersectionLaneId, out int approachesCount, out int lanesPerApproach)
        {
            // Both outputs start at zero, so every early false leaves them defined.
            // approachesCount is set once the array is found; lanesPerApproach is set only after
            // the approach index passes.
            approachesCount = 0;
            lanesPerApproach = 0;
            
            if (hcmInPtrObj == null)
            {
                return false;
            }

            
            object valueObj = null;
            var ptrType = hcmInPtrObj.GetType();
            // Value is looked up as a public instance property first, and as a public field only
            // if no such property exists.
            var valuePropInfo = ptrType.GetProperty("Value", BindingFlags.Public | BindingFlags.Instance);
            if (valuePropInfo != null)
            {
                valueObj = valuePropInfo.GetValue(hcmInPtrObj);
            }
            else
            {
                var valueFieldInfo = ptrType.GetField("Value", BindingFlags.Public | BindingFlags.Instance);
                if (valueFieldInfo != null)
                {
                    valueObj = valueFieldInfo.GetValue(hcmInPtrObj);
                }
            }

            if (valueObj == null)
            {
                return false;
            }

            
            object intersectionInfoObj = null;
            var valueType = valueObj.GetType();
            // The next two levels try a public field first and a property second, the reverse of
            // the order used for Value.
            var interInfoFieldInfo = valueType.GetField("IntersectionInformation", BindingFlags.Public | BindingFlags.Instance);
            if (interInfoFieldInfo != null)
            {
                intersectionInfoObj = interInfoFieldInfo.GetValue(valueObj);
            }
            else
            {
                var interInfoPropInfo = valueType.GetProperty("IntersectionInformation", BindingFlags.Public | BindingFlags.Instance);
                if (interInfoPropInfo != null)
                {
                    intersectionInfoObj = interInfoPropInfo.GetValue(valueObj);
                }
            }

            if (intersectionInfoObj == null)
            {
                return false;
            }

            
            object approachesObj = null;
            var interInfoType = intersectionInfoObj.GetType();
            var approachesFieldInfo = interInfoType.GetField("approachesAtIntersection", BindingFlags.Public | BindingFlags.Instance);
            if (approachesFieldInfo != null)
            {
                approachesObj = approachesFieldInfo.GetValue(intersectionInfoObj);
            }
            else
            {
                var approachesPropInfo = interInfoType.GetProperty("approachesAtIntersection", BindingFlags.Public | BindingFlags.Instance);
                if (approachesPropInfo != null)
                {
                    approachesObj = approachesPropInfo.GetValue(intersectionInfoObj);
                }
            }

            if (approachesObj == null)
            {
                return false;
            }

            // The approaches member must be an array, of any element type; a non-array object
            // fails here. The array's Length is the approach count.
            var approachesArray = approachesObj as Array;
            if (approachesArray == null)
            {
                return false;
            }

            approachesCount = approachesArray.Length;

            // For example, with 4 approaches, approachId 4 or -1 fails here. The method returns
            // approachesCount 4 with lanesPerApproach still 0.
            if (approachId < 0 || approachId >= approachesCount)
            {
                return false;
            }

            

            // The lane limit is the fixed value 10 and is not read from the data. Lane ids 0
            // through 9 therefore pass for every approach.
            lanesPerApproach = 10;

            if (intersectionLaneId < 0 || intersectionLaneId >= lanesPerApproach)
            {
                return false;
            }

            // For example, 4 approaches with approachId 3 and lane 9 give true with outputs 4 and
            // 10. Lane 10 gives false with the same two outputs.
            return true;
        }
        
        /// <summary>
        /// The TWSC and AWSC overloads differ only in parameter type. All reach the same reflective
        /// walk, so the declared struct does not change which members are read.
        /// </summary>
        public static bool IsValidTWSCIndex(HCM7th_InStructPtrTWSC hcmInPtrTWSC, int approachId, int intersectionLaneId, out int approachesCount, out int lanesPerApproach)
        {
            return IsValidIndex(hcmInPtrTWSC, approachId, intersectionLaneId, out approachesCount, out lanesPerApproach);
        }
        
        public static bool IsValidTWSCIndex(HCM6th_InStructPtrTWSC hcmInPtrTWSC, int approachId, int intersectionLaneId, out int approachesCount, out int lanesPerApproach)
        {
            return IsValidIndex(hcmInPtrTWSC, approachId, intersectionLaneId, out approachesCount, out lanesPerApproach);
        }

        public static bool IsValidTWSCIndex(HCM2010_InStructPtrTWSC hcmInPtrTWSC, int approachId, int intersectionLaneId, out int approachesCount, out int lanesPerApproach)
        {
            return IsValidIndex(hcmInPtrTWSC, approachId, intersectionLaneId, out approachesCount, out lanesPerApproach);
        }
        
        public static bool IsValidAWSCIndex(HCM7th_InStructPtrAWSC hcmInPtrAWSC, int approachId, int intersectionLaneId, out int approachesCount, out int lanesPerApproach)
        {
            return IsValidIndex(hcmInPtrAWSC, approachId, intersectionLaneId, out approachesCount, out lanesPerApproach);
        }
        
        public static bool IsValidAWSCIndex(HCM6th_InStructPtrAWSC hcmInPtrAWSC, int approachId, int intersectionLaneId, out int approachesCount, out int lanesPerApproach)
        {
            return IsValidIndex(hcmInPtrAWSC, approachId, intersectionLaneId, out approachesCount, out lanesPerApproach);
        }

        public static bool IsValidAWSCIndex(HCM2010_InStructPtrAWSC hcmInPtrAWSC, int approachId, int intersectionLaneId, out int approachesCount, out int lanesPerApproach)
        {
            return IsValidIndex(hcmInPtrAWSC, approachId, intersectionLaneId, out approachesCount, out lanesPerApproach);
        }
    }
}
