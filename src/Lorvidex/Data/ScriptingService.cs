/*
 * Collects custom scripting extensions and dispatches document, field, key and data-pool events to
 * them. Extensions implementing ICustomExtensionIc are resolved from the Unity container and
 * rebuilt on each role change. The main extension list is read from a services config file next to
 * the assembly. Each dispatch does nothing until Root is set, and it raises one of the root's
 * UserCode flags while extensions run so that field code can tell script-made changes from user
 * edits. Any extension exception goes through ReportError, which shows the error and throws a
 * ScriptingException that callers must catch.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Windows;
using DalmeVia.Common;
using Lorvidex.Services;
using Microsoft.Practices.Unity;
using DrabeTix.Diagnostics.Tracing;
using DrabeTix.Data.Xml;
using System.Windows.Input;
using System.Xml;

namespace Lorvidex.Data
{
    public class ScriptingService
    {
        /// <summary>
        /// One helper instance is shared by every extension and carries the current BusinessRoot
        /// and document into extension code.
        /// </summary>
        public CustomHelper CustomHelper { get; } = new CustomHelper();

        /// <summary>
        /// Built from the config file and may also hold ICustomExtensionIc entries, because that
        /// interface is assignable to ICustomExtension. List order is dispatch order.
        /// </summary>
        private readonly List<ICustomExtension> extensions;
        /// <summary>
        /// Receives FieldToShow, FieldActivated, DatapoolClosed, ChangeDatapoolList and the two
        /// broadcast flags.
        /// </summary>
        private readonly List<ICustomExtensionIc> extensionsIc;
        
        private BusinessRoot root;
        
        private ITrace trace;

        private readonly IUnityContainer services;

        private IRoleService roleService;

        public ScriptingService(IUnityContainer services)
        {
            this.services = services;
            extensions = new List<ICustomExtension>();
            extensionsIc = new List<ICustomExtensionIc>();
            trace = TraceManager.GetTracer(MethodBase.GetCurrentMethod().DeclaringType);
            roleService = services.Resolve<IRoleService>();
            roleService.CurrentRoleChanged += irs_CurrentRoleChanged;

            foreach (ICustomExtensionIc ice in services.ResolveAll<ICustomExtensionIc>())
            {
                extensionsIc.Add(ice);
                ice.CustomHelper = CustomHelper;
                // IsIccUser is 1 for the InvoiceCenter role and 0 for any other role; without a
                // current role it is left untouched.
                if (roleService.HasCurrentRole)
                {
                    ice.IsIccUser = (roleService.CurrentRole == Role.InvoiceCenter) ? 1 : 0;
                }
            }

            extensions = GetCustomAllExtensions(services);

            // Initialize is sent to the extensions again whenever a project is activated or
            // projects are saved.
            ProjectManager.Instance.ProjectActivated += OnProjectActivated;
            ProjectManager.Instance.ProjectsSaved += OnProjectsSaved;
            ProjectManager.Instance.HasScriptingDLL = CheckAdditionalScriptingDlls();
        }

        void irs_CurrentRoleChanged(object sender, EventArgs e)
        {
            // Only the Ic list is rebuilt on a role change; the config-based extension list keeps
            // its instances.
            extensionsIc.Clear();
            foreach (ICustomExtensionIc ice in services.ResolveAll<ICustomExtensionIc>())
            {
                extensionsIc.Add(ice);
                ice.CustomHelper = CustomHelper;
                if (roleService.HasCurrentRole)
                {
                    ice.IsIccUser = (roleService.CurrentRole == Role.InvoiceCenter) ? 1 : 0;
                }
            }          

        }


        private void OnProjectActivated(object sender, ProjectEventArgs e)
        {
            SendInitialize();
        }

        private void OnProjectsSaved(object sender, EventArgs e)
        {
            SendInitialize();
        }

        public BusinessRoot Root
        {
            set
            {
                root = value;
                CustomHelper.BusinessRoot = value;
                // Clearing the root also clears the helper's current document, so extensions
                // cannot see a document without a root.
                if (value == null)
                {
                    CustomHelper.CurrentDocument = null;
                }
            }
        }

        public void SendInitialize()
        {
            foreach (ICustomExtension extension in extensions)
            {
                try
                {                        
                    // Because ReportError throws, the first failing Initialize stops the loop and
                    // later extensions are not initialized.
                    extension.Initialize();
                }
                catch (Exception ex)
                {
                    ReportError("Initialize", ex);
                }
            }
        }

        private bool CheckAdditionalScriptingDlls()
        {
            bool additionalDll = false;
            foreach (ICustomExtension extension in extensions)
            {

                try
                {
                    // The decision uses the runtime class name. A list holding only
                    // "ScriptingExtension" gives false. "IcValidation" counts only if its
                    // DllScripting returns true, and any other class name, or any exception such
                    // as a failed cast, gives true.
                    switch (extension.GetType().Name)
                    {
                        case "IcValidation":
                            if (((ICustomExtensionIc)extension).DllScripting())
                            {
                                additionalDll = true;
                            }
                            break;
                        case "ScriptingExtension":
                            break;
                        default:
                            additionalDll = true;
                            break;
                    }
                }
                catch (Exception)
                {
                    additionalDll = true;
                }
            }

            return additionalDll;
        }

        public void SendFieldDeactivated(BusinessDocument doc, IField field, bool belravel)
        {
            if (root == null) return;

            // UserCode1 marks a deactivation dispatch; each dispatch method below uses its own
            // flag.
            root.UserCode1 = true;
            CustomHelper.CurrentDocument = doc;
            foreach (ICustomExtension extension in extensions)
            {
                bool cancel = false;
                try
                {
                    extension.FieldDeactivated(field, belravel, ref cancel);                    
                }
                catch (Exception ex)
                {
                    ReportError("Field Deactivated", ex);
                }
                // An extension that sets cancel stops the remaining extensions from seeing the
                // deactivation.
                if (cancel)
                {
                    root.UserCode1 = false;
                    return;
                }
            }
            root.UserCode1 = false;
        }

        public string SendFieldToShow(BusinessDocument doc, IField field)
        {
            if (root == null) return "";

            string show = "";
            root.UserCode2 = true;
            CustomHelper.CurrentDocument = doc;
            foreach (ICustomExtensionIc extension in extensionsIc)
            {
                bool cancel = false;
                try
                {
                    // Each call overwrites show, so the result comes from the extension that
                    // cancelled or else from the last one. With no Ic extensions it is "".
                    show = extension.FieldToShow(field, ref cancel);                    
                }
                catch (Exception ex)
                {
                    ReportError("Field to show", ex);
                }
                if (cancel)
                {
                    root.UserCode2 = false;
                    return show;
                }
            }
            root.UserCode2 = false;
            return show;
        }

        public bool SendFieldChangedWS(BusinessDocument doc, IField field, string oldValue)
        {
            bool s = true;
            // The result is derived from the field state after the dispatch: any Erroneous state
            // gives false, even one that was already set before.
            SendFieldChanged(doc, field, oldValue);
            if (field.State == DataState.Erroneous)
            {
                s = false;
            }
            return s;
        }
        
        public void SendFieldChanged(BusinessDocument doc, IField field, string oldValue)
        {
            if (root == null) return;

            // One cancel flag is shared across all extensions and never ends the loop, so later
            // extensions see what earlier ones set.
            bool cancel = false;
            root.UserCode3 = true;
            CustomHelper.CurrentDocument = doc;
            foreach (ICustomExtension extension in extensions)
            {
                try
                {
                    extension.FieldChanged(field, ref cancel);
                }
                catch (Exception ex)
                {                    
                    ReportError("Field Changed", ex);
                }
            }
            root.UserCode3 = false;
            // Unlike most dispatches, this one also clears the current document afterwards.
            CustomHelper.CurrentDocument = null;
        }


        #region scripting updates per script
        public bool ScriptingUpdate
        {
            get
            {
                // True if at least one Ic extension reports an update; false when there are none.
                // The setter broadcasts the same value to all of them.
                bool RetVal = false;
                foreach (ICustomExtensionIc extension in extensionsIc)
                {
                    if (extension.ScriptingUpdate)
                        RetVal = true;
                }
                return RetVal;
            }
            set
            {
                foreach (ICustomExtensionIc extension in extensionsIc)
                {
                    extension.ScriptingUpdate = value;
                }
            }
        }
        #endregion

        /// <summary>
        /// Disables the default processing of ActivateNextField in BELRAVEL. If one model 
        /// disables the processing or all models do it, the processing will be disabled.
        /// </summary>
        public bool DisableBELRAVELActivateNextField
        {
            get
            {
                bool disable = false;
                foreach (ICustomExtensionIc extension in extensionsIc)
                {
                    if (extension.DisableBELRAVELActivateNextField)
                        disable = true;
                }
                return disable;
            }
            set
            {
                foreach (ICustomExtensionIc extension in extensionsIc)
                {
                    extension.DisableBELRAVELActivateNextField = value;
                }
            }
        }

        public void SendFieldActivated(BusinessDocument doc, IField field)
        {
            if (root == null) return;

            // Only the Ic extensions are told about activation.
            root.UserCode4 = true;
            CustomHelper.CurrentDocument = doc;
            foreach (ICustomExtensionIc extension in extensionsIc)
            {
                try
                {
                    extension.FieldActivated(field);
                }
                catch (Exception ex)
                {
                    ReportError("Field Changed", ex);
                }
            }
            root.UserCode4 = false;
        }

        public void SendDocumentLoaded(BusinessDocument doc)
        {
            if (root == null) return;

            root.UserCode5 = true;
            CustomHelper.CurrentDocument = doc;

            foreach (ICustomExtension extension in extensions)
            {
                try
                {
                    // Extensions receive the document's model, not the business document.
                    extension.DocumentLoaded(doc.Model);
                }
                catch (Exception ex)
                {
                    ReportError("Document Loaded", ex);
                }
            }
            root.UserCode5 = false;
        }

        public void SendDatapoolClosed()
        {
            if (root == null) return;

            root.UserCode6 = true;
            foreach (ICustomExtensionIc extension in extensionsIc)
            {
                try
                {
                    extension.DatapoolClosed(root.DataPool);
                }
                catch (Exception ex)
                {
                    ReportError("Batch Closed", ex);
                }
            }
            root.UserCode6 = false;

            // The current document is cleared after closing, so extensions afterwards run without
            // one.
            CustomHelper.CurrentDocument = null;
        }

        public void ChangeListBox(bool ChangeOrRevert)
        {
            if (root == null) return;

            // This shares UserCode6 with SendDatapoolClosed, and each extension receives
            // ChangeOrRevert unchanged.
            root.UserCode6 = true;
            foreach (ICustomExtensionIc extension in extensionsIc)
            {
                try
                {
                    extension.ChangeDatapoolList(root.DataPool, ChangeOrRevert);
                }
                catch (Exception ex)
                {
                    ReportError("Batch Closed", ex);
                }
            }
            root.UserCode6 = false;

            CustomHelper.CurrentDocument = null;
        }

        public bool SendDatapoolClosing(DatapoolClosingMode mode)
        {
            if (root == null) return true;
            root.UserCode = true;
            foreach (ICustomExtension extension in extensions)
            {
                try
                {
                    // A single false stops the loop and vetoes the closing; with no root, closing
                    // is always allowed.
                    if (!extension.DatapoolClosing(root.DataPool, mode))
                    {
                        root.UserCode = false;
                        return false;
                    }
                }
                catch (Exception ex)
                {
                    ReportError("Batch Closing", ex);
                }
            }
            root.UserCode = false;
            return true;
        }

        public void OnPreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (root == null) return;

            root.UserCode7 = true;
            foreach (ICustomExtension extension in extensions)
            {
                try
                {                    
                    // Only extensions that also implement ICustomExtensionKey receive key events;
                    // the others are skipped silently.
                    ICustomExtensionKey keyExtension = extension as ICustomExtensionKey;
                    if (keyExtension != null)
                    {
                        keyExtension.OnPreviewKeyDown(sender, e);
                       
                    }
                }
                catch (Exception ex)
                {
                    ReportError("OnPreviewKeyDown", ex);
                }
            }

            root.UserCode7 = false;
        }

       public void OnKeyDown(object sender, KeyEventArgs e)
        {
            if (root == null) return;

            root.UserCode7 = true;
            foreach (ICustomExtension extension in extensions)
            {
                try
                {
                    // Same filter as OnPreviewKeyDown, for the KeyDown stage, under the same
                    // UserCode7 flag.
                    ICustomExtensionKey keyExtension = extension as ICustomExtensionKey;
                    if (keyExtension != null)
                    {
                        keyExtension.OnKeyDown(sender, e);
                    }
                }
                catch (Exception ex)
                {
                    ReportError("OnPreviewKeyDown", ex);
                }
            }

            root.UserCode7 = false;
        }

        /// <summary>
        /// Logs the error, shows a modal message box, and then always throws. Because the throw
        /// happens inside each Send loop's catch, the first failing extension ends the dispatch, and
        /// the root's UserCode flags are cleared first. Callers must catch ScriptingException.
        /// </summary>
        private void ReportError(string command, Exception ex)
        {
            string error = "Error in custom code, command '" + command +
                          "': " + ex.Message;
            trace.WriteError(error);
            MessageBox.Show(error, "Validation", MessageBoxButton.OK, MessageBoxImage.Error);
            if (root != null)
            {
                root.UserCode = root.UserCode1 = root.UserCode2 = root.UserCode3 = false;
                root.UserCode4 = root.UserCode5 = root.UserCode6 = root.UserCode7 = false;
            }
            throw new ScriptingException(error);
        }

        private List<ICustomExtension> GetCustomAllExtensions(IUnityContainer services)
        {
            List<ICustomExtension> list = new List<ICustomExtension>();
            // The config file is looked up in the executing assembly's directory; if it is
            // missing, the list stays empty.
            string path = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), "Lorvidex.DalmeVia.Advanced.Client.Services.config");
            if (File.Exists(path))
            {
                XmlDocument doc = new XmlDocument();
                doc.Load(path);
                XmlNodeList nodeList = doc.SelectNodes("configuration/Services/containers/container/types/type");
                foreach (XmlElement typeElm in nodeList)
                {
                    try
                    {
                        string type = typeElm.GetAttribute("type");
                        // The type attribute chooses which interface to resolve, and the name
                        // attribute selects the named container registration.
                        if (type == "ICustomExtension")
                        {
                            string name = typeElm.GetAttribute("name");
                            ICustomExtension extension = (ICustomExtension)services.Resolve(typeof(ICustomExtension), name);
                            if (extension != null)
                            {
                                list.Add(extension);
                                extension.CustomHelper = CustomHelper;
                            }
                        }
                        else if (type == "ICustomExtensionIc")
                        {
                            string name = typeElm.GetAttribute("name");
                            ICustomExtensionIc extension = (ICustomExtensionIc)services.Resolve(typeof(ICustomExtensionIc), name);
                            if (extension != null)
                            {
                                list.Add(extension);
                                extension.CustomHelper = CustomHelper;
                            }
                        }
                    }
                    catch (Exception)
                    {
                        // nothing to load, next one
                    }
                }
            }
            return list;
        }

    }


    /// <summary>
    /// Carries the formatted error text from ReportError; field code passes its Message on to
    /// RejectInternalNextData.
    /// </summary>
    public class ScriptingException : Exception
    {
        public ScriptingException(string message)
            : base(message)
        {
        }
    }
}
