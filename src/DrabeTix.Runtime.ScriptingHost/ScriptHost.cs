/*
 * Compiles user script text at run time into an in-memory assembly and runs it as a handler for
 * field, data pool and document events. Each entry point wraps Script.Code as the body of a
 * generated RunMakro method on a public MakroClass. It picks a CodeDOM provider from
 * Script.Language, compiles against the file-backed assemblies loaded in the current AppDomain and
 * binds a delegate to the new instance. That delegate is cached per event kind on the host, so
 * later calls skip compilation and invoke it directly. The general DataPool entry point also
 * records the script name on the pool, then hands the pool's XML document to transformer types
 * listed in config files beside the executing assembly.
 */
namespace DrabeTix.Runtime.ScriptingHost
{
    using DrabeTix.Data.Xml;
    using DrabeTix.Diagnostics.Tracing;
    using Microsoft.CSharp;
    using Microsoft.VisualBasic;
    using System;
    using System.CodeDom;
    using System.CodeDom.Compiler;
    using System.Collections;
    using System.Collections.Generic;
    using System.IO;
    using System.Reflection;
    using System.Text.RegularExpressions;
    using System.Threading;
    using Microsoft.JScript;

    /// <summary>
    /// Holds one Script and, per event kind, the delegate compiled from it. Assigning a new Script
    /// does not clear those delegates, so each event kind keeps running the code it first compiled
    /// successfully.
    /// </summary>
    public class ScriptHost
    {
        /// <summary>
        /// Static flag shared by every host: true until GetAssemblyNames has built the reference
        /// list once; afterwards every call returns the cached array without scanning again.
        /// </summary>
        private static bool notyettraced = true;

        // Functions to be called from the assembly dynamically.
        private object m_objFunc;

        // A delegate that points to the method.
        private RunMacro runDelegate;
        /// <summary>
        /// Each event kind has its own cached delegate whose signature matches its generated
        /// RunMakro; a null entry means that kind has not compiled successfully on this host yet,
        /// so its next call compiles.
        /// </summary>
        private RunMacro_FieldChanged runDelegate_FieldChanged;
        private RunMacro_FieldDeactivated runDelegate_FieldDeactivated;
        private RunMacro_DatapoolClosing runDelegate_DatapoolClosing;
        private RunMacro_DocumentLoaded runDelegate_DocumentLoaded;

        /// <summary>
        /// Reassigned at the start of each execution and passed into the script; CallModuleAssembly
        /// also logs through it, relying on Execute having set it first.
        /// </summary>
        private ITrace trace = null;

        public IScriptHelper Helper { get; set; }

        /// <summary>
        /// Name used in wrapped error messages: Label when it is non-empty, otherwise Script.Name.
        /// </summary>
        private string GetName()
        {
            if (String.IsNullOrEmpty(this.Label))
                return this.Script.Name;
            else
                return this.Label;
        }

        /// <summary>
        /// Starts empty, so a host built with the parameterless constructor reports the script's
        /// own name through GetName.
        /// </summary>
        private string m_label = "";

        public string Label
        {
            get { return m_label; }
            set { m_label = value; }
        }

        /// <summary>
        /// Every constructor calls GetAssemblyNames so the reference list exists before the first
        /// compile; calls after the first return the static cache at once.
        /// </summary>
        public ScriptHost()
        {
            ScriptHost.GetAssemblyNames();
        }

        /// <summary>
        /// Chains to the two-argument constructor with the script's name as label, so its own
        /// GetAssemblyNames call only returns the cached array.
        /// </summary>
        public ScriptHost(Script script)
            : this(script, script.Name)
        {
            ScriptHost.GetAssemblyNames();
        }

        public ScriptHost(Script script, string label)
        {
            ScriptHost.GetAssemblyNames();
            this.Script = script;
            this.Label = label;
        }

        public Script Script { get; set; }
        private static string[] assemblyNames = null;

