/*
 * Handles an approach with left and right lanes only, where one left lane may be shared with
 * rights. It estimates the left volume in the shared lane (Svolume) and the right volume in excess
 * of an even spread (SRvolume). Their comparison then decides whether the shared lane is counted
 * as right or as left. Thru lanes and volume are always output as 0.
 */
using System;
using log4net;
using DevExpress.Data;
using SynchroStudio.Models.V12.Core;
using HCM7thSignalSupport;
using MappedFields;
using Newtonsoft.Json.Linq;

namespace HCM7thSignalSupport_ReadLanesAndVolumes
{
	public class HCM7th_AdjustLanesAndVolumeCase7 : THCM7th_AdjustLanesAndVolume
	{
		override public void execute(int currentApproachIndex, ref int volLeft, ref int lanesLeft, ref  int volThru, ref int lanesThru, ref int volRight, ref int lanesRight, ref string currentMessage)
		{
			double _volLeft = 0;
			double _volThru = 0;
			double _volRight = 0;
			double _lanesLeft = 0;
			double _lanesThru = 0;
			double _lanesRight = 0;
			double Svolume = 0;
			double SRvolume = 0;
			InitializeVolumesAndLanes(ref _volLeft, ref _volThru, ref _volRight, ref _lanesLeft, ref _lanesThru, ref _lanesRight, currentApproachIndex);
			HCM7thSignalSupport_ReadLanesAndVolumesUnit.WriteOriginalVolumesAndLanesToTextFile(ref currentMessage, _volLeft, _volThru, _volRight, _lanesLeft, _lanesThru, _lanesRight, 7);
			// Svolume is the left volume left over after the other left lanes each carry the
			// average per-lane volume. For L 300 in 2 lanes and R 100 in 1 lane, the average is
			// 133.3, so Svolume = 300 - 133.3 = 166.7.
			Svolume = _volLeft - (_volLeft + _volRight) / (_lanesLeft + _lanesRight) * (_lanesLeft - 1);
			if (Svolume < 0)
			{
				Svolume = 0;
			}
			// SRvolume is the right volume above what the right lanes would carry at the average.
			// In the example it is 100 - 133.3, clamped to 0.
			SRvolume = _volRight - (_volLeft + _volRight) / (_lanesLeft + _lanesRight) * _lanesRight;
			if (SRvolume < 0)
			{
				SRvolume = 0;
			}
			// In the example, 0 is not greater than 166.7, so the shared lane is treated as left
			// and no volume moves.
			if (SRvolume * adjustmentFactor * preferenceFactor > Svolume)
			{
			    //" Shared lane is acting as a defacto Right
			    currentMessage+="Shared lane is acting as a defacto Right."+System.Environment.NewLine;
			    // The shared lane moves from left to right, taking Svolume with it, weighted by
			    // equivalentLeftInRightLane.
			    lanesLeft = (int)Math.Round(Convert.ToDouble(_lanesLeft - 1), MidpointRounding.AwayFromZero);
			    lanesThru = 0;
			    lanesRight = (int)Math.Round(Convert.ToDouble(_lanesRight + 1), MidpointRounding.AwayFromZero);
			    volLeft = (int)Math.Round(Convert.ToDouble(_volLeft - Svolume), MidpointRounding.AwayFromZero);
			    volThru = 0;
			    volRight = (int)Math.Round(_volRight + Svolume * (equivalentLeftInRightLane), MidpointRounding.AwayFromZero);
			}
			else
			{
			    //'Shared lane is acting as a defacto Left
			    currentMessage+="Shared lane is acting as a defacto Left."+System.Environment.NewLine;
			    lanesLeft = (int)Math.Round(_lanesLeft, MidpointRounding.AwayFromZero);
			    lanesThru = 0;
			    lanesRight = (int)Math.Round(_lanesRight, MidpointRounding.AwayFromZero);
			    // Lanes stay as read, and the excess right volume moves to left, weighted by
			    // equivalentRightInLeftLane.
			    volLeft = (int)Math.Round(_volLeft + SRvolume * (equivalentRightInLeftLane), MidpointRounding.AwayFromZero);
			    volThru = 0;
			    volRight = (int)Math.Round(Convert.ToDouble(_volRight - SRvolume), MidpointRounding.AwayFromZero);
			}
			currentMessage+="Approach with phase "+GrapHelpUnit.GrapHelpUnitUnit.dStr(currentApproachIndex * 2)+System.Environment.NewLine;
			currentMessage+="Left: "+GrapHelpUnit.GrapHelpUnitUnit.dStr(volLeft)+"in "+GrapHelpUnit.GrapHelpUnitUnit.dStr(lanesLeft)+" lanes."+System.Environment.NewLine;
			currentMessage+="Thur: "+GrapHelpUnit.GrapHelpUnitUnit.dStr(volThru)+"in "+GrapHelpUnit.GrapHelpUnitUnit.dStr(lanesThru)+" lanes."+System.Environment.NewLine;
			currentMessage+="Right: "+GrapHelpUnit.GrapHelpUnitUnit.dStr(volRight)+"in "+GrapHelpUnit.GrapHelpUnitUnit.dStr(lanesRight)+" lanes."+System.Environment.NewLine;
		}
	}
}
