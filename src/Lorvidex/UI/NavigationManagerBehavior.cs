using System;
using System.Collections.Generic;
using System.Linq;
using Lorvidex.UI.Interactivity;
using System.Windows;
using Lorvidex.Services;
using Lorvidex.Data;
using System.Windows.Controls;
using System.Windows.Threading;

namespace Lorvidex.UI
{
	/// <summary>
	/// Behavior for a container to maintain a list of all child items with NavigationItemBehavior attached
	/// </summary>
	public class NavigationManagerBehavior : Behavior<FrameworkElement>
	{
		public event System.EventHandler<NavigationManagerBehaviorItemsChangedEventArgs> ItemsChanged;

		/// <summary>
		/// The collection of displayed items
		/// </summary>
		public List<FrameworkElement> Items { get; } = new List<FrameworkElement>();

		public NavigationManagerBehavior()
		{
		}

		protected override void OnAttach()
		{
			var viewModel = AssociatedObject.DataContext as Lorvidex.Data.ViewModel;
			if(viewModel != null)
			{
				logger = viewModel.Logger;			
			}
		}

		protected override void OnDetach()
		{

		}

		/// <summary>
		/// Items are appended in load order and nothing checks for duplicates, so an element that
		/// loads twice without unloading is listed twice.
		/// </summary>
		public void RegisterItem(FrameworkElement ui, object data)
		{
			Items.Add(ui);
			
			if (ItemsChanged != null)
				ItemsChanged.Invoke(this, new NavigationManagerBehaviorItemsChangedEventArgs(NavigationManagerBehaviorItemsChangedEventArgs.ChangeType.Add));
		}

		public void UnregisterItem(FrameworkElement ui, object data)
		{
			// ItemsChanged is raised with Remove even when the element was not in the list.
			if (Items.Contains(ui))
				Items.Remove(ui);

			if (ItemsChanged != null)
				ItemsChanged.Invoke(this, new NavigationManagerBehaviorItemsChangedEventArgs(NavigationManagerBehaviorItemsChangedEventArgs.ChangeType.Remove));
		}

		private ILoggerService logger;
	}

	/// <summary>
	/// Event arguments used in the <see cref="NavigationManagerBehavior.ItemsChanged"/> event.
	/// </summary>
	public class NavigationManagerBehaviorItemsChangedEventArgs : EventArgs
	{
		/// <summary>
		/// Named constants to use to differentiate types of changes to the
		/// item list.
		/// </summary>
		public enum ChangeType
		{
			/// <summary>
			/// Default value; RegisterItem and UnregisterItem never raise the event with it.
			/// </summary>
			None,

			/// <summary>
			/// An item was added to the collection.
			/// </summary>
			Add,

			/// <summary>
			/// An item was removed from the collection.
			/// </summary>
			Remove
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="NavigationManagerBehaviorItemsChangedEventArgs"/> class
		/// </summary>
		/// <param name="changeType">The type of change</param>
		public NavigationManagerBehaviorItemsChangedEventArgs(ChangeType changeType)
		{
			Type = changeType;
		}

		/// <summary>
		/// Gets the type of change
		/// </summary>
		public ChangeType Type { get; }
	}
}
