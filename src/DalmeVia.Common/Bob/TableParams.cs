/*
 * Holds table settings whose two algorithm flags are stored as the single Algorithm string, since
 * both flags are excluded from XML. CheckParameters rejects a setup with no algorithm, or with
 * Extraction but no rule-based user field.
 */
using System;
using System.Xml.Serialization;
using ProjectBaseIEE;
using DalmeVia.Common;


namespace Bob
{
	/// <summary>
	/// Parameters specific to tables
	/// </summary>
	public class TableParams : BobParams
	{
		private static string Extraction = "Extraction";
		private static string Feedback = "Feedback";

		public TableParams()
		{
			Init();
		}

		public TableParams( string name, string id )
			: base( name, id )
		{
			Init();
		}

		private void Init()
		{
			Id = typeof( TableFunction ).FullName;
			Name = "Table";
			ApplyDSEEngine = false;
			CreateItemText = false;
			UseExtraction = false;
			UseFeedback = true;
			AlsoLayoutIndependent = false;
		}

		[XmlIgnore]
		public bool UseExtraction
		{
			get;
			set;
		}

		[XmlIgnore]
		public bool UseFeedback
		{
			get;
			set;
		}

		public string Algorithm
		{
			get
			{
				// Example: both flags on gives "Extraction|Feedback", only Feedback gives
				// "Feedback", and neither gives an empty string.
				string a = string.Empty;
				if ( UseExtraction )
					a += Extraction;
				if ( UseFeedback )
				{
					if ( a.Length > 0 )
						a += "|";
					a += Feedback;
				}

				return a;
			}
			
			set
			{
				// Matching is by substring, so order and separator do not matter:
				// "Feedback|Extraction" sets both flags. The value must not be null.
				UseExtraction = value.IndexOf( Extraction ) > -1;
				UseFeedback = value.IndexOf( Feedback ) > -1;
			}
		}

		public bool CreateItemText
		{
			get;
			set;
		}

		[XmlIgnore]
		public bool AlsoLayoutIndependent
		{
			get;
			set;
		}

		public bool ApplyDSEEngine
		{
			get; 
			set;
		}

		public override void CheckParameters()
		{
			// An empty Algorithm means both flags are off.
			if ( Algorithm.Length == 0 )
				throw new Exception( "Please choose a table algorithm" );
			if ( UseExtraction && UserFieldName.Length == 0 )
				throw new Exception( "A rule-based method must be defined to use the Extraction algorithm" );
		}
	}
}
