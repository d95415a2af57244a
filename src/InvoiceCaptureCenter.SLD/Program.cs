/*
 * Chooses how the process runs. A help switch prints usage and exits, /x runs the service in the
 * foreground console for debugging, and otherwise the service is handed to the Windows service
 * control manager.
 */
using System.IO;
using System.ServiceProcess;

namespace InvoiceCaptureCenter.SLD {
  internal static class Program {
    /// <summary>
    /// The main entry point for the application.
    /// </summary>
    private static void Main() {
      // Show help for commandline arguments
      if (CommandLineArguments.Parameters["?"] != null ||
          CommandLineArguments.Parameters["help"] != null) {
            // The usage text takes the executable name from the first command-line element, so it
            // matches however the program was launched.
            System.Console.WriteLine(string.Format("usage: {0} [/x]", Path.GetFileName(System.Environment.GetCommandLineArgs()[0])));
            return;
      }

      // run as console application for testing and debbugging
      if (CommandLineArguments.Parameters["x"] != null)
      {
        SLDDataSupplierService.StartAsConsoleApplication();
        return;                    
      }         

      ServiceBase[] ServicesToRun;
      ServicesToRun = new ServiceBase[] { new SLDDataSupplierService() };
      ServiceBase.Run(ServicesToRun);
    }
  }
}
