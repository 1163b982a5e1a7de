using System;
using System.Reflection;

namespace Braranex.SDK.Dynamic.Model
{
    /// <summary>
    /// Describes an invoker of a property getter and setter.
    /// </summary>
    public interface IGetSetInvoker : IDisposable
    {
        /// <summary>
        /// Gets the object owning the property.
        /// </summary>
        object ReferenceClass { get; }
        /// <summary>
        /// Gets the property name.
        /// </summary>
        string PropertyName { get; }
        /// <summary>
        /// Gets the property get method.
        /// </summary>
        MethodInfo GetMethod { get; }
        /// <summary>
        /// Gets the property set method.
        /// </summary>
        MethodInfo SetMethod { get; }
    }
}
