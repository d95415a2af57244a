/*
 * Tracks one slash-separated element path in a data schema and keeps it current as the schema
 * changes. A proxy is attached either to a DataSchemaDesigner, whose RequestRemove, Renamed,
 * ChildRemoved and Cleared events it handles, or, when built without a designer, directly to a
 * DataSchema, whose ItemRemoved and ItemRenamed events it handles. A rename of the element at the
 * path, or of one of its ancestors, rewrites the stored path. A removal request that touches the
 * path gets a deny or a warn message. Every path change, removal or clear is reported through
 * Changed and then PropertyChanged for Path, and Dispose detaches all handlers.
 */
using System;
using System.Xml.Serialization;
using System.ComponentModel;

namespace DrabeTix.Data.Xml.Schema.Design
{
	public class SchemaProxy : IDisposable, ICloneable, INotifyPropertyChanged
	{
		/// <summary>
		/// Slash-separated path such as "doc/table/field"; the handlers below match it against
		/// renamed or removed elements either by exact equality or by the prefix "element/".
		/// </summary>
		private string path = String.Empty;
		/// <summary>
		/// When set, the DataSchema getter reads the schema through this designer and the
		/// dataSchema field is not consulted.
		/// </summary>
		private DataSchemaDesigner dataSchemaDesigner = null;
		private DataSchema dataSchema = null;
		// property RequestRemoveMode
		private RequestRemoveMode requestRemoveMode;
		// property RequestRemoveMessage
		private string requestRemoveMessage = "Field \"{0}\" is referenced.";
		// property Tag
		private object tag = null;
		/// <summary>
		/// Raised with the old and new path; both are equal when the schema changed around an
		/// unchanged path.
		/// </summary>
		public event SchemaProxyChangedEventHandler Changed;

		public SchemaProxy()
		{
		}
		public SchemaProxy(DataSchemaDesigner dataSchemaDesigner, string path)
		{
			this.path = path;
			this.dataSchemaDesigner = dataSchemaDesigner;
			SubscribeDesigner();
		}
		/// <summary>
		/// Clone uses this constructor so that a designer-backed copy keeps the removal mode and
		/// message.
		/// </summary>
		public SchemaProxy(DataSchemaDesigner dataSchemaDesigner, string path,
			RequestRemoveMode requestRemoveMode, string requestRemoveMessage)
			: this(dataSchemaDesigner, path)
		{
			this.requestRemoveMode = requestRemoveMode;
			this.requestRemoveMessage = requestRemoveMessage;
		}
		public SchemaProxy(DataSchema dataSchema, string path)
		{
			this.dataSchema = dataSchema;
			this.path = path;
			SubscribeDataSchema();
		}

		#region Properties
		public string Path
		{
			get { return path; }
			set
			{
				// Equal values raise nothing, which ends the round trip when a listener writes the
				// same path back.
				if (path != value)
				{
					string oldPath = path;
					path = value;
					OnChanged(oldPath, value);
				}
			}
		}
		[XmlIgnore]
		public DataSchema DataSchema
		{
			get 
			{
				if (dataSchemaDesigner == null)
					return dataSchema;
				else
					return dataSchemaDesigner.DataSchema;
			}
			// With a designer, the new schema goes to the designer and the proxy's own
			// subscriptions stay as they are; otherwise the handlers move from the old schema to
			// the new one.
			set 
			{
				if (dataSchemaDesigner != null)
					dataSchemaDesigner.DataSchema = value;
				else if (dataSchema != value)
				{
					UnsubscribeDataSchema();
					dataSchema = value;
					SubscribeDataSchema();
				}
			}
		}
		[XmlIgnore]
		public DataSchemaDesigner DataSchemaDesigner
		{
			get { return dataSchemaDesigner; }
			set
			{
				if (dataSchemaDesigner == value)
					return;
				UnsubscribeDesigner();
				dataSchemaDesigner = value;
				SubscribeDesigner();
			}
		}
		public RequestRemoveMode RequestRemoveMode 
		{ 
			get { return requestRemoveMode; }
			set
			{ 
				if (requestRemoveMode == value)
					return;
				// UnsubscribeDesigner clears the designer field, so the designer is kept in a
				// local and restored before subscribing to it again.
				DataSchemaDesigner designer = dataSchemaDesigner;
				UnsubscribeDesigner();
				requestRemoveMode = value;
				dataSchemaDesigner = designer;
				SubscribeDesigner();
			}
		}
		[XmlIgnore]
		public bool IsLinked
		{
			get
			{
				// Without a schema the path counts as not linked; otherwise the schema's
				// IsPathLinked decides for the stored path.
				if (DataSchema == null)
					return false;
				return DataSchema.IsPathLinked(path);
			}
		}

