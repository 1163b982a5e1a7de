namespace Braranex.SDK.Draw
{
    /// <summary>
    /// Options for converting a color to its hexadecimal representation.
    /// </summary>
    public enum ColorToHexOptions
    {
        /// <summary>
        /// Alpha, red, green and blue components.
        /// </summary>
        ArgbHex = 0,
        /// <summary>
        /// Red, green and blue components.
        /// </summary>
        RgbHex = 1
    }
}
