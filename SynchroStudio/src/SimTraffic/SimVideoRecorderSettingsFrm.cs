/*
 * A settings window for recording a simulation video that gathers an output file path, a frame
 * value, a quality value, a resolution and a speed choice. FormCreate sets the starting control
 * values, and FormShow fills the resolution label from the map image size and proposes a .wmv path
 * beside the project file. The preset radio group sets the frame slider and the generate-video
 * choice, and the generate-video choice enables or disables the quality controls. The Generate
 * button closes the window once its check passes.
 */
using System;
using System.Windows.Input;

using AdditionalClasses;
using SynchroStudio;
using SynchroStudio.Models.V12.Core;

namespace SimVideoRecorderSettingsFrm {
  public partial class TmVideoRecorderSettings : System.Windows.Window {

    public Microsoft.Win32.OpenFileDialog mOutputFileDialog;

    public TmVideoRecorderSettings() {
      InitializeComponent();
    }

    public void mGeneratButtonClick(System.Object Sender, System.Windows.RoutedEventArgs e) {

      // When NoRecordingForDemoMessage returns true, the empty-file check is skipped and the
      // window closes anyway.
      if (!NetworkUnitUnit.NoRecordingForDemoMessage() && mOutputFileEdit.Text == String.Empty) {
        System.Windows.MessageBox.Show("Please enter the output file name", "SimTraffic", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Hand);
        return;
      }

      Close();
    }

    public void mSelectOutputFileButtonClick(System.Object Sender, System.Windows.RoutedEventArgs e) {

      // The dialog opens in the folder of the current path and preselects its file name, so an
      // edited path is kept as the starting point.
      mOutputFileDialog.InitialDirectory = System.IO.Path.GetDirectoryName(mOutputFileEdit.Text) + "\\";
      mOutputFileDialog.FileName = System.IO.Path.GetFileName(mOutputFileEdit.Text);

      // ShowDialog returns a nullable bool, and only true replaces the path; cancelling leaves the
      // existing text.
      var result = mOutputFileDialog.ShowDialog(this);
      if (result == true) {
        mOutputFileEdit.Text = mOutputFileDialog.FileName;
      }
    }

    public void mVideoQualityScrollBarChange(System.Object Sender, System.Windows.RoutedPropertyChangedEventArgs<Double> e) {

      mQualityLabel.Content = Convert.ToString(mVideoQualityScrollBar.Value);
    }

    public void FormCreate(System.Object Sender, System.Windows.RoutedEventArgs e) {

      // Preset 0 is selected first, but its handler only runs on a click, so the frame slider
      // keeps its own starting value here.
      mPredefinedSettingsRadioGroup.SetRadioSelectedIndex(0);
      mFramesLabel.Content = Convert.ToString(mFramesScrollBar.Value);
      mVideoQualityScrollBar.Value = 100;
      mQualityLabel.Content = Convert.ToString(mVideoQualityScrollBar.Value);

      VideoSpeedComboBox.SelectedIndex = 1;
    }

    public void mGenerateVideoRadioGroupClick(System.Object Sender, MouseButtonEventArgs e) {

      // Index 0 disables the quality slider and its label, and any other index enables them.
      if (mGenerateVideoRadioGroup.GetRadioSelectedIndex() == 0) {
        mVideoQualityScrollBar.IsEnabled = false;
        mQualityLabel.IsEnabled = false;
      } else {
        mVideoQualityScrollBar.IsEnabled = true;
        mQualityLabel.IsEnabled = true;
      }
    }

    public void mFramesScrollBarChange(System.Object Sender, System.Windows.RoutedPropertyChangedEventArgs<Double> e) {

      mFramesLabel.Content = Convert.ToString(mFramesScrollBar.Value);
    }

    public void mScreenSizeScrollBarChange(System.Object Sender, System.Windows.RoutedPropertyChangedEventArgs<Double> e) {

      Int32 mVideoWidth = 0;
      Int32 mVideoHeight = 0;

      // The slider value is truncated to an int and used as an index, so the slider's range must
      // stay inside SIM_VIDEO_RESOLUTIONS.
      mVideoWidth = SimVideoRecorderSettingsFrmUnit.SIM_VIDEO_RESOLUTIONS[(Int32)mScreenSizeScrollBar.Value].mVideoWidth;
      mVideoHeight = SimVideoRecorderSettingsFrmUnit.SIM_VIDEO_RESOLUTIONS[(Int32)mScreenSizeScrollBar.Value].mVideoHeight;

      this.mResolutionLabel.Content = Convert.ToString(mVideoWidth) + " x " + Convert.ToString(mVideoHeight);
    }

    public void mPredefinedSettingsRadioGroupClick(System.Object Sender, MouseButtonEventArgs e) {

      // Index 0 gives 40 frames and generate option 1, index 1 gives 30 and option 0, and any
      // other index gives 20 and option 0.
      if (mPredefinedSettingsRadioGroup.GetRadioSelectedIndex() == 0) {
        mFramesScrollBar.Value = 40;
        mGenerateVideoRadioGroup.SetRadioSelectedIndex(1);
      }
      else if (mPredefinedSettingsRadioGroup.GetRadioSelectedIndex() == 1) {
        mFramesScrollBar.Value = 30;
        mGenerateVideoRadioGroup.SetRadioSelectedIndex(0);
      }
      else {
        mFramesScrollBar.Value = 20;
        mGenerateVideoRadioGroup.SetRadioSelectedIndex(0);
      }
    }

    public void mCancelButtonClick(System.Object Sender, System.Windows.RoutedEventArgs e) {
      Close();
    }

    public void FormHide(System.Object Sender) {
    }

    public void FormShow(System.Object Sender) {

      Int32 mWidth = 0;
      Int32 mHeight = 0;

      var mapImage = (System.Windows.Media.Imaging.BitmapImage)((MapPanel6.TMapPanel6)SimMainFrm.SimMainFrmUnit.ST7FrameWnd.MapPanel1).mMapPanelImage.Source;
      // Integer division followed by multiplication rounds each side down to an even number, e.g.
      // a width of 1023 becomes 1022 while 768 stays 768.
      mWidth = mapImage.PixelWidth / 2 * 2;
      mHeight = mapImage.PixelHeight / 2 * 2;

      this.mResolutionLabel.Content = Convert.ToString(mWidth) + " x " + Convert.ToString(mHeight);

      // The default output is the project file's folder plus the network file name with a .wmv
      // extension.
      this.mOutputFileEdit.Text = System.IO.Path.GetDirectoryName(SimMainFrm.SimMainFrmUnit.ST7FrameWnd.FrameSNet().project.FileName) + "\\" + SimMainFrm.SimMainFrmUnit.ST7FrameWnd.GetNetworkFileName() + ".wmv";
    }
  }
}
