/*
 * Hosts the image viewer as a COM-exposed WinForms user control. A bordered panel holds an
 * ImageControl, a Controller drives document handling on it, and two Transformer wrappers expose
 * its image and view coordinate mappings. Most public properties forward to the ImageControl or to
 * the controller's adapter, checking ranges on the way. The static constructor sets the registry
 * path and runs activation and configuration setup once, before any instance exists. The context
 * menu gains an About entry while Ctrl and Alt are held, and the COM registration function points
 * class creation at the _BELRAVELControl subclass.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;
using Microsoft.Win32;
using BELRAVEL.Exceptions;
using BELRAVEL.GUI;
using BELRAVEL.GUI.Dialogs;
using BELRAVEL.GUI.MessageBox;
using BELRAVEL.Imaging;
using BELRAVEL.Interop;
using BELRAVEL.Security;
using Lannevia.Version;
using Activator = BELRAVEL.Security.Activator;

namespace BELRAVEL {
    /// <summary>
    /// COM-creatable viewer control. Hosts get this class under CLSID, but its registration writes
    /// the factory CLSID of _BELRAVELControl into InprocServer32, so instances come from the subclass.
    /// </summary>
    [ProgId("BELRAVEL.Components.Control")]
    [ComVisible(true)]
    [Guid(CLSID)]
    [ClassInterface(ClassInterfaceType.None)]
    public class BELRAVELControl : UserControl, ISCEControl, IExtensionSite {

        /// <summary>
        /// ComRegister builds its CLSID key from this same GUID, read back through t.GUID.
        /// </summary>
        public const string CLSID = "92685252-FF92-4cf8-A083-26F562364610";
        /// <summary>
        /// Set once in the static constructor as the product registry base plus a subkey;
        /// ActivationHintTodayShown opens it under HKEY_CURRENT_USER.
        /// </summary>
        public static readonly string RegPath;

        #region Variables
        private Panel panelBorder;
        private Container components;
        /// <summary>
        /// Created in the constructor and never replaced; most adapter-backed properties
        /// dereference it and its Adapter without null checks.
        /// </summary>
        private Controller controller;
        private Transformer imageTransformer;
        private Transformer viewTransformer;
        private Extensions extensions;
        /// <summary>
        /// Added to the current context menu only while it opens with Ctrl+Alt held, and removed
        /// again when it closes.
        /// </summary>
        private readonly ToolStripMenuItem menuItemInfoAbout;
        /// <summary>
        /// Shared separator inserted before the About item unless the menu is empty or already ends
        /// in a separator.
        /// </summary>
        private readonly ToolStripSeparator menuItemSeparator = new ToolStripSeparator();
        /// <summary>
        /// Tracks the strip whose Opening and Closed events are hooked, so the change handler can
        /// detach from it before attaching to a replacement.
        /// </summary>
        private ContextMenuStrip contextMenuStrip;
        #endregion

        /// <summary>
        /// Runs once per AppDomain, before the first instance is created or a static member is
        /// read, so RegPath is set before any instance code uses it.
        /// </summary>
        static BELRAVELControl() {
            RegPath = Product.RegistryBase + "\\BELRAVELControl";
            Activator.Prepare();
            Migration.MoveUserConfiguration(false);
        }

        public BELRAVELControl() {
            // Must come first: it creates ImageControl, which the controller and both transformers
            // below read.
            InitializeComponent();
            menuItemInfoAbout = new ToolStripMenuItem { MergeIndex = 0, Text = ResourceString.Load("BELRAVEL.BELRAVEL", "MenuItem.About") };
            menuItemInfoAbout.Click += menuItemInfoAbout_Click;
            contextMenuStrip = new ContextMenuStrip();
            // Subscribed before the assignment on the next line, so the handler runs for the
            // initial strip and hooks its Opening and Closed events.
            ContextMenuStripChanged += BELRAVELControl_ContextMenuStripChanged;
            ContextMenuStrip = contextMenuStrip;

            controller = new Controller(this, ImageControl);
            controller.DocumentChanged += controller_DocumentChanged;
            imageTransformer = new Transformer(ImageControl.ImageTransformer);
            viewTransformer = new Transformer(ImageControl.ViewTransformer);

            extensions = new Extensions(this);
        }

        /// <summary>
        /// Unhooks the same three handlers as DisposeControl.
        /// </summary>
        ~BELRAVELControl() {
            menuItemInfoAbout.Click -= menuItemInfoAbout_Click;
            ContextMenuStripChanged -= BELRAVELControl_ContextMenuStripChanged;
            controller.DocumentChanged -= controller_DocumentChanged;
        }

        protected override void OnLoad(EventArgs e) {
            base.OnLoad(e);
            extensions.CreateAlwaysExtensions();
        }

        #region ISCEControl-Member
        /// <summary>
        /// Returns a new Version object on each read.
        /// </summary>
        public IVersion Version => new Version();

        public string ExpandEnvironmentVariables(string value) => Environment.ExpandEnvironmentVariables(value);

        #region Properties
        public IController Controller => controller;

        public ImageControl ImageControl { get; private set; }

        public BorderStyle BorderStyle {
            get => panelBorder.BorderStyle;
            set => panelBorder.BorderStyle = value;
        }

        public FitStyle FitStyle {
            get => ImageControl.FitStyle;
            set => ImageControl.FitStyle = value;
        }

        public int Margin {
            get => ImageControl.Margin;
            set {
                // Negative margins are rejected; zero is accepted.
                if (value < 0) {
                    throw new ArgumentOutOfRangeException("Margin");
                }
                ImageControl.Margin = value;
            }
        }

        public bool CenterImage {
            get => ImageControl.Center;
            set => ImageControl.Center = value;
        }

        public bool ScaleToGrey {
            get => ImageControl.ScaleToGrey;
            set => ImageControl.ScaleToGrey = value;
        }

        public TextOrderStyle TextOrder {
            get => controller.Adapter.TextOrder;
            set => controller.Adapter.TextOrder = value;
        }

        public int Angle {
            // Reads 0, and ignores writes, while no image is loaded.
            get => ImageControl.Image == null ? 0 : ImageControl.Image.Angle;
            set { if (ImageControl.Image != null) ImageControl.Image.Angle = value; }
        }

        /// <summary>
        /// Null-conditional access returns null instead of throwing when the controller or its
        /// adapter is missing.
        /// </summary>
        public INavigator Navigator => controller?.Adapter?.Navigator;

        /// <summary>
        /// Exposed as a percentage while the adapter stores 0..255. Setting 50 gives 50*255/100 =
        /// 127.5, which Convert.ToInt32 rounds to even as 128; reading then gives 128*100/255 ≈
        /// 50.2, so values do not round-trip exactly.
        /// </summary>
        public float Opacity {
            get => (controller.Adapter.Opacity * 100f) / 255f;
            set {
                // Both ends, 0 and 100, are allowed; anything outside throws before the adapter is
                // touched.
                if (value < 0 || value > 100) {
                    throw new ValueOutOfRangeException("Opacity", value, "0..100");
                }
                controller.Adapter.Opacity = Convert.ToInt32((value * 255) / 100);
            }
        }

        public Color DataTypeColor {
            get => controller.Adapter.DataTypeColor;
            set => controller.Adapter.DataTypeColor = value;
        }

        public Color SelectedColor {
            get => controller.Adapter.SelectedColor;
            set => controller.Adapter.SelectedColor = value;
        }

        public bool EnableTextSelection {
            get => controller.Adapter.EnableTextSelection;
            set => controller.Adapter.EnableTextSelection = value;
        }

        public Color SelectColor {
            get => controller.Adapter.SelectColor;
            set => controller.Adapter.SelectColor = value;
        }

        public MouseGestures MouseGestures {
            get => controller.Adapter.MouseGestures;
            set => controller.Adapter.MouseGestures = value;
        }

        public bool AutoEditMode {
            get => controller.Adapter.AutoEditMode;
            set => controller.Adapter.AutoEditMode = value;
        }
        #endregion

        #region Methods

        public float GetZoom() => ImageControl.GetZoom();

        public void SetZoom(float zoom) => ImageControl.SetZoom(zoom);

        /// <summary>
        /// All three overloads pass the key and the calling assembly to Activator.OEMActivation;
        /// only this ref form passes true as the last argument.
        /// </summary>
        [ExecutionAccess]
        public void OEMActivation(ref byte[] key) => Activator.OEMActivation(key, Assembly.GetCallingAssembly(), true);

        [ExecutionAccess]
        public void OEMActivation(byte[] key) => Activator.OEMActivation(key, Assembly.GetCallingAssembly(), false);

        [ExecutionAccess]
        public void OEMActivationNonRef(byte[] key) => Activator.OEMActivation(key, Assembly.GetCallingAssembly(), false);

        #endregion

        #region BELRAVEL big version2 members
        public ITransformer ImageTransformer => imageTransformer;

        public ITransformer ViewTransformer => viewTransformer;

        /// <summary>
        /// Wraps the image control's AutoScrollPosition in the COM Point wrapper on read, and
        /// unwraps DrawingPoint on write.
        /// </summary>
        public IPoint ScrollPosition {
            get => new Point(ImageControl.AutoScrollPosition);
            set => ImageControl.AutoScrollPosition = value.DrawingPoint;
        }
        #endregion
        #region BELRAVEL big version3 members
        public object GetExtension(string extensionId) => extensions.GetExtension(extensionId);
        #endregion
        #region BELRAVEL version4 members
        public byte[] ImageData {
            get {
                // Each read builds a new array: the raw image in its saved form, or an empty array
                // when there is no image or no raw image.
                MemoryStream stream = new MemoryStream();
                if (ImageControl.Image != null && ImageControl.Image.RawImage != null) {
                    ImageControl.Image.RawImage.Save(stream);
                }

                return stream.ToArray();
            }
        }
        #endregion
        #endregion

        protected override void OnBackColorChanged(EventArgs e) {
            // Pushed to the inner ImageControl first, because it fills the border panel and its
            // colour is the one that shows.
            ImageControl.BackColor = BackColor;
            base.OnBackColorChanged(e);
        }

        /// <summary>
        /// Disposes through Dispose(true), then unhooks the handlers the constructor attached.
        /// </summary>
        public void DisposeControl() {
            Dispose(true);

            menuItemInfoAbout.Click -= menuItemInfoAbout_Click;
            ContextMenuStripChanged -= BELRAVELControl_ContextMenuStripChanged;
            controller.DocumentChanged -= controller_DocumentChanged;
        }

        protected override void Dispose(bool disposing) {
            if (disposing) {
                // Extensions are disposed before the designer components and the base control.
                extensions.Dispose();
                if (components != null) {
                    components.Dispose();
                }
            }

            base.Dispose(disposing);
        }

        protected override void OnGotFocus(EventArgs e) {
            // Passes focus straight on to the image control and refreshes the adapter's navigator;
            // neither Adapter nor Navigator is null-checked.
            ImageControl.Focus();
            controller.Adapter.Navigator.Refresh();
        }

        [ExecutionAccess]
        private void CheckActivation() {
        }

        /// <summary>
        /// Returns true only when the stored value equals today's date text. Because it writes
        /// today's date on every call, the first call of a day returns false and later calls that
        /// same day return true.
        /// </summary>
        private bool ActivationHintTodayShown() {
            const string LAST_ACT_HINT_SHOW = "LastActivationHintShow";
            RegistryKey regKey = Registry.CurrentUser.OpenSubKey(RegPath, true);
            bool keyFound = false;

            // if reg key not present, create and open it
            if (regKey == null) {
                // CreateSubKey returns a writable key, so the SetValue below works whether or not
                // the key already existed.
                regKey = Registry.CurrentUser.CreateSubKey(RegPath);
            }

            // create standard pattern for dates, independent from the users culture info
            DateTimeFormatInfo dateTimeFormat = new CultureInfo("en-US", false).DateTimeFormat;
            string todayShortPattern = DateTime.Today.ToString(dateTimeFormat.ShortDatePattern, DateTimeFormatInfo.InvariantInfo);

            // test value for today and return result
            string lastActSet = (string)regKey.GetValue(LAST_ACT_HINT_SHOW, null);
            // A missing value leaves keyFound false.
            if (lastActSet != null) {
                keyFound = lastActSet == todayShortPattern;
            }

            // save key for next time check
            regKey.SetValue(LAST_ACT_HINT_SHOW, todayShortPattern);

            return keyFound;
        }

        [ComRegisterFunction]
        private static void ComRegister(Type t) {
            // The key must already exist from the standard COM registration; if it does not,
            // OpenSubKey returns null and the next line throws.
            string keyName = "CLSID\\" + t.GUID.ToString("B");
            using (RegistryKey key = Registry.ClassesRoot.OpenSubKey(keyName, true)) {
                // An empty Control subkey marks the class as an ActiveX control for hosts that
                // look for it.
                key.CreateSubKey("Control").Close();
                using (RegistryKey miscStatusKey = key.CreateSubKey("MiscStatus")) {
                    miscStatusKey.SetValue("", "131457");
                }
                using (RegistryKey typeLibKey = key.CreateSubKey("TypeLib")) {
                    Guid typeLibId = Marshal.GetTypeLibGuidForAssembly(t.Assembly);
                    typeLibKey.SetValue("", typeLibId.ToString("B"));
                }
                using (RegistryKey versionKey = key.CreateSubKey("Version")) {
                    System.Version assemblyVersion = t.Assembly.GetName().Version;
                    string versionText = string.Format("{0}.{1}", assemblyVersion.Major, assemblyVersion.Minor);
                    versionKey.SetValue("", versionText);
                }
                using (RegistryKey inprocServerKey = key.CreateSubKey("InprocServer32")) {
                    string codeBase = Assembly.GetExecutingAssembly().GetName().CodeBase;
                    // Turns the code base URI into a file path. For example, the path dir\BELRAVEL.dll
                    // becomes dir\BELRAVEL.COM.dll, and that file is registered as the in-process
                    // server.
                    codeBase = codeBase.Replace("file:///", "");
                    codeBase = string.Format("{0}{1}{2}{3}{4}", Path.GetDirectoryName(codeBase), Path.DirectorySeparatorChar, Path.GetFileNameWithoutExtension(codeBase), ".COM", Path.GetExtension(codeBase));
                    inprocServerKey.SetValue("", codeBase);
                    // Points class creation at the _BELRAVELControl CLSID.
                    inprocServerKey.SetValue("FactoryInstance", "{CF0B7C7C-D333-4EAB-9979-FC744482358D}");
                }
            }
        }

        [ComUnregisterFunction]
        private static void ComUnregister(Type t) {
            string keyName = "CLSID\\" + t.GUID.ToString("B");
            // Deletes the whole CLSID key, including every subkey ComRegister wrote.
            Registry.ClassesRoot.DeleteSubKeyTree(keyName);
        }

        private void InitializeComponent() {
            ImageControl = new ImageControl();
            panelBorder = new Panel();
            panelBorder.SuspendLayout();
            SuspendLayout();
            // 
            // imageControl
            // 
            ImageControl.BackColor = SystemColors.ControlDark;
            ImageControl.Center = true;
            ImageControl.Dock = DockStyle.Fill;
            ImageControl.FitStyle = FitStyle.FitToWindowStyle;
            ImageControl.Image = null;
            ImageControl.Location = new System.Drawing.Point(0, 0);
            ImageControl.Margin = 10;
            ImageControl.Name = "imageControl";
            ImageControl.ScaleToGrey = true;
            ImageControl.Size = new Size(440, 416);
            ImageControl.TabIndex = 0;
            // 
            // panelBorder
            // 
            panelBorder.Controls.Add(ImageControl);
            panelBorder.Dock = DockStyle.Fill;
            panelBorder.Location = new System.Drawing.Point(0, 0);
            panelBorder.Name = "panelBorder";
            panelBorder.Size = new Size(440, 416);
            panelBorder.TabIndex = 1;
            // 
            // Control
            // 
            BackColor = SystemColors.ControlDark;
            Controls.Add(panelBorder);
            Name = "Control";
            Size = new Size(440, 416);
            panelBorder.ResumeLayout(false);
            ResumeLayout(false);
        }

        private void menuItemInfoAbout_Click(object sender, EventArgs e) {
            if (controller != null && controller.Adapter != null) {
                // When the navigator is the concrete Adapters.Navigator, its floating window is
                // hidden before the modal dialog opens.
                if (controller.Adapter.Navigator is Adapters.Navigator navi) {
                    navi.HideFloating();
                }
            }
            AboutDialog dlg = new AboutDialog();
            // Shown modally, owned by the top-level window.
            dlg.ShowDialog(Win32Window.TopLevelWindow);
        }

        private void controller_DocumentChanged(IController sender, IDocumentChangedEventArgs e) {
            if (sender.Document != null) {
                // The activation check runs each time a non-null document arrives; clearing the
                // document skips it.
                CheckActivation();
            }
        }

        /// <summary>
        /// Moves the Opening and Closed subscriptions from the tracked strip to the new
        /// ContextMenuStrip. If the property becomes null, the old strip is detached but stays in
        /// the field, and a later change removes its handlers again with no effect.
        /// </summary>
        private void BELRAVELControl_ContextMenuStripChanged(object sender, EventArgs e) {
            if (contextMenuStrip != null) {
                contextMenuStrip.Opening -= contextMenuStrip_Opening;
                contextMenuStrip.Closed -= contextMenuStrip_Closed;
            }
            if (ContextMenuStrip != null) {
                contextMenuStrip = ContextMenuStrip;
                contextMenuStrip.Opening += contextMenuStrip_Opening;
                contextMenuStrip.Closed += contextMenuStrip_Closed;
            }
        }

        private void contextMenuStrip_Closed(object sender, ToolStripDropDownClosedEventArgs e) {
            ContextMenuStrip menu = (ContextMenuStrip)sender;
            if (menu != null) {
                // Runs after every close. Remove does nothing when the items were not added on
                // this opening.
                menu.Items.Remove(menuItemSeparator);
                menu.Items.Remove(menuItemInfoAbout);
            }
        }

        private void contextMenuStrip_Opening(object sender, CancelEventArgs e) {
            ContextMenuStrip menu = (ContextMenuStrip)sender;
            // Both Ctrl and Alt must be held as the menu opens for the About item to be appended.
            if (menu != null && Interop.Win32.IsKeyPressed(Interop.Win32.VK_CONTROL) && Interop.Win32.IsKeyPressed(Interop.Win32.VK_ALT)) {
                if (menu.Items.Count > 0 && !(menu.Items[menu.Items.Count - 1] is ToolStripSeparator)) {
                    menu.Items.Add(menuItemSeparator);
                }
                menu.Items.Add(menuItemInfoAbout);
            }
            // Cancels the opening when the menu has no items, so an empty strip never shows.
            e.Cancel = menu.Items.Count == 0;
        }
    }

    /// <summary>
    /// Instantiated through the FactoryInstance CLSID that the base class registers. It adds
    /// process-wide exception reporting and otherwise behaves as BELRAVELControl.
    /// </summary>
    [ComVisible(true)]
    [Guid(CLSID)]
    [ClassInterface(ClassInterfaceType.None)]
    public class _BELRAVELControl : BELRAVELControl, ISCEControl {

        /// <summary>
        /// Must match the FactoryInstance value written by BELRAVELControl.ComRegister.
        /// </summary>
        public const string CLSID = "CF0B7C7C-D333-4EAB-9979-FC744482358D";

        /// <summary>
        /// Handlers are attached once per AppDomain, when the class is first used, not once per
        /// instance.
        /// </summary>
        static _BELRAVELControl() {
            // global error hook
            AppDomain.CurrentDomain.UnhandledException += CurrentDomain_UnhandledException;
            System.Windows.Forms.Application.ThreadException += Application_ThreadException;
        }

        public _BELRAVELControl() {
        }

        /// <summary>
        /// Empty, so registering this type writes no further keys for this CLSID from here.
        /// </summary>
        [ComRegisterFunction]
        private static void ComRegister(Type t) {
        }

        [ComUnregisterFunction]
        private static void ComUnregister(Type t) {
        }

        private static void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e) {
            // ExceptionObject can be an object that is not an Exception; such objects are not
            // shown.
            if (e.ExceptionObject is Exception exception) {
                GUI.MessageBox.MessageBox.ShowException(exception);
            }
        }

        private static void Application_ThreadException(object sender, ThreadExceptionEventArgs e) {
            // Reports exceptions raised on Windows Forms UI threads through the same message box.
            if (e.Exception != null) {
                GUI.MessageBox.MessageBox.ShowException(e.Exception);
            }
        }
    }
}
