using System;
using System.ComponentModel;

namespace AlraVia.Cafe.Model
{
	/// <summary>
	/// Describes a model item as a property (named by its identifier) whose value is the item
	/// itself, so that property grids can show it.
	/// </summary>
	public class ModelItemDescriptor : PropertyDescriptor
	{
		private IModelItem modelItem;

		public ModelItemDescriptor(IModelItem modelItem)
			: base(string.IsNullOrEmpty(modelItem.Identifier) ? modelItem.GetType().Name : modelItem.Identifier, null)
		{
			this.modelItem = modelItem;
		}

		public override Type ComponentType { get { return modelItem.GetType(); } }
		public override Type PropertyType { get { return modelItem.GetType(); } }
		public override bool IsReadOnly { get { return true; } }
		public override string DisplayName { get { return modelItem.DisplayIdentifier ?? Name; } }
		public override object GetValue(object component) { return modelItem; }
		public override void SetValue(object component, object value) { throw new NotSupportedException(); }
		public override bool CanResetValue(object component) { return false; }
		public override void ResetValue(object component) { }
		public override bool ShouldSerializeValue(object component) { return false; }
	}
}
