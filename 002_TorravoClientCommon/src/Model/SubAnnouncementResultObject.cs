/*
 * Parses an announcement message into its text and subscriber: Parse returns null for null or
 * empty input, otherwise reads attributes 25 and 13 from MessageParser's result, leaving either
 * property null when its attribute is absent.
 */
using System;
using Torravo.Client.Common.Util;

namespace Torravo.Client.Common.Model
{
    public class SubAnnouncementResultObject
    {
        public String Announcement { get; set; }
        public String Subscriber { get; set; }

        public static SubAnnouncementResultObject Parse(String message)
        {
            if (String.IsNullOrEmpty(message)) { return null; }

            SubAnnouncementResultObject result = new SubAnnouncementResultObject();

            var _message = MessageParser.Parse(message, 1);

            if (_message.Attributes.ContainsKey(25))
            {
                result.Announcement = _message.Attributes[25];
            }

            if (_message.Attributes.ContainsKey(13))
            {
                result.Subscriber = _message.Attributes[13];
            }

            return result;
        }
    }
}
