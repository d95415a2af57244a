/*
 * Carries the outgoing and the incoming role to CurrentRoleChanging handlers; setting Cancel keeps
 * the previous role in place.
 */
using System.ComponentModel;

using DalmeVia.Common;

namespace Lorvidex.Services
{
    public class CurrentRoleChangingEventArgs : CancelEventArgs
    {
        public Role PreviosRole { get; internal set; }
        public Role NewRole { get; internal set; }

        public CurrentRoleChangingEventArgs(Role oldRole, Role newRole)
        {
            PreviosRole = oldRole;
            NewRole = newRole;
        }
    }
}
