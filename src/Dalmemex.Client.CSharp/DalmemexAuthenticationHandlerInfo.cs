using System.Collections.Generic;

namespace Dalmemex.Client.CSharp
{
    /// <summary>
    /// An authentication handler of the directory server and the rights of the caller on it.
    /// </summary>
    public class DalmemexAuthenticationHandlerInfo
    {
        public string Name { get; set; }
        public string Description { get; set; }
        public string Class { get; set; }
        public bool Enabled { get; set; }
        public bool CredentialBased { get; set; }
        public int Priority { get; set; }
        public bool PrioritySpecified { get; set; }
        public string[] Scope { get; set; }
        public string[] AuthPrincipalAttrNames { get; set; }
        public List<DalmemexAuthenticationHandlerProperty> Properties { get; set; }
        public bool CreatePermission { get; set; }
        public bool ReadPermission { get; set; }
        public bool UpdatePermission { get; set; }
        public bool DeletePermission { get; set; }
        public bool EnablePermission { get; set; }
    }

    /// <summary>
    /// A setting of an authentication handler.
    /// </summary>
    public class DalmemexAuthenticationHandlerProperty
    {
        public string Key { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public string Value { get; set; }
        public bool Required { get; set; }
        public bool Confidential { get; set; }
        public bool FileBased { get; set; }
        public string FileName { get; set; }
        public string FileExtensions { get; set; }
        public bool KeepOriginal { get; set; }
    }
}
