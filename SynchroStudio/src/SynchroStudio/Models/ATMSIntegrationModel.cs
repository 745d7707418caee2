/*
 * Holds shared constants for an ATMS integration feature (a phase limit, user-facing error and
 * warning texts, two status file names and numeric file status codes) plus two static helpers.
 * SafeDiv10 divides an integer by 10 as a double. SetOverlapForArray gathers the positive phase
 * numbers of one input array and appends them to a caller-owned list of overlap sets when they
 * form a new set. The helpers keep no state of their own; the list passed in is the only thing
 * they change.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.V12.Core;
using SynchroStudio.Common.SupportClasses;

namespace SynchroStudio.Models
{
    public class ATMSIntegrationModel
    {
        public static readonly int PhaseMax = 32;
        public static readonly string ErrorMsgNotSignalized = "This feature is supported for signalized intersections only.";
        public static readonly string ErrorMsgNotFixedOrFloat = "The coordination mode must be Fixed or Float.";
        public static readonly string ErrorMsgReferenceToNotValid = "Supported \"Reference To\" settings are \"TS2 First Green\" and \"Begin of Yellow\".";
        public static readonly string ErrorMsgPhasesDontMatch = "The assigned phase numbers for the selected intersection must match the enabled phases in the ATMS.now timing plan.";
        public static readonly string ErrorControllerPhasesMismatch = "Controller phases not in Synchro: ";
        public static readonly string ErrorSynchroPhasesMismatch = "Synchro phases not in Controller: ";
        public static readonly string ErrorMsgNoControllerID = "Controller ID is required for import.";
        public static readonly string ErrorNodeIDNotPresent = "Node ID requested to be imported is not present in the Synchro file.";
        public static readonly string WarningMsgOverlapsDontMatch = "The overlaps in Synchro do not match the controller.";
        public static readonly string ErrorIntersectionNameBlank = "Intersection name must not be blank. Enter Street Names in the Lane Settings.";
        public static readonly string ImportedStatusFileName = "importedguids.dat";
        public static readonly string ViewedStatusFileName = "viewedguids.dat";

        public static readonly int FileStatusNew = 0;
        public static readonly int FileStatusNotImported = 1;
        public static readonly int FileStatusImported = 2;

        /// <summary>
        /// Example: 25 gives 2.5, where integer division would give 2.
        /// </summary>
        public static double SafeDiv10(int aDivisor)
        {
            //Convert to Double before dividing to avoid integer division resulting in 0
            return (double)aDivisor / 10.0;
        }

        /// <summary>
        /// Changes aOverlapSet in place; aInput must not be null, and zero or negative entries are
        /// ignored.
        /// </summary>
        public static void SetOverlapForArray(int[] aInput, List<int[]> aOverlapSet)
        {
            int xNum = 0;
            int[] xOverlapArray = new int[PhaseMax];

            //initialize to 0, SizeOf(integer(0)) * 32
            xOverlapArray = Enumerable.Repeat(0, System.Runtime.InteropServices.Marshal.SizeOf(typeof(int)) * 32).ToArray();
            // Positive entries are copied to the front in their original order, so {0, 3, 0, 7}
            // yields 3, 7 followed by zeros, with xNum ending at 2.
            for (var i = 0; i <= aInput.Length - 1; i++)
            {
                if (aInput[i] > 0)
                {
                    xOverlapArray[xNum] = aInput[i];
                    xNum++;
                }
            }
            // A set is added only when it has at least two phases and no non-null entry already
            // matches it element by element; SequenceEqual compares order, so {3, 7} and {7, 3}
            // count as different sets.
            if (xNum > 1 && !aOverlapSet.Any(xExisting => xExisting != null && xExisting.SequenceEqual(xOverlapArray)))
            {
                aOverlapSet.Add(xOverlapArray);
            }
        }
    }
}
