#define TRACE
#define UseDiagTrace

using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Threading;


namespace DrabeTix.Dispatch.Instrumentation {
    ///<summary>
    ///Dieser Handler erlaubt ein Pretty Printing ipv.
    ///des .NET TraceHandlers. Er sorgt für Enter und Leave Markierungen
    ///im Trace, welche die .NET Trace Listener nicht unterstützen.
    ///</summary>
    ///<stereotype>System::Boundary</stereotype>
    public class Tracer {
        Int32 m_Id;
        String m_Name;
        DrabeTix.Diagnostics.Tracing.ITrace m_dsTracer;
        static DebugWindow m_DebugWindow = null;

        #region Konstanten
        const TraceLevel c_TraceLevelDefault = TraceLevel.Finer;
        static Boolean m_IsConfigured = false;
        static object s_SyncConfigure = new Object();
        static object s_SyncDebugWindowCreation = new Object();
        static Object s_SyncNextIdIncrement = new Object();
        delegate void FuncVoid();
        static int m_NextID = 0;
        static Boolean m_IsActive = false;
        static Boolean m_IsDotNetTraceActive = false;
        static Boolean m_IsImmediateFlushRequested = false;
        enum DebugMode { Unknown = 0, On = 1, Off = 2 }
        #endregion

        #region Konfiguration
        public static void Configure() {
            Configure(TraceLevelThreshold.Info);
        }

        public static void Configure(TraceLevelThreshold lowerTraceLevelThreshold) {
            Configure(lowerTraceLevelThreshold, true);
        }

        public static void Configure(Boolean ensureFileTraceListener) {
            Configure(GetCurrentRootTracerTreshold(), ensureFileTraceListener);
        }

        public static void Configure(TraceLevelThreshold lowerTraceLevelThreshold, Boolean ensureFileTraceListener) {
            Configure(lowerTraceLevelThreshold, ensureFileTraceListener, false);
        }

        public static void Configure(TraceLevelThreshold lowerTraceLevelThreshold, Boolean ensureFileTraceListener, Boolean ensureImmediateFlush) {
            Configure(lowerTraceLevelThreshold, ensureFileTraceListener, ensureImmediateFlush, false);
        }

        public static void Configure(TraceLevelThreshold lowerTraceLevelThreshold, Boolean ensureFileTraceListener, Boolean ensureImmediateFlush, Boolean ignoreTraceConfigFile) {
            ConfigureInternal(lowerTraceLevelThreshold, ensureFileTraceListener, ensureImmediateFlush, ignoreTraceConfigFile);
        }

        static void ConfigureInternal(TraceLevelThreshold lowerTraceLevelThreshold, Boolean ensureFileTraceListener, Boolean ensureImmediateFlush, Boolean ignoreTraceConfigFile) {
            lock (s_SyncConfigure) {
                if (IsDebugModeRequested()) {
                    m_IsActive = ConfigureByProgram(TraceLevelThreshold.Finest, true, true);
                    m_IsDotNetTraceActive = m_IsActive; // synchron mit DSTracing, sorgt für einheitlichen Trace Output
                    ShowDebugWindowInternal(true);
                    ReassignDrabeTixDotNetTraceListener();
                }
                else if (IsNoTraceRequested()) {
                    m_IsActive = ConfigureByProgram(TraceLevelThreshold.Nothing, false, false);
                    RemoveDrabeTixDiagnosticsNetTraceListener();
                }
                else {
                    m_IsImmediateFlushRequested = m_IsImmediateFlushRequested || ensureImmediateFlush;
                    if (!ignoreTraceConfigFile)
                        m_IsActive = ConfigureByTraceConfigFile();
                    if (!m_IsActive)
                        m_IsActive = ConfigureByProgram(lowerTraceLevelThreshold, ensureFileTraceListener, m_IsImmediateFlushRequested);
                    ReassignDrabeTixDotNetTraceListener();
                }
                m_IsConfigured = true;
            }
        }

