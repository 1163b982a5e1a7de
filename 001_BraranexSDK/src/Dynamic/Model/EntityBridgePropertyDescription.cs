/*
 * Exposes one named property of an EntityBridge to TypeDescriptor-based code. Each read or write
 * takes the IGetSetInvoker that the bridge's indexer returns for the name and calls its accessor
 * by reflection on the invoker's ReferenceClass.
 */
using System;


namespace Braranex.SDK.Dynamic.Model
{
    
    public class EntityBridgePropertyDescription : System.ComponentModel.PropertyDescriptor
    {
        private string _propertyname = string.Empty;
        private Type _propertyType = typeof(object);

        public EntityBridgePropertyDescription(string name)
            : base(name, null)
        {
            this._propertyname = name;
        }

        public override bool CanResetValue(object component)
        {
            return false;
        }

        public override Type ComponentType
        {
            get
            {
                return typeof(EntityBridge);
            }
        }

        public override object GetValue(object component)
        {

            // Other components read as null and are ignored by SetValue.
            if (component is EntityBridge)
            {
                IGetSetInvoker bridge = ((EntityBridge)component)[_propertyname];
                // MethodInfo.Invoke wraps an exception thrown by the accessor in a
                // TargetInvocationException.
                return bridge.GetMethod.Invoke(bridge.ReferenceClass, null);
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
            // No constructor sets the type, so it is always object.
            get { return this._propertyType; }
        }

        public override void ResetValue(object component)
        {

        }

        public override void SetValue(object component, object value)
        {
            if (component is EntityBridge)
            {
                IGetSetInvoker bridge = ((EntityBridge)component)[_propertyname];
                bridge.SetMethod.Invoke(bridge.ReferenceClass, new object[]{ value});
            }

        }

        public override bool ShouldSerializeValue(object component)
        {

            return false;
        }
    }
}
