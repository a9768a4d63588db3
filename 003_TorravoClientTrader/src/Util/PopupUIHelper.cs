/*
 * Shows queued text messages one at a time in a WPF Label from a background thread. The single
 * shared instance is reached through Instance. SetLabel must supply a label before AddMessage will
 * queue anything, and Start must run for queued messages to appear.
 */
namespace Torravo.Client.Trader.Util
{
    using System;
    using System.Collections.Generic;
    using System.Threading;
    using System.Windows.Controls;

    /// <summary>
    /// 弹出式提示窗口的Helper类
    /// </summary>
    public class PopupUIHelper
    {
        /// <summary>
        /// 自身instance
        /// </summary>
        private static PopupUIHelper instance = new PopupUIHelper();

        private Label label;

        private Queue<String> msgQueue;

        private Thread displayThread;

        /// <summary>
        /// Volatile so the display thread sees a Stop made on another thread; the loop notices it
        /// only after its current sleep ends.
        /// </summary>
        private volatile bool isRunning;
        
        /// <summary>
        /// constructor
        /// </summary>
        private PopupUIHelper()
        {
            label = null;
            msgQueue = new Queue<String>();
            displayThread = null;
            isRunning = false;
        }

        /// <summary>
        /// 返回instance
        /// </summary>
        public static PopupUIHelper Instance()
        {
            return instance;
        }

        /// <summary>
        /// 设置Label
        /// </summary>
        public void SetLabel(Label label)
        {
            this.label = label;
        }

        /// <summary>
        /// 启动后台thread
        /// </summary>
        public void Start()
        {
            isRunning = true;
            displayThread = new Thread(Display);
            displayThread.SetApartmentState(System.Threading.ApartmentState.STA);
            // A background thread, so it does not keep the process alive on exit.
            displayThread.IsBackground = true;
            displayThread.Start();
        }
        
        /// <summary>
        /// 终止后台thread
        /// </summary>
        public void Stop()
        {
            isRunning = false;
        }

        /// <summary>
        /// 向队列中增加新的信息
        /// </summary>
        public void AddMessage(String msg)
        {
            // Messages added before SetLabel are discarded, not kept for later.
            if (label == null) 
            {
                return;
            }
            
            // The queue is shared with the display thread, so it is only touched under its lock.
            lock (msgQueue)
            {
                msgQueue.Enqueue(msg);
            }
        }

        /// <summary>
        /// 显示thread线程函数
        /// </summary>
        private void Display()
        {
            while (isRunning)
            {
                // Each pass waits one second, then takes at most one message from the queue.
                Thread.Sleep(1000);
                String msg = null;
                lock (msgQueue)
                {
                    if (msgQueue.Count > 0)
                    {
                        msg = msgQueue.Dequeue();
                    }
                }
                if (msg != null)
                {
                    // The label belongs to the UI thread, so the update is sent there with Invoke,
                    // which blocks this thread until it has run.
                    label.Dispatcher.Invoke((Action)delegate()
                    {
                        msg = "      " + msg + "                                                                                ";
                        // Six leading spaces are added and the padded text is cut to 80
                        // characters, so at most 74 characters of the message show; for example
                        // "Order filled" becomes six spaces, its twelve characters, then spaces up
                        // to 80.
                        msg = msg.Substring(0, 80);
                        label.Content = msg;
                    });
                    Thread.Sleep(3000);
                }
            }
        }
    }
}
