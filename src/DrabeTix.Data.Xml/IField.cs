namespace DrabeTix.Data.Xml {

	using System.Drawing;
	using System.Xml;

	///<summary>Interface to be implemented by a field instance.</summary>
	public interface IField : IDataNode {

		#region Container Properties

		/// <summary>
		/// Returns all child fields of field.
		/// </summary>
		FieldCollection Fields {
			get;
		}

		/// <summary>
		/// Returns all child documents of field.
		/// </summary>
		DocumentCollection Documents {
			get;
		}
		/// <summary>
		/// Child fields and child documents together in one collection.
		/// </summary>
		FieldCollection FieldsAndDocuments {
			get;
		}
		#endregion Container Properties

		#region Field properties

		/// <summary>
		/// the confidence value [0,100] for the field; default is 0.
		/// </summary>
		int Confidence { get; set;}

		/// <summary>
		/// the state value of the field
		/// </summary>
		DataState State { get; set;}

		/// <summary>
		/// A list of all alternative values of the field.
		/// Return value is a DataNodeCollection which is empty 
		/// if no alternatives exist.
		/// </summary>
		DataNodeCollection Alternatives { get;}

		/// <summary>
		/// The list of sources using that the field value was set.
		/// Return value is a SourceCollection which is empty 
		/// if no sources exist.
		/// </summary>
		SourceCollection Sources { get;}

		/// <summary>
		/// The list of sources named with a certain reference id 
		/// using that the field value was set.
		/// Return value is a NamedSourceCollection which is empty 
		/// if no sources exist.
		/// </summary>
		NamedSourceDictionary NamedSources { get; }

		/// <summary>
		/// The zone of the field on the document;
		/// Rectangle.Empty if no zone is defined.
		/// </summary>
		Rectangle Zone { get; set;}


		#endregion Field properties

		#region Annotation 

		/// <summary>
		/// Annotations of a field instance. 
		/// </summary>
		AnnotationCollection Annotations { get; }
		
		#endregion Annotation

		#region Properties

		/// <summary>
		/// The document of the field instance
		/// </summary>
		Document ParentDocument { get; }

		#endregion Properties

		#region Alternatives

		/// <summary>
		/// Makes the alternative current and adds the current one to the
		/// alternatives.
		/// </summary>
		IField MakeCurrent(IField alternative);

		#endregion Alternatives
		
		#region Variant Access

		/// <summary>
		/// The output image variant of a field instance.
		/// </summary>
		string OutputImageVariant { get; set; }

		/// <summary>
		/// The input image variant of a field instance.
		/// </summary>
		string InputImageVariant { get; set; }

		/// <summary>
		/// The output text variant of a field instance.
		/// </summary>
		string OutputTextVariant { get; set; }

		/// <summary>
		/// The input text variant of a field instance.
		/// </summary>
		string InputTextVariant { get; set; }

		#endregion Variant Access

	}//IField
}///namespace DrabeTix.Data.Xml
