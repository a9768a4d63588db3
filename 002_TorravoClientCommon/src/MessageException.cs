/*
 * Exception type that carries only a message, passed unchanged to Exception.
 */
using System;

namespace Torravo.Client.Common
{
    public class MessageException : Exception
    {
        public MessageException(string msg)
            : base(msg)
        {
        }
    }
}
