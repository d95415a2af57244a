using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using Lorvidex.Data.Events;
using Lorvidex.Data.Properties;
using Microsoft.Practices.Composite.Events;
using Microsoft.Practices.Composite.Presentation.Events;
using Microsoft.Practices.Unity;

namespace Lorvidex.Controls
{
    /// <summary>
    /// Visualizes the user actions of the validation module.
    /// </summary>
    public class UserActionTraceControl : Control
    {
        /// <summary>
        /// CLR static constructor to re-override the style
        /// </summary>
        static UserActionTraceControl()
        {
            // Without this the control would pick up the plain Control template.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(UserActionTraceControl), new FrameworkPropertyMetadata(typeof(UserActionTraceControl)));
        }

        /// <summary>
        /// The action list.
        /// </summary>
        readonly ObservableCollection<UserAction> actions = new ObservableCollection<UserAction>();

        /// <summary>
        /// Initializes a new instance of the <see cref="UserActionTraceControl"/> class.
        /// </summary>
        /// <param name="services">The services.</param>
        public UserActionTraceControl(IUnityContainer services)
        {
            // observe user action event
            services.Resolve<IEventAggregator>().GetEvent<UserActionEvent>().Subscribe(OnUserAction, ThreadOption.UIThread);
            // bind user action list to data context so the list can be in the actual data context of the control and not only
            // in the control's context (which would be more complicated to set up)
            DataContext = actions;
        }

        /// <summary>
        /// Handles the user action event to insert an new entry into the log.
        /// </summary>
        void OnUserAction(UserAction action)
        {
            // Newest action is inserted at index 0, so the list shows the most recent first;
            // entries are never removed.
            actions.Insert(0,action);
        }

        /// <summary>
        /// Returns the header info string
        /// </summary>
        public string HeaderInfo
        {
            get{ return Lorvidex.Data.Properties.Resources.UserActionsAuditTrail; }
        }
    }
}
