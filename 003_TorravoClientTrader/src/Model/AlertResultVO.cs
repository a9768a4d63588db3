/*
 * Turns one triggered alert result into a display row holding its type label, watched object,
 * condition text, observed value, trigger time of day and a prompt code. DataProcess ignores the
 * state of the instance it is called on and returns a new object, or null for a null input. Price
 * results read PriceConfig and account results read AccountConfig. A result of any other type
 * yields a row with only the time and the value filled.
 */
using Torravo.Client.Common.Model;
using System;

namespace Torravo.Client.Trader.Model
{
    public class AlertResultVO
    {
        /// <summary>
        /// 记录编号
        /// </summary>
        public int SeqId { get; set; }

        /// <summary>
        /// 提醒类型
        /// </summary>
        public string Type { get; set; }

        /// <summary>
        /// 检测条件
        /// </summary>
        public string Condition { get; set; }

        /// <summary>
        /// 检测数据值
        /// </summary>
        public float Value { get; set; }

        /// <summary>
        /// 最后更新时间
        /// </summary>
        public string UpdateTime { get; set; }

        /// <summary>
        /// 提示方式
        /// </summary>
        public int Prompt { get; set; }

        /// <summary>
        /// What the alert watches: the symbol of a price alert, the user of a risk alert, as
        /// AlertResultObjectVO shows them.
        /// </summary>
        public string AlertObject { get; set; }

        /// <summary>
        /// 处理预警结果
        /// </summary>
        /// <param name="oAlertResult">预警结果</param>
        /// <returns>显示结果</returns>
        public AlertResultVO DataProcess(AlertResultObject oAlertResult)
        {
            AlertResultVO oResult = null;

            if (oAlertResult == null)
                return null;

            oResult = new AlertResultVO();
            // Only whole seconds of the time of day are kept: 09:30:15.1234567 becomes 09:30:15. A
            // time with no fractional part has no dot, so Split returns it unchanged.
            oResult.UpdateTime = oAlertResult.UpdateTime.TimeOfDay.ToString().Split('.')[0];
            oResult.Value = oAlertResult.Value;
            string priceType = string.Empty; 

            // Only the config that matches Type is read; the other one is never touched on this
            // path.
            if (oAlertResult.Type == AlertResultObject.AlertType.Price)
            {
                oResult.Type = "行情预警";
                oResult.SeqId = oAlertResult.PriceConfig.SeqId;
                oResult.AlertObject = oAlertResult.PriceConfig.Symbol;

                // A BuySell of 1 labels the buy price and 2 the sell price; any other value leaves
                // priceType empty.
                if (oAlertResult.PriceConfig.BuySell == 1)
                {
                    priceType = "买入价";
                }
                else if (oAlertResult.PriceConfig.BuySell == 2)
                {
                    priceType = "卖出价";
                }

                // Unlike the list rows, clauses here are not joined by 、; instead each one ends
                // with three spaces. Both on with Value1 10.5 and Value2 9 gives 买入价≥10.5   买入价≤9
                // . When only Condition2 is set, += on the null Condition yields just the ≤
                // clause.
                if (oAlertResult.PriceConfig.Condition1 == 1)
                {
                    oResult.Condition = priceType + "≥" + oAlertResult.PriceConfig.Value1 + "   ";
                }

                if (oAlertResult.PriceConfig.Condition2 == 1)
                {
                    oResult.Condition += priceType + "≤" + oAlertResult.PriceConfig.Value2 + "   ";
                }

                // Prompt codes are 1 for pop-up only, 2 for sound only and 3 for both; with
                // neither flag set, Prompt stays 0.
                if (oAlertResult.PriceConfig.AlertPop == 1)
                {
                    oResult.Prompt = 1;
                }
                if (oAlertResult.PriceConfig.AlertSound == 1)
                {
                    if (oResult.Prompt == 1)
                    {
                        oResult.Prompt = 3;
                    }
                    else
                    {
                        oResult.Prompt = 2;
                    }
                }
            }
            else if (oAlertResult.Type == AlertResultObject.AlertType.Account)
            {
                oResult.Type = "风险预警";
                oResult.SeqId = oAlertResult.AccountConfig.SeqId;
                // As in the alert list, the watched object of a risk alert is the Username from
                // the app config.
                oResult.AlertObject = Util.AppInfo.Instance().AppConfig.Username;

                // Type 1 is the risk ratio, 2 current equity and 3 profit and loss; any other
                // value leaves the label empty.
                if (oAlertResult.AccountConfig.Type == 1)
                {
                    priceType = "风险率";
                }
                else if (oAlertResult.AccountConfig.Type == 2)
                {
                    priceType = "当前权益";
                }
                else if (oAlertResult.AccountConfig.Type == 3)
                {
                    priceType = "盈亏";
                }

                if (oAlertResult.AccountConfig.Condition1 == 1)
                {
                    // Only the risk ratio adds % before the padding, so Value1 80 gives 风险率≥80%
                    // .
                    if (oAlertResult.AccountConfig.Type == 1)
                    {
                        oResult.Condition = priceType + "≥" + oAlertResult.AccountConfig.Value1 + "%   ";

                    }
                    else
                    {
                        oResult.Condition = priceType + "≥" + oAlertResult.AccountConfig.Value1 + "   ";
                    }
                }

                if (oAlertResult.AccountConfig.Condition2 == 1)
                {
                    if (oAlertResult.AccountConfig.Type == 1)
                    {
                        oResult.Condition += priceType + "≤" + oAlertResult.AccountConfig.Value2 + "%   ";
                    }
                    else
                    {
                        oResult.Condition += priceType + "≤" + oAlertResult.AccountConfig.Value2 + "   ";
                    }
                }

                // Same prompt coding as for price results: pop-up gives 1, and sound raises it to
                // 3 or sets 2.
                if (oAlertResult.AccountConfig.AlertPop == 1)
                {
                    oResult.Prompt = 1;
                }
                if (oAlertResult.AccountConfig.AlertSound == 1)
                {
                    if (oResult.Prompt == 1)
                    {
                        oResult.Prompt = 3;
                    }
                    else
                    {
                        oResult.Prompt = 2;
                    }
                }
            }
            
            return oResult;

        }
    }
}
