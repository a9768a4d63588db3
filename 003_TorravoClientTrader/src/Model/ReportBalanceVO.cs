namespace Torravo.Client.Trader.Model
{
    /// <summary>
    /// 资金账户VO
    /// </summary>
    public class ReportBalanceVO
    {
        /// <summary>
        /// Row for an account-balance report; the class computes nothing itself.
        /// </summary>
        public ReportBalanceVO() 
        { 
        }
        public object Seq { get; set; }
        /// <summary>
        /// Date is kept as text in whatever format the source supplies; nothing here parses it.
        /// </summary>
        public string Date { get; set; }
        /// <summary>
        /// 昨日结存
        /// </summary>
        public object LastBalance { get; set; }
        /// <summary>
        /// 入金
        /// </summary>
        public object Deposit { get; set; }
        /// <summary>
        /// 出金
        /// </summary>
        public object Withdraw { get; set; }
        /// <summary>
        /// 平仓盈亏(原实现盈亏)
        /// </summary>
        public object PL { get; set; }
        /// <summary>
        /// 浮动盈亏(浮动弦定)
        /// </summary>
        public object FloatPL { get; set; }
        /// <summary>
        /// 手续费支出
        /// </summary>
        public object ChargeSum { get; set; }
        //交易手续费
        public object ExchangeFee { get; set; }
        /// <summary>
        /// 交易费
        /// </summary>
        public object Charge { get; set; }
        /// <summary>
        /// 利息
        /// </summary>
        public object Interest { get; set; }
        /// <summary>
        /// 当前结存
        /// </summary>
        public object CurrentBalance { get; set; }
        /// <summary>
        /// 保证金使用
        /// </summary>
        public object MarginUsed { get; set; }
    }
}