		public string RequestRemoveMessage
		{
			set { requestRemoveMessage = value; }
			get { return requestRemoveMessage; }
		}
		#endregion
		#region Public Methods
		public virtual void Dispose()
		{
			UnsubscribeDesigner();
			UnsubscribeDataSchema();
		}

		// property Tag
		public object Tag
		{
			get { return tag; }
			set { tag = value; }
		}
		#endregion
		#region ICloneable Members

		/// <summary>
		/// The copy gets its own event subscriptions; a schema-backed copy takes the default
		/// removal mode and message, and Tag is not copied.
		/// </summary>
		public object Clone()
		{
			if (dataSchemaDesigner == null)
				return new SchemaProxy(dataSchema, path);
			return new SchemaProxy(dataSchemaDesigner, path,
				requestRemoveMode, requestRemoveMessage);
		}

		#endregion
		#region DataSchemaDesigner Event Handlers
		protected virtual void dataSchemaDesigner_RequestRemove(
			object sender, ControllerRequestRemoveHandlerArgs e)
		{
			// A request may name several element paths, and each one that equals the proxy's path
			// or lies above it adds one message, formatted with the proxy's path as {0}. For
			// "a/b", the paths "a/b" and "a/b/c" match but "a/bc" does not, because of the
			// appended slash.
			foreach (string elementPath in e.ElementPaths)
			{
				if (path == elementPath || path.StartsWith(elementPath + "/"))
				{
					if (requestRemoveMode == RequestRemoveMode.Deny)
						e.DenyMessages.Add(String.Format(requestRemoveMessage, path));
					else
						e.WarnMessages.Add(String.Format(requestRemoveMessage, path));
				}
			}
		}
		protected virtual void dataSchemaDesigner_Renamed(
			object sender, ControllerRenameEventArgs e)
		{
			// The controller's FullPath already carries the new name, so the old path is rebuilt
			// from its parent part plus OldName. Example: FullPath "doc/newName", OldName "old"
			// and proxy path "doc/old/x" give oldFullPath "doc/old", which matches, and the path
			// becomes "doc/newName/x".
			string oldName = e.OldName;
			string newName = e.NewName;
			string hostPath = e.Controller.FullPath;
			int lastSlashPos = hostPath.LastIndexOf('/');
			// No slash, or a slash at position 0, leaves no parent part, and such renames are
			// ignored.
			if (lastSlashPos <= 0)
				return;
			string oldFullPath = hostPath.Substring(0, lastSlashPos + 1) + oldName;
			if (path != oldFullPath && !path.StartsWith(oldFullPath + "/"))
				return;
			string oldPath = path;
			path = hostPath + path.Substring(oldFullPath.Length);
			OnChanged(oldPath, path);
		}

