/*
 * Writes one intersection's signal input record to a fixed text file, and answers two yes/no
 * questions about which lane groups exist on the approaches served by phases 2, 4, 6 and 8.
 * WriteToTextFile lays out the file as blocks, each a quoted header line followed by one value per
 * line, in a fixed order a reader must follow exactly. The two check methods work only on the
 * static lane-group arrays and approach indexes of HCM6thSignalSupportUnit. Those arrays and
 * indexes must therefore be filled before either check is called. The writer shares no state with
 * the two checks.
 */
using System;
using System.Text;
using System.IO;
using HCM6thSignalSupport;
using HCM6th;
using AdditionalClasses;


namespace HCM6thSignalSupport_ParseData
{
/// <summary>
/// Holds only static methods and keeps no instance state, so each call depends only on its argument
/// and on the static arrays it reads.
/// </summary>
public class HCM6thSignalSupport_ParseDataUnit
{
	/// <summary>
	/// The output is a flat list with no separators beyond newlines: 9 lines per phase array
	/// (indexes 0 to 8) and 19 lines per movement array (indexes 0 to 18). Reordering, adding or
	/// dropping a block shifts every later value for whatever reads the file back.
	/// </summary>
	public static void WriteToTextFile(HCM6th.T_HCM6th_SIGNAL_IN parameters)

