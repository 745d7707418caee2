/*
 * A splash window that shows a progress bar fed by progress-changed events and keeps a flag for a
 * three-second minimum display time. FormCreate starts the timer, and the timer's first tick sets
 * the flag and stops the timer. Each progress update forces a repaint, so the bar moves even while
 * the UI thread is busy loading.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using System.Windows.Threading;
using CommonSystem;
using DevExpress.Xpf.Editors;

namespace SynSplashFrm;

/// <summary>
/// Interaction logic for SynSplashFrm.xaml
/// </summary>
public partial class TfrmSplash : Window
{
    public DispatcherTimer tmrMinimumDisplay;
    internal bool FProgressBarVisible;
    internal bool FMinimumDisplayTimeReached;

    public TfrmSplash()
	{
		InitializeComponent();
		// The timer is created disabled. Only FormCreate starts it, so the flag stays false until
		// the window's load handler has run.
		tmrMinimumDisplay = new DispatcherTimer();
		tmrMinimumDisplay.IsEnabled = false;
		tmrMinimumDisplay.Interval = TimeSpan.FromSeconds(3);
        tmrMinimumDisplay.Tick += tmrMinimumDisplayTimer;

		FProgressBarVisible = true;
	}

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

    private bool GetProgressBarVisible()
	{
		return FProgressBarVisible;
	}

	private void SetProgressBarVisible(bool Value)
	{
		// The window height changes only when visibility actually flips. Repeated calls with the
		// same value leave it alone. For example, a 20-high bar grows or shrinks the window by 23
		// once.
		if (Value && !FProgressBarVisible)
		{
			pb.Visibility = Visibility.Visible;
			Height += pb.Height + 3;
			FProgressBarVisible = true;
		}
		else if (!Value && FProgressBarVisible)
		{
			pb.Visibility = Visibility.Hidden;
			Height -= pb.Height + 3;
			FProgressBarVisible = false;
		}
	}

	public void UpdateProgressBar(object sender, ProgressChangedEventArgs e)
	{
		pb.Value = e.ProgressPercentage;
		CommonSystemUnit.ProcessAllPaintMessages(new WindowInteropHelper(this).Handle);
	}

	public void SetImage(Image aImage)
    {
		// Whichever of the two images was not passed is hidden. Passing any image other than
		// imgSynchro hides imgSynchro.
		if (aImage.Equals(imgSynchro))
		{
			imgSimTraffic.Visibility = Visibility.Hidden;
		}
		else
		{
			imgSynchro.Visibility = Visibility.Hidden;
		}
    }

    public void DoRequestFree()
	{
		// The body sets the flag itself, so pending paint and timer messages are pumped at most
		// once, whatever the timer's state.
		while (!FMinimumDisplayTimeReached)
		{
			CommonSystemUnit.ProcessAllPaintMessages(new WindowInteropHelper(this).Handle);
			CommonSystemUnit.ProcessAllTimerMessages(IntPtr.Zero);
			FMinimumDisplayTimeReached = true;
		}
	}

	public bool ProgressBarVisible { get => GetProgressBarVisible(); set => SetProgressBarVisible(value); }
}
