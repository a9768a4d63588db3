/*
 * Shows a window that queries announcements by publish date range, expiry date range or both, and
 * lists the results in a grid. Results come back through a callback set on the shared ITSService
 * in InitControl; each valid one is added, on the UI thread, to the collection the grid is bound
 * to. On load, both ranges are filled with the last month and a query is sent. Later queries go
 * through btnSearch_Click_1, which checks the ranges with DateCompare first. Each date text box
 * opens its calendar only while its check box is ticked, and closing the window removes the
 * callback.
 */
using Torravo.Client.Common.Model;
using Torravo.Client.Common.Service;
using Torravo.Client.Trader.Util;
using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Torravo.Client.Trader.Views.Home
{
    /// <summary>
    /// AnnnounceListUI.xaml 的交互逻辑
    /// </summary>
    public partial class AnnnounceListUI : Window
    {
        /// <summary>
        /// Bound to the grid in InitControl. It is cleared at the start of each query and appended
        /// to as results arrive.
        /// </summary>
        ObservableCollection<QueryAnnounceResultObject> QueryOrderResult = new ObservableCollection<QueryAnnounceResultObject>();
        public AnnnounceListUI()
        {
            InitializeComponent();
            this.InitControl();
        }

        private void Window_Loaded_1(object sender, RoutedEventArgs e)
        {

            // Both ranges start one calendar month before today and end today. AddMonths clamps to
            // the last day of a shorter month, so the span is at most 31 days and stays within
            // DateCompare's limit.
            var currentDate = DateTime.Now;
            currentDate=currentDate.AddMonths(-1);
            // Dates are written with ToShortDateString in the current culture, which
            // DateTime.TryParse in DateCompare reads back in the same culture.
            string start = currentDate.ToShortDateString();
            currentDate = DateTime.Now;
            string end = currentDate.ToShortDateString();

            this.txtExpireDateStart.Text = start;
            this.txtExpireDateEnd.Text = end;


            this.txtPublishDateStart.Text = start;
            this.txtPublishDateEnd.Text = end;

            // This first query skips DateCompare and sends whichever ranges have their check box
            // ticked.
            this.QueryAnnouncement();
        }



        /// <summary>
        /// 初始化加载数据
        /// </summary>
        private void InitControl()
        {
            this.dgAnnouncement.ItemsSource = this.QueryOrderResult;
            // Assignment replaces any handler already set on the shared service, so this window
            // receives the results from here until OnClosed removes it.
            ITSService.Instance().OnAnnouncementResult = new ITSService.AnnouncementResult(OnQueryAnnouncementResult);
        }
        private void OnQueryAnnouncementResult(QueryAnnounceResultObject oAnnouncement)
        {
            // Invoke runs the add on the window's UI thread, which the grid-bound collection
            // requires whatever thread the service calls back on. Results whose Valid is false are
            // dropped.
            this.Dispatcher.Invoke(new Action(delegate
            {
                if (oAnnouncement.Valid)
                {
                    QueryOrderResult.Add(oAnnouncement);
                }
            }));
            
        }

        #region 关闭
        private void CloseButton_MouseLeftButtonDown_1(object sender, MouseButtonEventArgs e)
        {
            this.Close();

        }
        #endregion
        /// <summary>
        /// Each text box opens only its own calendar and hides the other three, and only while the
        /// matching check box is ticked. When the box is unchecked or indeterminate, the calendars
        /// stay as they are.
        /// </summary>
        private void txtPublishDateStart_GotFocus(object sender, RoutedEventArgs e)
        {
            if (this.cbPublishDate.IsChecked != true) return;
            this.calPublishStart.Visibility = Visibility.Visible;
            this.calPublishEnd.Visibility = Visibility.Collapsed;

            this.calExpireStart.Visibility = Visibility.Collapsed;
            this.calExpireEnd.Visibility = Visibility.Collapsed;
        }

        private void txtPublishDateEnd_GotFocus(object sender, RoutedEventArgs e)
        {
            if (this.cbPublishDate.IsChecked != true) return;
            this.calPublishStart.Visibility = Visibility.Collapsed;
            this.calPublishEnd.Visibility = Visibility.Visible;

            this.calExpireStart.Visibility = Visibility.Collapsed;
            this.calExpireEnd.Visibility = Visibility.Collapsed;
        }

        private void txtExpireDateStart_GotFocus(object sender, RoutedEventArgs e)
        {
            if (this.cbExpireDate.IsChecked != true) return;
            this.calPublishStart.Visibility = Visibility.Collapsed;
            this.calPublishEnd.Visibility = Visibility.Collapsed;

            this.calExpireStart.Visibility = Visibility.Visible;
            this.calExpireEnd.Visibility = Visibility.Collapsed;
        }

        private void txtExpireDateEnd_GotFocus(object sender, RoutedEventArgs e)
        {
            if (this.cbExpireDate.IsChecked != true) return;
            this.calPublishStart.Visibility = Visibility.Collapsed;
            this.calPublishEnd.Visibility = Visibility.Collapsed;

            this.calExpireStart.Visibility = Visibility.Collapsed;
            this.calExpireEnd.Visibility = Visibility.Visible;
        }
        /// <summary>
        /// Picking a date hides the calendar, copies the date into the text box and checks the
        /// range at once. The result is ignored here and serves only to warn the user early, since
        /// btnSearch_Click_1 checks the range again.
        /// </summary>
        private void calPublishStart_SelectedDatesChanged_1(object sender, SelectionChangedEventArgs e)
        {
            this.calPublishStart.Visibility = Visibility.Collapsed;
            if (this.calPublishStart.SelectedDate.HasValue)
            {
                this.txtPublishDateStart.Text = this.calPublishStart.SelectedDate.Value.ToShortDateString();
            }

            this.DateCompare(this.txtPublishDateStart.Text, this.txtPublishDateEnd.Text);
        }

        private void calPublishEnd_SelectedDatesChanged_1(object sender, SelectionChangedEventArgs e)
        {
            this.calPublishEnd.Visibility = Visibility.Collapsed;
            if (this.calPublishEnd.SelectedDate.HasValue)
            {
                this.txtPublishDateEnd.Text = this.calPublishEnd.SelectedDate.Value.ToShortDateString();
            }

            this.DateCompare(this.txtPublishDateStart.Text, this.txtPublishDateEnd.Text);
        }

        private void calExpireStart_SelectedDatesChanged_1(object sender, SelectionChangedEventArgs e)
        {
            this.calExpireStart.Visibility = Visibility.Collapsed;
            if (this.calExpireStart.SelectedDate.HasValue)
            {
                this.txtExpireDateStart.Text = this.calExpireStart.SelectedDate.Value.ToShortDateString();
            }

            this.DateCompare(this.txtExpireDateStart.Text, this.txtExpireDateEnd.Text);
        }

        private void calExpireEnd_SelectedDatesChanged_1(object sender, SelectionChangedEventArgs e)
        {
            this.calExpireEnd.Visibility = Visibility.Collapsed;
            if (this.calExpireEnd.SelectedDate.HasValue)
            {
                this.txtExpireDateEnd.Text = this.calExpireEnd.SelectedDate.Value.ToShortDateString();
            }

            this.DateCompare(this.txtExpireDateStart.Text, this.txtExpireDateEnd.Text);
        }


        /// <summary>
        /// Returns true only when both texts parse as dates, start is not after end, and the gap is
        /// at most 31 whole days. Empty text returns false with no message. Text that cannot be
        /// parsed in the current culture returns false with a warning.
        /// </summary>
        private bool DateCompare(string a, string b)
        {
            if (string.IsNullOrEmpty(a) || string.IsNullOrEmpty(b))
            {
                return false;
            }

            DateTime ddateStart;
            DateTime ddateEnd;
            if (!DateTime.TryParse(a, out ddateStart) || !DateTime.TryParse(b, out ddateEnd))
            {
                MessageBox.Show("请输入正确的日期", "提示信息");
                return false;
            }

            if (ddateStart > ddateEnd)
            {
                MessageBox.Show("开始日期不能大于结束日期","提示信息");
                return false;
            }

            // Subtracting tick counts gives the span, and Days counts whole days only. Example: a
            // start and end 31 days apart at midnight give 31 and pass, while 32 days apart fail;
            // 31 days plus some hours still gives 31.
            TimeSpan sp = new TimeSpan(ddateEnd.Ticks);
            sp = sp.Subtract(new TimeSpan(ddateStart.Ticks));
            int i = sp.Days;
            if (i > 31)
            {
                MessageBox.Show("查询间隔日期不能超过1个月", "提示信息");
                return false;
            }
            return true;
        }

        private void btnSearch_Click_1(object sender, RoutedEventArgs e)
        {
            // At least one filter must be ticked. Each ticked range must then have both ends
            // filled before DateCompare, which shows its own message, validates it.
            if (!cbExpireDate.IsChecked.Value && !cbPublishDate.IsChecked.Value)
            {
                MessageBox.Show("请选择查询条件", "提示信息");
                return;
            }

            if (cbPublishDate.IsChecked.Value &&  (string.IsNullOrEmpty(this.txtPublishDateStart.Text) || string.IsNullOrEmpty(this.txtPublishDateEnd.Text)))
            {
                MessageBox.Show("请选择发布日期的开始日期和结束日期", "提示信息");
                return;
            }
            if (cbExpireDate.IsChecked.Value && (string.IsNullOrEmpty(this.txtExpireDateStart.Text) || string.IsNullOrEmpty(this.txtExpireDateEnd.Text)))
            {
                MessageBox.Show("请选择过期日期的开始日期和结束日期", "提示信息");
                return;
            }
            if (cbPublishDate.IsChecked.Value && !this.DateCompare(this.txtPublishDateStart.Text, this.txtPublishDateEnd.Text))
            {
                return;
            }
            if (cbExpireDate.IsChecked.Value && !this.DateCompare(this.txtExpireDateStart.Text, this.txtExpireDateEnd.Text))
            {
                return;
            }
            this.QueryAnnouncement();
        }
        private void QueryAnnouncement()
        {
            // Old rows are removed before the request, so the grid fills only with the rows that
            // come back through OnQueryAnnouncementResult afterwards.
            QueryOrderResult.Clear();

            string publishStart = "";
            string publishEnd = "";
            string expireStart = "";
            string expireEnd = "";

            // An unticked filter is sent as two empty strings.
            if (this.cbPublishDate.IsChecked == true)
            {
                publishStart = this.txtPublishDateStart.Text;
                publishEnd = this.txtPublishDateEnd.Text;
            }
            if (this.cbExpireDate.IsChecked == true)
            {
                expireStart = this.txtExpireDateStart.Text;
                expireEnd = this.txtExpireDateEnd.Text;
            }
            ITSService.Instance().QueryAnnouncement(AppInfo.Instance().CounterParty, publishStart, publishEnd, expireStart, expireEnd);
        }

        /// <summary>Once closed, the window no longer takes the shared service's results.</summary>
        protected override void OnClosed(EventArgs e)
        {
            base.OnClosed(e);
            // A new delegate for the same method on this window compares equal to the one assigned
            // in InitControl, so -= removes it. If another window has assigned its own handler
            // since then, nothing is removed.
            ITSService.Instance().OnAnnouncementResult -= new ITSService.AnnouncementResult(OnQueryAnnouncementResult);
        }
    }
}
