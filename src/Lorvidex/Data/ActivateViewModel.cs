/*
 * Ties a ViewModel's Activate and Deactivate calls to the load lifetime of the FrameworkElement it
 * is attached to. Loaded and Unloaded activate and deactivate whichever view model is current at
 * that moment. Changing the value on an already loaded element swaps activation at once, because
 * Loaded will not fire again.
 */
using System.Windows;
using System.Windows.Controls;
using Lorvidex.Commands;

namespace Lorvidex.Data
{
    public static class ActivateViewModel
    {
        public static ViewModel GetViewModel(DependencyObject sender)
        {
            return (ViewModel)sender.GetValue(ViewModelProperty);
        }
        public static void SetViewModel(DependencyObject sender, ViewModel viewModel)
        {
            sender.SetValue(ViewModelProperty, viewModel);
        }

        public static readonly DependencyProperty ViewModelProperty =
            DependencyProperty.RegisterAttached("ViewModel", typeof(ViewModel), typeof(ActivateViewModel),
                new PropertyMetadata(OnViewModelInvalidated));

        #region Event Handler
        private static void OnViewModelInvalidated(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs e)
        {
            // Only FrameworkElements are supported; any other target throws on this cast.
            FrameworkElement frameworkElement = (FrameworkElement)dependencyObject;
        
            // Handlers are added only on a null-to-value change and removed only on a
            // value-to-null change. Replacing one view model with another therefore keeps a single
            // subscription.
            if (e.OldValue == null && e.NewValue != null)
            {
                frameworkElement.Loaded += OnElementLoaded;
                frameworkElement.Unloaded += OnElementUnloaded;
            }
            
            if (e.OldValue != null && e.NewValue == null)
            {
                frameworkElement.Loaded -= OnElementLoaded;
                frameworkElement.Unloaded -= OnElementUnloaded;
            }

            if (frameworkElement.IsLoaded)
            {
                if (e.OldValue != null)
                    ((ViewModel)e.OldValue).Deactivate();

                if (e.NewValue != null)
                    ((ViewModel)e.NewValue).Activate();
            }
        }

        private static void OnElementLoaded(object sender, RoutedEventArgs e)
        {
            // Reads the property when the event fires, so it activates the current view model, not
            // the one present when the handler was added.
            GetViewModel((FrameworkElement)sender).Activate();
        }

        private static void OnElementUnloaded(object sender, RoutedEventArgs e)
        {
            GetViewModel((FrameworkElement)sender).Deactivate();
        }
        #endregion
    }
}
