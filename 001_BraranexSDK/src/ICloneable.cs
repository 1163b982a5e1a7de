namespace Braranex.SDK
{
    /// <summary>
    /// Denes a method clone to create a deep copy of object
    /// </summary>
    /// <typeparam name="T">Type of deep copy return value.</typeparam>
    public interface ICloneable<out T> : System.ICloneable
    {
        /// <summary>
        /// Returns deep copied instance of type <c>T</c>
        /// </summary>
        /// <returns>
        /// Deep copied instance of type <typeparamref name="T"/>overriding method expected to return an instance
        /// of type <c>T</c>.
        /// </returns>
        new T Clone();
    }
}
