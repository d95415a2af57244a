using System;
using System.Runtime.Remoting;
using System.ComponentModel;
using System.IO;
using System.Xml.Serialization;
using System.ServiceProcess;
using System.Threading;
using DrabeTix.Diagnostics.Tracing;

namespace InvoiceCaptureCenter.SLD
{
  /// <summary>
  /// Service class for the SLD Data Supplier
  /// The entry point of the service is the Main method of the <see cref="T:InvoiceCaptureCenter.SLD.Program"/> class.
  /// </summary>
  public class SLDDataSupplierService : ServiceBase, ISLDService {
    private static ITrace trace; 
    private SLDDataSupplier sldDataSupplier;
    private System.Threading.Timer timer;
    private static SLDServiceRemote sldServiceRemote;
    private System.ComponentModel.IContainer components;
    private SLDConfigurationData config = new SLDConfigurationData();
    private string configFilePath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), @"AlraVia\Invoice Capture Center\5.2\SLD\SLD.config");

    private System.TimeSpan interval = new System.TimeSpan(12, 0, 0); // 12h

    private TimeSpan firstInterval = new System.TimeSpan(0, 0, 0, 60); // 60s

    /// <summary>
    /// Calls SLDDataSupplier for BCC & ICC SLDs on a regulary basis
    /// </summary>
    private void timer_Callback(Object state) {
      try {
        try {
          Collect(config);
        } finally {
          timer.Change(interval, TimeSpan.FromMilliseconds(-1));
        }
        trace.WriteFine(string.Format("SLD update interval is {0}", interval));
      } catch (Exception x) {
        trace.WriteError(x.Message, x);
      }
    }

    /// <summary>
    /// Initializes a new instance of <see cref="T:SLDDataSupplierService"/>.
    /// </summary>
    public SLDDataSupplierService() {
      InitializeComponent();
    }

    /// <summary>
    /// See ServiceBase class
    /// Calls SLDDataSupplier for BCC & ICC SLDs on a regulary basis
    /// </summary>
    protected override void OnStart(string[] args) {
      ConfigureTracing();

      //Initialize Data
      try {
        if (File.Exists(configFilePath)) {
          using (TextReader reader = new StreamReader(configFilePath)) {
            XmlSerializer serializer = new XmlSerializer(typeof(SLDConfigurationData));
            SLDConfigurationData configData = (SLDConfigurationData)serializer.Deserialize(reader);
            config = configData;
          }
        }
      } catch (Exception x) {
        trace.WriteError(x.Message, x);
      }

      try {
        interval = InvoiceCaptureCenter.SLD.Properties.Settings.Default.Interval;
        timer = new System.Threading.Timer(new TimerCallback(timer_Callback));
        timer.Change(firstInterval, TimeSpan.FromMilliseconds(-1));
        trace.WriteFine(string.Format("SLD update first interval is {0}", firstInterval));

        // register tcp channel
        ConfigureChannel();
      } catch (Exception x) {
        trace.WriteError(x.Message, x);
      }
    }

    /// <summary>
    /// See ServiceBase class
    /// </summary>
    protected override void OnStop() {
      // Free the remoting listener port
      sldServiceRemote = null;

      if (timer != null)
        timer.Dispose();

      TraceManager.Shutdown();
    }

    /// <summary>
    /// Collects the BCC and ICC data and sends it to SAP.
    /// </summary>
    public void Collect(SLDConfigurationData config) {
      sldDataSupplier = new InvoiceCaptureCenter.SLD.ICCSLDDataSupplier(config);

      try {
        trace.WriteFine("Collecting BCC info...");
        if (sldDataSupplier.CollectData(new BCCPPMSInfo())) {
          sldDataSupplier.SendToSAP();
        }
      } catch (Exception) {
        // Intentionally left blank
        // Eventually BCC isn't installed
      }

      trace.WriteFine("Collecting ICC info...");
      if (sldDataSupplier.CollectData(new InvoiceCaptureCenter.SLD.ICCPPMSInfo())) {
        InvoiceCaptureCenter.SLD.SLDDataSupplier ds = sldDataSupplier;
        ds.SendToSAP();
      }

      sldDataSupplier.Dispose();
    }

    /// <summary>
    /// Gets or sets the SLD configurations. The data are serialized and stored as a xml file.
    /// </summary>
    public SLDConfigurationData SLDConfigurationData {
      get {
        return config;
      }
      set {
        config = value;

        // Write config to file
        Directory.CreateDirectory(Path.GetDirectoryName(configFilePath));

        using (TextWriter writer = new StreamWriter(configFilePath)) {
          XmlSerializer serializer = new XmlSerializer(typeof(SLDConfigurationData));
          serializer.Serialize(writer, config);
        }
      }
    }

    internal static void StartAsConsoleApplication()
    {
      SLDDataSupplierService service = new SLDDataSupplierService();
      service.OnStart(null);
      Console.WriteLine("Business Center Capture - SLD Data Supplier.");
      Console.WriteLine("Press any key to finish.");
      Console.ReadLine();
      service.OnStop();
    } 
    
    private void ConfigureTracing() {
      trace = TraceManager.GetTracer(typeof(SLDDataSupplierService));
      
      TraceConfigurator.ConfigureAndWatch("InvoiceCaptureCenterSLD.traceconfig");

      // If no file listener is configured then enable file tracing
      bool firstFound = false;
      foreach (DrabeTix.Diagnostics.Tracing.TraceListener listener in ((Tracer)DrabeTix.Diagnostics.Tracing.TraceManager.RootTracer).Listeners) {
        if (listener is DrabeTix.Diagnostics.Tracing.FileTraceListener)
          firstFound = true;
      }

      if (!firstFound) {
        // Redirect TraceManager to a rolling log file
        RollingFileTraceListener listener = new RollingFileTraceListener();
        listener.Name = "file";
        listener.File = @"Invoice Capture Center\InvoiceCaptureCenterSLD.log";
        listener.ActivateOptions();
        ((Tracer)DrabeTix.Diagnostics.Tracing.TraceManager.RootTracer).Listeners.Add(listener);
        ((Tracer)DrabeTix.Diagnostics.Tracing.TraceManager.GetTracer("InvoiceCaptureCenter")).Level = DrabeTix.Diagnostics.Tracing.TraceLevel.Fine;
      }
    }

    private void ConfigureChannel() {
      TrustedChannels.RegisterTcpChannel(23088); // hardcode port to 23088 instead of using portmapping

      // Create the server object explicitly.
      sldServiceRemote = new SLDServiceRemote(this);

      // Expose the remote object to .NET Remoting
      ObjRef objectRef = RemotingServices.Marshal(sldServiceRemote,
          "Service", typeof(ISLDService));

      trace.WriteFine(string.Format("Server object marshaled, uri={0}.", objectRef.URI));
    }

#pragma warning disable 108 // would need "new" keyword otherwise
    public override object InitializeLifetimeService() {
      // override to eliminate timeout for expose the remote object to .NET Remoting
      return null;
    }
#pragma warning restore 108 // would need "new" keyword otherwise

    /// <summary>
    /// See Container class
    /// </summary>
    protected override void Dispose(bool disposing) {
      if (disposing && (components != null)) {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    private void InitializeComponent() {
      // 
      // SLDDataSupplierService
      // 
      this.ServiceName = "Business Center Capture SLD Data Supplier";
    }
  }
}
