/*
 * Builds a WPF message dialog like a classic message box, plus a variant that remembers the user's
 * answer in the registry. CreateMessageDialog measures the message and the font's average
 * character size, turns fixed dialog-unit spacings into pixels, sizes a Canvas inside a Border,
 * and adds an optional icon, the wrapped message and one button per requested TMsgDlgBtn.
 * MessageDlgPosHelpAsk first looks for a stored answer; only when none is found does it build that
 * dialog, add a "Do not ask again." checkbox, show it modally and possibly store the result.
 */
using System;
using System.Linq;
using GrapHelpUnit;
using Microsoft.Win32;
using System.Windows.Media;
using System.Windows.Interop;
using System.Windows.Controls;
using System.Windows;
using AdditionalClasses;
using static AdditionalClasses.DelphiFunctions;

namespace SimCustMessageUnit
{
	public class SimCustMessageUnitUnit
	{
		/// <summary>
		/// Indexed by (int)TMsgDlgType, so the order must match the enum's declaration order; the
		/// null entry is never read as a title, because mtCustom keeps the window's own title.
		/// </summary>
		public static string[] Captions { get; set; } =
			new string[] { "Warning", "Error", "Information", "Confirm", null };

		/// <summary>
		/// Parallel to Captions and indexed the same way; a zero entry means the dialog gets no
		/// icon.
		/// </summary>
		public static IntPtr[] IconIDs { get; set; } =
			new IntPtr[] { (IntPtr)32515, (IntPtr)32513, (IntPtr)32516, (IntPtr)32514, IntPtr.Zero };

		/// <summary>
		/// ButtonNames, ButtonCaptions and ModalResults are parallel arrays indexed by
		/// (int)TMsgDlgBtn, so all three must keep the enum's order and length.
		/// </summary>
		public static string[] ButtonNames { get; set; } =
			new string[] { "Yes", "No", "OK", "Cancel", "Abort", "Retry", "Ignore", "All", "NoToAll", "YesToAll",
				"Help", "Close" };

		public static string[] ButtonCaptions { get; set; } =
			new string[] { "&Yes", "&No", "OK", "Cancel", "&Abort", "&Retry", "&Ignore", "&All", "N&o to All",
				"Yes to &All", "&Help", "Close" };

		/// <summary>
		/// Stored in each button's Tag so the click handler can tell which button closed the
		/// dialog.
		/// </summary>
		public static int[] ModalResults { get; set; } =
			new int[] { 6, 7, 1, 2, 3, 4, 5, 8, 9, 10, 11, 0 };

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
		/// Measures the 52 letters A–Z and a–z in one run of text and divides the width by 52,
		/// giving the average character width in X and the line height in Y.
		/// </summary>
		public static Point GetAveCharSize(Typeface font, double size, double pixelsPerDip)
		{
			Point result = default;
			int i = 0;
			char[] buffer = new char[52];
			for (i = 0; i <= 25; i++)
			{
				buffer[i] = Convert.ToChar(i + 65);
			}
			for (i = 0; i <= 25; i++)
			{
				buffer[i + 26] = Convert.ToChar(i + 97);
			}
			FormattedText formattedText = new FormattedText(new string(buffer), System.Globalization.CultureInfo.CurrentCulture, FlowDirection.LeftToRight, font, size, null, pixelsPerDip);
			result.X = formattedText.Width / 52;
			result.Y = formattedText.Height;
			return result;
		}

