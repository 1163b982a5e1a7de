/*
 * Stores named values in a dictionary and exposes them as properties through
 * ICustomTypeDescriptor, so code that asks TypeDescriptor for the properties of an instance sees
 * the stored names rather than CLR members. When built with a descriptor array, it returns exactly
 * those descriptors from GetProperties and starts each name with a null value. When built empty,
 * it creates an untyped DynamicEntityPropertyDescriptor for each stored key on every call. The
 * descriptors read and write through the indexer. FromEntity and ToEntity copy public instance
 * properties by name between an ordinary object and an entity.
 */
using System;
using System.Linq;
using System.Collections.Generic;

namespace Braranex.SDK.Dynamic.Model
{

    public class DynamicEntity : System.ComponentModel.ICustomTypeDescriptor
    {
        /// <summary>
        /// Selects the GetProperties mode; it is true only after the descriptor-array constructor.
        /// </summary>
        private bool _useCostructorWithPropertyDescriptor;

        private DynamicEntityPropertyDescriptor[] _properties;

        public DynamicEntity()
        {
            _useCostructorWithPropertyDescriptor = false;

        }
        public DynamicEntity(DynamicEntityPropertyDescriptor[] properties)
        {

            _properties = properties;
            // A name repeated in the array gets one value slot, although both descriptors stay in
            // _properties.
            foreach (var item in _properties)
            {

                if (!_values.ContainsKey(item.Name))
                {
                    _values.Add(item.Name, null);
                }
            }

            _useCostructorWithPropertyDescriptor = true;



        }

        /// <summary>
        /// Keys use the default ordinal comparer, so "Name" and "name" are separate values.
        /// </summary>
        private System.Collections.Generic.Dictionary<string, object> _values = new System.Collections.Generic.Dictionary<string, object>();

        /// <summary>
        /// Reading an absent key gives null, the same as a key stored with null. Writing adds the
        /// key or replaces its value.
        /// </summary>
        public object this[string key]
        {
            get
            {

                if (_values.ContainsKey(key)){
                    return _values[key];
                }
                return null;
            }
            set
            {

                if (_values.ContainsKey(key))
                {
                    _values[key] = value;
                }
                else
                {

                    _values.Add(key, value);
                }

            }
        }


        /// <summary>
        /// These members defer to TypeDescriptor with noCustomTypeDesc set to true. That describes
        /// the class itself and keeps TypeDescriptor from calling back into this instance's own
        /// implementation.
        /// </summary>
        public System.ComponentModel.AttributeCollection GetAttributes()
        {
            return System.ComponentModel.TypeDescriptor.GetAttributes(this, true);
        }

        public string GetClassName()
        {
            return System.ComponentModel.TypeDescriptor.GetClassName(this, true);
        }

        public string GetComponentName()
        {
            return System.ComponentModel.TypeDescriptor.GetComponentName(this, true);
        }

        public System.ComponentModel.TypeConverter GetConverter()
        {
            return System.ComponentModel.TypeDescriptor.GetConverter(this, true);
        }

        public System.ComponentModel.EventDescriptor GetDefaultEvent()
        {
            return System.ComponentModel.TypeDescriptor.GetDefaultEvent(this, true);
        }

        public System.ComponentModel.PropertyDescriptor GetDefaultProperty()
        {
            return System.ComponentModel.TypeDescriptor.GetDefaultProperty(this, true);
        }

        public object GetEditor(Type editorBaseType)
        {
            return System.ComponentModel.TypeDescriptor.GetEditor(this, editorBaseType, true);
        }

        public System.ComponentModel.EventDescriptorCollection GetEvents(Attribute[] attributes)
        {
            return System.ComponentModel.TypeDescriptor.GetEvents(this, attributes, true);
        }

        public System.ComponentModel.EventDescriptorCollection GetEvents()
        {
            return System.ComponentModel.TypeDescriptor.GetEvents(this, true);
        }

        public System.ComponentModel.PropertyDescriptorCollection GetProperties(Attribute[] attributes)
        {

            // With fixed descriptors, names added later through the indexer are not listed.
            if (_useCostructorWithPropertyDescriptor)
            {

                return new System.ComponentModel.PropertyDescriptorCollection(_properties);
            }

            // Descriptors are rebuilt on each call, so keys added since the last call appear.
            // Their PropertyType is object.
            List<DynamicEntityPropertyDescriptor> descriptors = new List<DynamicEntityPropertyDescriptor>();
            foreach (var item in this._values.Keys)
            {
                descriptors.Add(new DynamicEntityPropertyDescriptor(item));
            }

            return new System.ComponentModel.PropertyDescriptorCollection(descriptors.ToArray());
        }

        public System.ComponentModel.PropertyDescriptorCollection GetProperties()
        {
            return this.GetProperties(null);
        }

        /// <summary>
        /// The descriptors act on the entity itself, so the owner is this instance.
        /// </summary>
        public object GetPropertyOwner(System.ComponentModel.PropertyDescriptor pd)
        {
            return this;
        }

        public static DynamicEntity FromEntity<T>(T item) where T : class
        {
            if (item == null)
            {
                return null;
            }

            DynamicEntity retVal = new DynamicEntity();

            // The runtime type is used, so properties declared on a subclass of T are included.
            Type t = item.GetType();
            System.Reflection.PropertyInfo[] properties = t.GetProperties(System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance);

            foreach (var property in properties)
            {
                retVal[property.Name] = ReflectionExtensions.FastGet<T>(item, property.Name);
            }

            return retVal;
        }

        public static T ToEntity<T>(DynamicEntity document) where T : class, new()
        {
            if (document == null)
            {
                return default(T);
            }

           T  retVal = new T();

            Type t = typeof(T);
            System.Reflection.PropertyInfo[] properties = t.GetProperties(System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance);

            foreach (var property in properties)
            {

                
                // Only properties whose name is stored are written, including those stored as
                // null. Other properties keep the value that new T() gave them.
                if (document._values.ContainsKey(property.Name))
                {
                    ReflectionExtensions.FastSet<T>(retVal, property.Name, document[property.Name]);
                }
            }

            
            return retVal;
        }

    }
}
