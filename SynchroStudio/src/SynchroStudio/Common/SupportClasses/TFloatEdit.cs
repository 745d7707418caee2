/*
 * Numeric text editor that keeps its text a decimal number with a fixed count of fractional
 * digits, optionally clamped to a minimum and maximum. Keys are screened in OnKeyUp, unparsable
 * edits are undone in OnEditValueChanged, and on losing focus the text is rounded, clamped and
 * written back through Value. Foldval, taken on focus, is the value restored by Escape or by a
 * failed parse. The clamps in SetValue and GetValue apply only after Min or Max has been assigned,
 * while the focus-loss check always compares against Fmin and Fmax, whose defaults are 0 and
 * 99999999.9.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Input;
using DevExpress.Xpf.Editors;
using SynchroStudioCore.Common.SupportClasses;

namespace SynchroStudio.Common.SupportClasses
{
    public class TFloatEdit : TextEdit
    {
        internal byte Fdigits;               // Number of digits after the point
        internal double Fmin;                // Minimum value
        internal double Fmax;                // Maximum value
        internal double Foldval;             // Original value
        internal char Fdec;                  // Current decimal separator (which depends on the current regional settings)
        internal HorizontalAlignment Falignment; // Text alignment
        internal KeyEventArgs Fonenterpress;
        /// <summary>
        /// Set by SetMax and SetMin. Until then, SetValue and GetValue do not clamp to the default
        /// bounds.
        /// </summary>
        private bool _isMaxSet;
        private bool _isMinSet;

        public TFloatEdit()
        {
            Falignment = HorizontalAlignment.Right;
            Fdec = Convert.ToChar(CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator);
            Fdigits = 1;
            Fmin = 0;
            Fmax = 99999999.9;
            EditValueChanged += OnEditValueChanged;
            LostKeyboardFocus += OnLostKeyboardFocus;
        }

        #region Text

        /// <summary>
        /// Clamps to whichever bounds were set, then formats with exactly Fdigits decimals. For
        /// example, 3.14159 with Fdigits 2 becomes "3.14", and 5 becomes "5.00".
        /// </summary>
        protected void SetValue(double NewValue)
        {
            if (_isMaxSet)
            {
                if (NewValue > Fmax)
                {
                    NewValue = Fmax;
                }
            }

            if (_isMinSet)
            {
                if (NewValue < Fmin)
                {
                    NewValue = Fmin;
                }
            }

            Text = NewValue.ToString("F" + Fdigits);
        }

        protected void SetDigits(byte NewValue)
        {
            if (Fdigits != NewValue)
            {
                // Capped at 18 decimals. The comparison with the old count happens before the cap,
                // so assigning 20 when the count is already 18 still reformats the text.
                if (NewValue > 18)
                {
                    NewValue = 18;
                }

                Fdigits = NewValue;
                // Reformats the current text to the new digit count.
                SetValue(GetValue());
            }
        }

        protected void SetMin(double NewValue)
        {
            if (Fmin != NewValue)
            {
                if (Fmin > Fmax)
                {
                    NewValue = Fmin;
                }

                // Rounds the bound to Fdigits decimals with banker's rounding. For example, with
                // Fdigits 1, 2.34 becomes 23.4, which rounds to 23 and gives 2.3.
                Fmin = Math.Round(NewValue * Math.Pow(10, Fdigits), MidpointRounding.ToEven) / Math.Pow(10, Fdigits);
                _isMinSet = true;
                // Re-clamps the text shown now against the new bound.
                SetValue(GetValue());
            }
        }

        protected void SetMax(double NewValue)
        {
            if (Fmax != NewValue)
            {
                if (Fmax < Fmin)
                {
                    NewValue = Fmin;
                }

                Fmax = Math.Round(NewValue * Math.Pow(10, Fdigits), MidpointRounding.ToEven) / Math.Pow(10, Fdigits);
                _isMaxSet = true;
                SetValue(GetValue());
            }
        }
        #endregion

        #region Focus Management

        protected override void OnGotFocus(RoutedEventArgs e)
        {
            // Saves the value on entry so that Escape or an unparsable result can restore it.
            Foldval = GetValue();
            SelectAll();
        }
        void OnEditValueChanged(object sender, EditValueChangedEventArgs e)
        {
            // An empty text or a lone decimal separator is treated as an unfinished entry and left
            // alone. Any other unparsable text is replaced by the previous edit value.
            if (!String.IsNullOrEmpty(Text) && !Text.Equals(Fdec.ToString()))
            {
                double dummy;
                if (!double.TryParse(Text, out dummy))
                {
                    SetValue(Convert.ToDouble(e.OldValue));
                }
            }
        }
        void OnLostKeyboardFocus(object sender, System.EventArgs e)
        {
            double NewValue;
            if (double.TryParse(Text, out NewValue))
            {
                // Rounds to Fdigits decimals, the same way SetMin and SetMax do.
                NewValue = Math.Round(NewValue * Math.Pow(10, Fdigits), MidpointRounding.ToEven) / Math.Pow(10, Fdigits);
            }
            else
            {
                SetValue(Foldval);
                return;
            }

            if (NewValue < Fmin)
            {
                SetValue(Fmin);
                return;
            }

            if (NewValue > Fmax)
            {
                SetValue(Fmax);
                return;
            }

            // Convert.ToString drops trailing zeros, for example "2.5". The Value setter then
            // reformats it through SetValue, so with Fdigits 2 the text becomes "2.50".
            this.Text = Convert.ToString(NewValue);
            this.Value = Convert.ToDouble(this.Text);
        }
        protected override void OnMouseDoubleClick(MouseButtonEventArgs e)
        {
            base.OnMouseDoubleClick(e);
            SelectAll();
        }
        #endregion

        #region Keyboard Parsing

        /// <summary>
        /// Returns early for control keys, for keys other than digits, the current separator or
        /// '-', and for a second separator or minus sign. It also drops a minus sign when Min is
        /// positive, a separator when Digits is 0, and input that would exceed Digits decimals.
        /// Otherwise it rewrites only three degenerate results: empty text, a lone "-" and a lone
        /// separator.
        /// </summary>
        protected override void OnKeyUp(KeyEventArgs e)
        {
            string tmpText = string.Empty;
            char ch = KeyToChar(e.Key);
            // Handle ESC
            if (e.Key == Key.Escape)
            {
                SetValue(Foldval);
                SelectAll();
                return;
            }

            // Only allow parsable character
            if ((ushort)ch < 32)
                return;
            // The range 48 to 57 is the digits '0' to '9', and 45 is '-'.
            if ((ushort)ch < 48 || (ushort)ch > 57)
            {
                if ((ushort)ch != Fdec && (ushort)ch != 45)
                    return;
            }

            // Get the edited text
            tmpText = this.Text.SafeSubstring(0, this.SelectionStart) + this.Text.SafeSubstring(this.SelectionStart + this.SelectionLength + 1 - 1);

            // Cannot add sepcial characters anywhere
            if ((ushort)ch == Fdec && tmpText.IndexOf(Fdec) + 1 != 0)
                return;
            if ((ushort)ch == 45 && tmpText.IndexOf("-") + 1 != 0)
                return;
            if ((ushort)ch == 45 && Fmin > 0)
                return;
            if ((ushort)ch == Fdec && Fdigits == 0)
                return;

            // Get the resulting text
            tmpText = this.Text.SafeSubstring(0, this.SelectionStart) + ch.ToString() + this.Text.SafeSubstring(this.SelectionStart + this.SelectionLength + 1 - 1);

            if ((ushort)ch > 32 && tmpText.IndexOf(Fdec) + 1 != 0 && tmpText.Length - (tmpText.IndexOf(Fdec) + 1) > Fdigits)
                return;
            // A minus sign is accepted only at the first position.
            if ((ushort)ch == 45 && tmpText.IndexOf("-") + 1 != 1)
                return;

            // Fix current text
            if (tmpText == string.Empty)
            {
                // An empty result becomes the minimum, selected so that the next key replaces it.
                this.Text = Convert.ToString(Fmin);
                SelectAll();
            }
            else if (tmpText == "-")
            {
                this.Text = "-0";
                // Selects the "0" after the minus sign so that the next digit overwrites it.
                this.SelectionStart = 1;
                this.SelectionLength = 1;
            }
            else if (tmpText == Convert.ToString(Fdec))
            {
                // Selects the trailing "0" of "0.0", so the next digit types the first decimal.
                this.Text = "0" + Fdec + "0";
                this.SelectionStart = 2;
                this.SelectionLength = 1;
            }
        }

        /// <summary>
        /// The numeric keypad decimal key maps to the culture separator, while the main period and
        /// comma keys map literally. Under a comma culture, the period key therefore yields '.',
        /// which OnKeyUp rejects.
        /// </summary>
        private char KeyToChar(Key key)
        {
            if (key >= Key.D0 && key <= Key.D9) return (char)('0' + (key - Key.D0));
            if (key >= Key.NumPad0 && key <= Key.NumPad9) return (char)('0' + (key - Key.NumPad0));
            if (key == Key.OemMinus || key == Key.Subtract) return '-';
            if (key == Key.Decimal) return Fdec;
            if (key == Key.OemPeriod) return '.';
            if (key == Key.OemComma) return ',';
            // Zero falls below 32, so OnKeyUp ignores unmapped keys.
            return (char)0;
        }

        #endregion

        public KeyEventArgs OnEnterPress
        {
            get
            {
                return Fonenterpress;
            }
            set
            {
                Fonenterpress = value;
            }
        }

        public byte Digits
        {
            get
            {
                return Fdigits;
            }
            set
            {
                SetDigits(value);
            }
        }

        public double Min
        {
            get
            {
                return Fmin;
            }
            set
            {
                SetMin(value);
            }
        }

        public double Max
        {
            get
            {
                return Fmax;
            }
            set
            {
                SetMax(value);
            }
        }

        public double Value
        {
            get
            {
                return GetValue();
            }
            set
            {
                SetValue(value);
                // The first call clamps and formats the text. This call stores the given value in
                // the dependency property.
                SetValue(ValueProperty, value);
            }
        }

        [System.ComponentModel.DefaultValue(HorizontalAlignment.Left)]
        public HorizontalAlignment Alignment
        {
            get
            {
                return Falignment;
            }
            set
            {
                SetAlignment(value);
            }
        }

        protected void SetAlignment(HorizontalAlignment Value)
        {
            if (Falignment != Value)
            {
                Falignment = Value;
            }
        }

        public double GetValue()
        {
            double @val = 0;
            // This getter has a side effect: it rewrites an empty or "-" text to "0".
            if (this.Text == "-" || this.Text == string.Empty)
                this.Text = "0";

            try
            {
                @val = Convert.ToDouble(this.Text);
            }
            catch (Exception)
            {
                // Unparsable text reads as the minimum, which is 0 by default.
                @val = Fmin;

            }

            if (_isMinSet)
            {
                if (@val < Fmin)
                {
                    @val = Fmin;
                }

            }

            if (_isMaxSet)
            {
                if (@val > Fmax)
                {
                    @val = Fmax;
                }
            }

            return @val;
        }


        /// <summary>
        /// Default 0.0. It is written only by the Value setter, and Value reads from the text.
        /// </summary>
        public static readonly DependencyProperty ValueProperty =
               DependencyProperty.Register("Value", typeof(double), typeof(TFloatEdit),
                                           new PropertyMetadata(0.0));
    }
}
