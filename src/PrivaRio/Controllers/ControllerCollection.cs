/*
 * A typed list of IController objects built on CollectionBase, with lookup helpers and six events
 * raised around clearing, inserting and removing. Every change goes through CollectionBase's List,
 * which calls the OnClear, OnInsert and OnRemove hooks before the change and the matching Complete
 * hooks after it. Those hooks forward to private delegate fields that the event accessors update
 * with a compare-and-exchange loop instead of a lock. Both Add overloads and the copying
 * constructor end in List.Add, so each added controller passes through the same insert hooks.
 */
namespace AlraVia.Cafe.Controllers
{
	using System;
	using System.Collections;
	using AlraVia.Cafe.Model;

	/// <summary>
	/// Collection of controllers.
	/// </summary>
	public class ControllerCollection : CollectionBase
	{
		/// <summary>
		/// Subscriber lists for the six events below; null means no subscriber, and each On
		/// override checks for null before invoking.
		/// </summary>
		private ClearHandler clearing = null;
		private ClearHandler cleared = null;
		private InsertHandler inserting = null;
		private InsertHandler inserted = null;
		private RemoveHandler removing = null;
		private RemoveHandler removed = null;

		/// <summary>
		/// Clearing Event Handler.
		/// </summary>
		public delegate void ClearHandler();

		/// <summary>
		/// Inserting Event Handler.
		/// </summary>
		/// <param name="index">The index.</param>
		/// <param name="controller">The controller.</param>
		public delegate void InsertHandler(int index, IController controller);

		/// <summary>
		/// Removing Event Handler.
		/// </summary>
		/// <param name="index">The index.</param>
		/// <param name="controller">The controller.</param>
		public delegate void RemoveHandler(int index, IController controller);

		/// <summary>
		/// ControllerCollection Constructor.
		/// </summary>
		public ControllerCollection()
		{
		}

		/// <summary>
		/// ControllerCollection Constructor.
		/// </summary>
		/// <param name="controllerCollection">The controller collection.</param>
		public ControllerCollection(ControllerCollection controllerCollection)
		{
			// A new instance has no subscribers yet, so copying raises no Inserting or Inserted
			// events; a null source throws when the foreach starts.
			foreach (IController controller in controllerCollection)
			{
				Add(controller);
			}
		}

		/// <summary>
		/// Add controller to the controller collection.
		/// </summary>
		/// <param name="controller">Controller.</param>
		public int Add(IController controller)
		{
			// Returns the new element's index, e.g. 0 for the first add. CollectionBase's
			// validation rejects a null controller with ArgumentNullException before any hook
			// runs.
			return List.Add(controller);
		}

		/// <summary>
		/// Add controllers to the controller collection.
		/// </summary>
		/// <param name="controllers">Controllers.</param>
		public void Add(IController[] controllers)
		{
			// Elements are added in array order, with one Inserting/Inserted pair each; if one add
			// throws, the ones before it stay in the list.
			foreach (IController controller in controllers)
			{
				Add(controller);
			}
		}

		/// <summary>
		/// Contains controller in collection.
		/// </summary>
		/// <param name="controller">Controller.</param>
		/// <returns>True if collection contains controller.</returns>
		public bool Contains(IController controller)
		{
			return List.Contains(controller);
		}

		/// <summary>
		/// Gets index for specified controller.
		/// </summary>
		/// <param name="controller">Controller.</param>
		/// <returns>Index of controller.</returns>
		public int IndexOf(IController controller)
		{
			return List.IndexOf(controller);
		}

		/// <summary>
		/// Inserts controller into collection at specified index.
		/// </summary>
		/// <param name="index">The index.</param>
		/// <param name="controller">The controller.</param>
		public void Insert(int index, IController controller)
		{
			// Valid indexes run from 0 to Count inclusive; anything else makes CollectionBase
			// throw ArgumentOutOfRangeException.
			List.Insert(index, controller);
		}

		/// <summary>
		/// Removes controller from collection.
		/// </summary>
		/// <param name="controller">The controller.</param>
		public void Remove(IController controller)
		{
			// CollectionBase throws ArgumentException when the controller is not in the list, so
			// callers must check Contains first if absence is possible.
			List.Remove(controller);
		}

		/// <summary>
		/// Gets controller at index.
		/// </summary>
		public IController this[int index]
		{
			get
			{
				// The as cast yields null rather than throwing for an entry that is not an
				// IController; an out-of-range index still throws.
				return List[index] as IController;
			}
		}

