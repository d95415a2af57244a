namespace DrabeTix.Data.Xml.Classes {

	///<summary>Interface to be implemented by a class node or an object which holds a tree of class nodes.</summary>
	public interface IClassNode {

		#region IClassNode properties

		///<summary>Gets or sets the name of this class node.</summary>
		string Name {
			// The setter may ignore assignments, as ClassTree does.
			get;
			set;
		}

		///<summary>Returns true if this class node is a document type. Returns false in any other case!</summary>
		bool IsDocumentType {
			get;
		}

		///<summary>Returns a collection of this class's children class nodes.</summary>
		System.Collections.Generic.List<IClassNode> Nodes {
			get;
		}

		///<summary>Returns a collection of the associated TypeItem child classes.</summary>
		System.Collections.Generic.List<string> Classes {
			// May be a fresh empty list on each read, as ClassNode returns.
			get;
		}

		///<summary>Returns assoicated class node by the given path.</summary>
		///<param name="path">Path of the class node.</param>
		///<returns>Returns associated class node to the given path or null.</returns>
		IClassNode GetClass(string path);
		
		///<summary>Gets the list of class nodes by the given path.</summary>
		///<param name="path">Path of the class node.</param>
		///<returns>Returns the list of the class nodes of the class node the reference path point at.</returns>
		System.Collections.Generic.List<IClassNode> GetNodes(string path);
		
		///<summary>Gets the list of classes by the given path.</summary>
		///<param name="path">Path of the class node.</param>
		///<returns>Returns the list of the classes of the class node the reference path point at.</returns>
		System.Collections.Generic.List<string> GetClasses(string path);

		#endregion IClassNode properties
	}//IClassNode
}///namespace DrabeTix.Data.Xml.Classes
