/*
 * An unsignalised node for the Synchro network that runs the base stage-one recalculation followed
 * by SynNodeSModel.RecalcUnsigFactors, and that looks up lane groups by approach number and
 * direction.
 */
using SynchroStudioCore.Synchro.Models;
using System;
using SynchroStudioCore.Models.V12.Core;
using SynchroStudioCore.Models.V12.Interfaces;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Synchro.Interfaces;

namespace SynchroStudioCore.Synchro
{
    public class SynUnsig : SynchroStudioCore.Models.V12.Core.CoreUnsig, ITSIntersection, IDisposable
    {
        public SynUnsig(IBaseClass own, IBaseClass a_net, int idNum)
            : base(own, a_net, idNum)
        {
        }

        public SynUnsig(IBaseClass own, IBaseClass net)
            : base(own, net)
        {
        }

        /// <summary>
        /// The base step runs first, so the unsignalised factors are computed only after it has
        /// finished.
        /// </summary>
        public override void RecalcStage1(int stage)
        {
            base.RecalcStage1(stage);

            SynNodeSModel.RecalcUnsigFactors(this);
        }

        /// <summary>
        /// Returns null when approach d is empty or the lane-group slot is empty; a lane group that
        /// is not a SynLaneGroup throws InvalidCastException. The slot is chosen by the byte value
        /// of lg.
        /// </summary>
        public SynLaneGroup GetSSignalLaneGroup(int d, DirectionEnum lg)
        {
            CoreApproach app = mApproachs[d];
            return app == null ? null : (SynLaneGroup) app.lngrps[(byte)lg];
        }
    }
}
