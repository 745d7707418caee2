// What SimTraffic's window and play-back panel ask of the scheduler model.
using System.Runtime.CompilerServices;
using SynchroStudio.Common.SupportClasses;
using SynchroStudio.SimTraffic.DataModels;

namespace SynchroStudio.SimTraffic.Models
{
    public partial class SimSchedulerModel
    {
        // The play-back panel's speed list: reverse 1/8x..2x (0-4), pause (5), 2x (6), 1x (7) .. 1/8x (10).
        public enum ScSpeed
        {
            /// <summary>
            /// These values are positions in that list, not speed factors.
            /// </summary>
            SC_SPEED_PAUSE = 5,
            SC_SPEED_NORMAL = 7
        }
    }

    // The history files the scheduler records into and plays from: the .hst history (THistoryManager) and the .s3d
    // one of the 3D viewer (T3dHistoryManager). They show WPF messages and open the run list, so they live here in
    // SynchroStudio and are kept with the scheduler (SynchroStudioCore) they belong to, one pair per scheduler, made on the scheduler's network.
    public static class SchedulerHistoryExtensions
    {
        private sealed class Histories
        {
            public THistoryManager History;
            public T3dHistoryManager History3d;
        }

        /// <summary>
        /// The keys are weak: an entry lives as long as its scheduler and does not keep it alive.
        /// </summary>
        private static readonly ConditionalWeakTable<TScheduler, Histories> histories = new ConditionalWeakTable<TScheduler, Histories>();

        /// <summary>
        /// Both managers are made on first access, with the network's project at that moment. With
        /// no network, or a project that is not a CoreProject, they get null.
        /// </summary>
        private static Histories Of(TScheduler scheduler) =>
            histories.GetValue(scheduler, s => new Histories
            {
                History = new THistoryManager(s.GetNet()?.project as SynchroStudioCore.Models.V12.Core.CoreProject),
                History3d = new T3dHistoryManager(s.GetNet()?.project as SynchroStudioCore.Models.V12.Core.CoreProject)
            });

        extension(TScheduler scheduler)
        {
            // MakeNetwork gives the scheduler the traffic history (TTrafHistoryManager) of the network it builds
            public THistoryManager mHistoryManager
            {
                get => Of(scheduler).History;
                // Replaces only the .hst manager; the 3D one stays the one made on first access.
                set => Of(scheduler).History = value;
            }

            public T3dHistoryManager m3DHistoryManager => Of(scheduler).History3d;
        }
    }
}
