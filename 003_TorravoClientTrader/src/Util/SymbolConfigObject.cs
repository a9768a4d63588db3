/*
 * Holds the symbol list kept in symbols.xml in the application's base directory and moves it to
 * and from that file through XmlUtil. The class is written to XML under the type name Config.
 */
using Common.Util;
using Torravo.Client.Common.Model;
using System;

namespace Torravo.Client.Trader.Util {

    /// <summary>
    /// 品种配置文件检查数据对象
    /// </summary>
    [System.Xml.Serialization.XmlType("Config")]
    public class SymbolConfigObject {

        /// <summary>
        /// 文件中品种信息
        /// </summary>
        private SymbolsObject oSymbols;


        /// <summary>
        /// 文件中品种信息
        /// </summary>
        public SymbolsObject Symbols {
            get { return this.oSymbols; }
            set { this.oSymbols = value; }
        }

        /// <summary>
        /// 写入配置文件
        /// </summary>
        public void Write() {

            // 配置文件路径
            String filePath = System.AppDomain.CurrentDomain.BaseDirectory + "symbols.xml";

            //写入配置文件
            XmlUtil.SerializeFile(this, filePath);
        }

        /// <summary>
        /// 读取配置文件
        /// </summary>
        /// <returns></returns>
        public SymbolConfigObject Read() {

            // 配置文件路径
            String filePath = System.AppDomain.CurrentDomain.BaseDirectory + "symbols.xml";

            // 解析
            SymbolConfigObject obj = (SymbolConfigObject)XmlUtil.DeserializeFile(typeof(SymbolConfigObject), filePath);

            // Read does not fill the current instance. It returns a new object parsed from the
            // file, so callers must use the return value.
            return obj;
        }

    }
}
