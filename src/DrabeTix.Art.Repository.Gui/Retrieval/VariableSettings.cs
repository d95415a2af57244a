using System;
using System.Collections.Specialized;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Xml;

namespace DrabeTix.Art.Repository.Gui.Retrieval {
	/// <summary>
	/// Holds one ColumnSettings per filtered column; the order of the collection is the column
	/// order used by Merge and RefreshFieldNames when inserting.
	/// </summary>
	public class VariableSettings : ICloneable {
		private Collection<ColumnSettings>	variableSettingsArray;

		public VariableSettings() {
			Initialize();
		}

		public Collection<ColumnSettings>		ColumnSettingsArray {
			get { return variableSettingsArray; }
		}

		private void Initialize() {
			variableSettingsArray = new Collection<ColumnSettings>();
		}

		#region Public ICloneable Members

		/// <summary>
		/// Each entry is cloned as well, so editing the copy's column settings leaves this object's
		/// entries untouched.
		/// </summary>
		public object Clone() {
			VariableSettings variableSettings = new VariableSettings();

			variableSettings.variableSettingsArray = new Collection<ColumnSettings>();
			foreach( ColumnSettings columnSettings in variableSettingsArray ) {
				variableSettings.variableSettingsArray.Add( (ColumnSettings) columnSettings.Clone() );
			}
			return variableSettings;
		}

		#endregion

		#region Public Methods

		/// <summary>
		/// Merge the data from the column settings in newSettings into this one, possibly removing elements from
		/// this one in the process
		/// </summary>
		/// <param name="newSettings"></param>
		/// <returns></returns>
		public bool Merge( VariableSettings newSettings ) {
			// This is a bit complex because some variables may have been deleted. So we can't just
			// iterate for each entry in this object looking it up in the new settings and merging,
			// we have to iterate over the entries in this object, checking whether there is a correspending
			// entry in the incoming settings object and merge in that case, but remove it in this object if
			// there isn't one. Then - at the end - we have to add all the ones from the new object that are missing
			// in this object entirely.
			bool	changedThis = false;

			// Runs backwards so that RemoveAt does not shift entries that are still to be visited.
			for( int columnNo = variableSettingsArray.Count - 1; columnNo >= 0; columnNo-- ) {
				ColumnSettings columnSettings = variableSettingsArray[ columnNo ];

				// A match needs the same runtime class as well as the same name, so a column whose
				// filter class changed is dropped here and re-added from newSettings below.
				ColumnSettings correspondingColumnSettings = FindColumnSettingsByTypeAndName( columnSettings, newSettings.variableSettingsArray );
				if( correspondingColumnSettings == null ) {
					// ok, we can delete this
					variableSettingsArray.RemoveAt( columnNo );
					changedThis = true;
				} else {

					if( columnSettings.Merge( correspondingColumnSettings ) ) {
						changedThis = true;
					}
				}
			}
			// now, all the column settings we have are ok, but there may be some we didn't touch that occur in newSettings,
			// so now we have to look through newSettings and insert each entry we don't have
			for( int columnNo = 0; columnNo < newSettings.variableSettingsArray.Count; columnNo++ ) {
				ColumnSettings columnSettings = newSettings.variableSettingsArray[ columnNo ];

				ColumnSettings ourColumnSettings = FindColumnSettingsByTypeAndName( columnSettings, variableSettingsArray );
				if( ourColumnSettings == null ) {
					// ok, we haven't got one
					// what we can do is, we insert it at the same place it was in the columnSettingsArray
					variableSettingsArray.Insert( columnNo, columnSettings );
					changedThis = true;
				}
			}
			return changedThis;
		}

		// if the new field names are different from the old, we delete all the old ones that are no longer valid and
		// add new ones
		public bool RefreshFieldNames( StringCollection fieldNames, Dictionary<string, string> dictionary ) {
			bool changedThis = false;
			// we perform a 2 step merge with the new field names:
			// in the first step, the column settings in our array are checked against the new fieldNames. Any variables
			// that are not in the new fieldNames list are deleted
			// in the second step, any entries in the new fieldNames list that don't already have corresponding column settings
			// are added

			// the problem: the old column settings don't know about the csv names, the incoming fieldnames
			// do (with bkm_ names and so on). So we can match a column setting with a 
			// lower case version of the field name if we want, but we can't match it with the actual name
			StringCollection	fieldNamesCopy = new StringCollection();

			// make a lower case copy
			foreach( string fieldName in fieldNames ) {
				fieldNamesCopy.Add( fieldName.ToLower() );
			}

			// Backwards for the same reason as in Merge. If two settings share a name apart from
			// case, only the later one finds its field name still in the copy, so the earlier one
			// is removed.
			for( int columnNo = variableSettingsArray.Count - 1; columnNo >= 0; columnNo-- ) {
				ColumnSettings columnSettings = variableSettingsArray[ columnNo ];
				// check against the new fieldnames
				// if it's not in the incoming field names, it needs to be deleted
				// so, we simply track 'found' and if false we go to deleting the element
				bool found = false;
				for( int fieldNameNo = 0; fieldNameNo < fieldNamesCopy.Count; fieldNameNo++ ) {
					string field = fieldNamesCopy[ fieldNameNo ];
					// use lower case comparison to make comparison case insensitive. There
					// are databases where the same fields appear with different capitals.
					if( columnSettings.Name.ToLower() == field ) {
						found = true;

						// we have now found it, so we can remove it from the incoming fieldNames list
						// all the elements not removed there will be added then
						fieldNamesCopy.RemoveAt( fieldNameNo );
						break;
					}
				}
				if( !found ) {
					variableSettingsArray.RemoveAt( columnNo );
					changedThis = true;
				}
			}
			// now the remaining entries in fieldNames need to be inserted as ColumnSettings.
			// we need to decide which class to use, and insert it at the right position
			for( int fieldNameNo = 0; fieldNameNo < fieldNames.Count; fieldNameNo++ ) {
				string field = fieldNames[ fieldNameNo ].ToLower();
				// use lower case comparison to make comparison case insensitive
				if( fieldNamesCopy.Contains( field ) ) {
					fieldNamesCopy.Remove( field );
					ColumnSettings columnSettings = new ColumnSettingsStringEqualTo( fieldNames[ fieldNameNo ], dictionary );
					// Insert throws past Count, so the position is clamped. Example: fields [a, b,
					// c] with only c kept gives [c], then a at 0 gives [a, c], then b at Min(1, 2)
					// gives [a, b, c].
					variableSettingsArray.Insert( Math.Min( fieldNameNo, variableSettingsArray.Count ), columnSettings );
					changedThis = true;
				}
			}
			return changedThis;
		}

