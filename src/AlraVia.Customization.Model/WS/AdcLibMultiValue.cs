/*
 * Builds a persistent multi-value attribute whose source name, mandatory flag, data type and
 * accessibility come from a data-dictionary primitive descriptor and its primitive type.
 */
using System;
using AlraVia.Cafe.Model;
using AlraVia.Cafe.Util;
using AlraVia.Customization.Model.DataDict;

namespace AlraVia.Customization.Model.WS
{
	/// <summary>
	/// This class is used for extending the CafeMultiValue by the functionality to
	/// access the ADC Data diectionary.
	/// </summary>
	public class AdcLibMultiValue : MultiValue
	{
		public AdcLibMultiValue(string name, Type type, bool isByReference, AlraVia.Customization.Model.DataDict.IPrimitiveDescriptor dmsPrimDesc) : base(name, type, isByReference)
		{
			// The descriptor's property type must be a primitive type; its identifier becomes the
			// attribute's source name.
			AlraVia.Customization.Model.DataDict.IPrimitiveType dmsPrimType = dmsPrimDesc.PropertyType as AlraVia.Customization.Model.DataDict.IPrimitiveType;
			
			IsPersistent = true;
			SourceName = dmsPrimType.Identifier;

			IsMandatory = dmsPrimDesc.IsMandatory;
			_dataType = dmsPrimType.DataType;

			Accessibility = dmsPrimDesc.Accessibility;
		}
		#region public static fields / methods / properties
		/// <summary>
		/// This static flag is shared by every instance and starts as true.
		/// </summary>
		public static bool UseLocalTimeZone
		{
			get { return useLocalTimeZone; }
			set { useLocalTimeZone = value; }
		}
		#endregion

		#region protected methods / properties
		protected virtual CustomizationModel Model
		{
			get { return CustomizationModel.GetModel(); }
		}

		#endregion

		#region private static fields
		private static bool useLocalTimeZone = true;
		#endregion

		/// <summary>
		/// Holds the primitive type's data type, which the constructor copies in.
		/// </summary>
		private object _dataType = null;
	}
}
