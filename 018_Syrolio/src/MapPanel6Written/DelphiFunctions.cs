// Written for issue 14 (declared nowhere): the two Delphi helpers that 018's live-map files call through
// `using AdditionalClasses;` (ULiveMap: DelphiFunctions.IntToColor; ULiveBackgroundMapPanel: Application.DoEvents).
// Internal: 002 reaches 016's DelphiFunctions; this class must not make its calls ambiguous.
using System.Windows;
using System.Windows.Media;
using System.Windows.Threading;

namespace AdditionalClasses
{
    internal static class DelphiFunctions
    {
        /// <summary>A Delphi TColor ($00BBGGRR) as a WPF colour.</summary>
        public static Color IntToColor(int aColor)
        {
            return Color.FromArgb(255, (byte)(aColor & 0xFF), (byte)((aColor >> 8) & 0xFF), (byte)((aColor >> 16) & 0xFF));
        }

        /// <summary>Runs the dispatcher's pending work (Delphi's Application.ProcessMessages).</summary>
        public static void DoEvents(this Application aApplication)
        {
            var frame = new DispatcherFrame();
            aApplication.Dispatcher.BeginInvoke(DispatcherPriority.Background,
                new DispatcherOperationCallback(f => { ((DispatcherFrame)f).Continue = false; return null; }), frame);
            Dispatcher.PushFrame(frame);
        }
    }
}
