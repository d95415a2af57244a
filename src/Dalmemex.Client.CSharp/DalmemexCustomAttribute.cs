namespace Dalmemex.Client.CSharp
{
    /// <summary>
    /// A custom attribute of a user or group: name, type and value.
    /// </summary>
    public class DalmemexCustomAttribute : IDalmemexCustomAttribute
    {
        public string Name { get; private set; }
        public string Type { get; private set; }
        public string Value { get; private set; }

        public DalmemexCustomAttribute(string name, string type, string value)
        {
            Name = name;
            Type = type;
            Value = value;
        }
    }
}
