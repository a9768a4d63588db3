/*
 * Keeps one process-wide table of held positions keyed by symbol, reached through Instance().
 * AddPosition inserts or replaces, RemovePosition and ClearPosition delete, and GetList and
 * GetPosition read, all against the same dictionary, so every caller sees the same state.
 */
using System;
using System.Collections.Generic;
using Torravo.Client.Common.Model;
using log4net;
using System.Reflection;

namespace Torravo.Client.Common.Util
{
    public class HoldPosition
    {
        private static ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        private static HoldPosition instance = new HoldPosition();

        private Dictionary<String, AccountPositionResultObject> _dictionary;

        private HoldPosition()
        {
            _dictionary = new Dictionary<String, AccountPositionResultObject>();
        }

        public static HoldPosition Instance() { return instance; }

        public Boolean AddPosition(AccountPositionResultObject oPosition)
        {
            if (oPosition == null)
            {
                return false;
            }

            // A null Symbol makes ContainsKey throw ArgumentNullException, so every position
            // passed in must carry a symbol.
            if (_dictionary.ContainsKey(oPosition.Symbol))
            {
                // An existing symbol is overwritten with the newer object but reported as false,
                // so true means only that a new symbol was added.
                _dictionary[oPosition.Symbol] = oPosition;
                return false;
            }
            else
            {
                _dictionary.Add(oPosition.Symbol, oPosition);
                return true;
            }
        }

        public void RemovePosition(AccountPositionResultObject oPosition)
        {
            if (oPosition == null)
            {
                return;
            }

            // Removal goes by symbol alone, so any position object with the same symbol removes
            // the stored one.
            if (_dictionary.ContainsKey(oPosition.Symbol))
            {
                _dictionary.Remove(oPosition.Symbol);
            }
        }

        public void ClearPosition()
        {
            _dictionary.Clear();
        }

        public List<AccountPositionResultObject> GetList()
        {
            // Returns a fresh list, but its items are the stored position objects themselves, so
            // editing one changes what the shared table holds.
            List<AccountPositionResultObject> listData = new List<AccountPositionResultObject>();

            foreach (KeyValuePair<String, AccountPositionResultObject> oPosition in _dictionary)
            {
                listData.Add(oPosition.Value);
            }

            return listData;
        }

        public AccountPositionResultObject GetPosition(String symbol)
        {
            if (symbol == null)
            {
                return null;
            }
            if (_dictionary.ContainsKey(symbol))
            {
                return _dictionary[symbol];
            }
            else
            {
                return null;
            }
        }
    }
}
