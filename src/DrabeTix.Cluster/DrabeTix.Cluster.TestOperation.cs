/*
 * Drives test calls against a remote application. The constructor reads a settings dictionary:
 * operation type, method, parameters, timeout, invoke style, shell steps, tag and recurrence.
 * Operate starts a background thread that runs a pre-invoke shell command, creates a remote
 * operation and invokes the method synchronously, asynchronously with this object as callback, or
 * by polling, and then runs a post-invoke command. Each stage sets InvokationState and a
 * timestamp, and failures are kept in LastException. The thread field doubles as the busy flag,
 * completedEvent lets callers wait for a run, syncEvent pairs the worker with OperationCallback,
 * and a non-zero recurrent repeats runs after a random pause.
 */
namespace DrabeTix.Cluster
{
  using System;
  using System.Collections;
  using System.Windows.Forms;
  using System.Diagnostics;
  using System.Runtime.Remoting.Messaging;
  using System.Text.RegularExpressions;
  using System.Threading;

  /// <summary>
  /// Deriving from MarshalByRefObject lets the remote application call OperationCallback back on
  /// this very instance through remoting.
  /// </summary>
  public class TestOperation : MarshalByRefObject, IOperationCallback {
    /// <summary>
    /// Holds one timestamp for each InvokationState value; stages not reached yet stay at
    /// DateTime.MaxValue.
    /// </summary>
    public struct Timings {
      public DateTime timeCreating;
      public DateTime timeCreated;
      public DateTime timeInvoking;
      public DateTime timeInvokationError;
      public DateTime timeInvoked;
      public DateTime timeReturned;
      public DateTime timeStoppedWithError;
      public DateTime timeStopped;
    }

    /// <summary>
    /// This is the worker thread of the current run. When it is non-null a run is active: Busy
    /// reports it, and Operate refuses to start a second run.
    /// </summary>
    private Thread thread;
    /// <summary>
    /// OperationCallback sets this event, so RunOperation(true) in asynchronous mode can block
    /// until the callback has run.
    /// </summary>
    private AutoResetEvent syncEvent = new AutoResetEvent(false);
    /// <summary>
    /// This public static field can be changed before the first run, because the shared proxy is
    /// built from it only once.
    /// </summary>
    public static string loadManagerUrl = "tcp://localhost:23000/DrabeTix.Cluster.Application";
    /// <summary>
    /// Shared by all instances; created lazily by the first RunOperation and reused by every later
    /// run.
    /// </summary>
    private static IApplication app = null;
    /// <summary>
    /// Starts signalled, so WaitComplete returns at once before any run. Operate resets it, and the
    /// worker sets it again when a run ends, whether it succeeded or failed.
    /// </summary>
    private ManualResetEvent completedEvent = new ManualResetEvent(true);
    /// <summary>
    /// Supplies the random pause between recurrent runs.
    /// </summary>
    private Random random = new Random();
    private InvokationState invokationState;
    private Exception lastException;
    private IOperation operation;
    private Timings timings;

