/*
 * Turns a forced-logout reply into a session id and a status, then decides whether the current
 * client must log in again. Parse fills the object from a parsed message, and ForceLogout compares
 * the reply's session and status with the client's own session.
 */
namespace Torravo.Client.Common.Model
{
    /// <summary>
    /// 强制退出返回结果数据模型
    /// </summary>
    public class LogoutForceResultObject
    {
        /// <summary>
        /// Stays 0 when Parse finds no attribute 5, and 0 counts as a kicked-out status when the
        /// sessions match.
        /// </summary>
        private int _status;
        /// <summary>
        /// Stays null when the reply has no attribute 1, so it then differs from any non-empty
        /// current session.
        /// </summary>
        private string _session;

        /// <summary>
        /// 退出状态
        /// </summary>
        public int Status
        {
            get { return _status; }
            set { _status = value; }
        }
        /// <summary>
        /// 会话id
        /// </summary>
        public string Session
        {
            get { return _session; }
            set { _session = value; }
        }

        /// <summary>
        /// 判断当前会话是否需重新登陆
        /// </summary>
        /// <returns></returns>
        public static bool ForceLogout(string curSession, LogoutForceResultObject oResult)
        {
            #region 规范说明
            //返回强制退出的结果为1，同时返回的Session值为当前大户客户端，表示强制当前客户端退出
            //返回强制退出的结果为1时，如果反馈的Session值不为当前客户端Session值，表示关闭此客户端，此种情况一般发生在一个用户在多台PC上登录(也可能发生在不规范客户端)
            //1、如果当前登录的客户端Session值出现在返回结果中(正常情况是这样)，则根据返回Status值判断，如果是-1、0、-2，为其他地方登陆，需要直接重新登录交易，否则为正常或失败，正常使用不做操作
            //2、如果返回的Session（可能不止一个）和当前Session都不相等，而且状态返回为1，则可能由于用户非正常退出重复登陆或者网络延时两种情况，需要直接重新登录交易；
            #endregion

            if (string.IsNullOrEmpty(curSession) || oResult == null)
            {
                // With no session or no reply there is nothing to keep, so a new login is
                // demanded.
                return true;
            }

            if (curSession == oResult.Session)
            {
                // Example: current "A", reply Session "A" with Status -2 gives true; Session "A"
                // with Status 1 passes both checks and ends in false.
                if (oResult.Status == -1 || oResult.Status == 0 || oResult.Status == -2)
                {
                    return true;
                }
            }
            // Example: current "A", reply Session "B" with Status 1 gives true; Session "B" with
            // Status 0 gives false.
            if (curSession != oResult.Session && oResult.Status == 1)
            {
                return true;
            }

            return false;


        }

        /// <summary>
        /// 解析返回的信息
        /// </summary>
        /// <param name="message"></param>
        /// <returns></returns>
        public  static LogoutForceResultObject Parse(string message)
        {
            if (string.IsNullOrEmpty(message))
            {
                return null;
            }

            LogoutForceResultObject oResult = new LogoutForceResultObject();
            // Attributes is keyed by number; only keys 1 and 5 are read and any others are
            // ignored.
            var mto = MessageParser.Parse(message, 1);

            if (mto.Attributes.ContainsKey(1))
            {
                oResult.Session = mto.Attributes[1];
            }

            if (mto.Attributes.ContainsKey(5))
            {
                // int.Parse throws FormatException on a non-numeric status, so Parse returns no
                // object at all in that case.
                oResult.Status = int.Parse(mto.Attributes[5]);
            }

            return oResult;
        }

    }
}
