/*
 * Builds the rows of an alert settings list from the price alert and account alert configuration
 * held in the app config. The constructor hands both configurations to AlertManage and keeps the
 * two lists it gets back. DataProcess then turns each price entry and each account entry into a
 * new instance whose display strings describe the conditions, prompt ways and active hours. Price
 * rows come first, then account rows, each in its list's order. The loading sits in the
 * constructor, so every instance repeats it, including each row that DataProcess creates.
 */
using Torravo.Client.Common.Model;
using Torravo.Client.Common.Util;
using Torravo.Client.Trader.Util;
using System;
using System.Collections.Generic;

namespace Torravo.Client.Trader.Model
{
    public class AlertResultObjectVO
    {
        /// <summary>
        /// Filled only by the constructor from AlertManage; DataProcess reads just these two lists
        /// and skips either one when it is null or empty.
        /// </summary>
        private List<AlertPriceConfigObject> listAlertPrice = null;
        private List<AlertAccountConfigObject> listAlertAccount = null;

        public AlertResultObjectVO() 
        {
            listAlertPrice = null;
            listAlertAccount = null;

            //设置预警配置
            AlertManage.Instance().SetPriceConfig(AppInfo.Instance().AppConfig.PriceAlert);
            AlertManage.Instance().SetAccountConfig(AppInfo.Instance().AppConfig.AccountAlert);
            // The lists are read back only after both Set calls above have run.
            listAlertPrice = AlertManage.Instance().GetPriceConfigList();
            listAlertAccount = AlertManage.Instance().GetAccountConfigList();
        }

        /// <summary>
        /// 记录编号
        /// </summary>
        public int SeqId { get; set; }

        /// <summary>
        /// 警告类型
        /// </summary>
        public string AlertType { get; set; }

        /// <summary>
        /// 警告对象（组合、合约、账户）
        /// </summary>
        public string AlertObject { get; set; }

        /// <summary>
        /// 警告条件
        /// </summary>
        public string AlertConditions { get; set; }

        /// <summary>
        /// 警告方式
        /// </summary>
        public string AlertWay { get; set; }

        /// <summary>
        /// 生效时间
        /// </summary>
        public string EffectiveTime { get; set; }

        /// <summary>
        /// 运行状态
        /// </summary>
        public string Status { get; set; }

        /// <summary>
        /// 最后警告时间
        /// </summary>
        public string LastTime { get; set; }

        /// <summary>
        /// 检测频率（秒）
        /// </summary>
        public int FrequencySecond { get; set; }

        /// <summary>
        /// 检测频率（次）
        /// </summary>
        public int FrequencyTimes { get; set; }

        /// <summary>
        /// 备注
        /// </summary>
        public string Memo { get; set; }

        /// <summary>
        /// 买卖价格
        /// </summary>
        public int BuySell { get; set; }

        /// <summary>
        /// 条件1
        /// </summary>
        public int Condition1 { get; set; }

        /// <summary>
        /// 值1
        /// </summary>
        public float Value1 { get; set; }

        /// <summary>
        /// 条件
        /// </summary>
        public int Condition2 { get; set; }

        /// <summary>
        /// 值2
        /// </summary>
        public float Value2 { get; set; }

