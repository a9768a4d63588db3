/*
 * Groups a main symbol with its list of symbol items.
 */
using System.Collections.Generic;

namespace Torravo.Client.Common.Model
{
    public class SymbolCatObject
    {
        public string MainSymbol { get; set; }
        public List<SymbolItemObject> Symbols { get; set; }
    }
}