        /// <summary>
        /// Builds, on the first call only, the list of assembly paths given to the compiler as
        /// references, so scripts can use any type already loaded into the AppDomain, including
        /// IField, DataPool and ITrace.
        /// </summary>
        public static string[] GetAssemblyNames()
        {
            if (notyettraced)
            {
                // Assemblies whose file name appears in this list are left out of the references.
                List<string> excludeDlls = new List<string>();
                excludeDlls.Add(@"c:\WINDOWS\Microsoft.NET\Framework\v2.0.50727\mscorlib.dll");
                excludeDlls.Add("mscorlib.dll");
                excludeDlls.Add("nunit.core.dll");

                ArrayList names = new ArrayList();
                ArrayList usedDlls = new ArrayList();
                foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
                {
                    try
                    {
                        // Dynamic assemblies and assemblies without a file location cannot be
                        // handed to the compiler as references, so they are skipped; an exception
                        // while reading one assembly skips only that assembly.
                        if (!assembly.IsDynamic && assembly.Location != null && assembly.Location.Length > 0)
                        {
                            string name = Path.GetFileName(assembly.Location);
                            if (!excludeDlls.Contains(name))
                            {
                                // usedDlls holds local file paths, converted through Uri, and
                                // becomes the reference list; names holds bare file names and
                                // serves only the System.Runtime check below.
                                usedDlls.Add(new Uri(assembly.Location).LocalPath);
                                names.Add(name);
                            }
                        }
                    }
                    catch (Exception)
                    {
                    }
                }
                // The flag is cleared here, before the System.Runtime step, so the scan never runs
                // a second time even if that step throws.
                notyettraced = false;
                // When no loaded assembly is named System.Runtime.dll, it is loaded from the
                // framework folder under the SYSTEMROOT environment variable and added to the
                // references by bare file name.
                if (!names.Contains("System.Runtime.dll"))
                {
                    Assembly.LoadFrom(Path.Combine(Environment.GetEnvironmentVariable("SYSTEMROOT"), @"Microsoft.NET\Framework\v4.0.30319\System.Runtime.dll"));
                    usedDlls.Add("System.Runtime.dll");
                }

                // The same array instance is handed to every caller and every host.
                assemblyNames = (string[])usedDlls.ToArray(typeof(string));
            }

            return assemblyNames;
        }

        #region FieldChanged

        public bool Execute_FieldChanged(IField field, IScriptHelper helper)
        {
            return Execute_FieldChanged(field, helper, true);
        }

        /// <summary>
        /// Returns false for a script without code, the script's own bool result when it runs, and
        /// true when it only compiles because run is false. Language 0 selects C#, 1 Visual Basic
        /// and 2 JScript.
        /// </summary>
        public bool Execute_FieldChanged(IField field, IScriptHelper helper, bool run)
        {
            int iLang = this.Script.Language;

            DataPool pool = new DataPool();

            // No code to compile? Then ignore scripting.
            if (this.Script.Code.Length <= 0)
            {
                return false;
            }

            // The tracer is named after Label, not GetName, and is passed into the script as its
            // trace parameter.
            trace = TraceManager.GetTracer(String.Format("Scripting::{0}", Label));

            // A delegate cached by an earlier call is invoked directly, with no compilation.
            if (runDelegate_FieldChanged != null)
            {
                if (run)
                {
                    return this.runDelegate_FieldChanged(field, helper, trace);
                }
            }

            try
            {
                CodeCompileUnit unit = new CodeCompileUnit();
                CodeNamespace ns = new CodeNamespace("DrabeTix.Runtime");
                CodeTypeDeclaration tcl = new CodeTypeDeclaration("MakroClass");
                CodeMemberMethod method = new CodeMemberMethod();
                CompilerResults cr = null;

                unit.Namespaces.Add(ns);
                // Script.Namespaces holds one namespace per CRLF-separated line, and empty lines
                // are dropped, so the lines System.Linq, an empty line and System.Text give two
                // imports; a line break without CR does not split, so that text stays one import.
                if (this.Script.Namespaces.Length > 0)
                {
                    Regex rex = new Regex("\r\n");
                    foreach (string value in rex.Split(this.Script.Namespaces))
                    {
                        if (value.Length > 0)
                        {
                            ns.Imports.Add(new CodeNamespaceImport(value));
                        }
                    }
                }

                // Generated shape: public class DrabeTix.Runtime.MakroClass with one public method
                // RunMakro, whose parameter names are the identifiers the script body can use.
                ns.Types.Add(tcl);
                tcl.IsClass = true;
                tcl.TypeAttributes = TypeAttributes.Public;

                // Create a method
                tcl.Members.Add(method);
                method.Attributes = MemberAttributes.Public;
                method.ReturnType = new CodeTypeReference(typeof(bool));
                method.Name = "RunMakro";
                method.Parameters.Add(new CodeParameterDeclarationExpression(typeof(IField), "field"));
                method.Parameters.Add(new CodeParameterDeclarationExpression(typeof(IScriptHelper), "helper"));
                method.Parameters.Add(new CodeParameterDeclarationExpression(typeof(ITrace), "trace"));
                // The script text becomes the method body verbatim, so it must be valid statements
                // in the chosen language and, because the method returns bool, must return a value
                // or compilation fails.
                method.Statements.Add(new CodeSnippetExpression(this.Script.Code));

                // References come from the cached assembly list, and GenerateInMemory loads the
                // result directly, without the caller handling an output file path.
                CompilerParameters parameters = new CompilerParameters(ScriptHost.GetAssemblyNames());
                parameters.GenerateInMemory = true;
                parameters.TreatWarningsAsErrors = false;
                // A Language value other than 0, 1 or 2 leaves cr null; the CompiledAssembly
                // access below then throws, and the caller sees it as the wrapped failure
                // exception.
                if (iLang == 0)
                {
                    CSharpCodeProvider cscp = new CSharpCodeProvider();
                    cr = cscp.CompileAssemblyFromDom(parameters, unit);
                }
                else if (iLang == 1)
                {
                    VBCodeProvider vbcp = new VBCodeProvider();
                    cr = vbcp.CompileAssemblyFromDom(parameters, unit);
                }
                else if (iLang == 2)
                {
                    JScriptCodeProvider jcp = new JScriptCodeProvider();
                    cr = jcp.CompileAssemblyFromDom(parameters, unit);
                }

                // Check for compile errors.
                if (cr != null && cr.Errors.Count > 0)
                {
                    // Only the first compiler error is reported: its full text goes to the trace,
                    // and the exception carries just its message.
                    trace.WriteError("Compile error:\n" + cr.Errors[0].ToString());
                    throw new Exception("Compile error:\n" + cr.Errors[0].ErrorText);
                }

                // The type name is matched ignoring case, and m_objFunc, shared by all event
                // kinds, now holds this newest instance; CreateDelegate binds RunMakro on it and
                // throws if the signature differs from RunMacro_FieldChanged.
                m_objFunc = cr.CompiledAssembly.CreateInstance("DrabeTix.Runtime.MakroClass", true);
                runDelegate_FieldChanged = (RunMacro_FieldChanged)Delegate.CreateDelegate(typeof(RunMacro_FieldChanged), m_objFunc, method.Name);

                if (this.runDelegate_FieldChanged != null)
                {
                    if (run)
                    {
                        return this.runDelegate_FieldChanged(field, helper, trace);
                    }
                }
            }
            catch (Exception e)
            {
                // Compile, bind and script runtime exceptions all become one Exception whose
                // message starts with the GetName value, keeping only the inner message text.
                throw new Exception(String.Format("Scripting '{0}' failed.\n{1}", GetName(), e.Message));
            }

            // Reached only when run is false, after the delegate has been compiled and cached.
            return true;
        }

