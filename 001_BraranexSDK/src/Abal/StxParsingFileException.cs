/*
 * Defines an exception that carries a message and, optionally, the exception that caused it.
 */
using System;

namespace Braranex.SDK.Abal
{
    public class StxParsingFileException : Exception
    {
        public StxParsingFileException(string message) : base(message)
        {
        }
        /// <summary>
        /// Passing the cause to the base keeps it as InnerException, with its stack trace.
        /// </summary>
        public StxParsingFileException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }
}
