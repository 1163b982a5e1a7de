// Stand-in for WMI (System.Management), which does not work on Mono. It holds only the members
// that PrintersSettings and Machine call, and keeps this process's Win32_Printer instances.
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace System.Management
{
    /// <summary>
    /// Options of a WMI connection.
    /// </summary>
    public class ConnectionOptions
    {
        public bool EnablePrivileges { get; set; }
    }

    /// <summary>
    /// Path of a WMI namespace or class.
    /// </summary>
    public class ManagementPath
    {
        public ManagementPath(string path)
        {
            Path = path;
        }

        public string Path { get; private set; }

        /// <summary>
        /// The local root\cimv2 namespace.
        /// </summary>
        public static ManagementPath DefaultPath
        {
            get { return new ManagementPath(@"\\.\root\cimv2"); }
        }
    }

    /// <summary>
    /// A WMI namespace to work in.
    /// </summary>
    public class ManagementScope
    {
        public ManagementScope(ManagementPath path, ConnectionOptions options)
        {
        }

        public void Connect()
        {
        }
    }

    /// <summary>
    /// Options to read a WMI class.
    /// </summary>
    public class ObjectGetOptions
    {
    }

    /// <summary>
    /// A WMI class; only Win32_Printer is known.
    /// </summary>
    public class ManagementClass
    {
        public ManagementClass(ManagementScope scope, ManagementPath path, ObjectGetOptions options)
        {
            if (!string.Equals(path.Path, Printers.ClassName, StringComparison.OrdinalIgnoreCase))
                throw new ArgumentException("Unknown WMI class: " + path.Path);
        }

        /// <summary>
        /// A new instance, stored only when Put is called.
        /// </summary>
        public ManagementObject CreateInstance()
        {
            return new ManagementObject(new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase));
        }
    }

    /// <summary>
    /// A property of a WMI object.
    /// </summary>
    public class PropertyData
    {
        readonly IDictionary<string, object> _values;
        readonly string _name;

        internal PropertyData(IDictionary<string, object> values, string name)
        {
            _values = values;
            _name = name;
        }

        public object Value
        {
            get { object value; return _values.TryGetValue(_name, out value) ? value : null; }
            set { _values[_name] = value; }
        }
    }

    /// <summary>
    /// The properties of a WMI object, by name.
    /// </summary>
    public class PropertyDataCollection
    {
        readonly IDictionary<string, object> _values;

        internal PropertyDataCollection(IDictionary<string, object> values)
        {
            _values = values;
        }

        public PropertyData this[string propertyName]
        {
            get { return new PropertyData(_values, propertyName); }
        }
    }

    /// <summary>
    /// A Win32_Printer instance: a copy of the stored one until Put writes it back.
    /// </summary>
    public class ManagementObject
    {
        readonly Dictionary<string, object> _values;

        internal ManagementObject(Dictionary<string, object> values)
        {
            _values = values;
        }

        public PropertyDataCollection Properties
        {
            get { return new PropertyDataCollection(_values); }
        }

        public object this[string propertyName]
        {
            get { return Properties[propertyName].Value; }
        }

        /// <summary>
        /// Adds the instance, or replaces the stored one with the same Name.
        /// </summary>
        public void Put()
        {
            Printers.Put(_values);
        }

        /// <summary>
        /// Removes the stored instance with this Name.
        /// </summary>
        public void Delete()
        {
            Printers.Delete((string)this["Name"]);
        }

        /// <summary>
        /// Runs the Win32_Printer methods SetDefaultPrinter and RenamePrinter.
        /// </summary>
        public void InvokeMethod(string methodName, object[] args)
        {
            string name = (string)this["Name"];
            switch (methodName)
            {
                case "SetDefaultPrinter":
                    Printers.SetDefault(name);
                    break;
                case "RenamePrinter":
                    Printers.Rename(name, (string)args[0]);
                    _values["Name"] = args[0];
                    _values["DeviceID"] = args[0];
                    break;
                default:
                    throw new ArgumentException("Unknown Win32_Printer method: " + methodName);
            }
        }
    }

    /// <summary>
    /// A WQL query.
    /// </summary>
    public class SelectQuery
    {
        public string QueryString { get; set; }
    }

    /// <summary>
    /// Runs a WQL query; only "SELECT * FROM Win32_Printer WHERE Name = '...'" is known.
    /// </summary>
    public class ManagementObjectSearcher
    {
        static readonly Regex ByName = new Regex(
            @"^\s*SELECT\s+\*\s+FROM\s+Win32_Printer\s+WHERE\s+Name\s*=\s*'((?:[^'\\]|\\.)*)'\s*$", RegexOptions.IgnoreCase);

        readonly SelectQuery _query;

        public ManagementObjectSearcher(ManagementScope scope, SelectQuery query)
        {
            _query = query;
        }

        public ManagementObjectCollection Get()
        {
            Match match = ByName.Match(_query.QueryString ?? string.Empty);
            if (!match.Success)
                throw new ArgumentException("Unknown WQL query: " + _query.QueryString);
            string name = Regex.Replace(match.Groups[1].Value, @"\\(.)", "$1");
            return new ManagementObjectCollection(Printers.Find(name));
        }
    }

    /// <summary>
    /// The result of a query.
    /// </summary>
    public class ManagementObjectCollection : IEnumerable<ManagementObject>
    {
        readonly List<ManagementObject> _items;

        internal ManagementObjectCollection(List<ManagementObject> items)
        {
            _items = items;
        }

        public int Count
        {
            get { return _items.Count; }
        }

        public IEnumerator<ManagementObject> GetEnumerator()
        {
            return _items.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    /// <summary>
    /// This process's Win32_Printer instances.
    /// </summary>
    static class Printers
    {
        internal const string ClassName = "Win32_Printer";

        static readonly List<Dictionary<string, object>> _instances = new List<Dictionary<string, object>>();

        static Dictionary<string, object> Copy(Dictionary<string, object> values)
        {
            return new Dictionary<string, object>(values, StringComparer.OrdinalIgnoreCase);
        }

        static bool HasName(Dictionary<string, object> instance, string name)
        {
            object value;
            return instance.TryGetValue("Name", out value) && string.Equals((string)value, name, StringComparison.OrdinalIgnoreCase);
        }

        internal static void Put(Dictionary<string, object> values)
        {
            lock (_instances)
            {
                Delete((string)(values.ContainsKey("Name") ? values["Name"] : null));
                _instances.Add(Copy(values));
            }
        }

        internal static void Delete(string name)
        {
            lock (_instances)
            {
                _instances.RemoveAll(i => HasName(i, name));
            }
        }

        internal static List<ManagementObject> Find(string name)
        {
            lock (_instances)
            {
                return _instances.Where(i => HasName(i, name)).Select(i => new ManagementObject(Copy(i))).ToList();
            }
        }

        internal static void SetDefault(string name)
        {
            lock (_instances)
            {
                foreach (Dictionary<string, object> instance in _instances)
                    instance["Default"] = HasName(instance, name);
            }
        }

        internal static void Rename(string name, string newName)
        {
            lock (_instances)
            {
                foreach (Dictionary<string, object> instance in _instances.Where(i => HasName(i, name)))
                {
                    instance["Name"] = newName;
                    instance["DeviceID"] = newName;
                }
            }
        }
    }
}
