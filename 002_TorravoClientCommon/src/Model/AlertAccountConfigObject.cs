/*
 * Holds one account alert setting as plain properties, with nested enums naming the alert types
 * and conditions; the class has no behavior of its own.
 */
using System;

namespace Torravo.Client.Common.Model
{
    public class AlertAccountConfigObject
    {
        public enum eType
        {
            RiskRatio = 1,
            NetEquity = 2,
            TotalPL = 3
        }

        public enum eCondition
        {
            On = 1
        }

        public int SeqId { get; set; }
        public DateTime StartTime { get; set; }
        public DateTime EndTime { get; set; }
        /// <summary>
        /// Stored as int rather than eType, so cast when reading; values outside 1 to 3 are not
        /// rejected.
        /// </summary>
        public int Type { get; set; }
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
