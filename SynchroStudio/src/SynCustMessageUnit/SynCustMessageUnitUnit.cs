/*
 * Builds WPF message dialogs whose margins, spacings and button sizes come from the average letter
 * size of the window font. GetAveCharSize measures that size. CreateMessageDialog uses it to place
 * an optional system icon, the wrapped message and one button per selected TMsgDlgBtn on a Canvas,
 * and returns the form without showing it. The static arrays are lookup tables indexed by the
 * integer value of TMsgDlgType or TMsgDlgBtn, so their order must follow those enums.
 * MessageDlgPosHelpAsk adds a "Do not ask again." check box, stores the chosen result as a
 * registry value named by ask under the current user's Ask6 key, and returns the stored value on
 * later calls instead of showing the dialog.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Interop;
using GrapHelpUnit;
using AdditionalClasses;
using Microsoft.Win32;

namespace SynCustMessageUnit
{
    public class SynCustMessageUnitUnit
    {
        /// <summary>
        /// Returns J when the two values are equal.
        /// </summary>
        public static int Max(int I, int J)
        {
            int Result = 0;
            if (I > J)
            {
                Result = I;
            }
            else
            {
                Result = J;
            }
            return Result;
        }

        /// <summary>
        /// Measures the 52 letters as one line and returns the mean glyph width in X and the full
        /// line height in Y.
        /// </summary>
        public static Point GetAveCharSize(Typeface font,
            double size, double pixelsPerDip)
        {
            Point Result = new Point();
            int I = 0;
            char[] Chars = new char[52];
            for (I = 0; I <= 25; I++)  /* upper */
            {
                Chars[I] = Convert.ToChar(I + 65) /*65*/;
            }
            for (I = 0; I <= 25; I++)  /* lower */
            {
                Chars[I + 26] = Convert.ToChar(I + 97) /*97*/;
            }

            FormattedText formattedText = new FormattedText(new string(Chars), System.Globalization.CultureInfo.CurrentCulture, 
                FlowDirection.LeftToRight, font, size, null, pixelsPerDip);
            // Only the width is averaged; Y is the height of the whole measured line.
            Result.X = formattedText.Width / 52;
            Result.Y = formattedText.Height;

            return Result;
        }

        /// <summary>
        /// Indexed by (int)TMsgDlgType; the custom type never reads this table because its title is
        /// left unchanged.
        /// </summary>
        public static string[] Captions { get; set; } = { "Warning", "Error", "Information", "Confirm", null };

        /// <summary>
        /// Indexed by (int)TMsgDlgType; a zero entry makes CreateMessageDialog add no icon image.
        /// </summary>
        public static IntPtr[] IconIDs { get; set; } = new IntPtr[]
                { (IntPtr)32515, (IntPtr)32513, (IntPtr)32516, (IntPtr)32514, (IntPtr)0 };

        /// <summary>
        /// ButtonNames, ButtonCaptions and ModalResults are parallel 12-entry tables indexed by
        /// (int)TMsgDlgBtn.
        /// </summary>
        public static string[] ButtonNames { get; set; } = { "Yes", "No", "OK",
            "Cancel", "Abort", "Retry", "Ignore", "All", "NoToAll", "YesToAll", "Help", "Close" };

        public static string[] ButtonCaptions { get; set; } = { "&Yes", "&No", "OK", "Cancel",
            "&Abort", "&Retry", "&Ignore", "&All", "N&o to All", "Yes to &All", "&Help", "Close" };

        /// <summary>
        /// Stored in each button's Tag; only the first four buttons carry a nonzero value.
        /// </summary>
        public static int[] ModalResults { get; set; } = { 6 /*mrYes*/, 7 /*mrNo*/, 1 /*mrOk*/, 2, 0, 0, 0,
                                       0, 0, 0, 0, 0 };

        public static TMessageForm CreateMessageDialog(string Msg, TMsgDlgType DlgType, SetOf<TMsgDlgBtn> Buttons)
        {
            TMessageForm Result;
            TMsgDlgBtn DefaultButton = TMsgDlgBtn.mbYes, CancelButton = TMsgDlgBtn.mbYes;
            Point AveCharSize = new Point();
            int B = 0;
            int ButtonWidth = 0;
            int ButtonHeight = 0;
            int ButtonSpacing = 0;
            int ButtonCount = 0;
            int ButtonGroupWidth = 0;
            int HorzSpacing = 0;
            int VertSpacing = 0;
            int X = 0;
            Result = new TMessageForm();

            // Children of this Canvas are placed by their Margin offsets; the panel is exposed as
            // MainPanel so MessageDlgPosHelpAsk can enlarge it and add to it.
            Panel MainPanel = new Canvas();
            MainPanel.Background = SystemColors.ControlBrush;
            Border BorderPanel = new Border();
            BorderPanel.BorderThickness = new Thickness(1);
            BorderPanel.BorderBrush = SystemColors.ControlDarkBrush;
            BorderPanel.Child = MainPanel;
            Result.MainPanel = MainPanel;
            Result.Content = BorderPanel;
            Result.WindowStyle = WindowStyle.ToolWindow;
            Result.ResizeMode = ResizeMode.NoResize;

            Typeface font = new Typeface(Result.FontFamily, Result.FontStyle, Result.FontWeight, Result.FontStretch);
            double dpi = VisualTreeHelper.GetDpi(Result).PixelsPerDip;
            AveCharSize = GetAveCharSize(font, Result.FontSize, dpi);
            // Sizes are in units of a quarter average character width horizontally and an eighth
            // of the character height vertically; with a size of 8 by 16, B=16, B1=16,
            // HorzSpacing=20, VertSpacing=20, ButtonWidth=100, ButtonHeight=28 and
            // ButtonSpacing=8.
            B = DelphiFunctions.MulDiv(8, (int)AveCharSize.X, 4);
            int B1 = DelphiFunctions.MulDiv(8, (int)AveCharSize.Y, 8);
            HorzSpacing = DelphiFunctions.MulDiv(10, (int)AveCharSize.X, 4);
            VertSpacing = DelphiFunctions.MulDiv(10, (int)AveCharSize.Y, 8);
            ButtonWidth = DelphiFunctions.MulDiv(50, (int)AveCharSize.X, 4);
            ButtonHeight = DelphiFunctions.MulDiv(14, (int)AveCharSize.Y, 8);
            ButtonSpacing = DelphiFunctions.MulDiv(4, (int)AveCharSize.X, 4);

            FormattedText formattedText = new FormattedText(Msg, System.Globalization.CultureInfo.CurrentCulture,
                FlowDirection.LeftToRight, font, Result.FontSize, null, dpi);

            IntPtr IconID = IconIDs[(int)DlgType];

            int TextWidth = (int)formattedText.Width;
            int TextHeight = (int)formattedText.Height;
            // Reserves a 32-pixel icon column plus a gap even when no icon is shown, so the text
            // always starts at the same place.
            TextWidth += 32 + HorzSpacing;
            // Keeps the text area at least as tall as the 32-pixel icon.
            if (TextHeight < 32)
                TextHeight = 32;
            ButtonCount = 0;
            foreach (TMsgDlgBtn Btn in System.Enum.GetValues(typeof(TMsgDlgBtn)).Cast<TMsgDlgBtn>())
            {
                if (Buttons.Contains(Btn))
                {
                    ButtonCount += 1;
                }
            }
            ButtonGroupWidth = 0;
            // With three buttons and the sizes above: 3*100 + 2*8 = 316.
            if (ButtonCount != 0)
                ButtonGroupWidth = ButtonWidth * ButtonCount + ButtonSpacing * (ButtonCount - 1);
            // A 200-wide message gives TextWidth 200+32+20 = 252, so the width is max(252, 316) +
            // 32 = 348.
            MainPanel.Width = Max(TextWidth, ButtonGroupWidth) + B * 2;
            MainPanel.Height = TextHeight + ButtonHeight + VertSpacing + B1 * 2;
            // Centres the window on the primary screen from the panel size, before any content is
            // shown.
            Result.Left = SystemParameters.PrimaryScreenWidth / 2 - MainPanel.Width / 2;
            Result.Top = SystemParameters.PrimaryScreenHeight / 2 - MainPanel.Height / 2;
            if (DlgType != TMsgDlgType.mtCustom)
            {
                Result.Title = Captions[(int)DlgType];
            }
            else
            {
                Result.Title = Result.Title;
            }

            if (IconID != IntPtr.Zero)
            {
                Image Image = new Image();
                Image.Name = "Image";
                MainPanel.Children.Add(Image);
                Image.Source = Imaging.CreateBitmapSourceFromHIcon(AdditionalClasses.External.LoadIcon(IntPtr.Zero, IconID),
                    Int32Rect.Empty, BitmapSizeOptions.FromEmptyOptions());
                // The icon sits at the top-left inner margin, B from the left and B1 from the top.
                Image.Margin = new Thickness(B, B1, Image.Margin.Right, Image.Margin.Bottom);
                Image.Width = 32;
                Image.Height = 32;
            }

            TextBlock MessageText = new TextBlock();
            MessageText.Name = "Message";
            MainPanel.Children.Add(MessageText);
            MessageText.TextWrapping = TextWrapping.Wrap;
            MessageText.Text = Msg;
            // The left margin works out to about 32 + HorzSpacing + B, which places the text just
            // right of the icon column; width and height are the measured text size.
            MessageText.Margin = new Thickness(TextWidth - formattedText.Width + B, B1, 0, 0);
            MessageText.Width = formattedText.Width;
            MessageText.Height = formattedText.Height;

            // Default preference is OK, then Yes, then Retry; if Retry is chosen but not in
            // Buttons, no button becomes the default.
            if (Buttons.Contains(TMsgDlgBtn.mbOK))
            {
                DefaultButton = TMsgDlgBtn.mbOK;
            }
            else if (Buttons.Contains(TMsgDlgBtn.mbYes))
            {
                DefaultButton = TMsgDlgBtn.mbYes;
            }
            else
            {
                DefaultButton = TMsgDlgBtn.mbRetry;
            }

            // Cancel preference is Cancel, then No, then OK; in WPF, IsCancel makes the Escape key
            // click that button.
            if (Buttons.Contains(TMsgDlgBtn.mbCancel))
            {
                CancelButton = TMsgDlgBtn.mbCancel;
            }
            else if (Buttons.Contains(TMsgDlgBtn.mbNo))
            {
                CancelButton = TMsgDlgBtn.mbNo;
            }
            else
            {
                CancelButton = TMsgDlgBtn.mbOK;
            }

            // Centres the button row; with the example numbers X = (348 - 316) / 2 = 16, and each
            // button then moves X by 108.
            X = (int)(MainPanel.Width - ButtonGroupWidth) / 2;
            foreach (TMsgDlgBtn Btn in System.Enum.GetValues(typeof(TMsgDlgBtn)).Cast<TMsgDlgBtn>())
            {
                if (Buttons.Contains(Btn))
                {
                    Button Button = new Button();
                    Button.Name = ButtonNames[(int)Btn];
                    MainPanel.Children.Add(Button);
                    Button.Content = ButtonCaptions[(int)Btn];
                    Button.Tag = ModalResults[(int)Btn];
                    // Every button shares the form's DialogButtonClick handler, and the Tag set
                    // above carries its ModalResults value.
                    Button.Click += Result.DialogButtonClick;
                    if (Btn == DefaultButton)
                    {
                        Button.IsDefault = true;
                    }
                    if (Btn == CancelButton)
                    {
                        Button.IsCancel = true;
                    }
                    // All buttons share one row just below the text area.
                    Button.Margin = new Thickness(X, TextHeight + B1 + VertSpacing, 0, 0);
                    Button.Width = ButtonWidth;
                    Button.Height = ButtonHeight;
                    X += ButtonWidth + ButtonSpacing;
                    // The Help button keeps DialogButtonClick and also gets HelpButtonClick.
                    if (Btn == TMsgDlgBtn.mbHelp)
                    {
                        Button.Click += Result.HelpButtonClick;
                    }
                }
            }
            return Result;
        }

        /// <summary>
        /// Passes -1 for X and Y so no position change is applied, and an empty help file name.
        /// </summary>
        public static MessageBoxResult MessageDlgAsk(string Msg, TMsgDlgType DlgType, SetOf<TMsgDlgBtn> Buttons, int HelpCtx, string ask)
        {
            return MessageDlgPosHelpAsk(Msg, DlgType, Buttons, HelpCtx, -1, -1, "", ask);
        }

        /// <summary>
        /// Returns a result saved earlier for ask without showing anything; otherwise shows the
        /// dialog with the check box and saves the result if the box was ticked.
        /// </summary>
        public static MessageBoxResult MessageDlgPosHelpAsk(string Msg, TMsgDlgType DlgType, SetOf<TMsgDlgBtn> Buttons,
                                      int HelpCtx, int X, int Y, string HelpFileName,
                                       string ask)
        {
            MessageBoxResult Result = MessageBoxResult.None;
            CheckBox ckb = null;
            Point AveCharSize = new Point();
            TMessageForm Dialog;

            RegistryKey rKey = null;
            int Response = 0;
            int B1 = 0;
            int ButtonWidth = 0;
            int ButtonHeight = 0;

            // CreateSubKey opens the key and creates it if missing, so a first run reads the
            // default 0.
            rKey = Registry.CurrentUser.CreateSubKey(GrapHelpUnitUnit.SIM_SYNCHRO_INI_FOLDER).CreateSubKey("Ask6", true);
            if (rKey != null) Response = (int)rKey.GetValue(ask, 0);
            // A stored 0 equals MessageBoxResult.None, so the dialog is shown as if nothing had
            // been saved.
            if (Response != 0)
            {
                Result = (MessageBoxResult)Response;
                rKey = null;
                return Result;
            }


            Dialog = CreateMessageDialog(Msg, DlgType, Buttons);
            try
            {
                Typeface font = new Typeface(Dialog.FontFamily, Dialog.FontStyle, Dialog.FontWeight, Dialog.FontStretch);
                double dpi = VisualTreeHelper.GetDpi(Dialog).PixelsPerDip;
                AveCharSize = GetAveCharSize(font, Dialog.FontSize, dpi);
                // These are separate metrics for the check box; ButtonWidth here is 10/4 of a
                // character width, not a button width.
                B1 = DelphiFunctions.MulDiv(8, (int)AveCharSize.Y, 8);
                ButtonWidth = DelphiFunctions.MulDiv(10, (int)AveCharSize.X, 4);
                ButtonHeight = DelphiFunctions.MulDiv(10, (int)AveCharSize.Y, 8);

                // Adds room below the buttons for the check box row.
                Dialog.MainPanel.Height += B1 * 2;
                ckb = new CheckBox();
                Dialog.MainPanel.Children.Add(ckb);
                ckb.Content = "Do not ask again.";
                // With an average width of 8, ButtonWidth is 20, so the box is 300 wide and
                // centred in the panel.
                ckb.Width = ButtonWidth * 15;
                ckb.Margin = new Thickness((Dialog.MainPanel.Width - ckb.Width) / 2, Dialog.MainPanel.Height - B1 - ButtonHeight,
                    ckb.Margin.Right, ckb.Margin.Bottom);
                ckb.IsChecked = false;

                Help.Context = HelpCtx;
                Help.File = HelpFileName;
                // A non-negative X or Y replaces the check box's left or top margin with the
                // dialog's own Left or Top.
                if (X >= 0)
                {
                    ckb.Margin = new Thickness(Dialog.Left, ckb.Margin.Top, ckb.Margin.Right, ckb.Margin.Bottom);
                }
                if (Y >= 0)
                {
                    ckb.Margin = new Thickness(ckb.Margin.Left, Dialog.Top, ckb.Margin.Right, ckb.Margin.Bottom);
                }
                Dialog.Topmost = true;
                Dialog.ShowDialog();
                Result = Dialog.DialogResult;
                {
                    var with2 = ckb;
                    // A Cancel result is never saved, so cancelling always lets the question be
                    // asked again.
                    if (with2.IsChecked == true && Result != MessageBoxResult.Cancel)
                    {
                        if (rKey == null) rKey = Registry.CurrentUser.CreateSubKey(GrapHelpUnitUnit.SIM_SYNCHRO_INI_FOLDER).CreateSubKey("Ask6", true);
                        rKey.SetValue(ask, (int)Result);
                    }
                }
            }
            finally
            {
                Dialog = null;
            }
            rKey = null;
            return Result;
        }
    }

} //END OF NAMESPACE SynCustMessageUnit::::::::::::::::
