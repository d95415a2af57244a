/*
 * The about dialog fills its version line at construction from Query.ArpInfoEnterpriseScan, adding
 * an x86 marker in a 32-bit process and replacing the designer tooltip with the returned comments
 * when there are any. With Control and Shift held, key presses open diagnostic dialogs or force
 * garbage collection, and clicking the version text also opens the machine-info dialog. Each
 * contact link opens its own text through Process.Start. Two static helpers read the product GUID
 * from an embedded WiX file chosen by process bitness, then read the Comments value of the
 * matching uninstall registry key.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using System.IO;
using System.Xml;
using Microsoft.Win32;

using Nordaza.Scan.Sysinfo;
using Nordaza.Clients.CommonLibrary;

namespace Nordaza.Scan.App
{
    public partial class AboutBoxES : Form
    {
        public AboutBoxES()
        {
            // InitializeComponent must run first because Init_All writes into the controls it
            // creates.
            InitializeComponent();
            Init_All();
        }

        private void Init_All()
        {
            string location = Assembly.GetExecutingAssembly().Location;
            string dir = System.IO.Path.GetDirectoryName(location);

            string sAppName, sVersion, sComments, sCopyright;
            // Passing by ref requires definite assignment, and the empty strings also remain as
            // results if the query leaves an argument unchanged.
            sAppName = sVersion = sComments = sCopyright = "";

            Query.ArpInfoEnterpriseScan(ref sAppName, ref sVersion, ref sComments, ref sCopyright);   
            
            if (Environment.Is64BitProcess)
            {
                textBoxVersion.Text = "Version " + sVersion;
            }
            else
            {
                textBoxVersion.Text = "Version " + sVersion + " - x86 ";
            }

            // Only a non-empty comment replaces the tooltip loaded from resources, so an empty
            // result keeps the designer text.
            if (sComments.Length > 0)
            {
                tooltipVersion.SetToolTip(textBoxVersion, sComments);
            }

            Size stSize = TextRenderer.MeasureText("  " + textBoxVersion.Text, textBoxVersion.Font);
            
            pictureBoxTop.BackgroundImage = global::Nordaza.Scan.App.Properties.Resources.about_hdr_enterprise_scan_b24;
            tabPage1.Focus();
        }

        private void AboutBoxES_Shown(object sender, EventArgs e)
        {
            // Pins the tab control to the left edge and stretches it across the whole client area.
            tabControl1.Left = 0;
            tabControl1.Width = this.ClientRectangle.Width;
        }

        /// <summary>
        ///  string on the "customer side" with format in parentheses: " - (Build 63 on 12/10/2015) (HF1 FejUp)"
        /// </summary>
        /// <returns></returns>
        static private string GetPatchString()
        {
            try
            {
                string guidString = GetGUID();
                // A hyphenated GUID without braces has 36 characters; the braces the uninstall key
                // name needs are added below.
                if (guidString.Length != 36) // example:   8F6BF403-81C2-47BB-B708-A072370BF46F
                {
                    Trace.WriteLine("QueryPatch: failed to read product GUID from xml - " + guidString, "3.LOGSEV");
                    return String.Empty;
                } else
                {
                    string keyString = "SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\Uninstall\\" + "{" + guidString + "}";
                    RegistryKey arpKey0 = Registry.LocalMachine.OpenSubKey(keyString);
                    string regvalue = (string)arpKey0.GetValue("Comments");
                    // Any exception in this block, including a failed registry read, is caught
                    // below, logged at two severities, and ends in an empty string.
                    if (string.IsNullOrEmpty(regvalue)) // Comments:   ( Build 63 on 12/10/2015 ) (HF1 FejUp)
                    {
                        Trace.WriteLine("QueryPatch: failed to query ArpComments from registry - " + guidString, "3.LOGSEV");
                        return String.Empty;
                    }
                    else
                    {
                        if (regvalue.Length > 0)
                            return " ( " + regvalue + " )";
                    }
                }
            } 
            catch (Exception e)
            {
                Trace.WriteLine("QueryPatch: failed to read the registry to display the patch level", "3.LOGSEV");
                Trace.WriteLine(e.ToString(), "7.LOGSEV");
            }
            return String.Empty;
        }

        private static string GetGUID()
        {
            string xmlGUID = string.Empty;

            // Point to XML with WiX header tags for setup project
            string xmlResourceName = "Nordaza.Scan.App.scan.core_MsiIdentity.wxs";
            // The resource name must match an embedded resource exactly; otherwise the stream is
            // null and an empty string is returned.
            if (Environment.Is64BitProcess)
            {
                xmlResourceName = "Nordaza.Scan.App.scan.core_MsiIdentity_x64.wxs";
            }
            using (Stream wxsStream = Assembly.GetExecutingAssembly().GetManifestResourceStream(xmlResourceName))
            {
                if (wxsStream == null)
                {
                    Trace.WriteLine("QueryPatch: failed to open embedded resource (msi xml)", "3.LOGSEV");
                    return xmlGUID;
                }
                using (XmlReader wxsReader = XmlReader.Create(wxsStream))
                {
                    while (wxsReader.Read())
                    {
                        if (wxsReader.NodeType == XmlNodeType.ProcessingInstruction)
                            if (string.Compare("define", wxsReader.Name, true, System.Globalization.CultureInfo.InvariantCulture) == 0)
                            {
                                xmlGUID = wxsReader.Value;
                                // If no define starts with this prefix, the loop ends still
                                // holding the last define value read, and the caller's length
                                // check must reject it.
                                if (xmlGUID.StartsWith("MyMsiProductGUID", StringComparison.InvariantCultureIgnoreCase))
                                {
                                    int first = xmlGUID.IndexOf("\"");
                                    int last = xmlGUID.LastIndexOf("\"");
                                    // The GUID is the text between the first and last double
                                    // quote. For MyMsiProductGUID = "AB", the quotes are at 19 and
                                    // 22, so Substring(20, 2) yields AB.
                                    xmlGUID = xmlGUID.Substring(first + 1, last - (first + 1));
                                    break;
                                }
                            }
                    }
                    wxsReader.Close();
                } // end of using wxsReader
            } // end of using wxsStream

            Trace.WriteLine("QueryPatch: GUID found = " + xmlGUID, "6.LOGSEV");
            return xmlGUID;
        }

        private void AboutBoxES_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (Control.ModifierKeys == (Keys.Control | Keys.Shift))
            {
                if (e.KeyChar == 0x02)  // Control-Shift-B
                {
                    Trace.WriteLine("MiniBenchmark - CTRL-SHIFT-B", "4.LOGSEV");
                    MachineTest fpr = new MachineTest();
                    fpr.ShowDialog();
                    fpr.Dispose();
                }

                if (e.KeyChar == 0x09)  // Control-Shift-I
                {
                    Trace.WriteLine("SysInfo - CTRL-SHIFT-I", "4.LOGSEV");
                    MachineInfo fmi = new MachineInfo();
                    fmi.ShowDialog();
                    fmi.Dispose();
                }

                if (e.KeyChar == 0x07)  // Control-Shift-G
                {
                    Trace.WriteLine("GarbageCollector - CTRL-SHIFT-G", "4.LOGSEV");
                    // The first snapshot is taken before the collections and the second after, so
                    // the shown difference is before minus after. For example, 40 then 35 shows 5.
                    MemoryInfo.ESC_MEMORYSTATUS_011 finalMemory = MemoryInfo.GetSummary();
                    // Collecting, then waiting for finalizers, and collecting again lets objects
                    // freed by finalizers be reclaimed in a later pass.
                    GC.Collect();
                    GC.WaitForPendingFinalizers();
                    GC.Collect();
                    GC.WaitForPendingFinalizers();
                    GC.Collect();
                    GC.WaitForPendingFinalizers();
                    MemoryInfo.ESC_MEMORYSTATUS_011 initialMemory = MemoryInfo.GetSummary();
                    int iReleasedPercent = finalMemory.dwProcVirUsage - initialMemory.dwProcVirUsage;
                    MessageBox.Show(this, "Garbage Collector invoked 3 times." + Environment.NewLine + 
                        iReleasedPercent + " (" + finalMemory.dwProcVirUsage + " => " + initialMemory.dwProcVirUsage + ")", Caption.EnterpriseScan);
                }
            }
        }

        private void OnVersionClick(object sender, EventArgs e)
        {
            Trace.WriteLine("SysInfo - VersionClick", "4.LOGSEV");
            MachineInfo fmi = new MachineInfo();
            fmi.ShowDialog();
            // A form shown with ShowDialog is not disposed when it closes, so it is disposed here
            // explicitly.
            fmi.Dispose();
            return;
        }

        private void contact_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            LinkLabel l = sender as LinkLabel;
            // All five contact links share this handler, so each link's visible text must be a
            // target the shell can open.
            System.Diagnostics.Process.Start(l.Text);
        }
    }
}
