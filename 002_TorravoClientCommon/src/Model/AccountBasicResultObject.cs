/*
 * Turns one server text message into an account-profile object. MessageParser splits the message
 * into keyed attributes, and each known key found there is copied onto the matching property. An
 * absent key leaves its property at the default, null for text and 0 for numbers, so a caller
 * cannot tell a missing value from a real zero.
 */
using System;

namespace Torravo.Client.Common.Model
{
    /// <summary>
    /// 用户基本资料返回对象
    /// </summary>
    public class AccountBasicResultObject
    {
        /// <summary>
        /// 交易账户
        /// </summary>
        public string AccountId { get; set; }
        /// <summary>
        /// 用户账户
        /// </summary>
        public string UserId { get; set; }
        /// <summary>
        /// 交易账户名称
        /// </summary>
        public string AccountName { get; set; }
        /// <summary>
        /// 保证金账户属性
        /// </summary>
        public int MarginType { get; set; }
        /// <summary>
        /// 客户级别
        /// </summary>
        public string ClientClass { get; set; }
        /// <summary>
        /// 保证金标记
        /// </summary>
        public int Margin { get; set; }
        /// <summary>
        /// 白天号码
        /// </summary>
        public string DayTelephone { get; set; }
        /// <summary>
        /// 移动电话
        /// </summary>
        public string Mobile { get; set; }
        /// <summary>
        /// 家庭号码
        /// </summary>
        public string HomeTelphone { get; set; }
        /// <summary>
        /// PME角色
        /// </summary>
        public string PMERole { get; set; }
        /// <summary>
        /// 账户角色
        /// </summary>
        public int AccountRole { get; set; }
        /// <summary>
        /// 上级账户
        /// </summary>
        public string AccountMaster { get; set; }
        /// <summary>
        /// 用户名
        /// </summary>
        public string UserName { get; set; }
        /// <summary>
        /// 券商代码
        /// </summary>
        public string BrokerId { get; set; }
        /// <summary>
        /// 公司代码
        /// </summary>
        public string CompanyCode { get; set; }

        /// <summary>
        /// Fields are read by key lookup, so their order in the message does not matter, and any
        /// attribute whose key is not checked below is ignored.
        /// </summary>
        public static AccountBasicResultObject Parse(string message)
        {
            // A null or empty message gives null rather than an empty object, so callers must
            // null-check the result before reading its fields.
            if (string.IsNullOrEmpty(message))
            {
                return null;
            }

            AccountBasicResultObject oAccountBasicResult = new AccountBasicResultObject();
            // Only the Attributes dictionary of the parsed message is read here; its Command and
            // Arguments are not used.
            MessageTO oMessageTO = MessageParser.Parse(message, 1);
            // Each field is guarded by ContainsKey, so an absent key leaves the default instead of
            // throwing KeyNotFoundException.
            if (oMessageTO.Attributes.ContainsKey(EKeys.AccountId))
            {
                oAccountBasicResult.AccountId = oMessageTO.Attributes[EKeys.AccountId];
            }
            if (oMessageTO.Attributes.ContainsKey(EKeys.UserId))
            {
                oAccountBasicResult.UserId = oMessageTO.Attributes[EKeys.UserId];
            }
            if (oMessageTO.Attributes.ContainsKey(EKeys.AccountName))
            {
                oAccountBasicResult.AccountName = oMessageTO.Attributes[EKeys.AccountName];
            }
            if (oMessageTO.Attributes.ContainsKey(EKeys.MarginType))
            {
                // MarginType, Margin and AccountRole go through Int32.Parse under the current
                // culture. A non-numeric value throws FormatException and an out-of-range one
                // throws OverflowException; either escapes Parse, and no partial object is
                // returned.
                oAccountBasicResult.MarginType = Int32.Parse(oMessageTO.Attributes[EKeys.MarginType]);
            }
            if (oMessageTO.Attributes.ContainsKey(EKeys.ClientClass))
            {
                oAccountBasicResult.ClientClass = oMessageTO.Attributes[EKeys.ClientClass];
            }
            if (oMessageTO.Attributes.ContainsKey(EKeys.Margin))
            {
                oAccountBasicResult.Margin = Int32.Parse(oMessageTO.Attributes[EKeys.Margin]);
            }
            if (oMessageTO.Attributes.ContainsKey(EKeys.DayTelephone))
            {
                oAccountBasicResult.DayTelephone = oMessageTO.Attributes[EKeys.DayTelephone];
            }
            if (oMessageTO.Attributes.ContainsKey(EKeys.Mobile))
            {
                oAccountBasicResult.Mobile = oMessageTO.Attributes[EKeys.Mobile];
            }
            if (oMessageTO.Attributes.ContainsKey(EKeys.HomeTelphone))
            {
                oAccountBasicResult.HomeTelphone = oMessageTO.Attributes[EKeys.HomeTelphone];
            }
            if (oMessageTO.Attributes.ContainsKey(EKeys.PMERole))
            {
                oAccountBasicResult.PMERole = oMessageTO.Attributes[EKeys.PMERole];
            }
            if (oMessageTO.Attributes.ContainsKey(EKeys.AccountRole))
            {
                // Int32.Parse accepts only whole numbers here, so text such as 1.0 for the role is
                // rejected rather than truncated.
                oAccountBasicResult.AccountRole = Int32.Parse(oMessageTO.Attributes[EKeys.AccountRole]);
            }
            if (oMessageTO.Attributes.ContainsKey(EKeys.AccountMaster))
            {
                oAccountBasicResult.AccountMaster = oMessageTO.Attributes[EKeys.AccountMaster];
            }
            if (oMessageTO.Attributes.ContainsKey(EKeys.UserName))
            {
                oAccountBasicResult.UserName = oMessageTO.Attributes[EKeys.UserName];
            }
            if (oMessageTO.Attributes.ContainsKey(EKeys.BrokerId))
            {
                oAccountBasicResult.BrokerId = oMessageTO.Attributes[EKeys.BrokerId];
            }
            if (oMessageTO.Attributes.ContainsKey(EKeys.CompanyCode))
            {
                oAccountBasicResult.CompanyCode = oMessageTO.Attributes[EKeys.CompanyCode];
            }
            // The object is returned even when no key matched, and in that case every property
            // holds its default.
            return oAccountBasicResult;
        }
    }
}
