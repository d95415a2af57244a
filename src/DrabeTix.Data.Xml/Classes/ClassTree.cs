using DrabeTix.Data.Xml.Schema;

namespace DrabeTix.Data.Xml.Classes {

	///<summary>A class which holds information about the class structure from a schema.</summary>
	public class ClassTree : IClassTree, IClassNode {

		private System.Collections.Generic.List<IClassNode> nodes;
		///<summary>The underlying DataSchema.</summary>
		private DataSchema schema;
		/// <summary>
		/// True builds the tree from the classes of "rootType"; false builds one subtree per
		/// document type.
		/// </summary>
		private bool globalClasses;
		/// <summary>
		/// Set while the public AddClasses runs, so nested adds raised by schema events share one
		/// addedPaths list and one ClassesAdded event.
		/// </summary>
		private bool addRunning;

		///<summary>Events used to signal class changes.</summary>
		public event System.EventHandler<ClassEventArgs> ClassRenamed;
		internal event System.EventHandler<ClassEventArgs> ClassAdded;
		internal event System.EventHandler<ClassEventArgs> ClassRemoved;

		///<summary>Returns the name of this module.</summary>
		public string Name {
			get { return this.globalClasses ? "Global" : "Types"; }
			// The name is derived from globalClasses, so assignments are ignored.
			set { return; }
		}

		///<summary>A flag signifying that this node is never a document type.</summary>
		public bool IsDocumentType { get { return false; } }

		/// <summary>
		/// Collects the full dotted paths that were newly created during one add batch, for the
		/// ClassesAdded event.
		/// </summary>
		private System.Collections.Generic.List<string> addedPaths = new System.Collections.Generic.List<string>();

		///<summary>Create a class tree from the given schema.</summary>
		///<param name="schema">The schema from which the class tree will be built.</param>
		///<param name="globalClasses">indicates the classes to add. True is global and false is per type</param>
		public ClassTree(DataSchema schema, bool globalClasses) {
			this.schema = schema;
			this.globalClasses = globalClasses;
			this.nodes = new System.Collections.Generic.List<IClassNode>();
			// Subscribes to schema events during construction, so handlers can fire while the
			// caller still holds a half-used tree.
			this.BuildClassTree();
		}

		///<summary>Builds the entire class tree.</summary>
		internal void BuildClassTree() {
			if (this.globalClasses) {
				TypeItem rootType = (TypeItem)this.schema.TypeItems["rootType"];
				if (rootType != null) {
					foreach (string str in rootType.Classes) {
						this.AddClass(str);
					}

					// Unsubscribing before subscribing keeps a repeated BuildClassTree call from
					// attaching the handlers twice.
					rootType.ClassAdded -= new ClassEventHandler(this.type_ClassAdded);
					rootType.ClassRemoved -= new ClassEventHandler(this.type_ClassRemoved);
					rootType.ClassRenamed -= new ClassEventHandler(this.type_ClassRenamed);

					rootType.ClassAdded += new ClassEventHandler(this.type_ClassAdded);
					rootType.ClassRemoved += new ClassEventHandler(this.type_ClassRemoved);
					rootType.ClassRenamed += new ClassEventHandler(this.type_ClassRenamed);
				}
			} else {
				// A null entry or "rootType" is skipped; the document-type node is created first
				// so that its flag is set before classes create it as a plain node.
				foreach (TypeItem type in this.schema.TypeItems) {
					if (type != null && type.Name != "rootType") {
						if (IsDocumentTypeItem(type)) {
							this.AddClassNode(type.Name, true);
						}

						foreach (string cls in type.Classes) {
							this.AddClass(cls);
						}

						type.ClassAdded -= new ClassEventHandler(this.type_ClassAdded);
						type.ClassRemoved -= new ClassEventHandler(this.type_ClassRemoved);
						type.ClassRenamed -= new ClassEventHandler(this.type_ClassRenamed);

						type.ClassAdded += new ClassEventHandler(this.type_ClassAdded);
						type.ClassRemoved += new ClassEventHandler(this.type_ClassRemoved);
						type.ClassRenamed += new ClassEventHandler(this.type_ClassRenamed);
					}
				}

				// These schema handlers are added without a prior removal, so each extra
				// BuildClassTree call adds another copy.
				this.schema.ItemAdded += new System.EventHandler<SchemaItemEventArgs>(this.TypeItems_ItemAdded);
				this.schema.ItemRemoved += new System.EventHandler<SchemaItemEventArgs>(this.TypeItems_ItemRemoved);
				this.schema.ItemRenamed += new System.EventHandler<SchemaItemRenamedEventArgs>(this.schema_ItemRenamed);
			}
		}