        #endregion

        #region FieldDeactivated

        public bool Execute_FieldDeactivated(IField field, bool belravel, IScriptHelper helper)
        {
            return Execute_FieldDeactivated(field, belravel, helper, true);
        }

        /// <summary>
        /// Same flow as Execute_FieldChanged, with belravel passed through to the script,
        /// finest-level trace steps and a retry loop around compilation.
        /// </summary>
        public bool Execute_FieldDeactivated(IField field, bool belravel, IScriptHelper helper, bool run)
        {
            int iLang = this.Script.Language;

            DataPool pool = new DataPool();

            // No code to compile? Then ignore scripting.
            if (this.Script.Code.Length <= 0)
            {
                return false;
            }

            trace = TraceManager.GetTracer(String.Format("Scripting::{0}", Label));

            if (runDelegate_FieldDeactivated != null)
            {
                if (run)
                {
                    trace.WriteFinest("Found delegate for scripting. Run this.");

                    return this.runDelegate_FieldDeactivated(field, belravel, helper, trace);
                }
            }

            try
            {
                trace.WriteFinest("Create new CsharpCodeProvider");

                CodeCompileUnit unit = new CodeCompileUnit();
                CodeNamespace ns = new CodeNamespace("DrabeTix.Runtime");
                CodeTypeDeclaration tcl = new CodeTypeDeclaration("MakroClass");
                CodeMemberMethod method = new CodeMemberMethod();
                CompilerResults cr = null;

                unit.Namespaces.Add(ns);
                if (this.Script.Namespaces.Length > 0)
                {
                    Regex rex = new Regex("\r\n");
                    foreach (string value in rex.Split(this.Script.Namespaces))
                    {
                        if (value.Length > 0)
                        {
                            ns.Imports.Add(new CodeNamespaceImport(value));
                        }
                    }
                }

                ns.Types.Add(tcl);
                tcl.IsClass = true;
                tcl.TypeAttributes = TypeAttributes.Public;

                // Create a method
                tcl.Members.Add(method);
                method.Attributes = MemberAttributes.Public;
                method.ReturnType = new CodeTypeReference(typeof(bool));
                method.Name = "RunMakro";
                method.Parameters.Add(new CodeParameterDeclarationExpression(typeof(IField), "field"));
                method.Parameters.Add(new CodeParameterDeclarationExpression(typeof(bool), "belravel"));
                method.Parameters.Add(new CodeParameterDeclarationExpression(typeof(IScriptHelper), "helper"));
                method.Parameters.Add(new CodeParameterDeclarationExpression(typeof(ITrace), "trace"));
                method.Statements.Add(new CodeSnippetExpression(this.Script.Code));

                CompilerParameters parameters = new CompilerParameters(ScriptHost.GetAssemblyNames());
                parameters.GenerateInMemory = true;
                parameters.TreatWarningsAsErrors = false;
                trace.WriteFinest("Compile user code at the first time");
                // The loop repeats until a compile succeeds or throws; failed is set after a clean
                // compile to leave it.
                bool failed = false;
                int ppp = 0;
                while (!failed)
                {
                    if (iLang == 0)
                    {
                        trace.WriteFinest("Create provider class");

                        // Each attempt creates its own provider and disposes of it, so a retry
                        // starts with a fresh one.
                        using (CSharpCodeProvider cscp = new CSharpCodeProvider())
                        {
                            trace.WriteFinest("Compile user code");

                            cr = cscp.CompileAssemblyFromDom(parameters, unit);
                        }
                    }
                    else if (iLang == 1)
                    {
                        using (VBCodeProvider vbcp = new VBCodeProvider())
                        {
                            cr = vbcp.CompileAssemblyFromDom(parameters, unit);
                        }
                    }
                    else if (iLang == 2)
                    {
                        using (JScriptCodeProvider jcp = new JScriptCodeProvider())
                        {
                            cr = jcp.CompileAssemblyFromDom(parameters, unit);
                        }
                    }

                    // Check for compile errors.
                    if (cr != null && cr.Errors.Count > 0)
                    {
                        trace.WriteError("Compile error:\n" + cr.Errors[0].ToString());

                        // CS0016 is the C# error for an output file that cannot be written. ppp is
                        // checked before it grows, so values 0 to 3 retry: at most five
                        // compilations, with four waits of 500 ms, about two seconds, before the
                        // error is thrown. Any other error number throws at once.
                        if (cr.Errors[0].ErrorNumber == "CS0016" && ppp <= 3)
                        {
                            // somebody else uses the assembly... wait and redo
                            Thread.Sleep(500);
                            ppp++;
                            continue;
                        }
                        else
                        {
                            failed = true;
                            throw new Exception("Compile error:\n" + cr.Errors[0].ErrorText);
                        }
                    }

                    failed = true;
                }
                trace.WriteFinest("Create instance of user code");

                m_objFunc = cr.CompiledAssembly.CreateInstance("DrabeTix.Runtime.MakroClass", true);
                trace.WriteFinest("Create delegate of user instance");

                runDelegate_FieldDeactivated = (RunMacro_FieldDeactivated)Delegate.CreateDelegate(typeof(RunMacro_FieldDeactivated), m_objFunc, method.Name);

                if (this.runDelegate_FieldDeactivated != null)
                {
                    if (run)
                    {
                        trace.WriteFinest("Run delegate");

                        return this.runDelegate_FieldDeactivated(field, belravel, helper, trace);
                    }
                }
            }
            catch (Exception e)
            {
                trace.WriteFinest(e.Message);
                throw new Exception(String.Format("Scripting '{0}' failed.\n{1}", GetName(), e.Message));
            }

            // Reached only when run is false, after compiling and caching the delegate.
            return true;
        }

