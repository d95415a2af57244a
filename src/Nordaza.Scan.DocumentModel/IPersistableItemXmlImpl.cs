/*
 * Maps the stream-based persistence hooks onto XML. Serialization wraps the stream in a UTF-8
 * XmlTextWriter, and deserialization wraps it in an XmlTextReader with resolving turned off; both
 * then call the subclass's XML hooks. WriteAttribute and ReadAttribute store a typed value as an
 * element with Name and Type attributes and the value as text. Numbers and dates use the invariant
 * culture in both directions, so a value written under one culture reads back the same under
 * another.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Globalization;

using System.Xml;

namespace Nordaza.Scan.DocumentModel
{
	/// <summary>
	/// Summary description for PersistableItemXmlImpl.
	/// </summary>
	public abstract class IPersistableItemXmlImpl : IPersistableItemImpl
	{
		protected abstract void InternalSerialize ( XmlWriter writer ) ;
		protected abstract bool InternalDeserialize ( XmlReader reader ) ;

		public IPersistableItemXmlImpl ( IStockInternals internals , long uniqueID ) : 
			base ( internals , uniqueID ) { } 


		#region Serialize\Deserialize

		/// <summary>
		/// Errors are traced and rethrown, so a failed write is not reported to the caller as
		/// saved.
		/// </summary>
		protected override void InternalSerialize ( Stream stream ) 
		{
			XmlWriter writer = null ;

			try
			{
				// The writer is closed in finally whether or not serialization threw.
				writer = new XmlTextWriter ( stream, Encoding.UTF8 ) ;
				InternalSerialize ( writer ) ;
			}
			catch ( Exception ex )
			{
				Trace.WriteLine ( "Serialize PersistableItem: " + ex.Message, "2.LOGSEV" ) ;
				throw ;
			}
			finally { if ( writer != null ) writer.Close () ; }
		} // InternalSerialize

		/// <summary>
		/// Only traces; the caller chooses what to return.
		/// </summary>
		private void ConversionError ( string attributeName , string typeName )
		{
			string trace = string.Format("Cannot convert attribute value for {0}, type={1}", attributeName , typeName) ;
			Trace.WriteLine ( trace , "2.LOGSEV" ) ;
		}

		protected object ReadAttribute ( XmlReader reader , out string attributeName )
		{
			// Read before moving to attributes, because after MoveToAttribute the reader sits on
			// an attribute node instead of the element.
			bool isEmptyElement = reader.IsEmptyElement ;

			reader.MoveToAttribute ( "Name" ) ; 
			attributeName = reader.Value ;
			
			// Without a Type attribute the value cannot be typed; it is traced, and an empty
			// string is returned in place of a value.
			if ( !reader.MoveToAttribute ( "Type" ) )
			{
				string trace = string.Format (  "Type is missing for attribute {0}" , attributeName ) ; 
				Trace.WriteLine ( trace , "2.LOGSEV" ) ;
				return string.Empty ;
			}
			string type = reader.Value ;

			if ( type == typeof ( IAttr ).ToString() )
			{
				// A reference to another stored object is resolved by its UniqueID through
				// FindObject instead of being read from text.
				reader.MoveToAttribute ( "UniqueID" ) ; 
				long uniqueID = long.Parse ( reader.Value ) ;
				return m_Internals.FindObject ( System.Type.GetType ( type , true ) , uniqueID ) as IDocAttr ;
			}

			string s = string.Empty ;
			// Read moves from the element to its text node. An empty element leaves s empty, which
			// gives "" for a string but makes the number parses throw FormatException.
			if ( !isEmptyElement )
			{
				reader.Read () ;
				s = reader.Value ;
			}

			if ( type == typeof ( string   ).ToString() ) return s ;

			// Numbers are read with the invariant culture, as WriteAttribute writes them, so a
			// file written under one culture parses the same under another; a float or decimal
			// that does not read so was written by an earlier version in the current culture,
			// and is read in it.
			if ( type == typeof ( long     ).ToString() ) return long    .Parse ( s , CultureInfo.InvariantCulture ) ;
			if ( type == typeof ( int      ).ToString() ) return int     .Parse ( s , CultureInfo.InvariantCulture ) ;
			// Example: "1.5" parses under the invariant culture. "1,5" fails, because
			// NumberStyles.Float allows no group separator, and then parses in the current
			// culture, giving 1.5 under a culture that uses a comma as its decimal mark.
			if ( type == typeof ( float    ).ToString() ) { float   f ; return float   .TryParse ( s , NumberStyles.Float , CultureInfo.InvariantCulture , out f ) ? f : float   .Parse ( s ) ; }
			if ( type == typeof ( decimal  ).ToString() ) { decimal d ; return decimal .TryParse ( s , NumberStyles.Float , CultureInfo.InvariantCulture , out d ) ? d : decimal .Parse ( s ) ; }

			// bool.Parse accepts the "True" and "False" that WriteAttribute writes.
			if ( type == typeof ( bool     ).ToString() ) return bool.Parse ( s ) ;
			if ( type == typeof ( DateTime ).ToString() ) return DateTime.Parse ( s , CultureInfo.InvariantCulture ) ;

			// An unknown type is traced and returned as an empty string, not thrown.
			ConversionError ( attributeName , type ) ;
			return string.Empty ;
		} // ReadAttribute

		protected void WriteAttribute ( XmlWriter writer , string attributeName , object value )
		{
			// value must not be null, or GetType throws. The Type attribute holds the runtime
			// type's full name, so an int 7 is written as Type "System.Int32" with the text "7".
			Type t = value.GetType() ;
			// Every IAttr implementation is written under the single IAttr type name, so
			// ReadAttribute can recognize it.
			if ( value is IAttr ) t = typeof ( IAttr ) ;

			writer.WriteAttributeString ( "Name" , attributeName ) ;
			writer.WriteAttributeString ( "Type" , t.ToString () ) ;
			// A reference writes its UniqueID and then its own section content.
			if ( typeof ( IAttr ) == t ) 
			{
				IAttr childRef = value as IAttr ;
				writer.WriteAttributeString ( "UniqueID" , childRef.SectionUniqueID ) ;
				childRef.SectionSerialize ( writer ) ;
			}

			if ( typeof ( string   ) == t ) { writer.WriteString (         (string) value ) ; return ; }

			if ( typeof ( long     ) == t ) { writer.WriteString ( ( (long)     value ).ToString ( CultureInfo.InvariantCulture ) ) ; return ; }
			if ( typeof ( int      ) == t ) { writer.WriteString ( ( (int)      value ).ToString ( CultureInfo.InvariantCulture ) ) ; return ; }
			// The invariant culture always uses '.', so 1.5 is written as "1.5" under any current
			// culture.
			if ( typeof ( float    ) == t ) { writer.WriteString ( ( (float)    value ).ToString ( CultureInfo.InvariantCulture ) ) ; return ; }
			if ( typeof ( decimal  ) == t ) { writer.WriteString ( ( (decimal)  value ).ToString ( CultureInfo.InvariantCulture ) ) ; return ; }

			if ( typeof ( bool     ) == t ) { writer.WriteString ( ( (bool)     value ).ToString () ) ; return ; }
			// The invariant format here matches the invariant DateTime.Parse in ReadAttribute.
			if ( typeof ( DateTime ) == t ) { writer.WriteString ( ( (DateTime) value ).ToString ( CultureInfo.InvariantCulture ) ) ; return ; }

			// DBNull writes no text; it is traced under a different category from ConversionError.
			if (value == DBNull.Value)
			{
				Trace.WriteLine(string.Format("Unable to convert DBNull value for attribute {0}", attributeName), "6.LOGSEV");
				return;
			}

			ConversionError ( attributeName , t.ToString() ) ;
		} // WriteAttribute

		// This function reads all datafields from a given stream. 
		//
		// parameter: - stream: the persisted stream with data fields in XML
		//
		// returns: true if the data fields were read.
		protected override bool InternalDeserialize(Stream stream)
		{
			// A null or empty stream is reported as nothing read, without parsing.
			if ( stream == null || stream.Length == 0 ) return false ;
			try
			{
				using (XmlTextReader reader = new XmlTextReader( stream ) )
				{
					// A null resolver stops the reader from fetching external DTDs or entities.
					reader.XmlResolver = null;
					return InternalDeserialize(reader);
				}
			} 
			catch (Exception ex)
			{
				// Parse errors are traced and swallowed, so the caller sees false instead of an
				// exception.
				Trace.WriteLine("Deserialize PersistableItem: " + ex.Message, "2.LOGSEV");
			}

			return false;
		} // Deserialize

		#endregion

	}
}