    /// <summary>
    /// Throws if operationType or method is missing or empty, if both parameters and parameter are
    /// missing or empty, if parameters is malformed, or if a typed parameter or a numeric setting
    /// cannot be converted.
    /// </summary>
    public TestOperation(IDictionary settings) {
      invokationState = InvokationState.Creating;
      timings.timeCreating = DateTime.Now;
      // MaxValue marks every later stage as not reached yet.
      this.timings.timeCreated =
        this.timings.timeInvoking =
        this.timings.timeInvoked =
        this.timings.timeInvokationError =
        this.timings.timeReturned =
        this.timings.timeStoppedWithError =
        this.timings.timeStopped = DateTime.MaxValue;

      // The settings must be stored first, because the checks below read them through this field.
      this.settings = settings;

      CheckRequired("operationType");
      CheckRequired("method");
      // Either form of argument is accepted; if both are set, parameter wins and parameters is
      // ignored.
      CheckRequiredOR("parameters", "parameter");

      // A missing timeout becomes 0. Convert.ToUInt32 throws on a non-numeric or negative value.
      // RunOperation uses the value as seconds.
      timeout = (uint)(this.settings["timeout"] != null
        ? Convert.ToUInt32(this.settings["timeout"]) : 0);
      operationType = this.settings["operationType"] as string;
      method = this.settings["method"] as string;

      // A single parameter is passed as one string, without the quoting and type parsing applied
      // to parameters.
      if (this.settings["parameter"] != null) {
        parameters = new object[1];
        parameters[0] = this.settings["parameter"] as string;
      }
      else if (this.settings["parameters"] != null 
        && (this.settings["parameters"] as string).Length > 0) 
      {
        string paramString = this.settings["parameters"] as string;

        // Each item is either a single-quoted run, matched lazily so it ends at the first closing
        // quote, or text without semicolons, followed by a semicolon or the end. The whole string
        // must consist of such items, or the constructor throws. For example,
        // 'a;b';System.Int32:5;x gives the matches 'a;b'; then System.Int32:5; then x.
        string parameter = @"('.*?'|[^;]+)(;|$)";

        // Pattern überprüfen
        if (!Regex.IsMatch(paramString, String.Format(@"^({0})*$", parameter))) {
          throw new Exception("Tag parameters has wrong format.");
        }

        MatchCollection matches = Regex.Matches(paramString, parameter);

        parameters = new object[matches.Count];
        for (int i = 0; i < matches.Count; ++i) {
          string matchString = matches[i].Value;
          // First drops the separator captured with the item, then the surrounding white space.
          matchString = matchString.Trim(new char[] { ';' });
          matchString = matchString.Trim();
          object parameterValue = matchString;
          // Quoted items lose their quotes and stay strings, so 'a;b' becomes the string a;b.
          if (matchString.Length >= 2 
            && matchString[0] == '\'' 
            && matchString[matchString.Length-1] == '\'') 
          {
            parameterValue = matchString.Substring(1,matchString.Length-2 );
          }
          else if (Regex.IsMatch(parameterValue as string, @"^\w+\.\w+:\w+$") ) {
            // Reached only for items shaped like Type:value whose type name has exactly one dot.
            // System.Int32:5 becomes the int 5. Type.GetType ignores case and throws for an
            // unknown type. Items of any other shape stay strings.
            int pos = matchString.IndexOf(':');
            if (pos>0) {
              parameterValue = matchString.Substring(pos+1, matchString.Length-pos-1);
              string type = matchString.Substring(0,pos);
              Type t = Type.GetType(type, true, true);
              parameterValue = Convert.ChangeType(parameterValue, t);
            }
          }
          parameters[i] = parameterValue;
        }
      }

      // A value of 0 or a missing value means a single run. Any other value sets the range of the
      // random pause between repeated runs, as used in OperateThreadMethod.
      recurrent = this.settings["recurrent"] == null 
        ? 0 
        : Convert.ToInt32(this.settings["recurrent"] as string);

      // A missing or unrecognised invokeType falls back to synchronous; the match is
      // case-sensitive, so "Asynchron" also becomes synchronous.
      switch (this.settings["invokeType"] as string) {
        case "asynchron":
          invokeType = InvokeType.Asynchron;
          break;
        case "poll":
          invokeType = InvokeType.Poll;
            break;
        case "synchron":
        default:
          invokeType = InvokeType.Synchron;
          break;
      }

      // Empty steps are skipped by ShellCommand, so a missing setting means no shell command runs.
      preInvokeStep = this.settings["preInvokeStep"] == null 
        ? string.Empty 
        : this.settings["preInvokeStep"] as string;
      postInvokeStep = this.settings["postInvokeStep"] == null 
        ? string.Empty 
        : this.settings["postInvokeStep"] as string;

      // Created and its timestamp are set only once all parsing above has succeeded.
      invokationState = InvokationState.Created;
      timings.timeCreated = DateTime.Now;
      tag = this.settings["tag"] == null 
        ? string.Empty 
        : this.settings["tag"] as string;
    }

    /// <summary>
    /// These getters return DateTime.MaxValue for stages that have not been reached.
    /// </summary>
    public DateTime TimeCreating {
      get { return timings.timeCreating; }
    }

    public DateTime TimeCreated {
      get { return timings.timeCreated; }
    }

    public DateTime TimeInvoking {
      get { return timings.timeInvoking; }
    }

    public DateTime TimeInvokationError {
      get { return timings.timeInvokationError; }
    }

    public DateTime TimeInvoked {
      get { return timings.timeInvoked; }
    }

    public DateTime TimeReturned {
      get { return timings.timeReturned; }
    }

    public DateTime TimeStoppedWithError {
      get { return timings.timeStoppedWithError; }
    }

    public DateTime TimeStopped {
      get { return timings.timeStopped; }
    }