        #endregion

        #region DatapoolClosing

        public bool Execute_DatapoolClosing(DataPool pool, Int32 mode, IScriptHelper helper)
        {
            return Execute_DatapoolClosing(pool, mode, helper, true);
        }

        /// <summary>
        /// Unlike the field handlers, a script without code returns true here. The script sees the
        /// pool under the parameter name data, not pool.
        /// </summary>
        public bool Execute_DatapoolClosing(DataPool pool, Int32 mode, IScriptHelper helper, bool run)
        {
            int iLang = this.Script.Language;

            DataPool c_pool = new DataPool();

            // No code to compile? Then ignore scripting.
            if (this.Script.Code.Length <= 0)
            {
                return true;
            }

            trace = TraceManager.GetTracer(String.Format("Scripting::{0}", Label));

            if (runDelegate_DatapoolClosing != null)
            {
                if (run)
                {
                    return this.runDelegate_DatapoolClosing(pool, mode, helper, trace);
                }
            }

            try
            {
                CodeCompileUnit unit = new CodeCompileUnit();
                CodeNamespace ns = new CodeNamespace("DrabeTix.Runtime");
                CodeTypeDeclaration tcl = new CodeTypeDeclaration("MakroClass");
                CodeMemberMethod method = new CodeMemberMethod();
                CompilerResults cr = null;

                unit.Namespaces.Add(ns);
                if (this.Script.Namespaces.Length > 0)
                {
                    Regex rex = new Regex("\r\n");
                    foreach (string value in rex.Split(this.Script.Namespaces))
                    {
                        if (value.Length > 0)
                        {
                            ns.Imports.Add(new CodeNamespaceImport(value));
                        }
                    }
                }

                ns.Types.Add(tcl);
                tcl.IsClass = true;
                tcl.TypeAttributes = TypeAttributes.Public;

                // Create a method
                tcl.Members.Add(method);
                method.Attributes = MemberAttributes.Public;
                method.ReturnType = new CodeTypeReference(typeof(bool));
                method.Name = "RunMakro";
                method.Parameters.Add(new CodeParameterDeclarationExpression(typeof(DataPool), "data"));
                method.Parameters.Add(new CodeParameterDeclarationExpression(typeof(Int32), "mode"));
                method.Parameters.Add(new CodeParameterDeclarationExpression(typeof(IScriptHelper), "helper"));
                method.Parameters.Add(new CodeParameterDeclarationExpression(typeof(ITrace), "trace"));
                method.Statements.Add(new CodeSnippetExpression(this.Script.Code));

                CompilerParameters parameters = new CompilerParameters(ScriptHost.GetAssemblyNames());
                parameters.GenerateInMemory = true;
                parameters.TreatWarningsAsErrors = false;
                if (iLang == 0)
                {
                    CSharpCodeProvider cscp = new CSharpCodeProvider();
                    cr = cscp.CompileAssemblyFromDom(parameters, unit);
                }
                else if (iLang == 1)
                {
                    VBCodeProvider vbcp = new VBCodeProvider();
                    cr = vbcp.CompileAssemblyFromDom(parameters, unit);
                }
                else if (iLang == 2)
                {
                    JScriptCodeProvider jcp = new JScriptCodeProvider();
                    cr = jcp.CompileAssemblyFromDom(parameters, unit);
                }

                // Check for compile errors.
                if (cr != null && cr.Errors.Count > 0)
                {
                    trace.WriteError("Compile error:\n" + cr.Errors[0].ToString());
                    throw new Exception("Compile error:\n" + cr.Errors[0].ErrorText);
                }

                m_objFunc = cr.CompiledAssembly.CreateInstance("DrabeTix.Runtime.MakroClass", true);
                runDelegate_DatapoolClosing = (RunMacro_DatapoolClosing)Delegate.CreateDelegate(typeof(RunMacro_DatapoolClosing), m_objFunc, method.Name);

                if (this.runDelegate_DatapoolClosing != null)
                {
                    if (run)
                    {
                        return this.runDelegate_DatapoolClosing(pool, mode, helper, trace);
                    }
                }
            }
            catch (Exception e)
            {
                throw new Exception(String.Format("Scripting '{0}' failed.\n{1}", GetName(), e.Message));
            }

            return true;
        }

