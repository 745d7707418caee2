/*
 * Runs a looping four-frame image animation for a wait window. The constructor creates a 500 ms
 * DispatcherTimer on this window's dispatcher. FormCreate sets the frame position to 1 and starts
 * the timer. Each tick shows one image from cxImageCollection1 and advances the position, wrapping
 * from 4 back to 1.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using System.Windows.Threading;

namespace SynchroStudio.Synchro.Views
{
    /// <summary>
    /// Interaction logic for SynWaitLoaderOpaqueForm.xaml
    /// </summary>
    public partial class SynWaitLoaderOpaqueForm
    {
        public DispatcherTimer animationTimer;
        int FAnimationPosition;

        public SynWaitLoaderOpaqueForm()
        {
            InitializeComponent();
            this.animationTimer = new DispatcherTimer(new TimeSpan(0, 0, 0, 0, 500), DispatcherPriority.Normal,
                this.animationTimerTimer, this.Dispatcher);
        }

        public void animationTimerTimer(object Sender, EventArgs e)
        {
            switch (this.FAnimationPosition)
            {
                // Positions 1 to 4 show collection items 2, 1, 0 and 3, so the collection needs at
                // least four BitmapImage items. Position 0, the value before FormCreate runs,
                // matches no case and only advances to 1.
                case 1:
                    cxImage1.Source = (BitmapImage)cxImageCollection1.Items[2];
                    break;
                case 2:
                    cxImage1.Source = (BitmapImage)cxImageCollection1.Items[1];
                    break;
                case 3:
                    cxImage1.Source = (BitmapImage)cxImageCollection1.Items[0];
                    break;
                case 4:
                    cxImage1.Source = (BitmapImage)cxImageCollection1.Items[3];
                    break;
            }
            if (FAnimationPosition == 4)
                this.FAnimationPosition = 1;
            else
                this.FAnimationPosition++;
        }

        public void FormCreate(object Sender, RoutedEventArgs e)
        {
            this.FAnimationPosition = 1;
            this.animationTimer.Start();
        }
    }
}