        static Boolean ConfigureByProgram(TraceLevelThreshold lowerTraceLevelThreshold, Boolean ensureFileTraceListener, Boolean ensureImmediateFlush) {
            DrabeTix.Diagnostics.Tracing.Tracer rootTracer = DrabeTix.Diagnostics.Tracing.TraceManager.RootTracer as DrabeTix.Diagnostics.Tracing.Tracer;
            // default file listsner name is concated from namespace ond type name since it is a saved setting
            // and therefore unique for this type
            String fileListenerName = typeof(Tracer).Namespace + "." + typeof(Tracer).Name + ".File";

            // off
            if (lowerTraceLevelThreshold == TraceLevelThreshold.Nothing) {
                if (rootTracer.Listeners[fileListenerName] != null)
                    rootTracer.Listeners.Remove(rootTracer.Listeners[fileListenerName]);
                return false;
            }
            // on by program
            else {
                // default file
                if (ensureFileTraceListener && !ContainsRollingFileTraceListener(rootTracer)) {
                    // default file
                    String fileName = Path.Combine(Path.Combine(DrabeTix.Diagnostics.Tracing.TraceManager.RootPath, GetTracingAssemblyName()), GetTracingAssemblyName() + ".log");
                    DrabeTix.Diagnostics.Tracing.RollingFileTraceListener rollingFileListener = new DrabeTix.Diagnostics.Tracing.RollingFileTraceListener();
                    rollingFileListener.Name = fileListenerName;
                    rollingFileListener.File = fileName;
                    rollingFileListener.ActivateOptions();
                    rootTracer.Listeners.Add(rollingFileListener);
                }

                // change level
                rootTracer.Level = GetFinestOf(rootTracer.Level, ConvertTraceLevel(lowerTraceLevelThreshold));
                if (ensureImmediateFlush) {
                    foreach (DrabeTix.Diagnostics.Tracing.TraceListener traceListener in rootTracer.Listeners) {
                        if (traceListener is DrabeTix.Diagnostics.Tracing.FileTraceListener) {
#pragma warning disable 618
                            (traceListener as DrabeTix.Diagnostics.Tracing.FileTraceListener).ImmediateFlush = true;
#pragma warning restore 618
                        }
                    }
                }
                return true;
            }
        }

        static Boolean ContainsRollingFileTraceListener(DrabeTix.Diagnostics.Tracing.Tracer rootTracer) {
            foreach (Object traceListener in rootTracer.Listeners) {
                if (traceListener is DrabeTix.Diagnostics.Tracing.RollingFileTraceListener)
                    return true;
            }
            return false;
        }

        static Boolean ConfigureByTraceConfigFile() {
            String rootPath = null;
            try {
                rootPath = DrabeTix.Diagnostics.Tracing.TraceManager.RootPath;
            }
            catch (Exception) {
                return false; // Kein TraceConfig gelesen, nehme an, dass Trace aus ist
            }
            if (rootPath == null)
                return false;

            String configFileName = Path.Combine(rootPath, GetTracingAssemblyName() + ".traceconfig");
            if (!File.Exists(configFileName))
                return false;

            DrabeTix.Diagnostics.Tracing.TraceConfigurator.ConfigureAndWatch(new FileInfo(configFileName));
            return true;
        }

