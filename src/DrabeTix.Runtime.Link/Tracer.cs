/*
 * Wraps a named tracer from the DrabeTix tracing library, configured from a file named after the
 * tracer. It offers a write method for each level, plus Enter/Leave helpers that log the calling
 * method's type and name with formatted arguments. Every write first runs a one-time, process-wide
 * check: if the command line contains -debug, a topmost DebugWindow opens on its own thread and
 * the calling thread waits until the window is shown. Writes then pass through a switch that maps
 * this assembly's TraceLevel onto the matching library call. Leave and Write return their value,
 * so they can wrap a return expression.
 */
using System.Diagnostics;
using System;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using System.IO;
using System.Threading;
using DrabeTix.Diagnostics.Tracing;

namespace DrabeTix.Runtime.Link {

    public class Tracer {

        /// <summary>
        /// Stays Unknown until the first write in the process checks the command line. After that
        /// it stays On or Off for every Tracer instance.
        /// </summary>
        private enum DebugMode {
            Unknown,
            On,
            Off
        }

        // Misc
        private static readonly TraceLevel TraceLevelDefault = TraceLevel.Finer;

        // DebugWindow
        private static DebugMode Debug = DebugMode.Unknown;
        /// <summary>
        /// Held for the whole debug check, so concurrent first writes cannot open two windows;
        /// later writers wait until the first one finishes.
        /// </summary>
        private static Object    SyncDebugWindowCreation = new Object();
        /// <summary>
        /// Set by the window's Shown handler on the window thread and polled by the thread that
        /// started that thread.
        /// </summary>
        private static Boolean   IsDebugWindowShown = false;

        // Instances
        private static readonly Object SyncNextIdIcrement = new Object();
        /// <summary>
        /// Shared counter that gives each Tracer a sequential id starting at 0.
        /// </summary>
        private static Int32 NextId = 0;
        private        Int32 id;
        /// <summary>
        /// Frame count below the traced caller, refreshed by each Enter or Leave call.
        /// </summary>
        private        Int32 currentDepth;


        /// <summary>
        /// Uses the namespace-qualified type name, so a type My.Ns.Widget is configured from
        /// My.Ns.Widget.traceconfig under TraceManager.RootPath.
        /// </summary>
        public Tracer(Type type)
            : this(type.FullName) { }

        public Tracer(String name) {
            id = GetID();
            InitDsTracer(name);
        }

        /// <summary>
        /// The lock makes the read and the increment one step, so concurrent constructors never
        /// share an id.
        /// </summary>
        private Int32 GetID() {
            lock (SyncNextIdIcrement) {
                return NextId++;
            }
        }

        private ITrace dsTracer;

        private void InitDsTracer(String name) {
            TraceConfigurator.ConfigureAndWatch(Path.Combine(TraceManager.RootPath, name + ".traceconfig"));
            dsTracer = TraceManager.GetTracer(name);
            // The concrete library type is needed to set Level; in debug mode it is raised to
            // Finest so the finest messages are recorded too.
            DrabeTix.Diagnostics.Tracing.Tracer tracer = (DrabeTix.Diagnostics.Tracing.Tracer)dsTracer;
            if (IsDebugModeOn()) {
                tracer.Level = DrabeTix.Diagnostics.Tracing.TraceLevel.Finest;
            }
        }

        public Boolean IsWriteFinestEnabled {
            get { return dsTracer.IsFinestEnabled; }
        }

        /// <summary>
        /// Logs the caller, not Enter itself, because GetMethod skips two frames. For example,
        /// Enter("a", null, 5) inside Foo.Bar logs Foo.Bar("a", null, 5) at Finer.
        /// </summary>
        public void Enter(params Object[] args) {
            WriteLine(TraceLevelDefault, GetMethod(TraceLevelDefault, 2).Append(GetArgs(args)));
        }

        public void Enter(TraceLevel level, params Object[] args) {
            WriteLine(level, GetMethod(level, 2).Append(GetArgs(args)));
        }

        public void Leave() {
            WriteLine(TraceLevelDefault, GetMethod(TraceLevelDefault, 2).Append("() done"));
        }

        public void Leave(TraceLevel level) {
            WriteLine(level, GetMethod(level, 2).Append("() done"));
        }

