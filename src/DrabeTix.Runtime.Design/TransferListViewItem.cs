/*
 * A list view item that also carries component data and exposes it through ITransferComponent. The
 * constructor fixes the name and image; SetData fills the other fields, which stay empty strings
 * until it is called.
 */
using System;
using System.Windows.Forms;
using DrabeTix.Runtime.Design.SitemapEditorGo;

namespace DrabeTix.Runtime.Design
{
	/// <summary>
	/// Derived from ListViewItem to hold additional data
	/// </summary>
	internal class TransferListViewItem : ListViewItem, ITransferComponent
	{
		private string role = string.Empty;
		private string manufacturer = string.Empty;
		private string type = string.Empty;
		private string description = string.Empty;
		private string assembly = string.Empty;
		
		public TransferListViewItem(string name, int imageIndex) : base (name, imageIndex)
		{
			// Name is set so ToString and ITransferComponent.Name both return it; SetData does not
			// change it.
			Name = name;
		}
	
		public override string ToString()	// overridden to return name
		{
			return Name;
		}

		public void SetData(string name, string role, string manufacturer, string type, string description, string assembly)
		{
			// Only empty strings are rejected here; a null name, type or assembly passes, and the
			// name argument is checked but not stored.
			if (name == string.Empty || type == string.Empty || assembly == string.Empty)
				throw new ArgumentNullException("Name, type or assembly cannot be empty.");

			this.role = role;
			this.manufacturer = manufacturer;
			this.type = type;
			this.description = description;
			this.assembly = assembly;
		}

		#region ITransferImplementation

		string ITransferComponent.Description
		{
			get { return description; }
		}

		string ITransferComponent.Assembly
		{
			get { return assembly; }
		}

		string ITransferComponent.Manufacturer
		{
			get { return manufacturer; }
		}

		string ITransferComponent.Role
		{
			get { return role; }
		}

		string ITransferComponent.Type
		{
			get { return type; }
		}

		string ITransferComponent.Name
		{
			get { return Name; }
		}

		#endregion
	}
}
