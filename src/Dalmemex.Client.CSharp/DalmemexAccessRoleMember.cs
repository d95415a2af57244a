namespace Dalmemex.Client.CSharp
{
    /// <summary>
    /// A member (user, group, organizational unit or partition) of an access role.
    /// </summary>
    public class DalmemexAccessRoleMember
    {
        public string Name { get; set; }
        public string DisplayName { get; set; }
        public string Description { get; set; }
        public string Location { get; set; }
        public string UserPartition { get; set; }
    }
}
