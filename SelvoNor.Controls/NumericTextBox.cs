/*
 * A TextBox that only accepts numbers. Each keystroke, paste and code assignment to Text is first
 * built into the text it would produce, then checked against the sign, decimal-separator,
 * decimal-count and min/max rules before it is applied. Value parses the current text with the set
 * culture, or the thread's culture when none is set. Value returns 0 for empty or unparsable text.
 * ValueChanged is raised when the parsed value differs from the value before the change.
 * lockEvents silences it while Value and SetValueWithLimit rewrite the text, so each of those
 * assignments reports at most once.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;
using SelvoNor.Utilities.DataTypes;
using System.Globalization;
using System.Drawing;

namespace SelvoNor.Controls
{
    public class NumericTextBox : TextBox
    {
        /// <summary>
        /// Windows message number for a paste; WndProc intercepts it so pasted text goes through
        /// the same checks as typed text.
        /// </summary>
        private const int WM_PASTE = 770;
        private bool allowNegative;
        private bool allowDecimal;
        /// <summary>
        /// Digits allowed after the decimal separator when decimals are on; IsAllowed skips the
        /// digit-count check when this is 0.
        /// </summary>
        private int decimalLetters = 2;
        /// <summary>
        /// Upper bound, enforced only when greater than 0, so 0 or a negative value means no
        /// maximum.
        /// </summary>
        private double maxValue;
        /// <summary>
        /// Full-precision copy of the last value given to the Value setter with decimals on, or to
        /// SetValueWithLimit; FullPrecisionValue returns it while the text still shows its
        /// rounding.
        /// </summary>
        private double assignedValue;
        /// <summary>
        /// Set by SetValueWithLimit; when present, its Max replaces DecimalLetters as the rounding
        /// digits in HasMorePrecisionThanShown and FullPrecisionValue.
        /// </summary>
        private DecimalLimit limiter = null;
        /// <summary>
        /// While true, OnValueChanged neither raises the event nor updates currentValue.
        /// </summary>
        private bool lockEvents = false;
        /// <summary>
        /// Value last reported through ValueChanged; OnValueChanged updates it only when the event
        /// is actually raised, and paste and Text assignment compare against it.
        /// </summary>
        private double currentValue;
        private double valueOnEnter = 0.0;
        private bool valueChangedWhileHavingFocus;
        /// <summary>
        /// minValue is enforced by IsAllowed only while this is true.
        /// </summary>
        private bool hasMinValue;
        private double minValue;
        /// <summary>
        /// Null means the thread's current culture is used for parsing and separators; the Value
        /// setter passes it to ToString as is, which also falls back to the current culture.
        /// </summary>
        private CultureInfo cultureInfo;
        /// <summary>
        /// Set together with useOldValue by OnKeyPress; OnTextChanged compares the new value
        /// against it while useOldValue is set.
        /// </summary>
        private double oldValue;
        private bool useOldValue;
        private bool showToolTip = true;
        private ToolTip toolTip = null;
        private bool suppressNextSelectAll;

        public event EventHandler ValueChanged;

        /// <summary>
        /// Our own implementation of dispose since we need to dispose the tool tip and its own dispose seems to get called by microsoft
        /// after we dispose it if we are not careful which causes calls to disposed objects
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            // Handlers are detached and the tooltip hidden before it is disposed, and the field is
            // cleared; the IsDisposed check keeps a repeated Dispose call from reaching this block
            // again.
            if (disposing && !this.IsDisposed && toolTip != null)
            {
                toolTip.Draw -= new DrawToolTipEventHandler(toolTip_Draw);
                toolTip.Popup -= new PopupEventHandler(toolTip_Popup);

                toolTip.Hide(this);
                toolTip.Dispose();
                toolTip = null;
            }

            base.Dispose(disposing);
        }

        public NumericTextBox()
            : base()
        {
            this.suppressNextSelectAll = false;
            this.useOldValue = false;
        }

        /// <summary>
        /// Makes the next OnEnter keep the current selection instead of selecting all; that OnEnter
        /// then clears the flag, so it applies to one entry only.
        /// </summary>
        public void SuppressNextSelectAll()
        {
            suppressNextSelectAll = true;
        }

        /// <summary>
        /// NumberStyles.Any accepts signs, group and decimal separators, currency symbols,
        /// exponents and surrounding whitespace in the chosen culture; retNum is 0 when parsing
        /// fails.
        /// </summary>
        private bool IsNumeric(object expression, ref double retNum)
        {
            string tempString = Convert.ToString(expression);

            return double.TryParse(tempString, System.Globalization.NumberStyles.Any, this.cultureInfo == null ? (IFormatProvider)System.Globalization.NumberFormatInfo.CurrentInfo : cultureInfo, out retNum);
        }


        private string DecimalSeparator()
        {
            if (this.cultureInfo != null)
                return this.cultureInfo.NumberFormat.NumberDecimalSeparator;

            return System.Globalization.NumberFormatInfo.CurrentInfo.NumberDecimalSeparator;
        }

        private string ThousandsSeparator()
        {
            if (this.cultureInfo != null)
                return this.cultureInfo.NumberFormat.NumberGroupSeparator;

            return System.Globalization.NumberFormatInfo.CurrentInfo.NumberGroupSeparator;
        }

        /// <summary>
        /// currentValue is stored before the handlers run, so handlers and later comparisons treat
        /// the new value as already reported.
        /// </summary>
        protected void OnValueChanged()
        {
            if (this.ValueChanged != null && this.lockEvents == false)
            {
                this.currentValue = this.Value;

                this.ValueChanged(this, EventArgs.Empty);
            }
        }

        protected override void OnEnter(EventArgs e)
        {
            // Resets the per-visit flag and stores the entry value, which
            // ValueChangedWhileHavingFocus and OnLeave compare against.
            this.valueChangedWhileHavingFocus = false;
            this.valueOnEnter = this.Value;

            if (this.suppressNextSelectAll == false)
                SelectAll();

            this.suppressNextSelectAll = false;

            base.OnEnter(e);
        }

        protected override void OnLeave(EventArgs e)
        {
            // Stored on leave so ValueChangedWhileHavingFocus still answers after focus has gone;
            // the next OnEnter clears it.
            this.valueChangedWhileHavingFocus = this.valueOnEnter != this.Value;

            base.OnLeave(e);
        }

        [Browsable(false)]
        public CultureInfo CultureInfo
        {
            get { return this.cultureInfo; }
            set
            {
                // The value is read with the old culture and written back with the new one, so the
                // text is reformatted, not reparsed under other separators. Example: with two
                // decimals, German "1234,5" reads as 1234.5 and becomes "1234.50" under en-US,
                // because Text strips the group separators that the Value setter adds.
                double tempValue = this.Value;
                this.cultureInfo = value;
                this.Value = tempValue;
            }
        }

        [Browsable(false)]
        public bool ValueChangedWhileHavingFocus
        {
            // True if the value changed during the last focus visit or, while focus is held,
            // differs from the value at entry.
            get { return (this.valueChangedWhileHavingFocus || (this.valueOnEnter != this.Value)); }
        }

        /// <summary>
        /// Checks these rules in order: no '-' unless negatives are allowed; no decimal separator
        /// unless decimals are allowed; at most decimalLetters digits after the separator; the text
        /// must parse; the result must stay within the active bounds. Empty text does not parse, so
        /// it is never allowed here, and the Text setter handles it before calling. Example with
        /// decimalLetters 2: "12.345" has the separator at index 2 and its last index 5 &gt; 2 + 2,
        /// so it is refused; "12.34" passes.
        /// </summary>
        private bool IsAllowed(string str) 
        {
            double tempDouble = 0.0;

            if (!this.allowNegative && str.IndexOf('-') != -1)
                return false;

            if (!this.allowDecimal)
            {
                if (str.IndexOf(this.DecimalSeparator()) != -1)
                    return false;
            }
            else
            {
                if (decimalLetters != 0)
                {
                    int i = str.IndexOf(DecimalSeparator());

                    if (i != -1 && str.Length - 1 > i + decimalLetters)
                        return false;
                }

            }

            bool result = IsNumeric(str, ref tempDouble);

            if (this.maxValue > 0 && tempDouble > this.maxValue)
                return false;

            if ( hasMinValue && tempDouble < minValue)
                return false;

            return result;
        }

        /// <summary>
        /// With AfterSelection, rebuilds the text that would result from replacing the current
        /// selection; keystrokes and pastes are checked on that text.
        /// </summary>
        private string BeforeSelection()
        {
            if (SelectionStart == 0)
                return "";
            return Text.Substring(0, SelectionStart);
        }

        private string AfterSelection()
        {
            // A selection reaching past the end of the text gives an empty tail.
            if (SelectionStart + SelectionLength > Text.Length)
                return "";
            int start = SelectionStart + SelectionLength;
            return Text.Substring(start, Text.Length - start);
        }

        /// <summary>
        /// A text paste replaces the selection with the clipboard text minus group separators, and
        /// is applied only when IsAllowed accepts the result; otherwise it is dropped. The message
        /// is not passed on in either case. Non-text clipboard content goes to base.WndProc
        /// unchanged.
        /// </summary>
        protected override void WndProc(ref Message m)
        {
            if (m.Msg == WM_PASTE && Clipboard.GetDataObject().GetDataPresent(DataFormats.Text))
            {
                string clipBoardText = (string)Clipboard.GetDataObject().GetData(DataFormats.Text);
                clipBoardText = clipBoardText.Replace(ThousandsSeparator(), string.Empty);
                string newText = BeforeSelection() + clipBoardText + AfterSelection();

                if (IsAllowed(newText))
                    base.Text = newText;

                if (this.Value != this.currentValue)
                    OnValueChanged();

                return;
            }
            base.WndProc(ref m);
        }

        /// <summary>
        /// Sets Handled to swallow a key that must not be typed. A digit must leave an allowed
        /// text. The decimal separator is accepted only while decimals are on and none is present
        /// yet. '-' is accepted only at position 0 when no sign is present. Other printable
        /// characters are refused, while control keys such as Backspace pass through.
        /// </summary>
        protected override void OnKeyPress(KeyPressEventArgs e)
        {

            double number = 0;

            string separator = DecimalSeparator();

            // A single digit parses as a number; '-' is excluded here so that it reaches its own
            // branch.
            if (this.IsNumeric(e.KeyChar.ToString(), ref number) && e.KeyChar.ToString() != "-")
            {
                e.Handled = !IsAllowed(BeforeSelection() + e.KeyChar.ToString() + AfterSelection());
            }
            else if (e.KeyChar.ToString() == separator && this.allowDecimal)
            {
                // A separator already in the text refuses the key. Otherwise the would-be text is
                // checked. Example: "12345" with 2 decimals and the caret at 1 would give
                // "1.2345", which has 4 digits after the separator, so it is refused.
                if (Text.IndexOf(separator) != -1)
                    e.Handled = true;

                if (this.SelectedText != separator)
                    if (!IsAllowed(BeforeSelection() + e.KeyChar.ToString() + AfterSelection()))
                        e.Handled = true;
            }
            else if (e.KeyChar.ToString() == "-" && this.allowNegative)
            {
                // A sign is only allowed at the start, and only once.
                if (this.SelectionStart != 0 || Text.IndexOf('-') != -1)
                    e.Handled = true;
            }
            else
            {
                if (!(char.IsControl(e.KeyChar)))
                    e.Handled = true;
            }

            base.OnKeyPress(e);
            // The last reported value is kept as the baseline, and useOldValue arms OnTextChanged
            // to compare against it when the typed character changes the text.
            this.oldValue = this.currentValue;
            this.useOldValue = true;
        }


        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string FormattedValue
        {
            get
            {
                // Uses the FormatWithLimits extension with a DecimalLimit built from 0 and
                // DecimalLetters; the whole-number branch formats with group separators in the
                // thread's current culture.
                if (this.AllowDecimal)
                    return ((decimal)this.Value).FormatWithLimits(new DecimalLimit(0, this.DecimalLetters));

                return this.Value.ToString("#,##0");
            }
        }

        /// <summary>
        /// For values beyond ±9999, shows FormattedValue in an owner-drawn tooltip at the control's
        /// right edge for 10 seconds, creating the tooltip on first need. For smaller values it
        /// hides the tooltip and drops the reference, so the next large value creates a new one.
        /// </summary>
        public void UpdateToolTip()
        {
            if (this.Value > 9999 || this.Value < -9999)
            {
                if (this.toolTip == null)
                {
                    this.toolTip = new ToolTip();
                    this.toolTip.OwnerDraw = true;

                    this.toolTip.Draw += new DrawToolTipEventHandler(toolTip_Draw);
                    this.toolTip.Popup += new PopupEventHandler(toolTip_Popup);
                }

                toolTip.Show(FormattedValue, this, new Point(Width, 0), 10000);
            }
            else
            {
                if (toolTip != null)
                {
                    toolTip.Hide(this);
                    toolTip = null;
                }
            }
        }

        protected override void OnTextChanged(EventArgs e)
        {
             // Only text changes after a keystroke reach this block; it raises ValueChanged if the
             // number differs from the pre-key baseline and refreshes the tooltip.
             if (this.useOldValue)
             {
                 if (this.oldValue != this.Value)
                     OnValueChanged();

                 if (this.ShowToolTip)
                 {
                     this.UpdateToolTip();
                     this.useOldValue = false;
                 }
             }

             // Colour follows the sign on every text change: red below zero, black otherwise.
             this.ForeColor = this.Value < 0 ? System.Drawing.Color.Red : System.Drawing.Color.Black;

             base.OnTextChanged(e);
        }

        /// <summary>
        /// Uses the visual-style tooltip background when styles are active and the element is
        /// defined, otherwise the classic background and border; the text is drawn in the control's
        /// font at a 2-pixel inset.
        /// </summary>
        void toolTip_Draw(object sender, DrawToolTipEventArgs e)
        {
            if (Application.RenderWithVisualStyles == true && VisualStyleRenderer.IsElementDefined(VisualStyleElement.ToolTip.Standard.Normal) == true)
            {
                VisualStyleRenderer vsr = new VisualStyleRenderer(VisualStyleElement.ToolTip.Standard.Normal);
                vsr.DrawBackground(e.Graphics, e.Bounds);
            }
            else
            {
                e.DrawBackground();
                e.DrawBorder();
            }
            TextRenderer.DrawText(e.Graphics, e.ToolTipText, this.Font, new Point(2, 2), Color.Black);
        }

        void toolTip_Popup(object sender, PopupEventArgs e)
        {
            // Sizes the popup to the formatted text in the control's font plus 5 pixels of height,
            // matching what toolTip_Draw paints.
            Size size = TextRenderer.MeasureText(this.FormattedValue, this.Font);
            size.Height += 5;

            e.ToolTipSize = size;
        }

        /// <summary>
        /// Hides TextBox.Text so that assignments from code are checked: group separators are
        /// stripped, a lone '-' is kept when negatives are allowed, and other text is applied only
        /// if IsAllowed accepts it, else ignored. Code holding a TextBox-typed reference reaches
        /// base.Text directly and skips all of this.
        /// </summary>
        [Category("Appearance"), Browsable(true)]
        public new string Text
        {
            get 
            {
                return base.Text;
            }
            set 
            {
                // Clearing bypasses IsAllowed, which would reject empty text, and returns before
                // the currentValue comparison.
                if (value == string.Empty)
                {
                    base.Text = string.Empty;
                    return;
                }

                value = value.Replace(ThousandsSeparator(), string.Empty);

                if (value == "-" && this.allowNegative)
                    base.Text = value;
                else if (IsAllowed(value))
                    base.Text = value;

                // Compared with the last reported value, so a rejected or unchanged assignment
                // raises nothing.
                if (this.Value != this.currentValue)
                    OnValueChanged();
            }
        }

        /// <summary>
        /// Keeps the value at full precision, takes the limit's Max as DecimalLetters, and shows
        /// the value rounded to that many places, formatted by FormatWithLimits in the set culture.
        /// Events are locked during the text write. ValueChanged fires once afterwards if the value
        /// differs from FullPrecisionValue as it stood before the call.
        /// </summary>
        public void SetValueWithLimit(decimal value, DecimalLimit limiter)
        {
            decimal oldValue = this.FullPrecisionValue;

            this.assignedValue = (double)value;

            this.limiter = limiter;

            // Done before the text write, so the rounded text passes the decimal-count check in
            // IsAllowed.
            this.DecimalLetters = limiter.Max;


            lockEvents = true;

            this.Text = Math.Round(value, limiter.Max).FormatWithLimits(limiter, this.cultureInfo);

            lockEvents = false;

            if (oldValue != value)
                OnValueChanged();
        }

        public bool HasMorePrecisionThanShown
        {
            // True when the text shows exactly the rounding of the assigned value but not the
            // value itself, e.g. an assigned 3.14159 shown as 3.14.
            get { return this.assignedValue != this.Value && (decimal)this.Value == Math.Round((decimal)assignedValue, this.limiter != null ? this.limiter.Max : this.DecimalLetters); } 
        }

        /// <summary>
        /// Returns the stored full-precision value while the text still equals its rounding, and
        /// otherwise the typed value. Example: assigned 3.14159 with 2 digits and text 3.14: Round
        /// gives 3.14, which matches Value, so 3.14159 is returned; after the user types 3.15, 3.15
        /// is returned.
        /// </summary>
        public decimal FullPrecisionValue
        {
            get 
            {
                if ((decimal)this.Value == Math.Round((decimal)assignedValue, this.limiter != null ? this.limiter.Max : this.DecimalLetters))
                    return (decimal)assignedValue;
                else
                    return (decimal)this.Value;
            }

        }

        [Browsable(false)]
        public DecimalLimit DecimalLimit 
        {
            get
            {
                return this.limiter;
            }
        }
        
        /// <summary>
        /// The getter returns 0 for empty or unparsable text. The setter formats with group
        /// separators and DecimalLetters fixed decimals, or as a whole number when decimals are
        /// off, and writes through Text. Text strips the separators and ignores the write if
        /// IsAllowed refuses it, e.g. above MaxValue. Example: 1234.5 with 2 decimals in en-US is
        /// formatted "1,234.50" and stored as "1234.50".
        /// </summary>
        [Category("Appearance"), Browsable(true)]
        public double Value
        {
            get
            {
                if (Text == string.Empty)
                    return 0;

                double retValue = 0.0;

                if (IsNumeric(Text, ref retValue))
                    return retValue;
                else
                    return 0.0;
            }

            set
            {
                double oldValue = this.Value;

                this.lockEvents = true;

                if (this.allowDecimal)
                {
                    this.assignedValue = value;
                    this.Text = value.ToString("#,##0." + new string('0', decimalLetters), this.cultureInfo);
                }
                else
                {
                    this.Text = value.ToString("#,##0", this.cultureInfo);
                }

                this.lockEvents = false;

                if (Value != oldValue)
                    OnValueChanged();
            }
        }

        [Category("Behavior"), Browsable(true)]
        public bool AllowNegative
        {
            get { return this.allowNegative; }
            set
            {
                this.allowNegative = value;

                // Each rule setter re-checks the current text and clears it once it no longer
                // passes; e.g. turning AllowNegative off while "-5" is shown empties the box.
                if (!this.IsAllowed(this.Text))
                    this.Text = string.Empty;
            }
        }

        [Category("Behavior"), Browsable(true)]
        public bool AllowDecimal
        {
            get { return this.allowDecimal; }
            set
            {
                // Turning decimals off truncates at the separator rather than rounding, so "12.75"
                // becomes "12"; base.Text is used so the check below sees the shortened text.
                if (!value)
                {
                    int p = this.Text.IndexOf(this.DecimalSeparator());

                    if (p >= 0)
                        base.Text = this.Text.Substring(0, p);
                }

                this.allowDecimal = value;

                if (!this.IsAllowed(this.Text))
                    this.Text = string.Empty;
            }
        }

        [Category("Behavior"), Browsable(true)]
        public int DecimalLetters
        {
            get { return this.decimalLetters; }
            set
            {
                // Lowering the count reformats the current value to the new number of places
                // before the check, so the rounded text passes. Example: 1.2345 set to 2 places
                // becomes "1.23". Raising the count leaves the text alone.
                if (decimalLetters > value)
                {
                    base.Text = this.Value.ToString("#,##0." + new string('0', value), this.cultureInfo);
                }

                this.decimalLetters = value;

                if (!this.IsAllowed(this.Text))
                    this.Text = string.Empty;
            }
        }

        [Category("Behavior"), Browsable(true)]
        public double MaxValue
        {
            get { return this.maxValue; }
            set
            {
                this.maxValue = value;

                if (!this.IsAllowed(this.Text))
                    this.Text = string.Empty;
            }
        }
        [Category("Behavior"), Browsable(true)]
        public bool HasMinValue
        {
            get { return this.hasMinValue; }
            set
            {
                this.hasMinValue = value;

                if (!this.IsAllowed(this.Text))
                    this.Text = string.Empty;
            }
        }
        [Category("Behavior"), Browsable(true)]
        public double MinValue
        {
            get { return this.minValue; }
            set
            {
                this.minValue = value;

                if (!this.IsAllowed(this.Text))
                    this.Text = string.Empty;
            }
        }
        /// <summary>
        /// Read only by OnTextChanged; turning it off stops tooltip refreshes but does not hide a
        /// tooltip already showing.
        /// </summary>
        [DefaultValue(true),
        Description("Shows a tool tip containing the culturally formatted number. Only shows for large number"),
        Category("Behavior"),
        Browsable(true)]
        public bool ShowToolTip
        {
            get { return this.showToolTip; }
            set { this.showToolTip = value; }
        }
    }

}