		/// <summary>
		/// Gets controller for model item passed (null if visual controller doesn't exist)
		/// </summary>
		public IController FindModelItem(IModelItem modelItem)
		{
			// Linear scan that compares model items by reference and returns the first match, or
			// null for no match or an empty collection.
			foreach (IController controller in this)
			{
				if (controller.ModelItem == modelItem)
				{
					return controller;
				}
			}
			return null;
		}

		/// <summary>
		/// Gets controller for model item runtime id passed (null if visual controller doesn't exist)
		/// </summary>
		public IController FindModelItemRuntimeId(string runtimeId)
		{
			foreach (IController controller in this)
			{
				// Every controller needs a non-null ModelItem here; the first one whose RuntimeId
				// string equals runtimeId wins.
				if (controller.ModelItem.RuntimeId == runtimeId)
				{
					return controller;
				}
			}
			return null;
		}

		/// <summary>
		/// Compare controller collections for equality
		/// </summary>
		/// <returns>True if collections are equal</returns>
		public bool Equals(ControllerCollection controllerCollection)
		{
			// Set-style comparison in both directions: order and duplicates are ignored, so {A, A,
			// B} equals {B, A}. A null argument throws.
			foreach (IController controller in this)
			{
				if (!controllerCollection.Contains(controller))
				{
					return false;
				}
			}
			foreach (IController controller in controllerCollection)
			{
				if (!Contains(controller))
				{
					return false;
				}
			}

			return true;
		}

		/// <summary>
		/// Determines if controller collection contains like controllers.
		/// </summary>
		/// <returns>True if controllers are like.</returns>
		public bool IsHomogeneous()
		{
			// Empty and single-element collections count as homogeneous.
			if (Count <= 1)
			{
				return true;
			}

			// The first controller's full runtime type name becomes the reference, so a subclass
			// instance next to its base class makes the result false.
			string controllerTypeName = null;

			foreach (IController controller in this)
			{
				if (controllerTypeName == null)
				{
					controllerTypeName = controller.GetType().FullName;
				}
				else if (controllerTypeName != controller.GetType().FullName)
				{
					return false;
				}
			}

			return true;
		}

		/// <summary>
		/// Each accessor reads the current delegate, builds a combined or reduced copy, and stores
		/// it only if the field still holds what was read; otherwise CompareExchange returns the
		/// newer value and the loop retries. Delegates are immutable, so readers never see a
		/// half-updated list.
		/// </summary>
		public event ClearHandler Clearing
		{
			add
			{
				ClearHandler original;
				ClearHandler workingCopy;

				do
				{
					original = this.clearing;
					workingCopy = (ClearHandler)System.Delegate.Combine(original, value);
				}
				while (original != System.Threading.Interlocked.CompareExchange(ref this.clearing, workingCopy, original));
			}
			remove
			{
				ClearHandler original;
				ClearHandler workingCopy;

				do
				{
					original = this.clearing;
					// Removing a handler that was never added leaves the list unchanged; removing
					// the last one leaves the field null.
					workingCopy = (ClearHandler)System.Delegate.Remove(original, value);
				}
				while (original != System.Threading.Interlocked.CompareExchange(ref this.clearing, workingCopy, original));
			}
		}

		/// <summary>
		/// Same retry loop as Clearing, on the cleared field.
		/// </summary>
		public event ClearHandler Cleared
		{
			add
			{
				ClearHandler original;
				ClearHandler workingCopy;

				do
				{
					original = this.cleared;
					workingCopy = (ClearHandler)System.Delegate.Combine(original, value);
				}
				while (original != System.Threading.Interlocked.CompareExchange(ref this.cleared, workingCopy, original));
			}
			remove
			{
				ClearHandler original;
				ClearHandler workingCopy;

				do
				{
					original = this.cleared;
					workingCopy = (ClearHandler)System.Delegate.Remove(original, value);
				}
				while (original != System.Threading.Interlocked.CompareExchange(ref this.cleared, workingCopy, original));
			}
		}