		protected virtual void dataSchemaDesigner_Cleared(object sender, EventArgs e)
		{
			// Old and new path are equal; listeners only learn that the path may no longer
			// resolve.
			OnChanged(path, path);
		}
		protected virtual void dataSchemaDesigner_ChildRemoved(
			object sender, ControllerChangedEventArgs e)
		{
			// Same notification as for Cleared.
			OnChanged(path, path);
		}
		#endregion
		#region DataSchemaDesigner Private Methods
		private void SubscribeDesigner()
		{
			if (dataSchemaDesigner != null)
			{
				dataSchemaDesigner.RequestRemove +=
					new ControllerRequestRemoveHandler(dataSchemaDesigner_RequestRemove);
				dataSchemaDesigner.Renamed +=
					new ControllerRenameEventHandler(dataSchemaDesigner_Renamed);
				dataSchemaDesigner.ChildRemoved +=
					new ControllerChangedEventHandler(dataSchemaDesigner_ChildRemoved);
				dataSchemaDesigner.Cleared += new EventHandler(dataSchemaDesigner_Cleared);
			}
		}
		private void UnsubscribeDesigner()
		{
			if (dataSchemaDesigner != null)
			{
				dataSchemaDesigner.RequestRemove -=
					new ControllerRequestRemoveHandler(dataSchemaDesigner_RequestRemove);
				dataSchemaDesigner.Renamed -=
					new ControllerRenameEventHandler(dataSchemaDesigner_Renamed);
				dataSchemaDesigner.ChildRemoved -=
					new ControllerChangedEventHandler(dataSchemaDesigner_ChildRemoved);
				dataSchemaDesigner.Cleared -= 
					new EventHandler(dataSchemaDesigner_Cleared);
				// Clearing the field makes a second call, such as Dispose after a setter already
				// unsubscribed, do nothing.
				dataSchemaDesigner = null;
			}
		}
		#endregion
		#region DataSchema Event Handlers
		private void dataSchema_ItemAdded(object sender, SchemaItemEventArgs e)
		{
		}
		private void dataSchema_ItemRemoved(object sender, SchemaItemEventArgs e)
		{
			OnChanged(path, path);
		}
		private void dataSchema_ItemRenamed(object sender, SchemaItemRenamedEventArgs e)
		{
			// Only element renames matter; renames of other schema items are ignored.
			ElementItem ei = e.SchemaItem as ElementItem;
			if (ei == null)
				return;
			// Each path at which the renamed element occurs already ends in its new name; the same
			// parent-plus-OldName rebuild as in dataSchemaDesigner_Renamed is tried for each, and
			// a match rewrites the path and raises Changed.
			foreach (string elementPath in dataSchema.GetAllElementPaths(ei))
			{
				int lastSlashPos = elementPath.LastIndexOf('/');
				if (lastSlashPos <= 0)
					continue;
				string oldFullPath = elementPath.Substring(0, lastSlashPos + 1) + e.OldName;
				if (path != oldFullPath && !path.StartsWith(oldFullPath + "/"))
					continue;
				string oldPath = path;
				path = elementPath + path.Substring(oldFullPath.Length);
				OnChanged(oldPath, path);
			}
		}
		private void dataSchema_Updating(object sender, EventArgs e)
		{
		}
		#endregion
		#region DataSchema Private Methods
		private void SubscribeDataSchema()
		{
			// Without a schema nothing is attached, so such a proxy reports only changes made
			// through Path.
			if (dataSchema == null)
				return;
			dataSchema.ItemAdded += new EventHandler<SchemaItemEventArgs>(dataSchema_ItemAdded);
			dataSchema.ItemRemoved += new EventHandler<SchemaItemEventArgs>(dataSchema_ItemRemoved);
			dataSchema.ItemRenamed += new EventHandler<SchemaItemRenamedEventArgs>(dataSchema_ItemRenamed);
			dataSchema.Updating += new EventHandler<EventArgs>(dataSchema_Updating);
		}
		private void UnsubscribeDataSchema()
		{
			if (dataSchema != null)
			{
				dataSchema.ItemAdded -= new EventHandler<SchemaItemEventArgs>(dataSchema_ItemAdded);
				dataSchema.ItemRemoved -= new EventHandler<SchemaItemEventArgs>(dataSchema_ItemRemoved);
				dataSchema.ItemRenamed -= new EventHandler<SchemaItemRenamedEventArgs>(dataSchema_ItemRenamed);
				dataSchema.Updating -= new EventHandler<EventArgs>(dataSchema_Updating);
			}
		}
		#endregion

		/// <summary>
		/// Changed is raised before PropertyChanged, and both after the field holds the new path,
		/// so handlers read the updated Path.
		/// </summary>
		private void OnChanged(string oldPath, string newPath)
		{
			if (Changed != null)
				Changed(this, new SchemaProxyChangedEventArgs(oldPath, newPath));
			OnPropertyChanged("Path");
		}

		public void OnPropertyChanged(string propertyName)
		{
			if (PropertyChanged != null)
				PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
		}

		public event PropertyChangedEventHandler PropertyChanged;
	}

	/// <summary>
	/// Carries the path before and after a change; for removals and clears both are the same.
	/// </summary>
	public class SchemaProxyChangedEventArgs : EventArgs
	{
		private string oldPath;
		private string newPath;

		public SchemaProxyChangedEventArgs(string oldPath, string newPath)
		{
			this.oldPath = oldPath;
			this.newPath = newPath;
		}

		public string OldPath
		{
			get { return oldPath; }
		}
		public string NewPath
		{
			get { return newPath; }
		}
	}
}