		public static TMessageForm CreateMessageDialog(string Msg, TMsgDlgType DlgType,
		  SetOf<TMsgDlgBtn> Buttons)
		{
			TMessageForm result = new TMessageForm();
			TMsgDlgBtn B;
			TMsgDlgBtn DefaultButton;
			TMsgDlgBtn CancelButton;
			Point PerChar = default(Point);
			int ButtonCount = 0;
			int left = 0;
			int TextWidth = 0;
			int TextHeight = 0;
			int ButtonGroupWidth = 0;

			Canvas Panel = new Canvas
			{
				Background = SystemColors.ControlBrush
			};
			Border Border = new Border
			{
				BorderThickness = new Thickness(1),
				BorderBrush = SystemColors.ControlDarkBrush
			};
			Border.Child = Panel;
			result.MainPanel = Panel;
			result.Content = Border;

			result.WindowStyle = WindowStyle.ToolWindow;
			result.ResizeMode = ResizeMode.NoResize;

			// Calculate sizes
			Typeface typeface = new Typeface(result.FontFamily, result.FontStyle, result.FontWeight, result.FontStretch);
			double pixelsPerDip = VisualTreeHelper.GetDpi(result).PixelsPerDip;
			PerChar = GetAveCharSize(typeface, result.FontSize, pixelsPerDip);

			// Horizontal values are in quarters of the average character width and vertical ones
			// in eighths of its height; with PerChar 8×16, HSpace is 16, VSpace 16, BtnWidthResult
			// 100, BtnHeightResult 28 and BtnSpacing 8.
			int HSpace = MulDiv(8, (int)PerChar.X, 4);
			int VSpace = MulDiv(8, (int)PerChar.Y, 8);
			int HSpacingResult = MulDiv(10, (int)PerChar.X, 4);
			int VSpacingResult = MulDiv(10, (int)PerChar.Y, 8);
			int BtnWidthResult = MulDiv(50, (int)PerChar.X, 4);
			int BtnHeightResult = MulDiv(14, (int)PerChar.Y, 8);
			int BtnSpacing = MulDiv(4, (int)PerChar.X, 4);
			FormattedText formattedText = new FormattedText(Msg, System.Globalization.CultureInfo.CurrentCulture, FlowDirection.LeftToRight, typeface, result.FontSize, null, pixelsPerDip);

			IntPtr IconID = IconIDs[(int)DlgType];

			// Determine extents needed for text & icon
			TextWidth = (int)formattedText.Width;
			TextHeight = (int)formattedText.Height;

			// Determine extents needed for text & icon
			TextWidth += 32 + HSpacingResult;
			if (TextHeight < 32)
			{
				TextHeight = 32;
			}

			// Determine extents needed for buttons
			ButtonCount = 0;
			var buttonValues = Enum.GetValues(typeof(TMsgDlgBtn)).Cast<TMsgDlgBtn>();
			// Steps through every integer from the lowest to the highest enum value and counts
			// only those contained in Buttons.
			for (B = buttonValues.Min(); B <= buttonValues.Max(); B++)
			{
				if (Buttons.Contains(B))
				{
					ButtonCount++;
				}
			}

			ButtonGroupWidth = 0;
			if (ButtonCount != 0)
			{
				ButtonGroupWidth = BtnWidthResult * ButtonCount + BtnSpacing * (ButtonCount - 1);
			}
			else
			{
				ButtonGroupWidth = 0;
			}

			// Border size
			Panel.Width = Math.Max(TextWidth, ButtonGroupWidth) + (HSpace * 2);
			Panel.Height = TextHeight + BtnHeightResult + VSpacingResult + (VSpace * 2);
			// Centres the window on the primary screen using the panel size, because the window is
			// not yet laid out.
			result.Left = SystemParameters.PrimaryScreenWidth / 2 - Panel.Width / 2;
			result.Top = SystemParameters.PrimaryScreenHeight / 2 - Panel.Height / 2;
			if (DlgType != TMsgDlgType.mtCustom)
			{
				result.Title = Captions[(int)DlgType];
			}
			else
			{
				result.Title = result.Title;
			}

			// Add icon
			if (IconID != IntPtr.Zero)
			{
				Image image = new Image();
				image.Name = "Image";
				Panel.Children.Add(image);

				// Converts the icon handle returned by External.LoadIcon into a WPF bitmap, shown
				// at a fixed 32×32.
				image.Source = Imaging.CreateBitmapSourceFromHIcon(
					External.LoadIcon(IntPtr.Zero, IconID),
					System.Windows.Int32Rect.Empty,
					System.Windows.Media.Imaging.BitmapSizeOptions.FromEmptyOptions());
				image.Margin = new Thickness(HSpace, VSpace, image.Margin.Right, image.Margin.Bottom);
				image.Width = 32;
				image.Height = 32;
			}

			// Add message
			TextBlock textBlock = new TextBlock();
			textBlock.Name = "Message";
			Panel.Children.Add(textBlock);

			textBlock.TextWrapping = TextWrapping.Wrap;
			textBlock.Text = Msg;
			// The left offset equals HSpace + 32 + HSpacingResult, which places the text just to
			// the right of the icon column.
			textBlock.Margin = new Thickness(
				TextWidth - formattedText.Width + HSpace,
				VSpace,
				0,
				0);
			textBlock.Width = formattedText.Width;
			textBlock.Height = formattedText.Height;

			// Determine default and cancel buttons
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

			// Add buttons
			left = (int)(Panel.Width - ButtonGroupWidth) / 2;

			buttonValues = Enum.GetValues(typeof(TMsgDlgBtn)).Cast<TMsgDlgBtn>();
			for (B = buttonValues.Min(); B <= buttonValues.Max(); B++)
			{
				if (Buttons.Contains(B))
				{
					System.Windows.Controls.Button btn = new System.Windows.Controls.Button();
					btn.Name = ButtonNames[(int)B];
					Panel.Children.Add(btn);

					btn.Content = ButtonCaptions[(int)B];
					btn.Tag = ModalResults[(int)B];
					btn.Click += result.DialogButtonClick;

					if (B == DefaultButton)
					{
						btn.IsDefault = true;
					}

					if (B == CancelButton)
					{
						btn.IsCancel = true;
					}

					// Buttons are placed left to right in enum order, each one BtnWidthResult +
					// BtnSpacing further along, on a row below the text and icon block.
					btn.Margin = new Thickness(left, TextHeight + VSpace + VSpacingResult, 0, 0);
					btn.Width = BtnWidthResult;
					btn.Height = BtnHeightResult;
					left += BtnWidthResult + BtnSpacing;
					if (B == TMsgDlgBtn.mbHelp)
					{
						btn.Click += result.HelpButtonClick;
					}
				}
			}
			return result;
		}