        static TraceLevelThreshold GetCurrentRootTracerTreshold() {
            DrabeTix.Diagnostics.Tracing.Tracer tracer = DrabeTix.Diagnostics.Tracing.TraceManager.RootTracer as DrabeTix.Diagnostics.Tracing.Tracer;
            if (tracer == null)
                return TraceLevelThreshold.Nothing;
            switch (tracer.Level) {
                case DrabeTix.Diagnostics.Tracing.TraceLevel.Finest:
                    return TraceLevelThreshold.Finest;
                case DrabeTix.Diagnostics.Tracing.TraceLevel.Finer:
                    return TraceLevelThreshold.Finer;
                case DrabeTix.Diagnostics.Tracing.TraceLevel.Fine:
                    return TraceLevelThreshold.Fine;
                case DrabeTix.Diagnostics.Tracing.TraceLevel.Info:
                    return TraceLevelThreshold.Info;
                case DrabeTix.Diagnostics.Tracing.TraceLevel.Warning:
                    return TraceLevelThreshold.Warning;
                case DrabeTix.Diagnostics.Tracing.TraceLevel.Error:
                    return TraceLevelThreshold.Error;
                case DrabeTix.Diagnostics.Tracing.TraceLevel.Fatal:
                    return TraceLevelThreshold.Fatal;
                default:
                    return TraceLevelThreshold.Info;
            }
        }

        
        static String GetTracingAssemblyName() {
            Assembly assembly = Assembly.GetEntryAssembly();
            if (assembly == null)
                assembly = Assembly.GetCallingAssembly();
            if (assembly == null)
                assembly = Assembly.GetExecutingAssembly();
            return assembly.GetName().Name;
        }

        static Boolean IsTraceActive() {
            lock (s_SyncConfigure) {
                if (!m_IsConfigured)
                    Configure(TraceLevelThreshold.Nothing); // lowest level
            }
            return m_IsActive;
        }

        static void ReassignDrabeTixDotNetTraceListener() {
            String diagnosticsListenerName = typeof(Tracer).Namespace + "." + typeof(Tracer).Name + ".DotNetTrace";
            if (Trace.Listeners[diagnosticsListenerName] == null) {
                RemoveDrabeTixDiagnosticsNetTraceListener();
                Trace.Listeners.Add(new TracerTraceListener(new Tracer(diagnosticsListenerName), TraceLevel.Finest));
            }
        }

        static void RemoveDrabeTixDiagnosticsNetTraceListener() {
            foreach (System.Diagnostics.TraceListener traceListener in Trace.Listeners) {
                if (traceListener.GetType().Namespace == typeof(DrabeTix.Diagnostics.Tracing.Tracer).Namespace &&
                    traceListener.GetType().Name == "NetTraceListener") {
                    Trace.Listeners.Remove(traceListener);
                    break;
                }
            }
        }

        static DrabeTix.Diagnostics.Tracing.TraceLevel GetFinestOf(DrabeTix.Diagnostics.Tracing.TraceLevel traceLevel1, DrabeTix.Diagnostics.Tracing.TraceLevel traceLevel2) {
            return traceLevel1 > traceLevel2 ?
                traceLevel1 : traceLevel2;
        }

        static DrabeTix.Diagnostics.Tracing.TraceLevel ConvertTraceLevel(TraceLevelThreshold lowerTraceLevelThreshold) {
            switch (lowerTraceLevelThreshold) {
                case TraceLevelThreshold.Finest:
                    return DrabeTix.Diagnostics.Tracing.TraceLevel.Finest;
                case TraceLevelThreshold.Finer:
                    return DrabeTix.Diagnostics.Tracing.TraceLevel.Finer;
                case TraceLevelThreshold.Fine:
                    return DrabeTix.Diagnostics.Tracing.TraceLevel.Fine;
                case TraceLevelThreshold.Info:
                    return DrabeTix.Diagnostics.Tracing.TraceLevel.Info;
                case TraceLevelThreshold.Warning:
                    return DrabeTix.Diagnostics.Tracing.TraceLevel.Warning;
                case TraceLevelThreshold.Error:
                    return DrabeTix.Diagnostics.Tracing.TraceLevel.Error;
                case TraceLevelThreshold.Fatal:
                    return DrabeTix.Diagnostics.Tracing.TraceLevel.Fatal;
                default:
                    throw new Exception(String.Format("Unable to convert trace level threshold '{0}' into a trace level.", lowerTraceLevelThreshold));
            }
        }
        #endregion

        #region ID
        Int32 GetID() {
            lock (s_SyncNextIdIncrement) {
                return m_NextID++;
            }
        }
        #endregion

