/*
 * Starts the extraction server. It sets up tracing, starts periodic forced collections, then reads
 * settings and command line parameters. It builds an Extractor and a Stub around a static
 * Synchronizer2 and waits in the synchronizer's Run call. The Stub's Disposed event calls Exit on
 * that same synchronizer. Exceptions inside the try block are logged before tracing shuts down.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Runtime.Remoting;
using System.Windows.Forms;
using System.Xml.Serialization;
using DrabeTix.Diagnostics;
using DrabeTix.Diagnostics.Tracing;
using DrabeTix.Extraction;
using DrabeTix.Extraction.Server.Properties;

namespace DrabeTix.Extraction.Server
{
    internal static class Program
    {
        #region Trace

        private static readonly ITrace Trace = TraceManager.GetTracer(typeof(Program));

        #endregion
        #region members

        private static Synchronizer2 synchronizer;

        #endregion

        #region class methods

        [STAThread]
        static void Main()
        {
            string proxyUrl;
            bool idsInfo=false;
            Type extractorType = null;
            int parentProcessId;
            Extractor extractor;
            Stub stub;

            TraceConfigurator.ConfigureAndWatch(new FileInfo(
                Path.Combine(TraceManager.RootPath, "FenvaVan.traceconfig")));
            Trace.WriteFine(string.Format("{0}", Environment.CommandLine));

            // Only triggers GCController's static constructor, so the first forced collection
            // follows 90 seconds later.
            GCController.Create();
            try
            {
                var setting = new Settings();

                // waitDebug defaults to False; when set, the modal box holds startup here until it
                // is dismissed.
                if (setting.waitDebug)
                {
                    MessageBox.Show(
                                "Attach debugger and click OK. Note set your breakpoints first. You must attach within a timeout of 30 seconds, otherwise the client kills the server process.",
                                "FenvaVan");
                }
                if (!string.IsNullOrEmpty(setting.extractorType))
                {
                    // Type.GetType returns null for an unknown name, which keeps the earlier
                    // choice; a command line extractorType read below overrides this setting.
                    var type = Type.GetType(setting.extractorType + ",DrabeTix.Extraction.Server");
                    if (type != null) extractorType = type;
                }
                // StringDictionary returns null for a missing key and ignores key case, so "-?"
                // shows usage and "proxyurl" matches "proxyUrl".
                if (CommandLineArguments.Parameters["?"] != null)
                {
                    var msg = "usage: FenvaVan.exe proxyUrl=<proxyUrl> [idsinfo={false | true}]";
                    MessageBox.Show(msg, "FenvaVan");
                    return;
                }
                proxyUrl = CommandLineArguments.Parameters["proxyUrl"];

                if (CommandLineArguments.Parameters["extractorType"] != null)
                {
                    var type = Type.GetType(CommandLineArguments.Parameters["extractorType"] + ",DrabeTix.Extraction.Server");
                    if (type != null) extractorType = type;
                }
                parentProcessId = 0;
                try
                {
                    // int.Parse throws on a missing or non-numeric value, so the server never
                    // starts without a parent id; the wrapped error is logged here and again by
                    // the outer catch.
                    parentProcessId = int.Parse(CommandLineArguments.Parameters["parentProcessId"]);
                }
                catch (Exception ex)
                {
                    var exception = new Exception("Cannot parse parentProcessId, command line: " + Environment.CommandLine);
                    Trace.WriteError(exception.Message, ex);
                    throw exception;
                }

                if (CommandLineArguments.Parameters["idsInfo"] != null)
                {
                    // A bare "-idsInfo" arrives as "true" and "-idsInfo=" as an empty string,
                    // which also means true; other text must parse as a bool, or the outer catch
                    // ends startup.
                    if (CommandLineArguments.Parameters["idsInfo"] == string.Empty) 
                        idsInfo = true;
                    else 
                        idsInfo = bool.Parse(CommandLineArguments.Parameters["idsInfo"]);
                }

                if (string.IsNullOrEmpty(proxyUrl))
                {
                    var exception = new Exception("Proxy URL not specified, command line: " + Environment.CommandLine);
                    Trace.WriteError(exception.Message, exception);
                    throw exception;
                }

                synchronizer = new Synchronizer2();
                extractor = new Extractor(synchronizer, idsInfo);

                stub = new Stub(proxyUrl, parentProcessId, extractor, typeof(IExtractionServer));

                // The synchronizer is stored statically and the handler is attached before Run, so
                // disposing the stub during Run reaches Exit.
                stub.Disposed += stub_Disposed;
                synchronizer.Run();
                Trace.WriteFine("Server terminated successfully.");

            }
            catch (Exception ex)
            {
                Trace.WriteError(ex.Message, ex);
            }
            TraceManager.Shutdown();
        }


        #endregion
        #region class private methods

        private static void stub_Disposed(object sender, EventArgs e)
        {
            Trace.WriteFine("enter stup_Disposed");
      
            if (synchronizer!=null)
                synchronizer.Exit();

            Trace.WriteFine("leave stup_Disposed");
        
        }

        #endregion
    }
}
