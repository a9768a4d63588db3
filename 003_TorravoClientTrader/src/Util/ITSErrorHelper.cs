/*
 * Turns a numeric ITS error code into a Chinese message for display. A switch picks fixed text for
 * codes 110–116, 120–124 and 130–135, and any other code gets a generic unknown-error message with
 * the number appended.
 */
using System.Runtime.CompilerServices;

namespace Torravo.Client.Trader.Util
{
    public class ITSErrorHelper
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string GetMessage(int errorCode)
        {
            string msg = null;
            switch (errorCode)
            {
                case 110:
                    msg = "无效命令";
                    break;
                case 111:
                    msg = "ITS命令无效";
                    break;
                case 112:
                    msg = "需要验证用户";
                    break;
                case 113:
                    msg = "Cipher key未初始化";
                    break;
                case 114:
                    msg = "ITS授权验证重复";
                    break;
                case 115:
                    msg = "Device ID无效";
                    break;
                case 116:
                    msg = "Address ID无效";
                    break;
                case 120:
                    msg = "Account ID无效";
                    break;
                case 121:
                    msg = "指定的天数无效";
                    break;
                case 122:
                    msg = "Cipher Key错误";
                    break;
                case 123:
                    msg = "交易密码验证失败";
                    break;
                case 124:
                    msg = "资金密码验证失败";
                    break;
                case 130:
                    msg = "未查询到记录";
                    break;
                case 131:
                    msg = "结算通知失败";
                    break;
                case 132:
                    msg = "Session过期";
                    break;
                case 133:
                    msg = "未找到定制查询记录";
                    break;
                case 134:
                    msg = "查询错误";
                    break;
                // Codes 134 and 135 map to identical text, so the message alone does not tell
                // these two codes apart.
                case 135:
                    msg = "查询错误";
                    break;
                default:
                    msg="ITS未知错误，代码："+errorCode;
                    break;
            }
            return msg;
        }
    }
}
