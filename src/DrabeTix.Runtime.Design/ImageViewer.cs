/*
 * Shows a page image in an embedded viewer control, draws highlighted zones over it, and can load
 * an XML fulltext document into that viewer. Callers load an image with SetImage or SetImageBytes,
 * then mark zones with SetZone, AddZone or AddZoneChild. Zones are kept in metric units in two
 * lists and are drawn by the viewer's PaintAfterImage handler after conversion to window pixels.
 * SetZone(string) also scrolls so that the first zone sits at the centre of the view. Toolbar
 * clicks route to the zoom, fit and rotate methods, which act directly on the viewer's image
 * control, while SetFulltext reuses the bytes kept from the most recent SetImageBytes.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using System.Xml;
using Infragistics.Win.UltraWinToolbars;
using Infragistics.Win.UltraWinTabControl;
using BELRAVEL;
using BELRAVEL.Imaging;
using BELRAVEL.Data.Xml.Document;
using System.Collections.Generic;

namespace DrabeTix.Runtime.Design {
  public class ImageViewer  : System.Windows.Forms.UserControl{
		private System.ComponentModel.IContainer components;
		private Infragistics.Win.UltraWinToolbars.UltraToolbarsManager imageToolbarsManager;
		private System.Windows.Forms.Panel ImageViewer_Fill_Panel;
		private Infragistics.Win.UltraWinToolbars.UltraToolbarsDockArea _ImageViewer_Toolbars_Dock_Area_Left;
		private Infragistics.Win.UltraWinToolbars.UltraToolbarsDockArea _ImageViewer_Toolbars_Dock_Area_Right;
		private Infragistics.Win.UltraWinToolbars.UltraToolbarsDockArea _ImageViewer_Toolbars_Dock_Area_Top;
		private Infragistics.Win.UltraWinToolbars.UltraToolbarsDockArea _ImageViewer_Toolbars_Dock_Area_Bottom;
		/// <summary>
		/// The embedded viewer. Every image, zoom, rotation, scroll and coordinate operation here
		/// goes through its ImageControl, and SetFulltext uses its Controller.
		/// </summary>
		private BELRAVELControl belravelControl;
		/// <summary>
		/// Set only by SetImageBytes. If only SetImage has been used, it stays null and
		/// CreateBELRAVELDocument receives null.
		/// </summary>
		private byte[] imageBytes = null;
		private IDocument belravelDocument = null;
		private System.Xml.XmlDocument fulltext = null;		
		#region ImageViewer
    static ImageViewer() {
      // Runs once, before the first instance. Any load failure is swallowed so the control can
      // still be created.
      try {
        DrabeTix.ApplicationEnvironment.ImagePlugin.Load(null);
      }
      catch {
      }
    }
    /// <summary>
    /// Main zones in metric units, drawn orange. Both overloads of SetZone, SetImage and
    /// SetImageBytes clear this list, always together with rectangleChild.
    /// </summary>
    private List<System.Drawing.Rectangle> rectangle = new List<System.Drawing.Rectangle>();
    /// <summary>
    /// Child zones in metric units, drawn grey. Only AddZoneChild adds to this list.
    /// </summary>
    private List<System.Drawing.Rectangle> rectangleChild = new List<System.Drawing.Rectangle>();
    /// <summary>
    /// Layout and toolbar wiring come from InitializeComponent. The paint hook added afterwards is
    /// what makes stored zones visible.
    /// </summary>
    public ImageViewer() {

      //
      // Required for Windows.Forms Class Composition Designer support
      //
      InitializeComponent();
      // Subscribed after InitializeComponent, because belravelControl is created there.
      belravelControl.ImageControl.PaintAfterImage += new ImageControlPaintHandler(this.imageControl_PaintAfterImage);
      
      }

      /// <summary>
      /// Expects "X Y Width Height" in metric units, separated by single spaces, e.g. "10 20 300
      /// 40". Any other part count stores an empty rectangle. A non-numeric part makes int.Parse
      /// throw. Replaces all zones and scrolls to the new one.
      /// </summary>
      public void SetZone(string zone) {
        // Child zones are discarded here as well, so AddZoneChild calls must come after SetZone to
        // survive.
        rectangle.Clear();
        rectangleChild.Clear();
        // Runs of spaces yield empty parts. For example, "10  20 300 40" splits into 5 parts and
        // stores an empty rectangle, and "10 20  300" gives 4 parts, so int.Parse throws on the
        // empty one.
        string[] strList = zone.Split(' ');
        if (strList.Length != 4) {
          rectangle.Add(new System.Drawing.Rectangle(0, 0, 0, 0));
        }
        else {        
          rectangle.Add(new System.Drawing.Rectangle(int.Parse(strList[0]), int.Parse(strList[1]), int.Parse(strList[2]), int.Parse(strList[3])));
        }
        // Exactly one rectangle was just added, so index 0 always exists here.
        CenterField(rectangle[0]);
      }
      /// <summary>
      /// Appends without clearing or scrolling. The format is the same as SetZone(string).
      /// </summary>
      public void AddZone(string zone)
      {
        // An empty rectangle stored here stops the paint handler's orange loop at that point, so
        // any zones added after it are not drawn.
        string[] strList = zone.Split(' ');
        if (strList.Length != 4)
        {
          rectangle.Add(new System.Drawing.Rectangle(0, 0, 0, 0));
        }
        else
        {        
          rectangle.Add(new System.Drawing.Rectangle(int.Parse(strList[0]), int.Parse(strList[1]), int.Parse(strList[2]), int.Parse(strList[3])));
        }
      }

      /// <summary>
      /// Child zones are drawn grey beneath the orange zones. The format is the same as
      /// SetZone(string).
      /// </summary>
      public void AddZoneChild(string zone)
      {
        string[] strList = zone.Split(' ');
        if (strList.Length != 4)
        {
          rectangleChild.Add(new System.Drawing.Rectangle(0, 0, 0, 0));
        }
        else
        {
          rectangleChild.Add(new System.Drawing.Rectangle(int.Parse(strList[0]), int.Parse(strList[1]), int.Parse(strList[2]), int.Parse(strList[3])));
        }
      }

      /// <summary>
      /// Clears both lists and stores nothing, so the zone is centred but not highlighted.
      /// </summary>
      public void SetZone(System.Drawing.Rectangle zone)
      {
        rectangle.Clear();
        rectangleChild.Clear();
        CenterField(zone);
      }

      /// <summary>
      /// Converts metric to image pixels and then to window pixels. It finds the scroll offset in
      /// window space and converts that offset back through image pixels into a scroll position.
      /// </summary>
      private void CenterField(System.Drawing.Rectangle zone)
      {
        //the given rectangle is in Metric Space
        //set scroll position to the first given rect
        //transform first to image space
        System.Drawing.Rectangle imgRect = DrawRectTransformer.MetricToImagePixel(zone);
        // A zero-size zone leaves the scroll position untouched. The empty zone stored for a
        // malformed string is one such case.
        if (imgRect.Width == 0 || imgRect.Height == 0)
          return;
        //transform to window space
        imgRect = DrawRectTransformer.ImagePixelToWindowPixel(imgRect);
        // A zone can have size in image pixels and still come out with zero width or height after
        // the window transform. That case also leaves scrolling alone.
        if (imgRect.Width == 0 || imgRect.Height == 0)
          return;
        //get center of control
        int halfHeight = this.belravelControl.ImageControl.ClientRectangle.Height / 2;
        int halfWidht = this.belravelControl.ImageControl.ClientRectangle.Width / 2;
        // These offsets put the zone's centre at the control's centre. For example, with a 400x300
        // client and a window zone at (500,400) sized 100x50, diffX = 500+50-200 = 350 and diffY =
        // 400+25-150 = 275.
        int diffY = imgRect.Top + (imgRect.Height / 2) - halfHeight;
        int diffX = imgRect.Left + (imgRect.Width / 2) - halfWidht;

        // The offset is in window pixels. It is taken back through image pixels before it becomes
        // a scroll position.
        System.Drawing.Point imgPoint = DrawRectTransformer.WindowPixelToImagePixel(new System.Drawing.Point(diffX, diffY));
        this.belravelControl.ImageControl.AutoScrollPosition = DrawRectTransformer.ImagePixelToScrollPosition(imgPoint);
      }

      /// <summary>
      /// CenterField does all of its coordinate conversions through this transformer. It is read
      /// from the image control at each access rather than stored.
      /// </summary>
      private BELRAVEL.Imaging.ITransformer DrawRectTransformer
      {
        get
        {
          return this.belravelControl.ImageControl.ImageTransformer;
        }
      }

      public void SetImage(string file) {
        // Zones from a previous image never carry over to a newly loaded one.
        rectangle.Clear();
        rectangleChild.Clear();
        // A missing file or a null path gives a blank image rather than null (File.Exists returns
        // false for null). Rotation and painting then still find an image.
        if (file == String.Empty || !System.IO.File.Exists(file)) {
          BELRAVEL.Imaging.Image image1 = new BELRAVEL.Imaging.Image();
          belravelControl.ImageControl.Image = image1;
          return;
        }
        BELRAVEL.Imaging.Image image = new BELRAVEL.Imaging.Image(file);
        belravelControl.ImageControl.Image = image;
      }
      public void SetImageBytes(byte[] bytes) {
        // Kept for a later SetFulltext, which hands these bytes to the provider. SetImage does not
        // change them.
        this.imageBytes = bytes;
        rectangle.Clear();
        rectangleChild.Clear();
        // Unlike SetImage, this has no fallback to a blank image, so whatever the Image
        // constructor does with the given bytes applies.
        BELRAVEL.Imaging.Image image = new BELRAVEL.Imaging.Image(bytes);
        belravelControl.ImageControl.Image = image;
      }
      public void ZoomIn() {
        // Each click adds 0.05, e.g. 1.00 becomes 1.05.
        float z = belravelControl.ImageControl.GetZoom();
        // A zoom of 0.00001 or less is passed back to SetZoom unchanged.
        if (z > 0.00001f) {
          z = z + 0.05f;
        }

        belravelControl.ImageControl.SetZoom(z);

      }
      public void ZoomOut() {

        float z = belravelControl.ImageControl.GetZoom();
        // The step applies only if the result stays above 0.00001. Starting from 0.05, for
        // example, 0.05 - 0.05 = 0 fails the test, so the zoom remains 0.05.
        if (z - 0.05f > 0.00001f) {
          z = z - 0.05f;
        }

        belravelControl.ImageControl.SetZoom(z);
      }
      public void Fit() {

        // Only the fit style changes here. The image control sizes the image to the window, rather
        // than this code setting a zoom value.
        belravelControl.ImageControl.FitStyle = BELRAVEL.FitStyle.FitToWindowStyle;
      }
      public void Right() {
        // Rotation changes the image's Angle in place. DocumentToWindow reads that angle when it
        // paints zones.
        BELRAVEL.Imaging.Image img = belravelControl.ImageControl.Image;
        if (img == null) {
          return;
        }
        // Cycles 90, 180, 270, 360, then back to 90.
        if (img.Angle == 360) {
          img.Angle = 90;
        }
        else {
          img.Angle = img.Angle + 90;
        }
      }
      public void Left() {
        // Here the angle goes down to 0, while Right never produces 0. Repeated Left clicks from
        // 90 therefore give 0, 270, 180, 90.
        if (belravelControl.ImageControl.Image == null) {
          return;
        }
        // 0 becomes 270; otherwise the angle drops by 90, so 360 also gives 270.
        if (belravelControl.ImageControl.Image.Angle == 0) {
          belravelControl.ImageControl.Image.Angle = 270;
        }
        else {
          belravelControl.ImageControl.Image.Angle = belravelControl.ImageControl.Image.Angle - 90;
        }
      }
      private void imageToolbarsManager_ToolClick(object sender, Infragistics.Win.UltraWinToolbars.ToolClickEventArgs e) {
        // Matches the tool keys set in InitializeComponent, not the captions such as "Rotate
        // &Left". Other keys are ignored.
        string key = e.Tool.Key;
        switch (key) {
          case "Zoom in":
          ZoomIn();
          break;
          case "Zoom out":
          ZoomOut();
          break;
          case "Fit":
          Fit();
          break;
          case "Right":
          Right();
          break;
          case "Left":
          Left();
          break;
        }
      }

      /// <summary>
      /// Child zones are painted first so the orange main zones lie over them.
      /// </summary>
      private void imageControl_PaintAfterImage(ImageControl Control, System.Drawing.Graphics PaintGraphics, System.Windows.Forms.PaintEventArgs e)
      {
        // Child zones are painted first, and the same early return on an empty rectangle applies
        // here as in the orange loop.
        foreach (System.Drawing.Rectangle rect in rectangleChild)
        {
          // An empty rectangle ends the whole handler, so later child zones and all orange zones
          // are skipped for this paint.
          if (rect.IsEmpty)
            return;
          // Convert.ToInt32 rounds half to even, so 102 / 4 = 25.5 gives alpha 26. The orange fill
          // below gets 255 / 4 = 63.75, which rounds to 64.
          int tr = Convert.ToInt32(102.0 / 4.0);
          System.Drawing.Color clr = System.Drawing.Color.Gray;
          System.Drawing.Color clrt = System.Drawing.Color.FromArgb(tr, clr.R, clr.G, clr.B);
          System.Drawing.Brush semiTransBrush = new System.Drawing.SolidBrush(clrt);

          System.Drawing.Rectangle boxWin = DocumentToWindow(rect);
          // The outline sits one pixel outside the filled box on every side.
          PaintGraphics.DrawRectangle(System.Drawing.Pens.Gray, new System.Drawing.Rectangle(boxWin.X - 1, boxWin.Y - 1, boxWin.Width + 2, boxWin.Height + 2));
          // The fill covers the box itself, inside the outline drawn one pixel out.
          PaintGraphics.FillRectangle(semiTransBrush, DocumentToWindow(rect));
        }
        foreach (System.Drawing.Rectangle rect in rectangle)
        {
          // For example, after SetZone with a malformed string, the first entry is empty, so no
          // orange zone is drawn and any added later are skipped too.
          if (rect.IsEmpty)
            return;
          int t = Convert.ToInt32(255.0 / 4.0);
          System.Drawing.Color clr = System.Drawing.Color.Orange;
          System.Drawing.Color clrt = System.Drawing.Color.FromArgb(t, clr.R, clr.G, clr.B);
          System.Drawing.Brush semiTransBrush = new System.Drawing.SolidBrush(clrt);

          System.Drawing.Rectangle boxWin = DocumentToWindow(rect);
          PaintGraphics.DrawRectangle(System.Drawing.Pens.Orange, new System.Drawing.Rectangle(boxWin.X - 1, boxWin.Y - 1, boxWin.Width + 2, boxWin.Height + 2));
          PaintGraphics.FillRectangle(semiTransBrush, DocumentToWindow(rect));
        }
      }

      /// <summary>
      /// Uses the image's own MetricToPixel and TransformToRotated, not DrawRectTransformer as
      /// CenterField does.
      /// </summary>
      private System.Drawing.Rectangle DocumentToWindow(System.Drawing.Rectangle box) {
        // Without an image, the box is returned unchanged in metric units.
        if (belravelControl.ImageControl.Image == null) {
          return box;
        }
        System.Drawing.Rectangle boxWin = belravelControl.ImageControl.Image.MetricToPixel(box);
        // Applies the current rotation so zones follow Right and Left.
        boxWin = belravelControl.ImageControl.Image.TransformToRotated(boxWin);
        return boxWin;
      }

      public void SetFulltext(System.Xml.XmlDocument xmlDocument) {
        this.fulltext = xmlDocument;
        // This must run before the controller is given belravelDocument. It uses the bytes from the
        // last SetImageBytes, or null.
        CreateBELRAVELDocument(xmlDocument, this.imageBytes);
        belravelControl.Controller.Document = this.belravelDocument;
        // The controller is moved to the first page of the document it was just given.
        belravelControl.Controller.FirstPage();
      }

      private void CreateBELRAVELDocument(XmlDocument xmlDocument, byte[] imageBytes) {
        // A fresh document is created on every call, so the previous one in the field is replaced
        // before the provider runs.
        this.belravelDocument = new BELRAVEL.Data.Xml.Document.Document();
        MemoryStream stream = new MemoryStream();
        // The provider takes bytes, so the XML is serialised to memory first.
        xmlDocument.Save(stream);
        stream.Position = 0;
        BELRAVEL.Data.Provider.Provider prov = new BELRAVEL.Data.Provider.Provider();
        // belravelDocument is passed by ref, so the field holds whatever the provider leaves there.
        prov.PrepareData(stream.ToArray(), ref belravelDocument, imageBytes);
      }

  #endregion ImageViewer

    #region Windows Form Designer generated code
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing ) {
			// The components container owns the toolbar manager created with it, so disposing the
			// container releases it.
			if( disposing ) {
				if(components != null) {
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}


			#region Component Designer generated code
			/// <summary>
			/// Required method for Designer support - do not modify
			/// the contents of this method with the code editor.
			/// </summary>
			private void InitializeComponent()
			{
				this.components = new System.ComponentModel.Container();
				Infragistics.Win.UltraWinToolbars.UltraToolbar ImageToolbar = new Infragistics.Win.UltraWinToolbars.UltraToolbar("ImageToolbar");
				Infragistics.Win.UltraWinToolbars.ButtonTool ButtonTool1 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Zoom in");
				Infragistics.Win.UltraWinToolbars.ButtonTool ButtonTool2 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Zoom out");
				Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool3 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Fit");
				Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool4 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Left");
				Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool5 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Right");
				Infragistics.Win.UltraWinToolbars.ButtonTool ButtonTool22 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Zoom in");
				Infragistics.Win.Appearance appearance1 = new Infragistics.Win.Appearance();
				System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ImageViewer));
				Infragistics.Win.UltraWinToolbars.ButtonTool ButtonTool23 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Zoom out");
				Infragistics.Win.Appearance appearance2 = new Infragistics.Win.Appearance();
				Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool6 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Fit");
				Infragistics.Win.Appearance appearance3 = new Infragistics.Win.Appearance();
				Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool7 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Left");
				Infragistics.Win.Appearance appearance4 = new Infragistics.Win.Appearance();
				Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool8 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Right");
				Infragistics.Win.Appearance appearance5 = new Infragistics.Win.Appearance();
				BELRAVEL.Point point = new BELRAVEL.Point();
				this.imageToolbarsManager = new Infragistics.Win.UltraWinToolbars.UltraToolbarsManager(this.components);
				this.ImageViewer_Fill_Panel = new System.Windows.Forms.Panel();
				this._ImageViewer_Toolbars_Dock_Area_Left = new Infragistics.Win.UltraWinToolbars.UltraToolbarsDockArea();
				this._ImageViewer_Toolbars_Dock_Area_Right = new Infragistics.Win.UltraWinToolbars.UltraToolbarsDockArea();
				this._ImageViewer_Toolbars_Dock_Area_Top = new Infragistics.Win.UltraWinToolbars.UltraToolbarsDockArea();
				this._ImageViewer_Toolbars_Dock_Area_Bottom = new Infragistics.Win.UltraWinToolbars.UltraToolbarsDockArea();
				this.belravelControl = new BELRAVEL.BELRAVELControl();
				((System.ComponentModel.ISupportInitialize)(this.imageToolbarsManager)).BeginInit();
				this.ImageViewer_Fill_Panel.SuspendLayout();
				this.SuspendLayout();
				// 
				// imageToolbarsManager
				// 
				this.imageToolbarsManager.DesignerFlags = 1;
				this.imageToolbarsManager.DockWithinContainer = this;
				this.imageToolbarsManager.LockToolbars = true;
				this.imageToolbarsManager.SettingsKey = "";
				this.imageToolbarsManager.ShowFullMenusDelay = 500;
				this.imageToolbarsManager.ShowQuickCustomizeButton = false;
				this.imageToolbarsManager.Style = Infragistics.Win.UltraWinToolbars.ToolbarStyle.Office2003;
				ImageToolbar.DockedColumn = 0;
				ImageToolbar.DockedRow = 0;
				ImageToolbar.FloatingLocation = new System.Drawing.Point(17, 153);
				ImageToolbar.FloatingSize = new System.Drawing.Size(146, 22);
				ImageToolbar.NonInheritedTools.AddRange(new Infragistics.Win.UltraWinToolbars.ToolBase[] {
                                                                                                         ButtonTool1,
                                                                                                         ButtonTool2,
                                                                                                         buttonTool3,
                                                                                                         buttonTool4,
                                                                                                         buttonTool5});
				ImageToolbar.Settings.AllowCustomize = Infragistics.Win.DefaultableBoolean.False;
				ImageToolbar.Settings.AllowDockBottom = Infragistics.Win.DefaultableBoolean.False;
				ImageToolbar.Settings.AllowDockLeft = Infragistics.Win.DefaultableBoolean.False;
				ImageToolbar.Settings.AllowDockRight = Infragistics.Win.DefaultableBoolean.False;
				ImageToolbar.Settings.AllowDockTop = Infragistics.Win.DefaultableBoolean.True;
				ImageToolbar.Settings.AllowFloating = Infragistics.Win.DefaultableBoolean.False;
				ImageToolbar.Settings.AllowHiding = Infragistics.Win.DefaultableBoolean.False;
				ImageToolbar.Settings.FillEntireRow = Infragistics.Win.DefaultableBoolean.True;
				ImageToolbar.Text = "ImageToolbar";
				this.imageToolbarsManager.Toolbars.AddRange(new Infragistics.Win.UltraWinToolbars.UltraToolbar[] {
                                                                                                                   ImageToolbar});
				appearance1.Image = ((object)(resources.GetObject("appearance1.Image")));
				ButtonTool22.SharedPropsInternal.AppearancesSmall.Appearance = appearance1;
				ButtonTool22.SharedPropsInternal.Caption = "Zoom &in";
				appearance2.Image = ((object)(resources.GetObject("appearance2.Image")));
				ButtonTool23.SharedPropsInternal.AppearancesSmall.Appearance = appearance2;
				ButtonTool23.SharedPropsInternal.Caption = "Zoom &out";
				appearance3.Image = ((object)(resources.GetObject("appearance3.Image")));
				buttonTool6.SharedPropsInternal.AppearancesSmall.Appearance = appearance3;
				buttonTool6.SharedPropsInternal.Caption = "&Fit";
				appearance4.Image = ((object)(resources.GetObject("appearance4.Image")));
				buttonTool7.SharedPropsInternal.AppearancesSmall.Appearance = appearance4;
				buttonTool7.SharedPropsInternal.Caption = "Rotate &Left";
				appearance5.Image = ((object)(resources.GetObject("appearance5.Image")));
				buttonTool8.SharedPropsInternal.AppearancesSmall.Appearance = appearance5;
				buttonTool8.SharedPropsInternal.Caption = "Rotate &Right";
				this.imageToolbarsManager.Tools.AddRange(new Infragistics.Win.UltraWinToolbars.ToolBase[] {
                                                                                                               ButtonTool22,
                                                                                                               ButtonTool23,
                                                                                                               buttonTool6,
                                                                                                               buttonTool7,
                                                                                                               buttonTool8});
				this.imageToolbarsManager.Visible = false;
				this.imageToolbarsManager.ToolClick += new Infragistics.Win.UltraWinToolbars.ToolClickEventHandler(this.imageToolbarsManager_ToolClick);
				// 
				// ImageViewer_Fill_Panel
				// 
				this.ImageViewer_Fill_Panel.Controls.Add(this.belravelControl);
				this.ImageViewer_Fill_Panel.Cursor = System.Windows.Forms.Cursors.Default;
				this.ImageViewer_Fill_Panel.Dock = System.Windows.Forms.DockStyle.Fill;
				this.ImageViewer_Fill_Panel.Location = new System.Drawing.Point(0, 28);
				this.ImageViewer_Fill_Panel.Name = "ImageViewer_Fill_Panel";
				this.ImageViewer_Fill_Panel.Size = new System.Drawing.Size(424, 444);
				this.ImageViewer_Fill_Panel.TabIndex = 0;
				// 
				// _ImageViewer_Toolbars_Dock_Area_Left
				// 
				this._ImageViewer_Toolbars_Dock_Area_Left.AccessibleRole = System.Windows.Forms.AccessibleRole.Grouping;
				this._ImageViewer_Toolbars_Dock_Area_Left.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(158)), ((System.Byte)(190)), ((System.Byte)(245)));
				this._ImageViewer_Toolbars_Dock_Area_Left.DockedPosition = Infragistics.Win.UltraWinToolbars.DockedPosition.Left;
				this._ImageViewer_Toolbars_Dock_Area_Left.ForeColor = System.Drawing.SystemColors.ControlText;
				this._ImageViewer_Toolbars_Dock_Area_Left.Location = new System.Drawing.Point(0, 28);
				this._ImageViewer_Toolbars_Dock_Area_Left.Name = "_ImageViewer_Toolbars_Dock_Area_Left";
				this._ImageViewer_Toolbars_Dock_Area_Left.Size = new System.Drawing.Size(0, 444);
				this._ImageViewer_Toolbars_Dock_Area_Left.ToolbarsManager = this.imageToolbarsManager;
				// 
				// _ImageViewer_Toolbars_Dock_Area_Right
				// 
				this._ImageViewer_Toolbars_Dock_Area_Right.AccessibleRole = System.Windows.Forms.AccessibleRole.Grouping;
				this._ImageViewer_Toolbars_Dock_Area_Right.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(158)), ((System.Byte)(190)), ((System.Byte)(245)));
				this._ImageViewer_Toolbars_Dock_Area_Right.DockedPosition = Infragistics.Win.UltraWinToolbars.DockedPosition.Right;
				this._ImageViewer_Toolbars_Dock_Area_Right.ForeColor = System.Drawing.SystemColors.ControlText;
				this._ImageViewer_Toolbars_Dock_Area_Right.Location = new System.Drawing.Point(424, 28);
				this._ImageViewer_Toolbars_Dock_Area_Right.Name = "_ImageViewer_Toolbars_Dock_Area_Right";
				this._ImageViewer_Toolbars_Dock_Area_Right.Size = new System.Drawing.Size(0, 444);
				this._ImageViewer_Toolbars_Dock_Area_Right.ToolbarsManager = this.imageToolbarsManager;
				// 
				// _ImageViewer_Toolbars_Dock_Area_Top
				// 
				this._ImageViewer_Toolbars_Dock_Area_Top.AccessibleRole = System.Windows.Forms.AccessibleRole.Grouping;
				this._ImageViewer_Toolbars_Dock_Area_Top.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(158)), ((System.Byte)(190)), ((System.Byte)(245)));
				this._ImageViewer_Toolbars_Dock_Area_Top.DockedPosition = Infragistics.Win.UltraWinToolbars.DockedPosition.Top;
				this._ImageViewer_Toolbars_Dock_Area_Top.ForeColor = System.Drawing.SystemColors.ControlText;
				this._ImageViewer_Toolbars_Dock_Area_Top.Location = new System.Drawing.Point(0, 0);
				this._ImageViewer_Toolbars_Dock_Area_Top.Name = "_ImageViewer_Toolbars_Dock_Area_Top";
				this._ImageViewer_Toolbars_Dock_Area_Top.Size = new System.Drawing.Size(424, 28);
				this._ImageViewer_Toolbars_Dock_Area_Top.ToolbarsManager = this.imageToolbarsManager;
				// 
				// _ImageViewer_Toolbars_Dock_Area_Bottom
				// 
				this._ImageViewer_Toolbars_Dock_Area_Bottom.AccessibleRole = System.Windows.Forms.AccessibleRole.Grouping;
				this._ImageViewer_Toolbars_Dock_Area_Bottom.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(158)), ((System.Byte)(190)), ((System.Byte)(245)));
				this._ImageViewer_Toolbars_Dock_Area_Bottom.DockedPosition = Infragistics.Win.UltraWinToolbars.DockedPosition.Bottom;
				this._ImageViewer_Toolbars_Dock_Area_Bottom.ForeColor = System.Drawing.SystemColors.ControlText;
				this._ImageViewer_Toolbars_Dock_Area_Bottom.Location = new System.Drawing.Point(0, 472);
				this._ImageViewer_Toolbars_Dock_Area_Bottom.Name = "_ImageViewer_Toolbars_Dock_Area_Bottom";
				this._ImageViewer_Toolbars_Dock_Area_Bottom.Size = new System.Drawing.Size(424, 0);
				this._ImageViewer_Toolbars_Dock_Area_Bottom.ToolbarsManager = this.imageToolbarsManager;
				// 
				// belravelControl
				// 
				this.belravelControl.Angle = 0;
				this.belravelControl.AutoEditMode = true;
				this.belravelControl.BackColor = System.Drawing.SystemColors.ControlDark;
				this.belravelControl.CenterImage = true;
				this.belravelControl.DataTypeColor = System.Drawing.Color.FromArgb(((System.Byte)(60)), ((System.Byte)(0)), ((System.Byte)(255)), ((System.Byte)(0)));
				this.belravelControl.Dock = System.Windows.Forms.DockStyle.Fill;
				this.belravelControl.EnableTextSelection = true;
				this.belravelControl.FitStyle = BELRAVEL.FitStyle.FitToWindowStyle;
				this.belravelControl.Location = new System.Drawing.Point(0, 0);
				this.belravelControl.MouseGestures = BELRAVEL.MouseGestures.Standard;
				this.belravelControl.Name = "belravelControl1";
				this.belravelControl.Opacity = 23.52941F;
				this.belravelControl.ScaleToGrey = true;
				point.X = 0;
				point.Y = 0;
				this.belravelControl.ScrollPosition = point;
				this.belravelControl.SelectColor = System.Drawing.Color.FromArgb(((System.Byte)(60)), ((System.Byte)(255)), ((System.Byte)(0)), ((System.Byte)(0)));
				this.belravelControl.SelectedColor = System.Drawing.Color.FromArgb(((System.Byte)(60)), ((System.Byte)(49)), ((System.Byte)(106)), ((System.Byte)(197)));
				this.belravelControl.Size = new System.Drawing.Size(424, 444);
				this.belravelControl.TabIndex = 0;
				this.belravelControl.TextOrder = BELRAVEL.TextOrderStyle.WritingOrder;
				// 
				// BelravelImageViewer
				// 
				this.Controls.Add(this.ImageViewer_Fill_Panel);
				this.Controls.Add(this._ImageViewer_Toolbars_Dock_Area_Left);
				this.Controls.Add(this._ImageViewer_Toolbars_Dock_Area_Right);
				this.Controls.Add(this._ImageViewer_Toolbars_Dock_Area_Bottom);
				this.Controls.Add(this._ImageViewer_Toolbars_Dock_Area_Top);
				this.Name = "BelravelImageViewer";
				this.Size = new System.Drawing.Size(424, 472);
				((System.ComponentModel.ISupportInitialize)(this.imageToolbarsManager)).EndInit();
				this.ImageViewer_Fill_Panel.ResumeLayout(false);
				this.ResumeLayout(false);
			}
			#endregion
		#endregion Windows Form Designer generated code
	}
}
