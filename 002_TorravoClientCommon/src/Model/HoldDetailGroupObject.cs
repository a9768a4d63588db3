/*
 * Plain data holder with no behaviour: every property is a settable auto-property, so it carries
 * whatever the code that builds the groups assigns, and CreateTime stays text rather than a parsed
 * date.
 */
namespace Torravo.Client.Common.Model
{
    /// <summary>
    /// 为了按单个委托显示使用，本来底层返回的都是委托，不是成交
    /// 现在很不合理，要求都是单笔成交的
    /// 只好按照委托和价格为单位，将成交进行合并，这样也貌似合理，因为没必要显示所有的委托/成交
    /// </summary>
    public class HoldDetailGroupObject
    {
        public string OrderNumber { get; set; }
        public string TranscationNumber { get; set; }
        public string StockSymbol { get; set; }
        public int SubmitType { get; set; }
        public Common.Model.EBuySell BuySell { get; set; }
        public int HoldQty { get; set; }
        public float Price { get; set; }
        public float CreatePrice { get; set; }
        public string InternalId { get; set; }
        public string CreateTime { get; set; }
    }
}
