/*
 * Runs a per-profile initialization script through the scripting engine. StartBlock reads the
 * script text and numbered references from the configuration and compiles the script behind a
 * prelude of flags marking it as an init-profile script, then keeps the engine. Execute binds a
 * fresh Application object over the given settings and runs the compiled script. EndBlock disposes
 * the engine. Configure opens the script editor and stores its configuration in a static field,
 * which Execute later substitutes for its own config argument. Execute returns success without
 * running anything when no engine is held.
 */
using System;
using System.Diagnostics;
using Nordaza.Clients.ConfigManager;
using Nordaza.Scan.App.Scripting;
using Nordaza.Scan.ScanCore;

namespace Nordaza.Scan.ScanProcessing.Script
{
	[System.Runtime.InteropServices.ComVisible(true)]
	[System.Runtime.InteropServices.Guid("22EFCBE2-EF05-4695-8F6F-CD8C5E417008")]
	public class InitProfileScript : IInitProfileScript
	{
		#region Initialize script engine

		/// <summary>
		/// Global name under which the Application object is exposed to scripts, both in the editor
		/// and at run time.
		/// </summary>
		string ApplicationID = "Application";

		/// <summary>
		/// The Application object
		/// </summary>
		object Application;

		/// <summary>
		/// The scripting engine
		/// </summary>
		IScripting m_scripting = null;

		/// <summary>
		/// Root namespace shared by the editor dialog and the scripting engine.
		/// </summary>
		private const string m_RootNamespace = "Nordaza.Scan.Script";

		#endregion

		// The last machine configuration used
		static public IConfigNode m_config;

		#region Scripting

		/// <summary>
		/// Configures the script executed when a profile is initialized
		/// </summary>
		/// <param name="parent">Handle to the parent window for the dialog</param>
		/// <param name="config">The machine configuration</param>
		public void Configure(IntPtr parent, IConfigNode config)
		{
			// Passes the same key string that StartBlock later reads the script from.
			ConfigureScriptDlg dlg = new ConfigureScriptDlg(config, "InitProfileScript");
			dlg.RootNamespace = m_RootNamespace;
			// Stored statically so Execute can use it in place of the config it receives.
			m_config = config;
            // In the editor the Application has no settings objects. Only Execute supplies real
            // ones.
            dlg.AddGlobalItem(ApplicationID, 
			    new Application(null, null, null));
			// WindowWrapper wraps the raw parent handle so it can serve as the dialog's owner
			// window.
			dlg.ShowDialog(new Nordaza.Scan.ScanCore.Operations.WindowWrapper(parent));
		}

		const uint S_OK = 0;

		/// <summary>
		/// The standard COM unspecified-failure HRESULT, returned by Execute when the script
		/// throws.
		/// </summary>
		const uint E_FAIL = 0x80004005;


		const uint E_EXPORT_SKIPDOCUMENT = 0xFFFF8000;
		const uint E_EXPORT_DOCUMENTFAIL = 0xFFFF8001;
		const uint E_EXPORT_FAIL = 0xFFFF8002;
		const uint E_EXPORT_STOP = 0xFFFF8003;
		const uint E_EXPORT_STOP_SCRIPT = 0xFFFF8004;

		/// <summary>
		/// Executes the script.
		/// </summary>
		/// <param name="config">The configuration for this task</param>
		/// <param name="errorMessage">Out parameter. If a non-null string is returned,
		/// the task is supposed to be aborted</param>
		/// <returns>e.g. S_OK</returns>
		public uint Execute(
			IConfigNode config, 
			out string errorMessage,
			IGroupSettings aGroupSettings,
			IScanBatchSettings aBatchSettings,
			IScanFolderSettings aFolderSettings
		    )
		{
			uint retval = 0;
			errorMessage = null;
			// Overwrites the argument with the configuration last stored by Configure, which is
			// null if Configure never ran.
			config = m_config;

            // No engine means StartBlock found no script, failed, or EndBlock already ran. The
            // method then returns 0, the same value as S_OK.
            if (m_scripting == null)
            {
                return retval;
            }

            try
			{
                // A new Application per run binds the script to this call's settings instead of
                // the settings-less placeholder registered in StartBlock.
                Application = new Application(aGroupSettings, aBatchSettings, aFolderSettings);

				// Registered under the same ApplicationID as in StartBlock.
				m_scripting.AddGlobalItem(Application, ApplicationID);

				m_scripting.Execute();

				return S_OK;
			}
			catch (Exception ex)
			{
				// The engine is kept after a script exception, so a later Execute runs the same
				// compiled script again.
				Trace.WriteLine("ERROR: " + ex, "2.LOGSEV");
				errorMessage = ex.ToString();
				return E_FAIL;
			}
		}

