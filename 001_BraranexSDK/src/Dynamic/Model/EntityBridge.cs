using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Braranex.SDK.Dynamic.Model
{
    /// <summary>
    /// Describes an entity object to data binding, so a grid can edit its public properties
    /// through one <c>GetSetInvoker</c> each.
    /// </summary>
    public class EntityBridge : System.ComponentModel.CustomTypeDescriptor
    {
        private Dictionary<string, GetSetInvoker> _invokers = new Dictionary<string, GetSetInvoker>();

        /// <summary>
        /// Builds an invoker for every public instance property of the entity's runtime type.
        /// </summary>
        public EntityBridge(object entity)
        {
            foreach (PropertyInfo property in entity.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance))
            {
                if (property.GetIndexParameters().Length == 0 && !_invokers.ContainsKey(property.Name))
                {
                    _invokers.Add(property.Name, new GetSetInvoker(entity, property.Name));
                }
            }
        }

        /// <summary>
        /// Returns the invoker of the property <paramref name="propertyName"/>.
        /// </summary>
        public IGetSetInvoker this[string propertyName]
        {
            get { return _invokers[propertyName]; }
        }

        /// <summary>
        /// One descriptor per bridged property; the attribute filter is ignored.
        /// </summary>
        public override System.ComponentModel.PropertyDescriptorCollection GetProperties(Attribute[] attributes)
        {
            return new System.ComponentModel.PropertyDescriptorCollection(
                _invokers.Keys.Select(name => new EntityBridgePropertyDescription(name)).ToArray());
        }

        public override System.ComponentModel.PropertyDescriptorCollection GetProperties()
        {
            return this.GetProperties(null);
        }

        /// <summary>
        /// Descriptors read and write through the bridge, so the owner of every property is the
        /// bridge itself.
        /// </summary>
        public override object GetPropertyOwner(System.ComponentModel.PropertyDescriptor pd)
        {
            return this;
        }
    }
}
