/*
 * Turns a MessageTO into one "|"-delimited text line: the command, then each argument, then each
 * attribute as key and value. Every piece is followed by "|", so the line always ends with one.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Text;
using log4net;
using log4net.Config;
using log4net.Appender;
using log4net.Layout;
using log4net.Filter;

namespace Torravo.Client.Common
{
    public class MessageComposer
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static String Compose(MessageTO msg)
        {
            if (msg == null)
            {
                throw new MessageException("Message is null");
            }
            if (String.IsNullOrEmpty(msg.Command))
            {
                throw new MessageException("Message's Command is null");
            }

            StringBuilder builder = new StringBuilder();
            builder.Append(msg.Command);
            builder.Append("|");

            if (msg.Arguments != null)
            {
                foreach (string arg in msg.Arguments)
                {
                    builder.Append(arg);
                    builder.Append("|");
                }
            }
            
            if (msg.Attributes != null)
            {
                foreach (KeyValuePair<int, string> pair in msg.Attributes)
                {
                    builder.Append(pair.Key);
                    builder.Append("|");
                    builder.Append(pair.Value);
                    builder.Append("|");
                }
            }

            return builder.ToString();
        }
    }
 }
