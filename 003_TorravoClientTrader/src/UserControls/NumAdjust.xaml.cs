/*
 * Serves as a numeric up/down input: a text box holding a float, plus two clickable labels that
 * step the value up or down. Number reads the value back by parsing the box's text and writes it
 * by formatting into the box, and DecimalNum 2 selects two-decimal formatting. Each click changes
 * the last typed digit by one. ChkVal gates every step on the text parsing, and decreases also
 * need a positive value. The TextChanged handler trims typed characters until the text is a number
 * and puts back "0" when the box is emptied.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Torravo.Client.Trader.UserControls
{
    /// <summary>
    /// NumAdjust.xaml 的交互逻辑
    /// </summary>
    public partial class NumAdjust : UserControl
    {
        /// <summary>
        /// Holds the last value assigned through Number; the getter never reads it, so Number
        /// always reflects what the text box currently shows.
        /// </summary>
        float number = 0.0f;
        public int DecimalNum { get; set; }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public NumAdjust()
        {
            InitializeComponent();
        }

        public float Number
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // Empty text counts as 0; otherwise the text is parsed with the current culture's
                // number format.
                return Convert.ToSingle(txtValue.Text==string.Empty?"0":txtValue.Text);
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                number = value;
                // Only DecimalNum 2 pads to two places, so 3 becomes "3.00"; any other DecimalNum
                // keeps the float's default text.
                if(DecimalNum==2)
                {
                    txtValue.Text = number.ToString("0.00");
                }
                else
                {
                    txtValue.Text = number.ToString();
                }
            }
        }
         

        /// <summary>
        /// On load, reformats whatever text is present by the same DecimalNum rule the Number
        /// setter uses.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void uxp_Loaded(object sender, RoutedEventArgs e)
        {
            if (!string.IsNullOrEmpty(Number.ToString()))
            {
                if (DecimalNum == 2)
                {
                    txtValue.Text = Number.ToString("0.00");
                }
                else
                {
                    txtValue.Text=Number.ToString();
                }
            }
            else
            {
                txtValue.Text = "0";
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void lblAdd_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            string[] s=txtValue.Text.Split(new char[]{'.'});
            if(ChkVal(2))
            {
                float n= Convert.ToSingle(txtValue.Text);

                // The step is one unit of the last typed decimal: "3.25" adds 0.01 to give "3.26",
                // while "3.5" adds 0.1 and shows "3.60", so later clicks step by 0.01.
                if (s.Length > 1)
                {
                    n += (float)(1 /Math.Pow(10, s[1].Length));
                    txtValue.Text = n.ToString("0.00");
                }
                else
                {
                    // Text without a '.' steps by whole units, so "7" becomes "8".
                    n += 1;
                        
                    txtValue.Text = n.ToString();
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void lblReduce_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            string[] s = txtValue.Text.Split(new char[] { '.' });
            // ChkVal(1) blocks decreasing at zero or below, so "1" can go to "0" but no further,
            // while "0.5" still steps to "0.40".
            if (ChkVal(1))
            {
                float n = Convert.ToSingle(txtValue.Text);

                if (s.Length > 1)
                {
                    n -= (float)(1 /Math.Pow(10, s[1].Length));
                    txtValue.Text = n.ToString("0.00");
                }
                else
                {
                    n -= 1;
                    txtValue.Text = n.ToString();
                }
            }
        }

        /// <summary>
        /// Returns false for empty or unparsable text; z equal to 1 also rejects values at or below
        /// zero, and any other z only checks that the text parses.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool ChkVal(int z)
        {
            if (string.IsNullOrEmpty(txtValue.Text.ToString()))
            {
                return false;
            }

            float n = 0;

            try
            {
                n = Convert.ToSingle(txtValue.Text);
            }
            catch
            {
                return false;
            }

            if (n <= 0 && z == 1)
            {
                return false;
            }
            return true;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void txtValue_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (!string.IsNullOrEmpty(txtValue.Text))
            {
                // The last character is checked, because typing normally appends one character
                // at a time; a text that is no number, such as a second '.' or a character put in
                // the middle, also loses its last character until it reads as a number again.
                int i = txtValue.Text[txtValue.Text.Length - 1];
                float parsed;
                // Character codes 48 to 57 are the digits and 46 is '.'. Assigning Text here
                // raises this handler again, so the trimming repeats until the text passes.
                if (!(i >= 48 && i <= 57 || i == 46) || !float.TryParse(txtValue.Text, out parsed))
                {
                    txtValue.Text = txtValue.Text.Remove(txtValue.Text.Length - 1);
                    // Moves the caret to the end of the trimmed text after it is assigned.
                    txtValue.SelectionStart = txtValue.Text.Length;
                }
            }
            else
            {
                // Putting back "0" raises TextChanged once more, and that pass accepts it.
                txtValue.Text = "0";
            }
        }
    }
}
