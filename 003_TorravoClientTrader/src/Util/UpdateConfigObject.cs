/*
 * Reads the update settings, a download server address and a version string, from an XML file at
 * the current network's update URL. Read first probes the URL with an HTTP request, then opens it
 * with an XmlReader and deserializes it into a new object whose SoftServer and SoftVersion come
 * from the XML. Failures are logged and yield null.
 */
using log4net;
using System;
using System.Reflection;
using System.Xml;
using System.Xml.Serialization;
using System.Net;

namespace Torravo.Client.Trader.Util
{
    /// <summary>
    /// 升级请求配置通信对象定义,目前升级添加两条属性，及地址和版本号
    /// </summary>
    [XmlType(TypeName = "Config")]
    public class UpdateConfigObject
    {
        private static ILog logger = LogManager.GetLogger(MethodInfo.GetCurrentMethod().DeclaringType);
        private string softServer;
        private string softVersion;



        /// <summary>
        /// 读取配置文件
        /// 
        /// 只有在服务器上的升级配置文件存在且内容不为空时才读取
        /// </summary>
        public UpdateConfigObject Read()
        {
            // Read leaves this instance unchanged. It returns a separate object built by the
            // serializer, or null when the probe fails, the reader cannot open, or the XML does
            // not deserialize.
            object obj = null;
            string url = AppInfo.Instance().CurNetwork.UpdateURL;
            // The probe and the XmlReader each fetch the URL, so on success the file is requested
            // twice.
            if (this.CheckURLValid(url))
            {
                XmlReader reader = null;
                try
                {
                    reader = XmlReader.Create(url);
                }
                catch (Exception e)
                {
                    logger.Error(e);
                    if (reader != null)
                    {
                        reader.Close();
                    }
                    return null;
                }
                XmlSerializer mySerializer = new XmlSerializer(typeof(UpdateConfigObject));
                try
                {
                    obj = mySerializer.Deserialize(reader);
                }
                catch (Exception ex)
                {
                    // A deserialization error leaves obj null, so the caller gets null after the
                    // reader is closed.
                    logger.Debug(ex);
                }
                reader.Close();
                return (UpdateConfigObject)obj;
            }
            else
            {
                return (UpdateConfigObject)obj;
            }

        }

        /// <summary>
        /// Returns true when the server answers and the response's ContentLength is not zero; a
        /// length of -1, meaning the server sent no length, also counts as valid. Any exception,
        /// such as an error status or a failed connection, gives false.
        /// </summary>
        private bool CheckURLValid(string serverUrl)
        {
            try
            {
                HttpWebRequest req = (HttpWebRequest)WebRequest.Create(serverUrl);
                using (HttpWebResponse res = (HttpWebResponse)req.GetResponse())
                {
                    if (res.ContentLength != 0)
                    {
                        return true;
                    }
                }
            }
            catch (Exception ex)
            {
                logger.Debug("网络连接问题或服务器未存在升级配置文件" + ex);
                return false;
            }

            return false;
        }

        /// <summary>
        /// 升级程序下载文件服务器的地址
        /// </summary>
        public string SoftServer
        {
            get { return softServer; }
            set { softServer = value; }
        }



        /// <summary>
        /// 当前版本
        /// </summary>
        public string SoftVersion
        {
            get { return softVersion; }
            set { softVersion = value; }
        }
    }
}
