/*
 * Records which server a connection was lost from and why, as a plain settable pair of values that
 * nothing here checks or fills in.
 */
using Newtonsoft.Json;

namespace Torravo.Client.Common.Model
{
    public class LostConnectionObject
    {
        /// <summary>
        /// Values number from zero in declared order, so NetworkLost is 0 and NotCalled is 4;
        /// inserting or reordering members changes those integers.
        /// </summary>
        public enum Reason
        {
            NetworkLost,

            HeartbeatLost,

            SessionLost,

            RetryOver,

            /// <summary>
            /// Raised by the client itself to start a reconnect; no service raises it.
            /// </summary>
            NotCalled
        }

        private string _server;

        private Reason _reason;

        public string Server
        {
            get
            {
                return this._server;
            }
            set
            {
                this._server = value;
            }
        }

        public Reason LostReason
        {
            get
            {
                return this._reason;
            }
            set
            {
                this._reason = value;
            }
        }
    }
}
