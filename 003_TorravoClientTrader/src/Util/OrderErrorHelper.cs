/*
 * Turns the pair of codes the trading system returns for an order into a Chinese message for the
 * user. GetMessage picks a handler by the top-level code, and that handler picks a fixed text by
 * the sub-code, returning null when it has no entry. Any null or empty result is replaced by a
 * generic unknown-error text that carries both numbers. This covers an unlisted top-level code as
 * well as an unlisted sub-code. Everything is static and keeps no state, so each call depends only
 * on its two arguments.
 */
using System;

namespace Torravo.Client.Trader.Util
{
    /// <summary>
    /// 关于交易系统返回的错误代码
    /// Return 1 成功
    /// Return －1 请指定服务器帐户
    /// Return －2 交易单类型无效
    /// Return -3 交易单产品代码无效
    /// Return -4 委托手数没有输入
    /// Return -5 持仓手数不足
    /// Return -6 可用保证金不足
    /// Return -7 交易单价格无效
    /// Return -8 价格偏离市场价过远
    /// Return -9 委托手数过多
    /// Return -10 交易处理失败
    /// Return -11 交易账号无效
    /// Return -12 交易委托无响应
    /// Return -14 未指定交易所代码
    /// Return -16 该委托已经报送交易所，不能更改
    /// Return -17 Stop Price高于Limit Price
    /// Return -18 委托金额大于交易限制额(DDS集成情况下)
    /// Return -19 产品代码无效(DDS集成情况下)
    /// Return -20 委托数量为0
    /// Return -21 账户没有使用权，不能卖出
    /// Return -22 交易市场关闭
    /// Return -37 交易被拒绝
    /// </summary>
    public class OrderErrorHelper
    {
        /// <summary>
        /// The second argument is the sub-code that narrows the top-level code. Example: (-5,
        /// -51001) goes to HandleMessage_5 and returns 持仓手数不足，无法平仓. In (-5, -50000) the sub-code
        /// has no case, so the handler returns null and the fallback yields 未知错误：代码-5,-50000.
        /// Top-level codes with no case, such as -13, -15 or any positive value other than 1, skip
        /// the switch and also end in the fallback.
        /// </summary>
        public static string GetMessage(int errorCode, int MinimErrorCode)
        {
            // Starting at null is what routes a top-level code without a case to the fallback
            // below.
            string message = null;
            switch (errorCode)
            {
                case 1:
                    message = HandleMessage1(errorCode, MinimErrorCode);
                    break;
                case -1:
                    message = HandleMessage_1(errorCode, MinimErrorCode);
                    break;
                case -2:
                    message = HandleMessage_2(errorCode, MinimErrorCode);
                    break;
                case -3:
                    message = HandleMessage_3(errorCode, MinimErrorCode);
                    break;
                case -4:
                    message = HandleMessage_4(errorCode, MinimErrorCode);
                    break;
                case -5:
                    message = HandleMessage_5(errorCode, MinimErrorCode);
                    break;
                case -6:
                    message = HandleMessage_6(errorCode, MinimErrorCode);
                    break;
                case -7:
                    message = HandleMessage_7(errorCode, MinimErrorCode);
                    break;
                case -8:
                    message = HandleMessage_8(errorCode, MinimErrorCode);
                    break;
                case -9:
                    message = HandleMessage_9(errorCode, MinimErrorCode);
                    break;
                case -10:
                    message = HandleMessage_10(errorCode, MinimErrorCode);
                    break;
                case -11:
                    message = HandleMessage_11(errorCode, MinimErrorCode);
                    break;
                case -12:
                    message = HandleMessage_12(errorCode, MinimErrorCode);
                    break;
                case -14:
                    message = HandleMessage_14(errorCode, MinimErrorCode);
                    break;
                case -16:
                    message = HandleMessage_16(errorCode, MinimErrorCode);
                    break;
                case -17:
                    message = HandleMessage_17(errorCode, MinimErrorCode);
                    break;
                case -18:
                    message = HandleMessage_18(errorCode, MinimErrorCode);
                    break;
                case -19:
                    message = HandleMessage_19(errorCode, MinimErrorCode);
                    break;
                case -20:
                    message = HandleMessage_20(errorCode, MinimErrorCode);
                    break;
                case -21:
                    message = HandleMessage_21(errorCode, MinimErrorCode);
                    break;
                case -22:
                    message = HandleMessage_22(errorCode, MinimErrorCode);
                    break;
                case -37:
                    message = HandleMessage_37(errorCode, MinimErrorCode);
                    break;

            }
            // Checking for empty as well as null means a handler may return either to signal that
            // it has no text for the sub-code.
            if (string.IsNullOrEmpty(message))
            {
                // The top-level code comes first and the sub-code second, so (-13, -130000) gives
                // 未知错误：代码-13,-130000 and the raw numbers still reach the user.
                message = String.Format("未知错误：代码{0},{1}", errorCode, MinimErrorCode);
            }
            return message;
        }

