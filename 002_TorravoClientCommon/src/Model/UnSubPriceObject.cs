/*
 * Builds a close command whose only argument is Handle. ToString returns that composed message
 * rather than a debug view.
 */
using System;
using System.Collections.Generic;

namespace Torravo.Client.Common.Model
{
    /// <summary>
    /// 系統外盤資訊
    /// </summary>
    public class UnSubPriceObject
    {
        private String _strHandle;

        public String Handle
        {
            set { _strHandle = value;  }
            get { return _strHandle;  }
        }


        /// <summary>
        /// 取出送往行銷系統的訊息資訊
        /// </summary>
        public override String ToString()
        {
            // The message and its argument list are rebuilt on each call, and a null Handle is
            // added to the list as a null argument.
            var msg = new MessageTO();
            msg.Command = "close";
            msg.Arguments = new List<String>();
            msg.Arguments.Add(this.Handle);

            String strMsg = MessageComposer.Compose(msg);
            return strMsg;
        }
    }
}
