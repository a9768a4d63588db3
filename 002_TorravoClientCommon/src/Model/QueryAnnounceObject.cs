/*
 * Builds an ITS customquery command for LoadAnnouncement, with the date bounds and user ID in
 * numbered attributes, and ToString serializes it through MessageComposer.
 */
using System.Collections.Generic;

namespace Torravo.Client.Common.Model
{
    public class QueryAnnounceObject
    {
        public string PublishStartDate { get; set; }
        public string PublishEndDate { get; set; }
        public string ExpiredStartDate { get; set; }
        public string ExpiredEndDate { get; set; }
        public string UserId { get; set; }

        public override string ToString()
        {
            MessageTO message = new MessageTO();
            message.Command = "ITS";
            message.Arguments = new List<string>();
            message.Arguments.Add("customquery");

            message.Attributes = new Dictionary<int, string>();
            message.Attributes.Add(21, "");
            message.Attributes.Add(457, "LoadAnnouncement");
            // Each date bound is optional: a null property leaves out its attribute (200 to 203)
            // entirely instead of sending it empty.
            if (PublishStartDate != null)
            {
                message.Attributes.Add(200, PublishStartDate);
            }
            if (PublishEndDate != null)
            {
                message.Attributes.Add(201, PublishEndDate);
            }
            if (ExpiredStartDate != null)
            {
                message.Attributes.Add(202, ExpiredStartDate);
            }
            if (ExpiredEndDate != null)
            {
                message.Attributes.Add(203, ExpiredEndDate);
            }
            // UserId and the constant attributes are added unconditionally, so the message always
            // carries keys 21, 457, 13 and 11, and 13 may hold null.
            message.Attributes.Add(13, UserId);
            message.Attributes.Add(11, "1");
            return MessageComposer.Compose(message);
        }
    }
}
