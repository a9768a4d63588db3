/*
 * Keeps a numeric entry box consistent. The text box is the only store of the number: the "+" and
 * "-" handlers read it through Value and write a new string back, and the TextChanged handler
 * filters every edit, including the ones those handlers make. A MaxNumber of 0, the default, means
 * no cap.
 */
using System;
using System.Globalization;
using System.Windows.Controls;
using System.Windows.Input;

namespace Torravo.Client.Trader.UserControls
{
    /// <summary>
    /// A count box: its text is the Number, "+" and "-" step it by one, and it takes digits and a
    /// decimal point only. A MaxNumber above 0 caps it.
    /// </summary>
    public partial class NumCalculate : UserControl
    {
        public NumCalculate()
        {
            InitializeComponent();
        }

        public int MaxNumber { get; set; }

        public string Number
        {
            get { return txtValue.Text; }
            set { txtValue.Text = value; }
        }

        private double Value
        {
            get
            {
                double n;
                // Text that doesn't parse in the current culture, such as an empty box or "1.2.3",
                // counts as 0 rather than throwing.
                return double.TryParse(txtValue.Text, NumberStyles.Float, CultureInfo.CurrentCulture, out n) ? n : 0;
            }
        }

        private void lblAdd_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // No cap is applied here. Setting Number raises TextChanged, which clamps the value:
            // with MaxNumber 5, "5" becomes "6" and is then put back to "5".
            Number = (Value + 1).ToString();
        }

        private void lblReduce_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Stops at zero.
            Number = Math.Max(Value - 1, 0).ToString();
        }

        private void txtValue_TextChanged(object sender, TextChangedEventArgs e)
        {
            string text = txtValue.Text;
            string kept = string.Concat(Array.FindAll(text.ToCharArray(), c => char.IsDigit(c) || c == '.'));
            // The cap reads the unfiltered text. With MaxNumber 10, typing "12a" fails to parse
            // and counts as 0, so the filter only strips it to "12". That assignment raises
            // TextChanged again, and this check then caps it to "10".
            if (MaxNumber > 0 && Value > MaxNumber)
            {
                kept = MaxNumber.ToString();
            }
            // Writing only when the text differs ends the recursion, because setting Text raises
            // TextChanged again. The caret is then moved to the end.
            if (kept != text)
            {
                txtValue.Text = kept;
                txtValue.SelectionStart = kept.Length;
            }
        }
    }
}
