using System;

namespace Braranex.SDK.Dynamic.Model
{
    /// <summary>
    /// Reads and writes public properties by name, looked up on the runtime type of the item.
    /// </summary>
    public static class ReflectionExtensions
    {
        /// <summary>
        /// Returns the value of the public property <paramref name="propertyName"/> of
        /// <paramref name="obj"/>.
        /// </summary>
        public static object FastGet<T>(T obj, string propertyName) where T : class
        {
            using (GetSetInvoker invoker = new GetSetInvoker(obj, propertyName))
            {
                return invoker.GetMethod == null ? null : invoker.GetMethod.Invoke(obj, null);
            }
        }

        /// <summary>
        /// Sets the public property <paramref name="propertyName"/> of <paramref name="obj"/>;
        /// a property without a public setter is left as it is.
        /// </summary>
        public static void FastSet<T>(T obj, string propertyName, object value) where T : class
        {
            using (GetSetInvoker invoker = new GetSetInvoker(obj, propertyName))
            {
                if (invoker.SetMethod != null)
                {
                    invoker.SetMethod.Invoke(obj, new object[] { value });
                }
            }
        }
    }
}
