using System;
using AlraVia.Cafe.Model;
using AlraVia.Cafe.Util;
using AlraVia.Customization.Model.WS;
using AlraVia.Customization.UserManagement;

namespace AlraVia.Customization.Model.UserManagement.WS
{
	/// <summary>
	/// UserManagement wrapper: Represents a user management. Provide read and write access to the user management object.
	/// </summary>
	public class UserManagement : WSAbstractModelItem, IUserManagement
	{
		#region Constructors
		/// <summary>
		/// Public constructor used by ModelItem (Because of constructor with parameter)
		/// </summary>
		public UserManagement() : base()
		{}

		/// <summary>
		/// creates a UserManagement model item from a <code>UserManagementDirectory</code> wsobject.
		/// </summary>
		/// <param name="userManagementDirectory">The user management directory instance.</param>
		public UserManagement(UserManagementDirectory userManagementDirectory) : base(userManagementDirectory)
		{}
		#endregion

		protected override void OnInitAttributes(AlraVia.Cafe.Model.AttributeCollection attributeCollection)
		{
			base.OnInitAttributes(attributeCollection);

			AlraVia.Cafe.Model.AbstractAttribute attribut = null;

			// Attribute Server
			attribut = AddAttribute(attributeCollection, "Server");
			attribut.IsPersistent = true;
			attribut.CacheValue = false;
			attribut.Accessibility = Accessibility.Hidden;
			// Attribute Users
			AddGenericModelItemCollectionAttribute(
				attributeCollection,
				"Users",
				typeof(IUser),
				PersistenceMode.Virtual,
				ModelItemCollectionKeyMode.Identifier,
				false,
				false,
				true,
				false,
				Accessibility.ReadOnly,
				true,
				true,
				true);

			// Attribute Groups
			AddGenericModelItemCollectionAttribute(
				attributeCollection,
				"Groups",
				typeof(IGroup),
				PersistenceMode.Virtual,
				ModelItemCollectionKeyMode.Identifier,
				false,
				false,
				true,
				false,
				Accessibility.ReadOnly,
				true,
				true,
				true);
		}
		#region IUserManagement Members
		/// <summary>
		/// List of Users of this user management.
		/// </summary>
		public virtual AlraVia.Cafe.Model.IModelItemCollection<IUser> Users
		{
			get { return GetAttributeValue("Users") as AlraVia.Cafe.Model.IModelItemCollection<IUser>; }
		}

		/// <summary>
		/// This list of all groups of this user management.
		/// </summary>
		public virtual AlraVia.Cafe.Model.IModelItemCollection<IGroup> Groups
		{
			get { return GetAttributeValue("Groups") as AlraVia.Cafe.Model.IModelItemCollection<IGroup>; }
		}

		/// <summary>
		/// Returns the user or group with the given name.
		/// </summary>
		/// <param name="name">The name of a User or Group.</param>
		/// <param name="type">The type of the group: must be one of the types IUser or IGroup</param>
		/// <returns>IPrincipal object.</returns>
		public virtual IPrincipal GetItemByName(string name, Type type)
		{
			// Only the first match is returned, and null when none is found.
			IPrincipal[] principals = GetItemByName(name, type, false);
			if (principals.Length > 0)
				return principals[0];
			return null;
		}

		public virtual IPrincipal GetItemById(long id)
		{
			return GetItemById(id, false);
		}
		#endregion

		#region Private Methods
		/// <summary>
		/// Returns the user or group with the given name.
		/// </summary>
		/// <param name="name">The name of a User or Group.</param>
		/// <param name="type">the type of the group: must be one of the types IUser or IGroup</param>
		/// <param name="isDisposed">indicates if the item was disposed or not.</param>
		/// <returns>IPrincipal object.</returns>
		private IPrincipal[] GetItemByName(string name, Type type, bool isDisposed)
		{
			AlraVia.Customization.UserManagement.Principal umPrincipal = null;
			IPrincipal[] result = new IPrincipal[0];

			// Lookup is only in the "_internal" domain; a type other than IUser or IGroup finds
			// nothing.
			if (type.Equals(typeof(IGroup)))
				umPrincipal = Directory.CheckUserOrGroup(name, "_internal", Directory.GroupObjectTypeInfo);
			else if (type.Equals(typeof(IUser)))
				umPrincipal = Directory.CheckUserOrGroup(name, "_internal", Directory.UserObjectTypeInfo);

			if (umPrincipal != null)
				result = new IPrincipal[] { GetItemById(umPrincipal.Id, isDisposed) };

			return result;
		}

		/// <summary>
		/// Returns the user or group with the given id.
		/// </summary>
		/// <param name="id">Id of a User or Group.</param>
		/// <param name="isDisposed">indicates if the item was disposed or not.</param>
		/// <returns>IPrincipal object.</returns>
		private IPrincipal GetItemById(long id, bool isDisposed)
		{
			// Deleted principals come only from the disposed cache; nothing is looked up in the
			// directory for them.
			if (isDisposed)
			{
				if (!disposedPrincipals.ContainsKey(id))
					return null;
				return disposedPrincipals[id] as IPrincipal;
			}
			if (this.loadedPrincipalsById.ContainsKey(id))
			{
				IPrincipal principal = loadedPrincipalsById[id] as IPrincipal;
				return principal;
			}
			// On a cache miss the directory is asked, and the result is cached by AddUmsPrincipal.
			AlraVia.Customization.UserManagement.Principal umPrincipal = Directory.GetPrincipal(id); // Search for user with user id
			if (umPrincipal != null)
			{
				return AddUmsPrincipal(umPrincipal);
			}
			return null;
		}