		/// <summary>
		/// start a block
		/// </summary>
		/// <param name="config">configuration</param>
		/// <param name="errorMessage">possible error messages</param>
		/// <returns>true or false</returns>
		public Boolean  StartBlock(IConfigNode config, out string errorMessage)
		{
			// Disposes any engine left from a previous block first, so at most one engine is held.
			EndBlock();

			try
			{
				string sInitProfileScript = "";
				try
				{
					// A missing value is treated like an empty script.
					sInitProfileScript = config.GetString("InitProfileScript");
				}
				catch (MissingValueException)
				{}

				Trace.WriteLine("StartBlock. InitProfileScript=\n" + sInitProfileScript, "7.LOGSEV");

				// An empty script counts as success with no engine, so Execute will return S_OK
				// without running anything.
				if (sInitProfileScript == "")
				{
					errorMessage = null;
					return true;
				}

				// read the references from the configuration file
				System.Collections.ArrayList refs = new System.Collections.ArrayList();
				string[] valueNames = config.GetValueNames();
				int i;
				// Reads References0, References1 and so on, stopping at the first missing index.
				// For example, with References0, References1 and References3 present, only the
				// first two are used.
				for(i=0; System.Array.IndexOf(valueNames, "References" + i.ToString()) >= 0; i++)
				{
					refs.Add(config.GetString("References" + i.ToString()));
				}

				Trace.WriteLine("StartBlock. References=" + refs, "7.LOGSEV");

				// Builds the engine from the collected references and the root namespace, using
				// the processing script type.
				m_scripting = ScriptingProvider.GetScripting(
					refs, 
					m_RootNamespace, 
					Nordaza.Scan.App.Scripting.ScriptType.Processing);

				// Add the application object to the returned scripting object
				Application = new Application(null, null, null);

				// A placeholder Application with no settings is registered before compiling.
				// Execute registers one with real settings later.
				m_scripting.AddGlobalItem(Application, ApplicationID);

				// JScript conditional-compilation prelude. @SCRIPT_TYPE_INITPROFILE is 1 and the
				// other type flags are 0, so shared script code can branch on which kind of script
				// is running. @cc_on turns the directives on.
				string content = 
					"\r\n @set @SCRIPT_TYPE_INITPROFILE = 1\r\n @set @SCRIPT_TYPE_INDEXING = 0\r\n @set @SCRIPT_TYPE_PROCESSING = 0\r\n @set @SCRIPT_TYPE_PREARCHIVE = 0\r\n @set @SCRIPT_TYPE_ADDDOCATTR = 0\r\n @set @SCRIPT_TYPE_SETDOCATTR = 0\r\n @set @SCRIPT_TYPE = 1 \r\n\r\n @cc_on \r\n";

				// The @position directives make compiler messages count lines from the start of
				// the user's script rather than from the prelude. @position(end) restores normal
				// positions afterwards.
				content += "\n@set @position(file = \"Init profile script \"; line = 1)\n";
				content += sInitProfileScript;
				content += "\n@set @position(end)\n";

				if (!m_scripting.Compile(content))
				{
					// On a compile failure, the engine's last error becomes the message and the
					// engine is dropped, so Execute becomes a no-op.
					errorMessage = m_scripting.LastError;
					Trace.WriteLine("Compilation error: " + errorMessage, "2.LOGSEV");

					m_scripting = null;
					return false;
				}
				else
				{
					errorMessage = null;
					return true;
				}
			}
			catch (Exception ex)
			{
				Trace.WriteLine("ERROR: " + ex, "2.LOGSEV");
				errorMessage = ex.ToString();
            
				// Unexpected exceptions are also shown to the user. The box is owned by the
				// process main window when that handle maps to a Windows Forms control.
				System.Windows.Forms.MessageBox.Show(
					System.Windows.Forms.Control.FromHandle(System.Diagnostics.Process.GetCurrentProcess().MainWindowHandle),
					errorMessage, Nordaza.Clients.CommonLibrary.Caption.EnterpriseScan + " - InitProfileScript",
					System.Windows.Forms.MessageBoxButtons.OK, 
					System.Windows.Forms.MessageBoxIcon.Stop);

				m_scripting = null;
				return false;
			}
		}

		/// <summary>
		/// end a block
		/// </summary>
		public void EndBlock()
		{
			try
			{
				// The engine is disposed through an IDisposable cast. Any exception from the cast
				// or from Dispose is shown in a message box.
				if (m_scripting != null)
				{
					((IDisposable)m_scripting).Dispose();
				}
            }
			catch (Exception ex)
			{
				System.Windows.Forms.MessageBox.Show(ex.ToString());
			}
			// Cleared even when disposal failed, so neither a later Execute nor a repeated
			// EndBlock touches the old engine.
			m_scripting = null;
		}
		#endregion

	}
}
