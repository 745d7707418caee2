/*
 * Builds a WPF message dialog from a message, a dialog type and a set of buttons. It sizes every
 * margin and button from the font's average character size, and it can remember the user's answer
 * in the registry. MessageDlgAsk runs MessageDlgPosHelpAsk on the main window's dispatcher. That
 * method first looks for a stored answer under the `ask` name. If there is none, it has
 * CreateMessageDialog lay out the icon, text and buttons, adds a "do not ask again" check box
 * below them and shows the form modally. The static tables are indexed by the integer values of
 * the dialog type and button enums.
 */
using System;
using System.IO;
using System.Windows;
using System.Globalization;
using SynchroStudio.Common.SupportClasses;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Common.Constants;
using System.Windows.Controls;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Linq;
using Microsoft.Win32;

namespace SynchroStudio.Synchro;

/// <summary>
/// Custom dialog message box with an optional "do not ask again" check box.
/// </summary>
public class SynCustMessage
{
    public static int Max(int I, int J)
    {
        int functionReturnValue = 0;

        // purpose to return maximum
        if (I > J)
            functionReturnValue = I;
        else
            functionReturnValue = J;
        return functionReturnValue;
    }

    /// <summary>
    /// Get the average char size for the font
    /// </summary>
    /// <param name="font"></param>
    /// <param name="size"></param>
    /// <param name="pixelsPerDip"></param>
    /// <returns></returns>
    public static Point GetAveCharSize(Typeface font, double size, double pixelsPerDip)
    {
        Point charSize;
        charSize = default;
        int i = 0;
        // The array is filled with A to Z (codes 65 to 90) and then a to z (97 to 122), and the 52
        // letters are measured together as one run of text.
        var chars = new char[52];

        // build all alphabetical characters
        for (i = 0; i <= 25; i++)
            chars[i] = Convert.ToChar(i + 65);
        for (i = 0; i <= 25; i++)
            chars[i + 26] = Convert.ToChar(i + 97);

        // X is the width of the run divided by 52, so a 416-pixel run gives 8; Y is the height of
        // the run.
        var ft = new FormattedText(new string(chars), CultureInfo.CurrentCulture, FlowDirection.LeftToRight, font, size, null, pixelsPerDip);

        // find cumulative width and average width
        charSize.X = ft.Width / 52.0;

        charSize.Y = ft.Height;
        return charSize;
    }

