namespace SynchroStudioCore.Enums.V12
{
    // The drawing layers the SimTraffic runtime adds to (index into the network manager's mLayers; used by
    // TCircleNodePathCurve). The node paths (curves) are drawn on layer 9, as TNodePathCurve.AddLaneCurveToScene
    // draws them.
    public enum TRuntimeLayer
    {
        /// <summary>
        /// Used as an index into mLayers, so it must stay equal to the curve layer's position.
        /// </summary>
        rlCurves = 9
    }
}