        #endregion

        #region DocumentLoaded

        public void Execute_DocumentLoaded(Document doc, IScriptHelper helper)
        {
            Execute_DocumentLoaded(doc, helper, true);
        }

        /// <summary>
        /// Void counterpart: no ReturnType is set on the generated method, so CodeDOM emits it as
        /// void to match RunMacro_DocumentLoaded, and the script body need not return a value. A
        /// script without code simply returns.
        /// </summary>
        public void Execute_DocumentLoaded(Document doc, IScriptHelper helper, bool run)
        {
            int iLang = this.Script.Language;

            DataPool pool = new DataPool();

            // No code to compile? Then ignore scripting.
            if (this.Script.Code.Length <= 0)
            {
                return;
            }

            trace = TraceManager.GetTracer(String.Format("Scripting::{0}", Label));

            if (runDelegate_DocumentLoaded != null)
            {
                if (run)
                {
                    runDelegate_DocumentLoaded(doc, helper, trace);
                    return;
                }
            }

            try
            {
                CodeCompileUnit unit = new CodeCompileUnit();
                CodeNamespace ns = new CodeNamespace("DrabeTix.Runtime");
                CodeTypeDeclaration tcl = new CodeTypeDeclaration("MakroClass");
                CodeMemberMethod method = new CodeMemberMethod();
                CompilerResults cr = null;

                unit.Namespaces.Add(ns);
                if (this.Script.Namespaces.Length > 0)
                {
                    Regex rex = new Regex("\r\n");
                    foreach (string value in rex.Split(this.Script.Namespaces))
                    {
                        if (value.Length > 0)
                        {
                            ns.Imports.Add(new CodeNamespaceImport(value));
                        }
                    }
                }

                ns.Types.Add(tcl);
                tcl.IsClass = true;
                tcl.TypeAttributes = TypeAttributes.Public;

                // Create a method
                tcl.Members.Add(method);
                method.Attributes = MemberAttributes.Public;
                method.Name = "RunMakro";
                method.Parameters.Add(new CodeParameterDeclarationExpression(typeof(Document), "doc"));
                method.Parameters.Add(new CodeParameterDeclarationExpression(typeof(IScriptHelper), "helper"));
                method.Parameters.Add(new CodeParameterDeclarationExpression(typeof(ITrace), "trace"));
                method.Statements.Add(new CodeSnippetExpression(this.Script.Code));

                CompilerParameters parameters = new CompilerParameters(ScriptHost.GetAssemblyNames());
                parameters.GenerateInMemory = true;
                parameters.TreatWarningsAsErrors = false;
                if (iLang == 0)
                {
                    CSharpCodeProvider cscp = new CSharpCodeProvider();
                    cr = cscp.CompileAssemblyFromDom(parameters, unit);
                }
                else if (iLang == 1)
                {
                    VBCodeProvider vbcp = new VBCodeProvider();
                    cr = vbcp.CompileAssemblyFromDom(parameters, unit);
                }
                else if (iLang == 2)
                {
                    JScriptCodeProvider jcp = new JScriptCodeProvider();
                    cr = jcp.CompileAssemblyFromDom(parameters, unit);
                }

                // Check for compile errors.
                if (cr != null && cr.Errors.Count > 0)
                {
                    trace.WriteError("Compile error:\n" + cr.Errors[0].ToString());
                    throw new Exception("Compile error:\n" + cr.Errors[0].ErrorText);
                }

                m_objFunc = cr.CompiledAssembly.CreateInstance("DrabeTix.Runtime.MakroClass", true);
                runDelegate_DocumentLoaded = (RunMacro_DocumentLoaded)Delegate.CreateDelegate(typeof(RunMacro_DocumentLoaded), m_objFunc, method.Name);

                if (this.runDelegate_DocumentLoaded != null)
                {
                    if (run)
                    {
                        runDelegate_DocumentLoaded(doc, helper, trace);
                    }
                }
            }
            catch (Exception e)
            {
                throw new Exception(String.Format("Scripting '{0}' failed.\n{1}", GetName(), e.Message));
            }
        }

