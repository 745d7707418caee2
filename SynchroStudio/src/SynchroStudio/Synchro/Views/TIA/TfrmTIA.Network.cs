using SynchroStudioCore.Synchro;

namespace SynchroStudio.Synchro.Views.TIA
{
    // The network the TIA window works on, which the main window gives it when it opens it (dxbTIAcClick); the
    // window's pieces read it as FNet.
    public partial class TfrmTIA
    {
        /// <summary>
        /// A plain pass-through to FNet; assigning it does not reload or repaint anything.
        /// </summary>
        public SynNetwork Network
        {
            get => FNet;
            set => FNet = value;
        }
    }
}
