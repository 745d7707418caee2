/*
 * Builds and shows a modal message dialog in code instead of using the stock WPF message box.
 * CreateMessageDialog measures the message text with the form's font, sizes a canvas from the
 * average character size, and places an optional icon, the wrapped text and one button per
 * requested flag. MessageDlgPosHelpAsk first reads a per-question answer from the current user's
 * registry key and returns it without showing anything if one is stored. Otherwise it adds a "Do
 * not ask again." check box under the dialog, shows it modally, and stores the chosen result when
 * the box is ticked.
 */
using log4net;
using Microsoft.Win32;
using SynchroStudio.Common.SupportClasses;
using SynchroStudio.SimTraffic.Interfaces;
using SynchroStudio.SimTraffic.Views;
using SynchroStudio.Synchro;
using SynchroStudioCore.Common.Constants;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.SimTraffic;
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Button = System.Windows.Controls.Button;
using Image = System.Windows.Controls.Image;
using MessageBox = System.Windows.MessageBox;
using Point = System.Windows.Point;
using Rectangle = System.Windows.Shapes.Rectangle;
namespace SynchroStudio.SimTraffic.Helpers
{
    public class SimCustMessageUnitUnit
	{

		/// <summary>
		/// Indexed by (int)TMsgDlgType, like IconIDs, so the two arrays must stay in the same order
		/// as that enum; a null caption leaves the form's own title in place.
		/// </summary>
		public static string[] Captions { get; set; } = { "Warning", "Error", "Information", "Confirm", null };

		/// <summary>
		/// An entry of IntPtr.Zero makes CreateMessageDialog skip the icon image entirely.
		/// </summary>
		public static IntPtr[] IconIDs { get; set; } = { (IntPtr)32515, (IntPtr)32513, (IntPtr)32516, (IntPtr)32514, IntPtr.Zero };

		/// <summary>
		/// ButtonNames, ButtonCaptions and ModalResults are parallel arrays indexed by
		/// (int)TMsgDlgBtn, so entry k of each describes the same button and all three must match
		/// that enum's order.
		/// </summary>
		public static string[] ButtonNames { get; set; } = { "Yes", "No", "OK", "Cancel", "Abort", "Retry", "Ignore", "All", "NoToAll", "YesToAll", "Help", "Close" };

		public static string[] ButtonCaptions { get; set; } = { "Yes", "No", "OK", "Cancel", "Abort", "Retry", "Ignore", "All", "No to All", "Yes to All", "Help", "Close" };

		public static int[] ModalResults { get; set; } = { 6, 7, 1, 2, 3, 4, 5, 8, 9, 10, 11, 0 };

		/// <summary>
		/// Returns the larger argument, and J when they are equal; for example Max(3, 5) gives 5.
		/// </summary>
		public static int Max(int I, int J)
		{
			int result = 0;

			if (I > J)
			{
				result = I;
			}
			else
			{
				result = J;
			}
			return result;
		}

		/// <summary>
		/// Measures all 52 upper- and lower-case ASCII letters as one string and divides the width
		/// by 52, giving an average glyph width in X and the line height in Y.
		/// </summary>
		public static Point GetAveCharSize(Typeface font, double size, double pixelsPerDip)
		{
			Point result;

			//// Calculates the width and height of a text string on a specified device context.

			result = new Point();
			var i = 0;
			var m_AlphaChar = new char[52];
			for (i = 0; i <= 25; i++)
			{
				m_AlphaChar[i] = Convert.ToChar(i + 65);
			}

			for (i = 0; i <= 25; i++)
			{
				m_AlphaChar[i + 26] = Convert.ToChar(i + 97);
			}

			var formattedText = new FormattedText(new string(m_AlphaChar), CultureInfo.CurrentCulture, FlowDirection.LeftToRight, font, size, null, pixelsPerDip);
			result.X = formattedText.Width / 52.0;
			result.Y = formattedText.Height;

			return result;
		}

