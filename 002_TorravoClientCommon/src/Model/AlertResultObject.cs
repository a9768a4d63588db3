using System;

namespace Torravo.Client.Common.Model
{
    /// <summary>
    /// One triggered alert. Type tells whether it came from a price or an account rule; the
    /// matching config carries that rule's settings.
    /// </summary>
    public class AlertResultObject
    {
        /// <summary>
        /// Price alerts come from quote levels and Account alerts from account values.
        /// </summary>
        public enum AlertType
        {
            /// <summary>
            /// 价格触发
            /// </summary>
            Price,
            /// <summary>
            /// 账户触发
            /// </summary>
            Account,
        }

        /// <summary>
        /// 触发提醒类型
        /// </summary>
        public AlertType Type { get; set; }

        /// <summary>
        /// 警告值
        /// </summary>
        public float Value { get; set; }

        /// <summary>
        /// 更新时间
        /// </summary>
        public DateTime UpdateTime { get; set; }

        /// <summary>
        /// 账户配置
        /// </summary>
        public AlertAccountConfigObject AccountConfig { get; set; }

        /// <summary>
        /// 价格配置
        /// </summary>
        public AlertPriceConfigObject PriceConfig { get; set; }
    }
}
