/*
 * Models a project's document-link part: an item with the fixed identifier "DocuLinkModel" that
 * holds a connection manager, a system configuration and a collection of views. Its lookups walk
 * every folder under every view. Both constructors run Init, which registers a serializer on the
 * item type the first time and assigns new connection manager and system config objects while
 * StateLocked is set.
 */
using System.Collections.Generic;
using AlraVia.Cafe.Model;
using AlraVia.Customization.Model.Project.Serialize;

namespace AlraVia.Customization.Model.Project.WS
{
	public class DocuLinkModelEx : NonEntityProjectPart, IDocuLinkModel
	{
		public DocuLinkModelEx()
		{
			Init();
		}
		public DocuLinkModelEx(IProject project, ModelItemState state)
			: base("DocuLinkModel", state)
		{
			Init();
			// Attaches this part to the given project as its parent item.
			this.ParentItem = project;
		}

		#region Constructor helper
		private void Init()
		{
			// The serializer is shared through the item type and assigned only while none is set.
			if (ItemType.Serializer == null)
			{
				ItemType.Serializer = new DocuLinkModelSerializer();
			}

			// StateLocked is raised around the default assignments and then set back to false.
			this.StateLocked = true;
			this.ConnectionManager = new DocuLinkConnectionManager();
			this.SystemConfig = new DocuLinkSystemConfig();
			this.StateLocked = false;
		}
		#endregion
		protected override void OnInitAttributes(AttributeCollection attributeCollection)
		{
			base.OnInitAttributes(attributeCollection);
	
			// Identifier identifier
			AddAttribute(attributeCollection, "Identifier", typeof(string), false, PersistenceMode.Explicit, null, false, Accessibility.ReadOnly, true, false, false, null);
	
			// The connection manager is persisted but not cloned.
			AbstractAttribute attr = AddModelItemAttribute(attributeCollection, "ConnectionManager", typeof(IDocuLinkConnectionManager), false);
			attr.IsPersistent = true;
			attr.IsCloneable = false;
			
			// The system configuration is persisted as a model item reference.
			attr = AddModelItemAttribute(attributeCollection, "SystemConfig", typeof(DocuLinkSystemConfig), false);
			attr.IsPersistent = true;
	
			// Views are persisted inline and keyed by identifier.
			AddGenericModelItemCollectionAttribute(attributeCollection, "DocuLinkViews", typeof(IDocuLinkView), 
                PersistenceMode.Inline, ModelItemCollectionKeyMode.Identifier, 
                false, false, true, false, Accessibility.ReadWrite, true,
                true, true);

		}

		public IDocuLinkConnectionManager ConnectionManager
		{
			get { return GetAttributeValue("ConnectionManager") as IDocuLinkConnectionManager; }
			set { SetAttributeValue("ConnectionManager", value); }
		}

        public IModelItemCollection<IDocuLinkView> DocuLinkViews
        {
            get { return GetAttributeValue("DocuLinkViews") as IModelItemCollection<IDocuLinkView>; }
        }

        #region Project.

        #region Foundation methods.
        /// <summary>
        /// Linear search over the folders of all views with depthFirst false. Returns the first
        /// folder whose identifier is exactly equal, or null.
        /// </summary>
        public IDocuLinkFolder GetFolderByIdentifier(string identifier)
        {

            foreach (IDocuLinkFolder dlFolder in GetDocuLinkFoldersRecursive(false))
            {
                if (dlFolder.Identifier == identifier)
                {
                    return dlFolder;
                }
            }
            return null;
        }

        /// <summary>
        /// Lazy iterator that reads DocuLinkViews on each enumeration and concatenates each view's
        /// own recursive folder sequence in collection order.
        /// </summary>
        public IEnumerable<IDocuLinkFolder> GetDocuLinkFoldersRecursive(bool depthFirst)
        {
            foreach (IDocuLinkView docuLinkView in DocuLinkViews)
            {
                foreach (IDocuLinkFolder docuLinkFolder in docuLinkView.GetDocuLinkFoldersRecursive(depthFirst))
                {
                    yield return docuLinkFolder;
                }
            }
        }

        #endregion

        #endregion

        #region Serialization

        public virtual DocuLinkSystemConfig SystemConfig
        {
            get { return GetAttributeValue("SystemConfig") as DocuLinkSystemConfig; }
            set { SetAttributeValue("SystemConfig", value); }
        }
        #endregion
    }
}
