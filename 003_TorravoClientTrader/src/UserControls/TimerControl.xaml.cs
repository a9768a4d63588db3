/*
 * A WPF control for editing a time of day as separate hour, minute and second text boxes, with
 * plus and minus buttons that step whichever field last took focus. On load the Time string is
 * split on colons into the three boxes, each zero-padded to two digits. Each text change is
 * checked for digits and then for the field's range, and after every accepted edit or button step
 * ValueChanged rebuilds Time from the boxes. Mark carries the focused field from the focus handler
 * to the button handlers.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Torravo.Client.Trader.UserControls {

    public partial class TimerControl {

        /// <summary>
        /// Tag values the text boxes carry; TB_GotFocus and TB_TextChanged compare a box's Tag
        /// against these to tell which field it is.
        /// </summary>
        private const string hour = "Hours";
        private const string minutes = "Minutes";
        private const string seconds = "Seconds";

        /// <summary>
        /// Operation keys for NumChange; any value other than plus is treated as a decrement.
        /// </summary>
        private const string plus = "btnAdd";
        private const string reduction = "btnReduction";

        /// <summary>
        /// Field the buttons act on: 1 hours, 2 minutes, 3 seconds. It starts at hours, so the
        /// buttons work before any box has been focused.
        /// </summary>
        private int Mark = 1;

        /// <summary>
        /// Colon-separated time, read on load and rewritten by ValueChanged whenever a box changes.
        /// </summary>
        public string Time { get; set; }

        #region ===构造函数===
        public TimerControl() {
            InitializeComponent();
        }
        #endregion

        #region ===常规事件===
        /// <summary>
        /// 加载事件
        /// </summary>
        private void UserControl_Loaded(object sender, RoutedEventArgs e) {
            // For example "8:5:0" splits into "8", "5", "0", which CV turns into "08", "05", "00".
            string[] times = Time.Split(new char[] { ':' }, StringSplitOptions.RemoveEmptyEntries);

            // A value with fewer than three parts, or a part that is not an integer, throws here
            // and shows the format message instead.
            try {
                txtHour.Text = CV(Convert.ToInt32(times[0]));
                txtMinutes.Text = CV(Convert.ToInt32(times[1]));
                txtSeconds.Text = CV(Convert.ToInt32(times[2]));
            } catch {
                MessageBox.Show("请输入正确的时间格式（如：23:59:59）");
            }
        }

        /// <summary>
        /// 获取光标事件
        /// </summary>
        private void TB_GotFocus(object sender, RoutedEventArgs e) {
            if (sender != null) {
                TextBox tb = sender as TextBox;
                tb.SelectAll();
                // While focused, the box no longer refocuses itself on mouse-down; TB_LostFocus
                // puts that handler back.
                tb.PreviewMouseDown -= new MouseButtonEventHandler(TB_PreviewMouseDown);

                // Remembers which field is active so btnAdd_Click and btnReduction_Click step the
                // right box.
                if (tb.Tag.ToString() == hour) {
                    Mark = 1;
                } else if (tb.Tag.ToString() == minutes) {
                    Mark = 2;
                } else if (tb.Tag.ToString() == seconds) {
                    Mark = 3;
                }
            }
        }

        /// <summary>
        /// 失去光标事件
        /// </summary>
        private void TB_LostFocus(object sender, RoutedEventArgs e) {
            TextBox tb = sender as TextBox;
            if (tb != null) {
                // Re-arms the mouse handler so the next click into this unfocused box goes through
                // TB_PreviewMouseDown.
                tb.PreviewMouseDown += new MouseButtonEventHandler(TB_PreviewMouseDown);
            }
        }

        /// <summary>
        /// 文本框预览鼠标事件
        /// </summary>
        private void TB_PreviewMouseDown(object sender, MouseButtonEventArgs e) {
            TextBox tb = sender as TextBox;
            if (tb != null) {
                // Focusing here raises TB_GotFocus, which selects all. Marking the event handled
                // keeps the click from moving the caret and undoing that selection.
                tb.Focus();
                //防止事件继续向上传递
                e.Handled = true;
            }
        }

        /// <summary>
        /// 文本框内容改变事件
        /// </summary>
        private void TB_TextChanged(object sender, System.Windows.Controls.TextChangedEventArgs e) {
            TextBox tb = sender as TextBox;
            if (tb == null) {
                return;
            }

            if (tb.Tag != null) {
                // CheckNum runs first so CheckRange's Convert.ToInt32 only ever sees digits or an
                // empty box.
                if (!CheckNum(tb)) {
                    return;
                }

                if (tb.Tag.ToString() == hour) {
                    if (!CheckRange(tb, 0, 23)) {
                        return;
                    }
                } else if (tb.Tag.ToString() == minutes) {
                    if (!CheckRange(tb, 0, 59)) {
                        return;
                    }
                } else if (tb.Tag.ToString() == seconds) {
                    if (!CheckRange(tb, 0, 59)) {
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// 检查是否是数字
        /// </summary>
        private bool CheckNum(TextBox tb) {
            if (!string.IsNullOrEmpty(tb.Text)) {
                try {
                    Convert.ToInt32(tb.Text);
                    ValueChanged();

                    return true;
                } catch (Exception) {
                    // Drops the last character, for example "1a" becomes "1". Assigning Text
                    // raises TextChanged again, so the shortened text is checked once more.
                    tb.Text = tb.Text.Remove(tb.Text.Length - 1);
                    tb.SelectionStart = tb.Text.Length;

                    return false;
                }
            } else {
                return true;
            }
        }

        /// <summary>
        /// 检查范围
        /// </summary>
        private bool CheckRange(TextBox tb, int Min, int Max) {
            if (!string.IsNullOrEmpty(tb.Text)) {
                int num = Convert.ToInt32(tb.Text);
                if (num >= Min && num <= Max) {
                    ValueChanged();

                    return true;
                } else {
                    // For example typing "24" in hours fails 0..23 and is cut back to "2".
                    tb.Text = tb.Text.Remove(tb.Text.Length - 1);
                    tb.SelectionStart = tb.Text.Length;

                    return false;
                }
            } else {
                return true;
            }
        }

        /// <summary>
        /// 数量增加事件
        /// </summary>
        private void btnAdd_Click(object sender, RoutedEventArgs e) {
            // Mark comes from the last focused box, so clicking the button steps that field.
            switch (Mark) {
                case 1:
                    NumChange(txtHour, plus, 0, 23);
                    break;

                case 2:
                    NumChange(txtMinutes, plus, 0, 59);
                    break;

                case 3:
                    NumChange(txtSeconds, plus, 0, 59);
                    break;

                default:
                    break;
            }
        }

        /// <summary>
        /// 数量减少事件
        /// </summary>
        private void btnReduction_Click(object sender, RoutedEventArgs e) {
            switch (Mark) {
                case 1:
                    NumChange(txtHour, reduction, 0, 23);
                    break;

                case 2:
                    NumChange(txtMinutes, reduction, 0, 59);
                    break;

                case 3:
                    NumChange(txtSeconds, reduction, 0, 59);
                    break;

                default:
                    break;
            }
        }
        #endregion

        #region ===方法===
        /// <summary>
        /// 默认数量改变事件
        /// </summary>
        private void NumChange(TextBox tb, string operate, int MinNum, int MaxNum) {
            // Assumes the box holds digits. CheckNum and CheckRange leave an empty box empty, which
            // counts as 0 here.
            int num = Convert.ToInt32(tb.Text == string.Empty ? "0" : tb.Text);
            string result = string.Empty;
            if (operate == plus) {
                // Steps wrap around: 23 plus one gives 0 for hours, and 0 minus one gives 59 for
                // minutes.
                if (num < MaxNum) {
                    num += 1;
                } else {
                    num = MinNum;
                }
            } else {
                if (num > MinNum) {
                    num -= 1;
                } else {
                    num = MaxNum;
                }
            }

            // Same two-digit padding as CV, so 5 is shown as "05".
            if (num >= 10) {
                result = num.ToString();
            } else {
                result = "0" + num;
            }

            // Invoke runs the update on the box's dispatcher thread, then refreshes Time.
            tb.Dispatcher.Invoke(new Action(delegate() {
                tb.Text = result;
                ValueChanged();
            }));
        }

        /// <summary>
        /// 数字补全
        /// </summary>
        private string CV(int num) {
            string result = string.Empty;
            // CV(7) gives "07" and CV(12) gives "12".
            if (num >= 10) {
                result = num.ToString();
            } else {
                result = "0" + num;
            }

            return result;
        }

        /// <summary>
        /// 读取数据
        /// </summary>
        private void ValueChanged() {
            // Joins the box texts as they stand, so an empty minutes box yields something like
            // "08::30".
            Time = txtHour.Text + ":" + txtMinutes.Text + ":" + txtSeconds.Text;
        }
        #endregion
    }
}