		/// <summary>
		/// Same retry loop, on the inserting field; subscribers run before the element is stored.
		/// </summary>
		public event InsertHandler Inserting
		{
			add
			{
				InsertHandler original;
				InsertHandler workingCopy;

				do
				{
					original = this.inserting;
					workingCopy = (InsertHandler)System.Delegate.Combine(original, value);
				}
				while (original != System.Threading.Interlocked.CompareExchange(ref this.inserting, workingCopy, original));
			}
			remove
			{
				InsertHandler original;
				InsertHandler workingCopy;

				do
				{
					original = this.inserting;
					workingCopy = (InsertHandler)System.Delegate.Remove(original, value);
				}
				while (original != System.Threading.Interlocked.CompareExchange(ref this.inserting, workingCopy, original));
			}
		}

		/// <summary>
		/// Same retry loop, on the inserted field; subscribers run after the element is stored.
		/// </summary>
		public event InsertHandler Inserted
		{
			add
			{
				InsertHandler original;
				InsertHandler workingCopy;

				do
				{
					original = this.inserted;
					workingCopy = (InsertHandler)System.Delegate.Combine(original, value);
				}
				while (original != System.Threading.Interlocked.CompareExchange(ref this.inserted, workingCopy, original));
			}
			remove
			{
				InsertHandler original;
				InsertHandler workingCopy;

				do
				{
					original = this.inserted;
					workingCopy = (InsertHandler)System.Delegate.Remove(original, value);
				}
				while (original != System.Threading.Interlocked.CompareExchange(ref this.inserted, workingCopy, original));
			}
		}

		/// <summary>
		/// Same retry loop, on the removing field; Clear does not raise this per element.
		/// </summary>
		public event RemoveHandler Removing
		{
			add
			{
				RemoveHandler original;
				RemoveHandler workingCopy;

				do
				{
					original = this.removing;
					workingCopy = (RemoveHandler)System.Delegate.Combine(original, value);
				}
				while (original != System.Threading.Interlocked.CompareExchange(ref this.removing, workingCopy, original));
			}
			remove
			{
				RemoveHandler original;
				RemoveHandler workingCopy;

				do
				{
					original = this.removing;
					workingCopy = (RemoveHandler)System.Delegate.Remove(original, value);
				}
				while (original != System.Threading.Interlocked.CompareExchange(ref this.removing, workingCopy, original));
			}
		}

		/// <summary>
		/// Same retry loop, on the removed field.
		/// </summary>
		public event RemoveHandler Removed
		{
			add
			{
				RemoveHandler original;
				RemoveHandler workingCopy;

				do
				{
					original = this.removed;
					workingCopy = (RemoveHandler)System.Delegate.Combine(original, value);
				}
				while (original != System.Threading.Interlocked.CompareExchange(ref this.removed, workingCopy, original));
			}
			remove
			{
				RemoveHandler original;
				RemoveHandler workingCopy;

				do
				{
					original = this.removed;
					workingCopy = (RemoveHandler)System.Delegate.Remove(original, value);
				}
				while (original != System.Threading.Interlocked.CompareExchange(ref this.removed, workingCopy, original));
			}
		}

		/// <summary>
		/// Clear calls this before emptying the list, so Clearing subscribers still see the old
		/// contents; no per-element remove events follow.
		/// </summary>
		protected override void OnClear()
		{
			if (clearing != null)
			{
				clearing();
			}
		}

		protected override void OnClearComplete()
		{
			if (cleared != null)
			{
				cleared();
			}
		}

		/// <summary>
		/// Runs before the element enters the list; an exception from a subscriber cancels the
		/// insert. The cast throws for a non-IController value only when subscribers exist.
		/// </summary>
		protected override void OnInsert(int index, object value)
		{
			if (inserting != null)
			{
				inserting(index, (IController)value);
			}
		}

		/// <summary>
		/// If a subscriber throws here, CollectionBase takes the element back out before
		/// rethrowing.
		/// </summary>
		protected override void OnInsertComplete(int index, object value)
		{
			if (inserted != null)
			{
				inserted(index, (IController)value);
			}
		}

		/// <summary>
		/// The index is the element's position before removal, and a throwing subscriber leaves it
		/// in place.
		/// </summary>
		protected override void OnRemove(int index, object value)
		{
			if (removing != null)
			{
				removing(index, (IController)value);
			}
		}

		/// <summary>
		/// If a subscriber throws here, CollectionBase reinserts the element at its old index
		/// before rethrowing.
		/// </summary>
		protected override void OnRemoveComplete(int index, object value)
		{
			if (removed != null)
			{
				removed(index, (IController)value);
			}
		}
	}
}