    // all size metrics are get in terms of pixels
    public static TMessageForm CreateMessageDialog(string Msg, TMsgDlgType DlgType, SetOf<TMsgDlgBtn> Buttons)
    {
        // general purpose dialog Creator

        #region Local Variables

        TMessageForm aTMessageForm = new();
        Panel mainPanel;
        Point charSize;


        // margin and gap widths and heights for general NxM matrix
        int hInnerMargin = 0;
        int vInnerMargin = 0;
        int hOuterMargin = 0;
        int vOuterMargin = 0;
        int btnWidth = 0;
        int btnHeight = 0;
        int btnGap = 0;
        int wid = 0;
        int numbButtons = 0;
        int buttonsWidth = 0;
        int hei = 0;
        int xPos = 0;
        IntPtr pipcon;
        FormattedText ft;

        #endregion

        // Children on a Canvas are placed only through their Margin offsets from its top-left
        // corner, so every position below is worked out by hand.
        mainPanel = new Canvas();
        mainPanel.Background = SystemColors.ControlBrush;


        // MainPanel is stored on the form so that MessageDlgPosHelpAsk can later add the check box
        // and make the panel taller.
        var frame = new Border();
        frame.BorderThickness = new Thickness(1);
        frame.BorderBrush = SystemColors.ControlDarkBrush;
        frame.Child = mainPanel;
        aTMessageForm.MainPanel = mainPanel;
        aTMessageForm.Content = frame;
        aTMessageForm.WindowStyle = WindowStyle.ToolWindow;
        aTMessageForm.ResizeMode = ResizeMode.NoResize;

        var tf = new Typeface(aTMessageForm.FontFamily, aTMessageForm.FontStyle, aTMessageForm.FontWeight, aTMessageForm.FontStretch);

        double pixelsPerDip = VisualTreeHelper.GetDpi(aTMessageForm).PixelsPerDip;
        charSize = GetAveCharSize(tf, aTMessageForm.FontSize, pixelsPerDip);

        // calculate margins and sizes
        hInnerMargin = DelphiFunctions.MulDiv(8, (int)charSize.X, 4);
        // Horizontal values scale the average width by n/4 and vertical values scale the height by
        // n/8. With an 8 by 16 character, both inner margins are 16, both outer margins are 20,
        // buttons are 100 by 28 and the gap is 8.
        vInnerMargin = DelphiFunctions.MulDiv(8, (int)charSize.Y, 8);
        hOuterMargin = DelphiFunctions.MulDiv(10, (int)charSize.X, 4);
        vOuterMargin = DelphiFunctions.MulDiv(10, (int)charSize.Y, 8);
        btnWidth = DelphiFunctions.MulDiv(50, (int)charSize.X, 4);
        btnHeight = DelphiFunctions.MulDiv(14, (int)charSize.Y, 8);
        btnGap = DelphiFunctions.MulDiv(4, (int)charSize.X, 4);

        // The message is measured with no width limit, and that size drives the label size and the
        // dialog width.
        ft = new FormattedText(Msg, CultureInfo.CurrentCulture, FlowDirection.LeftToRight, tf, aTMessageForm.FontSize, null, pixelsPerDip);

        // Icon ID and margin
        pipcon = IconIDs[(int)DlgType];

        //
        if (pipcon != IntPtr.Zero)
        {
            BitmapSource bi;
            // A non-zero entry is loaded as a system icon and shown at 32 by 32, offset by the
            // inner margins; an IntPtr.Zero entry adds no image.
            bi = Imaging.CreateBitmapSourceFromHIcon(SynchroStudio.Common.SupportClasses.DesktopExternal.LoadIcon(IntPtr.Zero, pipcon), Int32Rect.Empty, BitmapSizeOptions.FromEmptyOptions());
            var img = new Image();
            img.Name = "Image";
            mainPanel.Children.Add(img);
            img.Source = bi;
            img.Margin = new Thickness(hInnerMargin, vInnerMargin, img.Margin.Right, img.Margin.Bottom);
            img.Width = 32;
            img.Height = 32;
        }
        // The width grows by a 32-pixel icon column and the outer margin, and the height never
        // drops below 32, even when no icon is shown. For example, 200 by 16 of text becomes 252
        // by 32 with an outer margin of 20.
        wid = (int)ft.Width;
        hei = (int)ft.Height;
        wid = wid + 32 + hOuterMargin;
        if (hei < 32)
            hei = 32;


        // button widths
        numbButtons = 0;
        foreach (SynchroStudioCore.Common.SupportClasses.TMsgDlgBtn buttonType in Enum.GetValues(typeof(SynchroStudioCore.Common.SupportClasses.TMsgDlgBtn)).Cast<SynchroStudioCore.Common.SupportClasses.TMsgDlgBtn>())
        {
            if (Buttons.Contains(buttonType))
                numbButtons++;
        }
        buttonsWidth = 0;
        // n buttons take n widths and n-1 gaps, so three 100-wide buttons with a gap of 8 take
        // 316.
        if (numbButtons > 0)
            buttonsWidth = btnWidth * numbButtons + btnGap * (numbButtons - 1);


        // calculate client height and width
        mainPanel.Width = Enumerable.Max(new int[] { wid, buttonsWidth }) + hInnerMargin * 2;
        // The width is the wider of the text block and the button row plus both inner margins (316
        // + 32 = 348 in the example). The height stacks the text, a button, the outer gap and two
        // inner margins (32 + 28 + 20 + 32 = 112).
        mainPanel.Height = hei + btnHeight + vOuterMargin + vInnerMargin * 2;


        // Position on centre of primary monitor
        aTMessageForm.Left = SystemParameters.PrimaryScreenWidth / 2.0 - mainPanel.Width / 2.0;
        aTMessageForm.Top = SystemParameters.PrimaryScreenHeight / 2.0 - mainPanel.Height / 2.0;


        // caption
        if (DlgType != TMsgDlgType.mtCustom)
            aTMessageForm.Title = Captions[(int)DlgType];
        else
            // to set mtCustom caption
            aTMessageForm.Title = aTMessageForm.Title;


        // add label control for message text
        TextBlock F_Lable = new TextBlock();
        // The label's left offset comes to about 32 plus the outer and inner margins, which puts
        // it right of the icon column even when there is no icon.
        F_Lable.Name = "Message";
        mainPanel.Children.Add(F_Lable);
        F_Lable.TextWrapping = TextWrapping.Wrap;
        F_Lable.Text = Msg;
        // set margins and sizes
        F_Lable.Margin = new Thickness(wid - ft.Width + hInnerMargin, vInnerMargin, 0, 0);
        F_Lable.Width = ft.Width;
        F_Lable.Height = ft.Height;

        // add default and cancel buttons
        SynchroStudioCore.Common.SupportClasses.TMsgDlgBtn defBtn;
        // Enter goes to OK, else Yes, else Retry; if none of these is in Buttons, no button
        // becomes the default.
        if (Buttons.Contains(TMsgDlgBtn.mbOK))
            defBtn = TMsgDlgBtn.mbOK;
        else if (Buttons.Contains(TMsgDlgBtn.mbYes))
            defBtn = TMsgDlgBtn.mbYes;
        else
            defBtn = TMsgDlgBtn.mbRetry;
        SynchroStudioCore.Common.SupportClasses.TMsgDlgBtn cnlBtn;
        // Escape goes to Cancel, else No, else OK; if OK is missing too, no button is the cancel
        // button.
        if (Buttons.Contains(TMsgDlgBtn.mbCancel))
            cnlBtn = TMsgDlgBtn.mbCancel;
        else if (Buttons.Contains(TMsgDlgBtn.mbNo))
            cnlBtn = TMsgDlgBtn.mbNo;
        else
            cnlBtn = TMsgDlgBtn.mbOK;


        // add buttons
        xPos = (int)(mainPanel.Width - buttonsWidth) / 2;

        // Buttons are laid out left to right in enum order, starting from the centred xPos ((348 -
        // 316) / 2 = 16 in the example). Each enum value indexes ButtonNames, ButtonCaptions and
        // ModalResults, so those arrays follow the enum's order.
        foreach (SynchroStudioCore.Common.SupportClasses.TMsgDlgBtn buttonType in Enum.GetValues(typeof(SynchroStudioCore.Common.SupportClasses.TMsgDlgBtn)).Cast<SynchroStudioCore.Common.SupportClasses.TMsgDlgBtn>())
        {
            if (Buttons.Contains(buttonType))
            {
                var btn = new Button();
                btn.Name = ButtonNames[(int)buttonType];
                mainPanel.Children.Add(btn);
                btn.Content = ButtonCaptions[(int)buttonType];
                // Every button shares the form's DialogButtonClick handler, and its ModalResults
                // entry is carried in Tag.
                btn.Tag = ModalResults[(int)buttonType];
                btn.Click += aTMessageForm.DialogButtonClick;
                if (buttonType == defBtn)
                    btn.IsDefault = true;
                if (buttonType == cnlBtn)
                    btn.IsCancel = true;

                // place the button
                btn.Margin = new Thickness(xPos, hei + vInnerMargin + vOuterMargin, 0, 0);
                btn.Width = btnWidth;
                btn.Height = btnHeight;
                // Each step moves right by one width and one gap, giving 16, 124 and 232 in the
                // example.
                xPos = xPos + btnWidth + btnGap;

                // add Help button
                if (buttonType == SynchroStudioCore.Common.SupportClasses.TMsgDlgBtn.mbHelp)
                    btn.Click += aTMessageForm.HelpButtonClick;
            }
        }

        return aTMessageForm;
    }

