using System;

namespace Torravo.Client.Common.Util
{
    /// <summary>
    /// 常量类 
    /// </summary>
    public class Consts
    {
        /// <summary>
        /// 版本号
        /// </summary>
        public const String Version = "1.0.32";
        /// <summary>
        /// socket连接异常
        /// </summary>
        public const Int32 ErrorCode_Socket = 2001;
        /// <summary>
        /// 用户禁止登陆
        /// </summary>
        public const Int32 ErrorCode_UserRestrict = 2002;
        /// <summary>
        /// 打开标识 Open:{0}
        /// </summary>
        public const String OpenFlag = "Open:{0};";
        /// <summary>
        /// 关闭标识 Close:{0}
        /// </summary>
        public const String CloseFlag = "Close:{0};";
        /// <summary>
        /// 包含打开起始字符
        /// </summary>
        public const String OpenStartFlag = "Open:";
        /// <summary>
        /// 关闭起始字符
        /// </summary>
        public const String CloseStartFlag = "Close:";
        /// <summary>
        /// 深度行情打开的窗口标识
        /// </summary>
        public const String PopupIdFlag = "Original=PMEEntry,PopupID={0}";
    }
}
