/*
 * Declares the operations of a network approach: entry and exit volumes, lane counts, geometry and
 * distances, lane group assignment by DirectionEnum, approach flags, node and id updates, unit
 * conversion and copying. A large share is three parallel families of HCM TWSC pedestrian and bay
 * length members, one each for HCM2010, HCM6th and HCM7th, with matching names and signatures,
 * except that only HCM7th adds a K factor. Approaches refer to one another by int id, while
 * copying and duplication work on CoreApproach and take the owning IBaseClass.
 */
using System;
using System.Collections.Generic;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.V12.Core;

namespace SynchroStudioCore.Models.V12.Interfaces
{
    public interface ICoreApproach
    {
        void Accept(NetworkVisitorBase netVisitor);

        void AddRemoveCurve();

        bool AllowQuick(CoreApproach app2);

        /// <summary>
        /// The same bAdj switch appears on the entry and exit queries and on their by-car-type
        /// forms; compare entry with exit volumes only when both calls pass the same value.
        /// </summary>
        int ApproachEntryVolume(bool bAdj);

        /// <summary>
        /// Returns two ints as a ValueTuple whose elements are unnamed, so callers read them as
        /// Item1 and Item2; which car type each holds is set by the implementation.
        /// </summary>
        ValueTuple<int, int> ApproachEntryVolumeByCarType(bool bAdj);

        int ApproachExitVolume(bool bAdj);

        ValueTuple<int, int> ApproachExitVolumeByCarType(bool bAdj);

        /// <summary>
        /// Takes two approach ids, source first and destination second; both are plain ints, so
        /// swapping them still compiles.
        /// </summary>
        bool ApproachIsBetween(int app_id_source, int app_id_dest);

        int ApproachLanesNumber();

        int ApproachLanesNumberWithoutStorage();

        int ApproachLengthAdj80();
        /// <summary>
        /// Parameter order is owner first and source second, the same as ICoreLaneGroup.Assign but
        /// the reverse of ICoreNetwork.Assign, which takes source then owner.
        /// </summary>
        void Assign(IBaseClass own, CoreApproach src);

        void AssignLaneGroup(DirectionEnum lg, CoreLaneGroup lngrp);

        /// <summary>
        /// The node argument is typed object, so the compiler accepts any value here and a value of
        /// the wrong type shows up only at run time.
        /// </summary>
        short CalcHCMTWSCAdditionalCrossWalkLength(object mApproachNode, int mApproachId);

        int CalcLaneChangeDist(SIM_ChangeLaneDistanceType change_lane_dist_type);

        int CalcMedianWidth();

        int CalcMedianWidthPass1();
        LanesNumberInfo CalcNumlanes();
        int CalcTravelTime();

        void ChangeLaneGroupsAppId(int[] change_approach_ids);

        int CheckSum();

        int CircularAdjustedFlowRate();

        int CirculatingLanesNumber();

        void clear();

        void ConvertUnits(double fact, double speedFact);
        void CopyApproachInfo(CoreApproach app);

        int CrossLink();

        int DistanceAdjusted80(int dist);

        /// <summary>
        /// Each HCM edition has a Change and an Update bay length member for a storage type; Change
        /// also takes the new bay length, and both return a bool.
        /// </summary>
        bool DoHCM2010ChangeBayLength(SIM_StorageType storage_type, int bay_length);

        bool DoHCM2010UpdateBayLength(SIM_StorageType storage_type);

        bool DoHCM6thChangeBayLength(SIM_StorageType storage_type, int bay_length);

        bool DoHCM6thUpdateBayLength(SIM_StorageType storage_type);

        bool DoHCM7thChangeBayLength(SIM_StorageType storage_type, int bay_length);

        bool DoHCM7thUpdateBayLength(SIM_StorageType storage_type);

        CoreApproach Duplicate(IBaseClass own);

        string EndMarker();

        DirectionEnum FindDirectionToApproach(int approach_id);

        int FindLinkDistanceBetweenNodes();

        DirectionEnum FindMainDirection();

        DirectionEnum FindPrimeDirection();

        DirectionEnum FindRightestDirection();

        int GetAdjSpeed();

        bool GetApproachFlag(SIM_ApproachFlagEnum flag);

        /// <summary>
        /// The LineInfo is passed by ref, so it must be assigned before the call, and the method
        /// may change it or, if LineInfo is a class, replace the caller's reference.
        /// </summary>
        void GetApproachNodesLine(ref LineInfo li);

        /// <summary>
        /// Returns two int arrays as an unnamed ValueTuple, read as Item1 and Item2.
        /// </summary>
        ValueTuple<int[], int[]> GetDestinationNodes();

        /// <summary>
        /// The optional getDefault defaults to false, so existing one-argument calls keep their
        /// behaviour; the main and additional crosswalk length getters of all three editions share
        /// this switch, and their setters pair it with setToDefault.
        /// </summary>
        short GetHCM2010TWSCAdditionalCrossWalkLength(bool getDefault = false);