		public static TMessageForm CreateMessageDialog(string Msg, TMsgDlgType DlgType, SetOf<TMsgDlgBtn> Buttons)
		{
			TMessageForm result;
			TMsgDlgBtn B = default, DefaultButton = default, CancelButton;
			var AveCharSize = new Point();
			var horzMargin = 0;
			var vertMargin = 0;
			var dialogUnits = 0;
			var vertSpacing = 0;
			var buttonWidth = 0;
			var buttonCount = 0;
			var buttonSpacing = 0;
			var buttonHeight = 0;
			var buttonGroupWidth = 0;
			var iconTextHeight = 0;
			var iconTextWidth = 0;
			var x = 0;

			result = new TMessageForm();
			//'Dialog canvas
			var MainPanel = new Canvas();
			MainPanel.Background = SystemColors.ControlBrush;
			//'Dialog outline border
			var OutlineBorder = new Border();
			OutlineBorder.BorderThickness = new Thickness(1.0);
			OutlineBorder.BorderBrush = SystemColors.ControlDarkBrush;
			OutlineBorder.Child = MainPanel;
			result.MainPanel = MainPanel;
			result.Content = OutlineBorder;
			result.WindowStyle = WindowStyle.ToolWindow;
			result.ResizeMode =  ResizeMode.NoResize;
			var typeface = new Typeface(result.FontFamily, result.FontStyle, result.FontWeight, result.FontStretch);
			var pixelsPerDip = VisualTreeHelper.GetDpi(result).PixelsPerDip;
			AveCharSize = GetAveCharSize(typeface, result.FontSize, pixelsPerDip);
			// Every margin, spacing and button size below is derived from the average character
			// width or height, so the layout grows with the font size and DPI.
			horzMargin = DelphiFunctions.MulDiv(8, (int)AveCharSize.X, 4);
			vertMargin = DelphiFunctions.MulDiv(8, (int)AveCharSize.Y, 8);
			dialogUnits = DelphiFunctions.MulDiv(10, (int)AveCharSize.X, 4);
			vertSpacing = DelphiFunctions.MulDiv(10, (int)AveCharSize.Y, 8);
			buttonWidth = DelphiFunctions.MulDiv(50, (int)AveCharSize.X, 4);
			buttonHeight = DelphiFunctions.MulDiv(14, (int)AveCharSize.Y, 8);
			buttonSpacing = DelphiFunctions.MulDiv(4, (int)AveCharSize.X, 4);
			var iconText = new FormattedText(Msg, CultureInfo.CurrentCulture, FlowDirection.LeftToRight, typeface, result.FontSize, null, pixelsPerDip);
			var iconID = IconIDs[(int)DlgType];
			iconTextWidth = (int)iconText.Width;
			iconTextHeight = (int)iconText.Height;
			// Reserves room to the left of the text for the 32-pixel icon plus a gap of
			// dialogUnits.
			iconTextWidth += 32 + dialogUnits;
			// Keeps the row at least as tall as the icon, so a one-line message does not cut it
			// off.
			if (iconTextHeight < 32)
			{
				iconTextHeight = 32;
			}

			buttonCount = 0;
			var buttonTypes = Enum.GetValues(typeof(TMsgDlgBtn)).Cast<TMsgDlgBtn>();
			// The loop steps through every integer from the lowest to the highest enum value; only
			// values contained in Buttons are counted.
			for (B = buttonTypes.Min(); B <= buttonTypes.Max(); B++)
			{
				if (Buttons.Contains(B))
				{
					buttonCount += 1;
				}
			}
			
			buttonGroupWidth = 0;
			if (buttonCount != 0)
			{
				// For example, 3 buttons of width 75 with spacing 6 give 75*3 + 6*2 = 237.
				buttonGroupWidth = buttonWidth * buttonCount + buttonSpacing * (buttonCount - 1);
			}

			MainPanel.Width = Math.Max(iconTextWidth, buttonGroupWidth) + horzMargin * 2;
			MainPanel.Height = iconTextHeight + buttonHeight + vertSpacing + vertMargin * 2;
			//'Center Dialog on Desktop
			result.Left = SystemParameters.PrimaryScreenWidth / 2.0 - MainPanel.Width / 2.0;
			result.Top = SystemParameters.PrimaryScreenHeight / 2.0 - MainPanel.Height / 2.0;
			//'Set Dialog title
			result.Title = (DlgType != TMsgDlgType.mtCustom) ? Captions[(int)DlgType] : result.Title;
			//'Add icon image and text
			if (iconID != IntPtr.Zero)
			{
				var Image = new Image();
				Image.Name = "Image";
				MainPanel.Children.Add(Image);
				Image.Source = Imaging.CreateBitmapSourceFromHIcon(DesktopExternal.LoadIcon(IntPtr.Zero, iconID), System.Windows.Int32Rect.Empty, BitmapSizeOptions.FromEmptyOptions());
				Image.Margin = new Thickness(horzMargin, vertMargin, Image.Margin.Right, Image.Margin.Bottom);
				Image.Width = 32.0;
				Image.Height = 32.0;
			}

			var TextBlock = new TextBlock();
			TextBlock.Name = "Message";
			MainPanel.Children.Add(TextBlock);
			TextBlock.TextWrapping = TextWrapping.Wrap;
			TextBlock.Text = Msg;
			// The left offset works out to the icon width plus dialogUnits plus horzMargin, which
			// puts the text just right of the icon.
			TextBlock.Margin = new Thickness(iconTextWidth - iconText.Width + horzMargin, vertMargin, 0, 0);
			TextBlock.Width = iconText.Width;
			TextBlock.Height = iconText.Height;
			//'Add buttons
			if (Buttons.Contains(TMsgDlgBtn.mbOK))
			{
				// OK is preferred as the default button, then Yes; the Retry fallback only takes
				// effect if Retry is actually among the created buttons.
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

			// Cancel is preferred for the Escape key, then No, then OK.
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

			// Starts the button row so that the whole group is centered horizontally in the panel.
			x = (int)((MainPanel.Width - buttonGroupWidth) / 2.0);

			buttonTypes = Enum.GetValues(typeof(TMsgDlgBtn)).Cast<TMsgDlgBtn>();
			for (B = buttonTypes.Min(); B <= buttonTypes.Max(); B++)
			{
				if (Buttons.Contains(B))
				{
					var TheButton = new Button();
					TheButton.Name = ButtonNames[(int)B];
					MainPanel.Children.Add(TheButton);
					TheButton.Content = ButtonCaptions[(int)B];
					// Tag holds the modal result code from the parallel ModalResults array, and
					// DialogButtonClick is attached to every button.
					TheButton.Tag = ModalResults[(int)B];
					TheButton.Click += result.DialogButtonClick;
					if (B == DefaultButton)
					{
						TheButton.IsDefault = true;
					}

					if (B == CancelButton)
					{
						TheButton.IsCancel = true;
					}

					// Buttons sit one vertical spacing below the icon and text row, and x advances
					// by one button width plus spacing each time.
					TheButton.Margin = new Thickness(x, iconTextHeight + vertMargin + vertSpacing, 0, 0);
					TheButton.Width = buttonWidth;
					TheButton.Height = buttonHeight;
					x += buttonWidth + buttonSpacing;
					if (B == TMsgDlgBtn.mbHelp)
					{
						// The Help button gets a second handler in addition to the common
						// DialogButtonClick.
						TheButton.Click += result.HelpButtonClick;
					}
				}
			}
			
			return result;
		}

		public static MessageBoxResult MessageDlgAsk(string Msg, TMsgDlgType DlgType, SetOf<TMsgDlgBtn> Buttons, int HelpCtx, string ask)
		{
			MessageBoxResult result;
			// Passing -1 for X and Y skips both repositioning branches, and an empty help file
			// name is used.
			result = MessageDlgPosHelpAsk(Msg, DlgType, Buttons, HelpCtx, -1, -1, string.Empty, ask);
			return result;
		}

		public static MessageBoxResult MessageDlgPosHelpAsk(string Msg, TMsgDlgType DlgType, SetOf<TMsgDlgBtn> Buttons, int HelpCtx, int X, int Y, string HelpFileName, string ask)
		{
			MessageBoxResult result = MessageBoxResult.None;
			var chb = (CheckBox)null;
			var AveCharSize = new Point();
			TMessageForm MessageBoxPanel;

			var vertMargin = 0;
			var dialogUnits = 0;
			var askCheckBoxHeight = 0;

			try
			{
				// CreateSubKey opens the key, creating it if it is missing, so a first run still
				// gets a writable key.
				var askRegKey = Registry.CurrentUser.CreateSubKey(GrapHelpUnitUnit.SIM_SYNCHRO_INI_FOLDER)?.CreateSubKey(GrapHelpUnitUnit.REGKEY_ASK6);
				try
				{
					//'Check if the user marked to disable message
					if (askRegKey != null)
					{
						try
						{
							// A missing value defaults to 0, which is MessageBoxResult.None and
							// means the user has never chosen "Do not ask again".
							result = (MessageBoxResult)(int)askRegKey.GetValue(ask, 0);
						}
						catch (Exception e3)
						{
							LogManager.GetLogger(MethodBase.GetCurrentMethod()?.DeclaringType).Error($"Ask6 value {ask} exception {e3}");
							// When the stored value cannot be read as an int, it is replaced with
							// 1 and read back, so a bad entry does not throw a second time.
							askRegKey.DeleteValue(ask);
							askRegKey.SetValue(ask, 1);
							result = (MessageBoxResult)(int)askRegKey.GetValue(ask, 0);
						}
					}

					// Any stored answer is returned at once, so the dialog is never built or
					// shown.
					if (result != MessageBoxResult.None)
					{
						return result;
					}

					//'Create message box
					MessageBoxPanel = CreateMessageDialog(Msg, DlgType, Buttons);
					var typeface = new Typeface(MessageBoxPanel.FontFamily, MessageBoxPanel.FontStyle, MessageBoxPanel.FontWeight, MessageBoxPanel.FontStretch);
					var pixelsPerDip = VisualTreeHelper.GetDpi(MessageBoxPanel).PixelsPerDip;
					AveCharSize = GetAveCharSize(typeface, MessageBoxPanel.FontSize, pixelsPerDip);
					vertMargin = DelphiFunctions.MulDiv(8, (int)AveCharSize.Y, 8);
					dialogUnits = DelphiFunctions.MulDiv(10, (int)AveCharSize.X, 4);
					askCheckBoxHeight = DelphiFunctions.MulDiv(10, (int)AveCharSize.Y, 8);
					// Makes the panel taller by two vertical margins so that the check box fits
					// below the buttons.
					MessageBoxPanel.MainPanel.Height += vertMargin * 2;
					chb = new CheckBox();
					MessageBoxPanel.MainPanel.Children.Add(chb);
					chb.Content = "Do not ask again.";
					chb.Width = dialogUnits * 15;
					// Centers the check box horizontally and anchors its top one margin plus one
					// check box height above the new bottom edge.
					chb.Margin = new Thickness((MessageBoxPanel.MainPanel.Width - chb.Width) / 2.0, MessageBoxPanel.MainPanel.Height - vertMargin - askCheckBoxHeight, chb.Margin.Right, chb.Margin.Bottom);
					chb.IsChecked = false;
					//'Setup help index
					Help.Context = HelpCtx;
					Help.File = HelpFileName;
					//'Change Dialog Horiz
					if (X >= 0)
					{
						chb.Margin = new Thickness(MessageBoxPanel.Left, chb.Margin.Top, chb.Margin.Right, chb.Margin.Bottom);
					}

					if (Y >= 0)
					{
						chb.Margin = new Thickness(chb.Margin.Left, MessageBoxPanel.Top, chb.Margin.Right, chb.Margin.Bottom);
					}
					
					//'Show Dialog and free after
					MessageBoxPanel.Topmost = true;
					// ShowDialog blocks until the form closes, after which DialogResult holds the
					// button's result.
					MessageBoxPanel.ShowDialog();
					result = MessageBoxPanel.DialogResult;
					//'Check if user want to save result
					if ((bool)chb.IsChecked && result != MessageBoxResult.Cancel)
					{
						askRegKey?.SetValue(ask, (int)result);
					}
				}
				finally
				{
					// The key is disposed whether the method returns early, completes, or throws.
					askRegKey?.Dispose();
				}
				
			} //'try
			catch (Exception ex)
			{
				// Errors are logged and swallowed, so the caller receives whatever result had been
				// set before the failure, which is None if nothing was read.
				App.log.Error("Failed on SimTraffic MessageDlgPosHelpAsk " + ex.Message);
			}

			return result;
		}

	}
}
