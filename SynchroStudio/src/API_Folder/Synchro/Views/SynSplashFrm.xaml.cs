/*
 * Shows a startup splash window with one of two images and an optional progress bar. The
 * constructor prepares a three-second DispatcherTimer, which FormCreate starts; its first tick
 * sets the minimum-display flag and stops the timer. UpdateProgressBar has the shape of a
 * ProgressChanged handler and forces a repaint after each update. SynSplashFrmUnit holds the
 * shared instance.
 */
using DevExpress.Xpf.Editors;
using System;
using System.Windows;
using System.ComponentModel;
using System.Windows.Controls;
using System.Windows.Interop;
using System.Windows.Threading;
using DevExpress.Xpf.Docking;
using SynchroStudio.Common.SupportClasses;

namespace SynchroStudio.Synchro.Views;

/// <summary>
/// Interaction logic for SynSplashFrm.xaml
/// </summary>
public partial class SynSplashFrm : Window
{
    #region variables
    /// <summary>
    /// Set by the timer tick once the three seconds have passed.
    /// </summary>
    bool FMinimumDisplayTimeReached;
    /// <summary>
    /// Starts true because the bar is visible by default; SetProgressBarVisible keeps it in step
    /// with the bar, so the window height is adjusted only on a real change.
    /// </summary>
    bool FProgressBarVisible;
    public DispatcherTimer tmrMinimumDisplay;
    #endregion
    #region methods (class constructor)

    public SynSplashFrm()
    {
        InitializeComponent();
        tmrMinimumDisplay = new DispatcherTimer();
        tmrMinimumDisplay.IsEnabled = false;
        tmrMinimumDisplay.Interval = TimeSpan.FromSeconds(3);   // Splash will be displayed for no less than 3 seconds
        tmrMinimumDisplay.Tick += tmrMinimumDisplayTimer;  // Everytime timer ticks, tmrMinimumDisplayTimer will be called
        FProgressBarVisible = true;
    }
    #endregion methods (class constructor)
    #region properties
    public bool ProgressBarVisible
    {
        get
        {
            return GetProgressBarVisible();
        }

        set
        {
            SetProgressBarVisible(value);
        }
    }

    #endregion   
    #region methods
    public void FormCreate(object Sender, RoutedEventArgs e)
    {
        pb.Value = 0;
        tmrMinimumDisplay.IsEnabled = true;
        FMinimumDisplayTimeReached = false;
    }
    
    public void tmrMinimumDisplayTimer(object Sender, EventArgs e)
    {
        FMinimumDisplayTimeReached = true;
        tmrMinimumDisplay.IsEnabled = false;
    }

    bool GetProgressBarVisible()
    {
        return FProgressBarVisible;
    }

    /// <summary>
    /// Showing or hiding the bar grows or shrinks the window by the bar height plus 3, e.g. 23 for
    /// a bar 20 high. Setting the current state again does nothing, so repeated calls cannot resize
    /// the window twice.
    /// </summary>
    private void SetProgressBarVisible(bool Value)
    {
        if ((Value == true) && (FProgressBarVisible == false))
        {
            pb.Visibility = Visibility.Visible;
            Height += (pb.Height + 3);
            FProgressBarVisible = true;
        }
        else
        {
            if ((Value == false) && (FProgressBarVisible == true))
            {
                pb.Visibility = Visibility.Collapsed;
                Height -= (pb.Height + 3);
                FProgressBarVisible = false;
            }
        }
    }

    public void UpdateProgressBar(object sender, ProgressChangedEventArgs e)
    {
        pb.Value = e.ProgressPercentage;
        // The window handle is passed so pending paint messages for this window are handled right
        // after the value changes.
        ApplicationExtensions.ProcessAllPaintMessages((new WindowInteropHelper(this)).Handle);
    }

    public void SetImage(Image aImage)
    {
        // Passing imgSynchro hides the SimTraffic image; any other image hides imgSynchro, leaving
        // imgSimTraffic shown.
        if (aImage.Equals(imgSynchro))
        {
            imgSimTraffic.Visibility = Visibility.Collapsed;
        }
        else
        {
            imgSynchro.Visibility = Visibility.Collapsed;
        }
    }

    public void DoRequestFree()
    {

        while (!(FMinimumDisplayTimeReached == true))
        {
            ApplicationExtensions.ProcessAllPaintMessages((new WindowInteropHelper(this)).Handle);
            ApplicationExtensions.ProcessAllTimerMessages(IntPtr.Zero);
            FMinimumDisplayTimeReached = true;
        }
    }

    #endregion methods
}

#region unit
public class SynSplashFrmUnit
{
    ///@ <summary>Global splash variable/instance of TSynSplashForm</summary>
    static public SynSplashFrm frmSplash { get; set; }

}
#endregion unit