        #region Konstuktoren
        public Tracer(Type type)
            : this(type.FullName) {
        }

        public Tracer(String name) {
            m_Id = GetID();
            m_Name = name;
            m_dsTracer = DrabeTix.Diagnostics.Tracing.TraceManager.GetTracer(name);
        }
        #endregion

        #region Debug Window
        public static void ShowDebugWindow(Boolean visible) {
            ShowDebugWindowInternal(visible);
        }
        #endregion

        #region Eigenschaften
        /// <summary>
        ///  Ein Tracer hat einen eindeutigen Namen, welche als Kategorie angegeben werden kann. Dieser Name findet sich 
        ///  im Trace in der Spalte Tracer wieder.
        /// </summary>
        public String Name {
            get {
                return m_Name;
            }
        }
        #endregion

        #region Public Methoden
        #region IsLevelEnabled Methoden
        public Boolean IsLevelEnabled(TraceLevel level) {
            if (!m_IsActive)
                return false;

            if (!m_IsDotNetTraceActive)
                return true; // wenn davon ausgegangen wird, dass alle im DrabeTixTrace geprueft werden

            switch (level) {
                case TraceLevel.Error:
                    return m_dsTracer.IsErrorEnabled;
                case TraceLevel.Fatal:
                    return m_dsTracer.IsFatalEnabled;
                case TraceLevel.Fine:
                    return m_dsTracer.IsFineEnabled;
                case TraceLevel.Finer:
                    return m_dsTracer.IsFinerEnabled;
                case TraceLevel.Finest:
                    return m_dsTracer.IsFinestEnabled;
                case TraceLevel.Warning:
                    return m_dsTracer.IsWarningEnabled;
                case TraceLevel.Info:
                default:
                    return m_dsTracer.IsInfoEnabled;
            }
        }
        #endregion

        #region Enter, Leave Methoden
        ///<summary>
        ///Dieses Trace markiert einen rekursiven Eintritt in einen Gruppe.
        ///Zudem wird der Argumentation der Funktion in den Trace geschrieben.
        ///</summary>
        public void Enter(params object[] args) {
            if (IsLevelEnabled(c_TraceLevelDefault))
                WriteLine(c_TraceLevelDefault, GetMethod(c_TraceLevelDefault, 2).Append(GetArgs(args)));
        }

        public void Enter(TraceLevel level, params object[] args) {
            if (IsLevelEnabled(level))
                WriteLine(level, GetMethod(level, 2).Append(GetArgs(args)));
        }

        ///<summary>
        ///Dieses Trace markiert einen rekursiven Austritt aus einer Gruppe.
        ///</summary>
        public void Leave() {
            if (IsLevelEnabled(c_TraceLevelDefault))
                WriteLine(c_TraceLevelDefault, GetMethod(c_TraceLevelDefault, 2).Append("() done"));
        }

        public void Leave(TraceLevel level) {
            if (IsLevelEnabled(level))
                WriteLine(level, GetMethod(level, 2).Append("() done"));
        }

        ///<summary>
        ///Dieses Trace markiert einen rekursiven Austritt aus einer Gruppe.
        ///Zudem wird der Returnwert in den Trace geschrieben.
        ///</summary>
        public T Leave<T>(T val) {
            if (IsLevelEnabled(c_TraceLevelDefault))
                WriteLine(c_TraceLevelDefault, GetMethod(c_TraceLevelDefault, 2).Append("() done: ").Append(val));
            return val;
        }

        public T Leave<T>(T val, params object[] args) {
            if (IsLevelEnabled(c_TraceLevelDefault))
                WriteLine(c_TraceLevelDefault, GetMethod(c_TraceLevelDefault, 2).Append("() done: ").Append(GetArgs(args)));
            return val;
        }

        public T Leave<T>(TraceLevel level, T val) {
            if (IsLevelEnabled(level))
                WriteLine(level, GetMethod(level, 2).Append("() done: ").Append(val));
            return val;
        }

