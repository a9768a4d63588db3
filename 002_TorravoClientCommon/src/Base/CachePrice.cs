using System.Collections.Generic;
using Torravo.Client.Common.Model;


namespace Torravo.Client.Common.Base
{
    /// <summary>
    /// 缓存行情
    /// </summary>
    public class CachePrice
    {
        /// <summary>
        /// 实例
        /// </summary>
        private static readonly CachePrice _instance = new CachePrice();

        /// <summary>
        /// 缓存的价格
        /// </summary>
        private Dictionary<string, SubPriceResultObject> _cachingPrices;

        /// <summary>
        /// 构造
        /// </summary>
        private CachePrice()
        {
            // The dictionary has no locking. Save and Get called from different threads, such as a
            // socket thread and the UI thread, can corrupt it or throw.
            _cachingPrices = new Dictionary<string, SubPriceResultObject>();
        }

        /// <summary>
        /// 创建缓存价格单例
        /// </summary>
        /// <returns></returns>
        public static CachePrice Instance()
        {
            // Every caller shares this one instance, so any entry saved anywhere is visible to all
            // readers.
            return _instance;
        }

        /// <summary>
        /// 保存进缓存
        /// </summary>
        /// <param name="key"></param>
        /// <param name="oSubPriceResult"></param>
        public void Save(string key, SubPriceResultObject oSubPriceResult)
        {
            // Saving under an existing key replaces the old quote, so the cache holds only the
            // latest price per key. A null key throws.
            _cachingPrices[key] = oSubPriceResult;
        }

        /// <summary>
        /// 获取缓存
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public SubPriceResultObject Get(string key)
        {
            // A missing key returns null instead of throwing, so callers must treat null as "no
            // quote yet".
            if (_cachingPrices.ContainsKey(key))
            {
                return _cachingPrices[key];
            }
            return null;
        }
    }
}
