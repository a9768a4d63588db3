using System;

namespace Torravo.Client.Common.Model
{
    /// <summary>
    /// Settings of one price alert: the symbol and side watched, an upper (Value1) and a lower
    /// (Value2) limit each with its condition, and repeat settings.
    /// </summary>
    public class AlertPriceConfigObject
    {
        public enum eBuySell
        {
            BUY = 1,
            SELL = 2
        }

        public enum eCondition
        {
            On = 1
        }

        public int SeqId { get; set; }
        public DateTime StartTime { get; set; }
        public DateTime EndTime { get; set; }
        public string Symbol { get; set; }
        public int BuySell { get; set; }
        public float Value1 { get; set; }
        public int Condition1 { get; set; }
        public float Value2 { get; set; }
        public int Condition2 { get; set; }
        public int AlertPop { get; set; }
        public int AlertSound { get; set; }
        public int FrequencySecond { get; set; }
        public int FrequencyTimes { get; set; }
        public string Memo { get; set; }
    }
}
