/*
 * Lets the user create or edit one alert in a window, either a price alert on a symbol and side or
 * an account risk alert on one of three measures, and saves it into the alert lists of AppInfo's
 * AppConfig. The parameterless constructor opens a blank alert with SeqId 0 and a full-day time
 * range. The other constructor fills the controls from a stored AlertResultObjectVO and keeps its
 * SeqId. Ok_Click checks the form and refuses duplicates, then removes the entry with that SeqId,
 * adds the new one under a fresh id from NextSeqId and hands the whole list to AlertManage.
 * CheckBox_Click and the three Click helpers keep the risk type boxes and their limit boxes in
 * step.
 */
using System.Linq;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media.Animation;
using System.Windows.Resources;
using Torravo.Client.Common.Model;
using Torravo.Client.Common.Util;
using Torravo.Client.Trader.Model;
using Torravo.Client.Trader.Util;
using Torravo.Client.Trader.Views.HomeWindow;


namespace Torravo.Client.Trader.Views.Home
{
    public partial class WarningSetUp : Window
    {
        #region Attributes

        /// <summary>
        /// 预警类型
        /// </summary>
        private List<string> _Categories = new List<string> { "行情预警", "风险预警" };
        /// <summary>
        /// Seconds fills cb_FrequencyTimes and _Times fills cb_FrequencySecond. Initialize
        /// preselects "3" and "10", and Ok_Click turns these strings into integers with
        /// Convert.ToInt32.
        /// </summary>
        private List<string> Seconds = new List<string> { "1", "3" };
        private List<string> _Times = new List<string> { "10" };

        /// <summary>
        /// Id of the alert being edited, or 0 for a new window. Ok_Click uses it to leave that
        /// alert out of the duplicate checks and to remove its old entry. The saved alert itself
        /// gets a new id from NextSeqId, which is never below 1.
        /// </summary>
        private int SeqId = 0;
        #endregion
        #region Constructors
        /// <summary>
        /// 行情预警构造函数
        /// </summary>
        public WarningSetUp()
        {
            // InitializeComponent creates the named controls, so it has to run before Initialize
            // and the time settings touch them.
            InitializeComponent();
            Initialize();
            // A new alert watches the whole day until changed.
            tStartTime.Time = "00:00:00";
            tEndTime.Time = "23:59:59";
        }

        /// <summary>
        /// Opens the window on a stored alert for editing. The record's EffectiveTime must hold two
        /// non-empty parts joined by '-'.
        /// </summary>
        public WarningSetUp(AlertResultObjectVO resultObejct)
        {
            InitializeComponent();
            Initialize();
            // Runs after Initialize, so the stored values overwrite the defaults. Values the
            // record does not restore keep those defaults.
            AlertNumberSetting(resultObejct);
           
        }

        private void Initialize()
        {
            this.WarningCategories.ItemsSource = _Categories;
            WarningCategories.SelectedIndex = 0;
            // The product list is the symbol list from PriceList at the moment the window opens,
            // and index 0 preselects its first symbol.
            List<string> SY = PriceList.Instance().GetSymbolList();
            this.cb_ProductList.ItemsSource = SY; 
            cb_FrequencySecond.ItemsSource = _Times;
            cb_FrequencyTimes.ItemsSource = Seconds;
            cb_ProductList.SelectedIndex = 0;
            cb_FrequencySecond.SelectedIndex = 0;
            cb_FrequencyTimes.SelectedIndex = 1;
        }



