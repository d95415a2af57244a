using System;
using System.Data;
using System.Data.SqlClient;
using System.IO;

namespace CymeVio
{
	/// <summary>
	/// NormReader connects the lookup interface to the SQL interface.
	/// (Single resposibility principle)
	/// </summary>
	public class NormReader : IDisposable
	{
		protected TextReader reader;
		protected SqlDataReader SQLreader;
		protected int[] colSequence;

		/// <summary>
		/// Construct a NormReader with a text reader that reads whole lines delimited by a single table character
		/// </summary>
		/// <param name="reader">A <see cref="TextReader"/></param>
		public NormReader(TextReader reader)
		{
			this.reader = reader;
			this.SQLreader = null;
		}

		/// <summary>
		/// Construct a NormReader for an SQL reader
		/// </summary>
		/// <param name="SQLreader">An <see cref="SqlDataReader"/></param>
		public NormReader(SqlDataReader SQLreader)
		{
			this.SQLreader = SQLreader;
			this.reader = null;
		}

		/// <summary>
		/// Construct a NormReader for an SQL reader with a column sequence
		/// </summary>
		/// <param name="SQLreader">an <see cref="SqlDataReader"/></param>
		/// <param name="colSequence"></param>
		public NormReader(SqlDataReader SQLreader, int[] colSequence)
		{
			this.SQLreader = SQLreader;
			this.reader = null;
			this.colSequence = colSequence;
		}
		/// <summary>
		/// Read a line from the underlying reader. This might be only reading a line from a text file
		/// or to fake a text line from the SQL reader.
		/// 
		/// When faking a text line from SQL, the lines are terminated with \t and all fields are separated
		/// with \t.
		/// </summary>
		/// <returns>A string or NULL on EOF.</returns>
		public string ReadLine()
		{
			if (this.reader != null)
			{
				return this.reader.ReadLine();
			}

			// Text mode returns the underlying line unchanged; SQL mode returns null once no rows
			// remain.
			if (!this.SQLreader.Read())
			{
				return null;
			}
			string S = "";
			if (this.colSequence == null)
			{
				// Without a column sequence every field, including the last, is followed by a tab.
				// NULL fields become empty text, and GetString requires string-typed columns.
				for (int i = 0; i < this.SQLreader.FieldCount; ++i)
				{
					if (!this.SQLreader.IsDBNull(i))
					{
						S += this.SQLreader.GetString(i);
					}
					S += '\t';
				}
			}
			else
			{
				// With a column sequence, tabs appear only between fields, so there is no trailing
				// tab. Fields follow the order of colSequence.
				for (int i = 0; i < colSequence.Length; ++i)
				{
					if (i > 0)
					{
						S += '\t';
					}
					if (!this.SQLreader.IsDBNull(colSequence[i]))
					{
						S += this.SQLreader.GetString(colSequence[i]);
					}
				}
			}

			return S;
		}

		public void Dispose()
		{
			// Dieser Code wird hinzugefügt, um das Dispose-Muster richtig zu implementieren.
			if(reader != null)
			{
				reader.Dispose();
				reader = null;
			} 
			if(SQLreader != null)
			{
				SQLreader.Dispose();
				SQLreader = null;
			}
			colSequence = null;
		}
	}
}
