using System;

using AlraVia.Cafe.Model;
using AlraVia.Customization.Model.DataDict;
using AlraVia.Customization.Model.DataDict.WSExternal;
using AlraVia.Customization.Model.Project.WS;

namespace AlraVia.Customization.Model.Project.WS
{
	/// <summary> Qualifier Type Items of the Pseudo Qualifier Editor </summary>
	public class PseudoQualifierType : QualifierType , IErrorItem
	{
		AlraVia.Cafe.Model.ErrorItemErrorType errorType;

		/// <summary> Default constructor </summary>
		public PseudoQualifierType() : base()
		{}

		/// <summary> Constructor with flag init </summary>
		public PseudoQualifierType( IQualifierTypeInternal qualifierTypeInternal ) : base( qualifierTypeInternal )
		{
			// The cast through object lets the 'as' compile against an interface-typed value;
			// ErrorType is then read straight from the result, so the constructor expects an
			// argument that also implements IErrorItem.
			AlraVia.Cafe.Model.IErrorItem errorItem = ( object )qualifierTypeInternal as AlraVia.Cafe.Model.IErrorItem;
			ErrorType = errorItem.ErrorType;
		}

		public AlraVia.Cafe.Model.ErrorItemErrorType ErrorType
		{
			get
			{
				return errorType;
			}
			set
			{
				errorType = value;
			}
		}
	}
}
