using SynchroStudio.Models;
using SynchroStudio.Models.V12.Core;
using System;
using System.Runtime.InteropServices;
using System.Collections.Generic;
using SynchroStudio.Models.V12.Models.NetModels;
using System.Runtime;
using SynchroStudio.Models.V12.Models.SynNetModels;
using Newtonsoft.Json;
using System.Linq;

namespace modelATMSIntegration
{
	public class modelATMSIntegrationUnit
	{

		#region Constants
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

		#region FileStatus Const
		/// <summary>
		/// This is a Synchro Studio file that has never been opened in the ATC Integration.
		/// </summary>
		public static readonly int FileStatusNew = 0;
		/// <summary>
		/// This is a Synchro Studio file that has a been opened in the ATC Integration but not imported.
		/// </summary>
		public static readonly int FileStatusNotImported = 1;
		/// <summary>
		/// This is a Synchro Studio file that has a been imported.
		/// </summary>
		public static readonly int FileStatusImported = 2;
		#endregion
		#endregion


		#region Public Methods
		/// <summary>
		/// Function that avoids division by 0 that can occur with the tsocat
		/// </summary>
		/// <param name="aDivisor"></param>
		/// <returns></returns>
		public static double SafeDiv10(int aDivisor)
		{
			double result = 0;
			// The divisor here is always the constant 10, so an input of 0 gives 0.0; for example
			// 125 gives 12.5.
			result = ((double)aDivisor) / 10d;
			return result;
		}

		/// <summary>
		/// This function converts an Int array to a list of Int arrays that represent overlaps. Overlap may seem confusing because they're
		/// each Int arrays representing multiple overlaps. Strongly consider changing this to a class or struct for that reason. However,
		/// since this makes the overall Synchro Studio project dependent on ATC IntegrationVS project, it needs to go under re-architecting
		/// Synchro Studio project into smaller ones.
		///	</summary>
		///	<param name="aInput">Each overlap is represented by the phase with the protection, phase getting the permissive, </param>
		///	<param name="aOverlapSet">If the overlap is not in the list already a new array is generated and added to the list</param>
		public static void SetOverlapForArray(int[] aInput, List<int[]> aOverlapSet)
		{
			// Both aInput and aOverlapSet must be non-null, since aInput.Length and
			// aOverlapSet.Any are called on them directly.
			int intVar = 0;
			int intArrayIndex = 0;
			int[] outOverlap = new int[modelATMSIntegrationUnit.PhaseMax-1 + 1];

			//Fill in array with 0s
			outOverlap = System.Linq.Enumerable.Repeat(0, Marshal.SizeOf(typeof(int)) * 32).ToArray();
			//Compare ones that are there
			intArrayIndex = 0;
			intVar = 0;
			// Copies only positive entries to the front, keeping their input order and dropping
			// zeros and negatives; for example {0,2,0,6} becomes {2,6,0,...}. Order matters, so
			// {6,2} does not match {2,6}.
			while (intVar <= aInput.Length - 1)
			{
				if (aInput[intVar] > 0)
				{
					outOverlap[intArrayIndex] = aInput[intVar];
					intArrayIndex++;
				}
				intVar++;
			}
			//If there are at least two phases and the new overlap is not already in the set, add it
			if (intArrayIndex > 1 && !aOverlapSet.Any(existing => existing != null && existing.SequenceEqual(outOverlap)))
			{
				// The caller's list is changed in place; nothing is returned.
				aOverlapSet.Add(outOverlap);
			}
		}
		#endregion
	}
}
