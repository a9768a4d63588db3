using System.Globalization;

namespace Torravo.Client.Common.Model
{
    /// <summary>
    /// Fee breakdown returned by a fee-calculation reply. Any field whose attribute is missing
    /// stays 0.
    /// </summary>
    public class CalcFeeResultObject
    {
        /// <summary>
        /// Gets or sets the CC ASS fee.
        /// </summary>
        /// <value>The CC ASS fee.</value>
        public float CCASSFee { get; set; }
        /// <summary>
        /// Gets or sets the commission.
        /// </summary>
        /// <value>The commission.</value>
        public float Commission { get; set; }
        /// <summary>
        /// Gets or sets the stamp duty.
        /// </summary>
        /// <value>The stamp duty.</value>
        public float StampDuty { get; set; }
        /// <summary>
        /// Gets or sets the levy.
        /// </summary>
        /// <value>The levy.</value>
        public float Levy { get; set; }
        /// <summary>
        /// Gets or sets the total fee.
        /// </summary>
        /// <value>The total fee.</value>
        public float TotalFee { get; set; }
        /// <summary>
        /// Gets or sets the order amount.
        /// </summary>
        /// <value>The order amount.</value>
        public float OrderAmount { get; set; }

        /// <summary>
        /// Parses the specified message.
        /// </summary>
        /// <param name="message">The message.</param>
        /// <returns></returns>
        public static CalcFeeResultObject Parse(string message)
        {
            // A null or empty reply returns null, not a zero-fee result.
            if (string.IsNullOrEmpty(message))
            {
                return null;
            }
            CalcFeeResultObject result = new CalcFeeResultObject();
            MessageTO messageTO = MessageParser.Parse(message, 1);

            // Fees come with a dot decimal and are read with the invariant culture. Text that is
            // not a number throws FormatException.
            if (messageTO.Attributes.ContainsKey(100))
            {
                result.CCASSFee = float.Parse(messageTO.Attributes[100], CultureInfo.InvariantCulture);
            }

            if (messageTO.Attributes.ContainsKey(402))
            {
                result.Commission = float.Parse(messageTO.Attributes[402], CultureInfo.InvariantCulture);
            }

            if (messageTO.Attributes.ContainsKey(403))
            {
                result.StampDuty = float.Parse(messageTO.Attributes[403], CultureInfo.InvariantCulture);
            }

            if (messageTO.Attributes.ContainsKey(404))
            {
                result.Levy = float.Parse(messageTO.Attributes[404], CultureInfo.InvariantCulture);
            }

            // TotalFee is read directly from attribute 405, not summed from the other fees, so it
            // can differ from their total.
            if (messageTO.Attributes.ContainsKey(405))
            {
                result.TotalFee = float.Parse(messageTO.Attributes[405], CultureInfo.InvariantCulture);
            }

            if (messageTO.Attributes.ContainsKey(406))
            {
                result.OrderAmount = float.Parse(messageTO.Attributes[406], CultureInfo.InvariantCulture);
            }

            return result;
        }
    }
}
