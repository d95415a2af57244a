using System;
using System.Collections.Specialized;

namespace DrabeTix.Art.Repository.Implementation
{
	internal sealed class SqlClientHelper
	{
		#region Static Operations

		public static StringCollection SplitGeneratedScriptIntoSingleCommands(string generatedScript)
		{
			StringCollection singleCommands = new StringCollection();

			//"GO" is not part of transferred SQL
			singleCommands.AddRange(generatedScript.Split(new string[] {"GO" + Environment.NewLine},2048, StringSplitOptions.RemoveEmptyEntries));
			
			//"SET ANSI_NULLS ON" and "SET QUOTED_IDENTIFIER OFF" at the beginning are also removed
			for (int index = singleCommands.Count - 1; index >= 0; index--) {
				// Each whole piece that starts with one of these SET statements is dropped, with
				// or without a leading line break.
				if (singleCommands[index].IndexOf("SET ANSI_NULLS") == 0)
					singleCommands.RemoveAt(index);
				else if (singleCommands[index].IndexOf(Environment.NewLine + "SET ANSI_NULLS") == 0)
					singleCommands.RemoveAt(index);
				else if (singleCommands[index].IndexOf("SET QUOTED_IDENTIFIER") == 0)
					singleCommands.RemoveAt(index);
				else if (singleCommands[index].IndexOf(Environment.NewLine + "SET QUOTED_IDENTIFIER") == 0)
					singleCommands.RemoveAt(index);
			}

			return singleCommands;
		}

		//////////////////////////////////////////////////////////////

		public static int MaxDatabaseNameLength {
			get {
				// The limits for identifiers are in the documentation:
				// "Identifiers of databases, tables, and columns: 128 
				// (but not 128000 characters because this is the maximum nVARCHAR length)"
				// For 2012: "Objektnamen können aus bis zu 128 Zeichen bestehen."
				// We reduce the maximum from 128 to 123 chars for the database name, so there is still room
				// for the "RP_" prefix shich needs 3 chars.
				return 123;
			}
		}

		/// <summary>
		/// Returns null when the name is valid, otherwise a message. The name is trimmed first, so
		/// surrounding spaces never count toward the length.
		/// </summary>
		public static string CheckDatabaseName(string name)
		{
			if (name == null)
				throw new ArgumentNullException("DatabaseName");

			name = name.Trim();
			
			if (name.Length == 0)
				return "must not be empty";

			if (name.Length > MaxDatabaseNameLength)
				return "must not exceed " + MaxDatabaseNameLength.ToString() + " characters";
			
			return CheckDatabaseNameCharacters(name);
		}

		public static string CheckDatabaseNameCharacters(string name)
		{
			if (name == null)
				throw new ArgumentNullException("DatabaseName");

			name = name.Trim();

			foreach (char k in name) {
				// Char.IsLetterOrDigit accepts any Unicode letter or digit, not only ASCII.
				if ((!Char.IsLetterOrDigit(k)) && "@$_-.".IndexOf(k) == -1) {
					//allowed in MS SQL Server: "Identifiers must begin with a letter a-z, A-Z or any
					//letter as defined by Unicode Standard 3.2". This is true for alphanumeric
					//characters only. Illegal characters are @, #, $ and more (see msdn help: CREATE DATABASE).
					//Here we reduced the set to contain fewer special characters.
					return "may only contain letters, digits and the following characters: @$_-.";
				}
			}
			return null;
		}

		//////////////////////////////////////////////////////////////

		#endregion

	}
}
