/*
 * Describes one named column of a query table as a property of TableRowBindingProxy rows, so
 * data-bound grids read and write cells through it. GetValue and SetValue both look up the row's
 * cell proxy by the column name. A component that is not such a row reads as null, and writes to
 * it are ignored.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms;

using DrabeTix.Data.Xml;
using DrabeTix.Data.Xml.Schema;
using DrabeTix.Data.Xml.Design;

namespace DrabeTix.Data.Xml.Design
{
	/// <summary>
	/// 查询的表格中的每一列。
	/// </summary>
	internal sealed class CellObjectDescriptor : PropertyDescriptor
	{
		/// <summary>
		///		名称 Name
		/// </summary>
		private string name;

		public CellObjectDescriptor(string name)
			: base(name, null)
		{
			this.name = name;
		}

		#region PropertyDescriptor

		public override Boolean CanResetValue(Object component)
		{
			return false;
		}


		public override Type ComponentType
		{
			get
			{
				return typeof(TableRowBindingProxy);
			}
		}


		public override Boolean IsReadOnly
		{
			get
			{
				return false;
			}
		}


		public override Type PropertyType
		{
			get
			{
				return typeof(FieldBindingProxy);
			}
		}

		public override void ResetValue(Object component)
		{
		}

		/// <summary>
		/// 产生字段代理对象。
		/// </summary>
		public override Object GetValue(Object component)
		{
			FieldBindingProxy field = GetField(component);
			return field;
		}

		public override void SetValue(Object component, Object value)
		{
			FieldBindingProxy field = GetField(component);
			if (field == null)
			{
				// When no field proxy is found, the write is dropped silently rather than raising
				// an error.
				return;
			}
			if (value == null)
			{
				// A null value clears the cell to an empty string instead of keeping the old
				// value.
				field.Value = string.Empty;
			}
			else
			{
				// Any non-null value must be a FieldValueBindingProxy; a value of another type
				// makes this cast throw InvalidCastException.
				field.Value = ((FieldValueBindingProxy)value).Value;
			}
		}

		public override Boolean ShouldSerializeValue(Object component)
		{
			return false;
		}

		#endregion

		/// <summary>
		/// 获得名为name的字段。
		/// </summary>
		private FieldBindingProxy GetField(Object component)
		{
			TableRowBindingProxy row = component as TableRowBindingProxy;
			if (row == null)
			{
				return null;
			}
			return row.GetCellProxy(this.name);
		}

	}
}
