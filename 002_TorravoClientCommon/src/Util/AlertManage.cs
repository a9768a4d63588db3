/*
 * Checks incoming price quotes and account capital figures against alert rules, and raises
 * OnAlertResult when a rule's threshold is met. A single shared instance holds two rule lists that
 * callers install with SetPriceConfig and SetAccountConfig. Until a non-empty list is set,
 * AddPrice and AddAccountCaptial return at once. Each Add call walks its list, skips rules outside
 * their daily time window, picks the live value the rule watches, and tests it against two
 * thresholds. Matches go through AlertPriceResult or AlertAccountResult, which wrap them in an
 * AlertResultObject and invoke the delegate synchronously on the calling thread.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Remoting;
using log4net;

using Torravo.Client.Common;

namespace Torravo.Client.Common.Util
{
    using Torravo.Client.Common.Model;

    public class AlertManage
    {
        private static readonly ILog objLogger = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
        /// <summary>
        /// Created once when the class is first used, and the private constructor leaves Instance
        /// as the only way to reach it.
        /// </summary>
        private static AlertManage objInstance = new AlertManage();

        /// <summary>
        /// Held by reference: the Set methods store the caller's own list, and the Remove methods
        /// change that same list.
        /// </summary>
        private List<AlertPriceConfigObject> lstPriceConfigObject;
        private List<AlertAccountConfigObject> lstAccountConfigObject;

        public delegate void AlertResult(AlertResultObject oAlartResult);
        /// <summary>
        /// A plain public delegate field, so assigning to it replaces earlier handlers; with no
        /// handler, the alert helpers build no result at all.
        /// </summary>
        public AlertResult OnAlertResult;

        private AlertManage()
        {

        }

        public static AlertManage Instance()
        {
            return objInstance;
        }

        /// <summary>
        /// Fills only the price side of the result and stamps it with local time. The account side
        /// stays null, so a handler can tell the two kinds apart by that as well as by Type.
        /// </summary>
        private void AlertPriceResult(AlertPriceConfigObject oAlertPriceConfigObject, float fValue)
        {
            if (OnAlertResult != null)
            {
                AlertResultObject oAlertResultObject = new AlertResultObject();
                oAlertResultObject.AccountConfig = null;
                oAlertResultObject.PriceConfig = oAlertPriceConfigObject;
                oAlertResultObject.Type = global::Torravo.Client.Common.Model.AlertResultObject.AlertType.Price;
                oAlertResultObject.UpdateTime = DateTime.Now;
                oAlertResultObject.Value = fValue;
                OnAlertResult(oAlertResultObject);
            }
        }

        private void AlertAccountResult(AlertAccountConfigObject oAlertAccountConfigObject, double dValue)
        {
            if (OnAlertResult != null)
            {
                AlertResultObject oAlertResultObject = new AlertResultObject();
                oAlertResultObject.AccountConfig = oAlertAccountConfigObject;
                oAlertResultObject.PriceConfig = null;
                oAlertResultObject.Type = global::Torravo.Client.Common.Model.AlertResultObject.AlertType.Account;
                oAlertResultObject.UpdateTime = DateTime.Now;
                // Value receives a float here, so the double figure is narrowed and can lose
                // precision beyond about seven significant digits.
                oAlertResultObject.Value = (float)dValue;
                OnAlertResult(oAlertResultObject);
            }
        }

        public void AddPrice(SubPriceResultObject oSubPriceResult)
        {
            if (lstPriceConfigObject == null ||
                lstPriceConfigObject.Count == 0 ||
                oSubPriceResult == null)
            {
                return;
            }

            DateTime dtNow;
            DateTime dtStart;
            DateTime dtEnd;

            float fEndValue;
            float fValue;
            float fCurrPriceVlaue;

            foreach (AlertPriceConfigObject oAlertPrice in lstPriceConfigObject)
            {
                //確認在設定值的時間內
                dtNow = DateTime.Now;
                // The rule's start and end keep only their time of day and are placed on today's
                // date. The window includes both ends and does not wrap past midnight, so a start
                // later than the end matches at no time.
                dtStart = new DateTime(dtNow.Year, dtNow.Month, dtNow.Day, oAlertPrice.StartTime.Hour, oAlertPrice.StartTime.Minute, oAlertPrice.StartTime.Second);
                dtEnd = new DateTime(dtNow.Year, dtNow.Month, dtNow.Day, oAlertPrice.EndTime.Hour, oAlertPrice.EndTime.Minute, oAlertPrice.EndTime.Second);
                if (dtNow.CompareTo(dtStart) < 0 ||
                    dtNow.CompareTo(dtEnd) > 0)
                {
                    continue;
                }

                // The symbol match is an exact, case-sensitive string comparison with the quote's
                // StockSymbol.
                if (oAlertPrice.Symbol != oSubPriceResult.StockSymbol)
                {
                    continue;
                }

                fEndValue = 0f;
                fValue = 0f;
                fCurrPriceVlaue = 0f;

                // BUY rules watch the quote's Buy price, and every other BuySell value watches
                // Sell. Value1 and Value2 are read the same way in both branches.
                if (oAlertPrice.BuySell == (int)Torravo.Client.Common.Model.AlertPriceConfigObject.eBuySell.BUY)
                {
                    fEndValue = oAlertPrice.Value1;
                    fValue = oAlertPrice.Value2;
                    fCurrPriceVlaue = oSubPriceResult.Buy;
                }
                else
                {
                    fEndValue = oAlertPrice.Value1;
                    fValue = oAlertPrice.Value2;
                    fCurrPriceVlaue = oSubPriceResult.Sell;
                }

                // The two checks run independently, so one quote can fire the same rule twice.
                // Example: with Value1 100, Value2 90 and BUY, a Buy of 105 fires Condition1 only
                // and a Buy of 85 fires Condition2 only; with Value1 80 and Value2 90, a Buy of 85
                // fires both.
                if (oAlertPrice.Condition1 == (int)Torravo.Client.Common.Model.AlertPriceConfigObject.eCondition.On)
                {
                    if (fCurrPriceVlaue >= fEndValue)
                    {
                        AlertPriceResult(oAlertPrice, fCurrPriceVlaue);
                    }
                }

                if (oAlertPrice.Condition2 == (int)Torravo.Client.Common.Model.AlertPriceConfigObject.eCondition.On)
                {
                    if (fCurrPriceVlaue <= fValue)
                    {
                        AlertPriceResult(oAlertPrice, fCurrPriceVlaue);
                    }
                }
            }
        }



        public void AddAccountCaptial(AccountCaptialResultObject oAccountCaptialResult)
        {
            if (lstAccountConfigObject == null ||
                lstAccountConfigObject.Count == 0 ||
                oAccountCaptialResult == null)
            {
                return;
            }

            DateTime dtNow;
            DateTime dtStart;
            DateTime dtEnd;

            double dEndValue;
            double dValue;
            double dCurrValu;

            // Uses the same window test as AddPrice but has no symbol check, so every rule in
            // range is tested against the one capital snapshot.
            foreach (AlertAccountConfigObject oAlertAccount in lstAccountConfigObject)
            {
                //確認在設定值的時間內
                dtNow = DateTime.Now;
                dtStart = new DateTime(dtNow.Year, dtNow.Month, dtNow.Day, oAlertAccount.StartTime.Hour, oAlertAccount.StartTime.Minute, oAlertAccount.StartTime.Second);
                dtEnd = new DateTime(dtNow.Year, dtNow.Month, dtNow.Day, oAlertAccount.EndTime.Hour, oAlertAccount.EndTime.Minute, oAlertAccount.EndTime.Second);
                if (dtNow.CompareTo(dtStart) < 0 ||
                    dtNow.CompareTo(dtEnd) > 0)
                {
                    continue;
                }

                dEndValue = 0;
                dValue = 0;
                dCurrValu = 0;
                // Type selects which capital figure the rule watches. Value1 is the at-or-above
                // threshold and Value2 the at-or-below threshold, as in AddPrice.
                if (oAlertAccount.Type == (int)Torravo.Client.Common.Model.AlertAccountConfigObject.eType.RiskRatio)
                {
                    dEndValue = oAlertAccount.Value1;
                    dValue = oAlertAccount.Value2;
                    dCurrValu = oAccountCaptialResult.RiskRatio;
                }
                else if (oAlertAccount.Type == (int)Torravo.Client.Common.Model.AlertAccountConfigObject.eType.NetEquity)
                {
                    dEndValue = oAlertAccount.Value1;
                    dValue = oAlertAccount.Value2;
                    dCurrValu = oAccountCaptialResult.NetEquity;
                }
                else if (oAlertAccount.Type == (int)Torravo.Client.Common.Model.AlertAccountConfigObject.eType.TotalPL)
                {
                    dEndValue = oAlertAccount.Value1;
                    dValue = oAlertAccount.Value2;
                    dCurrValu = oAccountCaptialResult.TotalPL;
                }

                // Example: a NetEquity rule with Value1 5000 and Condition1 on fires with 5200,
                // and the figure is reported as 5200f.
                if (oAlertAccount.Condition1 == (int)Torravo.Client.Common.Model.AlertAccountConfigObject.eCondition.On)
                {
                    if (dCurrValu >= dEndValue)
                    {
                        AlertAccountResult(oAlertAccount, dCurrValu);
                    }
                }

                if (oAlertAccount.Condition2 == (int)Torravo.Client.Common.Model.AlertAccountConfigObject.eCondition.On)
                {
                    if (dCurrValu <= dValue)
                    {
                        AlertAccountResult(oAlertAccount, dCurrValu);
                    }
                }
            }
        }

        /// <summary>
        /// Replaces the whole price rule set; passing null or an empty list turns price alerts off,
        /// since AddPrice then returns early.
        /// </summary>
        public void SetPriceConfig(List<AlertPriceConfigObject> lstConfig)
        {
            lstPriceConfigObject = lstConfig;
        }

        /// <summary>
        /// Removes only the first rule with this SeqId, and does nothing for an unknown id or an
        /// unset list.
        /// </summary>
        public void RemovePriceConfig(int seqId)
        {
            if (lstPriceConfigObject == null)
            {
                return;
            }

            for (int i = 0; i < lstPriceConfigObject.Count; i++)
            {
                if (lstPriceConfigObject[i].SeqId == seqId)
                {
                    lstPriceConfigObject.RemoveAt(i);
                    break;
                }
            }
        }

        /// <summary>
        /// Returns the live list, not a copy, so changes the caller makes to it affect the next
        /// AddPrice call.
        /// </summary>
        public List<AlertPriceConfigObject> GetPriceConfigList()
        {
            return lstPriceConfigObject;
        }



        /// <summary>
        /// Replaces the whole account rule set; null or an empty list makes AddAccountCaptial
        /// return early.
        /// </summary>
        public void SetAccountConfig(List<AlertAccountConfigObject> lstConfig)
        {
            lstAccountConfigObject = lstConfig;
        }

        /// <summary>
        /// Removes only the first rule with this SeqId, and does nothing for an unknown id or an
        /// unset list.
        /// </summary>
        public void RemoveAccountConfig(int seqId)
        {
            if (lstAccountConfigObject == null)
            {
                return;
            }

            for (int i = 0; i < lstAccountConfigObject.Count; i++)
            {
                if (lstAccountConfigObject[i].SeqId == seqId)
                {
                    lstAccountConfigObject.RemoveAt(i);
                    break;
                }
            }
        }

        /// <summary>
        /// Returns the live list, so changes the caller makes to it affect the next
        /// AddAccountCaptial call.
        /// </summary>
        public List<AlertAccountConfigObject> GetAccountConfigList()
        {
            return lstAccountConfigObject;
        }
    }
}
