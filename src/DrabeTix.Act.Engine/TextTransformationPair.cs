/*
 * Holds one search and replace pair, serialized as a Pair element with Search and Replace
 * children; ParameterSerializer converts lists of these to and from its string-array form, and the
 * empty constructor lets XmlSerializer create instances.
 */
using System;
using System.Xml.Serialization;

namespace DrabeTix.Act.Engine
{
	/// <summary>
	/// Helper class to display search and replace pairs
	/// </summary>
	[Serializable]
	[XmlType("Pair")]
	public class TextTransformationPair
	{
		private string search;
		private string replace;

		public TextTransformationPair()
		{
            
		}

        public TextTransformationPair(string search, string replace)
		{
		    this.search = search;
		    this.replace = replace;
		}
        
		public string Search
		{
			get { return search; }
			set {
				search = value;
			}
		}
		
		public string Replace
		{
			get { return replace; }
			set {
				replace = value;
			}
		}
	}
}
