/*
 * Serializes an approach into a JObject without the type header. It writes the non-null lane
 * groups, each one converted by a fresh TJSONLaneGroupConverter, and then flat arrays of scenario
 * weights and volumes and SimTraffic storage, taper and bay-segment values. Enum-typed loop
 * counters are used only to step through array indices.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using SynchroStudio.Models.V12.Core;
using static GrapHelpUnit;

namespace SynchroStudio.Models.V12.Json
{
	public class TJSONApproachConverter: TJSONBaseClass
	{
		public TJSONApproachConverter()
		{
		}

		/// <summary>
		/// Leaving out the base call means approach objects carry no ObjType field, unlike
		/// converters that keep the base header.
		/// </summary>
		protected override void ExportHeaderData( Core.TBaseClass aObject, ref JObject aJSONObject )
		{
			// nothing to do
		}

		protected override void ExportChildren( Core.TBaseClass aObject, ref JObject aJSONObject )
		{
			var approach = (TCApproach)aObject;
			JArray jsonAnArray;
			int i;
			jsonAnArray = new JArray();
			// The loop runs from the array's lower to upper bound, cast to DirectionEnum only to
			// index the array; null directions are skipped, so the output is compacted and a JSON
			// position no longer tells which direction it came from.
			for ( DirectionEnum aDir = (DirectionEnum)approach.lngrps.GetLowerBound( 0 ); aDir <= (DirectionEnum)approach.lngrps.GetUpperBound( 0 ); ++aDir )
			{
                if ( approach.lngrps[(int)aDir] != null )
                {
                    jsonAnArray.Add( new TJSONLaneGroupConverter().ToJSON( approach.lngrps[(int)aDir] ) );
                }
			}

			aJSONObject.Add( "lngrps", jsonAnArray );
			jsonAnArray = new JArray();
			for ( i = 0; i <= approach.approachScenario.sinkWtFact.Length - 1; i++ )
			{
				jsonAnArray.Add( approach.approachScenario.sinkWtFact[i] );
			}

			// The dots are part of one literal property name, not a nested path, so readers must
			// look up the whole string as a single key.
			aJSONObject.Add( "scenarios.Selected.sinkWtFact", jsonAnArray );
			jsonAnArray = new JArray();
			for ( i = 0; i <= approach.approachScenario.SinkFromVol.Length - 1; i++ )
			{
				jsonAnArray.Add( approach.approachScenario.SinkFromVol[i] );
			}

			aJSONObject.Add( "scenarios.Selected.SinkFromVol", jsonAnArray );
			//
			// SimTraffic only data
			//
			jsonAnArray = new JArray();
			// Counting starts at SIM_LEFT's integer value and runs through the last index of
			// mStorageLength, so any entries below that value are not written.
			for ( var dir = SIM_LeftRightTypeEnum.SIM_LEFT; (int)dir <= approach.mStorageLength.Length - 1; ++dir )
			{
				jsonAnArray.Add( approach.mStorageLength[(int)dir] );
			}

			aJSONObject.Add( "mStorageLength", jsonAnArray );
			jsonAnArray = new JArray();
			for ( var dir = (SIM_LeftRightTypeEnum)approach.mFStorageLanes.GetLowerBound( 0 );
				  dir <= (SIM_LeftRightTypeEnum)approach.mFStorageLanes.GetUpperBound( 0 );
				  ++dir )
			{
				// Only each element's mDataAndFlag is written, so the JSON holds that single
				// packed value per storage side rather than the whole element.
				jsonAnArray.Add( approach.mFStorageLanes[(int)dir].mDataAndFlag );
			}

			aJSONObject.Add( "mFStorageLanes", jsonAnArray );
			jsonAnArray = new JArray();
			for ( var d = (SIM_ChangeLaneDistanceType)approach.mLaneChangeDists.GetLowerBound( 0 );
				  d <= (SIM_ChangeLaneDistanceType)approach.mLaneChangeDists.GetUpperBound( 0 );
				  ++d )
			{
				jsonAnArray.Add( approach.mLaneChangeDists[(int)d].mDataAndFlag );
			}

			aJSONObject.Add( "mLaneChangeDists", jsonAnArray );
			jsonAnArray = new JArray();
			for ( SIM_LeftRightTypeEnum dir = SIM_LeftRightTypeEnum.SIM_LEFT; (int)dir <= approach.mTaper.Length - 1; ++dir )
			{
				jsonAnArray.Add( approach.mTaper[(int)dir] );
			}

			aJSONObject.Add( "mTaper", jsonAnArray );
			jsonAnArray = new JArray();
			for ( var storage = (SIM_StorageType)approach.mHCM2010BaySegmentLength.GetLowerBound( 0 );
				  storage <= (SIM_StorageType)approach.mHCM2010BaySegmentLength.GetUpperBound( 0 );
				  ++storage )
			{
				jsonAnArray.Add( approach.mHCM2010BaySegmentLength[(int)storage].mDataAndFlag );
			}

			aJSONObject.Add( "mHCM2010BaySegmentLength", jsonAnArray );
			jsonAnArray = new JArray();
			for ( var storage = (SIM_StorageType)approach.mHCM6thBaySegmentLength.GetLowerBound( 0 );
				  storage <= (SIM_StorageType)approach.mHCM6thBaySegmentLength.GetUpperBound( 0 );
				  ++storage )
			{
				jsonAnArray.Add( approach.mHCM6thBaySegmentLength[(int)storage].mDataAndFlag );
			}

			aJSONObject.Add( "mHCM6thBaySegmentLength", jsonAnArray );
		}
	}
}
