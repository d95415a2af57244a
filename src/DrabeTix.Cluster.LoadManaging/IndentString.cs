/*
 * Accumulates multi-line trace text, prefixing every non-empty line with indentSize × indentLevel
 * spaces. Indent, Unindent and both setters rebuild that prefix, which applies only to later Write
 * calls.
 */
using System;

namespace DrabeTix.Cluster
{
	/// <summary>
	/// Builds a multi-line string whose lines are indented by the current indent level.
	/// </summary>
	public class IndentString
	{
		uint indentLevel;
		uint indentSize = 4;
		string indent = string.Empty;
		string value = string.Empty;

		public void Indent()
		{
			indentLevel ++;
			BuildIndent();
		}

		public void Unindent()
		{
			// The level never drops below zero.
			if (indentLevel > 0)
			{
				indentLevel --;
			}
			BuildIndent();
		}

		public uint IndentLevel
		{
			set
			{
				indentLevel = value;
				BuildIndent();
			}
			get
			{
				return indentLevel;
			}
		}

		public uint IndentSize
		{
			set 
			{
				indentSize = value;
				BuildIndent();
			}
			get
			{
				return indentSize;
			}
		}

		public string Value
		{
			get
			{
				return value;
			}
		}


		public void Write(string value)
		{
			// Splitting on \r and \n separately leaves empty entries for "\r\n", which are
			// skipped, so "a\r\nb" adds two lines.
			string[] list = value.Split('\r','\n');
			foreach (string str in list)
			{
				if (str.Length > 0)
				{
					if(this.value.Length > 0)
					{
						this.value += Environment.NewLine;
					}
					this.value += indent + str;
				}
			}
		}

		private void BuildIndent()
		{
			indent = string.Empty;
			// The default size 4 at level 2 gives 8 spaces.
			for (int i = 0; i < indentSize * indentLevel; i++)
			{
				indent += " ";
			}
		}
	}

}
