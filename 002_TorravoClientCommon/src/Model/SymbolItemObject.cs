/*
 * Holds one symbol's code, name, contract size, order quantity limit and margin value as plain
 * settable properties.
 */
namespace Torravo.Client.Common.Model
{
    public class SymbolItemObject
    {
        public string Symbol { get; set; }
        public string Name { get; set; }
        public int ContractSize { get; set; }
        public int OrderQtyLimit { get; set; }
        public float MarginValue { get; set; }
    }
}
