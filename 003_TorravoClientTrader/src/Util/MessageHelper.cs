/*
 * Queues pop-up messages and shows them one at a time on a 600 ms DispatcherTimer. AddMessage
 * appends a Msg and a matching WindowType flag entry at the same position, publishes the flag list
 * to AppInfo, and starts the timer if it is idle. On each tick, Prompts reads the flags back from
 * AppInfo and shows the message at windowShowedIndex through MessageUI. Later ticks wait until
 * that entry is marked both shown and ended before moving on, and the timer stops once every
 * queued entry has been passed.
 */
using Torravo.Client.Trader.Views.Home;
using System;
using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows.Threading;

namespace Torravo.Client.Trader.Util
{

    public class MessageHelper
    {

        /// <summary>
        /// Messages in arrival order. Position n here pairs with position n in windowTypes, and
        /// Prompts indexes both lists with windowShowedIndex, so the two must grow together.
        /// </summary>
        private List<Msg> listMsg = new List<Msg>();

        private DispatcherTimer timer = null;

        /// <summary>
        /// 当前消息
        /// </summary>
        private Msg currentMsg = null;

        /// <summary>
        /// 当前的消息
        /// </summary>
        private Msg iShowMsg = null;

        private List<WindowType> windowTypes = new List<WindowType>();
        private List<WindowType> currentWindowTypes = null; 

        /// <summary>
        /// Next value for WindowType.Index, which equals the number of messages added so far.
        /// </summary>
        private int windowIndex = 0;

        /// <summary>
        /// Position of the message being shown or waited on. It only grows, so entries already
        /// passed are not shown again.
        /// </summary>
        private int windowShowedIndex = 0;

        /// <summary>
        /// True while the timer is idle. AddMessage starts the timer once and clears this flag;
        /// Prompts sets it back when the queue runs out, so the next AddMessage restarts the timer.
        /// </summary>
        private bool IsFirst = true;
        private static MessageHelper messageHelper = null;

        public MessageHelper()
        {

        }


        /// <summary>
        /// Creates the shared instance on the first call and returns that same instance afterwards.
        /// </summary>
        public static MessageHelper Instance()
        {
            if (messageHelper == null)
            {
                messageHelper = new MessageHelper();
            }
            return messageHelper;
        }

        public void AddMessage(string tmsg, string bmsg)
        {

            this.iShowMsg = new Msg();
            this.iShowMsg.TMsg = tmsg;
            this.iShowMsg.BMsg = bmsg;

            this.listMsg.Add(iShowMsg);

            this.windowTypes.Add(new WindowType() { Index = windowIndex, IShow = false, IShowEnd = false });
            windowIndex++;
            // Hands the same list object to AppInfo, so flag changes made through AppInfo are the
            // ones Prompts reads.
            AppInfo.Instance().WindowTypes = windowTypes;
            // The timer and its Tick handler are created once and reused on every restart, so
            // Prompts is attached only one time.
            if (this.timer == null)
            {
                this.timer = new DispatcherTimer();
                this.timer.Interval = TimeSpan.FromMilliseconds(600);
                this.timer.Tick += new EventHandler(Prompts);
            }
            
            
            if (IsFirst)
            {
                this.timer.Start();
                IsFirst = false;
            }
        }

        private void Prompts(object sender, EventArgs e)
        {
            currentWindowTypes = AppInfo.Instance().WindowTypes;
            // Example: with two messages added and both finished, windowShowedIndex reaches 2, the
            // timer stops and IsFirst resets.
            if (windowShowedIndex >= currentWindowTypes.Count)
            {
                this.timer.Stop();
                IsFirst = true;
                return;
            }
            // A shown entry holds the queue on each tick until its IShowEnd is true; only then
            // does the index move to the next message.
            if (currentWindowTypes[windowShowedIndex].IShow)
            {
                if (currentWindowTypes[windowShowedIndex].IShowEnd)
                {
                    currentWindowTypes[windowShowedIndex].IShowEnd = true;
                    windowShowedIndex++;
                    return;
                }
                return;
            }
            this.currentMsg = this.listMsg[windowShowedIndex];
            // The message's queue position is passed on as its ZIndex before it is shown.
            this.currentMsg.ZIndex = windowShowedIndex;
            if (this.currentMsg != null)
            {
                MessageUI.Instance(this.currentMsg).PopPrompts();
            }
            // Marking the entry as shown keeps later ticks from popping the same message again.
            currentWindowTypes[windowShowedIndex].IShow = true;
            
        }

    }
    public class Msg
    {
        int zIndex;
        public int ZIndex
        {
            get
            {
                return zIndex;
            }
            set
            {
                zIndex = value;
            }
        }
        string tmsg;
        public string TMsg
        {
            set { tmsg = value; }
            get { return tmsg; }
        }
        string bmsg;
        public string BMsg
        {
            set { bmsg = value; }
            get { return bmsg; }
        }
    }

    public class WindowType
    {
        private int index;
        public int Index
        {
            set { index = value; }
            get { return index; }
        }
        private bool iShow;

        /// <summary>
        /// 标识是否已经显示消息窗口
        /// </summary>
        public bool IShow
        {
            set { iShow = value; }
            get { return iShow; }
        }

        private bool iShowEnd;

        /// <summary>
        /// 标识消息窗口是否已经显示结束
        /// </summary>
        public bool IShowEnd
        {
            set { iShowEnd = value; }
            get { return iShowEnd; }
        }

    }
}
