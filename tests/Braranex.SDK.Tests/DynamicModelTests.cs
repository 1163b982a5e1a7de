/*
 * Checks that DynamicEntity and EntityBridge expose their properties through TypeDescriptor, so
 * descriptors can read and write them as data binding would. It also checks that FromEntity and
 * ToEntity copy values between a typed object and a DynamicEntity, and that GetSetInvoker finds a
 * property's getter and setter from a name or from a lambda.
 */
using System;
using System.ComponentModel;
using System.Linq;
using Braranex.SDK.Dynamic.Model;
using Xunit;

namespace Braranex.SDK.Tests
{
    public class DynamicModelTests
    {
        public class Customer
        {
            public string Name { get; set; }
            public int Age { get; set; }
            /// <summary>
            /// Label is read-only and derived from the other two, so it shows later changes and has
            /// no setter to find.
            /// </summary>
            public string Label { get { return Name + "/" + Age; } }
        }

        public class Node
        {
            public Node Parent { get; set; }
        }

        [Fact]
        public void DynamicEntityBindsThroughTypeDescriptor()
        {
            var entity = new DynamicEntity();
            entity["Name"] = "Anna";
            entity["Age"] = 30;

            PropertyDescriptorCollection properties = TypeDescriptor.GetProperties(entity);
            // Properties added by indexer come back in the order they were first set.
            Assert.Equal(new[] { "Name", "Age" }, properties.Cast<PropertyDescriptor>().Select(p => p.Name).ToArray());
            Assert.Equal("Anna", properties["Name"].GetValue(entity));
            properties["Name"].SetValue(entity, null);
            // On an untyped property, null set through the descriptor is stored as an empty
            // string.
            Assert.Equal(string.Empty, entity["Name"]);

            // A property declared as int keeps 5 as an int through SetValue and GetValue.
            var typed = new DynamicEntity(new[] { new DynamicEntityPropertyDescriptor("Age", typeof(int)) });
            PropertyDescriptor age = TypeDescriptor.GetProperties(typed)["Age"];
            age.SetValue(typed, 5);
            Assert.Equal(5, age.GetValue(typed));
        }

        [Fact]
        public void EntityBridgeBindsThroughTypeDescriptor()
        {
            var customer = new Customer { Name = "Anna", Age = 30 };
            var bridge = new EntityBridge(customer);

            PropertyDescriptorCollection properties = TypeDescriptor.GetProperties(bridge);
            // The bridge's property order is not asserted, so the names are sorted before
            // comparing.
            Assert.Equal(new[] { "Age", "Label", "Name" }, properties.Cast<PropertyDescriptor>().Select(p => p.Name).OrderBy(n => n).ToArray());
            Assert.Equal(30, properties["Age"].GetValue(bridge));
            properties["Name"].SetValue(bridge, "Bruno");
            Assert.Equal("Bruno", customer.Name);
            // The bridge reads and writes the wrapped object, so the derived Label already shows
            // the new name: "Bruno/30".
            Assert.Equal("Bruno/30", properties["Label"].GetValue(bridge));
        }

        [Fact]
        public void FromEntityAndToEntityRoundTrip()
        {
            var entity = DynamicEntity.FromEntity(new Customer { Name = "Anna", Age = 30 });
            // FromEntity copies the read-only Label too; ToEntity brings Name and the changed Age
            // 31 back into a new Customer.
            Assert.Equal("Anna/30", entity["Label"]);
            entity["Age"] = 31;

            var customer = DynamicEntity.ToEntity<Customer>(entity);
            Assert.Equal("Anna", customer.Name);
            Assert.Equal(31, customer.Age);
            Assert.Null(DynamicEntity.FromEntity<Customer>(null));
            Assert.Null(DynamicEntity.ToEntity<Customer>(null));
        }

        [Fact]
        public void GetSetInvoker()
        {
            var customer = new Customer { Name = "Anna" };

            var byName = new GetSetInvoker(customer, "Name");
            byName.SetMethod.Invoke(byName.ReferenceClass, new object[] { "Bruno" });
            Assert.Equal("Bruno", customer.Name);

            var node = new Node { Parent = new Node() };
            // The lambda form takes the property name from the member access, here "Parent".
            var byExpression = new GetSetInvoker<Node>(node, () => node.Parent);
            Assert.Equal("Parent", byExpression.PropertyName);
            Assert.Same(node.Parent, byExpression.GetMethod.Invoke(node, null));
            Assert.Equal("Age", new GetSetInvoker<Customer>(customer, () => customer.Age).PropertyName);
            // A read-only property yields a null SetMethod, while a name that is not a property
            // throws ArgumentNullException.
            Assert.Null(new GetSetInvoker(customer, "Label").SetMethod);

            Assert.Throws<ArgumentNullException>(() => new GetSetInvoker(customer, "Missing"));
        }
    }
}
