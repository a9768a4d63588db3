using System;

namespace Torravo.Client.Common.Model
{
    /// <summary>
    /// An announcement parsed from an ITS reply. Every field stays null or false when its attribute
    /// is missing.
    /// </summary>
    public class QueryAnnounceResultObject
    {
        /// <summary>
        /// Gets or sets the id.
        /// </summary>
        /// <value>The id.</value>
        public string Id { get; set; }
        /// <summary>
        /// Gets or sets the title.
        /// </summary>
        /// <value>The title.</value>
        public string Title { get; set; }
        /// <summary>
        /// Gets or sets the body.
        /// </summary>
        /// <value>The body.</value>
        public string Body { get; set; }
        /// <summary>
        /// Gets or sets the create date.
        /// </summary>
        /// <value>The create date.</value>
        public string CreateDate { get; set; }
        /// <summary>
        /// Gets or sets the effective date.
        /// </summary>
        /// <value>The effective date.</value>
        public string EffectiveDate { get; set; }
        /// <summary>
        /// Gets or sets the expire date.
        /// </summary>
        /// <value>The expire date.</value>
        public string ExpireDate { get; set; }
        /// <summary>
        /// Gets or sets a value indicating whether valid.
        /// </summary>
        /// <value><c>true</c> if valid; otherwise, <c>false</c>.</value>
        public bool Valid { get; set; }

        /// <summary>
        /// Parses the specified message.
        /// </summary>
        /// <param name="message">The message.</param>
        /// <returns></returns>
        public static QueryAnnounceResultObject Parse(string message)
        {
            // A null or empty reply returns null instead of an empty announcement.
            if (string.IsNullOrEmpty(message))
            {
                return null;
            }
            QueryAnnounceResultObject result = new QueryAnnounceResultObject();
            // The reply is parsed with the same second argument, 1, as the other ITS result
            // parsers.
            MessageTO messageTO = MessageParser.Parse(message, 1);

            if (messageTO.Attributes.ContainsKey(0))
            {
                result.Id = messageTO.Attributes[0];
            }

            if (messageTO.Attributes.ContainsKey(21))
            {
                result.Title = messageTO.Attributes[21];
            }

            if (messageTO.Attributes.ContainsKey(25))
            {
                // The body carries escape tokens: "'#13#10'" becomes a CRLF line break and "'#20'"
                // becomes "|". For example, "a'#13#10'b" becomes two lines.
                result.Body = messageTO.Attributes[25].Replace("'#13#10'", "\r\n").Replace("'#20'", "|");
            }

            // The dates are kept as the raw text of attributes 200 to 202 and are never converted
            // to DateTime.
            if (messageTO.Attributes.ContainsKey(200))
            {
                result.CreateDate = messageTO.Attributes[200];
            }

            if (messageTO.Attributes.ContainsKey(201))
            {
                result.EffectiveDate = messageTO.Attributes[201];
            }

            if (messageTO.Attributes.ContainsKey(202))
            {
                result.ExpireDate = messageTO.Attributes[202];
            }

            if (messageTO.Attributes.ContainsKey(5))
            {
                // Valid is true only when attribute 5 is exactly "1".
                result.Valid = messageTO.Attributes[5] == "1";
            }

            return result;
        }
    }
}
