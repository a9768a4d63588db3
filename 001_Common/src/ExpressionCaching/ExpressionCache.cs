/*
 * Caches parsed expressions by their text through weak references, so the collector may reclaim
 * expressions that no caller still holds. A missing or reclaimed entry is parsed again by the
 * engine and stored.
 */
using System;
using System.Collections.Generic;
using Common.Util.CalcEngine;

namespace ExpressionCaching {
    internal class ExpressionCache {
        Dictionary<string, WeakReference> _map;
        Common.Util.CalcEngine.CalcEngine _engine;
        private int _cleanupCounter;

        public ExpressionCache(Common.Util.CalcEngine.CalcEngine engine) {
            _engine = engine;
            _map = new Dictionary<string, WeakReference>();
        }

        public Expression this[string s] {
            get {
                Expression x;

                // look up, clear references when out of date
                WeakReference wr;
                if (_map.TryGetValue(s, out wr) && wr.IsAlive) {
                    x = wr.Target as Expression;
                }
                else {
                    // Cleanup runs only on misses for keys whose entry was reclaimed and only once
                    // the map holds over 100 keys. Even then it runs only on every 102nd such
                    // miss, because the counter is compared before it is incremented.
                    if (wr != null && _map.Count > 100) {
                        if (_cleanupCounter++ > 100) {
                            Cleanup();
                            _cleanupCounter = 0;
                        }
                    }
                    x = _engine.Parse(s);
                    _map[s] = new WeakReference(x);
                }

                // return expression
                return x;
            }
        }

        /// <summary>
        /// Removes reclaimed entries one per pass and restarts the scan after each removal, since
        /// changing a Dictionary while enumerating its keys throws.
        /// </summary>
        private void Cleanup() {
            bool stop = false;
            while (!stop) {
                // don't loop again unless we find a dead object
                stop = true;

                // remove one dead object and stop
                foreach (string key in _map.Keys) {
                    if (!_map[key].IsAlive) {
                        _map.Remove(key);
                        stop = false;
                        break;
                    }
                }
            }
        }
    }
}
