using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Interop;
using System.Windows.Media.Animation;
using System.Windows.Threading;
using System.Runtime.InteropServices;
using log4net;
using Torravo.Client.Trader.Util;
using Torravo.Client.Trader.Views.User;
using Torravo.Client.Trader.Views.Cash;
using Torravo.Client.Common;
using Torravo.Client.Common.Util;
using Torravo.Client.Trader.Frame;
using Torravo.Client.Trader.Message;
using Torravo.Client.Trader.Views.Home;
using Torravo.Client.Trader.Model;
using Torravo.Client.Common.Model;

namespace Torravo.Client.Trader.Views.Home
{
    /// <summary>
    /// HomeUI.xaml 的交互逻辑
    /// </summary>
    public partial class HomeUI : Window
    {
        /// <summary>
        /// 菜单单击事件，根据网络情况显示隐藏菜单
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MenuItem_Highlighted_(object sender, RoutedEventArgs e)
        {
            MenuItem parentItem = (MenuItem)mCash.Items[0];
            for (int i = 0; i < parentItem.Items.Count; i++)
            {
                MenuItem subItem = (MenuItem)parentItem.Items[i];
                // The network check is a case-sensitive prefix test. Bank items are shown only on
                // a network whose code starts with "Production", and the simulated cash item only
                // elsewhere. Items with any other tag keep their current visibility, and an item
                // with no Tag would throw.
                if (AppInfo.Instance().CurNetwork.Code.StartsWith("Production"))
                {
                    if (subItem.Tag.ToString() == "ABCCash")
                    {
                        subItem.Visibility = Visibility.Visible;
                    }
                    else if (subItem.Tag.ToString() == "ABCSign")
                    {
                        subItem.Visibility = Visibility.Visible;
                    }
                    else if (subItem.Tag.ToString() == "ABCUnSign")
                    {
                        subItem.Visibility = Visibility.Visible;
                    }
                    else if (subItem.Tag.ToString() == "SimCash")
                    {
                        subItem.Visibility = Visibility.Collapsed;
                    }
                }
                else
                {
                    if (subItem.Tag.ToString() == "ABCCash")
                    {
                        subItem.Visibility = Visibility.Collapsed;
                    }
                    else if (subItem.Tag.ToString() == "ABCSign")
                    {
                        subItem.Visibility = Visibility.Collapsed;
                    }
                    else if (subItem.Tag.ToString() == "ABCUnSign")
                    {
                        subItem.Visibility = Visibility.Collapsed;
                    }
                    else if (subItem.Tag.ToString() == "SimCash")
                    {
                        subItem.Visibility = Visibility.Visible;
                    }
                }                
            }
        }

        /// <summary>
        /// 菜单单击事件，根据标签打开相应的窗体
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MenuItem_Click_(object sender, RoutedEventArgs e)
        {
            var MenuObj = e.Source as MenuItem;

            // Each click creates a new non-modal window, so several cash or signing windows can be
            // open at once.
            if (MenuObj.Tag.ToString() == "ABCCash")
            {
                ABCCashUI cash = new ABCCashUI();
                cash.Show();
                
            }
            else if (MenuObj.Tag.ToString() == "ABCSign")
            {
                ABCSignUI sign = new ABCSignUI();
                sign.Show();
            }
            else if (MenuObj.Tag.ToString() == "ABCUnSign")
            {
                ABCUnsignUI sign = new ABCUnsignUI();
                sign.Show();
               
            }
            else if (MenuObj.Tag.ToString() == "SimCash")
            {
                SimulationCashUI sign = new SimulationCashUI();
                sign.Show();
            }
            
        }

        private void CheckVersion_Setup(object sender, RoutedEventArgs e)
        {
            var menuObj = e.Source as MenuItem;
            if (menuObj.Tag.ToString() == "Update")
            {
                this.Dispatcher.Invoke(new Action(() => 
                {
                }));
                
                
            }
            else if (menuObj.Tag.ToString() == "UserManual")
            {
                string fileName = AppDomain.CurrentDomain.BaseDirectory + @"Manual.pdf";
                // The manual is looked up next to the executable.
                if (File.Exists(fileName))
                {
                    try
                    {
                        // The window is minimised only if the viewer launched without an
                        // exception. Any failure to launch is reported as a missing PDF viewer.
                        Process.Start(fileName);
                        WindowState = WindowState.Minimized;
                    }
                    catch (Exception ex)
                    {
                        jjlXRkxxW4.Error("打开用户手册： " + ex.Message);
                        MessageBox.Show("未安装pdf查看器，安装以后才能打开用户手册。", "提示"); return;
                    }
                }
                else
                    MessageBox.Show("请检查用户手册是否存在！");
            }
            
        }

