/*
 * Animated wait window. A 500 ms DispatcherTimer on the window's dispatcher steps
 * FAnimationPosition through 1 to 4 and swaps in one image from cxImageCollection1 on each tick.
 * FormCreate resets the position to 1 and starts the timer.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.V12.Core;
using SynchroStudioCore.Synchro;
using SynchroStudio.Common.SupportClasses;

namespace SynchroStudio.Synchro.Views
{
    /// <summary>
    /// Interaction logic for SynWaitLoaderOpaqueForm.xaml
    /// </summary>
    public partial class TfrmOpaqueWaitWindow : Window
    {
        #region Fields

        public DispatcherTimer animationTimer;

        internal int FAnimationPosition;

        #endregion

        #region Methods

        public TfrmOpaqueWaitWindow()
        {
            InitializeComponent();
            this.animationTimer = new System.Windows.Threading.DispatcherTimer(new TimeSpan(0, 0, 0, 0, 500),
                                               DispatcherPriority.Normal,
                                               new EventHandler(animationTimerTimer),
                                               this.Dispatcher);
        }
        public void animationTimerTimer(object Sender, EventArgs e)
        {
            // Positions 1 to 4 map to images 2, 1, 0 and 3. For example, the cycle starting at 1
            // shows Items[2], Items[1], Items[0], then Items[3], and repeats every 2 seconds.
            switch (FAnimationPosition)
            {
                case 1:
                    this.cxImage1.Source = (BitmapImage)this.cxImageCollection1.Items[2];
                    break;
                case 2:
                    this.cxImage1.Source = (BitmapImage)this.cxImageCollection1.Items[1];
                    break;
                case 3:
                    this.cxImage1.Source = (BitmapImage)this.cxImageCollection1.Items[0];
                    break;
                case 4:
                    this.cxImage1.Source = (BitmapImage)this.cxImageCollection1.Items[3];
                    break;
            }
            // Wraps after 4 so the switch above always gets a value from 1 to 4. A starting value
            // of 0 shows nothing and moves to 1.
            if (FAnimationPosition == 4)
                FAnimationPosition = 1;
            else
                FAnimationPosition++;
        }

        public void FormCreate(Object Sender, RoutedEventArgs e)
        {
            FAnimationPosition = 1;
            this.animationTimer.Start();
        }

        #endregion
    }
}
