/*
 * Lets the logged-in user move money into or out of their account. On load, the window asks the
 * ITSService singleton for the user's bank details and keeps the reply that arrives through a
 * callback. The OK button checks the form, then combines login data, those bank details and the
 * entered values into one money voucher. It submits the voucher and closes the window.
 */
namespace Torravo.Client.Trader.Views.Cash
{
    using System.Windows;
    using System.Windows.Controls;
    using Torravo.Client.Common.Model;
    using Torravo.Client.Common.Service;
    using Torravo.Client.Trader.Util;

    public partial class SimulationCashUI : Window
    {
        /// <summary>
        /// Stays null until the bank-info callback runs, and btnOK_Click refuses to submit while it
        /// is null.
        /// </summary>
        private AccountBankInfoResultObject accountBankInfoResult;

        public SimulationCashUI()
        {
            this.accountBankInfoResult = null;
            this.InitializeComponent();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Plain assignment replaces any handler set earlier, and it is set before the request
            // so the reply can reach this window.
            ITSService.Instance().OnAccountBankInfoResult = new ITSService.AccountBankInfoResult(this.AccountBankInfoResult);
            ITSService.Instance().GetAccountBankInfo(AppInfo.Instance().Login.Username);
        }

        private void AccountBankInfoResult(AccountBankInfoResultObject accountBankInfoResult)
        {
            this.accountBankInfoResult = accountBankInfoResult;
        }

        private void CloseButton_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            this.Close();
        }

        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            double num;
            string text;
            MoneyVoucherObject.MoneyInOut moneyInOut = MoneyVoucherObject.MoneyInOut.CashIn;
            // The checks run in order, and the first failing one shows a message and returns
            // without sending anything.
            if (this.cbInOut.SelectedIndex == -1)
            {
                MessageBox.Show("请选择出入金操作方式");
            }
            else if (string.IsNullOrEmpty(this.txtAmount.Text))
            {
                MessageBox.Show("请输入金额");
            }
            else if (!double.TryParse(this.txtAmount.Text, out num) || num <= 0f)
            {
                MessageBox.Show("请输入正确的金额");
            }
            else if (num > 10000000f)
            {
                MessageBox.Show("每次金额不得超过1千万");
            }
            else if (string.IsNullOrEmpty(this.txtCashPasswd.Password))
            {
                MessageBox.Show("请输入资金密码");
            }
            else if (this.accountBankInfoResult == null)
            {
                MessageBox.Show("未获取到银行信息，请稍后重试");
            }
            else
            {
                text = this.txtCashPasswd.Password;
                // Index 0 means cash in and any other selected index means cash out, so the
                // default set earlier is always overwritten.
                if (this.cbInOut.SelectedIndex == 0)
                {
                    moneyInOut = MoneyVoucherObject.MoneyInOut.CashIn;
                }
                else
                {
                    moneyInOut = MoneyVoucherObject.MoneyInOut.CashOut;
                }
                MoneyVoucherObject moneyVoucherObject = new MoneyVoucherObject();
                moneyVoucherObject.AccountId = AppInfo.Instance().Login.Username;
                // The login password goes here, separate from the cash password taken from the
                // form.
                moneyVoucherObject.AccountPassword = AppInfo.Instance().Login.Password;
                moneyVoucherObject.BankAccount = this.accountBankInfoResult.BankAccount;
                moneyVoucherObject.BankId = this.accountBankInfoResult.BankId;
                moneyVoucherObject.CashAmount = num;
                moneyVoucherObject.CashPassword = text;
                moneyVoucherObject.InOut = moneyInOut;
                moneyVoucherObject.BankCode = this.accountBankInfoResult.BankCode;
                moneyVoucherObject.CounterParty = AppInfo.Instance().CounterParty;
                moneyVoucherObject.MerchantId = this.accountBankInfoResult.MerchantId;
                moneyVoucherObject.SessionKey = AppInfo.Instance().LoginResult.SessionKey;
                ITSService.Instance().PlaceMoneyVoucher(moneyVoucherObject);
                // The window closes right after submission, without waiting for or showing any
                // result of the voucher.
                this.Close();
            }
        }
    }
}
