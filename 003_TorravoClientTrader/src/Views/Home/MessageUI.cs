/*
 * Shows one pop-up notice near the right edge of the primary screen that slides up, stays, then
 * slides down and closes. Instance stores the Msg in a static field and reuses the open window, so
 * a second call replaces the Msg but not the shown text, which is set only on load. When the
 * animation ends or the user clicks close, the AppInfo WindowTypes entry at the Msg's ZIndex gets
 * IShowEnd set. Closing clears the cached instance.
 */
using System.Windows.Controls;
using System.Windows;
using System;
using System.Collections.Generic;
using System.Windows.Threading;
using Torravo.Client.Trader.Util;

namespace Torravo.Client.Trader.Views.Home
{
    /// <summary>
    /// MessageUI.xaml 的交互逻辑
    /// </summary>
    public partial class MessageUI : Window
    {
        #region 私有属性
        private static Msg msg = null;
        List<WindowType> xList;
        DispatcherTimer timer;
        static readonly int workingWidthResult = System.Windows.Forms.Screen.PrimaryScreen.WorkingArea.Size.Width;
        /// <summary>
        /// Left edge sits 600 px in from the working area's right side; these values are read once
        /// when the type is first used.
        /// </summary>
        static readonly int windowLeft = workingWidthResult - 600;
        /// <summary>
        /// The full screen height serves as both the start and the end position, so the window
        /// begins just below the screen's bottom edge.
        /// </summary>
        static readonly int screenHeight = System.Windows.Forms.Screen.PrimaryScreen.Bounds.Size.Height;
        /// <summary>
        /// 提示重复加载次数
        /// </summary>
        Int32 shownum = 1;
        #endregion

        #region 构造函数
        /// <summary>
        /// 初始化新的实例
        /// </summary>
        public MessageUI()
        {
            xList = new List<WindowType>();
            timer = new DispatcherTimer();
            InitializeComponent();
            //此属性用于保持消息窗口在屏幕最前
            Topmost = true;
        }
        #endregion

        #region 外部方法
        /// <summary>
        /// 当前实例
        /// </summary>
        private static MessageUI message_instance;
        /// <summary>
        /// 开放方法，传入Msg对象
        /// </summary>
        /// <param name="_msg"></param>
        /// <returns></returns>
        public static MessageUI Instance(Msg _msg)
        {
            // Overwritten on every call, even when an existing window is returned, which changes
            // the ZIndex used when that window finishes.
            msg = _msg;
            if (message_instance == null)
            {
                message_instance = new MessageUI();
            }
            return message_instance;
        }
        #endregion

        /// <summary>
        /// 加载摇篮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void LoadingAdornerWindow_Loaded(object sender, RoutedEventArgs e)
        {
            LoadingAdornerWindow_Loaded();
        }

        /// <summary>
        /// 加载摇篮
        /// </summary>
        private void LoadingAdornerWindow_Loaded()
        {
            txtMessage.Text = msg.BMsg;
            labTitle.Content = msg.TMsg;
            /*隐藏任务栏图标*/
            ShowInTaskbar = false;

            /*设置提示窗口位置及动画*/
            Left = windowLeft;//此属性用于控制提示窗口显示的左右位置
            Top = screenHeight;

            // All timings below are counted in ticks of this 0.01 s interval.
            timer.Interval = TimeSpan.FromSeconds(0.01);
            timer.Tick += new EventHandler(timer_Tick);
            timer.Start();
        }

        private void timer_Tick(object sender, EventArgs e)
        {
            shownum = shownum + 1;
            // shownum reaches 181 on the 180th tick, so the first 179 ticks are the show phase. In
            // that phase, rising 4 px while Top >= screenHeight - 130 takes 33 steps and stops 132
            // px above the bottom. The fall then takes 132 / 6 = 22 ticks to reach screenHeight.
            if (shownum > 180)
            {
                Top = Top + 6;
                if (Top >= screenHeight)
                {
                    timer.Stop();
                    Visibility = Visibility.Hidden;
                    // WindowTypes must hold an entry at msg.ZIndex for this to succeed.
                    AppInfo.Instance().WindowTypes[msg.ZIndex].IShowEnd = true;
                    Close();
                }
            }
            else
            {
                if (Top >= (screenHeight - 130))
                {
                    Top = Top - 4;
                }
            }
        }

        private void MessageUI_OnClosing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // A closed WPF window cannot be shown again, so clearing the cache makes the next
            // Instance call build a new one.
            message_instance = null;
        }

        /// <summary>
        /// 加载弹出提示
        /// </summary>
        public void PopPrompts()
        {
            // Uses Show rather than ShowDialog, so the caller is not blocked while the notice
            // animates.
            Show();
        }

        private void labClose_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // Stopping the timer first keeps a later Tick from running the same close steps a
            // second time.
            timer.Stop();
            Visibility = Visibility.Hidden;
            AppInfo.Instance().WindowTypes[msg.ZIndex].IShowEnd = true;
            Close();
        }
    }
}
