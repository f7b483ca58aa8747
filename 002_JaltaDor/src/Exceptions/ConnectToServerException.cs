using System;
using JaltaDor.Helper;
using TracerX;

namespace JaltaDor.Exceptions
{
    /// <summary>
    /// Building one writes its message to the log, whether or not it is thrown.
    /// </summary>
    public class ConnectToServerException : Exception
    {
        public ConnectToServerException(string message) : this(message, null)
        {
        }

        public ConnectToServerException(string message, Exception innerException) : base(message, innerException)
        {
            var log = MelretroAppContainer.ResolveInstance(typeof(Logger)) as Logger;
            if (log != null)
            {
                log.Error(message, innerException);
            }
        }
    }
}