        /// <summary>
        /// Returns val unchanged, so a method can end with return tracer.Leave(result), logging
        /// e.g. Foo.Bar() done: 42.
        /// </summary>
        public T Leave<T>(T val) {
            WriteLine(TraceLevelDefault, GetMethod(TraceLevelDefault, 2).Append("() done: ").Append(val));
            return val;
        }

        public T Leave<T>(T val, params Object[] args) {
            WriteLine(TraceLevelDefault, GetMethod(TraceLevelDefault, 2).Append("() done: ").Append(GetArgs(args)));
            return val;
        }

        public T Leave<T>(TraceLevel level, T val) {
            WriteLine(level, GetMethod(level, 2).Append("() done: ").Append(val));
            return val;
        }

        public T Leave<T>(TraceLevel level, T val, params Object[] args) {
            // Writes the value, a space, then the parenthesised argument list from GetArgs.
            WriteLine(level, GetMethod(level, 2).Append("() done: ").Append(val).Append(" ").Append(GetArgs(args)));
            return val;
        }

        /// <summary>
        /// An Exception is logged at Error; any other message is logged at the default Finer level.
        /// </summary>
        public T Write<T>(T message) {
            WriteLine(message is Exception ? DrabeTix.Runtime.Link.TraceLevel.Error : TraceLevelDefault, message);
            return message;
        }

        public T Write<T>(DrabeTix.Runtime.Link.TraceLevel level, T message) {
            WriteLine(level, message);
            return message;
        }

        public void WriteFine(Object message) {
            WriteLine(TraceLevel.Fine, message);
        }

        public void WriteFiner(Object message) {
            WriteLine(TraceLevel.Finer, message);
        }

        public void WriteFinest(Object message) {
            WriteLine(TraceLevel.Finest, message);
        }

        public void WriteInfo(Object message) {
            WriteLine(TraceLevel.Info, message);
        }

        public void WriteWarning(Object message) {
            WriteLine(TraceLevel.Warning, message);
        }

        public void WriteFatal(Object message) {
            WriteLine(TraceLevel.Fatal, message);
        }

        public void WriteError(Object message) {
            WriteLine(TraceLevel.Error, message);
        }

        /// <summary>
        /// Every public write funnels through here, so the debug check runs before the first
        /// message of the process reaches the library.
        /// </summary>
        private void WriteLine(TraceLevel level, Object message) {
            CheckDebugWindow();
            WriteLineToDrabeTixTrace(level, message);
        }

        private void CheckDebugWindow() {
            lock (SyncDebugWindowCreation) {
                // Quick exit once the mode is known, but the lock is still taken on every write.
                if (Debug != DebugMode.Unknown) {
                    return;
                }

                Debug = IsDebugModeOn() ? DebugMode.On : DebugMode.Off;

                if (Debug != DebugMode.On) {
                    return;
                }

                // The window gets its own thread, so its modal loop runs there and blocks the
                // caller only during the wait below.
                Thread t = new Thread(new ThreadStart(ShowDebugWindow));
                t.Start();

                // Polls every 50 ms until Shown fires, so messages written after this point reach
                // a window that is already visible.
                while (!IsDebugWindowShown) {
                    Thread.Sleep(50);
                }

                // Logs the main module name once, before the message that triggered the check.
                dsTracer.WriteInfo("Module=" + Process.GetCurrentProcess().MainModule.ModuleName);
            }
        }

        private static void ShowDebugWindow() {
            DebugWindow debugWindow = new DebugWindow();
            debugWindow.Shown += new EventHandler(debugWindow_Shown);
            // ShowDialog runs its own message loop and keeps this thread busy until the window is
            // closed.
            debugWindow.ShowDialog();
        }

        private static void debugWindow_Shown(object sender, EventArgs e) {
            IsDebugWindowShown = true;
        }

        private static Boolean IsDebugModeOn() {
            // Lowercases the whole command line, so -DEBUG or -Debug also match. Any substring
            // counts, including one inside a path or a longer option.
            return Environment.CommandLine.ToLower().Contains("-debug");
        }

