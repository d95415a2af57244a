namespace DrabeTix.Data.Xml.Classes {

	///<summary>A class node.</summary>
	public class ClassNode : IClassNode {

		/// <summary>
		/// Node name as matched by exact, case-sensitive string comparison in path lookups; dots in
		/// a name are never split out by the code here.
		/// </summary>
		private string name;
		private System.Collections.Generic.List<IClassNode> nodes;
		private bool isDocumentType;

		///<summary>Create a class node with a given name.</summary>
		///<param name="name">Name of node.</param>
		public ClassNode(string name) {
			this.name = name;
			this.isDocumentType = false;
			this.nodes = new System.Collections.Generic.List<IClassNode>();
		}

		///<summary>Create a class node with a given name and document type flag</summary>
		///<param name="name">Name of node.</param>
		///<param name="isDocumentType">Document type flag.</param>
		public ClassNode(string name, bool isDocumentType) {
			this.name = name;
			this.isDocumentType = isDocumentType;
			this.nodes = new System.Collections.Generic.List<IClassNode>();
		}

		///<summary>The name of this node.</summary>
		public string Name { get { return this.name; } set { this.name = value; } }

		///<summary>The classes of this node. Has no entries here.</summary>
		public System.Collections.Generic.List<string> Classes {
			// A fresh empty list on every read, so entries added by a caller are dropped and never
			// stored.
			get { return new System.Collections.Generic.List<string>(); }
		}

		///<summary>The child classes of this node.</summary>
		public System.Collections.Generic.List<IClassNode> Nodes { get { return this.nodes; } }

		///<summary>A flag signifying if this node is a document type.</summary>
		public bool IsDocumentType { get { return this.isDocumentType; } }

		///<summary>Get a child node.</summary>
		///<param name="name">The name of the child node to be retrieved.</param> 
		private ClassNode GetChildNode(string name) {
			// The cast to ClassNode in the loop throws if a child that is not a ClassNode was
			// placed in Nodes from outside.
			foreach (ClassNode node in this.nodes) {
				// The first child with a matching name wins; duplicate names are never merged.
				if (node.Name == name) {
					return node;
				}
			}

			return null;
		}

		///<summary>Return a class node based on a dot-separated path.</summary>
		///<param name="path">thh path to the class node.</param> 
		public IClassNode GetClass(string path) {
			// An empty or null path addresses this node itself, so GetClass("") returns this, not
			// null.
			if (string.IsNullOrEmpty(path)) { return this; }

			if (path.Contains(".")) {
				// Only the first segment is matched here; the rest recurses, e.g. "a.b.c" looks up
				// "a" and then asks it for "b.c".
				string firstPart = path.Substring(0, path.IndexOf("."));
				string remaining = path.Substring(path.IndexOf(".") + 1);

				IClassNode node = this.GetChildNode(firstPart);
				if (node == null) { return null; }

				return node.GetClass(remaining);
			} else {
				return this.GetChildNode(path);
			}
		}

		///<summary>Add a new class node to the internal class structure.</summary>
		///<param name="path">Path of the class node to be added.</param>
		///<param name="isDocument">true if this is a document type.</param>
		private IClassNode AddClassNode(System.Collections.Generic.List<string> addedPaths, string prevPath, string path, bool isDocument) {
			// The exception message is the path itself, which is null or empty here.
			if (string.IsNullOrEmpty(path)) { throw new System.ArgumentException(path); }

			if (path.Contains(".")) {
				string firstPart = path.Substring(0, path.IndexOf("."));
				string remaining = path.Substring(path.IndexOf(".") + 1);
				ClassNode node = this.GetChildNode(firstPart);
				
				// Missing intermediate segments are created as plain non-document nodes; only the
				// last segment takes isDocument.
				if (node == null) {
					node = new ClassNode(firstPart);
					this.nodes.Add(node);
					
					// prevPath already ends in a dot, so recorded paths are full, e.g. "a." + "b"
					// gives "a.b".
					if (!addedPaths.Contains(prevPath + firstPart)) {
						addedPaths.Add(prevPath + firstPart);
					}
				}
				
				// The recursive call goes through AddClass, which always passes isDocument false,
				// so deeper leaves are never document types.
				return node.AddClass(addedPaths, prevPath + firstPart + ".", remaining);
			} else {
				// An existing node is returned unchanged; its document flag is not updated even
				// when isDocument differs.
				IClassNode node = this.GetChildNode(path);
				if (node == null) {
					node = new ClassNode(path, isDocument);
					this.nodes.Add(node);
					
					if (!addedPaths.Contains(prevPath + path)) {
						addedPaths.Add(prevPath + path);
					}
				}

				return node;
			}
		}

		///<summary>Add a new class node to the internal class structure.</summary>
		///<param name="path">Path of the class node to be added.</param>
		private IClassNode AddClassNode(System.Collections.Generic.List<string> addedPaths, string prevPath, string path) {
			return this.AddClassNode(addedPaths, prevPath, path, false);
		}

		///<summary>Add a new class node to the internal class structure.</summary>
		///<param name="path">Path of the class node to be added.</param>
		public IClassNode AddClass(System.Collections.Generic.List<string> addedPaths, string prevPath, string path) {
			return this.AddClassNode(addedPaths, prevPath, path);
		}

		///<summary>Get all the child nodes of a given class node.</summary>
		///<param name="path">The path of the class node.</param>
		public System.Collections.Generic.List<IClassNode> GetNodes(string path) {
			// Returns the live child list for an empty path, but a new copy list for any other
			// path.
			if (string.IsNullOrEmpty(path)) { return this.nodes; }

			System.Collections.Generic.List<IClassNode> nodeList = new System.Collections.Generic.List<IClassNode>();

			if (path.Contains(".")) {
				string firstPart = path.Substring(0, path.IndexOf("."));
				string remaining = path.Substring(path.IndexOf(".") + 1);

				IClassNode node = this.GetChildNode(firstPart);
				if (node != null) {
					nodeList.AddRange(node.GetNodes(remaining));
				}
			} else {
				IClassNode node = this.GetChildNode(path);
				if (node != null) {
					nodeList.AddRange(node.Nodes);
				}
			}

			return nodeList;
		}

		///<summary>Get all the child class entries of a given class node.</summary>
		///<param name="path">The path of the class node.</param>
		public System.Collections.Generic.List<string> GetClasses(string path) {
			System.Collections.Generic.List<string> classList = new System.Collections.Generic.List<string>();

			// path must not be null here; Contains throws on null, unlike GetNodes.
			if (path.Contains(".")) {
				string firstPart = path.Substring(0, path.IndexOf("."));
				string remaining = path.Substring(path.IndexOf(".") + 1);

				IClassNode node = this.GetChildNode(firstPart);
				if (node != null) {
					classList.AddRange(node.GetClasses(remaining));
				}
			} else if (path == string.Empty) {
				foreach (IClassNode node in this.Nodes) {
					// Each ClassNode's Classes is always empty, so this list stays empty whenever
					// the children are ClassNodes.
					classList.AddRange(node.Classes);
				}
			} else {
				IClassNode node = this.GetChildNode(path);
				if (node != null) {
					classList.AddRange(node.Classes);
				}
			}

			return classList;
		}

		///<summary>Rename a given class node.</summary>
		///<param name="oldPath">The old class path.</param>
		///<param name="newPath">The new class path.</param>
		public bool RenameClass(string oldPath, string newPath) {
			if (string.IsNullOrEmpty(oldPath)) { throw new System.ArgumentException(oldPath); }
			if (string.IsNullOrEmpty(newPath)) { throw new System.ArgumentException(newPath); }

			if (oldPath.Contains(".")) {
				string firstPart = oldPath.Substring(0, oldPath.IndexOf("."));
				string remaining = oldPath.Substring(oldPath.IndexOf(".") + 1);
				
				ClassNode node = this.GetChildNode(firstPart);
				if (node != null) {
					// Strips the leading segment of newPath in step with oldPath; if newPath has
					// no dot, IndexOf gives -1 and the whole newPath is passed on.
					return node.RenameClass(remaining, newPath.Substring(newPath.IndexOf(".") + 1));
				}
			} else {
				IClassNode node = this.GetChildNode(oldPath);
				if (node != null) {
					// Only the last segment of oldPath is renamed, to whatever newPath remains,
					// which may still contain dots.
					node.Name = newPath;
					return true;
				}
			}
			
			return false;
		}

		///<summary>Remove a class node from the internal class structure.</summary>
		///<param name="path">Path of the class node to be removed.</param>
		public bool RemoveClass(string path) {
			if (string.IsNullOrEmpty(path)) { throw new System.ArgumentException(path); }

			if (path.Contains(".")) {
				string firstPart = path.Substring(0, path.IndexOf("."));
				string remaining = path.Substring(path.IndexOf(".") + 1);

				ClassNode node = this.GetChildNode(firstPart);
				if (node != null) {
					return node.RemoveClass(remaining);
				}
			} else {
				IClassNode node = this.GetChildNode(path);
				if (node != null) {
					// Removes the whole subtree under this node; an absent path returns false
					// rather than throwing.
					this.nodes.Remove(node);
					return true;
				}
			}

			return false;
		}
	}///class ClassNode
}///namespace DrabeTix.Data.Xml.Classes