		{
		// Only row 1 of each two-dimensional array is exported. NbrIntersections is written as a
		// value but never drives a loop, so other intersections are not written even when it is
		// greater than 1.
		const int IntersectionIndex = 1;
		// The path is fixed, so each call replaces whatever the previous call wrote.
		string fileName = "C:/SynchroOutput.txt";
		FileStream output = null;

		// Any existing file is removed first; FileMode.Create below would also truncate it, so the
		// file ends up holding only this call's output either way.
		if (File.Exists(fileName)==true)
			DelphiFunctions.DeleteFile(fileName);

		FileInfo f=new FileInfo("C:/SynchroOutput.txt");
		// The single stream stays open across all the blocks below and is released only by the
		// Close at the end of the method.
		output=File.Open(fileName, FileMode.Create);

		// Each write encodes the same string twice, once for the bytes and once for the count;
		// both encodings are identical, so the whole line is written. Lines end with a bare "\n"
		// and no carriage return.
		output.Write(  Encoding.UTF8.GetBytes( "\"AreaType\""+"\n" ) , 0,  Encoding.UTF8.GetBytes( "\"AreaType\""+"\n" ).Length );

		// String fields such as AreaType and Phase2Direction are wrapped in double quotes, like
		// the headers. Fields passed through Convert.ToString are written bare, formatted with the
		// current culture.
		output.Write(Encoding.UTF8.GetBytes("\"" + parameters.AreaType + "\"" + "\n"), 0, Encoding.UTF8.GetBytes("\"" + parameters.AreaType + "\"" + "\n").Length);

		output.Write(Encoding.UTF8.GetBytes("\"Phase2Direction\"" + "\n"), 0, Encoding.UTF8.GetBytes("\"Phase2Direction\"" + "\n").Length);
		output.Write(Encoding.UTF8.GetBytes("\"" + parameters.Phase2Direction + "\"" + "\n"), 0, Encoding.UTF8.GetBytes("\"" + parameters.Phase2Direction + "\"" + "\n").Length);


		output.Write(Encoding.UTF8.GetBytes("\"MultiPeriod\"" + "\n"), 0, Encoding.UTF8.GetBytes("\"MultiPeriod\"" + "\n").Length);
		// MultiPeriod is written unquoted, so a reader can tell it apart from the quoted string
		// values above it.
		output.Write(Encoding.UTF8.GetBytes(Convert.ToString(parameters.MultiPeriod) + "\n"), 0, Encoding.UTF8.GetBytes(Convert.ToString(parameters.MultiPeriod) + "\n").Length);


		output.Write(Encoding.UTF8.GetBytes("\"NbrIntersections\"" + "\n"), 0, Encoding.UTF8.GetBytes("\"NbrIntersections\"" + "\n").Length);
		// This count is recorded for the reader only; the loops below do not depend on it.
		output.Write(Encoding.UTF8.GetBytes(Convert.ToString(parameters.NbrIntersections) + "\n"), 0, Encoding.UTF8.GetBytes(Convert.ToString(parameters.NbrIntersections) + "\n").Length);

		// Per-phase blocks start here. Each loops the phase index from 0 through 8 inclusive, so
		// slot 0 is written too, giving 9 value lines per block.
		output.Write(Encoding.UTF8.GetBytes("\"PhaseMovementN\"" + "\n"), 0, Encoding.UTF8.GetBytes("\"PhaseMovementN\"" + "\n").Length);

		for (int PhaseIndex1 = 0; PhaseIndex1 <= 8; PhaseIndex1++)
			{	   		   		   
			// Movement values are written quoted because they are treated as strings, unlike the
			// numeric phase blocks from PhaseProtRightN on.
			output.Write(Encoding.UTF8.GetBytes("\"" + parameters.PhaseMovementN[IntersectionIndex, PhaseIndex1] + "\"" + "\n"), 0, Encoding.UTF8.GetBytes("\"" + parameters.PhaseMovementN[IntersectionIndex, PhaseIndex1] + "\"" + "\n").Length);
		}


		// Written the same way as the movement block: 9 quoted lines from row 1.
		output.Write(Encoding.UTF8.GetBytes("\"PhaseSequenceN\"" + "\n"), 0, Encoding.UTF8.GetBytes("\"PhaseSequenceN\"" + "\n").Length);
		for (int PhaseIndex2 = 0; PhaseIndex2 <= 8; PhaseIndex2++)
			{
			output.Write(Encoding.UTF8.GetBytes("\"" + parameters.PhaseSequenceN[IntersectionIndex, PhaseIndex2] + "\"" + "\n"), 0, Encoding.UTF8.GetBytes("\"" + parameters.PhaseSequenceN[IntersectionIndex, PhaseIndex2] + "\"" + "\n").Length);

			}

		// Left-turn mode is likewise written as 9 quoted lines.
		output.Write(Encoding.UTF8.GetBytes("\"PhaseLeftModeN\"" + "\n"), 0, Encoding.UTF8.GetBytes("\"PhaseLeftModeN\"" + "\n").Length);
		for (int PhaseIndex3 = 0; PhaseIndex3 <= 8; PhaseIndex3++)
			{
			output.Write(Encoding.UTF8.GetBytes("\"" + parameters.PhaseLeftModeN[IntersectionIndex, PhaseIndex3] + "\"" + "\n"), 0, Encoding.UTF8.GetBytes("\"" + parameters.PhaseLeftModeN[IntersectionIndex, PhaseIndex3] + "\"" + "\n").Length);

			}

		// From this block on, every per-phase value goes through Convert.ToString and is written
		// without quotes.
		output.Write(Encoding.UTF8.GetBytes("\"PhaseProtRightN\"" + "\n"), 0, Encoding.UTF8.GetBytes("\"PhaseProtRightN\"" + "\n").Length);
		for (int PhaseIndex4 = 0; PhaseIndex4 <= 8; PhaseIndex4++)
			{
			output.Write(Encoding.UTF8.GetBytes(Convert.ToString(parameters.PhaseProtRightN[IntersectionIndex, PhaseIndex4]) + "\n"), 0, Encoding.UTF8.GetBytes(Convert.ToString(parameters.PhaseProtRightN[IntersectionIndex, PhaseIndex4]) + "\n").Length);
			}

		// The header text is "PhasePassTime" while the field is PhasePassTimeN; a reader matching
		// on headers sees this header text, not the field name.
		output.Write(Encoding.UTF8.GetBytes("\"PhasePassTime\"" + "\n"), 0, Encoding.UTF8.GetBytes("\"PhasePassTime\"" + "\n").Length);
		for (int PhaseIndex5 = 0; PhaseIndex5 <= 8; PhaseIndex5++)
			{
			output.Write(Encoding.UTF8.GetBytes(Convert.ToString(parameters.PhasePassTimeN[IntersectionIndex, PhaseIndex5]) + "\n"), 0, Encoding.UTF8.GetBytes(Convert.ToString(parameters.PhasePassTimeN[IntersectionIndex, PhaseIndex5]) + "\n").Length);
			}

		// Same 9-line numeric pattern, read from PhaseMaxGreenN row 1.
		output.Write(Encoding.UTF8.GetBytes("\"PhaseMaxGreenN\"" + "\n"), 0, Encoding.UTF8.GetBytes("\"PhaseMaxGreenN\"" + "\n").Length);
		for (int PhaseIndex6 = 0; PhaseIndex6 <= 8; PhaseIndex6++)
			{
			output.Write(Encoding.UTF8.GetBytes(Convert.ToString(parameters.PhaseMaxGreenN[IntersectionIndex, PhaseIndex6]) + "\n"), 0, Encoding.UTF8.GetBytes(Convert.ToString(parameters.PhaseMaxGreenN[IntersectionIndex, PhaseIndex6]) + "\n").Length);
			}

		// Same 9-line numeric pattern for PhaseMinGreenN.
		output.Write(Encoding.UTF8.GetBytes("\"PhaseMinGreenN\"" + "\n"), 0, Encoding.UTF8.GetBytes("\"PhaseMinGreenN\"" + "\n").Length);
		for (int PhaseIndex7 = 0; PhaseIndex7 <= 8; PhaseIndex7++)
			{
			output.Write(Encoding.UTF8.GetBytes(Convert.ToString(parameters.PhaseMinGreenN[IntersectionIndex, PhaseIndex7]) + "\n"), 0, Encoding.UTF8.GetBytes(Convert.ToString(parameters.PhaseMinGreenN[IntersectionIndex, PhaseIndex7]) + "\n").Length);
			}

		// Same 9-line numeric pattern for PhaseYellowN.
		output.Write(Encoding.UTF8.GetBytes("\"PhaseYellowN\"" + "\n"), 0, Encoding.UTF8.GetBytes("\"PhaseYellowN\"" + "\n").Length);
		for (int PhaseIndex8 = 0; PhaseIndex8 <= 8; PhaseIndex8++)
			{
			output.Write(Encoding.UTF8.GetBytes(Convert.ToString(parameters.PhaseYellowN[IntersectionIndex, PhaseIndex8]) + "\n"), 0, Encoding.UTF8.GetBytes(Convert.ToString(parameters.PhaseYellowN[IntersectionIndex, PhaseIndex8]) + "\n").Length);
			}

		// The header is spelled "PhaseInterGreenN" while the field is PhaseIntergreenN; the header
		// text is what appears in the file.
		output.Write(Encoding.UTF8.GetBytes("\"PhaseInterGreenN\"" + "\n"), 0, Encoding.UTF8.GetBytes("\"PhaseInterGreenN\"" + "\n").Length);
		for (int PhaseIndex9 = 0; PhaseIndex9 <= 8; PhaseIndex9++)
			{
			output.Write(Encoding.UTF8.GetBytes(Convert.ToString(parameters.PhaseIntergreenN[IntersectionIndex, PhaseIndex9]) + "\n"), 0, Encoding.UTF8.GetBytes(Convert.ToString(parameters.PhaseIntergreenN[IntersectionIndex, PhaseIndex9]) + "\n").Length);
			}

		// Same 9-line numeric pattern for PhaseRedClearN.
		output.Write(Encoding.UTF8.GetBytes("\"PhaseRedClearN\"" + "\n"), 0, Encoding.UTF8.GetBytes("\"PhaseRedClearN\"" + "\n").Length);
		for (int PhaseIndex10 = 0; PhaseIndex10 <= 8; PhaseIndex10++)
			{
			output.Write(Encoding.UTF8.GetBytes(Convert.ToString(parameters.PhaseRedClearN[IntersectionIndex, PhaseIndex10]) + "\n"), 0, Encoding.UTF8.GetBytes(Convert.ToString(parameters.PhaseRedClearN[IntersectionIndex, PhaseIndex10]) + "\n").Length);
			}

		// Same 9-line numeric pattern for PhasePedGreenN.
		output.Write(Encoding.UTF8.GetBytes("\"PhasePedGreenN\"" + "\n"), 0, Encoding.UTF8.GetBytes("\"PhasePedGreenN\"" + "\n").Length);
		for (int PhaseIndex11 = 0; PhaseIndex11 <= 8; PhaseIndex11++)
			{
			output.Write(Encoding.UTF8.GetBytes(Convert.ToString(parameters.PhasePedGreenN[IntersectionIndex, PhaseIndex11]) + "\n"), 0, Encoding.UTF8.GetBytes(Convert.ToString(parameters.PhasePedGreenN[IntersectionIndex, PhaseIndex11]) + "\n").Length);
			}

		// The recall blocks (to max, to pedestrian, on) each follow the same 9-line numeric
		// pattern.
		output.Write(Encoding.UTF8.GetBytes("\"PhaseRecall2MaxN\"" + "\n"), 0, Encoding.UTF8.GetBytes("\"PhaseRecall2MaxN\"" + "\n").Length);
		for (int PhaseIndex12 = 0; PhaseIndex12 <= 8; PhaseIndex12++)
			{
			output.Write(Encoding.UTF8.GetBytes(Convert.ToString(parameters.PhaseRecall2MaxN[IntersectionIndex, PhaseIndex12]) + "\n"), 0, Encoding.UTF8.GetBytes(Convert.ToString(parameters.PhaseRecall2MaxN[IntersectionIndex, PhaseIndex12]) + "\n").Length);
			}
		output.Write(Encoding.UTF8.GetBytes("\"PhaseRecall2PedN\"" + "\n"), 0, Encoding.UTF8.GetBytes("\"PhaseRecall2PedN\"" + "\n").Length);
		for (int PhaseIndex13 = 0; PhaseIndex13 <= 8; PhaseIndex13++)
			{
			output.Write(Encoding.UTF8.GetBytes(Convert.ToString(parameters.PhaseRecall2PedN[IntersectionIndex, PhaseIndex13]) + "\n"), 0, Encoding.UTF8.GetBytes(Convert.ToString(parameters.PhaseRecall2PedN[IntersectionIndex, PhaseIndex13]) + "\n").Length);
			}

		output.Write(Encoding.UTF8.GetBytes("\"PhaseRecallOnN\"" + "\n"), 0, Encoding.UTF8.GetBytes("\"PhaseRecallOnN\"" + "\n").Length);
		for (int PhaseIndex14 = 0; PhaseIndex14 <= 8; PhaseIndex14++)
			{
			output.Write(Encoding.UTF8.GetBytes(Convert.ToString(parameters.PhaseRecallOnN[IntersectionIndex, PhaseIndex14]) + "\n"), 0, Encoding.UTF8.GetBytes(Convert.ToString(parameters.PhaseRecallOnN[IntersectionIndex, PhaseIndex14]) + "\n").Length);
			}

		// Same 9-line numeric pattern for PhaseDualEntryN.
		output.Write(Encoding.UTF8.GetBytes("\"PhaseDualEntryN\"" + "\n"), 0, Encoding.UTF8.GetBytes("\"PhaseDualEntryN\"" + "\n").Length);
		for (int PhaseIndex15 = 0; PhaseIndex15 <= 8; PhaseIndex15++)
			{
			output.Write(Encoding.UTF8.GetBytes(Convert.ToString(parameters.PhaseDualEntryN[IntersectionIndex, PhaseIndex15]) + "\n"), 0, Encoding.UTF8.GetBytes(Convert.ToString(parameters.PhaseDualEntryN[IntersectionIndex, PhaseIndex15]) + "\n").Length);
			}

		// Same 9-line numeric pattern for PhaseGapOutN.
		output.Write(Encoding.UTF8.GetBytes("\"PhaseGapOutN\"" + "\n"), 0, Encoding.UTF8.GetBytes("\"PhaseGapOutN\"" + "\n").Length);
		for (int PhaseIndex16 = 0; PhaseIndex16 <= 8; PhaseIndex16++)
			{
			output.Write(Encoding.UTF8.GetBytes(Convert.ToString(parameters.PhaseGapOutN[IntersectionIndex, PhaseIndex16]) + "\n"), 0, Encoding.UTF8.GetBytes(Convert.ToString(parameters.PhaseGapOutN[IntersectionIndex, PhaseIndex16]) + "\n").Length);
			}

		// Same 9-line numeric pattern for PhaseDallasN.
		output.Write(Encoding.UTF8.GetBytes("\"PhaseDallasN\"" + "\n"), 0, Encoding.UTF8.GetBytes("\"PhaseDallasN\"" + "\n").Length);
		for (int PhaseIndex17 = 0; PhaseIndex17 <= 8; PhaseIndex17++)
			{
			output.Write(Encoding.UTF8.GetBytes(Convert.ToString(parameters.PhaseDallasN[IntersectionIndex, PhaseIndex17]) + "\n"), 0, Encoding.UTF8.GetBytes(Convert.ToString(parameters.PhaseDallasN[IntersectionIndex, PhaseIndex17]) + "\n").Length);
			}

		// Unlike most other headers, this one has no trailing N, matching its field name.
		output.Write(Encoding.UTF8.GetBytes("\"TimerProtPermWithShared\"" + "\n"), 0, Encoding.UTF8.GetBytes("\"TimerProtPermWithShared\"" + "\n").Length);
		for (int PhaseIndex18 = 0; PhaseIndex18 <= 8; PhaseIndex18++)
			{
			output.Write(Encoding.UTF8.GetBytes(Convert.ToString(parameters.TimerProtPermWithShared[IntersectionIndex, PhaseIndex18]) + "\n"), 0, Encoding.UTF8.GetBytes(Convert.ToString(parameters.TimerProtPermWithShared[IntersectionIndex, PhaseIndex18]) + "\n").Length);
			}

		// Per-movement blocks start here. Each loops 0 through 18 inclusive, so every block is 19
		// lines rather than 9.
		output.Write(Encoding.UTF8.GetBytes("\"IntVolumeN\"" + "\n"), 0, Encoding.UTF8.GetBytes("\"IntVolumeN\"" + "\n").Length);
		for (int MovementIndex1 = 0; MovementIndex1 <= 18; MovementIndex1++)
			{
			output.Write(Encoding.UTF8.GetBytes(Convert.ToString(parameters.IntVolumeN[IntersectionIndex, MovementIndex1]) + "\n"), 0, Encoding.UTF8.GetBytes(Convert.ToString(parameters.IntVolumeN[IntersectionIndex, MovementIndex1]) + "\n").Length);
			}

		// Same 19-line numeric pattern for IntRTORVolumeN.
		output.Write(Encoding.UTF8.GetBytes("\"IntRTORVolumeN\"" + "\n"), 0, Encoding.UTF8.GetBytes("\"IntRTORVolumeN\"" + "\n").Length);
		for (int MovementIndex2 = 0; MovementIndex2 <= 18; MovementIndex2++)
			{
			output.Write(Encoding.UTF8.GetBytes(Convert.ToString(parameters.IntRTORVolumeN[IntersectionIndex, MovementIndex2]) + "\n"), 0, Encoding.UTF8.GetBytes(Convert.ToString(parameters.IntRTORVolumeN[IntersectionIndex, MovementIndex2]) + "\n").Length);
			}

		// The unsignalized volume, delay and stops blocks follow the same 19-line pattern.
		output.Write(Encoding.UTF8.GetBytes("\"IntUnsigVolumeN\"" + "\n"), 0, Encoding.UTF8.GetBytes("\"IntUnsigVolumeN\"" + "\n").Length);
		for (int MovementIndex3 = 0; MovementIndex3 <= 18; MovementIndex3++)
			{
			output.Write(Encoding.UTF8.GetBytes(Convert.ToString(parameters.IntUnsigVolumeN[IntersectionIndex, MovementIndex3]) + "\n"), 0, Encoding.UTF8.GetBytes(Convert.ToString(parameters.IntUnsigVolumeN[IntersectionIndex, MovementIndex3]) + "\n").Length);
			}

		output.Write(Encoding.UTF8.GetBytes("\"IntUnsigDelayN\"" + "\n"), 0, Encoding.UTF8.GetBytes("\"IntUnsigDelayN\"" + "\n").Length);
		for (int MovementIndex4 = 0; MovementIndex4 <= 18; MovementIndex4++)
			{
			output.Write(Encoding.UTF8.GetBytes(Convert.ToString(parameters.IntUnsigDelayN[IntersectionIndex, MovementIndex4]) + "\n"), 0, Encoding.UTF8.GetBytes(Convert.ToString(parameters.IntUnsigDelayN[IntersectionIndex, MovementIndex4]) + "\n").Length);
			}

		output.Write(Encoding.UTF8.GetBytes("\"IntUnsigStopsN\"" + "\n"), 0, Encoding.UTF8.GetBytes("\"IntUnsigStopsN\"" + "\n").Length);
		for (int MovementIndex5 = 0; MovementIndex5 <= 18; MovementIndex5++)
			{
			output.Write(Encoding.UTF8.GetBytes(Convert.ToString(parameters.IntUnsigStopsN[IntersectionIndex, MovementIndex5]) + "\n"), 0, Encoding.UTF8.GetBytes(Convert.ToString(parameters.IntUnsigStopsN[IntersectionIndex, MovementIndex5]) + "\n").Length);
			}

		// Same 19-line numeric pattern for IntPctHeavyVehN.
		output.Write(Encoding.UTF8.GetBytes("\"IntPctHeavyVehN\"" + "\n"), 0, Encoding.UTF8.GetBytes("\"IntPctHeavyVehN\"" + "\n").Length);
		for (int MovementIndex6 = 0; MovementIndex6 <= 18; MovementIndex6++)
			{
			output.Write(Encoding.UTF8.GetBytes(Convert.ToString(parameters.IntPctHeavyVehN[IntersectionIndex, MovementIndex6]) + "\n"), 0, Encoding.UTF8.GetBytes(Convert.ToString(parameters.IntPctHeavyVehN[IntersectionIndex, MovementIndex6]) + "\n").Length);
			}

		// The last block; the file ends right after its 19th value line.
		output.Write(Encoding.UTF8.GetBytes("\"IntLaneUseFactorN\"" + "\n"), 0, Encoding.UTF8.GetBytes("\"IntLaneUseFactorN\"" + "\n").Length);
		for (int MovementIndex7 = 0; MovementIndex7 <= 18; MovementIndex7++)
			{
			output.Write(Encoding.UTF8.GetBytes(Convert.ToString(parameters.IntLaneUseFactorN[IntersectionIndex, MovementIndex7]) + "\n"), 0, Encoding.UTF8.GetBytes(Convert.ToString(parameters.IntLaneUseFactorN[IntersectionIndex, MovementIndex7]) + "\n").Length);
			}



		// Closing flushes the buffered bytes to disk; the file is complete only after this line
		// runs.
		output.Close();
		}


