/*
 * Sends mail in the background: callers hand message fields and SMTP settings to the single shared
 * instance, which queues them as jobs, and one worker thread started by the constructor waits on
 * the queue, then builds and starts sending each message. The queue is guarded by one lock object
 * used with Monitor.Wait and Pulse, and the worker holds that lock while it builds and starts each
 * send, so an enqueue waits until that step finishes. Delivery completes asynchronously, and the
 * outcome for each mail id is only logged.
 */
using log4net;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Net;
using System.Net.Mail;
using System.Threading;
using System.Reflection;

namespace Common.Util
{
    public class MailSender
    {
        private static readonly ILog logger;
        private static MailSender _instance;
        private static readonly object _instanceLock = new object();
        private readonly object _lock;
        private Thread _worker;
        private Queue<MailJob> _mailItems;


        /// <summary>
        /// Private so the one instance comes from Instance(); the worker thread starts as soon as
        /// the object is built.
        /// </summary>
        private MailSender()
        {
            _lock = new object();
            _mailItems = new Queue<MailJob>();
            _worker = new Thread(Worker);
            _worker.Start();
        }

        public static MailSender Instance()
        {
            // The lock makes creation happen once even when several threads call at the same time.
            lock (_instanceLock)
            {
                if (_instance == null)
                    _instance = new MailSender();
            }
            return _instance;
        }

        public void EnqueueItem(string SMTP, bool SMTPAuth, string SMTPUser, string SMTPPassword, string id, MailAddress from,
            string[] to, string[] bcc, string title, bool htmlBody, string content, string[] attachFiles = null, bool deleteFiles = false)
        {
            var item = new MailJob
            {
                SmtpHost = SMTP,
                RequiresAuth = SMTPAuth,
                SmtpUser = SMTPUser,
                SmtpPassword = SMTPPassword,
                MailId = id,
                From = from,
                To = to,
                Bcc = bcc,
                Title = title,
                IsHtmlBody = htmlBody,
                Content = content,
                AttachFiles = attachFiles,
                DeleteFiles = deleteFiles
            };
            // Pulse inside the lock wakes the worker if it is waiting on an empty queue.
            lock (_lock)
            {
                logger.Debug("EnqueueItem: Enquene mail, Id:" + id);
                _mailItems.Enqueue(item);
                Monitor.Pulse(_lock);
            }
        }

        private void Worker()
        {
            while (true)
            {
                MailJob item = null;
                lock (_lock)
                {
                    // Loops rather than checking once, so the worker waits again whenever it wakes
                    // and finds the queue empty.
                    while (_mailItems.Count == 0)
                    {
                        Monitor.Wait(_lock);
                    }
                    item = _mailItems.Dequeue();
                    if (item == null)
                        break;
                    SendMail(item);
                }
            }
        }

        /// <summary>
        /// Any exception while building the message or starting the send, such as an attachment
        /// path that cannot be opened, is logged and the job is dropped; nothing retries it.
        /// </summary>
        private void SendMail(MailJob mailitem)
        {
            try
            {
                var msg = new MailMessage();
                msg.Subject = mailitem.Title;
                msg.IsBodyHtml = mailitem.IsHtmlBody;
                msg.Body = mailitem.Content;
                msg.From = mailitem.From;
                if (mailitem.To != null)
                {
                    foreach (var to in mailitem.To)
                    {
                        // Each string is parsed as an address by MailAddressCollection.Add.
                        msg.To.Add(to);
                    }
                }
                if (mailitem.Bcc != null)
                {
                    foreach (var bcc in mailitem.Bcc)
                    {
                        msg.Bcc.Add(bcc);
                    }
                }
                if (mailitem.AttachFiles != null)
                {
                    foreach (var file in mailitem.AttachFiles)
                    {
                        var attachment = new Attachment(file);
                        msg.Attachments.Add(attachment);
                    }
                }

                var smtpMail = new SmtpClient(mailitem.SmtpHost);
                smtpMail.UseDefaultCredentials = mailitem.RequiresAuth;
                smtpMail.Credentials = new NetworkCredential(mailitem.SmtpUser, mailitem.SmtpPassword);
                smtpMail.SendCompleted += SendCompletedCallback;
                // The mail id passed here comes back as e.UserState in SendCompletedCallback,
                // tying the log lines for one mail together.
                smtpMail.SendAsync(msg, mailitem.MailId);
                logger.Debug("SendMail: Process mail, Id: "+ mailitem.MailId);
            }
            catch (Exception ex)
            {
                logger.Error("SendMail: " + ex);
            }
        }

        /// <summary>
        /// Runs when an asynchronous send finishes and logs the result by the mail id given to
        /// SendAsync.
        /// </summary>
        public static void SendCompletedCallback(object sender, AsyncCompletedEventArgs e)
        {
            if (e.Cancelled)
            {
                logger.Info("SendCompletedCallback: Cancelled mail, Id: "+ e.UserState.ToString());
            }
            if (e.Error != null)
            {
                logger.Error("SendCompletedCallback: Error mail, Id: " + e.UserState.ToString());
            }
            else
            {
                logger.Debug("SendCompletedCallback: Sent mail success, Id: " + e.UserState.ToString());
            }
        }

        static MailSender()
        {
            // The logger is named after MailSender.
            logger = LogManager.GetLogger(MethodInfo.GetCurrentMethod().DeclaringType);
            _instance = null;
        }

        /// <summary>
        /// Each job carries its own SMTP host and credentials, so queued mails can go through
        /// different servers.
        /// </summary>
        private class MailJob
        {
            public string SmtpHost;
            public bool RequiresAuth;
            public string SmtpUser;
            public string SmtpPassword;
            public string MailId;
            public MailAddress From;
            public string[] To;
            public string[] Bcc;
            public string Title;
            public bool IsHtmlBody;
            public string Content;
            public string[] AttachFiles;
            public bool DeleteFiles;
        }

    }
}