    /// <summary>
    /// A dialog type that maps to the last slot gets a null title and no icon.
    /// </summary>
    public static string[] Captions { get; set; } = { "Warning", "Error", "Information", "Confirm", null };
    public static IntPtr[] IconIDs { get; set; } = { (IntPtr)32515,(IntPtr)32513,(IntPtr)32516,(IntPtr)32514,IntPtr.Zero};

    public static string[] ButtonNames { get; set; } = { "Yes", "No", "OK", "Cancel", "Abort", "Retry", "Ignore", "All", "NoToAll", "YesToAll", "Help", "Close"};

    public static string[] ButtonCaptions { get; set; } = { "Yes", "No", "OK", "Cancel", "Abort", "Retry", "Ignore", "All", "No to All", "Yes to All", "Help", "Close" };
    public static int[] ModalResults { get; set; } = { 6, 7, 1, 2, 3, 4, 5, 8, 9, 10, 11, 0 };

    /// <summary>
    /// The dialog runs synchronously on the main window's dispatcher, with -1 positions and no help
    /// file. If MainView is not a Window, nothing is shown and MessageBoxResult.None is returned.
    /// </summary>
    public static MessageBoxResult MessageDlgAsk(string Msg, TMsgDlgType DlgType, SetOf<TMsgDlgBtn> Buttons, int HelpCtx, string ask)
    {
        MessageBoxResult messageDlgAsk_result = MessageBoxResult.None;
        var window = SynchroStudioCore.Common.Constants.CommonInterfacesInit.MainView as Window;

        // Check if the main executable has a valid dispatcher.
        window?.Dispatcher.Invoke(() =>
        {
            messageDlgAsk_result = MessageDlgPosHelpAsk(Msg, DlgType, Buttons, HelpCtx, -1, -1, String.Empty, ask);
        });

        return messageDlgAsk_result;
    }

