/*
 * Registers the attached element with the nearest NavigationManagerBehavior found up the visual
 * tree when the element loads, and unregisters it when it unloads, holding the manager only
 * through a weak reference.
 */
using System.Windows;
using Lorvidex.Services;
using Lorvidex.UI.Interactivity;
using System.Windows.Media;

namespace Lorvidex.UI
{
	/// <summary>
	/// Behavior for an item to be listed by <b>NavigationManagerBehavior</b>
	/// </summary>
	public class NavigationItemBehavior : Behavior<FrameworkElement>
	{
		public NavigationItemBehavior()
		{

		}

		void Register()
		{
			var manager = GetManager(AssociatedObject);
			if (manager != null)
			{
				manager.RegisterItem(AssociatedObject, AssociatedObject.DataContext);
				// Set only when a manager was found, so Unregister does nothing if registration
				// never happened or the manager was collected.
				managerReference = new System.WeakReference(manager);
			}
		}

		void Unregister()
		{
			if (managerReference != null && managerReference.Target is NavigationManagerBehavior)
				((NavigationManagerBehavior)managerReference.Target).UnregisterItem(AssociatedObject, AssociatedObject.DataContext);
		}

		protected override void OnLoaded()
		{
			base.OnLoaded();
			Register();
		}

		protected override void OnUnloaded()
		{
			base.OnUnloaded();
			Unregister();
		}

		/// <summary>
		/// Checks the element itself first, then each visual parent in turn, and returns null past
		/// the root.
		/// </summary>
		public static NavigationManagerBehavior GetManager(DependencyObject item)
		{
			if (item == null) return null;

			if (item is FrameworkElement)
			{
				var manager = BehaviorManager.GetTypedBehavior<NavigationManagerBehavior>((FrameworkElement)item);
				if (manager != null) return manager;
			}
			
			return GetManager(VisualTreeHelper.GetParent(item));
		}

		private System.WeakReference managerReference;
	}
}