		public static MessageBoxResult MessageDlgAsk(string Msg, TMsgDlgType DlgType,
		  SetOf<TMsgDlgBtn> Buttons, int HelpCtx, string ask)
		{
			return MessageDlgPosHelpAsk(Msg, DlgType, Buttons, HelpCtx, -1, -1, string.Empty, ask);
		}

		public static MessageBoxResult MessageDlgPosHelpAsk(string Msg, TMsgDlgType DlgType,
		  SetOf<TMsgDlgBtn> Buttons, int HelpCtx, int X, int Y, string HelpFileName, string ask)
		{
			MessageBoxResult result = MessageBoxResult.None;
			System.Windows.Controls.CheckBox checkBox = null;
			Point ch;
			TMessageForm messageForm;
			RegistryKey key = null;
			int intval = 0;
			int HSpace = 0;
			int VSpace = 0;
			int VSpacing = 0;

			// Opens or creates the subkey "Ask6" under the current user's settings folder; the
			// value named by ask holds an earlier stored answer.
			key = Registry.CurrentUser.CreateSubKey(GrapHelpUnitUnit.SIM_SYNCHRO_INI_FOLDER).CreateSubKey("Ask6", true);
			if (key != null)
			{
				// A missing value returns the boxed enum default, which is not an int, so it falls
				// through to 0, meaning no answer is stored.
				object value = key.GetValue(ask, MessageBoxResult.None);
				if (value is int)
					intval = (int)value;
				else
					intval = 0;
			}
			else
			{
				intval = 0;
			}

			// A stored non-zero answer is returned at once and no dialog is shown.
			if (intval != 0)
			{
				result = (MessageBoxResult)intval;
				key = null;
			}
			else
			{
				messageForm = CreateMessageDialog(Msg, DlgType, Buttons);
				try
				{
					Typeface typeface = new Typeface(messageForm.FontFamily, messageForm.FontStyle, messageForm.FontWeight, messageForm.FontStretch);
					double pixelsPerDip = VisualTreeHelper.GetDpi(messageForm).PixelsPerDip;
					ch = GetAveCharSize(typeface, messageForm.FontSize, pixelsPerDip);

					// These spacings are recomputed here rather than taken from
					// CreateMessageDialog, and HSpace uses 10/4 of the character width instead of
					// 8/4.
					VSpace = MulDiv(8, (int)ch.Y, 8);
					HSpace = MulDiv(10, (int)ch.X, 4);
					VSpacing = MulDiv(10, (int)ch.Y, 8);

					//Resize form to account for checkbox
					messageForm.MainPanel.Height += VSpace * 2;

					// Add checkbox
					checkBox = new System.Windows.Controls.CheckBox();
					messageForm.MainPanel.Children.Add(checkBox);
					checkBox.Content = "Do not ask again.";
					checkBox.Width = HSpace * 15;
					checkBox.Margin = new Thickness(
						(messageForm.MainPanel.Width - checkBox.Width) / 2,
						messageForm.MainPanel.Height - VSpace - VSpacing,
						checkBox.Margin.Right, checkBox.Margin.Bottom);
					checkBox.IsChecked = false;

					Help.Context = HelpCtx;
					Help.File = HelpFileName;

					// Passing -1 for X or Y, as MessageDlgAsk does, leaves the checkbox margin
					// unchanged.
					if (X >= 0)
						checkBox.Margin = new Thickness(messageForm.Left, checkBox.Margin.Top, checkBox.Margin.Right, checkBox.Margin.Bottom);

					if (Y >= 0)
						checkBox.Margin = new Thickness(checkBox.Margin.Left, messageForm.Top, checkBox.Margin.Right, checkBox.Margin.Bottom);

					// ShowDialog blocks until a button closes the form, so the DialogResult read
					// next is the user's choice.
					messageForm.ShowDialog();
					result = messageForm.DialogResult;
					// A Cancel answer is never stored, so a later call asks again even when the
					// box was ticked.
					if (checkBox.IsChecked == true && result != MessageBoxResult.Cancel)
						key.SetValue(ask, (int)result);

				}
				finally
				{
					messageForm = null;
				}
			}
			key = null;
			return result;
		}
	}
}
