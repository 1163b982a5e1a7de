/*
 * Describes one named value of a DynamicEntity for TypeDescriptor-based code, reading and writing
 * it through the entity's indexer. Its type and attributes come from the constructor used, and the
 * type defaults to object.
 */
using System;


namespace Braranex.SDK.Dynamic.Model
{
    
    public class DynamicEntityPropertyDescriptor : System.ComponentModel.PropertyDescriptor
    {

        private string _propertyname = string.Empty;
        private Type _propertyType = typeof(object);

        public DynamicEntityPropertyDescriptor(string name)
            : base(name, null)
        {
            this._propertyname = name;
        }
        public DynamicEntityPropertyDescriptor(string name,Type typeProperty)
            : base(name, null)
        {
            this._propertyname = name;
            this._propertyType = typeProperty;
        }
        public DynamicEntityPropertyDescriptor(string name, Type typeProperty, Attribute[] attributes)
            : base(name, null)
        {
            this._propertyname = name;
            this._propertyType = typeProperty;
            this._attributes = attributes;
        }

        private Attribute[] _attributes;

        public DynamicEntityPropertyDescriptor(string name, Attribute[] attributes)
            : base(name, null)
        {
            this._propertyname = name;
            this._attributes = attributes;
        }




        public override bool CanResetValue(object component)
        {
            return false;
        }

        public override Type ComponentType
        {
            get
            {
                return typeof(DynamicEntity);
            }
        }

        /// <summary>
        /// A component that is not a DynamicEntity reads as null, and SetValue ignores it.
        /// </summary>
        public override object GetValue(object component)
        {

            if (component is DynamicEntity)
            {
                return ((DynamicEntity)component)[this._propertyname];
            }
            else
            {
                return null;
            }


        }

        public override bool IsReadOnly
        {
            get { return false; }
        }

        public override Type PropertyType
        {
            get { return this._propertyType; }
        }

        public override void ResetValue(object component)
        {

        }

        public override void SetValue(object component, object value)
        {
            if (component is DynamicEntity)
            {
                // A string is stored whenever the declared type can hold one, and that includes
                // the default object: setting 5 stores "5" and setting null stores "". Other
                // declared types receive the value unchanged, with no conversion.
                if (this.PropertyType.IsAssignableFrom(typeof(string)))
                {

                    ((DynamicEntity)component)[this._propertyname] = (value ?? string.Empty).ToString();
                }
                else
                {
                    ((DynamicEntity)component)[this._propertyname] = value;
                }
            }

        }

        /// <summary>
        /// Together with CanResetValue returning false and an empty ResetValue, this reports no
        /// stored state to serialize or reset.
        /// </summary>
        public override bool ShouldSerializeValue(object component)
        {

            return false;
        }
        
        /// <summary>
        /// Built from the constructor's array on each call. The base constructor was given null, so
        /// this override is the only source of the attributes.
        /// </summary>
        public override System.ComponentModel.AttributeCollection Attributes
        {
            get
            {
                return new System.ComponentModel.AttributeCollection(this._attributes);
            }
        }
    }
}
