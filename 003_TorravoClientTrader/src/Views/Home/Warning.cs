namespace Torravo.Client.Trader.Views.HomeWindow
{
    /// <summary>
    /// One risk limit of WarningSetUp: the figure (TypeNum 1 risk ratio, 2 equity, 3 floating P&amp;L)
    /// and its upper and lower limit, each with its check (1 on).
    /// </summary>
    public class Warning
    {
        public int TypeNum { get; set; }
        public int MaxCheck { get; set; }
        public string MaxValue { get; set; }
        public int MinCheck { get; set; }
        public string MinValue { get; set; }
    }
}
