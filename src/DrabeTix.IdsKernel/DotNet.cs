/*
 * Gives typed access to the parameters of kernel field nodes (check box, barcode, between-keys,
 * box, image-size and empty-page fields) and to the nodes of OCR detail results. Scalar properties
 * read or write one item of Params by numeric key, casting enums to and from int. Node properties
 * fetch a child by key. A few go through native helpers (ksIBarcodeOperator, ksIBarcode2DField,
 * ksIImageSizeField) followed by GC.KeepAlive. OCR details form a tree walked with Cursors: lines
 * give geometric words, those give logical words, and those give characters, each level picked out
 * by a class-context name from the factory database.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Diagnostics;

namespace DrabeTix.IdsKernel
{
	class CheckBoxFieldDistancesImpl : NodeImpl, ICheckBoxFieldDistances
	{
		public virtual int ParamDistance
		{
			get { return (Params.At(6362u) as IInt).Value; }
			set { (Params.At(6362u) as IInt).Value = value; }
		}
		public virtual int ParamCount
		{
			get { return (Params.At(6363u) as IInt).Value; }
			set { (Params.At(6363u) as IInt).Value = value; }
		}
	}

	class CheckBoxFieldImpl : FieldImpl, ICheckBoxField
	{
		public virtual bool ParamEmptyStateForEmpty
		{
			// MarshalAs(U1) gives the bool a one-byte form when it is marshaled. Every bool
			// accessor below follows the same pattern over an IBool item.
			[return: MarshalAs(UnmanagedType.U1)]get { return (Params.At(6364u) as IBool).Value; }
			[param: MarshalAs(UnmanagedType.U1)]set { (Params.At(6364u) as IBool).Value = value; }
		}
		public virtual CheckBoxObjectPreprinted ParamObjectPrePrinted
		{
			// The int is cast to the enum without a range check, so a number with no named member
			// comes back as an unnamed CheckBoxObjectPreprinted value. The same holds for every
			// enum property here.
			get { return (CheckBoxObjectPreprinted)(Params.At(6351u) as IInt).Value; }
			set { (Params.At(6351u) as IInt).Value = (int) value; }
		}
		public virtual CheckBoxMarkMode ParamMarkMode
		{
			get { return (CheckBoxMarkMode)(Params.At(6365u) as IInt).Value; }
			set { (Params.At(6365u) as IInt).Value = (int) value; }
		}
		public virtual int ParamConfidence
		{
			get { return (Params.At(6350u) as IInt).Value; }
			set { (Params.At(6350u) as IInt).Value = value; }
		}
		public virtual int ParamObjectMinWidth
		{
			get { return (Params.At(6352u) as IInt).Value; }
			set { (Params.At(6352u) as IInt).Value = value; }
		}
		public virtual int ParamObjectMaxWidth
		{
			get { return (Params.At(6353u) as IInt).Value; }
			set { (Params.At(6353u) as IInt).Value = value; }
		}
		public virtual int ParamObjectMinHeight
		{
			get { return (Params.At(6354u) as IInt).Value; }
			set { (Params.At(6354u) as IInt).Value = value; }
		}
		public virtual int ParamObjectMaxHeight
		{
			get { return (Params.At(6355u) as IInt).Value; }
			set { (Params.At(6355u) as IInt).Value = value; }
		}
		public virtual int ParamMinChoices
		{
			get { return (Params.At(6358u) as IInt).Value; }
			set { (Params.At(6358u) as IInt).Value = value; }
		}
		public virtual int ParamMaxChoices
		{
			get { return (Params.At(6359u) as IInt).Value; }
			set { (Params.At(6359u) as IInt).Value = value; }
		}
		public virtual INode HorizontalDistance
		{
			// Returned as a plain INode, which is null when no child exists under the key.
			get { return Children.At(6356u) as INode; }
		}
		public virtual INode VerticalDistance
		{
			get { return Children.At(6357u) as INode; }
		}
	}

	class BarcodeOperatorImpl : FieldImpl, IBarcodeOperator
	{
		public virtual BarcodeTypes ParamBarcodeTypes
		{
			// The selected barcode types live in a bool array (IBools) at key 5975. The native
			// helper converts between that array and the BarcodeTypes value, and GC.KeepAlive
			// keeps this wrapper alive until the helper returns.
			get { BarcodeTypes result = ksIBarcodeOperator.getBarcodeTypes((Params.At(5975u) as IBools).Value); GC.KeepAlive(this); return result; }
			set { ksIBarcodeOperator.setBarcodeTypes(value, (Params.At(5975u) as IBools).Value); GC.KeepAlive(this); }
		}
		public virtual BarcodeOrientation ParamOrientation
		{
			get { return  (BarcodeOrientation) (Params.At(5918u) as IInt).Value; }
			set { (Params.At(5918u) as IInt).Value = (int) value; }
		}
		public virtual int ParamMinimumConfidence
		{
			get { return (Params.At(5925u) as IInt).Value; }
			set { (Params.At(5925u) as IInt).Value = value; }
		}
		public virtual int ParamQuality
		{
			get { return (Params.At(5917u) as IInt).Value; }
			set { (Params.At(5917u) as IInt).Value = value; }
		}
		public virtual BarcodeSearchOrder ParamCodeSearchOrder
		{
			get { return  (BarcodeSearchOrder) (Params.At(5926u) as IInt).Value; }
			set { (Params.At(5926u) as IInt).Value = (int) value; }
		}
		public virtual int ParamBarcodeWidth
		{
			get { return (Params.At(5943u) as IInt).Value; }
			set { (Params.At(5943u) as IInt).Value = value; }
		}
		public virtual int ParamBarcodeHeight
		{
			get { return (Params.At(5944u) as IInt).Value; }
			set { (Params.At(5944u) as IInt).Value = value; }
		}
		public virtual int ParamMinimumCharacters
		{
			get { return (Params.At(5945u) as IInt).Value; }
			set { (Params.At(5945u) as IInt).Value = value; }
		}
		public virtual bool ParamChecksum
		{
			// Stored as one of two ints: true writes 5947 and false writes 5948. The getter treats
			// every value other than 5948 as true, so a stored 0 also reads as true.
			[return: MarshalAs(UnmanagedType.U1)]get { return (Params.At(5946u) as IInt).Value != 5948; }
			[param: MarshalAs(UnmanagedType.U1)]set { (Params.At(5946u) as IInt).Value = value ? 5947 : 5948; }
		}
		public virtual int ParamSpotFilterSize
		{
			get { return (Params.At(5949u) as IInt).Value; }
			set { (Params.At(5949u) as IInt).Value = value; }
		}
	}

	class BarcodeFieldImpl : BarcodeOperatorImpl, IBarcodeField
	{
		public virtual KeyValueFieldOccurrences ParamOccurrences
		{
			get { return  (KeyValueFieldOccurrences) (Params.At(5210u) as IInt).Value; }
			set { (Params.At(5210u) as IInt).Value = (int) value; }
		}
		public virtual string ParamRegularExpression
		{
			get { return (Params.At(5950u) as IString).Value; }
			set { (Params.At(5950u) as IString).Value = value; }
		}
		public virtual string ParamOutputFormat
		{
			get { return (Params.At(5951u) as IString).Value; }
			set { (Params.At(5951u) as IString).Value = value; }
		}
	}


	class Barcode2DFieldImpl : BarcodeFieldImpl, IBarcode2DField
	{
		public virtual Barcode2DTypes ParamBarcode2DTypes
		{
			// Uses the same key 5975 as the inherited ParamBarcodeTypes but a different helper, so
			// the 1D and 2D type properties both address one IBools item.
			get { Barcode2DTypes result = ksIBarcode2DField.getBarcode2DTypes((Params.At(5975u) as IBools).Value); GC.KeepAlive(this); return result; }
			set { ksIBarcode2DField.setBarcode2DTypes(value, (Params.At(5975u) as IBools).Value); GC.KeepAlive(this); }
		}
	}

	class BetweenKeysFieldImpl : FieldImpl, IBetweenKeysField
	{
		public virtual StartKeyRegion ParamStartKeyRegion
		{
			get { return  (StartKeyRegion) (Params.At(6330u) as IInt).Value; }
			set { (Params.At(6330u) as IInt).Value = (int) value; }
		}
		public virtual EndKeyRegion ParamEndKeyRegion
		{
			get { return  (EndKeyRegion) (Params.At(6331u) as IInt).Value; }
			set { (Params.At(6331u) as IInt).Value = (int) value; }
		}
		public virtual bool ParamSmallestContainingBox
		{
			[return: MarshalAs(UnmanagedType.U1)]get { return (Params.At(6327u) as IBool).Value; }
			[param: MarshalAs(UnmanagedType.U1)]set { (Params.At(6327u) as IBool).Value = value; }
		}
		public virtual bool ParamEndOptional
		{
			[return: MarshalAs(UnmanagedType.U1)]get { return (Params.At(6328u) as IBool).Value; }
			[param: MarshalAs(UnmanagedType.U1)]set { (Params.At(6328u) as IBool).Value = value; }
		}
		public virtual int ParamValueHeightOffset
		{
			get { return (Params.At(6329u) as IInt).Value; }
			set { (Params.At(6329u) as IInt).Value = value; }
		}
		public virtual BetweenKeysOccurrences ParamOccurrences
		{
			// This class uses key 5324 for occurrences, with its own enum, not the 5210 used by
			// BarcodeFieldImpl.
			get { return  (BetweenKeysOccurrences) (Params.At(5324u) as IInt).Value; }
			set { (Params.At(5324u) as IInt).Value = (int) value; }
		}
		public virtual IBetweenKeyOperatorSelector StartKey
		{
			// Start key, end key and value are separate child selectors, each found by its own
			// key. Each returns null if absent or of another type.
			get { return  Children.At(6321u) as IBetweenKeyOperatorSelector; }
		}
		public virtual IBetweenKeyOperatorSelector EndKey
		{
			get { return  Children.At(6322u) as IBetweenKeyOperatorSelector; }
		}
		public virtual IBetweenValueOperatorSelector Value
		{
			get { return  Children.At(6323u) as IBetweenValueOperatorSelector; }
		}
		public virtual IDbParams DbParams
		{
			get { return  Children.At(5801u) as IDbParams; }
		}
	}

	class StructuredBoxFieldImpl : FieldImpl, IStructuredBoxField
	{
		public virtual IRasterBox ParamBox
		{
			// Get-only. The IRasterBox item itself is returned, so callers change the box through
			// it. SimpleBoxFieldImpl uses the same key 6086 but reads it as an IBox.
			get { return  Params.At(6086u) as IRasterBox; }
		}
		public virtual StructureBoxBoxType ParamBoxType
		{
			get { return  (StructureBoxBoxType) (Params.At(6088u) as IInt).Value; }
			set { (Params.At(6088u) as IInt).Value = (int) value; }
		}
		public virtual IField SubField
		{
			// Returns the first child that is an IField, in Children order, or null if there is
			// none.
			get { foreach (INode child in Children) { IField field = child as IField; if (field != null) return field; } return null; }
		}
		/// <summary>
		/// Removes only that first IField child, then appends subField at the end of Children. If
		/// another IField child remained, SubField would still return that one and not subField.
		/// With no existing sub-field, it only appends.
		/// </summary>
		public virtual void ReplaceSubField(IField subField)
		{
			IField oldField = SubField;
			if (oldField != null) Children.Remove((IItem)oldField);
			Children.Add((IItem)subField);
		}
	}

	class SimpleBoxFieldImpl : FieldImpl, ISimpleBoxField
	{
		public virtual Rectangle ParamBox
		{
			get { return (Params.At(6086u) as IBox).Value; }
			set { (Params.At(6086u) as IBox).Value = value; }
		}
		public virtual IField SubField
		{
			get { foreach (INode child in Children) { IField field = child as IField; if (field != null) return field; } return null; }
		}
		/// <summary>
		/// Same rule as StructuredBoxFieldImpl: the first IField child is removed and the new one
		/// is appended last.
		/// </summary>
		public virtual void ReplaceSubField(IField subField)
		{
			IField oldField = SubField;
			if (oldField != null) Children.Remove((IItem)oldField);
			Children.Add((IItem)subField);
		}
	}

	class DetectHandWritingFieldImpl : FieldImpl, IDetectHandWritingField
	{
		public virtual int ParamConfidence
		{
			get { return (Params.At(6350u) as IInt).Value; }
			set { (Params.At(6350u) as IInt).Value = value; }
		}
	}

	/// <summary>
	/// Public mutable static sizes with no initializer in this class. Until assigned, each holds
	/// the default Size of (0, 0).
	/// </summary>
	public class ImageSizeFieldPaperSize
	{
		public static Size A0;
		public static Size A1;
		public static Size A2;
		public static Size A3;
		public static Size A4;
		public static Size A5;
		public static Size A6;
		public static Size USLegal;
		public static Size USLetter;
	}
	class ImageSizeFieldImpl : FieldImpl, IImageSizeField
	{
		public virtual Size ParamSize
		{
			// Read-only. The size is produced by the native helper from this node and key 4611,
			// not read from an item.
			get { Size result = ksIImageSizeField.getSizeSize(this, 4611u); GC.KeepAlive(this); return result; }
		}
		public virtual ImageSizeFieldPageOrientation ParamOrientation
		{
			get { return  (ImageSizeFieldPageOrientation) (Params.At(4612u) as IInt).Value; }
			set { (Params.At(4612u) as IInt).Value = (int) value; }
		}
		public virtual int ParamTolerance
		{
			get { return (Params.At(4613u) as IInt).Value; }
			set { (Params.At(4613u) as IInt).Value = value; }
		}
	}

	class DetectEmptyPageFieldImpl : FieldImpl, IDetectEmptyPageField
	{
		public virtual int ParamThreshold
		{
			get { return (Params.At(4626u) as IInt).Value; }
			set { (Params.At(4626u) as IInt).Value = value; }
		}
		public virtual DetectEmptyPageThresholdType ParamThresholdType
		{
			get { return  (DetectEmptyPageThresholdType) (Params.At(4627u) as IInt).Value; }
			set { (Params.At(4627u) as IInt).Value = (int) value; }
		}
		public virtual double ParamThresholdRel
		{
			// A relative threshold kept as a float item (a double in .NET), stored separately from
			// the int ParamThreshold.
			get { return (Params.At(4628u) as IFloat).Value; }
			set { (Params.At(4628u) as IFloat).Value = value; }
		}
	}


	class OcrDetailsImpl : ResultBaseImpl, IOcrDetails
	{
		public virtual Cursor Lines
		{
			// Each access builds a new Cursor over Children for the "OcrDetailsLine" class
			// context.
			get { return new Cursor(Children, ApplicationManager.Application.FactoryDatabase.GetClassContext("OcrDetailsLine")); }
		}
	}
	/// <summary>
	/// Inherits Lines from OcrDetailsImpl and adds Characters, so a value-details node can be
	/// walked by lines or directly by "ValueDetailsChar" characters.
	/// </summary>
	class ValueDetailsImpl : OcrDetailsImpl, IValueDetails
	{
		public virtual Cursor Characters
		{
			get { return new Cursor(Children, ApplicationManager.Application.FactoryDatabase.GetClassContext("ValueDetailsChar")); }
		}
	}
	class OcrDetailsBaseImpl : ResultBaseImpl, IOcrDetailsBase
	{
		public virtual Rectangle ResultZone
		{
			get { return (Params.At(2122u) as IBox).Value; }
			set { (Params.At(2122u) as IBox).Value = value; }
		}
	}

	class OcrDetailsCharImpl : OcrDetailsBaseImpl, IOcrDetailsChar
	{
		/// <summary>
		/// ResultChoices and ResultShurely share the string at key 8061. Writing ResultChoices
		/// replaces the whole string, including its first character.
		/// </summary>
		public virtual CharChoices ResultChoices
		{
			get { return new CharChoices((Params.At(8061u) as IString).Value); }
			set { (Params.At(8061u) as IString).Value = value.ToString(); }
		}
		public virtual bool ResultShurely
		{
			[return: MarshalAs(UnmanagedType.U1)]get
			{
				// A first character of '0' means false and any other first character means true.
				// An empty string reads as true.
				string chars = (Params.At(8061u) as IString).Value;
				if (chars.Length > 0)
					return chars[0] != '0';
				else
					return true;
			}
			[param: MarshalAs(UnmanagedType.U1)]set
			{
				// Replaces only the first character and keeps the rest. For example, "0ab" set to
				// true becomes "1ab", and an empty string becomes "1".
				string chars = value ? "1" : "0";
				string s = (Params.At(8061u) as IString).Value;
				if ( s.Length > 0 )
					chars += s.Substring(1);
				(Params.At(8061u) as IString).Value = chars;
			}
		}
	}

	class OcrDetailsLineImpl : OcrDetailsBaseImpl, IOcrDetailsLine
	{
		public virtual Cursor GeoWords
		{
			// Next level down from a line. OcrDetailsGeoWordImpl then yields logical words, and
			// OcrDetailsLogWordImpl yields characters.
			get { return new Cursor(Children, ApplicationManager.Application.FactoryDatabase.GetClassContext("OcrDetailsGeoWord")); }
		}
	}
	class OcrDetailsGeoWordImpl : OcrDetailsBaseImpl, IOcrDetailsGeoWord
	{
		public virtual Cursor LogWords
		{
			get { return new Cursor(Children, ApplicationManager.Application.FactoryDatabase.GetClassContext("OcrDetailsLogWord")); }
		}
	}
	class OcrDetailsLogWordImpl : OcrDetailsBaseImpl, IOcrDetailsLogWord
	{
		public virtual Cursor Characters
		{
			get { return new Cursor(Children, ApplicationManager.Application.FactoryDatabase.GetClassContext("OcrDetailsChar")); }
		}
	}
}