        /// <summary>
        /// 条件（风险预警用）
        /// </summary>
        public int Condition { get; set; }
        /// <summary>
        /// 处理数据
        /// </summary>
        /// <returns>预警列表</returns>
        public List<AlertResultObjectVO> DataProcess()
        {
            // Returned empty, never null, when both config lists are null or empty.
            List<AlertResultObjectVO> listAlert = new List<AlertResultObjectVO>();
            AlertResultObjectVO oAlert = null;

            if (listAlertPrice != null && listAlertPrice.Count > 0)
            {
                for (int i = 0; i < listAlertPrice.Count; i++)
                {
                    // Each row is a new instance, so building it also runs the constructor's
                    // config loading.
                    oAlert = new AlertResultObjectVO();
                    oAlert.SeqId = listAlertPrice[i].SeqId;
                    // Label for a price (market) alert; account rows below use the risk alert
                    // label instead.
                    oAlert.AlertType = "行情预警";
                    oAlert.AlertObject = listAlertPrice[i].Symbol;
                    oAlert.FrequencySecond = listAlertPrice[i].FrequencySecond;
                    oAlert.FrequencyTimes = listAlertPrice[i].FrequencyTimes;
                    oAlert.Memo = listAlertPrice[i].Memo;

                    string sType = string.Empty;
                    // A BuySell of 1 labels the buy price and 2 the sell price; any other value
                    // leaves the label empty, so the condition text starts directly with the
                    // comparison sign.
                    if (listAlertPrice[i].BuySell == 1)
                    {
                        sType = "买入价";
                    }
                    else if (listAlertPrice[i].BuySell == 2)
                    {
                        sType = "卖出价";
                    }

                    // The raw settings are copied next to the text, so both the numbers and their
                    // readable form are kept on the row.
                    oAlert.BuySell = listAlertPrice[i].BuySell;
                    oAlert.Condition1 = listAlertPrice[i].Condition1;
                    oAlert.Value1 = listAlertPrice[i].Value1;
                    oAlert.Condition2 = listAlertPrice[i].Condition2;
                    oAlert.Value2 = listAlertPrice[i].Value2;

                    // A Condition1 of 1 adds a ≥ Value1 clause and a Condition2 of 1 adds a ≤
                    // Value2 clause. For example, BuySell 1, Value1 10.5 and Value2 9 with both on
                    // give 买入价≥10.5、买入价≤9. With neither on, AlertConditions stays null.
                    if (listAlertPrice[i].Condition1 == 1)
                    {
                        oAlert.AlertConditions = sType + "≥" + listAlertPrice[i].Value1;
                    }

                    if (listAlertPrice[i].Condition2 == 1)
                    {
                        // The 、 separator is added only when the ≥ clause has already written
                        // text, so a lone ≤ clause has no leading separator.
                        if (!string.IsNullOrEmpty(oAlert.AlertConditions))
                        {
                            oAlert.AlertConditions += "、";
                        }

                        oAlert.AlertConditions += sType + "≤" + listAlertPrice[i].Value2;
                    }

                    // Prompt ways are joined the same way: pop-up alone gives 信息, sound alone
                    // gives 声音, and both give 信息、声音. With neither flag set, AlertWay stays null.
                    if (listAlertPrice[i].AlertPop == 1)
                    {
                        oAlert.AlertWay = "信息";
                    }

                    if (listAlertPrice[i].AlertSound == 1)
                    {
                        if (string.IsNullOrEmpty(oAlert.AlertWay))
                        {
                            oAlert.AlertWay = "声音";
                        }
                        else
                        {
                            oAlert.AlertWay += "、声音";
                        }
                    }

                    // The active window shows only the time of day, as start--end, for example
                    // 09:00:00--15:00:00; the date parts of StartTime and EndTime are dropped.
                    oAlert.EffectiveTime = listAlertPrice[i].StartTime.ToString("HH:mm:ss") + "--" + listAlertPrice[i].EndTime.ToString("HH:mm:ss");

                    // Every row starts as running with no last alert time; no actual alert state
                    // is read here.
                    oAlert.Status = "运行中";
                    oAlert.LastTime = null;

                    listAlert.Add(oAlert);
                }
            }


            if (listAlertAccount != null && listAlertAccount.Count > 0)
            {
                for (int i = 0; i < listAlertAccount.Count; i++)
                {
                    oAlert = new AlertResultObjectVO();
                    oAlert.SeqId = listAlertAccount[i].SeqId;
                    oAlert.AlertType = "风险预警";
                    // Account alerts carry no symbol, so the object column shows the Username from
                    // the app config.
                    oAlert.AlertObject = AppInfo.Instance().AppConfig.Username;
                    oAlert.FrequencySecond = listAlertAccount[i].FrequencySecond;
                    oAlert.FrequencyTimes = listAlertAccount[i].FrequencyTimes;
                    oAlert.Memo = listAlertAccount[i].Memo;

                    string sType = string.Empty;
                    // Type picks the measure: 1 is the risk ratio, 2 current equity and 3 profit
                    // and loss. Any other value leaves the label empty.
                    if (listAlertAccount[i].Type == 1)
                    {
                        sType = "风险率";
                    }
                    else if (listAlertAccount[i].Type == 2)
                    {
                        sType = "当前权益";
                    }
                    else if (listAlertAccount[i].Type == 3)
                    {
                        sType = "盈亏";
                    }

                    // BuySell is not set for account rows, so it keeps its default of 0.
                    oAlert.Condition1 = listAlertAccount[i].Condition1;
                    oAlert.Value1 = listAlertAccount[i].Value1;
                    oAlert.Condition2 = listAlertAccount[i].Condition2;
                    oAlert.Value2 = listAlertAccount[i].Value2;
                    // The account Type is also kept as an int in Condition, apart from Condition1
                    // and Condition2.
                    oAlert.Condition = (int)listAlertAccount[i].Type;

                    if (listAlertAccount[i].Condition1 == 1)
                    {
                        // Only the risk ratio (Type 1) gets a % suffix. For example, Type 1 with
                        // Value1 80 gives 风险率≥80%, while Type 2 with Value1 50000 gives
                        // 当前权益≥50000.
                        if (listAlertAccount[i].Type == 1)
                        {
                            oAlert.AlertConditions = sType + "≥" + listAlertAccount[i].Value1 +"%";
                        }
                        else
                        {
                            oAlert.AlertConditions = sType + "≥" + listAlertAccount[i].Value1;
                        }
                    }

                    if (listAlertAccount[i].Condition2 == 1)
                    {
                        // Same separator rule as for price rows: 、 is added only after an existing
                        // ≥ clause.
                        if (!string.IsNullOrEmpty(oAlert.AlertConditions))
                        {
                            oAlert.AlertConditions += "、";
                        }

                        // The ≤ clause follows the same % rule as the ≥ clause, so a Type 1 row
                        // with both on reads like 风险率≥80%、风险率≤20%.
                        if (listAlertAccount[i].Type == 1)
                        {
                            oAlert.AlertConditions += sType + "≤" + listAlertAccount[i].Value2 +"%";
                        }
                        else
                        {
                            oAlert.AlertConditions += sType + "≤" + listAlertAccount[i].Value2;
                        }
                    }

                    // The prompt way text is built exactly as for price rows.
                    if (listAlertAccount[i].AlertPop == 1)
                    {
                        oAlert.AlertWay = "信息";
                    }

                    if (listAlertAccount[i].AlertSound == 1)
                    {
                        if (string.IsNullOrEmpty(oAlert.AlertWay))
                        {
                            oAlert.AlertWay = "声音";
                        }
                        else
                        {
                            oAlert.AlertWay += "、声音";
                        }
                    }

                    oAlert.EffectiveTime = listAlertAccount[i].StartTime.ToString("HH:mm:ss") + "--" + listAlertAccount[i].EndTime.ToString("HH:mm:ss");

                    oAlert.Status = "运行中";
                    oAlert.LastTime = null;

                    listAlert.Add(oAlert);
                }
            }

            // SeqId values are copied from each list as they are; nothing here checks them for
            // uniqueness across the two alert types.
            return listAlert;
        }

    }
}