        private void AlertNumberSetting(AlertResultObjectVO a)
        {
            SeqId = a.SeqId;
            string[] timeParts;
            // Example: "09:00:00-15:30:00" gives "09:00:00" and "15:30:00". RemoveEmptyEntries
            // drops empty pieces, and a value with fewer than two pieces makes the indexing below
            // throw.
            timeParts = a.EffectiveTime.Split(new char[] { '-' }, StringSplitOptions.RemoveEmptyEntries);
            tStartTime.Time = timeParts[0];
            tEndTime.Time = timeParts[1];
            // The stored AlertType decides which panel's controls are filled. Any other value
            // leaves both panels at their defaults but still restores the times, the alert way and
            // the memo.
            if (a.AlertType == "行情预警")
            {
                WarningCategories.Text = "行情预警";
                cb_ProductList.Text = a.AlertObject;
                // Side 1 selects the buy price and every other value selects the sell price.
                // Ok_Click writes 1 for buy and 2 for sell, so a saved alert comes back on the
                // same side.
                if (a.BuySell == 1)
                {
                    this.rBuyPrice.IsChecked = true;
                }
                else
                {
                    this.rSellPrice.IsChecked = true;
                    
                }
                // A flag of 1 ticks that limit and shows its stored value. A 0 leaves the box
                // unticked and its number at whatever the control already held.
                if (a.Condition1 == 1)
                {
                    cbGreaterEqual.IsChecked = true;
                    GreaterValue.Number = a.Value1.ToString();
                }
                if (a.Condition2 == 1)
                {
                    cbLossEqual.IsChecked = true;
                    LossValue.Number = a.Value2.ToString();
                }
            }
            else if (a.AlertType == "风险预警")
            {
                WarningCategories.Text = "风险预警";
                // Condition names the ticked risk type: 1 for cb_Risk, 2 for cb_CurrentInterest
                // and 3 for cb_Profit, the same numbers AccountConfig assigns as TypeNum. Setting
                // IsChecked in code raises no Click, so CheckBox_Click and its enabling of limit
                // boxes do not run while loading.
                if (a.Condition == 1)
                {
                    cb_Risk.IsChecked = true;
                    // Condition1 1 means the upper limit, taken from Value1. Condition2 1 means
                    // the lower limit, taken from Value2. Either or both are restored.
                    if (a.Condition1 == 1)
                    {
                        cb_RiskBig.IsChecked = true;
                        _RiskBigValue.Number = a.Value1.ToString();
                    }
                    if (a.Condition2 == 1)
                    {
                        cb_RiskSmall.IsChecked = true;
                        _RiskSmallValue.Number = a.Value2.ToString();
                    }
                }
                else if (a.Condition == 2)
                {
                    cb_CurrentInterest.IsChecked = true;
                    if (a.Condition1 == 1)
                    {
                        cb_CurrentInterestBig.IsChecked = true;
                        _CurrentInterestBigValue.Number = a.Value1.ToString();
                    }
                    if (a.Condition2 == 1)
                    {
                        cb_CurrentInterestSmall.IsChecked = true;
                        _CurrentInterestSmallValue.Number = a.Value2.ToString();
                    }
                }
                else if (a.Condition == 3)
                {
                    cb_Profit.IsChecked = true;
                    if (a.Condition1 == 1)
                    {
                        cb_ProfitBig.IsChecked = true;
                        _ProfitBigValue.Number = a.Value1.ToString();
                    }
                    if (a.Condition2 == 1)
                    {
                        cb_ProfitSmall.IsChecked = true;
                        _ProfitSmallValue.Number = a.Value2.ToString();
                    }
                }
            }

            // An empty AlertWay leaves the way boxes as they are and both frequencies at their
            // Initialize defaults.
            if (!string.IsNullOrEmpty(a.AlertWay))
            {
                // AlertWay is "信息", "声音" or "信息、声音", as AlertResultObjectVO writes it.
                cb_IsPop.IsChecked = a.AlertWay.Contains("信息");
                cb_IsSound.IsChecked = a.AlertWay.Contains("声音");
                cb_FrequencySecond.Text = a.FrequencySecond.ToString();
                cb_FrequencyTimes.Text = a.FrequencyTimes.ToString();
            }
            // The memo is only shown in a label here, and Ok_Click copies the label's content back
            // into the saved alert.
            labMemo.Content = a.Memo;
        }