        /// <summary>
        /// Crosswalk through lanes crossed, vehicular volume crossed, crosswalk width and lanes
        /// crossed have getters but no setters in this interface in every edition, so callers
        /// cannot write them through ICoreApproach.
        /// </summary>
        short GetHCM2010TWSCAdditionalCrosswalkThroughLanesCrossed();

        short GetHCM2010TWSCAdditionalCrosswalkVehicularVolumeCrossed();

        short GetHCM2010TWSCAdditionalCrossWalkWidth();

        short GetHCM2010TWSCAdditionalLanesCrossed();

        bool GetHCM2010TWSCAdditionalPedestrianPlatooning();

        short GetHCM2010TWSCAdditionalPedestrianVolume();

        short GetHCM2010TWSCAdditionalYieldRate();

        short GetHCM2010TWSCMainCrossWalkLength(bool getDefault = false);

        short GetHCM2010TWSCMainCrosswalkThroughLanesCrossed();

        short GetHCM2010TWSCMainCrosswalkVehicularVolumeCrossed();

        short GetHCM2010TWSCMainCrossWalkWidth();

        short GetHCM2010TWSCMainLanesCrossed();

        bool GetHCM2010TWSCMainPedestrianPlatooning();

        short GetHCM2010TWSCMainPedestrianVolume();

        short GetHCM2010TWSCMainYieldRate();

        bool GetHCM2010TWSCMedianPresent();

        /// <summary>
        /// The HCM6th members repeat the HCM2010 set name for name, with the same types.
        /// </summary>
        short GetHCM6thTWSCAdditionalCrossWalkLength(bool getDefault = false);

        short GetHCM6thTWSCAdditionalCrosswalkThroughLanesCrossed();

        short GetHCM6thTWSCAdditionalCrosswalkVehicularVolumeCrossed();

        short GetHCM6thTWSCAdditionalCrossWalkWidth();

        short GetHCM6thTWSCAdditionalLanesCrossed();

        bool GetHCM6thTWSCAdditionalPedestrianPlatooning();

        short GetHCM6thTWSCAdditionalPedestrianVolume();

        short GetHCM6thTWSCAdditionalYieldRate();

        short GetHCM6thTWSCMainCrossWalkLength(bool getDefault = false);

        short GetHCM6thTWSCMainCrosswalkThroughLanesCrossed();

        short GetHCM6thTWSCMainCrosswalkVehicularVolumeCrossed();

        short GetHCM6thTWSCMainCrossWalkWidth();

        short GetHCM6thTWSCMainLanesCrossed();

        bool GetHCM6thTWSCMainPedestrianPlatooning();

        short GetHCM6thTWSCMainPedestrianVolume();

        short GetHCM6thTWSCMainYieldRate();

        bool GetHCM6thTWSCMedianPresent();

        short GetHCM7thTWSCAdditionalCrossWalkLength(bool getDefault = false);

        short GetHCM7thTWSCAdditionalCrosswalkThroughLanesCrossed();

        short GetHCM7thTWSCAdditionalCrosswalkVehicularVolumeCrossed();

        short GetHCM7thTWSCAdditionalCrossWalkWidth();

        short GetHCM7thTWSCAdditionalLanesCrossed();

        bool GetHCM7thTWSCAdditionalPedestrianPlatooning();

        short GetHCM7thTWSCAdditionalPedestrianVolume();

        short GetHCM7thTWSCAdditionalYieldRate();

        /// <summary>
        /// The K factor exists only in the HCM7th family and is a float, unlike the short and bool
        /// values around it.
        /// </summary>
        float GetHCM7thTWSCKFactor();

        short GetHCM7thTWSCMainCrossWalkLength(bool getDefault = false);

        short GetHCM7thTWSCMainCrosswalkThroughLanesCrossed();

        short GetHCM7thTWSCMainCrosswalkVehicularVolumeCrossed();

        short GetHCM7thTWSCMainCrossWalkWidth();

        short GetHCM7thTWSCMainLanesCrossed();

        bool GetHCM7thTWSCMainPedestrianPlatooning();

        short GetHCM7thTWSCMainPedestrianVolume();

        short GetHCM7thTWSCMainYieldRate();

        bool GetHCM7thTWSCMedianPresent();

        /// <summary>
        /// Takes a value of the same SIM_ChangeLaneDistanceType that CalcLaneChangeDist takes; both
        /// return int.
        /// </summary>
        int GetLaneChangeDist(SIM_ChangeLaneDistanceType ndx);

        List<LaneInfo> GetLaneInfos(int linkLanesNumberAtExit);

        int GetNotRTOnlyLanesNumber();

        int GetNumberOfLanes();

        int GetRTIslandLanesNumber();

        /// <summary>
        /// Both share directions come back through ref parameters, so the caller passes assigned
        /// DirectionEnum variables that the method may overwrite.
        /// </summary>
        void GetShareDirections(DirectionEnum direction, ref DirectionEnum right_share_dir, ref DirectionEnum left_share_dir);

