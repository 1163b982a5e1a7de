/*
 * Exception type for CSS file parsing errors; it can carry a message, a wrapped cause, or both.
 */
using System;

namespace Braranex.SDK.Styles.CSS
{
public class CssParsingFileException : Exception
{
    public CssParsingFileException(string message)
        : base(message) { }

    /// <summary>
    /// Supplies a fixed generic message, so the specific detail comes only from the wrapped
    /// exception.
    /// </summary>
    public CssParsingFileException(Exception innerException)
        : base("Css parsing file error", innerException)
    {
    }


    public CssParsingFileException(string message, Exception innerException)
        : base(message, innerException) { }
}
}