    /// <summary>
    /// True while a run's thread is set. The worker clears it when it finishes, and
    /// OperationCallback clears it too in asynchronous mode.
    /// </summary>
    public bool Busy {
      get { return thread != null; }
    }

    public InvokationState InvokationState {
      get { return invokationState; }
    }

    /// <summary>
    /// Set by a failed run or by a failed EndInvoke in the callback; a later successful run does
    /// not clear it.
    /// </summary>
    public Exception LastException {
      get { return lastException; }
    }


    /// <summary>
    /// Throws unless the setting is a non-empty string; a value that is not a string counts as
    /// missing.
    /// </summary>
    private void CheckRequired(string property) {
      string prop = this.settings[property] as string;
      if (prop == null || prop == String.Empty) {
        throw new Exception(string.Format(
          "Configuring test operation failed. Required property \"{0}\" not set.", 
          property));
      }
    }

    /// <summary>
    /// Throws only when both settings are missing or empty.
    /// </summary>
    private void CheckRequiredOR(string property1, string property2) {
      string prop1 = this.settings[property1] as string;
      string prop2 = this.settings[property2] as string;
      if ((prop1 == null || prop1 == String.Empty)
        && (prop2 == null || prop2 == String.Empty)) {
        throw new Exception(string.Format(
          "Configuring test operation failed. Required property not set: " +
          "on of \"{0}\" or \"{1}\"  must be set.",
          property1, property2));
      }
    }

    /// <summary>
    /// These public fields are filled by the constructor. RunOperation reads them on every run, so
    /// changes take effect at the next run.
    /// </summary>
    public IDictionary settings;
    public string operationType;
    public string method;
    public object[] parameters;
    /// <summary>
    /// Setting this to 0 while the worker sleeps ends the repetition, because the value is checked
    /// again after the pause.
    /// </summary>
    public int recurrent;
    public uint timeout;
    public InvokeType invokeType = InvokeType.Synchron;
    public string preInvokeStep = string.Empty;
    public string postInvokeStep = string.Empty;
    public object tag = string.Empty;

    /// <summary>
    /// Starts one run and returns at once; it does nothing while a run is active.
    /// </summary>
    public void Operate() {
      if (thread != null) return;
      thread = new Thread(new ThreadStart(OperateThreadMethod));
      thread.Name = "TestOperation " + Guid.NewGuid();
      // As a background thread, the worker does not keep the process alive when the foreground
      // threads exit.
      thread.IsBackground = true;
      thread.Start();
      completedEvent.Reset();
    }

    /// <summary>
    /// Runs one cycle: the pre step, the invocation (waiting for the callback in asynchronous
    /// mode), and the post step. It then signals completedEvent and clears thread, on failure as on
    /// success, so Operate can start the next run.
    /// </summary>
    public void OperateThreadMethod() {
      try {
        ShellCommand(preInvokeStep);
        RunOperation(true);
        // In asynchronous mode OperationCallback runs the post step, so it is skipped here to
        // avoid running it twice.
        if (invokeType != InvokeType.Asynchron) ShellCommand(postInvokeStep);
        Console.WriteLine(
          "Operation {0} {1} finished.", 
          method, 
          OperationProperties.ParametersToString(parameters));
        completedEvent.Set();
        thread = null;
      }
      catch (Exception ex) {
        Console.WriteLine(ex);
        // ShellCommand handles its own errors, so a failure that reaches here comes from
        // RunOperation or from the finish message.
        lastException = ex;
        completedEvent.Set();
        thread = null;
      }

      // The pause is random.Next(recurrent * 2) whole seconds. For example, recurrent 5 gives 0 to
      // 9 seconds before Operate starts the next run.
      if (recurrent == 0) return;

      Thread.Sleep(random.Next(recurrent * 2) * 1000);

      // Checked again, so setting recurrent to 0 during the pause ends the loop.
      if (recurrent == 0) return;

      Operate();
    }

