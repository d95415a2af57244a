namespace DrabeTix.Data.Xml.Classes {

	///<summary>Interface to be implemented by a structure which manages class node information.</summary>
	public interface IClassTree {

		///<summary>Event handler which is fired when a class node is renamed</summary>
		event System.EventHandler<ClassEventArgs> ClassRenamed;
		///<summary>Event handler which is fired when some class nodes are added.</summary>
		event System.EventHandler<ClassesEventArgs> ClassesAdded;
		///<summary>Event handler which is fired when some class nodes are removed.</summary>
		event System.EventHandler<ClassesEventArgs> ClassesRemoved;

		///<summary>Returns a node specified by the path.</summary>
		IClassNode GetClass(string path);

		#region IClassTree properties

		///<summary>Gets the class list of the root node.</summary>
		System.Collections.Generic.List<string> Classes {
			// Built from the child nodes' class lists at each read.
			get;
		}

		///<summary>Gets the list of classes specified by the path.</summary>
		System.Collections.Generic.List<string> GetClasses(string path);

		///<summary>Gets the list of child class nodes of the root nodes.</summary>
		System.Collections.Generic.List<IClassNode> Nodes {
			get;
		}

		///<summary>Returns a list of class nodes specified by the path.</summary>
		System.Collections.Generic.List<IClassNode> GetNodes(string path);

		#endregion IClassTree properties

		#region IClassTree methods
		///<summary>Adds the given class paths.</summary>
		void AddClasses(string[] paths);
		
		///<summary>Removes the class specified by the given class paths.</summary>
		void RemoveClasses(string[] paths);
		
		///<summary>Renames the given class path.</summary>
		void RenameClass(string path, string newName);
		#endregion IClassTree methods

	}//IClassTree
}///namespace DrabeTix.Data.Xml.Classes
