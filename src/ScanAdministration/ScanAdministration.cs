using System;
using System.Diagnostics;
using System.Globalization;
using System.Threading;
using System.Windows.Forms;
using Nordaza.Clients.CommonLibrary;
using Nordaza.Clients.ConfigManager;
using Nordaza.Scan.App;
using Nordaza.Scan.Security;
using ScanExtensionECR;

namespace ScanAdministration
{
    class ScanAdministration
    {
        static int Main(string[] args)
        {
            // install a trace listener
            CCTraceListener traceListener = null; 
            try
            {
                traceListener = new CCTraceListener();
                Trace.Listeners.Add(traceListener);
                Application.EnableVisualStyles();

                // Configure the Application for OnlineHostedHelp
                Nordaza.Scan.App.OnlineHelpUtil.ConfigureOnlineHostedHelp();

                // This must run before any form is created so that dialogs load resources for the
                // requested language.
                SetUICulture(args);

                // Options are checked in argument order and the first recognised one returns.
                // Values such as the LCID number are not options and fall through to the next
                // argument.
                foreach (string fileName in args)
                {
                    Trace.WriteLine("Parameter: '" + fileName + "'", LogSeverities.LOGSEVERITY_DEBUG);

                    UserRights userRights = new UserRights();

                    // configure server 

                    if (String.Compare(fileName, "-SERVER", true, CultureInfo.InvariantCulture) == 0
                        || String.Compare(fileName, "/SERVER", true, CultureInfo.InvariantCulture) == 0)
                    {
               
                        ConfigureECRForm form = new ConfigureECRForm(userRights);
                        DialogResult dlgResult = form.ShowDialog();
                        Trace.WriteLine("Server and pipeline configuration returned " + dlgResult.ToString(), LogSeverities.LOGSEVERITY_DEBUG);
                        // The exit code is the numeric DialogResult, so a caller can tell OK from
                        // Cancel. The other options return 0 or the registry result instead.
                        return (int)dlgResult;
                    }

                    //** for PrivateHelpServer Registry
                    else if (String.Compare(fileName, "-HELP",     true, CultureInfo.InvariantCulture) == 0
                        || String.Compare(fileName, "/HELP",  true, CultureInfo.InvariantCulture) == 0)
                    {
                        string privateHelpServer = GetArgumentValue("PHS", arguments: args);

                        // It is just to check whether this option is passed to this exe, Should not go inside if value is empty.
                        if (privateHelpServer != null)
                        {
                            // A -HELP given without -PHS falls through and the loop keeps scanning
                            // the remaining arguments.
                            return UpdatePrivateHelpServer(privateHelpServer);
                        }

                    }
                    // copy configuration to HKCU
                    else if (String.Compare(fileName, "-SHARE", true, CultureInfo.InvariantCulture) == 0
                        || String.Compare(fileName, "/SHARE", true, CultureInfo.InvariantCulture) == 0)
                    {
                        ConfigurationManipulator manip = CreateManipulator(userRights);

                        manip.MakeConfigurationShared();

                        Trace.WriteLine("Make configuration shared done", LogSeverities.LOGSEVERITY_DEBUG);
                        return 0;
                    }

                        // Remove shared configuration from HKCU
                    else if (String.Compare(fileName, "-REMOVESHARE", true, CultureInfo.InvariantCulture) == 0
                        || String.Compare(fileName, "/REMOVESHARE", true, CultureInfo.InvariantCulture) == 0)
                    {
                        ConfigurationManipulator manip = CreateManipulator(userRights);

                        manip.RemoveSharedConfiguration();

                        Trace.WriteLine("Shared configuration removed", LogSeverities.LOGSEVERITY_DEBUG);
                        return 0;
                    }
                }
                // Reached when no argument matched an option that returns, including -HELP without
                // -PHS. The process then exits with -1.
                MessageBox.Show("ScanAdministration: unsupported option");
            }
            catch (Exception exception)
            {
                Trace.WriteLine(exception.Message, LogSeverities.LOGSEVERITY_ERROR);
            }
            finally
            {
                // remove trace listener
                if (traceListener != null)
                {
                    // The listener is removed on every path, including early returns from inside
                    // the loop, because those returns also run this finally block.
                    Trace.Listeners.Remove(traceListener);
                }
            }			

            // Also returned after a caught exception, so a failure is reported as -1, just like an
            // unsupported option.
            return -1;
        }

        ///<summary>
        /// Create a ConfigurationManipulator using the users current setting
        /// stored in the registry.
        ///</summary>
        private static ConfigurationManipulator CreateManipulator(UserRights userRights)
        {
            // Both nodes use the same subkey path, one under the machine hive and one under the
            // current user hive. The manipulator copies or removes the user-side copy of the
            // machine configuration.
            IConfigNode hkRoot = new RegistryConfigNode(RegistryRoot.LocalMachineNode, "Software\\NORDAZA\\NORDAZA_ARCHIVE\\6.0\\Scan\\HKLM");
            IConfigNode hkCurrent = new RegistryConfigNode(RegistryRoot.CurrentUserNode, "Software\\NORDAZA\\NORDAZA_ARCHIVE\\6.0\\Scan\\HKLM");

            return new ConfigurationManipulator(hkRoot, hkCurrent, true, userRights, TARGET_PLATFORM.LOCAL_MACHINE);
        }
        
