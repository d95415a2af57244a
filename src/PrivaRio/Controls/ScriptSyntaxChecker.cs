/*
 * Checks JScript code by piping it into cscript.exe, which runs jslint.js from the application's
 * startup folder, and turns any text the checker writes to standard error into a SyntaxError.
 * CheckSyntax starts the process and picks the outcome. ParseError splits the error text into
 * line, character, description and source, and FindNumberBehindPos pulls each number out of that
 * text.
 */
using System;
using System.Diagnostics;
using System.Windows.Forms;

namespace AlraVia.Cafe.Controls
{
	/// <summary>
	/// Provides Syntax Check capabilities for script code.
	/// Currently only JScript is supported.
	/// </summary>
	public class ScriptSyntaxChecker
	{
		private Language scriptLanguage;

		public ScriptSyntaxChecker (Language scriptLanguage)
		{
			this.scriptLanguage = scriptLanguage;
		}

		/// <summary>
		/// Checks the script code against compiler warning and errors.
		/// </summary>
		/// <param name="scriptCode">Script code which will be compiled.</param>
		/// <returns>If a compiler error occurred a new <see cref="ScriptSyntaxChecker.SyntaxError"/> object
		/// containing information about the error will be returned, <b>null</b> otherwise.</returns>
		public ScriptSyntaxChecker.SyntaxError CheckSyntax(string scriptCode)
		{
			// The path is wrapped in double quotes so that a startup folder containing spaces
			// still reaches cscript.exe as one argument.
			string checkerName = @"""" + Application.StartupPath + @"\jslint.js""";
            ProcessStartInfo procStartInfo = new ProcessStartInfo("cscript.exe");
			procStartInfo.Arguments				= checkerName;
			procStartInfo.CreateNoWindow		= true;
			procStartInfo.RedirectStandardOutput	= true;
			procStartInfo.RedirectStandardError		= true;
			procStartInfo.RedirectStandardInput		= true;			
			// UseShellExecute must be false for the standard streams to be redirected.
			procStartInfo.UseShellExecute			= false;

			Process proc =  Process.Start(procStartInfo);
			proc.StandardInput.Write(scriptCode);
			// Closing standard input marks the end of the script, and ReadToEnd on standard error
			// then blocks until the process closes that stream.
			proc.StandardInput.Close();

			// Read Additional Standard I/O

			string errorString = proc.StandardError.ReadToEnd();

			// And Wait for Exit
			proc.WaitForExit();

			// Text on standard error takes precedence over the exit code. A nonzero exit with
			// empty error output is reported as an internal error with line and character -1, and
			// a zero exit returns null, meaning no error.
			if (errorString != null && errorString != string.Empty)
			{
				return ParseError (errorString);
			}else if(proc.ExitCode != 0)
			{
				string internalError = (Environment.NewLine + "checkerName = " + checkerName);
				internalError += Environment.NewLine;
				internalError += "exitCode = " + proc.ExitCode; 

				string message = IXCafe.FormatString("ScriptSyntaxChecker.InternalError", internalError);
				return new ScriptSyntaxChecker.SyntaxError(-1, -1, message, string.Empty);
			}
			else
			{
				return null;
			}
		}

		private ScriptSyntaxChecker.SyntaxError ParseError(string errorText)
		{
			int lineNo = 0;
			int charNo = 0;
			string errorDescription = string.Empty;
			string errorSource = string.Empty;

			int posLine		= errorText.IndexOf("line");
			int posChar		= errorText.IndexOf("character");
			int posEndLine	= errorText.IndexOf(":");
			int posEndDesc	= errorText.IndexOf("\n", posEndLine+1);

			if(posLine != -1 && posChar != -1 && posEndLine != -1 && posEndDesc != -1)
			{
				lineNo = FindNumberBehindPos(errorText, posLine);
				charNo = FindNumberBehindPos(errorText, posChar);

				errorDescription = errorText.Substring(posEndLine+1, posEndDesc-posEndLine-1);
				errorDescription = errorDescription.Replace("\r", "");
				errorDescription = errorDescription.Replace("\n", "");
				errorSource = errorText.Substring(posEndDesc+1);
			}

			return new ScriptSyntaxChecker.SyntaxError(lineNo, charNo, errorDescription, errorSource);
		}

		private int FindNumberBehindPos(string errorText, int startPos)
		{
			int number = -1;
			bool found = false;
			string digits = string.Empty;

			for(int i=startPos; i<errorText.Length; i++)
			{
				char c = errorText[i];

				if(c >= '0' && c <= '9')
				{
					found = true;
					digits += c;
				}
				else if(found)
				{
					break;
				}
			}

			try
			{
				number = Convert.ToInt32(digits);
			}
			catch (System.FormatException )
			{
				// ignore
			}
			catch (System.OverflowException )
			{
				// ignore
			}

			return number;
		}
	
		/// <summary>
		/// Encapsulates the language setting.
		/// </summary>
		public enum Language
		{
			JScript,
		}

		/// <summary>
		/// Encapsulates script source code compiler error information
		/// </summary>
		public class SyntaxError
		{
			private Int32 lineNo;
			private Int32 charNo;
			private string errorDescription;
			private string errorSource;

			public SyntaxError(int lineNo, int charNo, string errorDescription, string errorSource)
			{
				this.lineNo					= lineNo;
				this.charNo					= charNo;
				this.errorDescription		= errorDescription;
				this.errorSource			= errorSource;
			}

			public int LineNo
			{
				get
				{
					return lineNo;
				}
			}

			public int CharNo
			{
				get
				{
					return charNo;
				}
			}

			public string ErrorDescription
			{
				get
				{
					return errorDescription;
				}
			}

			public string ErrorSource
			{
				get
				{
					return errorSource;
				}
			}

		}
	}
}
