/*
 * Holds one argument of a qualifier and turns it into text. The argument is a tokens list read
 * according to ArgumentType: a parameter name, a literal value, or a property path.
 * GetStringRepresentation and ToString agree on parameters and literals but write property paths
 * differently. GetStringRepresentation quotes each segment's display identifier and joins them
 * with dots, keeping empty segments. ToString puts each raw segment in square brackets and skips
 * empty ones.
 */
using System;
using System.Collections;
using System.Text;

using AlraVia.Base;
using AlraVia.Base.Enums;
using AlraVia.Base.Types;
using AlraVia.Cafe.Model;
using AlraVia.Customization.Model.DataDict;
using AlraVia.Customization.Model.DataDict.WSExternal;
using AlraVia.Customization.Model.Project.WS;

namespace AlraVia.Customization.Model.Project.WS
{
	/// <summary> Variable or literal argument within a qualifier </summary>
	public class QualifierArgument : IModelObject
	{
		private QualifierArgumentType		argType;
		private DataType					dataType;
		/// <summary>
		/// Parameter and Literal arguments use only the first token. PropertyType arguments use
		/// every token, one per path segment.
		/// </summary>
		private ArrayList					tokens;
		private IPropertyType				propertyType = null;

		/// <summary> Constructor </summary>
		public QualifierArgument()
		{
			// Starts empty, so both renderers return an empty string until tokens are added.
			tokens = new ArrayList();
		}

		/// <summary>  Gets or sets the Persistence Object</summary>
		public object PersistenceObject
		{
			get;
			set;
		}

		/// <summary> Gets or sets argument type </summary>
		public QualifierArgumentType ArgumentType
		{
			get
			{
				return argType;
			}
			set
			{
				argType = value;
			}
		}

		/// <summary> Gets or sets property type </summary>
		public IPropertyType PropertyType
		{
			get
			{
				return propertyType;
			}
			set
			{
				propertyType = value;
			}
		}

		/// <summary> Gets or sets data type </summary>
		public DataType DataType
		{
			get
			{
				return dataType;
			}
			set
			{
				dataType = value;
			}
		}

		/// <summary> Gets or sets token array </summary>
		public ArrayList Tokens
		{
			get
			{
				return tokens;
			}
			set
			{
				tokens = value;
			}
		}

		/// <summary>
		/// Returns the string representation of the argument.
		/// </summary>
		/// <returns>String representation of the argument</returns>
		public string GetStringRepresentation()
		{
			StringBuilder sb = new StringBuilder();
			switch ( ArgumentType )
			{
				case QualifierArgumentType.Parameter:
					{
					    // An empty tokens list yields "" rather than an index error. A token "Id"
					    // renders as "<Id>".
					    if (Tokens.Count > 0)
					    {
						    sb.Append( "<" + Tokens[0] + ">" );
					    }
						break;
					}
				case QualifierArgumentType.Literal:
					{
						if ( Tokens.Count > 0 )
						{
							// Only String literals get single quotes: token "abc" becomes 'abc',
							// while a numeric token "42" stays 42.
							if ( DataType == DataType.String )
							{
								sb.Append( "'" + ( string )Tokens[0] + "'" );
							}
							else
							{
								sb.Append( ( string )Tokens[0] );
							}
						}
						break;
					}
				case QualifierArgumentType.PropertyType:
					{
						for ( int i = 0; i < Tokens.Count; i++ )
						{
							// Each token is mapped to its display identifier first. Tokens
							// ["A","B"] become "A"."B", with the dot on every segment but the
							// last.
							string propTypeIdentifier = ExternalDataDictionariesUtil.ExtractPropertyTypeDisplayIdentifier(Tokens[i].ToString());
							if ( i == Tokens.Count - 1 )
							{
								sb.Append( "\"" + propTypeIdentifier + "\"" );
							}
							else
							{
								sb.Append( "\"" + propTypeIdentifier + "\"." );
							}
						}
						break;
					}
			}
			return sb.ToString();
		}

		/// <summary> Stringengine </summary>
		public override string ToString()
		{
			StringBuilder sb = new StringBuilder();
			switch ( ArgumentType )
			{
				case QualifierArgumentType.Parameter:
					{
                        if (Tokens.Count > 0)
						{
							sb.Append( "<" + Tokens[0] + ">" );
						}
						break;
					}
				case QualifierArgumentType.Literal:
					{
						if ( Tokens.Count > 0 )
						{
							if ( DataType == DataType.String )
							{
								sb.Append( "'" + ( string )Tokens[0] + "'" );
							}
							else
							{
								sb.Append( ( string )Tokens[0] );
							}
						}
						break;
					}
				case QualifierArgumentType.PropertyType:
					{
						if ( Tokens.Count > 0 )
						{
							string delim = "";
							foreach ( string token in Tokens )
							{
								// Empty segments are dropped and the delimiter is not advanced, so
								// ["A","","B"] gives [A].[B] with no doubled dot.
								if ( token.Equals( String.Empty ) )
								{
									continue;
								}
								sb.Append( delim + "[" + token + "]" );
								delim = ".";
							}
						}
						break;
					}
				default:
					break;
			}
			return sb.ToString();
		}
	}
}