		/// <summary>
		/// Gives a placeholder marked invalid for an id that is no longer in the directory; it is
		/// not put into any cache.
		/// </summary>
		public IPrincipal GetDeletedItem(long Id, Type type)
		{
			IPrincipal principal = this.GetItemById(Id, true);
			if (principal == null)
			{
				if (type.Equals(typeof(IGroup)))
				{
					AlraVia.Customization.UserManagement.Principal p = Directory.CreateInvalidGroup(Id);
					principal = new Group(p);
					principal.IsValid = false;
				}

				if (type.Equals(typeof(IUser)))
				{
					AlraVia.Customization.UserManagement.Principal p = Directory.CreateInvalidUser(Id);
					principal = new User(p);
					principal.IsValid = false;
				}

			}
			return principal;
		}

		/// <summary>
		/// Converts the given object into a group or a user object and adds it to the local cache.
		/// </summary>
		/// <param name="umPrincipal"></param>
		internal IPrincipal AddUmsPrincipal(AlraVia.Customization.UserManagement.Principal umPrincipal)
		{
			IPrincipal principal = Factory(umPrincipal);

			// Hashtable.Add throws if this id is already cached, so callers check the cache first.
			loadedPrincipalsById.Add(principal.Id, principal);
			// A plain Principal is cached by id but appears in neither Users nor Groups.
			if (principal is IGroup)
			{
				Groups.Add(principal);
				Groups.OnChanged();
			}
			if (principal is IUser)
			{
				Users.Add(principal);
				Users.OnChanged();
			}
			return principal;
		}

		/// <summary>
		/// Converts the given object into a group or a user object.
		/// </summary>
		/// <param name="umPrincipal"></param>
		/// <returns></returns>
		private IPrincipal Factory(AlraVia.Customization.UserManagement.Principal umPrincipal)
		{
			// Group is checked before User, so an object that reports both becomes a Group.
			if (umPrincipal.IsGroup)
				return new Group(umPrincipal);
			if (umPrincipal.IsUser)
				return new User(umPrincipal);

			return new Principal(umPrincipal);
		}
		#endregion

		public override void ConnectDmsSubItem(AlraVia.Cafe.Model.IModelItem mi)
		{
			if (mi.Connected)
				return;
			if (mi is IPrincipal)
			{
				Principal principal = mi as Principal;
				// Looks up by full name and creates the principal when missing, then reads it back
				// so SourceObject always points at the directory entry.
				AlraVia.Customization.UserManagement.Principal source = Directory.CheckUserOrGroup(
					principal.FullName, "");
				if (source == null)
				{
					Directory.CreatePrincipal(principal.FullName, "");
				}
				principal.SourceObject = Directory.CheckUserOrGroup(principal.FullName, "");
				// Attributes that the Principal write path skips (Name, Domain, Class) are not
				// sent here.
				principal.WriteAttributeValuesToSource();
			}
		}

		public override void DisconnectDmsSubItem(AlraVia.Cafe.Model.IModelItem mi)
		{
			if (!mi.Connected)
				return;

			Principal principal = mi as Principal;
			if (principal != null)
				principal.SourceObject = null;
		}

		protected override object OnReadAttributeValueFromSource(AlraVia.Cafe.Model.IModelItemAttribute modelItemAttribute, AlraVia.Cafe.Model.IModelItemCollection modelItemCollection, AlraVia.Cafe.Model.ReadAttributeValueMode readAttributeValueMode)
		{
			object value = null;

			// Collection attributes read nothing from the source; Users and Groups are filled only
			// through AddUmsPrincipal.
			if (modelItemCollection == null)
			{
				value = base.OnReadAttributeValueFromSource(modelItemAttribute, modelItemCollection, readAttributeValueMode);
			}
			return value;
		}

		/// <summary>
		/// Provides access to the directory instance. Used by wrapper method.
		/// </summary>
		private UserManagementDirectory Directory
		{
			get { return SourceObject as UserManagementDirectory; }
		}

		#region IModelItem Members

		public override string Identifier
		{
			get { return "User Management (" + Directory.Server + ")"; }
			set { }
		}

		#endregion

		#region IUserManagement Members


		public virtual IGroup CreateGroup(string Name)
		{
			// Builds "_internal\\Name(Group)"; the new group is neither cached nor connected to
			// the directory.
			return new Group("_internal\\" + Name + "(Group)");
		}

		#endregion

		private System.Collections.Hashtable loadedPrincipalsById = new System.Collections.Hashtable();
		private System.Collections.Hashtable disposedPrincipals = new System.Collections.Hashtable();
	}
}
