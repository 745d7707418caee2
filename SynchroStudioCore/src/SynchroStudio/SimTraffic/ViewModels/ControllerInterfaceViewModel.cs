using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using SynchroStudioCore.Common.Structs;
using SynchroStudioCore.Models.V12.Core;

namespace SynchroStudio.SimTraffic.ViewModels
{
    // A controller-interface port (1..256) and the intersection mapped to it (0: none), with the controller's type and
    // detector map of its configuration record.
    public class CIPortMapping
    {
        public int Port { get; set; }
        public int Node { get; set; }
        public int Type { get; set; }
        public int Map { get; set; }
    }

    // The controller-interface options window's model (TCIOptions): one row per port of the scheduler's configuration,
    // the row being mapped, and the configuration the rows give back.
    public class ControllerInterfaceViewModel : INotifyPropertyChanged
    {
        /// <summary>
        /// Ports are 1-based, so the record array GetCIData builds has CI_PORTS + 1 slots and slot
        /// 0 stays default.
        /// </summary>
        public const int CI_PORTS = 256;

        private readonly TCICOnfig mConfig;
        private CIPortMapping mSelectedPortToMap;

        public ControllerInterfaceViewModel(CoreNetwork net, TCICOnfig config)
        {
            Net = net;
            mConfig = config;
            IntersectionPortMapping = new ObservableCollection<CIPortMapping>();
            for (int port = 1; port <= CI_PORTS; port++)
            {
                // A null record array, or one too short for this port, gives default values, so
                // that port shows as unmapped (node 0).
                TCIConfigRecord rec = config.mCIConfigRecords != null && port < config.mCIConfigRecords.Length ? config.mCIConfigRecords[port] : default;
                IntersectionPortMapping.Add(new CIPortMapping { Port = port, Node = rec.mCINodeId, Type = rec.mCIType, Map = rec.mCIMap });
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public CoreNetwork Net { get; }

        public ObservableCollection<CIPortMapping> IntersectionPortMapping { get; }

        public CIPortMapping SelectedPortToMap
        {
            get => mSelectedPortToMap;
            set
            {
                // Assigning the row already selected raises no PropertyChanged.
                if (mSelectedPortToMap == value)
                    return;
                mSelectedPortToMap = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(SelectedPortToMap)));
            }
        }

        // The configuration with the rows' mapping (the interface's active and real-time switches kept).
        public TCICOnfig GetCIData()
        {
            // A new configuration is built, so mConfig is only read here and the rows are copied
            // in.
            var data = new TCICOnfig
            {
                mIsCIActive = mConfig.mIsCIActive,
                mIsRealTime = mConfig.mIsRealTime,
                mCIConfigRecords = new TCIConfigRecord[CI_PORTS + 1]
            };
            // Rows whose port is outside 1..CI_PORTS are skipped, and ports without a row keep
            // default records. If two rows share a port, the later one wins.
            foreach (CIPortMapping row in IntersectionPortMapping.Where(r => r.Port >= 1 && r.Port <= CI_PORTS))
            {
                data.mCIConfigRecords[row.Port] = new TCIConfigRecord { mCINodeId = row.Node, mCIType = row.Type, mCIMap = row.Map };
            }
            return data;
        }
    }
}