        #endregion

        #region DataPool Scripting

        /// <summary>
        /// Both void overloads pass language 0, which the four-argument Execute discards in favour
        /// of Script.Language.
        /// </summary>
        public void Execute(DataPool pool, String name)
        {
            Execute(0, pool, true, name);
        }

        public void Execute(DataPool pool, bool callDlls, String name)
        {
            Execute(0, pool, callDlls, name);
        }

        /// <summary>
        /// Always asks for the configured extensions to run after the script.
        /// </summary>
        public bool Execute(int iLang, DataPool pool, String name)
        {
            return Execute(iLang, pool, true, name);
        }

        /// <summary>
        /// Each signature must match its generated RunMakro parameter list exactly, in type and
        /// order, or Delegate.CreateDelegate throws when binding.
        /// </summary>
        private delegate void RunMacro(DataPool pool, ITrace trace);
        private delegate bool RunMacro_FieldChanged(IField field, IScriptHelper helper, ITrace trace);
        private delegate bool RunMacro_FieldDeactivated(IField field, bool belravel, IScriptHelper helper, ITrace trace);
        private delegate bool RunMacro_DatapoolClosing(DataPool pool, Int32 mode, IScriptHelper helper, ITrace trace);
        private delegate void RunMacro_DocumentLoaded(Document doc, IScriptHelper helper, ITrace trace);

        /// <summary>
        /// Compiles the DataPool form of the script and keeps the instance in m_objFunc without
        /// creating or running a delegate, so runDelegate is left unchanged. The iLang argument is
        /// replaced by Script.Language. Returns false for a script without code and true on
        /// success.
        /// </summary>
        public bool Compile(int iLang)
        {
            // Overwrite param setting
            iLang = this.Script.Language;

            DataPool pool = new DataPool();

            // No code to compile? Then ignore scripting.
            if (this.Script.Code.Length <= 0)
            {
                return false;
            }

            try
            {
                CodeCompileUnit unit = new CodeCompileUnit();
                CodeNamespace ns = new CodeNamespace("DrabeTix.Runtime");
                CodeTypeDeclaration tcl = new CodeTypeDeclaration("MakroClass");
                CodeMemberMethod method = new CodeMemberMethod();
                CompilerResults cr = null;

                unit.Namespaces.Add(ns);
                if (this.Script.Namespaces.Length > 0)
                {
                    Regex rex = new Regex("\r\n");
                    foreach (string value in rex.Split(this.Script.Namespaces))
                    {
                        if (value.Length > 0)
                        {
                            ns.Imports.Add(new CodeNamespaceImport(value));
                        }
                    }
                }

                ns.Types.Add(tcl);
                tcl.IsClass = true;
                tcl.TypeAttributes = TypeAttributes.Public;

                // Create a method
                tcl.Members.Add(method);
                method.Attributes = MemberAttributes.Public;
                method.Name = "RunMakro";
                method.Parameters.Add(new CodeParameterDeclarationExpression(typeof(DataPool), "data"));
                method.Parameters.Add(new CodeParameterDeclarationExpression(typeof(ITrace), "trace"));
                method.Statements.Add(new CodeSnippetExpression(this.Script.Code));

                CompilerParameters parameters = new CompilerParameters(ScriptHost.GetAssemblyNames());
                parameters.GenerateInMemory = true;
                parameters.TreatWarningsAsErrors = false;
                if (iLang == 0)
                {
                    CSharpCodeProvider cscp = new CSharpCodeProvider();
                    cr = cscp.CompileAssemblyFromDom(parameters, unit);
                }
                else if (iLang == 1)
                {
                    VBCodeProvider vbcp = new VBCodeProvider();
                    cr = vbcp.CompileAssemblyFromDom(parameters, unit);
                }
                else if (iLang == 2)
                {
                    JScriptCodeProvider jcp = new JScriptCodeProvider();
                    cr = jcp.CompileAssemblyFromDom(parameters, unit);
                }

                // Check for compile errors.
                if (cr != null && cr.Errors.Count > 0)
                {
                    // A tracer is fetched only on this error path, and it is named with GetName
                    // rather than Label.
                    trace = TraceManager.GetTracer(String.Format("Scripting::{0}", GetName()));
                    trace.WriteError("Compile error:\n" + cr.Errors[0].ToString());
                    throw new Exception("Compile error:\n" + cr.Errors[0].ErrorText);
                }

                m_objFunc = cr.CompiledAssembly.CreateInstance("DrabeTix.Runtime.MakroClass", true);

            }
            catch (Exception e)
            {
                throw new Exception(String.Format("Scripting '{0}' failed.\n{1}", GetName(), e.Message));
            }

            return true;
        }