        #region

        /// <summary>
        /// Every handler takes the top-level code but chooses only on the sub-code i. In each
        /// listed entry, the sub-code divided by 10000 (truncating toward zero) equals the
        /// handler's top-level code: -51006 / 10000 = -5 and 10000 / 10000 = 1. Keeping that
        /// pattern shows which handler a new sub-code belongs in. Here only 10000 has a text, so
        /// any other sub-code under code 1 returns null and shows as unknown.
        /// </summary>
        private static string HandleMessage1(int errorCode, int i)
        {
            string result = null;
            switch (i)
            {
                case 10000:
                    result = "委托手数不是整数";
                    break;


            }
            return result;
        }
        #endregion

        #region

        /// <summary>
        /// Only -10001 is known for code -1; its text says no account was given.
        /// </summary>
        private static string HandleMessage_1(int errorCode, int i)
        {
            string result = null;
            switch (i)
            {
                case -10001:
                    result = "未指定账户";
                    break;


            }
            return result;
        }
        #endregion

        #region

        /// <summary>
        /// Code -2 splits into a missing buy or sell direction (-20000) and a close request placed
        /// with an order type that is not a closing order (-20001).
        /// </summary>
        private static string HandleMessage_2(int errorCode, int i)
        {
            string result = null;
            switch (i)
            {
                case -20000:
                    result = "请指定委托类型：买入或卖出";
                    break;
                case -20001:
                    result = "交易单类型无效：平仓只能下平仓单";
                    break;


            }
            return result;
        }
        #endregion

        #region

        /// <summary>
        /// Only -30000 has a text; any other sub-code under -3 reaches the unknown-error fallback.
        /// </summary>
        private static string HandleMessage_3(int errorCode, int i)
        {
            string result = null;
            switch (i)
            {
                case -30000:
                    result = "产品代码错误";
                    break;


            }
            return result;
        }
        #endregion

        #region 

        /// <summary>
        /// Only -40000, meaning no lot count was entered, is handled.
        /// </summary>
        private static string HandleMessage_4(int errorCode, int i)
        {
            string result = null;
            switch (i)
            {
                case -40000:
                    result = "未输入委托手数";
                    break;


            }
            return result;
        }
        #endregion

        #region

        /// <summary>
        /// -50001, -50003 and -50004 share one insufficient-position text; -50002 and -51001 word
        /// it around closing. -51006 under this code reports that the order quantity reached its
        /// maximum.
        /// </summary>
        private static string HandleMessage_5(int errorCode, int i)
        {
            string result = null;
            switch (i)
            {

                case -50001:
                    result = "持仓手数不足";
                    break;
                case -50002:
                    result = "平仓手数不足";
                    break;
                case -50003:
                    result = "持仓手数不足";
                    break;
                case -50004:
                    result = "持仓手数不足";
                    break;
                case -51001:
                    result = "持仓手数不足，无法平仓";
                    break;
                case -51006:
                    result = "委托数量达到最大数量限制";
                    break;


            }
            return result;
        }
        #endregion

        #region 

        /// <summary>
        /// Code -6 covers margin, trading-limit and withdrawal sub-codes; -60002 and -60004 give
        /// the same trading-limit text.
        /// </summary>
        private static string HandleMessage_6(int errorCode, int i)
        {
            string result = null;
            switch (i)
            {
                case -60001:
                    result = "竞价盘保证金不能计算";
                    break;
                case -60002:
                    result = "交易限额不足";
                    break;
                case -60003:
                    result = "不能从银行账户";
                    break;
                case -60004:
                    result = "交易限额不足";
                    break;

                // Sub-code -61002 leaves result null, so GetMessage reports it with the
                // unknown-error format, just like an unlisted sub-code.
                case -61002:
                    break;
                case -61001:
                    result = "可用保证金不足，无法下单";
                    break;
                case -61003:
                    result = "可出金金额不足，不能出金";
                    break;


            }
            return result;
        }
        #endregion