        public T Leave<T>(TraceLevel level, T val, params object[] args) {
            if (IsLevelEnabled(level))
                WriteLine(level, GetMethod(level, 2).Append("() done: ").Append(val).Append(" ").Append(GetArgs(args)));
            return val;
        }
        #endregion

        #region Write Methoden
        public T Write<T>(T message) {
            TraceLevel level = message is Exception ? TraceLevel.Error : c_TraceLevelDefault;
            if (IsLevelEnabled(level))
                WriteLine(level, message);
            return message;
        }

        public T Write<T>(TraceLevel level, T message) {
            if (IsLevelEnabled(level))
                WriteLine(level, message);
            return message;
        }

        public void WriteFine(Object message) {
            if (IsLevelEnabled(TraceLevel.Fine))
                WriteLine(TraceLevel.Fine, message);
        }
        public void WriteFiner(Object message) {
            if (IsLevelEnabled(TraceLevel.Finer))
                WriteLine(TraceLevel.Finer, message);
        }
        public void WriteFinest(Object message) {
            if (IsLevelEnabled(TraceLevel.Finest))
                WriteLine(TraceLevel.Finest, message);
        }
        public void WriteInfo(Object message) {
            if (IsLevelEnabled(TraceLevel.Info))
                WriteLine(TraceLevel.Info, message);
        }
        public void WriteWarning(Object message) {
            if (IsLevelEnabled(TraceLevel.Warning))
                WriteLine(TraceLevel.Warning, message);
        }
        public void WriteFatal(Object message) {
            if (IsLevelEnabled(TraceLevel.Fatal))
                WriteLine(TraceLevel.Fatal, message);
        }
        public void WriteError(Object message) {
            if (IsLevelEnabled(TraceLevel.Error))
                WriteLine(TraceLevel.Error, message);
        }
        #endregion

        #region Flush
        public void Flush() {
            Trace.Flush();
            DrabeTix.Diagnostics.Tracing.Tracer rootTracer = DrabeTix.Diagnostics.Tracing.TraceManager.RootTracer as DrabeTix.Diagnostics.Tracing.Tracer;
            foreach (DrabeTix.Diagnostics.Tracing.TraceListener traceListener in rootTracer.Listeners) {
                if (traceListener is DrabeTix.Diagnostics.Tracing.FileTraceListener) {
                    (traceListener as DrabeTix.Diagnostics.Tracing.FileTraceListener).Flush();
                }
            }
        }
        #endregion
        #endregion

        #region Private Methoden
        void WriteLine(TraceLevel level, Object message) {
            if (!IsTraceActive())
                return;
#if UseDiagTrace
            PerfLog perfStart = new PerfLog("Trace.WriteLine");
#endif
            WriteLineToDrabeTixTrace(level, message);
#if UseDiagTrace
            perfStart.WriteLine("010 WriteLineToDrabeTixTrace done");
#endif
            if (m_IsDotNetTraceActive) {
                WriteLineToDotNetTrace(level, message);
#if UseDiagTrace
                perfStart.WriteLine("020 WriteLineToDotNetTrace done");
#endif
            }
        }

        static void ShowDebugWindowInternal(Boolean visible) {
            lock (s_SyncDebugWindowCreation) {
                if (m_DebugWindow != null && !visible) {
                    if (m_DebugWindow.IsHandleCreated)
                        m_DebugWindow.BeginInvoke(new FuncVoid(m_DebugWindow.Close));
                    m_DebugWindow = null;
                }
                else if (m_DebugWindow == null && visible) {
                    // fenster über einen separaten Thread anzeigen
                    Thread createDebugWindow = new Thread(CreateDebugWindow);
                    createDebugWindow.Name = "CreateDebugWindow";
                    createDebugWindow.Start();
                }
            }
        }

        static void CreateDebugWindow() {
            lock (s_SyncDebugWindowCreation) {
                m_DebugWindow = new DebugWindow();
                m_DebugWindow.Shown += new EventHandler(debugWindow_Shown);
            }
            m_DebugWindow.ShowDialog();
        }

