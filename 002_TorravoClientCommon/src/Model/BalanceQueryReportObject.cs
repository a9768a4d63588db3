namespace Torravo.Client.Common.Model {

	using System;

	/// <summary>
	/// Summary description for BalanceQueryReportObject
	/// </summary>
	public class BalanceQueryReportObject {

	    /// <summary>
	    /// 會員代碼
	    /// </summary>
	    /// <value>The member code.</value>
	    public string MemberCode { get; set;} 
	    /// <summary>
	    /// 會員姓名
	    /// </summary>
	    /// <value>The name of the member.</value>
	    public string MemberName { get; set;} 
	    /// <summary>
	    /// 帳務日期
	    /// </summary>
	    /// <value>The date.</value>
	    public DateTime Date { get; set;} 
	    /// <summary>
	    /// 會員帳務總餘額
	    /// </summary>
	    /// <value>The balance.</value>
	    public double Balance { get; set;}
	    /// <summary>
	    /// 簽帳狀態。I.初始化，D.簽帳日終結算已完成
	    /// </summary>
	    /// <value>The sign status.</value>
	    public string SignStatus {get; set;}
	    /// <summary>
	    /// 浮動損益
	    /// </summary>
	    /// <value>The p L.</value>
	    public double PL { get; set; }
	    /// <summary>
	    /// 手續費
	    /// </summary>
	    /// <value>The charge.</value>
	    public double Charge { get; set;}
	    /// <summary>
	    /// 會員手續費
	    /// </summary>
	    /// <value>The charge member.</value>
	    public double ChargeMember { get; set; }
	    /// <summary>
	    /// 會員手續計算金額(全商品)
	    /// </summary>
	    /// <value>The charge sum.</value>
	    public double ChargeSum { get; set;}
	    /// <summary>
	    /// 會員利息
	    /// </summary>
	    /// <value>The interest member.</value>
	    public double InterestMember { get; set; } 
	    /// <summary>
	    /// 會員利息計算金額(全商品)
	    /// </summary>
	    /// <value>The interest sum.</value>
	    public double InterestSum { get; set; }
	    /// <summary>
	    /// 帳務(抵用金/提領禁止金)損益
	    /// </summary>
	    /// <value>The float p L.</value>
	    public double FloatPL { get; set; }
	    /// <summary>
	    /// 可使用交易資金
	    /// </summary>
	    /// <value>The margin available.</value>
	    public double MarginAvailable { get; set; }
	    /// <summary>
	    /// 保證金額
	    /// </summary>
	    /// <value>The margin used.</value>
	    public double MarginUsed  { get; set; }
    
	    /// <summary>
	    /// 風險比例
	    /// </summary>
	    /// <value>The risk rate.</value>
	    public double RiskRate  { get; set;}
	    /// <summary>
	    /// 下單日 (未活化時為空)
	    /// </summary>
	    /// <value>The active date.</value>
	    public DateTime? ActiveDate { get; set; }
	    /// <summary>
	    /// 清算下單日
	    /// （此日期用以決定資金使用狀態)
	    /// </summary>
	    /// <value>The create date.</value>
	    public DateTime CreateDate { get; set; }
	    /// <summary>
	    /// 調整帳(assets)
	    /// </summary>
	    /// <value>The adjust.</value>
	    public double Adjust  { get; set;}
	    /// <summary>
	    /// 最近成交部位開倉手續費
	    /// </summary>
	    /// <value>The open position fee.</value>
	    public double OpenPositionFee { get; set; }
	    /// <summary>
	    /// 須補繳給交易會員金額
	    /// </summary>
	    /// <value>The margin available member.</value>
	    public string MarginAvailableMember { get; set;}
	    /// <summary>
	    /// 來自交易會員金額
	    /// </summary>
	    /// <value>The margin used member.</value>
	    public string MarginUsedMember { get; set;}
	    /// <summary>
	    /// 相互沖抵
	    /// </summary>
	    /// <value>The adjust member.</value>
	    public string AdjustMember { get; set; }
	
	}
}