        int GetStoreWidth(SIM_LeftRightTypeEnum t);

        bool HasRightChannel();
        int InputApproachLinkDistance();

        bool IsLaned(DirectionEnum lg_dir);

        bool IsPhaseable(DirectionEnum lg_dir);

        bool LaneGroupIsRightChannel(DirectionEnum direction);

        bool LaneGroupIsSharedWithMain(DirectionEnum lg_dir);

        int LineAngle();

        int LinkVol();
        int NextCcwApproachId();

        int NextCwApproachId();

        eObjType objectType();

        /// <summary>
        /// There is one pedestrian analysis entry point per HCM edition; call the one whose edition
        /// matches the TWSC values being read.
        /// </summary>
        void PerformHCM2010_TWSC_PedestrianAnalysis();

        void PerformHCM6th_TWSC_PedestrianAnalysis();

        void PerformHCM7th_TWSC_PedestrianAnalysis();

        CoreApproach ReverseApp();
        /// <summary>
        /// SetApproachFlag and GetApproachFlag write and read a bool for each SIM_ApproachFlagEnum
        /// value.
        /// </summary>
        void SetApproachFlag(SIM_ApproachFlagEnum flag, bool value);

        /// <summary>
        /// The @ prefix lets the C# keyword new serve as the parameter name.
        /// </summary>
        void SetApproachNodeId(int @new);
        void SetCurvePoint(PointInfo pt, bool bPt2);
        /// <summary>
        /// One method writes an int to whichever item eAprItem selects, so the caller must supply a
        /// value that fits the chosen item.
        /// </summary>
        void SetData(int dat, eAprItem itm);

        /// <summary>
        /// Setters take short, so an int must be cast by the caller, and a value outside -32768 to
        /// 32767 wraps in an unchecked cast; for example (short)40000 becomes -25536.
        /// </summary>
        void SetHCM2010TWSCAdditionalCrossWalkLength(short crossWalkLength, bool setToDefault = false);

        void SetHCM2010TWSCAdditionalPedestrianPlatooning(bool aValue);

        void SetHCM2010TWSCAdditionalPedestrianVolume(short aValue);

        void SetHCM2010TWSCAdditionalYieldRate(short aValue);

        void SetHCM2010TWSCMainCrossWalkLength(short crossWalkLength, bool setToDefault = false);

        void SetHCM2010TWSCMainPedestrianPlatooning(bool aValue);

        void SetHCM2010TWSCMainPedestrianVolume(short aValue);

        void SetHCM2010TWSCMainYieldRate(short aValue);

        void SetHCM2010TWSCMedianPresent(bool aValue);

        void SetHCM6thTWSCAdditionalCrossWalkLength(short crossWalkLength, bool setToDefault = false);

        void SetHCM6thTWSCAdditionalPedestrianPlatooning(bool aValue);

        void SetHCM6thTWSCAdditionalPedestrianVolume(short aValue);

        void SetHCM6thTWSCAdditionalYieldRate(short aValue);

        void SetHCM6thTWSCMainCrossWalkLength(short crossWalkLength, bool setToDefault = false);

        void SetHCM6thTWSCMainPedestrianPlatooning(bool aValue);

        void SetHCM6thTWSCMainPedestrianVolume(short aValue);

        void SetHCM6thTWSCMainYieldRate(short aValue);

        void SetHCM6thTWSCMedianPresent(bool aValue);

        void SetHCM7thTWSCAdditionalCrossWalkLength(short crossWalkLength, bool setToDefault = false);

        void SetHCM7thTWSCAdditionalPedestrianPlatooning(bool aValue);

        void SetHCM7thTWSCAdditionalPedestrianVolume(short aValue);

        void SetHCM7thTWSCAdditionalYieldRate(short aValue);

        void SetHCM7thTWSCKFactor(float aValue);

        void SetHCM7thTWSCMainCrossWalkLength(short crossWalkLength, bool setToDefault = false);

        void SetHCM7thTWSCMainPedestrianPlatooning(bool aValue);

        void SetHCM7thTWSCMainPedestrianVolume(short aValue);

        void SetHCM7thTWSCMainYieldRate(short aValue);

        void SetHCM7thTWSCMedianPresent(bool aValue);
        SIM_StorageType StorageType(DirectionEnum f);

        bool StreetNameOverLink();

        double StreetNameRelStation();
        int StringSizeOf();
        void updateAdjs(TMergeRenumInfo mri);

        void UpdateAppMembers();

        /// <summary>
        /// Takes three node ids plus saveForUndo; UpdateLGsNodes takes the same arguments in the
        /// same order, so both can be called with identical values.
        /// </summary>
        void UpdateApproachNodes(int node1_id, int node2_id, int node3_id, bool saveForUndo);

        void UpdateLGsNodes(int node1_id, int node2_id, int node3_id, bool saveForUndo);

        void UpdateSourceNodeAppReceivingLanes();

        void UpdateToVer7();
    }
}