        private void HelpItem_Highlighted_(object sender, RoutedEventArgs e)
        {
            var MenuObj = e.Source as MenuItem;

            if (MenuObj.Tag.ToString() == "Announcement")
            {
                AnnnounceListUI displayui = new AnnnounceListUI();

                displayui.Show();
            }
            else if (MenuObj.Tag.ToString() == "Calc")
            {
                System.Diagnostics.Process.Start("calc.exe");
            }
            
        }

        private void OpSetup_Highlighted_(object sender, RoutedEventArgs e)
        {
            var MenuObj = e.Source as MenuItem;

            if (MenuObj.Tag.ToString() == "Exit")
            {
                // Exit goes through the same handler as the window's close button.
                Closed_Click_(sender, e);
            }
            else if (MenuObj.Tag.ToString() == "ChgPassWord")
            {
                ChgPasswordUI displayui = new ChgPasswordUI();
                // The password dialog is modal and blocks this window until it closes.
                displayui.ShowDialog();
            }
        }
        
        private void ResourceDictusage(string type)
        {
            // The merged dictionaries are copied into a list first, because the loop below removes
            // and re-adds entries, and changing a collection while enumerating it would throw.
            List<ResourceDictionary> resourceList = new List<ResourceDictionary>();
            foreach (var resource in Application.Current.Resources.MergedDictionaries)
            {
                resourceList.Add(resource);
            }
            var resourceDictionaries = resourceList.FindAll(obj =>
            {
                if (obj.Source != null)
                {
                    // The match is a case-insensitive substring test on the source path. Every
                    // dictionary whose path contains the type name is moved, in its current order.
                    // Dictionaries with no Source are never moved.
                    return obj.Source.OriginalString.ToLower().Contains(type.ToLower());
                }
                return false;
            });

            if (resourceDictionaries == null || resourceDictionaries.Count <= 0)
            {
                // When nothing matches, the method returns before the colour scheme is saved, so
                // the stored setting stays as it was.
                return;
            }
            foreach (var itemResource in resourceDictionaries)
            {
                // Removing an entry and adding it again moves it to the end of the merged list.
                // Later merged dictionaries win on duplicate keys, so this makes the chosen theme
                // override the others.
                Application.Current.Resources.MergedDictionaries.Remove(itemResource);
                Application.Current.Resources.MergedDictionaries.Add(itemResource);
            }
            AppInfo.Instance().AppConfig.ColorScheme = type;
        }

        /// <summary>
        /// 删除预警信息记录
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void WarningDelete_Click(object sender, RoutedEventArgs e)
        {
            if (dg_yjgl.SelectedIndex < 0)
            {
                MessageBox.Show("请选择你要删除的预警信息？");
            }
            else
            {
                int index = -1;
                AlertResultObjectVO resultObejct = dg_yjgl.SelectedItem as AlertResultObjectVO;
                if (resultObejct != null)
                {
                    // The alert kind is recognised only by these exact display strings. A row with
                    // any other AlertType removes nothing.
                    if (resultObejct.AlertType == "行情预警")
                    {
                        index = AppInfo.Instance().AppConfig.PriceAlert.FindIndex(p => p.SeqId == resultObejct.SeqId);
                        if (index >= 0)
                        {
                            AppInfo.Instance().AppConfig.PriceAlert.RemoveAt(index);
                        }
                        // The running alert manager is told to drop the id even when the saved
                        // config had no matching entry, so the two stay consistent.
                        AlertManage.Instance().RemovePriceConfig(resultObejct.SeqId);
                    }
                    else if (resultObejct.AlertType == "风险预警")
                    {
                        index = AppInfo.Instance().AppConfig.AccountAlert.FindIndex(p => p.SeqId == resultObejct.SeqId);
                        if (index >= 0)
                        {
                            AppInfo.Instance().AppConfig.AccountAlert.RemoveAt(index);
                        }
                        AlertManage.Instance().RemoveAccountConfig(resultObejct.SeqId);
                    }
                }
            }
            // The grid is rebound in every case, including when nothing was selected.
            dg_yjgl_Bind();

        }

