/*
 * Starts the host process. Run creates the host window, reads the command-line switches and
 * configures PixTools. It then starts a background thread that opens the id-suffixed named-pipe
 * channels while the UI thread runs the window's message loop. The host thread and the
 * connection-loss handler share the manager and the window, and a failure on the host thread
 * closes the window, which ends Application.Run. A lost stub connection unloads the drivers and
 * exits the application unless the UI setting is on.
 */
using Renrilio.Torravo.IsisProxyStub;
using Renrilio.Torravo.IsisHost.Properties;
using System;
using System.Diagnostics;
using System.Threading;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Windows.Forms;

namespace Renrilio.Torravo.IsisHost
{
   public static class Program
   {
       class IsisHostApp
       {
           public void Run()
           {
               try
               {
                   PixThunkTracer.Trace.Info("Application has been started");

                   MainWindow = CreateMainWindow(Settings.Default.ShowUI);
                   ParseCommandLine();
                   InitializePixTools();

                   // Channel setup runs off the UI thread so that Application.Run can start the
                   // message loop. MainWindow is created before this thread starts, so the catch
                   // block can marshal Close onto the UI thread.
                   var hostThread = new Thread(() =>
                   {
                       EventWaitHandle ewh = null;
                       try
                       {
                           PixThunkTracer.Trace.Info("Starting host...");
                           m_Manager = new HostPSManager(MainWindow);
                           m_Manager.LoadConnectedScanners = Settings.Default.LoadConnectedScanners;
                           m_Manager.LostStubConnection += LostStubConnection;

                           if (!m_ManualStartedMode)
                           {
                               // The launcher is expected to have created this event under a name
                               // ending in the same id. If it does not exist, OpenExisting throws,
                               // the window is closed and ewh stays null, so nothing is signalled.
                               ewh = EventWaitHandle.OpenExisting("Renrilio.Torravo.IsisHost.exe" + m_Id);
                           }

                           PixThunkTracer.Trace.Info("Initialize channels for PID: " + m_Id);
                           m_Manager.InitializeSender("net.pipe://localhost/app" + m_Id);
                           m_Manager.InitializeHost("net.pipe://localhost/isishost" + m_Id);
                           PixThunkTracer.Trace.Info("The service is ready.");
                       }
                       catch (Exception e)
                       {
                           PixThunkTracer.Trace.Info("Exception ocurred in host thread: {0}", e);

                           if (MainWindow.InvokeRequired)
                           {
                               MainWindow.Invoke(new System.Action(MainWindow.Close));
                           }
                           else
                           {
                               MainWindow.Close();
                           }
                       }
                       finally
                       {
                           // The event is signalled after setup whether it succeeded or failed, so
                           // a process waiting on it is released in both cases.
                           if (ewh != null)
                           {
                               ewh.Set();
                           }
                       }
                   });

                   hostThread.Start();

                   Application.Run(MainWindow);
               }
               catch (Exception e)
               {
                   PixThunkTracer.Trace.Info(e.ToString());
                   Console.ReadLine();
               }
           }

           static HostWindow CreateMainWindow(bool showUI)
           {
               var mainWindow = new HostWindow();
               mainWindow.Init(showUI);
               return mainWindow;
           }

           static Dictionary<string, string> ParseParameters(string[] args)
           {
               var parameters = new Dictionary<string, string>();

               foreach (var item in args)
               {
                   // Splitting into at most two parts keeps later colons in the value:
                   // "-pixtran:C:\tools" gives the key "-pixtran" and the value "C:\tools", while
                   // "-manual_start" gives an empty value. A repeated key makes Dictionary.Add
                   // throw.
                   var pair = item.Split(new[] { ':' }, 2);
                   parameters.Add(pair[0], pair.Length == 2 ? pair[1] : "");
               }
               return parameters;
           }

           void ParseCommandLine()
           {
               var args = Environment.GetCommandLineArgs();

               //log args
               foreach (var item in args) PixThunkTracer.Trace.Info("Command line arg: {0}", item);

               var parameters = ParseParameters(args);
               parameters.TryGetValue("-id", out m_Id);
               m_ManualStartedMode = parameters.ContainsKey("-manual_start");

               string langId;
               // Convert.ToInt32 throws on non-numeric text, and the exception reaches the catch
               // in Run, which logs it.
               if (parameters.TryGetValue("-language", out langId)) m_LanguageId = Convert.ToInt32(langId);

               parameters.TryGetValue("-pixtran", out m_PixtranFolder);
               parameters.TryGetValue("-core", out m_CoreModulesFolder);

               // The id is required because it names both pipes and the start event. It is checked
               // only after the other switches have been read.
               if (string.IsNullOrEmpty(m_Id)) throw new ArgumentException("Invalid Id");
           }

           void InitializePixTools()
           {
               var hostdir = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
               PixTools.PixLocalizer.Language = m_LanguageId;
               PixTools.PixRegister.Register("IsisThunkHost");
               PixTools.PixRegister.PixtranDir = string.IsNullOrEmpty(m_PixtranFolder) ? hostdir : m_PixtranFolder;
               PixTools.PixRegister.LoadCoreModulesInternal( string.IsNullOrEmpty(m_CoreModulesFolder) ? hostdir : m_CoreModulesFolder, true);
           }

           void LostStubConnection(object sender, EventArgs e)
           {
               PixThunkTracer.Trace.Info("Close host event occured");

               // Interlocked.Increment lets only the first caller unload the drivers when several
               // loss events arrive. With ShowUI the counter is reset, so a later loss is handled
               // again; otherwise the application exits.
               if (Interlocked.Increment(ref m_ExitStatus) == 1)
               {
                   m_Manager.UnloadDrivers();

                   if (Settings.Default.ShowUI)
                   {
                       m_ExitStatus = 0;
                   }
                   else
                   {
                       Application.Exit();
                   }
               }
           }

           private HostPSManager m_Manager;
           private string m_Id;
           private int m_LanguageId;
           private string m_PixtranFolder;
           private string m_CoreModulesFolder;
           private bool m_ManualStartedMode;
           long m_ExitStatus;
        }

        [STAThread]
        public static void Main()
        {
            var app = new IsisHostApp();
            app.Run();
        }

        public static HostWindow MainWindow { get; private set; }
    }
}
