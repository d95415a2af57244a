/*
 * Switches the workspace manager to the fields workspace when the attached element is clicked, on
 * a double click, a single click or a mouse-up as SelectMode chooses. The manager comes from the
 * nearest ViewModel DataContext found by walking up the visual tree, and then from the shell
 * application in that view model's service container.
 */
using System.Windows;
using System.Windows.Input;
using Lorvidex.Data;
using System.Windows.Media;
using Lorvidex.UI.Interactivity;
using Microsoft.Practices.Unity;

namespace Lorvidex.UI
{
    public class GotoFieldsBehavior : Behavior<FrameworkElement>
    {
        #region Nested types

        public enum Mode
        {
            DoppelClick = 1,
            SingleClick = 2,
            MouseUp = 3
        }

        #endregion

        #region Public members

        public Mode SelectMode { get; set; }

        #endregion

        #region Methods

        public GotoFieldsBehavior()
        {
            // Mouse-up is the default mode.
            SelectMode = Mode.MouseUp;
        }

        protected override void OnAttach()
        {
            AssociatedObject.MouseLeftButtonDown += OnMouseLeftButtonDown;
            AssociatedObject.MouseLeftButtonUp += OnMouseLeftButtonUp;
        }

        protected override void OnDetach()
        {
            AssociatedObject.MouseLeftButtonDown -= OnMouseLeftButtonDown;
            AssociatedObject.MouseLeftButtonUp -= OnMouseLeftButtonUp;
        }

        private void OnMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (SelectMode != Mode.MouseUp)
            {
                return;
            }

            WorkspaceManager manager = FindWorkspaceManager(AssociatedObject);

            if (manager != null)
            {
                manager.SetActiveItem<Lorvidex.Data.FieldsWorkspace>();
            }
        }

        void OnMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (SelectMode != Mode.DoppelClick && SelectMode != Mode.SingleClick)
            {
                return;
            }

            // ClickCount is 2 on the second press of a double click; the >= test also accepts a
            // triple click, and in single-click mode every press counts.
            int count = (SelectMode == Mode.DoppelClick) ? 2 : 1;

            if (e.ClickCount >= count)
            {
                WorkspaceManager manager = FindWorkspaceManager(AssociatedObject);

                if (manager != null)
                {
                    manager.SetActiveItem<Lorvidex.Data.FieldsWorkspace>();
                }
            }
        }

        public static WorkspaceManager FindWorkspaceManager(FrameworkElement item)
        {
            // Gives null when no element from this one up to the root has a ViewModel DataContext.
            ViewModel vm = FindViewModel(item);

            if (vm == null)
            {
                return null;
            }

            return vm.Services.Resolve<Lorvidex.ShellApplication>().WorkspaceManager;
        }

        public static ViewModel FindViewModel(FrameworkElement item)
        {
            if (item == null)
            {
                return null;
            }

            ViewModel vm = item.DataContext as ViewModel;

            if (vm != null)
            {
                return vm;
            }

            // The recursion stops at the root, or at a parent that is not a FrameworkElement,
            // because the as cast then gives null.
            return FindViewModel(VisualTreeHelper.GetParent(item) as FrameworkElement);
        }
        #endregion
    }
}
