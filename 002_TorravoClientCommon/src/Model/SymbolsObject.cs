/*
 * Flattens a list of symbol categories into plain string lists, holding either every item's symbol
 * or each category's main symbol. Both methods return null when no category list is set.
 */
using System.Collections.Generic;

namespace Torravo.Client.Common.Model
{
    public class SymbolsObject
    {
        public List<SymbolCatObject> SymbolCat { get; set; }

        public List<string> ToSymbolList()
        {
            if (SymbolCat == null)
            {
                return null;
            }
            List<string> ret = new List<string>();
            foreach (SymbolCatObject cat in SymbolCat)
            {
                // A category whose Symbols is null throws NullReferenceException here; results
                // keep category order, then item order.
                foreach (SymbolItemObject symbol in cat.Symbols)
                {
                    ret.Add(symbol.Symbol);
                }
            }
            return ret;
        }

        public List<string> ToMainSymbolList()
        {
            if (SymbolCat == null)
            {
                return null;
            }

            List<string> ret = new List<string>();
            foreach (SymbolCatObject cat in SymbolCat)
            {
                ret.Add(cat.MainSymbol);
            }
            return ret;
        }
    }
}