    /// <summary>
    /// Creates a remote operation and calls method with parameters in the configured style. The
    /// wait argument matters only in asynchronous mode, where true blocks until OperationCallback
    /// sets syncEvent. Any failure records InvokationError with its time and the exception, and is
    /// then rethrown to the caller.
    /// </summary>
    public void RunOperation(bool wait) {
      invokationState = InvokationState.Invoking;
      timings.timeInvoking = DateTime.Now;
      try {
        string machineName = Environment.MachineName;
        string fileName = System.IO.Path.GetFileNameWithoutExtension(
          Process.GetCurrentProcess().MainModule.FileName);
        // The client ID joins the machine name and the executable name without its extension; for
        // example, machine HOST running tester.exe gives HOST.tester.
        string clientID = string.Format("{0}.{1}", machineName, fileName);

        if (app == null) {
          // Activator.GetObject only builds a proxy; the connection is first used by the
          // CreateOperation call below.
          app = (IApplication)Activator.GetObject(typeof(IApplication), loadManagerUrl);
        }

        // The cast selects the ICreateOperation overload that takes a timeout in seconds and a
        // priority; the priority is always 0.
        this.operation = ((ICreateOperation)app).CreateOperation(
          operationType,
          tag,
          clientID,
          string.Empty,
          TimeSpan.FromSeconds(timeout),
          priority: 0);

        switch (invokeType) {
          case InvokeType.Synchron:
            this.operation.Invoke(method, parameters);
            break;
          case InvokeType.Asynchron:
            // Passing this object as the callback lets the remote side call OperationCallback in
            // this process.
            this.operation.BeginInvoke(method, parameters, this, false);
            if (wait) {
              syncEvent.WaitOne();
            }
            break;
          case InvokeType.Poll:
            // No callback is passed here. Completion is checked through IsComplete every 10
            // seconds, then EndInvoke collects the outcome, and anything it throws goes to the
            // catch below.
            this.operation.BeginInvoke(method, parameters, null, false);
            while (!this.operation.IsComplete) {
              Thread.Sleep(10000);
            }
            this.operation.EndInvoke();
            break;
        }
      }
      catch (Exception ex) {
        invokationState = InvokationState.InvokationError;
        timings.timeInvokationError = DateTime.Now;
        lastException = ex;
        throw;
      }
      // In asynchronous mode with wait, the callback has already set Stopped or StoppedWithError
      // by this point, and this line replaces that state with Invoked; both timestamps remain.
      invokationState = InvokationState.Invoked;
      timings.timeInvoked = DateTime.Now;
    }

    /// <summary>
    /// OneWay lets the remote caller fire the callback without waiting for it or seeing its
    /// exceptions.
    /// </summary>
    [OneWay]
    public void OperationCallback(IOperation operation) {
      invokationState = InvokationState.Returned;
      timings.timeReturned = DateTime.Now;

      try {
        // EndInvoke collects the outcome; a failure is recorded as StoppedWithError with its
        // exception and is not rethrown.
        operation.EndInvoke();
        invokationState = InvokationState.Stopped;
        timings.timeStopped = DateTime.Now;
      }
      catch (Exception ex) {
        Console.WriteLine(ex);
        lastException = ex;
        invokationState = InvokationState.StoppedWithError;
        timings.timeStoppedWithError = DateTime.Now;
      }

      // The post step runs once the state is final, including after a failed EndInvoke.
      ShellCommand(postInvokeStep);
      Console.WriteLine(string.Format("Operation {0} ({1}) finished.",
        method,
        OperationProperties.ParametersToString(parameters)));
      // Releases RunOperation waiting in asynchronous mode; thread is cleared here as well as in
      // the worker.
      syncEvent.Set();
      thread = null;
    }

    /// <summary>
    /// Runs the command line through cmd /c with no window and blocks until it exits. An empty
    /// string does nothing, the exit code is not checked, and start failures are only printed, so
    /// they never stop a run.
    /// </summary>
    private void ShellCommand(string commandLine) {
      try {
        if (commandLine == string.Empty) return;
        ProcessStartInfo startInfo = new ProcessStartInfo("cmd", "/c " + commandLine);
        startInfo.WindowStyle = ProcessWindowStyle.Hidden;
        startInfo.CreateNoWindow = true;

        Process proc = Process.Start(startInfo);
        proc.WaitForExit();
      }
      catch (Exception ex) {
        Console.WriteLine("Command \"{0}\" failed. {1}", commandLine, ex.ToString());
      }
    }

    /// <summary>
    /// Blocks until the current run ends, and returns at once if no run was started. For recurrent
    /// runs it covers only the run in progress.
    /// </summary>
    public void WaitComplete() {
      completedEvent.WaitOne();
    }

    /// <summary>
    /// Returning null gives this remoted object an unlimited lease, so the application can still
    /// reach the callback however long a run takes.
    /// </summary>
    public override object InitializeLifetimeService() {
      return (null);
    }
  }
}