	/// <summary>
	/// Maps the codes 12, 14, 16 and 18 to the approach served by phase 2, 4, 6 and 8. It returns
	/// true when that approach has a non-null right lane group. For example, 16 looks up
	/// HCM6th_localRightLaneGroup at HCM6th_INDEX_OF_APPROACH_WITH_PHASE_6.
	/// </summary>
	public static bool CheckIfRightLaneGroupExist(int currentPhaseIndex)

	{


	// Starts false, so any code other than the four handled below returns false without touching
	// the arrays.
	bool answer=false;
	// Each code reads exactly one array slot, so only the approach matched by the code is checked.
	if (currentPhaseIndex==12)
		{
		if (HCM6thSignalSupportUnit.HCM6th_localRightLaneGroup[  HCM6thSignalSupportUnit.HCM6th_INDEX_OF_APPROACH_WITH_PHASE_2 ]!=null)
			{
			answer=true;
			}
		}

	else
		{
		if (currentPhaseIndex==14)
			{
			if (HCM6thSignalSupportUnit.HCM6th_localRightLaneGroup[  HCM6thSignalSupportUnit.HCM6th_INDEX_OF_APPROACH_WITH_PHASE_4 ]!=null)
				{
				answer=true;
				}
			}
		else
			{
			if (currentPhaseIndex==16)
				{
				if (HCM6thSignalSupportUnit.HCM6th_localRightLaneGroup[  HCM6thSignalSupportUnit.HCM6th_INDEX_OF_APPROACH_WITH_PHASE_6 ]!=null)
					{
					answer=true;
					}
				}
			else
				{
				if (currentPhaseIndex==18)
					{
					if (HCM6thSignalSupportUnit.HCM6th_localRightLaneGroup[  HCM6thSignalSupportUnit.HCM6th_INDEX_OF_APPROACH_WITH_PHASE_8 ]!=null)
						{
						answer=true;
						}
					}
				}
			}
		}

	return answer;

	}




/// <summary>
/// Groups the codes into four triples, each tied to one approach: (1, 6, 16) to the phase 6
/// approach, (3, 8, 18) to phase 8, (5, 2, 12) to phase 2 and (7, 4, 14) to phase 4. It returns
/// true only when the code is in a triple and that approach has non-null left, thru and right lane
/// groups.
/// </summary>
public static bool CurrentApproachIsTerminatingWithThru(int currentPhaseIndex) {

 bool answer = false;

 // Each triple is a left code, a thru code and a right code; for this approach they are 1, 6 and
 // 16.
 if (      (currentPhaseIndex == 1) || (currentPhaseIndex == 6) ||  (currentPhaseIndex == 16)    ){
    // All three lane groups must be present. The inner checks below re-test one of these same
    // slots, so once this passes, answer becomes true for every code in the triple.
    if (

     ( HCM6thSignalSupportUnit.HCM6th_localLeftLaneGroup[ HCM6thSignalSupportUnit.HCM6th_INDEX_OF_APPROACH_WITH_PHASE_6 ]!=null) &&
      ( HCM6thSignalSupportUnit.HCM6th_localThruLaneGroup[  HCM6thSignalSupportUnit.HCM6th_INDEX_OF_APPROACH_WITH_PHASE_6  ]!=null) &&
      ( HCM6thSignalSupportUnit.HCM6th_localRightLaneGroup[  HCM6thSignalSupportUnit.HCM6th_INDEX_OF_APPROACH_WITH_PHASE_6  ]!=null)
      
     ){
        if (currentPhaseIndex == 1 ){
          if ( HCM6thSignalSupportUnit.HCM6th_localLeftLaneGroup[  HCM6thSignalSupportUnit.HCM6th_INDEX_OF_APPROACH_WITH_PHASE_6  ]!=null )
              {
              answer= true;
              }
          }
       else
          {
          if (currentPhaseIndex == 6 )
             {
             if (  HCM6thSignalSupportUnit.HCM6th_localThruLaneGroup[  HCM6thSignalSupportUnit.HCM6th_INDEX_OF_APPROACH_WITH_PHASE_6  ] !=null)
              {
              answer= true;
              }
            }
            
          else
             {
            if (currentPhaseIndex == 16 )
              {
              if ( HCM6thSignalSupportUnit.HCM6th_localRightLaneGroup[  HCM6thSignalSupportUnit.HCM6th_INDEX_OF_APPROACH_WITH_PHASE_6  ]!=null )
              {
              answer= true;
              }
            }
            }
        }
    // The return sits inside the all-three branch. If a lane group is missing, control falls
    // through to the later triples, which cannot match this code, so the method ends with false at
    // the bottom.
    return answer;
     }
  }

// Same pattern for the phase 8 approach. For example, code 8 with left, thru and right all present
// returns true here; if the right group is null, the method returns false at the end.
if (       (currentPhaseIndex == 3) || (currentPhaseIndex == 8) || (currentPhaseIndex == 18)) {
     if ( 

    ( HCM6thSignalSupportUnit.HCM6th_localLeftLaneGroup[  HCM6thSignalSupportUnit.HCM6th_INDEX_OF_APPROACH_WITH_PHASE_8  ]!=null )
    && ( HCM6thSignalSupportUnit.HCM6th_localThruLaneGroup[  HCM6thSignalSupportUnit.HCM6th_INDEX_OF_APPROACH_WITH_PHASE_8  ]!=null )
    && ( HCM6thSignalSupportUnit.HCM6th_localRightLaneGroup[  HCM6thSignalSupportUnit.HCM6th_INDEX_OF_APPROACH_WITH_PHASE_8  ] !=null)
      ){
      if (currentPhaseIndex == 3 ) {
        if ( HCM6thSignalSupportUnit.HCM6th_localLeftLaneGroup[  HCM6thSignalSupportUnit.HCM6th_INDEX_OF_APPROACH_WITH_PHASE_8  ] !=null) {
          
            answer= true;
          }
       }
       else
       {
       if (currentPhaseIndex == 8 )
        {
        if ( HCM6thSignalSupportUnit.HCM6th_localThruLaneGroup[  HCM6thSignalSupportUnit.HCM6th_INDEX_OF_APPROACH_WITH_PHASE_8  ] !=null)
          {
          answer= true;
          }
        }
      else
        {
        if ( currentPhaseIndex == 18 )
          {
          if ( HCM6thSignalSupportUnit.HCM6th_localRightLaneGroup[  HCM6thSignalSupportUnit.HCM6th_INDEX_OF_APPROACH_WITH_PHASE_8  ]!=null)
            {
            answer= true;
            }

           }
        }
       }
      return answer;
      }
   }


 // Same pattern for the phase 2 approach, with 5 as the left code, 2 as the thru code and 12 as
 // the right code.
 if ((currentPhaseIndex == 5) || (currentPhaseIndex == 2) || (currentPhaseIndex == 12)) {
    if (

     ( HCM6thSignalSupportUnit.HCM6th_localLeftLaneGroup[  HCM6thSignalSupportUnit.HCM6th_INDEX_OF_APPROACH_WITH_PHASE_2  ]!=null)
     && ( HCM6thSignalSupportUnit.HCM6th_localThruLaneGroup[  HCM6thSignalSupportUnit.HCM6th_INDEX_OF_APPROACH_WITH_PHASE_2  ]!=null)
     && ( HCM6thSignalSupportUnit.HCM6th_localRightLaneGroup[  HCM6thSignalSupportUnit.HCM6th_INDEX_OF_APPROACH_WITH_PHASE_2  ]!=null)
 
      ){
        if (currentPhaseIndex == 5 ){
          if ( HCM6thSignalSupportUnit.HCM6th_localLeftLaneGroup[  HCM6thSignalSupportUnit.HCM6th_INDEX_OF_APPROACH_WITH_PHASE_2  ] !=null)
              {
              answer= true;
              }
          }
       else
          {
          if (currentPhaseIndex == 2)
             {
             if ( HCM6thSignalSupportUnit.HCM6th_localThruLaneGroup[  HCM6thSignalSupportUnit.HCM6th_INDEX_OF_APPROACH_WITH_PHASE_2  ] !=null)
              {
              answer= true;
              }
            }
            
          else
             {
             if (currentPhaseIndex == 12 )
              {
              if ( HCM6thSignalSupportUnit.HCM6th_localRightLaneGroup [  HCM6thSignalSupportUnit.HCM6th_INDEX_OF_APPROACH_WITH_PHASE_2  ] !=null)
              {
              answer= true;
              }
            }
            }
          }
        return answer;
        }
    }

 // Same pattern for the phase 4 approach, with 7 as the left code, 4 as the thru code and 14 as
 // the right code.
 if ((currentPhaseIndex == 7) || (currentPhaseIndex == 4) || (currentPhaseIndex == 14)) {
     if (

    ( HCM6thSignalSupportUnit.HCM6th_localLeftLaneGroup [  HCM6thSignalSupportUnit.HCM6th_INDEX_OF_APPROACH_WITH_PHASE_4  ]!=null )
    && ( HCM6thSignalSupportUnit.HCM6th_localThruLaneGroup[  HCM6thSignalSupportUnit.HCM6th_INDEX_OF_APPROACH_WITH_PHASE_4  ]!=null )
    && ( HCM6thSignalSupportUnit.HCM6th_localRightLaneGroup[  HCM6thSignalSupportUnit.HCM6th_INDEX_OF_APPROACH_WITH_PHASE_4  ]!=null )
 
      ){
      if (currentPhaseIndex == 7 ) {
        if ( HCM6thSignalSupportUnit.HCM6th_localLeftLaneGroup[  HCM6thSignalSupportUnit.HCM6th_INDEX_OF_APPROACH_WITH_PHASE_4  ]!=null) {
          
            answer= true;
          }
      }
    
     else {
       if (currentPhaseIndex == 4 ) {
        if ( HCM6thSignalSupportUnit.HCM6th_localThruLaneGroup[  HCM6thSignalSupportUnit.HCM6th_INDEX_OF_APPROACH_WITH_PHASE_4  ]!=null) {
          answer= true;
          }
        }
       else {
        if (currentPhaseIndex == 14 ) {
          if ( HCM6thSignalSupportUnit.HCM6th_localRightLaneGroup[  HCM6thSignalSupportUnit.HCM6th_INDEX_OF_APPROACH_WITH_PHASE_4  ]!=null) {
            answer= true;
            }

          }
        }
      }
      // Returns true here for 7, 4 or 14 whenever all three lane groups on the phase 4 approach
      // are present.
      return answer;
      }
      
   }

// Reached for any code outside the four triples, or when the matched approach lacks one of its
// three lane groups; answer is still false in both cases.
return answer;

  }
}
}
