/*
 * Turns a login reply string into a LoginResultObject. MessageParser splits it into numbered
 * attributes, and known keys fill the session, user, type, timeout and key properties. Every
 * attribute keyed 200 or above is collected as a permission string, and those permissions decide
 * CanTrade.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Torravo.Client.Common.Model
{
    public class LoginResultObject
    {
        public enum AccountType
        {
            User = 0,
            Account = 1
        }

        public string Session { get; set; }
        public string UserNO { get; set; }
        public AccountType Type { get; set; }
        public string InstanceId { get; set; }
        public string DeviceStateKey { get; set; }
        public int TimeoutDuration { get; set; }
        public string SessionKey { get; set; }
        public List<String> Permissions { get; set; }
        public bool CanTrade { get; set; }
        public string WanIP { get; set; }

        /// <summary>
        /// Returns null for null or empty input. Otherwise a missing attribute leaves its property
        /// at its default (null, User or 0), except Permissions, which is always a new list.
        /// </summary>
        public static LoginResultObject Parse(string message)
        {
            if(string.IsNullOrEmpty(message))
            {
                return null;
            }

            LoginResultObject resultObject = new LoginResultObject();

            MessageTO messageTO = MessageParser.Parse(message, 0);

            if(messageTO.Attributes.ContainsKey(0))
            {
                resultObject.Session = messageTO.Attributes[0];
            }

            if (messageTO.Attributes.ContainsKey(13))
            {
                resultObject.UserNO = messageTO.Attributes[13];
            }

            if (messageTO.Attributes.ContainsKey(22))
            {
                // int.Parse throws FormatException on non-numeric text, which aborts the whole
                // parse; any number other than 0, e.g. 2, maps to Account.
                int type = int.Parse(messageTO.Attributes[22]);
                if (type == 0)
                {
                    resultObject.Type = AccountType.User;
                }
                else
                {
                    resultObject.Type = AccountType.Account;
                }
            }

            if (messageTO.Attributes.ContainsKey(77))
            {
                resultObject.InstanceId = messageTO.Attributes[77];
            }

            if (messageTO.Attributes.ContainsKey(101))
            {
                resultObject.DeviceStateKey = messageTO.Attributes[101];
            }

            if (messageTO.Attributes.ContainsKey(102))
            {
                // Same parse rule as the type: non-numeric text throws instead of leaving the
                // timeout at 0.
                resultObject.TimeoutDuration = int.Parse(messageTO.Attributes[102]);
            }

            if (messageTO.Attributes.ContainsKey(191))
            {
                resultObject.SessionKey = messageTO.Attributes[191];
            }

            if (messageTO.Attributes.ContainsKey(100))
            {
                resultObject.WanIP = messageTO.Attributes[100];
            }

            resultObject.Permissions = new List<string>();
            // Permissions follow the dictionary's enumeration order, e.g. attributes {13:"u",
            // 200:"A", 201:"PMETrade"} yield ["A", "PMETrade"].
            foreach (KeyValuePair<int, string> pair in messageTO.Attributes)
            {
                if (pair.Key >= 200)
                {
                    resultObject.Permissions.Add(pair.Value);
                }
            }

            // CanTrade needs an exact, case-sensitive match of a whole permission string.
            if (resultObject.Permissions.Contains("PMETrade"))
            {
                resultObject.CanTrade = true;
            }
            else
            {
                resultObject.CanTrade = false;
            }

            return resultObject;
        }
    }
}