        private void WriteLineToDrabeTixTrace(TraceLevel level, Object message) {
            // A level outside the enum hits the default label, which shares the Info case and
            // writes at Info.
            switch (level) {
                case TraceLevel.Error: dsTracer.WriteError(message); break;
                case TraceLevel.Fatal: dsTracer.WriteFatal(message); break;
                default:
                case TraceLevel.Info: dsTracer.WriteInfo(message); break;
                case TraceLevel.Fine: dsTracer.WriteFine(message); break;
                case TraceLevel.Finer: dsTracer.WriteFiner(message); break;
                case TraceLevel.Finest: dsTracer.WriteFinest(message); break;
                case TraceLevel.Warning: dsTracer.WriteWarning(message); break;
            }
        }

        private void WriteLineToDotNetTrace(TraceLevel level, Object message) {
            // Produces text such as "<time> <thread hash> Id=3  Depth=12 Fine : text", with two
            // spaces before Depth.
            Trace.WriteLine(GetStamp().Append(" Id=").Append(id).Append(" ").Append(" Depth=").Append(currentDepth).Append(" ").Append(level).Append(" : ").Append(message));
        }

        private static StringBuilder GetStamp() {
            StringBuilder strBldStamp = new StringBuilder();
            strBldStamp.Append(DateTime.Now).Append(" ").Append(Thread.CurrentThread.GetHashCode());
            return strBldStamp;
        }

        /// <summary>
        /// Wraps the arguments in parentheses separated by ", ". Strings are quoted, null prints as
        /// null, string arrays print as {a,b}, and others use ToString. With no arguments the
        /// result is ().
        /// </summary>
        private static StringBuilder GetArgs(params Object[] args) {
            StringBuilder strBldArgs = new StringBuilder();

            strBldArgs.Append("(");
            String colon = "";
            foreach (Object arg in args) {
                strBldArgs.Append(colon);
                if (arg == null) {
                    strBldArgs.Append("null");
                }
                else if (arg is String) {
                    strBldArgs.Append("\"").Append(arg as String).Append("\"");
                }
                else if (arg is String[]) {
                    strBldArgs.Append(ToString(arg as String[]));
                }
                else {
                    strBldArgs.Append(arg.ToString());
                }
                colon = ", ";
            }
            strBldArgs.Append(")");


            return strBldArgs;
        }

        /// <summary>
        /// A null object yields an empty builder instead of throwing.
        /// </summary>
        private static StringBuilder ToString(Object obj) {
            StringBuilder strBld = new StringBuilder();
            if (obj != null) {
                strBld.Append(obj.ToString());
            }
            return strBld;
        }

        /// <summary>
        /// Joins with bare commas and no quotes, e.g. "x","y" becomes {x,y}. A null element adds
        /// nothing between its commas.
        /// </summary>
        private static StringBuilder ToString(String[] strings) {
            StringBuilder strBld = new StringBuilder();
            strBld.Append("{");
            String comma = "";
            foreach (String s in strings) {
                strBld.Append(comma).Append(s);
                comma = ",";
            }
            strBld.Append("}");
            return strBld;
        }

        /// <summary>
        /// Frame 0 of StackTrace(depth) is the method depth frames up. With depth 2 it skips
        /// GetMethod and the public Enter/Leave overload, leaving their caller. As a side effect,
        /// it also stores the remaining frame count in currentDepth.
        /// </summary>
        private StringBuilder GetMethod(TraceLevel level, Int32 depth) {
            StringBuilder strBld = new StringBuilder();

            StackTrace stackTrace = new StackTrace(depth);
            currentDepth = stackTrace.FrameCount;

            if (stackTrace.FrameCount < 0) {
                strBld.Append("MethodNameNotFound");
            }
            else {
                MethodBase m = stackTrace.GetFrame(0).GetMethod();
                strBld.Append(m.DeclaringType.Name).Append(".").Append(m.Name);
            }
            return strBld;
        }

        /// <summary>
        /// Returns, as text, the number of frames left after skipping depth frames from this
        /// method.
        /// </summary>
        private static StringBuilder GetStackSize(Int32 depth) {
            StringBuilder strBld = new StringBuilder();
            StackTrace stackTrace = new StackTrace(depth);
            strBld.Append(stackTrace.FrameCount);
            return strBld;
        }
    }
}