        static void debugWindow_Shown(object sender, EventArgs e) {
            // Zusätzliche (nicht störende) Information
            DrabeTix.Diagnostics.Tracing.ITrace tracer = DrabeTix.Diagnostics.Tracing.TraceManager.GetTracer("DebugWindow");
            tracer.WriteInfo("Module=" + System.Diagnostics.Process.GetCurrentProcess().MainModule.ModuleName);
        }

        static Boolean IsDebugModeRequested() {
            return Environment.CommandLine.ToLower().Contains("-debug") || Environment.CommandLine.ToLower().Contains("/debug");
        }

        static Boolean IsNoTraceRequested() {
            return Environment.CommandLine.ToLower().Contains("-notrace") || Environment.CommandLine.ToLower().Contains("/notrace");
        }

        void WriteLineToDrabeTixTrace(TraceLevel level, Object message) {
            switch (level) {
                case TraceLevel.Error:
                    m_dsTracer.WriteError(message);
                    break;
                case TraceLevel.Fatal:
                    m_dsTracer.WriteFatal(message);
                    break;
                case TraceLevel.Fine:
                    m_dsTracer.WriteFine(message);
                    break;
                case TraceLevel.Finer:
                    m_dsTracer.WriteFiner(message);
                    break;
                case TraceLevel.Finest:
                    m_dsTracer.WriteFinest(message);
                    break;
                case TraceLevel.Warning:
                    m_dsTracer.WriteWarning(message);
                    break;
                case TraceLevel.Info:
                default:
                    m_dsTracer.WriteInfo(message);
                    break;
            }
        }

        void WriteLineToDotNetTrace(TraceLevel level, Object message) {
            TraceItem traceItem = message is TraceItem ?
                (TraceItem)message :
                new TraceItem(level, message, m_Id);
            Trace.WriteLine(traceItem);
        }

        static StringBuilder GetArgs(params object[] args) {
            StringBuilder result = new StringBuilder();

            result.Append("(");
            String delim = "";
            foreach (object arg in args) {
                result.Append(delim);
                if (arg == null)
                    result.Append("null");
                else if (arg is String)
                    result.Append("\"").Append(arg as String).Append("\"");
                else if (arg is String[])
                    result.Append(ToString(arg as String[]));
                else
                    result.Append(arg.ToString());
                delim = ", ";
            }
            result.Append(")");

            return result;
        }

        static StringBuilder ToString(Object obj) {
            StringBuilder result = new StringBuilder();
            if (obj != null)
                result.Append(obj.ToString());
            return result;
        }

        static StringBuilder ToString(String[] strings) {
            StringBuilder result = new StringBuilder();
            result.Append("{");
            String delim = "";
            foreach (String str in strings) {
                result.Append(delim).Append(str);
                delim = ",";
            }
            result.Append("}");
            return result;
        }

        StringBuilder GetMethod(TraceLevel level, int depth) {
            StringBuilder result = new StringBuilder();
            
            // Check Stack
            StackTrace trace = new StackTrace(depth);
            if (trace == null)
                return result.Append("StackIsNull");
            if (trace.FrameCount < 0)
                return result.Append("MethodNameNotFound");
            
            StackFrame frame = trace.GetFrame(0);
            if (frame == null)
                return result.Append("MethodFrameIsNull");
            
            MethodBase method = frame.GetMethod();
            if (method == null)
                return result.Append("MethodIsNull");
            
            if (method.DeclaringType == null)
                result.Append("TypeIsNull");
            else
                result.Append(method.DeclaringType.Name);

            result.Append(".").Append(method.Name);

            return result;
        }

        static StringBuilder GetStackSize(int depth) {
            StringBuilder result = new StringBuilder();
            StackTrace trace = new StackTrace(depth);
            result.Append(trace.FrameCount);
            return result;
        }
        #endregion
    }
}