    public static MessageBoxResult MessageDlgPosHelpAsk(string Msg, TMsgDlgType DlgType, SetOf<TMsgDlgBtn> Buttons, int HelpCtx, int X, int Y, string HelpFileName, string ask)
    {
        #region Local Variables

        MessageBoxResult result = default;
        Point charSize;
        int resultVal = 0;
        int outerMargin = 0;
        int innerMargin = 0;
        int buttonWidth = 0;

        #endregion

        // CreateSubKey opens or creates both keys, so the first call leaves empty keys in place; a
        // missing value reads as 0, which means there is no stored answer.
        using (RegistryKey? eu = Registry.CurrentUser.CreateSubKey(GrapHelpUnitUnit.SIM_SYNCHRO_INI_FOLDER)?.CreateSubKey(GrapHelpUnitUnit.REGKEY_ASK6))
            resultVal = (int?)eu?.GetValue(ask, 0) ?? 0;
        if (resultVal != 0)
        {
            // The stored integer is cast straight back, matching the (int)result written after the
            // dialog closes.
            result = (MessageBoxResult)resultVal;
            return result;
        }

        TMessageForm aTMessageForm;
        // The base dialog is built first; the code below only adds height to its MainPanel and
        // adds the check box.
        aTMessageForm = CreateMessageDialog(Msg, DlgType, Buttons);

        try
        {
            var tf = new Typeface(aTMessageForm.FontFamily, aTMessageForm.FontStyle, aTMessageForm.FontWeight, aTMessageForm.FontStretch);

            double pixelsPerDip = VisualTreeHelper.GetDpi(aTMessageForm).PixelsPerDip;
            charSize = GetAveCharSize(tf, aTMessageForm.FontSize, pixelsPerDip);

            // calculate margins and sizes
            outerMargin = DelphiFunctions.MulDiv(8, (int)charSize.Y, 8);
            // With an 8 by 16 character, outerMargin is 16, innerMargin is 20 and buttonWidth is
            // 20. The panel grows by 32, and the 300-wide check box is centred 36 pixels above the
            // new bottom edge.
            innerMargin = DelphiFunctions.MulDiv(10, (int)charSize.X, 4);
            buttonWidth = DelphiFunctions.MulDiv(10, (int)charSize.Y, 8);


            // reserve room at base of panel for check box
            aTMessageForm.MainPanel.Height = aTMessageForm.MainPanel.Height + outerMargin * 2;

            // add annotation box
            CheckBox cb = new();
            aTMessageForm.MainPanel.Children.Add(cb);
            cb.Content = "Do not ask again.";
            cb.Width = innerMargin * 15;
            cb.Margin = new Thickness((aTMessageForm.MainPanel.Width - cb.Width) / 2, aTMessageForm.MainPanel.Height - outerMargin - buttonWidth, cb.Margin.Right, cb.Margin.Bottom);
            cb.IsChecked = false;

            // set the help file
            SynchroStudio.Common.SupportClasses.Help.Context = HelpCtx;
            // The help context and file are written to the static Help settings before the dialog
            // opens.
            SynchroStudio.Common.SupportClasses.Help.File = HelpFileName;

            // in case a new X position supplied
            if (X >= 0)
                cb.Margin = new Thickness(aTMessageForm.Left, cb.Margin.Top, cb.Margin.Right, cb.Margin.Bottom);

            // in case a new Y position supplied
            if (Y >= 0)
                cb.Margin = new Thickness(cb.Margin.Left, aTMessageForm.Top, cb.Margin.Right, cb.Margin.Bottom);

            // ShowDialog blocks until the form closes, and the form's DialogResult then becomes
            // the answer.
            aTMessageForm.Topmost = true;
            aTMessageForm.ShowDialog();
            result = aTMessageForm.DialogResult;

            // check whether the question should be not asked again?
            if (cb.IsChecked == true && result != MessageBoxResult.Cancel)
            {
                using RegistryKey? eu = Registry.CurrentUser.CreateSubKey(GrapHelpUnitUnit.SIM_SYNCHRO_INI_FOLDER)?.CreateSubKey(GrapHelpUnitUnit.REGKEY_ASK6);
                // An answer is saved only when the box is checked and the answer is not Cancel;
                // later calls with the same ask name then skip the dialog.
                eu?.SetValue(ask, (int)result);
            }
        }
        finally
        {
            aTMessageForm = null;
        }

        return result;
    }
}