        #region

        private static string HandleMessage_7(int errorCode, int i)
        {
            string result = null;
            switch (i)
            {
                case -70000:
                    result = "委托价格无效";
                    break;
                case -70001:
                    result = "交易单价格无效";
                    break;


            }
            return result;
        }
        #endregion

        #region 

        /// <summary>
        /// Sub-codes -80001 to -80005 all say the price is too far from market. -80008 and -80009
        /// tell the user which way to move the price, lower or higher. -80006 and -80007 have no
        /// entry and fall back to the unknown text.
        /// </summary>
        private static string HandleMessage_8(int errorCode, int i)
        {
            string result = null;
            switch (i)
            {
                case -80001:
                    result = "价格离市价太远";
                    break;
                case -80002:
                    result = "价格离市价太远";
                    break;
                case -80003:
                    result = "价格离市价太远";
                    break;
                case -80004:
                    result = "价格离市价太远";
                    break;
                case -80005:
                    result = "价格离市价太远";
                    break;
                case -80008:
                    result = "价格无效，需要减小价格";
                    break;
                case -80009:
                    result = "价格无效，需要加大价格";
                    break;


            }
            return result;
        }
        #endregion

        #region 

        /// <summary>
        /// -90001 and -90002 mean an invalid lot count, -90003 and -90004 too many lots, -90005 a
        /// missing open or close flag, and -90006 the maximum lot limit.
        /// </summary>
        private static string HandleMessage_9(int errorCode, int i)
        {
            string result = null;
            switch (i)
            {
                case -90001:
                    result = "委托的手数无效";
                    break;
                case -90002:
                    result = "委托的手数无效";
                    break;
                case -90003:
                    result = "委托的手数过多";
                    break;
                case -90004:
                    result = "委托的手数过多";
                    break;
                case -90005:
                    result = "没有开仓或平仓标志";
                    break;
                case -90006:
                    result = "超过最大手数限制";
                    break;


            }
            return result;
        }
        #endregion

        #region

        /// <summary>
        /// -100001 means the order could not be saved, and -100002 that the trade could not be
        /// registered.
        /// </summary>
        private static string HandleMessage_10(int errorCode, int i)
        {
            string result = null;
            switch (i)
            {
                case -100001:
                    result = "无法保存委托";
                    break;
                case -100002:
                    result = "无法登记交易";
                    break;


            }
            return result;
        }
        #endregion

        #region 

        /// <summary>
        /// Code -11 has the most sub-codes, -110001 through -110017 with no gaps. The first five
        /// share one invalid-account text that sends the user to support. The rest cover ratio,
        /// approval rights, a pending earlier change, trading limits, and requests to have support
        /// change or cancel the order.
        /// </summary>
        private static string HandleMessage_11(int errorCode, int i)
        {
            string result = null;
            switch (i)
            {
                case -110001:
                    result = "交易账户无效，请联系客服";
                    break;
                case -110002:
                    result = "交易账户无效，请联系客服";
                    break;
                case -110003:
                    result = "交易账户无效，请联系客服";
                    break;
                case -110004:
                    result = "交易账户无效，请联系客服";
                    break;
                case -110005:
                    result = "交易账户无效，请联系客服";
                    break;
                case -110006:
                    result = "委托超过比率";
                    break;
                case -110007:
                    result = "交易账户无法买卖，请联系客服";
                    break;
                case -110008:
                    result = "交易账户无法买卖，请联系客服";
                    break;
                case -110009:
                    result = "审批权限不足";
                    break;
                case -110010:
                    result = "单笔交易审批权限不足";
                    break;
                case -110011:
                    result = "前一个修改或取消的委托单还是等待，请联系客服重置";
                    break;
                case -110012:
                    result = "不能更改待委托订单";
                    break;
                case -110013:
                    result = "交易委托无响应";
                    break;
                case -110014:
                    result = "交易限额不足";
                    break;
                case -110015:
                    result = "委托手数超过限制";
                    break;
                case -110016:
                    result = "请联系客服修改此委托";
                    break;
                case -110017:
                    result = "请联系客服撤销此委托";
                    break;


            }
            return result;
        }
        #endregion

