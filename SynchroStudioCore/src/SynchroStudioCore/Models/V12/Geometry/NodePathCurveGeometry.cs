/*
 * Holds the geometry of one path through a node that joins a source lane to a destination lane:
 * lane ids, turn direction, distances, elevation, and four Bezier control points. The points are
 * set one at a time through SetLaneCurveBezPoint, or all at once by CalcBezPoints, which also
 * recomputes CurveLength from them.
 */
#nullable disable

using System.Collections.Generic;

using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.V12.Core;

namespace SynchroStudioCore.Models.V12.Geometry;

#region NodePathCurveGeometry Class
public class NodePathCurveGeometry
{
    public int SourceApproachId { get; set; }
    public int PathNodeId { get; set; }
    public int SourceLaneId { get; set; }
    public int DestinLaneId { get; set; }
    public DirectionEnum CurveDirection { get; set; }

    public int LaneExitToNodePathEntry { get; set; }
    public int SourceLaneEntryToCurveEntry { get; set; }
    public int RTLaneStopFromLaneEntry { get; set; }
    public int NodePathExitToLaneEntry { get; set; }
    public int CurveLength { get; set; }
    public int SourceLaneEntryToDestLaneEntry { get; set; }
    public int SourceLaneExitToDestLaneEntry { get; set; }
    public int Elevation { get; set; }

    /// <summary>
    /// The array has four slots, so valid indexes are 0 to 3.
    /// </summary>
    private PointInfo[] _laneCurveBezPts = new PointInfo[4];
    public IReadOnlyList<PointInfo> LaneCurveBezPts => _laneCurveBezPts;

    public NodeGeometry Owner { get; set; }

    public NodePathCurveGeometry( NodeGeometry owner )
    {
        this.Owner = owner;
    }

    public void SetLaneCurveBezPoint( int index, PointInfo value )
    {
        // An index such as 4 or -1 is logged to the project error log, reached through the owner
        // node's network, and the write is skipped, so Owner must be set.
        if ( index < 0 || index > _laneCurveBezPts.Length - 1 )
        {
            ( (TCNetwork)this.Owner.Node.mNodeNet ).project.ProjectModel.ErrorLog.AddError( "NodePathCurveGeometry.SetLaneCurveBezPoint", $"Index out of range {index}" );

            return;
        }

        _laneCurveBezPts[ index ] = value;
    }

    public void CalcBezPoints( LineInfo liL, LineInfo liR, int minTan )
    {
        // The array is passed by ref, so the helper may fill it or replace it; this must run
        // before the length is computed.
        linecalc6Unit.CalcBezPoints( ref this._laneCurveBezPts, liL, liR, minTan );

        // Calc bezier length
        this.CurveLength = linecalc6Unit.BezierLength( this._laneCurveBezPts );
    }

}
#endregion
