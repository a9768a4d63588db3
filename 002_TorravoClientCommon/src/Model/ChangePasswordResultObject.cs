/*
 * Reads a change-password message back into username, old password and new password. It parses the
 * text with MessageParser and copies tags 13, 21 and 25 when they are present.
 */
namespace Torravo.Client.Common.Model
{
    public class ChangePasswordResultObject
    {
        public string Username { get; set; }

        public string OldPassword { get; set; }

        public string NewPassword { get; set; }

        public static ChangePasswordResultObject Parse(string message)
        {
            // Null or empty input returns null. A message lacking any of the three tags still
            // yields an object, with that property left null.
            if (string.IsNullOrEmpty(message))
            {
                return null;
            }
            ChangePasswordResultObject changePasswordResultObject = new ChangePasswordResultObject();
            MessageTO messageTO = MessageParser.Parse(message, 0);
            if (messageTO.Attributes.ContainsKey(13))
            {
                changePasswordResultObject.Username = messageTO.Attributes[13];
            }
            if (messageTO.Attributes.ContainsKey(21))
            {
                changePasswordResultObject.OldPassword = messageTO.Attributes[21];
            }
            if (messageTO.Attributes.ContainsKey(25))
            {
                changePasswordResultObject.NewPassword = messageTO.Attributes[25];
            }
            return changePasswordResultObject;
        }
    }
}
