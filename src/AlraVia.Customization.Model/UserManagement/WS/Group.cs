/*
 * Wraps a user-management group as a principal whose `Members` collection is filled from the
 * source group. Each source member is resolved by Id through the model's user management, which
 * returns a cached wrapper or creates and caches a new one.
 */
using AlraVia.Cafe.Model;
using AlraVia.Customization.Model.WS;
using AlraVia.Customization.UserManagement;

namespace AlraVia.Customization.Model.UserManagement.WS
{
	/// <summary>
	/// Usermanagement wrapper: Represents a User management's group object.
	/// Also implements IPrincipal interface, because a group could be a member of another group.
	/// </summary>
	public class Group : Principal, IGroup
	{
		private const string AttrNameMembers = "Members";

		public Group() : base()
		{
			// The base constructor sets `Class` to "Principal", so each constructor here overrides
			// it with "Group".
			Class = TypeText;
		}

		public Group(string identifier) : base(identifier)
		{
			Class = TypeText;
		}

		public Group(AlraVia.Customization.UserManagement.Principal principal) : base(principal)
		{
			// The source-backed constructor sets `Class` here as well, after the base constructor
			// has run.
			Class = TypeText;
			State = ModelItemState.GetFromSource; // mark it as "GetFromSource". so the group itself will not be fully loaded...
		}

		protected override void OnInitAttributes(AlraVia.Cafe.Model.AttributeCollection attributeCollection)
		{
			base.OnInitAttributes(attributeCollection);
			// `Members` is virtual, read-only and keyed by identifier. It is filled only on demand
			// through `OnReadAttributeValueFromSource`.
			this.AddGenericModelItemCollectionAttribute(
				attributeCollection,
				AttrNameMembers,
				typeof(IPrincipal),
				PersistenceMode.Virtual,
				ModelItemCollectionKeyMode.Identifier,
				true,
				false,
				true,
				false,
				Accessibility.ReadOnly,
				true,
				true,
				true);
		}

		#region IGroup interface
		public override string TypeText
		{
			get { return "Group"; }
		}

		public virtual AlraVia.Cafe.Model.IModelItemCollection<IPrincipal> Members
		{
			get { return GetAttributeValue(AttrNameMembers) as AlraVia.Cafe.Model.IModelItemCollection<IPrincipal>; }
		}
		#endregion

		protected override object OnReadAttributeValueFromSource(AlraVia.Cafe.Model.IModelItemAttribute modelItemAttribute, AlraVia.Cafe.Model.IModelItemCollection modelItemCollection, AlraVia.Cafe.Model.ReadAttributeValueMode readAttributeValueMode)
		{
			object result = null;

			switch (modelItemAttribute.SourceName)
			{
				case AttrNameMembers:
					// Each member is looked up by Id, so a member already loaded elsewhere is
					// reused from the user-management cache rather than wrapped a second time.
					foreach (AlraVia.Customization.UserManagement.Principal member in UmPrincipal.Members)
					{
						modelItemCollection.Add(Model.UserManagement.GetItemById(member.Id));
					}
					result = modelItemCollection;
					break;
				default:
					result = base.OnReadAttributeValueFromSource(modelItemAttribute, modelItemCollection, readAttributeValueMode);
					break;
			}
			return result;
		}
	}
}