        /// <summary>
        /// 修改预警信息
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void WarningChange_Click(object sender, RoutedEventArgs e)
        {
            AlertResultObjectVO resultObejct = null;
            if (dg_yjgl.SelectedIndex < 0)
            {
                MessageBox.Show("请选择你要修改的预警信息？");
            }
            else
            {
                resultObejct = dg_yjgl.SelectedItem as AlertResultObjectVO;
                WarningSetUp WarningWin = new WarningSetUp(resultObejct);
                // The dialog is modal, so the rebind below runs only after it closes.
                WarningWin.ShowDialog();
            }
            dg_yjgl_Bind();

        }


        /// <summary>
        /// 开始预警 视图刷新
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void StartWaringClick(object sender, RoutedEventArgs e)
        {
            List<AlertAccountConfigObject> AccountAlertList = AppInfo.Instance().AppConfig.AccountAlert;
            List<AlertPriceConfigObject> PriceAlertList = AppInfo.Instance().AppConfig.PriceAlert;
            // The complete saved lists are handed to the manager, so starting again after a stop
            // re-arms every configured alert.
            AlertManage.Instance().SetAccountConfig(AccountAlertList);
            AlertManage.Instance().SetPriceConfig(PriceAlertList);

            AlertResultObjectVO resultObejct = new AlertResultObjectVO();
            List<AlertResultObjectVO> lstAlertResult = resultObejct.DataProcess();
            for (int i = 0; i < lstAlertResult.Count; i++)
            {
                // Every row is marked as running without checking each alert individually.
                lstAlertResult[i].Status = "运行中";
            }

            // Invoke runs the grid update on the UI thread and waits for it to finish.
            dg_yjgl.Dispatcher.Invoke(new Action(() =>
           {
               if (lstAlertResult != null)
               {
                   dg_yjgl.ItemsSource = lstAlertResult;
               }
           }));
        }

        /// <summary>
        /// 停止预警 视图刷新
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void StopWaringClick(object sender, RoutedEventArgs e)
        {
            List<AlertAccountConfigObject> AccountAlertList = AppInfo.Instance().AppConfig.AccountAlert;
            List<AlertPriceConfigObject> PriceAlertList = AppInfo.Instance().AppConfig.PriceAlert;
            // Only the running manager's entries are removed. The saved config lists are left
            // intact, so Start can restore them.
            for (int i = 0; i < AccountAlertList.Count; i++)
            {
                AlertManage.Instance().RemoveAccountConfig(AccountAlertList[i].SeqId);
            }

            for (int i = 0; i < PriceAlertList.Count; i++)
            {
                AlertManage.Instance().RemovePriceConfig(PriceAlertList[i].SeqId);
            }

            AlertResultObjectVO resultObejct = new AlertResultObjectVO();
            List<AlertResultObjectVO> lstAlertResult = resultObejct.DataProcess();
            for (int i = 0; i < lstAlertResult.Count; i++)
            {
                lstAlertResult[i].Status = "已停止";
            }

            dg_yjgl.Dispatcher.Invoke(new Action(() =>
            {
                if (lstAlertResult != null)
                {
                    dg_yjgl.ItemsSource = lstAlertResult;
                }
            }));
        }


        /// <summary>
        /// Tab页签激活时重置选中行或刷新交易数据
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TabCtrlHome_Selected(Object sender, SelectionChangedEventArgs e)
        {
            // SelectionChanged also bubbles up from selectors inside the tabs, such as the grids.
            // For those events the added item is not a TabItem, and the null check ignores them.
            if (e.AddedItems.Count > 0)
            {
                var activeTab = e.AddedItems[0] as TabItem;
                if (activeTab == null)
                {
                    return;
                }

                // Tabs are identified by their header text, so renaming a header in the XAML
                // silently stops its refresh.
                if (activeTab.Header.ToString() == "持仓汇总")
                {
                    tsrX799kKn = false;
                    // Clearing the selection on activation means the tab never opens with a stale
                    // row selected.
                    dg_Holding.SelectedIndex = -1;
                }
                else if (activeTab.Header.ToString() == "持仓明细")
                {
                    dg_Position.SelectedIndex = -1;
                }
                else if (activeTab.Header.ToString() == "委托交易" || activeTab.Header.ToString() == "成交明细" || activeTab.Header.ToString() == "出入金监控")
                {
                    webBrowserJukebox();
                }
                else if (activeTab.Header.ToString() == "行情预警")
                {

                }

            }
        }

