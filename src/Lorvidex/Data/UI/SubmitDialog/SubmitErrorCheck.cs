// SubmitErrorCheck (namespace Lorvidex.Data.UI.SubmitDialog) stands in no folder; written from its
// caller, the business application's submit: the fields whose check failed, each with its messages
// as a tree; OK submits anyway (DialogResult true), Cancel goes back to the document.
namespace Lorvidex.Data.UI.SubmitDialog
{
    using System.Collections.Generic;
    using System.Windows;
    using System.Windows.Controls;

    public class SubmitErrorCheck : Window
    {
        private readonly TreeView tree = new TreeView();

        public SubmitErrorCheck()
        {
            Title = "Check results";
            Width = 480;
            Height = 360;
            WindowStartupLocation = WindowStartupLocation.CenterOwner;

            Button ok = new Button { Content = "Submit", IsDefault = true, Width = 80, Margin = new Thickness(4) };
            ok.Click += delegate { DialogResult = true; };
            Button cancel = new Button { Content = "Cancel", IsCancel = true, Width = 80, Margin = new Thickness(4) };
            StackPanel buttons = new StackPanel { Orientation = Orientation.Horizontal, HorizontalAlignment = HorizontalAlignment.Right };
            buttons.Children.Add(ok);
            buttons.Children.Add(cancel);

            DockPanel panel = new DockPanel { Margin = new Thickness(8) };
            DockPanel.SetDock(buttons, Dock.Bottom);
            panel.Children.Add(buttons);
            panel.Children.Add(tree);
            Content = panel;
        }

        /// <summary>One expanded node per field, its messages as the node's items.</summary>
        public void LoadTreeView(Dictionary<string, List<string>> fieldErrors)
        {
            tree.Items.Clear();
            foreach (KeyValuePair<string, List<string>> field in fieldErrors)
            {
                TreeViewItem node = new TreeViewItem { Header = field.Key, IsExpanded = true };
                foreach (string message in field.Value)
                {
                    node.Items.Add(new TreeViewItem { Header = message });
                }
                tree.Items.Add(node);
            }
        }
    }
}
