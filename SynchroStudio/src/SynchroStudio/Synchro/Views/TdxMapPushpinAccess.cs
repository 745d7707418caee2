/*
 * A DevExpress map pushpin subclass that adds no behavior of its own.
 */
using DevExpress.Xpf.Map;
using System.Windows;

namespace SynchroStudio.Synchro.Views
{
    public class TdxMapPushpinAccess : MapPushpin
    {
        public TdxMapPushpinAccess()
            : base()
        {
        }
    }
}
