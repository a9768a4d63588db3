namespace Torravo.Client.Common.Model
{
    /// <summary>
    /// Error reply, holding the message text and a numeric code.
    /// </summary>
    public class ErrorResultObject
    {
        /// <summary>
        /// Gets or sets the error message.
        /// </summary>
        /// <value>The error message.</value>
        public string ErrorMessage { get; set; }
        /// <summary>
        /// Gets or sets the error code.
        /// </summary>
        /// <value>The error code.</value>
        public int ErrorCode { get; set; }

        /// <summary>
        /// Parses the specified message.
        /// </summary>
        /// <param name="message">The message.</param>
        /// <returns></returns>
        public static ErrorResultObject Parse(string message)
        {
            if (string.IsNullOrEmpty(message))
            {
                return null;
            }
            ErrorResultObject result = new ErrorResultObject();
            // Unlike the ITS result parsers, which pass 1, this passes 0 as the second argument to
            // MessageParser.Parse.
            MessageTO messageTO = MessageParser.Parse(message, 0);

            if (messageTO.Attributes.ContainsKey(25))
            {
                result.ErrorMessage = messageTO.Attributes[25];
            }

            // When attribute 39 is missing, ErrorCode stays 0. Text that is not an integer throws
            // FormatException.
            if (messageTO.Attributes.ContainsKey(39))
            {
                result.ErrorCode = int.Parse(messageTO.Attributes[39]);
            }
            return result;
        }
    }
}
