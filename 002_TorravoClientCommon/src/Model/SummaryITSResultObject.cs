/*
 * Turns a reply message, split by MessageParser, into a Tradable flag read from attribute 5.
 */
namespace Torravo.Client.Common.Model
{
    public class SummaryITSResultObject
    {
        /// <summary>
        /// Gets or sets the tradable.
        /// </summary>
        /// <value>The tradable.</value>
        public bool Tradable { get; set; }

        /// <summary>
        /// Parses the specified message.
        /// </summary>
        /// <param name="message">The message.</param>
        /// <returns></returns>
        public static SummaryITSResultObject Parse(string message)
        {
            // Null or empty input returns null, not an object, so callers must check.
            if (string.IsNullOrEmpty(message))
            {
                return null;
            }
            SummaryITSResultObject result = new SummaryITSResultObject();
            MessageTO messageTO = MessageParser.Parse(message, 1);

            if (messageTO.Attributes.ContainsKey(5)) 
            {
                // Only the exact text "1" is tradable; "0", "true" or " 1" give false.
                if (messageTO.Attributes[5] == "1")
                {
                    result.Tradable = true;
                }
                else
                {
                    result.Tradable = false;
                }
               
            }
            // If attribute 5 is absent, Tradable keeps its default false.
            return result;
        }
    }
}