        #region 

        /// <summary>
        /// Only -120000, the order not reaching the exchange, is handled.
        /// </summary>
        private static string HandleMessage_12(int errorCode, int i)
        {
            string result = null;
            switch (i)
            {
                case -120000:
                    result = "交易委托未送达交易所";
                    break;


            }
            return result;
        }
        #endregion

        #region

        /// <summary>
        /// Only -140000, an invalid exchange, is handled.
        /// </summary>
        private static string HandleMessage_14(int errorCode, int i)
        {
            string result = null;
            switch (i)
            {
                case -140000:
                    result = "无效的交易所";
                    break;


            }
            return result;
        }
        #endregion

        #region

        /// <summary>
        /// Only -160000 is handled; its text tells the user to ask support to change the order.
        /// </summary>
        private static string HandleMessage_16(int errorCode, int i)
        {
            string result = null;
            switch (i)
            {
                case -160000:
                    result = "不能更改委托，请联系客服";
                    break;


            }
            return result;
        }
        #endregion

        #region 

        /// <summary>
        /// Code -17 sub-codes compare stop price with limit price: -170001 means stop above limit,
        /// -170002 equal, and -170003 below.
        /// </summary>
        private static string HandleMessage_17(int errorCode, int i)
        {
            string result = null;
            switch (i)
            {
                case -170001:
                    result = "止损价高于限价";
                    break;
                case -170002:
                    result = "止损价已经等于限价";
                    break;
                case -170003:
                    result = "止损价低于限价";
                    break;


            }
            return result;
        }
        #endregion

        #region

        /// <summary>
        /// Only -180001, order amount above the trading limit, is handled.
        /// </summary>
        private static string HandleMessage_18(int errorCode, int i)
        {
            string result = null;
            switch (i)
            {
                case -180001:
                    result = "委托金额超过交易限制";
                    break;


            }
            return result;
        }
        #endregion

        #region 

        /// <summary>
        /// Only -190000, an invalid product code, is handled.
        /// </summary>
        private static string HandleMessage_19(int errorCode, int i)
        {
            string result = null;
            switch (i)
            {
                case -190000:
                    result = "产品代码无效";
                    break;


            }
            return result;
        }
        #endregion

        #region 

        /// <summary>
        /// Only -200000, an order quantity of zero, is handled.
        /// </summary>
        private static string HandleMessage_20(int errorCode, int i)
        {
            string result = null;
            switch (i)
            {
                case -200000:
                    result = "委托数量为0";
                    break;


            }
            return result;
        }
        #endregion

        #region 

        /// <summary>
        /// Only -210002 has a text; -210001 or any other sub-code here falls back to the unknown
        /// message.
        /// </summary>
        private static string HandleMessage_21(int errorCode, int i)
        {
            string result = null;
            switch (i)
            {
                case -210002:
                    result = "账户无法卖出";
                    break;


            }
            return result;
        }
        #endregion

        #region 

        /// <summary>
        /// -220001 means the market is closed, -220002 that this product is closed, and -220003
        /// that the market has not opened yet.
        /// </summary>
        private static string HandleMessage_22(int errorCode, int i)
        {
            string result = null;
            switch (i)
            {
                case -220001:
                    result = "交易市场已经关闭";
                    break;
                case -220002:
                    result = "交易品种已经关闭";
                    break;
                case -220003:
                    result = "还未开市";
                    break;


            }
            return result;
        }
        #endregion

        #region 

        /// <summary>
        /// -370000 is the plain rejection; -370001 reuses the insufficient-position text that code
        /// -5 also gives.
        /// </summary>
        private static string HandleMessage_37(int errorCode, int i)
        {
            string result = null;
            switch (i)
            {
                case -370000:
                    result = "交易被拒绝";
                    break;
                case -370001:
                    result = "持仓手数不足";
                    break;


            }
            return result;
        }
        #endregion

    }
}