		#endregion Public Methods

		#region XML Serialization

		public void Deserialize( XmlNode parentNode, Dictionary<string, string> fieldNameDictionary ) {
			if( parentNode == null ) {
				throw new ArgumentNullException( "parentNode" );
			}
			// Clears earlier contents first, so a missing root node leaves an empty collection
			// rather than stale settings.
			Initialize();
			XmlNode	childNode = parentNode[ RetrievalSettings.variableSettingsRootNodeName, "" ];
			if( childNode == null ) {
				// ok, there is no node for us - then we might as well return
				// silently
				return;
			}

			// Each child element's name is the column name and its class attribute selects the
			// settings class; an unknown or absent class throws, keeping the entries read before
			// it.
			foreach( XmlNode singleRelevantChildNode in childNode.ChildNodes ) {
				XmlAttribute classAttribute = singleRelevantChildNode.Attributes[ RetrievalSettings.classAttributeName ];
				if( classAttribute == null ) {
					throw new ArgumentOutOfRangeException( "ClassAttribute", "ClassAttribute must exist" );
				}
				// the name was typically something like "__document_id__" -
				// we have to make it into "document_id"
				string name = ColumnSettings.GetInternalFromXmlCompatibleName( singleRelevantChildNode.Name );
				switch( classAttribute.InnerText ) {
					case "ColumnSettingsDateRange":
						ColumnSettingsDateRange csdr = new ColumnSettingsDateRange( name, fieldNameDictionary );
						csdr.Deserialize( childNode );

						variableSettingsArray.Add( csdr );
						break;
					case "ColumnSettingsPositiveIntRange":
						ColumnSettingsPositiveIntRange csiri = new ColumnSettingsPositiveIntRange( name, fieldNameDictionary );
						csiri.Deserialize( childNode );

						variableSettingsArray.Add( csiri );
						break;
					case "ColumnSettingsStringEqualTo":
						ColumnSettingsStringEqualTo csstringeq = new ColumnSettingsStringEqualTo( name, fieldNameDictionary );
						csstringeq.Deserialize( childNode );

						variableSettingsArray.Add( csstringeq );
						break;
					default:
						throw new ArgumentOutOfRangeException( "ClassAttribute", "ClassAttribute '" + classAttribute.InnerText + "' is invalid" );
				}
			}
		}

		public void Serialize( XmlNode parentNode ) {
			if( parentNode == null ) {
				throw new ArgumentNullException( "parentNode" );
			}
			// The root node is created only when absent, so repeated calls write into the same
			// element.
			XmlNode	childNode = parentNode[ RetrievalSettings.variableSettingsRootNodeName, "" ];
			if( childNode == null ) {
				childNode = parentNode.OwnerDocument.CreateNode( XmlNodeType.Element, RetrievalSettings.variableSettingsRootNodeName, "" );
				parentNode.AppendChild( childNode );
			}

			foreach( ColumnSettings columnSettings in variableSettingsArray ) {
				columnSettings.Serialize( childNode );
			}
		}

		/// <summary>
		/// Returns the first entry with exactly the same class (a subclass does not match) and a
		/// case-insensitively equal name, or null.
		/// </summary>
		private static ColumnSettings	FindColumnSettingsByTypeAndName( ColumnSettings find, Collection<ColumnSettings> columnSettingsCollection ) {
			ColumnSettings ret = null;
			string	name = find.Name.ToLower();
			Type	type = find.GetType();
			foreach( ColumnSettings columnSettings in columnSettingsCollection ) {
				if( columnSettings.GetType() == type && columnSettings.Name.ToLower() == name ) {
					ret = columnSettings;
					break;
				}
			}

			return ret;
		}
		#endregion
	}
}
