// Lorvidex.UI.Interactivity: the attachable behaviours of the validation client's views. The
// namespace stands in no folder; this is written from its callers in 014's UI folder: a behaviour
// serves one element, is told when it is attached to it, detached, and when the element is loaded
// and unloaded, and BehaviorManager finds the behaviour of a given type on an element.
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace Lorvidex.UI.Interactivity
{
    /// <summary>
    /// What BehaviorManager keeps per element, whatever the element type of the behaviour.
    /// </summary>
    public abstract class Behavior
    {
        internal abstract void Attach(FrameworkElement element);

        internal abstract void Detach();
    }

    /// <summary>
    /// A behaviour for elements of type T; subclasses hook the element's events in OnLoaded and
    /// unhook them in OnUnloaded.
    /// </summary>
    public abstract class Behavior<T> : Behavior where T : FrameworkElement
    {
        public T AssociatedObject { get; private set; }

        internal override void Attach(FrameworkElement element)
        {
            this.AssociatedObject = (T)element;
            this.AssociatedObject.Loaded += this.ElementLoaded;
            this.AssociatedObject.Unloaded += this.ElementUnloaded;
            this.OnAttach();
            // An element that is already shown gets no Loaded event any more.
            if (this.AssociatedObject.IsLoaded)
            {
                this.OnLoaded();
            }
        }

        internal override void Detach()
        {
            if (this.AssociatedObject.IsLoaded)
            {
                this.OnUnloaded();
            }
            this.AssociatedObject.Loaded -= this.ElementLoaded;
            this.AssociatedObject.Unloaded -= this.ElementUnloaded;
            this.OnDetach();
            this.AssociatedObject = null;
        }

        private void ElementLoaded(object sender, RoutedEventArgs e)
        {
            this.OnLoaded();
        }

        private void ElementUnloaded(object sender, RoutedEventArgs e)
        {
            this.OnUnloaded();
        }

        protected virtual void OnAttach()
        {
        }

        protected virtual void OnDetach()
        {
        }

        protected virtual void OnLoaded()
        {
        }

        protected virtual void OnUnloaded()
        {
        }
    }

    /// <summary>
    /// Keeps the behaviours attached to an element in an attached property of that element.
    /// </summary>
    public static class BehaviorManager
    {
        private static readonly DependencyProperty BehaviorsProperty =
            DependencyProperty.RegisterAttached("Behaviors", typeof(List<Behavior>), typeof(BehaviorManager));

        public static void Attach(FrameworkElement element, Behavior behavior)
        {
            List<Behavior> behaviors = (List<Behavior>)element.GetValue(BehaviorsProperty);
            if (behaviors == null)
            {
                behaviors = new List<Behavior>();
                element.SetValue(BehaviorsProperty, behaviors);
            }
            behaviors.Add(behavior);
            behavior.Attach(element);
        }

        public static void Detach(FrameworkElement element, Behavior behavior)
        {
            List<Behavior> behaviors = (List<Behavior>)element.GetValue(BehaviorsProperty);
            if (behaviors != null && behaviors.Remove(behavior))
            {
                behavior.Detach();
            }
        }

        /// <summary>
        /// The first behaviour of type T on the element itself, or null; parents are not searched.
        /// </summary>
        public static T GetTypedBehavior<T>(FrameworkElement element) where T : Behavior
        {
            List<Behavior> behaviors = (List<Behavior>)element.GetValue(BehaviorsProperty);
            return behaviors == null ? null : behaviors.OfType<T>().FirstOrDefault();
        }
    }
}
