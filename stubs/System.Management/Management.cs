// Stand-in for WMI, the Windows host's management service, behind the System.Management types that
// the system information libraries call; they reference it off Windows, as Mono's own
// System.Management throws NotImplementedException. It is not WMI: it serves the instances written
// in the text file that the environment variable WMI_DATA names, read anew at each query, and
// evaluates "SELECT a, b FROM Class" and "SELECT * FROM Class" itself.
//
// The file: each instance is a section headed [Class], or [namespace\Class] outside root\cimv2,
// followed by one Name=value a line; an array property takes one Name[]=value line an element.
// A section with no lines names a class that has no instances. Lines starting with # are comments.
// Class, namespace and property names match without regard to case, as in WMI.
namespace System.Management
{
    using System.Collections;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Text.RegularExpressions;

    public class ManagementException : SystemException
    {
        public ManagementException(string message) : base(message) { }
    }

    public class ManagementPath
    {
        public ManagementPath(string path) { Path = path; }

        public string Path { get; private set; }
    }

    public class ManagementScope
    {
        public ManagementScope(string path) : this(new ManagementPath(path)) { }

        public ManagementScope(ManagementPath path) { Path = path; }

        public ManagementPath Path { get; private set; }

        /// <summary>The namespace: the path less a leading \\machine\ part.</summary>
        internal string Namespace { get { return Regex.Replace(Path.Path, @"^\\\\[^\\]*\\", ""); } }
    }

    public class ObjectQuery
    {
        public ObjectQuery(string language, string query) { QueryString = query; }

        public string QueryString { get; private set; }
    }

    public class SelectQuery : ObjectQuery
    {
        public SelectQuery(string query) : base("WQL", query) { }
    }

    public class PropertyData
    {
        internal PropertyData(string name, object value) { Name = name; Value = value; }

        public string Name { get; private set; }

        public object Value { get; internal set; }
    }

    public class PropertyDataCollection : IEnumerable
    {
        private readonly List<PropertyData> properties;

        internal PropertyDataCollection(List<PropertyData> properties) { this.properties = properties; }

        public int Count { get { return properties.Count; } }

        public PropertyData this[string propertyName]
        {
            get
            {
                PropertyData property = properties.Find(p => Repository.Same(p.Name, propertyName));
                if (property == null)
                    throw new ManagementException("Not found: " + propertyName);
                return property;
            }
        }

        public IEnumerator GetEnumerator() { return properties.GetEnumerator(); }
    }

    public class ManagementObject
    {
        internal ManagementObject(List<PropertyData> properties) { Properties = new PropertyDataCollection(properties); }

        public PropertyDataCollection Properties { get; private set; }

        public object GetPropertyValue(string propertyName) { return Properties[propertyName].Value; }
    }

    public class ManagementObjectCollection : IEnumerable, IDisposable
    {
        private readonly List<ManagementObject> objects;

        internal ManagementObjectCollection(List<ManagementObject> objects) { this.objects = objects; }

        public int Count { get { return objects.Count; } }

        public IEnumerator GetEnumerator() { return objects.GetEnumerator(); }

        public void Dispose() { }
    }

    public class ManagementClass : IDisposable
    {
        private readonly string className;

        public ManagementClass(string path) { className = path; }

        public ManagementObjectCollection GetInstances() { return Repository.Instances(Repository.DefaultNamespace, className, null); }

        public void Dispose() { }
    }

    public class ManagementObjectSearcher : IDisposable
    {
        private static readonly Regex Select = new Regex(@"^\s*SELECT\s+(.+?)\s+FROM\s+(\w+)\s*$", RegexOptions.IgnoreCase);
        private readonly ManagementScope scope;
        private readonly ObjectQuery query;

        public ManagementObjectSearcher(ObjectQuery query) : this(new ManagementScope(Repository.DefaultNamespace), query) { }

        public ManagementObjectSearcher(ManagementScope scope, ObjectQuery query)
        {
            this.scope = scope;
            this.query = query;
        }

        public ManagementObjectCollection Get()
        {
            Match match = Select.Match(query.QueryString);
            if (!match.Success)
                throw new ManagementException("Invalid query: " + query.QueryString);
            string columns = match.Groups[1].Value.Trim();
            string[] names = columns == "*" ? null : columns.Split(',').Select(n => n.Trim()).ToArray();
            return Repository.Instances(scope.Namespace, match.Groups[2].Value, names);
        }

        public void Dispose() { }
    }

    /// <summary>
    /// Reads the instances of one class from the data file.
    /// </summary>
    internal static class Repository
    {
        internal const string DataVariable = "WMI_DATA";
        internal const string DefaultNamespace = @"root\cimv2";

        internal static bool Same(string a, string b)
        {
            return string.Equals(a, b, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Each instance of the class, with just the named properties in their order (null for one
        /// that the instance lacks), or all of them when no names are given. A class that the file
        /// does not name throws, as WMI does for an invalid class.
        /// </summary>
        internal static ManagementObjectCollection Instances(string nameSpace, string className, string[] names)
        {
            string path = Environment.GetEnvironmentVariable(DataVariable);
            if (string.IsNullOrEmpty(path) || !File.Exists(path))
                throw new ManagementException("No WMI data: " + DataVariable + " names no file");
            bool classFound = false;
            List<List<PropertyData>> instances = new List<List<PropertyData>>();
            List<PropertyData> current = null;
            foreach (string text in File.ReadAllLines(path))
            {
                string line = text.Trim();
                if (line.Length == 0 || line.StartsWith("#"))
                    continue;
                if (line.StartsWith("[") && line.EndsWith("]"))
                {
                    string header = line.Substring(1, line.Length - 2);
                    int slash = header.LastIndexOf('\\');
                    bool match = Same(header.Substring(slash + 1), className)
                        && Same(slash < 0 ? DefaultNamespace : header.Substring(0, slash), nameSpace);
                    classFound |= match;
                    current = match ? new List<PropertyData>() : null;
                    if (match)
                        instances.Add(current);
                    continue;
                }
                if (current == null)
                    continue;
                int equals = line.IndexOf('=');
                string name = line.Substring(0, equals).Trim();
                string value = line.Substring(equals + 1).Trim();
                if (!name.EndsWith("[]"))
                {
                    current.Add(new PropertyData(name, value));
                    continue;
                }
                name = name.Substring(0, name.Length - 2);
                PropertyData array = current.Find(p => Same(p.Name, name));
                if (array == null)
                    current.Add(new PropertyData(name, new string[] { value }));
                else
                    array.Value = ((string[])array.Value).Concat(new string[] { value }).ToArray();
            }
            if (!classFound)
                throw new ManagementException("Invalid class: " + className);
            return new ManagementObjectCollection(instances.Where(i => i.Count > 0)
                .Select(i => new ManagementObject(names == null ? i
                    : names.Select(n => i.Find(p => Same(p.Name, n)) ?? new PropertyData(n, null)).ToList()))
                .ToList());
        }
    }
}
