using System;
using System.Collections;
using AlraVia.Cafe.Controllers;

namespace AlraVia.Cafe
{
	public sealed class Hierarchy
	{
		private Hierarchy()
		{
		}

		/// <summary>
		/// Iterates the view controller hierarchy applying the specified function.
		/// </summary>
		/// <param name="controller">Controller to iterate the hierarchy from.</param>
		/// <param name="func">Function to apply to the controller.</param>
		/// <param name="expandAll">Expands all children, not just those showing expanded in UI.</param>
		public static void IterateViewControllerHierarchy(IController controller, Func func, bool expandAll)
		{
			// Iterate the controller at the specified level.
			func.Execute(controller);

			// Iterate the views for this controller.
			{
				// Views are visited after the controller itself and before any child controllers,
				// so func sees a controller before anything beneath it.
				IEnumerator views = controller.Views.GetEnumerator();

				while (views.MoveNext())
				{
					func.Execute(views.Current as Views.IView);
				}
			}

			// Iterate the controllers children for this controller.
			{
				AbstractController abstractController = controller as AbstractController;

				// Unless expandAll is set, only AbstractController instances whose
				// ChildrenExpanded is true are descended into; other IController types never have
				// their children visited.
				if (expandAll || abstractController != null && abstractController.ChildrenExpanded)
				{
					IEnumerator children = controller.Children.GetEnumerator();

					while (children.MoveNext())
					{
						IterateViewControllerHierarchy(children.Current as IController, func, expandAll);
					}
				}
			}
		}

		/// <summary>
		/// Iterates the descriptor hierarchy.
		/// </summary>
		/// <param name="itemDescriptor">Descriptor to iterate the hierarchy from.</param>
		/// <param name="func">Function to apply to the controller.</param>
		/// <param name="objects">A Collection representing where the object has been before in the graph.</param>
		public static void IterateDescriptorHierarchy(Config.ItemDescriptor itemDescriptor, Func func, ArrayList objects)
		{
			// Callers may pass null; a fresh list is created so the recursive calls share a single
			// path list.
			if (objects == null)
			{
				objects = new ArrayList();
			}

			// Descriptors that are neither controller nor view descriptors are skipped entirely
			// and func is not called for them.
			if (itemDescriptor is Config.ControllerDescriptor || itemDescriptor is Config.ViewDescriptor) 
			{
				// Iterate the controller at the specified level.
				func.Objects = objects;
				func.Execute(itemDescriptor);
				objects.Add(itemDescriptor);

				// Iterate the controller or view descriptor.
				if (itemDescriptor is Config.ControllerDescriptor)
				{
					Config.ControllerDescriptor controllerDescriptor = (itemDescriptor as Config.ControllerDescriptor);

					// Iterate any child view descriptors for this controller.
					foreach (Config.ViewDescriptor viewDescriptor in controllerDescriptor.ViewDescriptors)
					{
						// The contains check stops cycles in the descriptor graph: a descriptor
						// already on the current path is not entered again.
						if (!objects.Contains(viewDescriptor))
						{
							IterateDescriptorHierarchy(viewDescriptor, func, objects);
						}
					}

					// Iterate any child controller descriptors for this controller.
					foreach (Config.ControllerDescriptor childDescriptor in controllerDescriptor.Children)
					{
						if (!objects.Contains(childDescriptor))
						{
							IterateDescriptorHierarchy(childDescriptor, func, objects);
						}
					}
				}
				else if (itemDescriptor is Config.ViewDescriptor)
				{
					Config.ViewDescriptor viewDescriptor = (itemDescriptor as Config.ViewDescriptor);

					// Iterate any child view descriptors for this view.
					foreach (Config.ViewDescriptor childDescriptor in viewDescriptor.ViewDescriptors)
					{
						if (!objects.Contains(childDescriptor))
						{
							IterateDescriptorHierarchy(childDescriptor, func, objects);
						}
					}
				}

				// Removing on the way back out makes objects the current path rather than every
				// visited node, so a descriptor shared by two branches is visited once per branch.
				objects.Remove(itemDescriptor);
			}
		}

		/// <summary>
		/// Searches controller hierarchy moving towards root by parent type and stopping if matching type is found.
		/// </summary>
		/// <param name="controller">Controller to search up from.</param>
		/// <param name="type">Type to look for in the parent controller hierarchy.</param>
		/// <returns>Null if no controller with type found else controller with matching type.</returns>
		public static IController GetParentOfType(IController controller, Type type)
		{
			// The search starts at the parent, so the controller passed in is never returned even
			// when it matches the type.
			IController parent = controller.Parent;

			for (; parent != null; parent = parent.Parent)
			{
				if (type.IsInstanceOfType(parent))
				{
					break;
				}
			}

			// This is null when the loop reaches the root without a match.
			return parent;
		}

		/// <summary>
		/// Execute receives either an IController, an IView or an ItemDescriptor, depending on
		/// which iterate method calls it.
		/// </summary>
		public abstract class Func
		{
			public ArrayList Objects;

			public abstract void Execute(object source);
		}
	}
}
