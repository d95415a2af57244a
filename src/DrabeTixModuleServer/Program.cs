/*
 * Hosts one server module in its own process: it reads named command-line arguments, creates the
 * object named by impl, wraps it in a Stub bound to proxyUrl and the parent process id, and then
 * blocks the main thread. Either a Synchronizer2 message loop or a ManualResetEvent does the
 * blocking, and the stub's Disposed event releases it. Tracing is set up before anything else.
 * Assemblies that fail to resolve are looked up in a DSE\bin folder beside the executable.
 */
using System;
using System.Reflection;
using System.Threading;
using DrabeTix.Diagnostics;
using DrabeTix.Diagnostics.Tracing;
using System.IO;

namespace DrabeTix.Module.Server
{
    internal class Program
    {
        static readonly ITrace trace = TraceManager.GetTracer(typeof(Program));
        private static Synchronizer2 synchronizer;
        private static ManualResetEvent manualResetEvent = new ManualResetEvent(false);

        [STAThread]
        private static void Main(string[] args)
        {
            // Registered first so that assemblies needed by tracing setup or by the impl type can
            // still be found through the DSE\bin fallback.
            AppDomain.CurrentDomain.AssemblyResolve += CurrentDomain_AssemblyResolve;

            ConfigureTracing();

            // Touching GCController starts its periodic forced-collection timer.
            GCController.Create();
            try
            {
                DrabeTix.Module.Server.Properties.Settings settings = new DrabeTix.Module.Server.Properties.Settings();

                trace.WriteInfo("waitDebug=" + settings.waitDebug );
                // When the waitDebug application setting is true (its default is False), the
                // process pauses 25 seconds before any argument is checked.
                if (settings.waitDebug)
                    System.Threading.Thread.Sleep(TimeSpan.FromSeconds(25));

                // StringDictionary returns null for a missing key; an argument -? is stored as key
                // "?" with value "true".
                if (CommandLineArguments.Parameters["?"] != null)
                {
                    Console.WriteLine("usage: DrabeTixModuleServer.exe proxyUrl=<proxyUrl> impl=<implementationAssemblyQualifiedName>");
                    return;
                }

                String proxyUrl = CommandLineArguments.Parameters["proxyUrl"];
                if (String.IsNullOrEmpty(proxyUrl))
                    throw new Exception(String.Format("Missing argument 'proxyUrl'. Command line: {0}", Environment.CommandLine));

                String impl = CommandLineArguments.Parameters["impl"];
                if (String.IsNullOrEmpty(impl))
                    throw new Exception(String.Format("Missing argument 'impl'. Command line: {0}", Environment.CommandLine));

                String parentProcessIdString = CommandLineArguments.Parameters["parentProcessId"];
                if (String.IsNullOrEmpty(parentProcessIdString))
                    throw new Exception(String.Format("Missing argument 'parentProcessId'. Command line: {0}", Environment.CommandLine));

                int parentProcessId = 0;
                // A non-numeric value such as "abc" throws here, and the catch below traces it.
                if (!Int32.TryParse(parentProcessIdString, out parentProcessId))
                    throw new Exception(String.Format("Wrong argument, 'parentProcessId' must be of type integer. Command line: {0}", Environment.CommandLine));

                // Type.GetType returns null rather than throwing when the name cannot be resolved,
                // so impl normally needs an assembly-qualified name; AssemblyResolve may supply
                // the assembly.
                Type moduleType = Type.GetType(impl);
                if (moduleType == null)
                    throw new Exception(String.Format("Cannot create object of type {0}. Command line : {1}",
                        impl, Environment.CommandLine));

                // A created object that is not a MarshalByRefObject fails this cast, and that
                // exception reaches the same catch.
                MarshalByRefObject module = (MarshalByRefObject)Activator.CreateInstance(Type.GetType(impl));
                if (!(module is IServer))
                    throw new Exception(String.Format("Hosted object is not of type IServer. Command line: {0}", Environment.CommandLine));

                // A module that accepts a synchronizer makes the main thread run Synchronizer2
                // instead of waiting on the event.
                if (module is ISetSynchronizer)
                {
                    synchronizer = new Synchronizer2();
                    ((ISetSynchronizer)module).Synchronizer = synchronizer;
                }

                // The stub receives the module's runtime type, and its Disposed event is the only
                // shutdown signal wired here.
                Stub stub = new DrabeTix.Module.Server.Stub(proxyUrl, parentProcessId, module, module.GetType());
                stub.Disposed += new EventHandler(stub_Disposed);

                // Blocks until stub_Disposed calls Exit or Set.
                if (synchronizer != null)
                    synchronizer.Run();
                else
                    manualResetEvent.WaitOne();

                trace.WriteFine("Server terminated successfully.");
            }
            catch (Exception exception)
            {
                // Every startup or runtime failure is only traced, after which Main returns
                // normally.
                trace.WriteError(exception.Message, exception);
            }

            // Runs after both success and failure so buffered trace output is flushed.
            TraceManager.Shutdown();
            AppDomain.CurrentDomain.AssemblyResolve -= CurrentDomain_AssemblyResolve;
        }

        /// <summary>
        /// Releases whichever wait Main chose; synchronizer is non-null exactly when the module
        /// implements ISetSynchronizer.
        /// </summary>
        private static void stub_Disposed(object sender, EventArgs e)
        {
            trace.WriteFine("Enter stup_Disposed");
            if (synchronizer != null)
                synchronizer.Exit();
            else
                manualResetEvent.Set();
            trace.WriteFine("Leave stup_Disposed");
        }

        private static void ConfigureTracing()
        {
            String processName = Path.GetFileNameWithoutExtension(System.Diagnostics.Process.GetCurrentProcess().MainModule.FileName);

            // The config name is fixed, while the log path below uses the real process name, e.g.
            // RootPath\DrabeTixModuleServer\DrabeTixModuleServer.log.
            TraceConfigurator.ConfigureAndWatch(Path.Combine(TraceManager.RootPath, String.Format(@"{0}.traceconfig",
                "DrabeTixModuleServer")));


            trace.WriteFine(String.Format("{0}", Environment.CommandLine));

            bool RollingFileTraceListenerPresent = false;

            // If the loaded config already attached a FileTraceListener to the root tracer, no
            // extra log file is added.
            foreach (TraceListener traceListener in ((Tracer)TraceManager.RootTracer).Listeners)
                if (traceListener is FileTraceListener)
                    RollingFileTraceListenerPresent = true;

            if (RollingFileTraceListenerPresent == false)
            {
                Tracer tracer = TraceManager.RootTracer as Tracer;

                // For a process named Host this gives RootPath\Host\Host.log.
                String FileTraceListener = Path.Combine(TraceManager.RootPath,
                    String.Format(@"{0}\{1}.log", processName, processName));

                RollingFileTraceListener rollingFileTraceListener = new RollingFileTraceListener();
                rollingFileTraceListener.Name = "file";
                rollingFileTraceListener.File = FileTraceListener;
                rollingFileTraceListener.ActivateOptions();
                tracer.Listeners.Add(rollingFileTraceListener);
            }
        }

        private static Assembly CurrentDomain_AssemblyResolve(object sender, ResolveEventArgs args)
    {
        string assemblyName = args.Name.Split(',')[0];

            string assemblyPath = Path.Combine(
                Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location),
                @"DSE\bin", assemblyName + ".dll");
            trace.WriteFinest("assemblyPath: " + assemblyPath);

            // A missing file returns null, so resolution fails as it would without the handler.
            if (File.Exists(assemblyPath))
            return Assembly.LoadFile(assemblyPath);

        return null;
    }
    }
}