        /// <summary>
        /// Main DataPool entry point: the script receives the pool as data, and afterwards, when
        /// callDlls is set, every configured transformer runs over the pool's XML document. Returns
        /// false only for a script without code; otherwise it returns true or throws.
        /// </summary>
        public bool Execute(int iLang, DataPool pool, bool callDlls, String name)
        {
            // run is fixed at true, so a cached delegate is always invoked.
            bool run = true;

            // Overwrite param setting
            iLang = this.Script.Language;

            DataPool c_pool = new DataPool();
            // The annotation is written before the empty-code check, so even a script without code
            // leaves its name on the pool.
            AddScriptAnnotation(pool, name);

            // No code to compile? Then ignore scripting.
            if (this.Script.Code.Length <= 0)
            {
                return false;
            }

            trace = TraceManager.GetTracer(String.Format("Scripting::{0}", Label));

            // This cached path runs outside the try block below, so an exception from reading the
            // extension config files is not wrapped with the script name here.
            if (runDelegate != null)
            {
                if (run)
                {
                    this.runDelegate(pool, trace);
                    if (callDlls)
                        CallModuleForAllExtensions(pool);

                    return true;
                }
            }

            try
            {
                CodeCompileUnit unit = new CodeCompileUnit();
                CodeNamespace ns = new CodeNamespace("DrabeTix.Runtime");
                CodeTypeDeclaration tcl = new CodeTypeDeclaration("MakroClass");
                CodeMemberMethod method = new CodeMemberMethod();
                CompilerResults cr = null;

                unit.Namespaces.Add(ns);
                if (this.Script.Namespaces.Length > 0)
                {
                    Regex rex = new Regex("\r\n");
                    foreach (string value in rex.Split(this.Script.Namespaces))
                    {
                        if (value.Length > 0)
                        {
                            ns.Imports.Add(new CodeNamespaceImport(value));
                        }
                    }
                }

                ns.Types.Add(tcl);
                tcl.IsClass = true;
                tcl.TypeAttributes = TypeAttributes.Public;

                // Create a method
                tcl.Members.Add(method);
                method.Attributes = MemberAttributes.Public;
                method.Name = "RunMakro";
                method.Parameters.Add(new CodeParameterDeclarationExpression(typeof(DataPool), "data"));
                method.Parameters.Add(new CodeParameterDeclarationExpression(typeof(ITrace), "trace"));
                method.Statements.Add(new CodeSnippetExpression(this.Script.Code));

                CompilerParameters parameters = new CompilerParameters(ScriptHost.GetAssemblyNames());
                parameters.GenerateInMemory = true;
                parameters.TreatWarningsAsErrors = false;
                // Any compile error is retried here, not only CS0016. compileCount values 0 to 4
                // retry with waits of 100, 200, 300, 400 and 500 ms, so a script with a real
                // syntax error compiles six times and waits about 1.5 seconds before the sixth
                // failure throws.
                int compileCount = 0;
                while (true)
                {
                    if (iLang == 0)
                    {
                        CSharpCodeProvider cscp = new CSharpCodeProvider();
                        cr = cscp.CompileAssemblyFromDom(parameters, unit);
                    }
                    else if (iLang == 1)
                    {
                        VBCodeProvider vbcp = new VBCodeProvider();
                        cr = vbcp.CompileAssemblyFromDom(parameters, unit);
                    }
                    else if (iLang == 2)
                    {
                        JScriptCodeProvider jcp = new JScriptCodeProvider();
                        cr = jcp.CompileAssemblyFromDom(parameters, unit);
                    }

                    // Check for compile errors.
                    if (cr != null && cr.Errors.Count > 0)
                    {
                        if (compileCount < 5)
                        {
                            trace.WriteWarning("Compile error:\n" + cr.Errors[0].ToString() + " -> retry");
                            compileCount++;
                            Thread.Sleep(compileCount * 100);
                        }
                        else
                        {
                            trace.WriteError("Compile error:\n" + cr.Errors[0].ToString());
                            throw new Exception("Compile error:\n" + cr.Errors[0].ErrorText);
                        }
                    }
                    else
                    {
                        break;
                    }
                }
                // The new instance and delegate replace the previous ones. The delegate runs once,
                // then the extensions run when callDlls is set, all inside the try block, so their
                // failures are wrapped with the script name.
                m_objFunc = cr.CompiledAssembly.CreateInstance("DrabeTix.Runtime.MakroClass", true);
                runDelegate = (RunMacro)Delegate.CreateDelegate(typeof(RunMacro), m_objFunc, method.Name);

                if (this.runDelegate != null)
                {
                    this.runDelegate(pool, trace);
                }

                if (callDlls)
                    CallModuleForAllExtensions(pool);

            }
            catch (Exception e)
            {
                throw new Exception(String.Format("Scripting '{0}' failed.\n{1}", GetName(), e.Message));
            }

            return true;
        }

