using System;
using System.Windows.Forms;
using System.IO;
using Microsoft.Win32;

namespace DrabeTix.Runtime.Design 
{
	/// <summary>
	/// Launches the configured code editor, optionally with a solution to open.
	/// </summary>
	internal class VisualStudio
	{
		public void Start(string solutionFile)
		{
			string vsexePath;
			System.Diagnostics.Process process;
			System.Diagnostics.ProcessStartInfo startInfo = new System.Diagnostics.ProcessStartInfo();

			// set vs exe file
		    vsexePath = getVsExe();

		    // solution must exist  
			if (!string.IsNullOrEmpty(solutionFile))
			{
				if (!File.Exists(solutionFile))
				{
					MessageBox.Show("Solution file " + solutionFile + " does not exist.", "Create Project Module", MessageBoxButtons.OK, MessageBoxIcon.Warning);
					return;
				}
			}

			try
			{
				// start studio with solution file argument
				if (!string.IsNullOrEmpty(vsexePath))
				{
					process = new System.Diagnostics.Process();
					startInfo = new System.Diagnostics.ProcessStartInfo();
					
					if (!string.IsNullOrEmpty(solutionFile))
						startInfo.Arguments = "\"" + solutionFile + "\"";
					
					startInfo.FileName = vsexePath;
					process.StartInfo = startInfo;
					process.Start();
				}
			}
			catch (Exception ex)
			{
				throw new Exception("Cannot start design studio:" + ex.Message);
			}
		}
		
		/// <summary>
		/// Gets vs exe file from module manager settings.
		/// If no setting is available, a file open dialog is presented.
		/// </summary>
        private string getVsExe()
        {
            try
            {
					ModuleManagerPlugin p = (ModuleManagerPlugin)DrabeTix.Ide.Platform.Instance.GetPlugin("DrabeTix.Runtime.Design.ModuleManagerPlugin");

                    string vsexePath = p.Settings.VisualStudioPath;

                    // A missing or empty setting brings up the picker. The chosen file is not
                    // saved back to the settings.
                    if (!File.Exists(vsexePath))
                    {
                        // Show file open dialog, get filename from dialog
                        frmAskVsExe f = new frmAskVsExe();

                        if (f.ShowDialog() == DialogResult.OK)
                            vsexePath = f.Filename;

                    }

                    return vsexePath;
            }
            catch (Exception)
            {
                return string.Empty;
            }

        }
    }
}