		///<summary>Executed when a schema item is renamed.</summary>
		///<param name="sender">The object which fired the event.</param>
		///<param name="e">Arguments associated with this event.</param>
		private void schema_ItemRenamed(object sender, SchemaItemRenamedEventArgs e) {
			// A null or non-TypeItem item yields false here, so other schema items are ignored.
			if (IsDocumentTypeItem(e.SchemaItem as TypeItem)) {
				RenameClass(e.OldName, e.NewName);
			}
		}

		///<summary>Executed when a schema item is removed from the schema.</summary>
		///<param name="sender">The object which fired the event.</param>
		///<param name="e">Arguments associated with this event.</param>
		private void TypeItems_ItemRemoved(object sender, SchemaItemEventArgs e) {
			if (IsDocumentTypeItem(e.SchemaItem as TypeItem)) {
				// The type's subtree is removed before its class handlers are detached.
				this.RemoveClasses(new string[] { e.SchemaItem.Name });
				e.SchemaItem.ClassAdded -= new ClassEventHandler(this.type_ClassAdded);
				e.SchemaItem.ClassRemoved -= new ClassEventHandler(this.type_ClassRemoved);
				e.SchemaItem.ClassRenamed -= new ClassEventHandler(this.type_ClassRenamed);
			}
		}

		///<summary>Executed when a schema item is added to the schema.</summary>
		///<param name="sender">The object which fired the event.</param>
		///<param name="e">Arguments associated with this event.</param>
		private void TypeItems_ItemAdded(object sender, SchemaItemEventArgs e) {
			if (e.SchemaItem is TypeItem && IsDocumentTypeItem(e.SchemaItem as TypeItem)) {
				e.SchemaItem.ClassAdded += new ClassEventHandler(this.type_ClassAdded);
				e.SchemaItem.ClassRemoved += new ClassEventHandler(this.type_ClassRemoved);
				e.SchemaItem.ClassRenamed += new ClassEventHandler(this.type_ClassRenamed);
				// Passing false and false adds without schema update and raises ClassesAdded only
				// when no public AddClasses call is running.
				this.AddClasses(new string[] { e.SchemaItem.Name }, false, false);
			}
		}

		///<summary>Checks if the given TypeItem is derived from documentType.</summary>
		///<param name="type">The TypeItem to be checked.</param>
		private bool IsDocumentTypeItem(TypeItem type) {
			// Holds the base type names already visited, so a cycle in the base chain ends with
			// false instead of recursing forever.
			System.Collections.ArrayList list = new System.Collections.ArrayList();
			return IsDocumentTypeItem(type, list);
		}

		///<summary>Private metood actually checking for derivation from documentType.</summary>
		private bool IsDocumentTypeItem(TypeItem type, System.Collections.ArrayList list) {
			// A type without a base type is never a document type, even one named "documentType".
			if (type == null || string.IsNullOrEmpty(type.BaseType))
				return false;

			if (list.Contains(type.BaseType))
				return false;

			list.Add(type.BaseType);

			// Check type itself and the name of its base type, which the schema need not declare
			if (type.Name == "documentType" || type.BaseType == "documentType")
				return true;

			// An unknown base type name ends the chain with false.
			TypeItem baseType = (TypeItem)type.Schema.TypeItems[type.BaseType];
			if (baseType == null) {
				return false;
			}

			return IsDocumentTypeItem(baseType, list);
		}

		///<summary>Executed when a class node is renamed.</summary>
		///<param name="sender">The object which fired the event.</param>
		///<param name="e">Arguments containing both the old and the new name of the node.</param>
		private void type_ClassRenamed(object sender, DrabeTix.Data.Xml.Schema.ClassEventArgs e) {

			string oldPath = e.OldPath;
			if (this.globalClasses && e.OldPath.StartsWith("DrabeTix.Data")) {
				// The fixed 14 removes a prefix of that length from the path; a path that only
				// starts with the 13-character "DrabeTix.Data" loses one more character.
				oldPath = e.OldPath.Substring(14);
			}

			string newPath = e.NewPath;
			if (this.globalClasses && e.NewPath.StartsWith("DrabeTix.Data")) {
				newPath = e.NewPath.Substring(14);
			}

			RenameClass(oldPath, newPath);
		}