        /// <summary>
        /// Stores the name in the pool root's Scripting annotation, creating it on first use and
        /// overwriting its value later, so the root carries the most recent script name. A null
        /// pool is ignored.
        /// </summary>
        private void AddScriptAnnotation(DataPool pool, String value)
        {
            if (pool == null)
                return;

            Annotation anno = pool.RootNode.Annotations["Scripting"];
            if (anno == null)
            {
                anno = new Annotation(pool, "Scripting");
                pool.RootNode.Annotations.Add(anno);
            }

            anno.Value = value;
        }

        /// <summary>
        /// src is the type name and assembly the file the type is created from, the key and value
        /// of a GetCustomExtensions entry. Types that do not implement ITransformer are skipped
        /// silently. Any other failure, such as a missing file or type, is logged at fine level and
        /// does not stop the remaining extensions.
        /// </summary>
        private void CallModuleAssembly(string src, string assembly, DataPool pool)
        {
            try
            {
                ITransformer cust = Activator.CreateInstanceFrom(assembly, src).Unwrap() as ITransformer;

                if (cust != null)
                {
                    // The transformer gets the whole XmlDocument that owns the pool's root node,
                    // and its second argument is always null.
                    cust.transform(pool.RootNode.InnerXmlNode.OwnerDocument, null);
                }
            }
            catch (Exception e)
            {
                trace.WriteFine(e);
            }
        }

        /// <summary>
        /// Rereads both config files on every call, then runs each listed extension in turn.
        /// </summary>
        private void CallModuleForAllExtensions(DataPool pool)
        {
            Dictionary<string, string> customExtensions = GetCustomExtensions();

            foreach (String src in customExtensions.Keys)
            {
                CallModuleAssembly(src, customExtensions[src], pool);
            }
        }

        /// <summary>
        /// This takes all scripting information and uses/gets the correct dlls to call after one script execution
        /// </summary>
        /// <returns></returns>
        public static Dictionary<string, string> GetCustomExtensions()
        {
            // Maps type name to assembly file name: a mapTo of My.Ext.Transformer, My.Ext gives
            // the key My.Ext.Transformer and the value My.Ext.dll. Text after a second comma is
            // ignored.
            Dictionary<string, string> customExtensions = new Dictionary<string, string>();

            // Both config files are looked up in the folder of the assembly containing this code,
            // not in the working directory.
            String configFile = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), "Lorvidex.DalmeVia.Advanced.Client.Services.config");

            if (File.Exists(configFile))
            {
                System.Xml.XmlDocument configDoc = new System.Xml.XmlDocument();
                // With no resolver set, external DTDs and entities in the file are not fetched. A
                // malformed file makes Load throw, and that exception is not caught in this
                // method.
                configDoc.XmlResolver = null;
                configDoc.Load(configFile);

                foreach (System.Xml.XmlElement pluginTypeNode in configDoc.SelectNodes("configuration/Services/containers/container/types/type"))
                {
                    try
                    {
                        String pluginType = pluginTypeNode.GetAttribute("type");

                        // Only entries typed ICustomExtension or ICustomExtensionIc are taken from
                        // this file.
                        if (pluginType == "ICustomExtension" || pluginType == "ICustomExtensionIc")
                        {
                            String[] dllNameAndProject = pluginTypeNode.GetAttribute("mapTo").Split(',');

                            // Entries mapped to this one assembly name are left out.
                            if (dllNameAndProject[1].Trim() == "Lorvidex.DalmeVia.Advanced.CustomExtension")
                                continue;

                            // A mapTo without a comma, or a type name already present, throws
                            // here; the empty catch drops just that entry, so the first entry read
                            // for a type name wins, also across the two files.
                            customExtensions.Add(dllNameAndProject[0].Trim(), dllNameAndProject[1].Trim() + ".dll");
                        }
                    }
                    catch (Exception)
                    {
                    }
                }
            }

            configFile = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), "CustomExtension.config");
            if (File.Exists(configFile))
            {
                System.Xml.XmlDocument configDoc = new System.Xml.XmlDocument();
                configDoc.XmlResolver = null;
                configDoc.Load(configFile);

                foreach (System.Xml.XmlElement pluginTypeNode in configDoc.SelectNodes("configuration/Services/containers/container/types/type"))
                {
                    try
                    {
                        String pluginType = pluginTypeNode.GetAttribute("type");

                        // The second file contributes only BaseCustomExtension entries and has no
                        // assembly skip rule.
                        if (pluginType == "BaseCustomExtension")
                        {
                            String[] dllNameAndProject = pluginTypeNode.GetAttribute("mapTo").Split(',');
                            customExtensions.Add(dllNameAndProject[0].Trim(), dllNameAndProject[1].Trim() + ".dll");
                        }
                    }
                    catch (Exception)
                    {
                    }
                }
            }

            // Empty when neither file exists or no entry qualifies.
            return customExtensions;
        }

        #endregion
    }
}
