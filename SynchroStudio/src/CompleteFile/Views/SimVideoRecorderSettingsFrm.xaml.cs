/*
 * Handles a dialog for generating a simulation video: it proposes an output .wmv path and lets the
 * user choose a file, a preset, a frame count, a quality and a resolution, keeping each
 * scrollbar's label in step with its value. A preset choice sets the frame scrollbar and the
 * generation mode, and the mode decides whether the quality controls are enabled. FormShow fills
 * in the resolution and output path from the map image and the current project, and the Generate
 * button closes the dialog after its file-name check.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Input;
using Microsoft.Win32;
using SynchroStudio.Common.SupportClasses;
using SynchroStudio.SimTraffic.Interfaces;
using SynchroStudioCore.Common.Constants;
using SynchroStudioCore.Models.V12.Core;

namespace SynchroStudio.SimTraffic.Views
{
    /// <summary>
    /// Interaction logic for SimVideoRecorderSettingsFrm.xaml
    /// </summary>
    public partial class TmVideoRecorderSettings
    {
        #region PUBLIC_COMPONENTS
        public OpenFileDialog mOutputFileDialog;
        #endregion PUBLIC_COMPONENTS

        public TmVideoRecorderSettings()
        {
            InitializeComponent();
        }

        #region IS_FORM_TmVideoRecorderSettings
        #region PUB_GUI_EVENTS
        /// <summary>
        /// The empty-name check applies only when CommonLicensingUnit.NoRecordingForDemoMessage
        /// returns false; when it returns true, the dialog closes even with an empty name.
        /// </summary>
        public void mGeneratButtonClick(object Sender, RoutedEventArgs e)
        {
            if (!CommonLicensingUnit.NoRecordingForDemoMessage() && mOutputFileEdit.Text == string.Empty)
            {
                MessageBox.Show("Please enter the output file name", "SimTraffic", MessageBoxButton.OK, MessageBoxImage.Hand);
                return;
            }
            Close();
        }

        public void mSelectOutputFileButtonClick(object Sender, RoutedEventArgs e)
        {
            // Appends a backslash to the folder of the current name so the dialog opens inside it;
            // only an explicit true from ShowDialog replaces the name.
            mOutputFileDialog.InitialDirectory = Path.GetDirectoryName(mOutputFileEdit.Text) + "\\";
            mOutputFileDialog.FileName = Path.GetFileName(mOutputFileEdit.Text);
            if (mOutputFileDialog.ShowDialog(this) == true)
                mOutputFileEdit.Text = mOutputFileDialog.FileName;
        }

        public void mVideoQualityScrollBarChange(object Sender, RoutedPropertyChangedEventArgs<double> e)
        {
            mQualityLabel.Content = Convert.ToString(mVideoQualityScrollBar.Value);
        }

        /// <summary>
        /// Sets the initial selections: the first preset, a quality of 100, and the second entry of
        /// VideoSpeedComboBox.
        /// </summary>
        public void FormCreate(object Sender, RoutedEventArgs e)
        {
            mPredefinedSettingsRadioGroup.SetRadioSelectedIndex(0);
            mFramesLabel.Content = Convert.ToString(mFramesScrollBar.Value);
            mVideoQualityScrollBar.Value = 100;
            mQualityLabel.Content = Convert.ToString(mVideoQualityScrollBar.Value);
            VideoSpeedComboBox.SelectedIndex = 1;
        }

        /// <summary>
        /// Generation mode 0 disables the quality controls, and any other mode enables them.
        /// </summary>
        public void mGenerateVideoRadioGroupClick(object Sender, MouseButtonEventArgs e)
        {
            if (mGenerateVideoRadioGroup.GetRadioSelectedIndex() == 0)
            {
                mVideoQualityScrollBar.IsEnabled = false;
                mQualityLabel.IsEnabled = false;
            }
            else
            {
                mVideoQualityScrollBar.IsEnabled = true;
                mQualityLabel.IsEnabled = true;
            }
        }

        public void mFramesScrollBarChange(object Sender, RoutedPropertyChangedEventArgs<double> e)
        {
            mFramesLabel.Content = Convert.ToString(mFramesScrollBar.Value);
        }

        public void mScreenSizeScrollBarChange(object Sender, RoutedPropertyChangedEventArgs<double> e)
        {
            int width;
            int height;

            // The scrollbar value is truncated to an index into SIM_VIDEO_RESOLUTIONS, e.g. 2.7
            // selects entry 2, so the scrollbar's range must stay within the table's bounds.
            width = SimConstants.SIM_VIDEO_RESOLUTIONS[(int)mScreenSizeScrollBar.Value].mVideoWidth;
            height = SimConstants.SIM_VIDEO_RESOLUTIONS[(int)mScreenSizeScrollBar.Value].mVideoHeight;
            mResolutionLabel.Content = Convert.ToString(width) + " x " + Convert.ToString(height);
        }

        /// <summary>
        /// Preset 0 sets 40 frames with generation mode 1, preset 1 sets 30 with mode 0, and any
        /// other preset sets 20 with mode 0.
        /// </summary>
        public void mPredefinedSettingsRadioGroupClick(object Sender, MouseButtonEventArgs e)
        {
            if (mPredefinedSettingsRadioGroup.GetRadioSelectedIndex() == 0)
            {
                mFramesScrollBar.Value = 40;
                mGenerateVideoRadioGroup.SetRadioSelectedIndex(1);
            }
            else if (mPredefinedSettingsRadioGroup.GetRadioSelectedIndex() == 1)
            {
                mFramesScrollBar.Value = 30;
                mGenerateVideoRadioGroup.SetRadioSelectedIndex(0);
            }
            else
            {
                mFramesScrollBar.Value = 20;
                mGenerateVideoRadioGroup.SetRadioSelectedIndex(0);
            }
        }

        public void mCancelButtonClick(object Sender, RoutedEventArgs e)
        {
            Close();
        }
        #endregion PUB_GUI_EVENTS
        #region PUB_EVENTS
        public void FormHide(object Sender)
        {
        }

        public void FormShow(object Sender)
        {
            int width;
            int height;

            // The map image source is cast to BitmapImage, so any other source type throws.
            // Integer halving and doubling rounds each size down to an even number, e.g. 1023
            // becomes 1022.
            width = (((System.Windows.Media.Imaging.BitmapImage)SimMainFrmUnit.ST7FrameWnd.MapPanel1.mMapPanelImage.Source).PixelWidth / 2) * 2;
            height = (((System.Windows.Media.Imaging.BitmapImage)SimMainFrmUnit.ST7FrameWnd.MapPanel1.mMapPanelImage.Source).PixelHeight / 2) * 2;
            mResolutionLabel.Content = Convert.ToString(width) + " x " + Convert.ToString(height);
            // Joins the project file's folder, a backslash and the network file name with .wmv,
            // e.g. C:\Nets and grid give C:\Nets\grid.wmv.
            mOutputFileEdit.Text = Path.GetDirectoryName(((CoreNetwork)((ISimMainView)CommonInterfacesInit.MainView).FrameSNet()).project.FileName) + "\\" + ((ISimMainView)CommonInterfacesInit.MainView).GetNetworkFileName() + ".wmv";
        }
        #endregion PUB_EVENTS
        #endregion IS_FORM_TmVideoRecorderSettings
    }
}
