/*
 * A composite presentation event whose payload is a UserAction.
 */
using Microsoft.Practices.Composite.Presentation.Events;

namespace Lorvidex.Data.Events
{
    public class UserActionEvent : CompositePresentationEvent<UserAction>
    {
    }
}