        #endregion
        #region EventHandlers
        private void WindowPanel_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // DragMove throws unless the left button is down, so it is only called while that
            // button is pressed.
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                DragMove();
            }
        }

        private void TitlePanel_CloseButton_Clicked(object sender, MouseButtonEventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// 确认按钮
        /// </summary>
        private void Ok_Click(object sender, RoutedEventArgs e)
        {
            // At least one of cb_IsPop and cb_IsSound must be ticked before either kind of alert
            // is built.
            if (cb_IsPop.IsChecked == false && cb_IsSound.IsChecked == false)
            {
                MessageBox.Show("请选择触发方式！");
                return;
            }
            // The combo text picks the branch, not the panel visibility. Any text other than the
            // first category is saved as an account alert.
            if (WarningCategories.Text == "行情预警")
            {
                if (cbGreaterEqual.IsChecked == false && cbLossEqual.IsChecked == false)
                {
                    MessageBox.Show("请选择触发条件！");
                    return;
                }
                AlertPriceConfigObject priceConfig = new AlertPriceConfigObject();
                // The new id is one above every id in use, so it never repeats one.
                priceConfig.SeqId = NextSeqId();

                // A time-only string such as "09:30:00" parses to today's date at that time.
                priceConfig.StartTime = Convert.ToDateTime(tStartTime.Time);
                priceConfig.EndTime = Convert.ToDateTime(tEndTime.Time);
                priceConfig.Symbol = cb_ProductList.Text;
                priceConfig.BuySell = (rSellPrice.IsChecked == true) ? 2 : 1;
                // Convert.ToSingle takes decimals and gives 0 for a null string.
                priceConfig.Value1 = Convert.ToSingle(GreaterValue.Number);
                priceConfig.Condition1 = (cbGreaterEqual.IsChecked == true) ? 1 : 0;

                priceConfig.Value2 = Convert.ToSingle(LossValue.Number);
                priceConfig.Condition2 = (cbLossEqual.IsChecked == true) ? 1 : 0;

                priceConfig.AlertPop = (cb_IsPop.IsChecked == true) ? 1 : 0;
                priceConfig.AlertSound = (cb_IsSound.IsChecked == true) ? 1 : 0;
                priceConfig.FrequencySecond = Convert.ToInt32(cb_FrequencySecond.Text);
                priceConfig.FrequencyTimes = Convert.ToInt32(cb_FrequencyTimes.Text);
                priceConfig.Memo = labMemo.Content.ToString();
                // An alert on the same symbol and side refuses the save; the alert being edited
                // does not count as its own duplicate.
                var item = AppInfo.Instance().AppConfig.PriceAlert.Find(a => a.Symbol == priceConfig.Symbol && a.BuySell == priceConfig.BuySell && a.SeqId != SeqId);
                if (item != null)
                {
                    MessageBox.Show("创建失败：已存在相同产品且相同买卖方向的产品预警，不能重复创建");
                    return;
                }
                // The old entry goes only once the checks have passed. List.Remove with an item
                // that is not in the list returns false, so a new alert (SeqId 0) passes through.
                AlertManage.Instance().RemovePriceConfig(SeqId);
                var oldItem = AppInfo.Instance().AppConfig.PriceAlert.Find(p => p.SeqId == SeqId);
                AppInfo.Instance().AppConfig.PriceAlert.Remove(oldItem);
                AppInfo.Instance().AppConfig.PriceAlert.Add(priceConfig);
                // AlertManage receives the whole price list, not just the new entry.
                AlertManage.Instance().SetPriceConfig(AppInfo.Instance().AppConfig.PriceAlert);


            }
            else
            {  
                #region
                
                List<AlertAccountConfigObject> addAccount = new List<AlertAccountConfigObject>();
                AlertAccountConfigObject accountConfig = null;
                // Holds one Warning per ticked type box, in the order 1, 2, 3. With none ticked
                // the list is empty, the loop is skipped and the count check below stops the save.
                List<Warning> vos = AccountConfig();
                for (int i = 0; i < vos.Count; i++)
                {
                    accountConfig = new AlertAccountConfigObject();
                    // The account list is only extended after the loop, so the items built in one
                    // pass count up from the next free id.
                    accountConfig.SeqId = NextSeqId() + i;
                    accountConfig.StartTime = Convert.ToDateTime(tStartTime.Time);
                    accountConfig.EndTime = Convert.ToDateTime(tEndTime.Time);
                    accountConfig.Type = vos[i].TypeNum;
                    accountConfig.Value1 = Convert.ToSingle(vos[i].MaxValue);
                    accountConfig.Condition1 = vos[i].MaxCheck;
                    accountConfig.Value2 = Convert.ToSingle(vos[i].MinValue);
                    accountConfig.Condition2 = vos[i].MinCheck;


                    // Condition1 and Condition2 are the MaxCheck and MinCheck flags. A type with
                    // neither limit ticked stops the save before any list has changed.
                    if (accountConfig.Condition1 == 0 && accountConfig.Condition2 == 0)
                    {
                        MessageBox.Show("请选择预警条件！");
                        return;
                    }
                    accountConfig.AlertPop = (cb_IsPop.IsChecked == true) ? 1 : 0;
                    accountConfig.AlertSound = (cb_IsSound.IsChecked == true) ? 1 : 0;
                    // Every item in one save shares the same way and frequency settings, taken
                    // from the common controls.
                    accountConfig.FrequencySecond = Convert.ToInt32(cb_FrequencySecond.Text);
                    accountConfig.FrequencyTimes = Convert.ToInt32(cb_FrequencyTimes.Text);
                    accountConfig.Memo = labMemo.Content.ToString();
                    // Only one risk alert is allowed per Type (1 risk ratio, 2 equity, 3 profit);
                    // the alert being edited does not count.
                    var ai = AppInfo.Instance().AppConfig.AccountAlert.Find(item => item.Type == accountConfig.Type && item.SeqId != SeqId);
                    if (ai != null)
                    {
                        MessageBox.Show("创建失败：已存在相同类型的风险预警，不能重复创建");
                        return;
                    }
                    addAccount.Add(accountConfig);
                }
                // With no type ticked there is nothing to save, and the alert being edited stays.
                if (addAccount.Count == 0)
                {
                    MessageBox.Show("请选择预警类型！");
                    return;
                }
                // New account alerts are added together only after every item passes its checks,
                // so a refusal never leaves part of a save behind; the old entry goes with them.
                AlertManage.Instance().RemoveAccountConfig(SeqId);
                var accountItem = AppInfo.Instance().AppConfig.AccountAlert.Find(item => item.SeqId == SeqId);
                AppInfo.Instance().AppConfig.AccountAlert.Remove(accountItem);
                AppInfo.Instance().AppConfig.AccountAlert.AddRange(addAccount);
                
                // As with prices, AlertManage receives the whole account list rather than only the
                // added items.
                AlertManage.Instance().SetAccountConfig(AppInfo.Instance().AppConfig.AccountAlert);
                #endregion
            }

            // Reached only after a save. Every refusal above returns first and leaves the window
            // open for correction.
            this.Close();
        }

        /// <summary>
        /// One above the highest alert id in use, price or account.
        /// </summary>
        private static int NextSeqId()
        {
            // Example: price ids 2 and 5 and account id 7 give 8. With both lists empty,
            // DefaultIfEmpty(0) makes the result 1. Ids are drawn from one range shared by both
            // lists.
            AppConfigObject config = AppInfo.Instance().AppConfig;
            return Math.Max(config.PriceAlert.Select(p => p.SeqId).DefaultIfEmpty(0).Max(),
                            config.AccountAlert.Select(p => p.SeqId).DefaultIfEmpty(0).Max()) + 1;
        }

        /// <summary>
        /// 取消按钮
        /// </summary>
        private void Cancel_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// 预警类型选项
        /// </summary>
        private void WarningCategories_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The first category shows WarningPanel and the second shows RiskWarningPanel. Any
            // other value leaves both panels as they are.
            switch (WarningCategories.SelectedValue.ToString())
            {
                case "行情预警":
                    RiskWarningPanel.Visibility = Visibility.Collapsed;
                    WarningPanel.Visibility = Visibility.Visible;
                    break;
                case "风险预警":
                    WarningPanel.Visibility = Visibility.Collapsed;
                    RiskWarningPanel.Visibility = Visibility.Visible;
                    break;
                default:
                    break;
            }
        }
        /// <summary>
        ///  预警风险控制参数
        /// </summary>
        private List<Warning> AccountConfig()
        {
            // An unticked type adds nothing. Each ticked type adds a Warning whose TypeNum
            // Ok_Click stores as Type and whose flags become Condition1 and Condition2.
            List<Warning> vos = new List<Warning>();
            Warning vo = null;
            if (cb_Risk.IsChecked == true)
            {
                vo = new Warning();
                vo.TypeNum = 1;
                vo.MaxCheck = (bool)cb_RiskBig.IsChecked ? 1 : 0;
                // An unticked limit is stored as "0" so that Convert.ToSingle in Ok_Click always
                // receives a number.
                vo.MaxValue = (vo.MaxCheck == 1) ? _RiskBigValue.Number : "0";
                vo.MinCheck = (bool)cb_RiskSmall.IsChecked ? 1 : 0;
                vo.MinValue = (vo.MinCheck == 1) ? _RiskSmallValue.Number : "0";
                vos.Add(vo);
            }
            if (cb_CurrentInterest.IsChecked == true)
            {
                vo = new Warning();
                vo.TypeNum = 2;
                vo.MaxCheck = (bool)cb_CurrentInterestBig.IsChecked ? 1 : 0;
                vo.MaxValue = (vo.MaxCheck == 1) ? _CurrentInterestBigValue.Number : "0";
                vo.MinCheck = (bool)cb_CurrentInterestSmall.IsChecked ? 1 : 0;
                vo.MinValue = (vo.MinCheck == 1) ? _CurrentInterestSmallValue.Number : "0";
                vos.Add(vo);
            }
            if (cb_Profit.IsChecked == true)
            {
                vo = new Warning();
                vo.TypeNum = 3;
                vo.MaxCheck = (bool)cb_ProfitBig.IsChecked ? 1 : 0;
                vo.MaxValue = (vo.MaxCheck == 1) ? _ProfitBigValue.Number : "0";
                vo.MinCheck = (bool)cb_ProfitSmall.IsChecked ? 1 : 0;
                vo.MinValue = (vo.MinCheck == 1) ? _ProfitSmallValue.Number : "0";
                vos.Add(vo);
            }
            return vos;
        }

        private void CheckBox_Click(object sender, RoutedEventArgs e)
        {
            // Ticking one type box clears the other two, so a click that ticks a box leaves just
            // that type ticked.
            CheckBox[] WarrCheckBox = new CheckBox[] { cb_Risk, cb_CurrentInterest, cb_Profit };
            CheckBox c = sender as CheckBox;
            foreach (var item in WarrCheckBox)
            {
                if (item != c)
                {
                    item.IsChecked = !c.IsChecked;
                }
            }
            // Each ticked type runs its helper, which enables that type's limit boxes and disables
            // and clears the limit boxes of the other two types.
            if (cb_Risk.IsChecked == true)
            {
                ClickRisk();
            }
            if (cb_CurrentInterest.IsChecked == true)
            {
                ClickInterest();
            }
            if (cb_Profit.IsChecked == true)
            {
                ClickProfit();
            }
        }

        /// <summary>
        /// Enables both risk limit boxes and keeps any ticks already on them.
        /// </summary>
        private void ClickRisk()
        {
            cb_RiskBig.IsEnabled = true;
            cb_RiskSmall.IsEnabled = true;
            cb_CurrentInterestBig.IsEnabled = false;
            cb_CurrentInterestBig.IsChecked = false;
            cb_CurrentInterestSmall.IsEnabled = false;
            cb_CurrentInterestSmall.IsChecked = false;
            cb_ProfitBig.IsEnabled = false;
            cb_ProfitBig.IsChecked = false;
            cb_ProfitSmall.IsEnabled = false;
            cb_ProfitSmall.IsChecked = false;

        }
        /// <summary>
        /// Enables both equity limit boxes and keeps any ticks already on them.
        /// </summary>
        private void ClickInterest()
        {
            cb_CurrentInterestBig.IsEnabled = true;
            cb_CurrentInterestSmall.IsEnabled = true;
            cb_RiskBig.IsEnabled = false;
            cb_RiskBig.IsChecked = false ;
            cb_RiskSmall.IsEnabled = false ;
            cb_RiskSmall.IsChecked = false;
            cb_ProfitBig.IsEnabled = false ;
            cb_ProfitBig.IsChecked = false ;
            cb_ProfitSmall.IsEnabled = false ;
            cb_ProfitSmall.IsChecked = false;

        }
        /// <summary>
        /// Unlike the other two helpers, this one also clears its own limit boxes, so both profit
        /// limits start unticked after each call and must be ticked again.
        /// </summary>
        private void ClickProfit()
        {
            cb_RiskBig.IsEnabled = false;
            cb_RiskSmall.IsEnabled = false;
            cb_CurrentInterestBig.IsEnabled = false;
            cb_CurrentInterestBig.IsChecked = false;
            cb_CurrentInterestSmall.IsEnabled = false;
            cb_CurrentInterestSmall.IsChecked = false;
            cb_ProfitBig.IsEnabled = true;
            cb_ProfitBig.IsChecked = false;
            cb_ProfitSmall.IsEnabled = true;
            cb_ProfitSmall.IsChecked = false;

        }

    }
    #endregion
}
