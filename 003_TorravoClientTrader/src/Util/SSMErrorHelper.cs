/*
 * Turns an SSM integer error code into a Chinese message. A switch maps each known code to fixed
 * text. Every other code falls to a default that appends the number itself. Because every path
 * assigns a string, the result is never null.
 */
namespace Torravo.Client.Trader.Util
{
    /// <summary>
    /// SSM错误类
    /// </summary>
    public class SSMErrorHelper
    {
        /// <summary>
        /// 获取Message
        /// </summary>
        /// <param name="errorCode"></param>
        /// <returns></returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static string GetMessage(int errorCode)
        {
            // This starting null is always overwritten, since every case and the default assign a
            // message before returning.
            string strMessage = null;

            // Codes match exactly, so gaps such as 1, 18 or 61 have no case of their own and go to
            // the default branch.
            switch (errorCode)
            {
                case 0:
                    strMessage = "成功";
                    break;
                case 10:
                    strMessage = "登录失败";
                    break;
                case 11:
                    strMessage = "密码修改失败";
                    break;
                case 12:
                    strMessage = "密码过期";
                    break;
                case 13:
                    strMessage = "用户被禁用或锁定";
                    break;
                case 14:
                    strMessage = "密码验证失败";
                    break;
                case 15:
                    strMessage = "账户过期";
                    break;
                case 16:
                    strMessage = "用户不活动";
                    break;
                case 17:
                    strMessage = "出让金密码修改失败";
                    break;
                case 20:
                    strMessage = "验证失败";
                    break;
                case 30:
                    strMessage = "远程验证超时";
                    break;
                case 40:
                    strMessage = "登出失败";
                    break;
                case 41:
                    strMessage = "禁止操作";
                    break;
                case 50:
                    strMessage = "新Session启用，就Session结束";
                    break;
                case 51:
                    strMessage = "Session过期";
                    break;
                case 52:
                    strMessage = "Session被踢出";
                    break;
                case 53:
                    strMessage = "正常登出";
                    break;
                case 54:
                    strMessage = "验证失败，Session结束";
                    break;
                case 60:
                    strMessage = "License文件不包含认证";
                    break;
                case 62:
                    strMessage = "登录没有Application ID";
                    break;
                case 63:
                    strMessage = "没有足够用户";
                    break;
                case 64:
                    strMessage = "没有足够账户";
                    break;
                case 65:
                    strMessage = "对应SSM无法通过服务";
                    break;
                case 66:
                    strMessage = "存在对应SSM";
                    break;
                case 67:
                    strMessage = "等待对应SSM响应";
                    break;
                case 68:
                    strMessage = "备份SSM过期";
                    break;
                case 2001:
                    strMessage = "无法连接到服务器";
                    break;
                default:
                    // Unlisted codes, negatives included, give a generic SSM message with the
                    // number appended; for example, 61 yields the text ending in 代码：61.
                    strMessage = "SSM未知错误，代码：" + errorCode;
                    break;
            }
            return strMessage;
        }
    }
}
