namespace AlraVia.Cafe.Controllers
{
	using System.Collections;

	public class ControllerPath
	{
		private ArrayList controllerIdPath = new ArrayList();
		private IController rootController;

		/// <summary>
		/// The path holds UniqueIds from just below the root down to this controller; the root
		/// itself is kept as a reference and not as an id. For a chain root→A→B the path is [A, B].
		/// </summary>
		public ControllerPath(IController controller)
		{
			IController cont = controller;

			// build the path from the bottom up
			for (; cont.Parent != null; cont = cont.Parent)
			{
				controllerIdPath.Add(cont.UniqueId);
			}

			rootController = cont;
			// reverse the path so that it's from top down
			controllerIdPath.Reverse();
		}

		public ControllerPath(ArrayList controllerIdPath, IController rootController)
		{
			this.controllerIdPath = controllerIdPath;
			this.rootController = rootController;
		}

		/// <summary>
		/// returns the controller at the end of this path
		/// returns null if we can't find a matching controller for some reason
		/// </summary>
		public IController Controller
		{
			get
			{
				IController ret = null;
				ControllerCollection controllers = CreatePath();
				if (controllers != null && controllers.Count > 0)
				{
					// The last element is the target. An empty path denotes the root, which is
					// returned below.
					ret = controllers[controllers.Count - 1];
				}
				else if (controllers != null)
				{
					ret = rootController;
				}
				return ret;
			}
		}

		public string ControllerId
		{
			get
			{
				// This throws on an empty path, which is the case for a root controller's own
				// path.
				return controllerIdPath[controllerIdPath.Count - 1] as string;
			}
		}

		public ControllerPath Parent
		{
			get
			{
				// The parent of an empty path is null; for a one-id path it is an empty path based
				// on the same root.
				if (controllerIdPath.Count > 0)
				{
					ArrayList parentPath = new ArrayList();
					for (int i = 0; i < controllerIdPath.Count - 1; i++)
					{
						parentPath.Add(controllerIdPath[i]);
					}
					return new ControllerPath(parentPath, rootController);
				}
				return null;
			}
		}

		/// <summary>
		/// creates a new controller collection based on the id path for this controller
		/// returns null of one or more of the controllers in the id path are missing.
		/// </summary>
		private ControllerCollection CreatePath()
		{
			ControllerCollection ret = new ControllerCollection();

			IController current = rootController;

			foreach (string id in controllerIdPath)
			{
				// for each id in the path, look for the correct controller in the children 
				// of the current controller
				bool bFound = false;
				// Ids are matched one level at a time against the current node's children, so the
				// lookup follows the live tree and fails if any controller on the path has moved
				// or been removed.
				foreach (IController child in current.Children)
				{
					if (child.UniqueId == id)
					{
						current = child;
						ret.Add(child);
						bFound = true;
						break;
					}
				}
				// matching controller was not found
				if (!bFound)
				{
					return null;
				}
			}
			return ret;
		}
	}
}