        #region 去除最大化状态下窗体压住工具栏问题

        /// <summary>
        /// Hooks the window procedure once the window handle exists
        /// </summary>
        private void delayedHwndSource_Initialized(object sender, EventArgs e)
        {
            // This needs a real window handle, which is why it runs after source initialisation
            // rather than in the constructor. It throws when no HwndSource can be found.
            HwndSource hwndSource = HwndSource.FromHwnd(new WindowInteropHelper(this).Handle);
            if (hwndSource == null)
            {
                throw new Exception("Cannot get HwndSource instance.");
            }

            hwndSource.AddHook(new HwndSourceHook(this.WindowProc));
        }

        /// <summary>
        /// Get required information from P/Invoke and "fix" the window if needed.
        /// </summary>
        /// <param name="hwnd">Window handle</param>
        /// <param name="msg">Message</param>
        /// <param name="wParam">wParam.</param>
        /// <param name="lParam">lParam.</param>
        /// <param name="handled">Whether or not the message was handled.</param>
        /// <returns>Return value from default window procedure.</returns>
        private IntPtr WindowProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            switch (msg)
            {
                case 0x0024: // WM_GETMINMAXINFO message
                    WmGetMinMaxInfo(hwnd, lParam);
                    // Marking the message handled keeps the default window procedure from applying
                    // its own max size and position afterwards. Returning zero tells the system
                    // the message was processed.
                    handled = true;
                    break;
            }

            return IntPtr.Zero;
        }

        /// <summary>
        /// Adjust the min/max window sizing
        /// </summary>
        /// <param name="hwnd">Window handle</param>
        /// <param name="lParam">lParam.</param>
        private void WmGetMinMaxInfo(IntPtr hwnd, IntPtr lParam)
        {
            Common.MINMAXINFO minMaxInfo = (Common.MINMAXINFO)Marshal.PtrToStructure(lParam, typeof(Common.MINMAXINFO));

            WindowInteropHelper wih = new WindowInteropHelper(this);
            // The work area of the monitor holding this window is used rather than the full
            // monitor bounds, so a maximised window stops at the taskbar instead of covering it.
            IntPtr hMonitor = Common.MonitorFromWindow(wih.Handle, 2);
            Common.MONITORINFOEX monitorInfo = new Common.MONITORINFOEX();
            monitorInfo.cbSize = Marshal.SizeOf(monitorInfo);
            Common.GetMonitorInfo(new HandleRef(this, hMonitor), monitorInfo);

            HwndSource m_HwndSource = HwndSource.FromHwnd(wih.Handle);
            if (m_HwndSource == null)
            {
                throw new Exception("Cannot get HwndSource instance.");
            }

            if (m_HwndSource.CompositionTarget == null)
            {
                throw new Exception("Cannot get HwndTarget instance.");
            }

            Matrix matrix = m_HwndSource.CompositionTarget.TransformFromDevice;
            Common.RECT ncArea = monitorInfo.rcWork;
            // The work-area size in device pixels is passed through TransformFromDevice before
            // being stored. At 150% scaling, a 1920 x 1040 work area becomes 1280 x 693.33, and
            // the int cast truncates that to 693.
            Point dpiIndependentSize = matrix.Transform(new Point((double)(ncArea.Right - ncArea.Left), (double)(ncArea.Bottom - ncArea.Top)));
            Point dpiIndependentMinSize = matrix.Transform(new Point(MinWidth, MinHeight));

            minMaxInfo.ptMaxSize.x = (int)dpiIndependentSize.X;
            minMaxInfo.ptMaxSize.y = (int)dpiIndependentSize.Y;
            // The maximised position is relative to the monitor, so 0,0 puts the window at the
            // top-left corner of the monitor's work area.
            minMaxInfo.ptMaxPosition.x = 0;
            minMaxInfo.ptMaxPosition.y = 0;
            minMaxInfo.ptMinTrackSize.x = (int)dpiIndependentMinSize.X;
            minMaxInfo.ptMinTrackSize.y = (int)dpiIndependentMinSize.Y;
            // lParam points at the system's own structure, so the edited copy must be written back
            // here, or none of the changes take effect.
            Marshal.StructureToPtr(minMaxInfo, lParam, true);
        }

        #endregion
    }
}
