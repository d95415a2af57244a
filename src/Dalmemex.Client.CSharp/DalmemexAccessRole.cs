using System.Collections.Generic;
using System.Linq;
using Dalmemex.Client.CSharp.DalmemexUserGroupServiceV2;

namespace Dalmemex.Client.CSharp
{
    /// <summary>
    /// An access role as the user and group service returns it: its name, description, members
    /// and the resources it grants access to.
    /// </summary>
    public class DalmemexAccessRole
    {
        public string Name { get; set; }
        public string Description { get; set; }
        public List<DalmemexAccessRoleMember> Users { get; set; }
        public List<DalmemexAccessRoleMember> Groups { get; set; }
        public List<DalmemexAccessRoleMember> OrganizationalUnits { get; set; }
        public List<DalmemexAccessRoleMember> UserPartitions { get; set; }
        public List<string> Resources { get; set; }

        public DalmemexAccessRole(accessRole role)
        {
            Name = role.name;
            Description = role.description;
            Users = Members(role.users);
            Groups = Members(role.groups);
            OrganizationalUnits = Members(role.organizationalUnits);
            UserPartitions = Members(role.userPartitions);
            Resources = role.resources == null ? new List<string>() : role.resources.Select(r => r.resourceName).ToList();
        }

        private static List<DalmemexAccessRoleMember> Members(accessRoleMember[] members)
        {
            return members == null ? new List<DalmemexAccessRoleMember>() : members.Select(m => new DalmemexAccessRoleMember
            {
                Name = m.name,
                DisplayName = m.displayName,
                Description = m.description,
                Location = m.location,
                UserPartition = m.userPartition
            }).ToList();
        }

        /// <summary>
        /// The header (name and description) that names this role in a resource's role list.
        /// </summary>
        public accessRoleHeader GetAccessRoleHeader()
        {
            return new accessRoleHeader { name = Name, description = Description };
        }
    }
}
