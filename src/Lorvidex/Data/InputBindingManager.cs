/*
 * Lets an InputBinding's Command be set through an attached property, so the value can come from a
 * binding. Each change is copied into InputBinding.Command.
 */
using System.Windows;
using System.Windows.Input;

namespace Lorvidex.Data
{
    public static class InputBindingManager 
    {
        public static ICommand GetCommand(DependencyObject sender)
        {
            return (ICommand)sender.GetValue(CommandProperty);
        }
        public static void SetCommand(DependencyObject sender, ICommand command)
        {
            sender.SetValue(CommandProperty, command);
        }

        public static readonly DependencyProperty CommandProperty =
            DependencyProperty.RegisterAttached("Command", typeof(ICommand), typeof(InputBindingManager),
            new PropertyMetadata(OnCommandInvalidated));

        private static void OnCommandInvalidated(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs e)
        {
            // The target must be an InputBinding; any other type throws on this cast.
            InputBinding ib = (InputBinding)dependencyObject;
            if (ib == null) 
                return;

            // A null or non-ICommand new value clears Command.
            ib.Command = e.NewValue as ICommand; 
        }
    }
}