		///<summary>Executed when a class node is removed.</summary>
		///<param name="sender">The object which fired the event.</param>
		///<param name="e">Arguments containing the path.</param>
		private void type_ClassRemoved(object sender, DrabeTix.Data.Xml.Schema.ClassEventArgs e) {

			string path = e.Path;
			if (this.globalClasses && e.Path.StartsWith("DrabeTix.Data")) {
				path = e.Path.Substring(14);
			}

			// Goes through RemoveClasses, which also raises ClassesRemoved and calls
			// schema.OnUpdating.
			this.RemoveClasses(new string[] { path });
		}

		///<summary>Executed when a class node is added to the tree.</summary>
		///<param name="sender">The object which fired the event.</param>
		///<param name="e">Arguments containing the name of the node to be added.</param>
		private void type_ClassAdded(object sender, DrabeTix.Data.Xml.Schema.ClassEventArgs e) {
			string path = e.Path;
			if (this.globalClasses && e.Path.StartsWith("DrabeTix.Data")) {
				path = e.Path.Substring(14);
			}
			this.AddClasses(new string[1] { path }, false, false);
		}

		///<summary>The child classes of this node.</summary>
		public System.Collections.Generic.List<IClassNode> Nodes { get { return this.nodes; } }

		///<summary>Return all the child class entries of a given class node.</summary>
		///<param name="path">The path of the class node.</param>
		public System.Collections.Generic.List<string> GetClasses(string path) {
			System.Collections.Generic.List<string> classList = new System.Collections.Generic.List<string>();

			// path must not be null; Contains throws on null.
			if (path.Contains(".")) {
				string firstPart = path.Substring(0, path.IndexOf("."));
				string remaining = path.Substring(path.IndexOf(".") + 1);

				IClassNode node = this.GetChildNode(firstPart);
				if (node != null) {
					classList.AddRange(node.GetClasses(remaining));
				}
			} else if (path == string.Empty) {
				foreach (IClassNode node in this.Nodes) {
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
		
		///<summary>Return a class node based on a dot-separated path.</summary>
		///<param name="path">the path to the class node.</param> 
		public IClassNode GetClass(string path) {
			// GetNodes returns the children of the addressed node, so this gives its first child,
			// not the node itself; an empty path gives the first root node.
			if (this.GetNodes(path).Count == 0) {
				return null;
			}

			return this.GetNodes(path).ToArray()[0];
		}

		///<summary>Get a child node.</summary>
		///<param name="name">The name of the child node to be retrieved.</param> 
		private ClassNode GetChildNode(string name) {
			// The cast throws if Nodes holds a non-ClassNode added from outside.
			foreach (ClassNode node in this.nodes) {
				if (node.Name == name) {
					return node;
				}
			}

			return null;
		}

		///<summary>Add a new class node to the internal class structure.</summary>
		///<param name="path">Path of the class node to be added.</param>
		///<param name="isDocument">Type of the class node to be added.</param>
		private IClassNode AddClassNode(string path, bool isDocument) {
			System.Collections.Generic.List<string> addedPaths = new System.Collections.Generic.List<string>();
			return AddClassNode(addedPaths, string.Empty, path, isDocument);
		}

		///<summary>Add a new class node to the internal class structure.</summary>
		///<param name="path">Path of the class node to be added.</param>
		///<param name="isDocument">Type of the class node to be added.</param>
		private IClassNode AddClassNode(System.Collections.Generic.List<string> addedPaths, string prevPath, string path, bool isDocument) {
			if (string.IsNullOrEmpty(path)) { throw new System.ArgumentException(path); }

			if (path.Contains(".")) {
				string firstPart = path.Substring(0, path.IndexOf("."));
				string remaining = path.Substring(path.IndexOf(".") + 1);
				ClassNode node = this.GetChildNode(firstPart);

				// Unlike ClassNode, a new first segment at the root is also recorded in
				// addedPaths, so "a.b" records both "a" and "a.b".
				if (node == null) {
					node = new ClassNode(firstPart);
					this.Nodes.Add(node);
					
					if (!addedPaths.Contains(prevPath + firstPart)) {
						addedPaths.Add(prevPath + firstPart);
					}
				}

				return node.AddClass(addedPaths, prevPath + firstPart + ".", remaining);
			}
			else {
				ClassNode node = this.GetChildNode(path);
				if (node == null) {
					node = new ClassNode(path, isDocument);
					this.Nodes.Add(node);
					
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
			return AddClassNode(addedPaths, prevPath, path, false);
		}


		///<summary>Add a new class node to the internal class structure.</summary>
		///<param name="path">Path of the class node to be added.</param>
		internal void AddClass(string path) {
			System.Collections.Generic.List<string> addedPaths = new System.Collections.Generic.List<string>();
			AddClass(addedPaths, string.Empty, path);
		}

		///<summary>Add a new class node to the internal class structure.</summary>
		///<param name="path">Path of the class node to be added.</param>
		internal void AddClass(System.Collections.Generic.List<string> addedPaths, string path) {
			AddClass(addedPaths, string.Empty, path);
		}

		///<summary>Add a new class node to the internal class structure.</summary>
		///<param name="path">Path of the class node to be added.</param>
		internal void AddClass(System.Collections.Generic.List<string> addedPaths, string prevPath, string path) {
			AddClassNode(addedPaths, prevPath, path);
		}

		///<summary>Remove a class node from the internal class structure.</summary>
		///<param name="path">Path of the class node to be removed.</param>
		internal bool RemoveClass(string path) {
			// An empty path returns false here, unlike RenameClass, which throws.
			if (string.IsNullOrEmpty(path)) { return false; }

			bool retVal = false;

			if (path.Contains(".")) {
				string firstPart = path.Substring(0, path.IndexOf("."));
				string remaining = path.Substring(path.IndexOf(".") + 1);

				ClassNode node = this.GetChildNode(firstPart);
				if (node != null) {
					retVal = node.RemoveClass(remaining);
				}
			} else {
				ClassNode node = this.GetChildNode(path);
				if (node != null) {
					this.Nodes.Remove(node);
					retVal = true;
				}
			}

			// Per-node ClassRemoved is raised with the full path as given, after the tree has
			// changed.
			if (retVal) { this.OnRemoved(path); }
			return retVal;
		}

		///<summary>Rename a class node.</summary>
		///<param name="newName">The new name of the class node.</param>
		///<param name="path">Path of the class node to be renamed.</param>
		public void RenameClass(string path, string newName) {
			if (string.IsNullOrEmpty(path)) { throw new System.ArgumentException(path); }

			bool retVal = false;

			if (path.Contains(".")) {
				string firstPart = path.Substring(0, path.IndexOf("."));
				string remaining = path.Substring(path.IndexOf(".") + 1);
				ClassNode node = this.GetChildNode(firstPart);

				if (node != null) {
					// newName loses its first segment in step with path; a newName without a dot
					// passes whole.
					retVal = node.RenameClass(remaining, newName.Substring(newName.IndexOf(".") + 1));
				}
			} else {
				IClassNode node = this.GetChildNode(path);
				if (node != null) {
					node.Name = newName;
					retVal = true;
				}
			}

			// Raised only when a node was found and renamed.
			if (retVal) { OnRenamed(path, newName); }
		}

		///<summary>Called when a node is renamed.</summary>
		private void OnRenamed(string path, string newName) {
			if (this.ClassRenamed != null) {
				// Keeps the parent part of path and appends the last segment of newName, e.g.
				// "a.b" with "x.c" gives "a.c".
				string newPath = path.Contains(".") ? path.Substring(0, path.LastIndexOf(".")) + "." + newName.Substring(newName.LastIndexOf(".") + 1) : newName;
				// Renaming to the same path raises no event.
				if (path != newPath) {
					this.ClassRenamed(this, new ClassEventArgs(path, newPath));
				}
			}
		}

		///<summary>Called when a node is removed.</summary>
		private void OnRemoved(string path) {
			if (this.ClassRemoved != null) {
				this.ClassRemoved(this, new ClassEventArgs(path));
			}
		}

		///<summary>Called when a node is added.</summary>
		private void OnAdded(string path) {
			if (this.ClassAdded != null) {
				this.ClassAdded(this, new ClassEventArgs(path));
			}
		}



		///<summary>The classes of the child nodes of this node.</summary>
		public System.Collections.Generic.List<string> Classes {
			get {
				return GetClasses(string.Empty);
			}
		}

		///<summary>Return all the child nodes of a given class node.</summary>
		///<param name="path">The path of the class node.</param>
		public System.Collections.Generic.List<IClassNode> GetNodes(string path) {
			if (string.IsNullOrEmpty(path)) { return this.Nodes; }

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

		///<summary>Events which are fired when items are added or removed.</summary>
		public event System.EventHandler<ClassesEventArgs> ClassesAdded;
		public event System.EventHandler<ClassesEventArgs> ClassesRemoved;

		///<summary>Add new class nodes to the internal class structure.</summary>
		///<param name="paths">Paths of the class nodes to be added.</param>
		public void AddClasses(string[] paths) {
			// Both flags true means a full-batch event and a schema update; addRunning is not
			// reset if an exception escapes.
			this.addRunning = true;
			this.AddClasses(paths, true, true);
			this.addRunning = false;
		}

		///<summary>Add new class nodes to the internal class structure.</summary>
		///<param name="paths">Paths of the class nodes to be added.</param>
		///<param name="update">Update the schema.</param>
		internal void AddClasses(string[] paths, bool update, bool forceEvent) {
			// A nested call made while a public add is running keeps the shared list, so its paths
			// join the outer event.
			if (!this.addRunning || forceEvent) {
				this.addedPaths = new System.Collections.Generic.List<string>();
			}

			TypeItem rootType = null;
			
			if (this.globalClasses) {
				rootType = (TypeItem)this.schema.TypeItems["rootType"];
			}

			foreach (string path in paths) {
				if (!this.globalClasses) {
					// The first segment names the document type, e.g. "Invoice.Total" gives
					// "Invoice".
					string docTypeName = path.Contains(".") ? path.Substring(0, path.IndexOf(".")) : path;

					// Check for existing doctype with this name
					// This can happen when we are opening files which have different
					// doctype names for each page.
					rootType = this.schema.TypeItems[docTypeName] as TypeItem;
					// A missing document type is created on the fly, deriving from "documentType".
					if (rootType == null) {
						rootType = new TypeItem(this.schema, docTypeName, "documentType");
						this.schema.TypeItems.Add(rootType);
						this.schema.OnUpdating();
						
						if (!addedPaths.Contains(docTypeName)) {
							addedPaths.Add(docTypeName);
						}
					}

					// A bare type name adds no class to the type; it only ensures the type and its
					// tree node.
					if (rootType != null && path.Contains(".")) {
						rootType.AddClass(path);
					}
				} else {
					if (rootType != null) {
						rootType.AddClass(path);
					}
				}

				// Adds to the tree after the schema change, whose events may already have added
				// the same path; existing nodes are reused, so no duplicates appear.
				this.AddClass(addedPaths, path);
			}

			// Raised only for the outermost call or a forced one, and only when something new was
			// created.
			if (this.ClassesAdded != null && this.addedPaths.Count > 0 && (!this.addRunning || forceEvent)) {
				this.ClassesAdded(this, new ClassesEventArgs(this.addedPaths.ToArray()));
			}

			if (update) {
				this.schema.OnUpdating();
			}
		}

		///<summary>Remove class nodes from the internal class structure.</summary>
		///<param name="paths">Paths of the class nodes to be removed.</param>
		public void RemoveClasses(string[] paths) {
			System.Collections.Generic.List<string> removedPaths = new System.Collections.Generic.List<string>();

			foreach (string path in paths) {
				if (RemoveClass(path)) {
					removedPaths.Add(path);
				}
			}

			if (this.ClassesRemoved != null && removedPaths.Count > 0) {
				this.ClassesRemoved(this, new ClassesEventArgs(removedPaths.ToArray()));
			}

			// The schema is notified even when nothing was removed.
			this.schema.OnUpdating();
		}
	}///class ClassTree
}///namespace DrabeTix.Data.Xml.Classes