        /// <summary>
        /// This method is used to update PrivateHelpServer Value to registry- HKEY_LOCAL_MACHINE\SOFTWARE\NORDAZA\NORDAZA_ARCHIVE\6.0\Scan\GlobalSettings
        /// </summary>
        private static int UpdatePrivateHelpServer(string privateHelpServer)
        {
            // Stays 1 if the key write throws, so the caller sees a non-success exit code.
            int retVal = 1;

            try
            {
                IConfigNode hkRoot = new RegistryConfigNode(RegistryRoot.LocalMachineNode,
                                                          "SOFTWARE\\NORDAZA\\NORDAZA_ARCHIVE\\6.0\\Scan\\GlobalSettings");
                if (hkRoot != null)
                {
                    // Overwrites any existing value. An empty string is stored as given.
                    hkRoot.SetString("PrivateHelpServer", privateHelpServer);
                    retVal = (int)ExitCode.SUCCESS;                    
                }
                else
                {
                    Trace.WriteLine("Unable to create Registry key : HKEY_LOCAL_MACHINE\\SOFTWARE\\NORDAZA\\NORDAZA_ARCHIVE\\6.0\\Scan\\GlobalSettings",
                                    LogSeverities.LOGSEVERITY_ERROR);
                }

            }
            catch (Exception ex)
            {
                Trace.WriteLine("Failed to save Private Help Server information to registry: " + ex.Message, LogSeverities.LOGSEVERITY_ERROR);
            }
            return retVal;
        }

        /// <summary>
        /// This function read through given arguments and returns the value assigned to argument passed as "argumentName" parameter 
        /// </summary>
        private static string GetArgumentValue(string argumentName, string[] arguments)
        {
            string argValue = null;
            if (arguments != null && arguments.Length > 0)
            {
                for (int i = 0; i < arguments.Length; i++)
                {
                    if (String.Compare(arguments[i], "-" + argumentName, true, CultureInfo.InvariantCulture) == 0
                        || String.Compare(arguments[i], "/" + argumentName, true, CultureInfo.InvariantCulture) == 0)
                    {
                        // argument entry exists. So try reading its value now
                        argValue = ((i < (arguments.Length - 1)) ? arguments[i + 1] : string.Empty);

                        // value passed for this argument can not start with "-" or "/". It might be because user has passed arguments in unexpected order
                        // for EG: ScanAdministration.exe -LCID -SHARE, here value passed for -LCID argument is "-SHARE", which is wrong.
                        // Following if condition ensure that this kind of scenario will never occur and its taken care programmatically.
                        if (string.IsNullOrEmpty(argValue) || (!argValue.StartsWith("-")) && (!argValue.StartsWith("/")))
                        {
                            break;
                        }
                        else
                        {
                            argValue = string.Empty;
                            break;
                        }
                    }
                }
            }
            return argValue;
        }

        /// <summary>
        /// Sets the UI Culture for this thread based on the LCID value received as an argument.
        /// </summary>
        private static void SetUICulture(string[] arguments)
        {
            try
            {
                if (arguments != null && arguments.Length > 0)
                {
                    // Read current UI Culture
                    CultureInfo currentUICulture = Thread.CurrentThread.CurrentUICulture;
                    int currentLCID = currentUICulture.LCID;

                    // read LCID parameter from arguments
                    string lcidArgValue = GetArgumentValue("LCID", arguments);

                    if (!string.IsNullOrWhiteSpace(lcidArgValue))
                    {
                        Trace.WriteLine("ScanAdministration - LCID from parent application is : " + lcidArgValue, LogSeverities.LOGSEVERITY_DEBUG);

                        int lcid;
                        if (int.TryParse(lcidArgValue, out lcid))
                        {
                            // Set UI Culture only if a valid LCID is received, which is greater than 0 and is not same as the current LCID assigned in this thread.
                            if (lcid > 0 && lcid != currentLCID)
                            {
                                try
                                {
                                    Thread.CurrentThread.CurrentUICulture = new CultureInfo(lcid);
                                }
                                catch(Exception ex)
                                {
                                    Trace.WriteLine("Error occured while assigning UI Culture in ScanAdministration: " + ex.Message, LogSeverities.LOGSEVERITY_WARNING);
                                    // The CultureInfo constructor throws for an LCID the system
                                    // does not know. Restoring the saved culture keeps the thread
                                    // on a usable language.
                                    Thread.CurrentThread.CurrentUICulture = currentUICulture;
                                }
                            }
                        }
                    }
                }

            }
            catch (Exception ex)
            {
                Trace.WriteLine("Error occured while reading UI Culture information in ScanAdministration: " + ex.Message, LogSeverities.LOGSEVERITY_WARNING);
            }
        }
    }
}
