/*
 * Contract for shared role state: the current user and role, flags telling whether each has been
 * set, change events including a cancellable one before a role switch, and several per-role
 * settings.
 */
using System;

using DalmeVia.Common;

namespace Lorvidex.Services
{
    public interface IRoleService
    {
        event EventHandler<EventArgs> RolePropertiesChanged;

        event EventHandler<EventArgs> CurrentRoleChanged;

        event EventHandler<CurrentRoleChangingEventArgs> CurrentRoleChanging;

        Role CurrentUser { get; }

        Role CurrentRole { set; get; }

        bool HasCurrentUser { get; }

        bool HasCurrentRole { get; }

        bool SAPValiInCust { set; get; }

        bool ClickToSubmit { set; get; }

        int TabKey { set; get; }

        bool DeactivatePolling { set; get; }
    }
}
