/*
 * Shows classification analysis results as an interactive WinForms control made of three drawn
 * strips: a zoomable, scrollable map of colored rectangles, a totals strip, and a header strip
 * with one column per result class. One MapObject holds the results, rectangle layout, zoom
 * factors, selection and hover state. Redraw methods call SetRectangles to lay out for the current
 * picture box sizes, render bitmaps, and let Paint handlers add the hover outline. While
 * DataModified is set, clicks only offer a refresh through DemandRefresh. A shared Thresholds
 * object supplies the selected class and per-class thresholds for the header strip, and
 * SelectedDocumentsEvent passes chosen documents out.
 */
#region Using directives

using DrabeTix.Diagnostics.Tracing;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Windows.Forms;
using DrabeTix.Act.Engine;
using DrabeTix.Act.Design.Analysis.Rectangle;
using DrabeTix.Act.Core;

#endregion

namespace DrabeTix.Act.Design.Analysis
{	
    public class ClassificationMap : UserControl
    {
        /// <summary>
        /// Source for every drawing and hit test in this control: document results, computed
        /// rectangles, zoom factors, selection and the two hover rectangles all live here.
        /// </summary>
        private MapObject mapObject = new MapObject();
        /// <summary>
        /// Assigned through the Thresholds property. The header strip and the pin menu handlers use
        /// it without a null check, so it must be set before those are used.
        /// </summary>
        private Thresholds thresholds;
        /// <summary>
        /// Starts true. The AdministrationMode setter writes its inverse into
        /// ThresholdsMayBeModified.
        /// </summary>
        private bool administrationMode = true;
        /// <summary>
        /// Gates class selection in the header strip, the pin context menu and the
        /// specific-threshold shading. It is only changed through the ThresholdsMayBeModified
        /// setter.
        /// </summary>
        private bool thresholdsMayBeModified = true;
        /// <summary>
        /// Switches labels and tooltip wording from trained to assigned classes. Report column
        /// names also depend on it.
        /// </summary>
        private bool analyzeCandidates;
        private bool hideOptimize;
        /// <summary>
        /// Result class name that was last under the mouse in the header strip. MouseMove sets it;
        /// MouseDown and the clear-parameters menu item act on it, so they target whichever class
        /// the mouse last passed over.
        /// </summary>
        private string mostRecentTouchedResult;
        /// <summary>
        /// Creation-date limit edited through the filter dialog. It appears in the title only when
        /// since is true.
        /// </summary>
        private DateTime createdSince = DateTime.Now;
        private bool since;
        /// <summary>
        /// Text shown in labelClassFilter. The label is rewritten only when DataModified changes.
        /// </summary>
        private string classFilter = "";
        private bool dataModified;
        /// <summary>
        /// Result name that marks the column of unclassified documents. That column gets a fixed
        /// tooltip and ignores selection clicks.
        /// </summary>
        public const string NotClassified = "not classified";
        /// <summary>
        /// Middle of the visible map as a fraction of the zoomed map size on each axis. Zooming can
        /// keep the same spot in view because of it; it starts at (0.5, 0.5).
        /// </summary>
        private PointF MapCenter = new PointF(0.5F,0.5F);
        /// <summary>
        /// Becomes non-null once a threshold event has asked the stale-data question. Later
        /// threshold events then return silently until DataModified goes false, which resets it to
        /// null.
        /// </summary>
        private string thresholdsRefreshMessage;
        /// <summary>
        /// Mouse position of the last tooltip update. ShowToolTip ignores calls at the same point.
        /// </summary>
        private Point lastLocation;
 
        /// <summary>
        /// Hooks the handlers the designer code does not attach. InitializeComponent must run first
        /// because the handlers attach to the controls it creates. The last step removes the pin
        /// context menu assigned by the designer: setting false always passes the setter's check.
        /// </summary>
        public ClassificationMap()
        {
            InitializeComponent();
            pictureBoxMap.Paint += new PaintEventHandler(pictureBoxMap_Paint);
            pictureBoxMap.MouseMove += new MouseEventHandler(pictureBoxMap_MouseMove);
            pictureBoxMap.MouseLeave += new EventHandler(pictureBoxMap_MouseLeave);
            pictureBoxMap.DoubleClick += new EventHandler(pictureBoxMap_DoubleClick);
            pictureBoxMap.Resize += new EventHandler(pictureBoxMap_Resize);
            pictureBoxTotals.Paint += new PaintEventHandler(pictureBoxTotals_Paint);
            pictureBoxTotals.MouseMove += new MouseEventHandler(pictureBoxTotals_MouseMove);
            pictureBoxTotals.SizeChanged += new EventHandler(pictureBoxTotals_SizeChanged);
            pictureBoxTotals.MouseLeave += new EventHandler(pictureBoxTotals_MouseLeave);
            Resize += new EventHandler(ClassificationMap_Resize);
            pictureBoxTotals.DoubleClick += new EventHandler(pictureBoxTotals_DoubleClick);
            hScrollBarMap.Scroll += new ScrollEventHandler(hScrollBar1_Scroll);
            vScrollBarMap.Scroll +=new ScrollEventHandler(vScrollBar1_Scroll);
            menuItemUnselect.Click += new EventHandler(menuItemUnselect_Click);
            menuItemClearClassParameters.Click += new EventHandler(menuItemClearClassParameters_Click);

            toolBarMap.ButtonClick += new ToolBarButtonClickEventHandler(toolBarMap_ButtonClick);
            btnOpen.Click += new EventHandler(btnOpen_Click);
            Click += new EventHandler(ClassificationMap_Click);

            menuItemSaveReport.Visible = true;

            ThresholdsMayBeModified = false;
        }

       
        /// <summary>
        /// Exposes the map object's LastDocumentResults as the map object holds them.
        /// </summary>
        public IList<DocumentResult> DocumentResults
        {
            get
            {
                return mapObject.LastDocumentResults;
            }
        }

        /// <summary>
        /// Picks a rectangle's fill from its state. With the color toggle pushed (its designer
        /// default), Empty, None, Substitution and Wrong each get their own ARGB color. Unpushed,
        /// they map to White, Gray, LightGray and Black. Any other state is Black in both modes.
        /// The toggle is read at every call, so a redraw is enough to switch palettes.
        /// </summary>
        private Color RectangleColors(Act.Engine.State state, bool odd)
        {
            switch (state)
            {
                case State.Empty:
                    if (toolBarButtonColor.Pushed)
                        return Color.FromArgb(0xff, Color.Green.R, Color.Green.G, Color.Green.B);
                    return Color.White;
                case  State.None:
                    if (toolBarButtonColor.Pushed)
                        return odd ? Color.FromArgb(0xff, 0xec, 0xe0, 0x06) :
		                             Color.FromArgb(0xff, 0xec, 0xe0, 0x06);
                    return Color.Gray;
                case State.Substitution:
                    if (toolBarButtonColor.Pushed)
                        return Color.FromArgb(0xff, 0xdc, 0xf4, 0x06);
                    return Color.LightGray;
                case State.Wrong:
                    if (toolBarButtonColor.Pushed)
                        return odd ? Color.FromArgb(0xff, 0xdf, 0x15, 0x15) : 
		                             Color.FromArgb(0xff, 0xdf, 0x15, 0x15);
                    return Color.Black;
                default:
                    return Color.Black;
            }
        }

        /// <summary>
        /// Hands the same instance to the map object, so this control and mapObject work from one
        /// threshold set.
        /// </summary>
        public Thresholds Thresholds
        {
            set
            {
                thresholds = value;
                mapObject.Thresholds = value;
            }
        }

        /// <summary>
        /// In administration mode threshold editing is switched off here. Outside it, editing is
        /// requested, but the ThresholdsMayBeModified setter still refuses unless the experts
        /// setting exists.
        /// </summary>
        public bool AdministrationMode
        {
            set
            {
                administrationMode = value;
	            ThresholdsMayBeModified = !administrationMode;
            }
        }

        /// <summary>
        /// Acts only on a real change. Turning it on removes the filter and optimize buttons,
        /// narrows the toolbar panel by 54 pixels and moves it right by the same amount so its
        /// right edge stays put. Turning it off again only changes the tooltip text.
        /// </summary>
        public bool AnalyzeCandidates
        {
            get { return analyzeCandidates; }
            set
            {
                if (analyzeCandidates != value)			
                {
                    analyzeCandidates = value;
                    if (analyzeCandidates)
                    {					
                        toolBarMap.Buttons.Remove(toolBarButtonFilter);
                        toolBarMap.Buttons.Remove(toolBarButtonOptimize);
                        panelToolBar.Width -= 54;
                        panelToolBar.Left += 54;
                        labelSmaplesTotal.Text = "Candidates total:";
                    }
                    toolBarButtonPerResultClass.ToolTipText = analyzeCandidates ? "Statistic per assigned class" : "Statistic per trained class";
                }
            }
        }

        /// <summary>
        /// Removes the optimize button and the separator after it, then narrows and shifts the
        /// toolbar panel by 31 pixels. The Contains check skips all of this when AnalyzeCandidates
        /// has already removed the optimize button, so the panel is not shrunk twice. Setting false
        /// does not restore anything.
        /// </summary>
        public bool HideOptimize
        {
            get { return hideOptimize; }
            set {
                if (hideOptimize == value) return;
                hideOptimize = value;
                if (hideOptimize)
                {					
                    if (toolBarMap.Buttons.Contains(toolBarButtonOptimize))
                    {
                        toolBarMap.Buttons.Remove(toolBarButtonOptimize);
                        toolBarMap.Buttons.Remove(toolBarButton2);
                        panelToolBar.Width -= 31;
                        panelToolBar.Left += 31;
                    }
                }
            }
        }

        /// <summary>
        /// A request to enable returns without change unless
        /// Configuration.DiagnoseSetting("ExpertsTabPage") is non-null. Disabling always applies.
        /// The flag also decides whether the header strip carries the pin context menu.
        /// </summary>
        private bool ThresholdsMayBeModified 
        {
            set
            {
                bool expertsPage = Configuration.DiagnoseSetting("ExpertsTabPage") != null;
                if (value && !expertsPage) 
                    return;

                thresholdsMayBeModified = value;
                if (thresholdsMayBeModified)
                    pictureBoxResultSelection.ContextMenu = contextMenuPin;
                else
                    pictureBoxResultSelection.ContextMenu = null;
            }
        }

        /// <summary>
        /// Passed straight to the map object.
        /// </summary>
        internal void SetPoorOcrQualityClassName(string poorOcrQualityClassName)
        {
            mapObject.SetPoorOcrQualityClassName(poorOcrQualityClassName);
        }


        /// <summary>
        /// Fills each rectangle with its state color. A dark gray divider goes along its top and
        /// left edges, except where that edge lies on zero (within 1e-7), so no line lands on the
        /// bitmap's outer edge. Selected rectangles get a diagonal hatch in the hover-outline color
        /// over their fill. Every element must be a RectangleState, or the foreach cast throws.
        /// </summary>
        private void DrawRectangles(Graphics graphics, List<IRectangle> rectangles)
        {
            SolidBrush brush = new SolidBrush(Color.Gray);
            foreach (RectangleState rectangleState in rectangles)
            {
                brush.Color = RectangleColors(rectangleState.State, false);
                graphics.FillRectangle(brush, rectangleState.Rectangle);
                if (rectangleState.Rectangle.Top > 0.0000001)
                    graphics.DrawLine(Pens.DarkGray,
                        rectangleState.Rectangle.Left, rectangleState.Rectangle.Top,
                        rectangleState.Rectangle.Right, rectangleState.Rectangle.Top);
                if (rectangleState.Selected)
                {
                    var selectionBrush = new System.Drawing.Drawing2D.HatchBrush(
                        System.Drawing.Drawing2D.HatchStyle.BackwardDiagonal, Color.FromArgb(255,165,0), brush.Color);
                    graphics.FillRectangle(selectionBrush, rectangleState.Rectangle);
                    selectionBrush.Dispose();
                }
                if (rectangleState.Rectangle.Left > 0.0000001)
                    graphics.DrawLine(Pens.DarkGray,
                        rectangleState.Rectangle.Left, rectangleState.Rectangle.Top,
                        rectangleState.Rectangle.Left, rectangleState.Rectangle.Bottom);
            }
            brush.Dispose();
        }

        #region Dispose
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Designer components are released only when disposing is true, that is, from Dispose
            // rather than a finalizer.
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose( disposing );
        }
        #endregion Dispose

        #region Windows Form Designerzugeordneter Code
        /// <summary>
        /// Erforderliche Designervariable.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private Panel panelControl;
        private MenuItem menuItemUnselect;
        private MenuItem menuItemClearClassParameters;
        private System.Windows.Forms.ContextMenu contextMenuPin;
        private ImageList imageList;
        private ToolTip toolTipMap;
        private Panel panelStatistic;
        private Panel panelMapsResultClassHolder;
        private Panel panelMaps;
        private VerticalLabel verticalLabel;
        private HScrollBar hScrollBarMap;
        private VScrollBar vScrollBarMap;
        /// <summary>
        /// Totals strip. It is not scrolled, so its rectangles are drawn in its own pixel
        /// coordinates.
        /// </summary>
        private PictureBox pictureBoxTotals;
        /// <summary>
        /// Map strip. Its rectangles live in zoomed map coordinates and are shifted by the two
        /// scroll bar values when drawn or hit-tested.
        /// </summary>
        private PictureBox pictureBoxMap;
        private Panel panelResultClassHolder;
        private Label labelResultClass;
        private Label labeMapTitle;
        private TextBox textBoxDocumentsSelected;
        private Label labelSelectedDocs;
        private TextBox textBoxDocumentsTotal;
        private Label labelSmaplesTotal;
        private Button btnOpen;
        private Panel panelToolBarRegion;
        private Label labelTitle;
        private Panel panelToolBar;
        private ToolBar toolBarMap;
        private ToolBarButton toolBarButtonRefresh;
        private ToolBarButton toolBarButtonZoomIn;
        private ToolBarButton toolBarButtonZoomOut;
        private ToolBarButton toolBarButtonFitToSize;
        private ToolBarButton toolBarButtonTrainedClasses;
        private ToolBarButton toolBarButtonSelectSubstitutions;
        private ToolBarButton toolBarButtonSelectUnknowns;
        private ToolBarButton toolBarButtonUnselect;
        /// <summary>
        /// Its Pushed state is read by RectangleColors at draw time to choose between the color and
        /// grayscale palettes.
        /// </summary>
        private ToolBarButton toolBarButtonColor;
        private ContextMenu contextMenuMaps;
        private MenuItem menuItemEditSamples;
        /// <summary>
        /// Header strip with one column per result class. It shares the map's horizontal scroll
        /// offset and width, so its columns line up with the map.
        /// </summary>
        private PictureBox pictureBoxResultSelection;
        private ToolBarButton toolBarButtonZoomInVer;
        private ToolBarButton toolBarButtonZoomOutVer;
        /// <summary>
        /// Designer default is pushed. On click its state is copied into mapObject.PerResultClass.
        /// </summary>
        private ToolBarButton toolBarButtonPerResultClass;
        private ToolBarButton toolBarButtonFilter;
        /// <summary>
        /// Its Checked flag makes SetRectangles lay out bars instead of the percentage map.
        /// </summary>
        private MenuItem menuItemShowBars;
        private MenuItem menuItemAnalyze;
        private MenuItem menuItemSaveReport;
        private ToolBarButton toolBarButtonOptimize;
        private ToolBarButton toolBarButton4;
        private ToolBarButton toolBarButton1;
        private ToolBarButton toolBarButton5;
        private ToolBarButton toolBarButton2;
        private ToolBarButton toolBarButton3;
        private ToolBarButton toolBarButtonClassFilter;
        private Label labelClassFilter;

        /// <summary> 
        /// Erforderliche Methode für die Designerunterstützung.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ClassificationMap));
            this.panelControl = new System.Windows.Forms.Panel();
            this.panelToolBarRegion = new System.Windows.Forms.Panel();
            this.panelToolBar = new System.Windows.Forms.Panel();
            this.toolBarMap = new System.Windows.Forms.ToolBar();
            this.toolBarButtonRefresh = new System.Windows.Forms.ToolBarButton();
            this.toolBarButtonFilter = new System.Windows.Forms.ToolBarButton();
            this.toolBarButton4 = new System.Windows.Forms.ToolBarButton();
            this.toolBarButtonZoomIn = new System.Windows.Forms.ToolBarButton();
            this.toolBarButtonZoomOut = new System.Windows.Forms.ToolBarButton();
            this.toolBarButtonZoomInVer = new System.Windows.Forms.ToolBarButton();
            this.toolBarButtonZoomOutVer = new System.Windows.Forms.ToolBarButton();
            this.toolBarButtonFitToSize = new System.Windows.Forms.ToolBarButton();
            this.toolBarButton1 = new System.Windows.Forms.ToolBarButton();
            this.toolBarButtonTrainedClasses = new System.Windows.Forms.ToolBarButton();
            this.toolBarButtonPerResultClass = new System.Windows.Forms.ToolBarButton();
            this.toolBarButton5 = new System.Windows.Forms.ToolBarButton();
            this.toolBarButtonOptimize = new System.Windows.Forms.ToolBarButton();
            this.toolBarButton2 = new System.Windows.Forms.ToolBarButton();
            this.toolBarButtonSelectSubstitutions = new System.Windows.Forms.ToolBarButton();
            this.toolBarButtonSelectUnknowns = new System.Windows.Forms.ToolBarButton();
            this.toolBarButtonUnselect = new System.Windows.Forms.ToolBarButton();
            this.toolBarButton3 = new System.Windows.Forms.ToolBarButton();
            this.toolBarButtonColor = new System.Windows.Forms.ToolBarButton();
            this.imageList = new System.Windows.Forms.ImageList(this.components);
            this.labelTitle = new System.Windows.Forms.Label();
            this.labelSelectedDocs = new System.Windows.Forms.Label();
            this.textBoxDocumentsTotal = new System.Windows.Forms.TextBox();
            this.labelSmaplesTotal = new System.Windows.Forms.Label();
            this.btnOpen = new System.Windows.Forms.Button();
            this.panelStatistic = new System.Windows.Forms.Panel();
            this.panelMapsResultClassHolder = new System.Windows.Forms.Panel();
            this.panelMaps = new System.Windows.Forms.Panel();
            this.hScrollBarMap = new System.Windows.Forms.HScrollBar();
            this.vScrollBarMap = new System.Windows.Forms.VScrollBar();
            this.pictureBoxTotals = new System.Windows.Forms.PictureBox();
            this.pictureBoxMap = new System.Windows.Forms.PictureBox();
            this.panelResultClassHolder = new System.Windows.Forms.Panel();
            this.pictureBoxResultSelection = new System.Windows.Forms.PictureBox();
            this.contextMenuPin = new System.Windows.Forms.ContextMenu();
            this.menuItemUnselect = new System.Windows.Forms.MenuItem();
            this.menuItemClearClassParameters = new System.Windows.Forms.MenuItem();
            this.labelResultClass = new System.Windows.Forms.Label();
            this.labeMapTitle = new System.Windows.Forms.Label();
            this.textBoxDocumentsSelected = new System.Windows.Forms.TextBox();
            this.toolTipMap = new System.Windows.Forms.ToolTip(this.components);
            this.contextMenuMaps = new System.Windows.Forms.ContextMenu();
            this.menuItemEditSamples = new System.Windows.Forms.MenuItem();
            this.menuItemShowBars = new System.Windows.Forms.MenuItem();
            this.menuItemSaveReport = new System.Windows.Forms.MenuItem();
            this.menuItemAnalyze = new System.Windows.Forms.MenuItem();
            this.toolBarButtonClassFilter = new System.Windows.Forms.ToolBarButton();
            this.verticalLabel = new DrabeTix.Act.Design.Analysis.VerticalLabel();
            this.labelClassFilter = new System.Windows.Forms.Label();
            this.panelControl.SuspendLayout();
            this.panelToolBarRegion.SuspendLayout();
            this.panelToolBar.SuspendLayout();
            this.panelStatistic.SuspendLayout();
            this.panelMapsResultClassHolder.SuspendLayout();
            this.panelMaps.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxTotals)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxMap)).BeginInit();
            this.panelResultClassHolder.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxResultSelection)).BeginInit();
            this.SuspendLayout();
            // 
            // panelControl
            // 
            this.panelControl.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.panelControl.Controls.Add(this.panelToolBarRegion);
            this.panelControl.Controls.Add(this.labelClassFilter);
            this.panelControl.Controls.Add(this.labelSelectedDocs);
            this.panelControl.Controls.Add(this.textBoxDocumentsTotal);
            this.panelControl.Controls.Add(this.labelSmaplesTotal);
            this.panelControl.Controls.Add(this.btnOpen);
            this.panelControl.Controls.Add(this.panelStatistic);
            this.panelControl.Controls.Add(this.textBoxDocumentsSelected);
            resources.ApplyResources(this.panelControl, "panelControl");
            this.panelControl.Name = "panelControl";
            // 
            // panelToolBarRegion
            // 
            this.panelToolBarRegion.Controls.Add(this.panelToolBar);
            this.panelToolBarRegion.Controls.Add(this.labelTitle);
            resources.ApplyResources(this.panelToolBarRegion, "panelToolBarRegion");
            this.panelToolBarRegion.Name = "panelToolBarRegion";
            // 
            // panelToolBar
            // 
            resources.ApplyResources(this.panelToolBar, "panelToolBar");
            this.panelToolBar.Controls.Add(this.toolBarMap);
            this.panelToolBar.Name = "panelToolBar";
            // 
            // toolBarMap
            // 
            resources.ApplyResources(this.toolBarMap, "toolBarMap");
            this.toolBarMap.Buttons.AddRange(new System.Windows.Forms.ToolBarButton[] {
            this.toolBarButtonRefresh,
            this.toolBarButtonFilter,
            this.toolBarButtonClassFilter,
            this.toolBarButton4,
            this.toolBarButtonZoomIn,
            this.toolBarButtonZoomOut,
            this.toolBarButtonZoomInVer,
            this.toolBarButtonZoomOutVer,
            this.toolBarButtonFitToSize,
            this.toolBarButton1,
            this.toolBarButtonTrainedClasses,
            this.toolBarButtonPerResultClass,
            this.toolBarButton5,
            this.toolBarButtonOptimize,
            this.toolBarButton2,
            this.toolBarButtonSelectSubstitutions,
            this.toolBarButtonSelectUnknowns,
            this.toolBarButtonUnselect,
            this.toolBarButton3,
            this.toolBarButtonColor});
            this.toolBarMap.ImageList = this.imageList;
            this.toolBarMap.Name = "toolBarMap";
            // 
            // toolBarButtonRefresh
            // 
            resources.ApplyResources(this.toolBarButtonRefresh, "toolBarButtonRefresh");
            this.toolBarButtonRefresh.Name = "toolBarButtonRefresh";
            // 
            // toolBarButtonFilter
            // 
            resources.ApplyResources(this.toolBarButtonFilter, "toolBarButtonFilter");
            this.toolBarButtonFilter.Name = "toolBarButtonFilter";
            // 
            // toolBarButton4
            // 
            this.toolBarButton4.Name = "toolBarButton4";
            this.toolBarButton4.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
            // 
            // toolBarButtonZoomIn
            // 
            resources.ApplyResources(this.toolBarButtonZoomIn, "toolBarButtonZoomIn");
            this.toolBarButtonZoomIn.Name = "toolBarButtonZoomIn";
            // 
            // toolBarButtonZoomOut
            // 
            resources.ApplyResources(this.toolBarButtonZoomOut, "toolBarButtonZoomOut");
            this.toolBarButtonZoomOut.Name = "toolBarButtonZoomOut";
            // 
            // toolBarButtonZoomInVer
            // 
            resources.ApplyResources(this.toolBarButtonZoomInVer, "toolBarButtonZoomInVer");
            this.toolBarButtonZoomInVer.Name = "toolBarButtonZoomInVer";
            // 
            // toolBarButtonZoomOutVer
            // 
            resources.ApplyResources(this.toolBarButtonZoomOutVer, "toolBarButtonZoomOutVer");
            this.toolBarButtonZoomOutVer.Name = "toolBarButtonZoomOutVer";
            // 
            // toolBarButtonFitToSize
            // 
            resources.ApplyResources(this.toolBarButtonFitToSize, "toolBarButtonFitToSize");
            this.toolBarButtonFitToSize.Name = "toolBarButtonFitToSize";
            // 
            // toolBarButton1
            // 
            this.toolBarButton1.Name = "toolBarButton1";
            this.toolBarButton1.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
            // 
            // toolBarButtonTrainedClasses
            // 
            resources.ApplyResources(this.toolBarButtonTrainedClasses, "toolBarButtonTrainedClasses");
            this.toolBarButtonTrainedClasses.Name = "toolBarButtonTrainedClasses";
            this.toolBarButtonTrainedClasses.Style = System.Windows.Forms.ToolBarButtonStyle.ToggleButton;
            // 
            // toolBarButtonPerResultClass
            // 
            resources.ApplyResources(this.toolBarButtonPerResultClass, "toolBarButtonPerResultClass");
            this.toolBarButtonPerResultClass.Name = "toolBarButtonPerResultClass";
            this.toolBarButtonPerResultClass.Pushed = true;
            this.toolBarButtonPerResultClass.Style = System.Windows.Forms.ToolBarButtonStyle.ToggleButton;
            // 
            // toolBarButton5
            // 
            this.toolBarButton5.Name = "toolBarButton5";
            this.toolBarButton5.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
            // 
            // toolBarButtonOptimize
            // 
            resources.ApplyResources(this.toolBarButtonOptimize, "toolBarButtonOptimize");
            this.toolBarButtonOptimize.Name = "toolBarButtonOptimize";
            // 
            // toolBarButton2
            // 
            this.toolBarButton2.Name = "toolBarButton2";
            this.toolBarButton2.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
            // 
            // toolBarButtonSelectSubstitutions
            // 
            resources.ApplyResources(this.toolBarButtonSelectSubstitutions, "toolBarButtonSelectSubstitutions");
            this.toolBarButtonSelectSubstitutions.Name = "toolBarButtonSelectSubstitutions";
            // 
            // toolBarButtonSelectUnknowns
            // 
            resources.ApplyResources(this.toolBarButtonSelectUnknowns, "toolBarButtonSelectUnknowns");
            this.toolBarButtonSelectUnknowns.Name = "toolBarButtonSelectUnknowns";
            // 
            // toolBarButtonUnselect
            // 
            resources.ApplyResources(this.toolBarButtonUnselect, "toolBarButtonUnselect");
            this.toolBarButtonUnselect.Name = "toolBarButtonUnselect";
            // 
            // toolBarButton3
            // 
            this.toolBarButton3.Name = "toolBarButton3";
            this.toolBarButton3.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
            // 
            // toolBarButtonColor
            // 
            resources.ApplyResources(this.toolBarButtonColor, "toolBarButtonColor");
            this.toolBarButtonColor.Name = "toolBarButtonColor";
            this.toolBarButtonColor.Pushed = true;
            this.toolBarButtonColor.Style = System.Windows.Forms.ToolBarButtonStyle.ToggleButton;
            // 
            // imageList
            // 
            this.imageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList.ImageStream")));
            this.imageList.TransparentColor = System.Drawing.Color.Olive;
            this.imageList.Images.SetKeyName(0, "");
            this.imageList.Images.SetKeyName(1, "");
            this.imageList.Images.SetKeyName(2, "");
            this.imageList.Images.SetKeyName(3, "");
            this.imageList.Images.SetKeyName(4, "");
            this.imageList.Images.SetKeyName(5, "");
            this.imageList.Images.SetKeyName(6, "");
            this.imageList.Images.SetKeyName(7, "");
            this.imageList.Images.SetKeyName(8, "");
            this.imageList.Images.SetKeyName(9, "");
            this.imageList.Images.SetKeyName(10, "");
            this.imageList.Images.SetKeyName(11, "");
            this.imageList.Images.SetKeyName(12, "");
            this.imageList.Images.SetKeyName(13, "");
            this.imageList.Images.SetKeyName(14, "");
            this.imageList.Images.SetKeyName(15, "");
            this.imageList.Images.SetKeyName(16, "");
            this.imageList.Images.SetKeyName(17, "");
            this.imageList.Images.SetKeyName(18, "");
            this.imageList.Images.SetKeyName(19, "");
            this.imageList.Images.SetKeyName(20, "");
            this.imageList.Images.SetKeyName(21, "zoom_in_hor.bmp");
            this.imageList.Images.SetKeyName(22, "zoom_out_hor.bmp");
            this.imageList.Images.SetKeyName(23, "zoom_in_ver.bmp");
            this.imageList.Images.SetKeyName(24, "zoom_out_ver.bmp");
            this.imageList.Images.SetKeyName(25, "");
            this.imageList.Images.SetKeyName(26, "");
            this.imageList.Images.SetKeyName(27, "");
            this.imageList.Images.SetKeyName(28, "funnel_edit.png");
            this.imageList.Images.SetKeyName(29, "magic-wand2.png");
            this.imageList.Images.SetKeyName(30, "funnel_up.png");
            // 
            // labelTitle
            // 
            this.labelTitle.BackColor = System.Drawing.SystemColors.ControlDark;
            resources.ApplyResources(this.labelTitle, "labelTitle");
            this.labelTitle.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.labelTitle.ForeColor = System.Drawing.SystemColors.Window;
            this.labelTitle.Name = "labelTitle";
            // 
            // labelSelectedDocs
            // 
            resources.ApplyResources(this.labelSelectedDocs, "labelSelectedDocs");
            this.labelSelectedDocs.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.labelSelectedDocs.Name = "labelSelectedDocs";
            // 
            // textBoxDocumentsTotal
            // 
            resources.ApplyResources(this.textBoxDocumentsTotal, "textBoxDocumentsTotal");
            this.textBoxDocumentsTotal.Name = "textBoxDocumentsTotal";
            this.textBoxDocumentsTotal.ReadOnly = true;
            // 
            // labelSmaplesTotal
            // 
            resources.ApplyResources(this.labelSmaplesTotal, "labelSmaplesTotal");
            this.labelSmaplesTotal.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.labelSmaplesTotal.Name = "labelSmaplesTotal";
            // 
            // btnOpen
            // 
            resources.ApplyResources(this.btnOpen, "btnOpen");
            this.btnOpen.Name = "btnOpen";
            // 
            // panelStatistic
            // 
            resources.ApplyResources(this.panelStatistic, "panelStatistic");
            this.panelStatistic.BackColor = System.Drawing.Color.White;
            this.panelStatistic.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panelStatistic.Controls.Add(this.panelMapsResultClassHolder);
            this.panelStatistic.Controls.Add(this.labelResultClass);
            this.panelStatistic.Controls.Add(this.labeMapTitle);
            this.panelStatistic.Name = "panelStatistic";
            // 
            // panelMapsResultClassHolder
            // 
            resources.ApplyResources(this.panelMapsResultClassHolder, "panelMapsResultClassHolder");
            this.panelMapsResultClassHolder.Controls.Add(this.panelMaps);
            this.panelMapsResultClassHolder.Controls.Add(this.panelResultClassHolder);
            this.panelMapsResultClassHolder.Name = "panelMapsResultClassHolder";
            // 
            // panelMaps
            // 
            this.panelMaps.Controls.Add(this.verticalLabel);
            this.panelMaps.Controls.Add(this.hScrollBarMap);
            this.panelMaps.Controls.Add(this.vScrollBarMap);
            this.panelMaps.Controls.Add(this.pictureBoxTotals);
            this.panelMaps.Controls.Add(this.pictureBoxMap);
            resources.ApplyResources(this.panelMaps, "panelMaps");
            this.panelMaps.Name = "panelMaps";
            this.panelMaps.SizeChanged += new System.EventHandler(this.panelMaps_SizeChanged);
            // 
            // hScrollBarMap
            // 
            resources.ApplyResources(this.hScrollBarMap, "hScrollBarMap");
            this.hScrollBarMap.Name = "hScrollBarMap";
            // 
            // vScrollBarMap
            // 
            resources.ApplyResources(this.vScrollBarMap, "vScrollBarMap");
            this.vScrollBarMap.Name = "vScrollBarMap";
            // 
            // pictureBoxTotals
            // 
            resources.ApplyResources(this.pictureBoxTotals, "pictureBoxTotals");
            this.pictureBoxTotals.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.pictureBoxTotals.Name = "pictureBoxTotals";
            this.pictureBoxTotals.TabStop = false;
            this.pictureBoxTotals.MouseDown += new System.Windows.Forms.MouseEventHandler(this.pictureBoxTotals_MouseDown);
            this.pictureBoxTotals.MouseUp += new System.Windows.Forms.MouseEventHandler(this.pictureBoxTotals_MouseUp);
            // 
            // pictureBoxMap
            // 
            this.pictureBoxMap.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            resources.ApplyResources(this.pictureBoxMap, "pictureBoxMap");
            this.pictureBoxMap.Name = "pictureBoxMap";
            this.pictureBoxMap.TabStop = false;
            this.pictureBoxMap.MouseDown += new System.Windows.Forms.MouseEventHandler(this.pictureBoxMap_MouseDown);
            this.pictureBoxMap.MouseUp += new System.Windows.Forms.MouseEventHandler(this.pictureBoxMap_MouseUp);
            // 
            // panelResultClassHolder
            // 
            this.panelResultClassHolder.Controls.Add(this.pictureBoxResultSelection);
            resources.ApplyResources(this.panelResultClassHolder, "panelResultClassHolder");
            this.panelResultClassHolder.Name = "panelResultClassHolder";
            // 
            // pictureBoxResultSelection
            // 
            resources.ApplyResources(this.pictureBoxResultSelection, "pictureBoxResultSelection");
            this.pictureBoxResultSelection.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.pictureBoxResultSelection.ContextMenu = this.contextMenuPin;
            this.pictureBoxResultSelection.Name = "pictureBoxResultSelection";
            this.pictureBoxResultSelection.TabStop = false;
            this.pictureBoxResultSelection.MouseDown += new System.Windows.Forms.MouseEventHandler(this.pictureBoxResultSelection_MouseDown);
            this.pictureBoxResultSelection.MouseMove += new System.Windows.Forms.MouseEventHandler(this.pictureBoxResultSelection_MouseMove);
            // 
            // contextMenuPin
            // 
            this.contextMenuPin.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.menuItemUnselect,
            this.menuItemClearClassParameters});
            // 
            // menuItemUnselect
            // 
            resources.ApplyResources(this.menuItemUnselect, "menuItemUnselect");
            this.menuItemUnselect.Index = 0;
            // 
            // menuItemClearClassParameters
            // 
            resources.ApplyResources(this.menuItemClearClassParameters, "menuItemClearClassParameters");
            this.menuItemClearClassParameters.Index = 1;
            // 
            // labelResultClass
            // 
            resources.ApplyResources(this.labelResultClass, "labelResultClass");
            this.labelResultClass.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.labelResultClass.Name = "labelResultClass";
            // 
            // labeMapTitle
            // 
            resources.ApplyResources(this.labeMapTitle, "labeMapTitle");
            this.labeMapTitle.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.labeMapTitle.Name = "labeMapTitle";
            // 
            // textBoxDocumentsSelected
            // 
            resources.ApplyResources(this.textBoxDocumentsSelected, "textBoxDocumentsSelected");
            this.textBoxDocumentsSelected.Name = "textBoxDocumentsSelected";
            this.textBoxDocumentsSelected.ReadOnly = true;
            // 
            // toolTipMap
            // 
            this.toolTipMap.AutoPopDelay = 500000000;
            this.toolTipMap.InitialDelay = 500;
            this.toolTipMap.ReshowDelay = 100;
            // 
            // contextMenuMaps
            // 
            this.contextMenuMaps.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.menuItemEditSamples,
            this.menuItemShowBars,
            this.menuItemSaveReport,
            this.menuItemAnalyze});
            // 
            // menuItemEditSamples
            // 
            this.menuItemEditSamples.Index = 0;
            resources.ApplyResources(this.menuItemEditSamples, "menuItemEditSamples");
            this.menuItemEditSamples.Click += new System.EventHandler(this.menuItemEditSamples_Click);
            // 
            // menuItemShowBars
            // 
            this.menuItemShowBars.Index = 1;
            resources.ApplyResources(this.menuItemShowBars, "menuItemShowBars");
            this.menuItemShowBars.Click += new System.EventHandler(this.menuItemShowBars_Click);
            // 
            // menuItemSaveReport
            // 
            this.menuItemSaveReport.Index = 2;
            resources.ApplyResources(this.menuItemSaveReport, "menuItemSaveReport");
            this.menuItemSaveReport.Click += new System.EventHandler(this.menuItemSaveReport_Click);
            // 
            // menuItemAnalyze
            // 
            this.menuItemAnalyze.Index = 3;
            resources.ApplyResources(this.menuItemAnalyze, "menuItemAnalyze");
            // 
            // toolBarButtonClassFilter
            // 
            resources.ApplyResources(this.toolBarButtonClassFilter, "toolBarButtonClassFilter");
            this.toolBarButtonClassFilter.Name = "toolBarButtonClassFilter";
            // 
            // verticalLabel
            // 
            resources.ApplyResources(this.verticalLabel, "verticalLabel");
            this.verticalLabel.Name = "verticalLabel";
            this.verticalLabel.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // labelClassFilter
            // 
            resources.ApplyResources(this.labelClassFilter, "labelClassFilter");
            this.labelClassFilter.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.labelClassFilter.Name = "labelClassFilter";
            // 
            // ClassificationMap
            // 
            this.BackColor = System.Drawing.SystemColors.Control;
            this.Controls.Add(this.panelControl);
            this.Name = "ClassificationMap";
            resources.ApplyResources(this, "$this");
            this.HelpRequested += new System.Windows.Forms.HelpEventHandler(this.ClassificationMap_HelpRequested);
            this.panelControl.ResumeLayout(false);
            this.panelControl.PerformLayout();
            this.panelToolBarRegion.ResumeLayout(false);
            this.panelToolBar.ResumeLayout(false);
            this.panelToolBar.PerformLayout();
            this.panelStatistic.ResumeLayout(false);
            this.panelMapsResultClassHolder.ResumeLayout(false);
            this.panelMaps.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxTotals)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxMap)).EndInit();
            this.panelResultClassHolder.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxResultSelection)).EndInit();
            this.ResumeLayout(false);

        }
        #endregion

        #region Map
        /// <summary>
        /// pictureBoxMap
        /// </summary>
        private void pictureBoxMap_SetImage()
        {
            // Redraws the header strip first, since it depends on the same scroll offset.
            pictureBoxResult_SetImage();

            // Center of the visible area divided by the zoomed size. With width 400, zoom 2 and
            // scroll value 200: X = (200 + 200) / 800 = 0.5.
            MapCenter.X = (hScrollBarMap.Value + pictureBoxMap.Width / 2) / (pictureBoxMap.Width * mapObject.ZoomFactor);
            MapCenter.Y = (vScrollBarMap.Value + pictureBoxMap.Height / 2) / (pictureBoxMap.Height * mapObject.ZoomFactorVertical);

            SetRectangles();
            // Requests only rectangles inside the visible window, given in zoomed map coordinates.
            // The translation below moves that window's top-left corner to pixel (0,0).
            var rectanglesToDraw = mapObject.MapRectangleStatesToDraw(RectangleF.FromLTRB(hScrollBarMap.Value, vScrollBarMap.Value,
                hScrollBarMap.Value + pictureBoxMap.Width,
                vScrollBarMap.Value + pictureBoxMap.Height));
            // With nothing to draw, the previous image stays in place.
            if (rectanglesToDraw == null)
                return;
            // A Bitmap cannot be created with a zero dimension, which happens while the control is
            // collapsed.
            if (pictureBoxMap.Width == 0 || pictureBoxMap.Height == 0)
                return;
            Bitmap bitmap = new Bitmap(pictureBoxMap.Width, pictureBoxMap.Height);
            Graphics graphic = Graphics.FromImage(bitmap);
            graphic.Clear(Color.DarkGray);
            graphic.ResetTransform();
            graphic.TranslateTransform(-hScrollBarMap.Value, -vScrollBarMap.Value, System.Drawing.Drawing2D.MatrixOrder.Append);
            DrawRectangles(graphic, rectanglesToDraw);
            graphic.Dispose();
            pictureBoxMap.Image = bitmap;
            pictureBoxMap.Refresh();
        }


        /// <summary>
        /// Paints the hover outline over the map bitmap. The corners of the cursor rectangle are in
        /// zoomed map coordinates, so they go through the scroll translation into picture box
        /// pixels. The transform is then reset so the 2-pixel pen draws untranslated. Width and
        /// height are reduced by one pixel to pull in the right and bottom edges.
        /// </summary>
        private void pictureBoxMap_Paint(object sender, PaintEventArgs e)
        {
            IRectangle cursorMapRectangle = mapObject.CursorMapRectangle;
            if (cursorMapRectangle == null)
                return;
            Pen pen = new Pen(Color.FromArgb(255, 165, 0), 2);
            PointF[] points = new PointF[]{
                new PointF(cursorMapRectangle.Rectangle.Left, cursorMapRectangle.Rectangle.Top),
                new PointF(cursorMapRectangle.Rectangle.Right, cursorMapRectangle.Rectangle.Bottom)
            };

            e.Graphics.ResetTransform();
            e.Graphics.TranslateTransform(-hScrollBarMap.Value, -vScrollBarMap.Value, System.Drawing.Drawing2D.MatrixOrder.Append);
            e.Graphics.TransformPoints(System.Drawing.Drawing2D.CoordinateSpace.Page, System.Drawing.Drawing2D.CoordinateSpace.World, points);

            e.Graphics.ResetTransform();

            e.Graphics.DrawRectangle(pen, points[0].X, points[0].Y, points[1].X - points[0].X - 1, points[1].Y - points[0].Y - 1);

            pen.Dispose();
        }

        /// <summary>
        /// Entry point for new results. It hands them to the map object and clears DataModified,
        /// which re-enables the stale-disabled controls if it was set. It then refreshes the title
        /// and redraws everything.
        /// </summary>
        public void ShowResults(IList<DocumentResult> documentResults)
        {
            mapObject.ShowResults(documentResults);
            DataModified = false;
            UpdateTitle();
            ShowResults();
        }

        /// <summary>
        /// With no documents, clears both images, shows zero counts and turns the tooltip off; the
        /// header strip is still redrawn for the empty state. Otherwise it recounts and drops both
        /// hover rectangles, so no outline from the previous layout is painted. It then updates the
        /// selection count and redraws both strips.
        /// </summary>
        private void ShowResults()
        {
            if (mapObject.DocumentCount == 0)
            {
                pictureBoxMap.Image = null;
                pictureBoxTotals.Image = null;
                pictureBoxResult_SetImage();
                textBoxDocumentsSelected.Text = textBoxDocumentsTotal.Text = "0";
                toolTipMap.Active = false;
                return;
            }
            textBoxDocumentsTotal.Text = mapObject.DocumentCount.ToString(CultureInfo.InvariantCulture);
            mapObject.CountDocuments();
            mapObject.CursorMapRectangleReset();
            mapObject.CursorTotalsRectangleReset();
            UpdateSelectionCount();
            Refresh();
            pictureBoxMap_SetImage();
            pictureBoxTotals_SetImage();  
        }
        
        /// <summary>
        /// Recomputes layout from the current picture box sizes: totals always, then either the
        /// percentage map or the bar chart depending on menuItemShowBars. Rectangles asked for
        /// after a resize are only correct once this has run.
        /// </summary>
        private void SetRectangles()
        {
            mapObject.ComputeTotalsRectangles(new RectangleF(0, 0, pictureBoxTotals.Width, pictureBoxTotals.Height));
            if (!menuItemShowBars.Checked)
                mapObject.ComputeMapRectangles(new RectangleF(0, 0, pictureBoxMap.Width, pictureBoxMap.Height));
            else
                mapObject.ComputeBarRectangles(new RectangleF(0, 0, pictureBoxMap.Width, pictureBoxMap.Height));
        }

        /// <summary>
        /// Adds the scroll offsets to the mouse position to get zoomed map coordinates. The map
        /// object then makes the rectangle there the cursor rectangle. In candidate mode "Trained
        /// as:" in the tooltip becomes "Assigned to:". The Refresh makes Paint draw the new
        /// outline. MouseDown also calls this, so a click first moves the cursor onto the clicked
        /// cell.
        /// </summary>
        private void pictureBoxMap_MouseMove(object sender, MouseEventArgs e)
        {
            IRectangle rect = mapObject.SetCursorMapRectangle(new PointF(e.X + hScrollBarMap.Value, e.Y + vScrollBarMap.Value));
            if (rect == null)
            {
                    toolTipMap.Active = false;
            }
            else
            {
                String toolTipCaption = rect.ToolTipText;
                if (analyzeCandidates)
                    toolTipCaption = toolTipCaption.Replace("Trained as:", "Assigned to:");
                ShowToolTip(pictureBoxMap, toolTipCaption, e.Location);
            }
            pictureBoxMap.Refresh();
        }
		#endregion Map

        #region Totals
        /// <summary>
        /// SetRectangles runs before the size check, so the layout is updated even when nothing can
        /// be drawn. No translation is applied because the totals strip does not scroll. When no
        /// rectangles come back, the old image stays but is still refreshed.
        /// </summary>
        private void pictureBoxTotals_SetImage()
        {
            SetRectangles();
            if (pictureBoxTotals.Width == 0 || pictureBoxTotals.Height == 0)
                return;
            var rectanglesToDraw = mapObject.TotalsRectangleStatesToDraw(
                RectangleF.FromLTRB(0, 0,
                pictureBoxTotals.Width,
                pictureBoxTotals.Height));
            if (rectanglesToDraw != null)
            {
                Bitmap bitmap = new Bitmap(pictureBoxTotals.Width, pictureBoxTotals.Height);
                Graphics graphic = Graphics.FromImage(bitmap);
                DrawRectangles(graphic, rectanglesToDraw);
                pictureBoxTotals.Image = bitmap;
                graphic.Dispose();
            }
            pictureBoxTotals.Refresh();
        }

        /// <summary>
        /// The totals outline is drawn in place with width and height reduced by 2 pixels, since
        /// this strip has no scroll offset to undo.
        /// </summary>
        private void pictureBoxTotals_Paint(object sender, PaintEventArgs e)
        {
            IRectangle cursorRectangle = mapObject.CursorTotalsRectangle;
            if (cursorRectangle == null)
                return;
            Pen pen = new Pen(Color.FromArgb(255,165,0),2F);
            e.Graphics.DrawRectangle(pen, cursorRectangle.Rectangle.Left, cursorRectangle.Rectangle.Top,
                cursorRectangle.Rectangle.Width - 2, cursorRectangle.Rectangle.Height - 2);
            pen.Dispose();
        }

        /// <summary>
        /// Unlike the map handler, a miss returns at once: the tooltip is not deactivated and no
        /// repaint happens.
        /// </summary>
        private void pictureBoxTotals_MouseMove(object sender, MouseEventArgs e)
        {
            IRectangle rect = mapObject.SetCursorTotalsRectangle(new PointF(e.X, e.Y));
            if (rect == null)
                return;
            String toolTipCaption = rect.ToolTipText;
            if (analyzeCandidates)
                toolTipCaption = toolTipCaption.Replace("Trained as:", "Assigned to:");
            ShowToolTip(pictureBoxTotals, toolTipCaption, e.Location);
            pictureBoxTotals.Refresh();

        }
        /// <summary>
        /// Clearing the cursor and repainting removes the outline once the mouse is gone.
        /// </summary>
        private void pictureBoxTotals_MouseLeave(object sender, EventArgs e)
        {
            mapObject.CursorTotalsRectangleReset();
            pictureBoxTotals.Refresh();
        }
		#endregion Totals

        /// <summary>
        /// Open, unselect and edit-samples are enabled only while at least one document is
        /// selected.
        /// </summary>
        private void UpdateSelectionCount()
        {
            textBoxDocumentsSelected.Text = mapObject.SelectionCount.ToString(CultureInfo.InvariantCulture);
            if (mapObject.SelectionCount > 0)
            {
                btnOpen.Enabled = toolBarButtonUnselect.Enabled = menuItemEditSamples.Enabled = true;
            }
            else
            {
                btnOpen.Enabled = toolBarButtonUnselect.Enabled = menuItemEditSamples.Enabled = false;
            }
        }

        /// <summary>
        /// Stale data: the click only offers a refresh and is otherwise dropped. A click without
        /// exactly Ctrl replaces the selection; Ctrl alone keeps it and toggles the clicked cell.
        /// Ctrl together with another modifier still clears first. MouseMove runs before the toggle
        /// so the clicked cell is the cursor rectangle ToggleSelectionCursorMap acts on.
        /// </summary>
        private void pictureBoxMap_MouseDown(object sender, MouseEventArgs e)
        {
            if (DataModified)
            {
                if (MessageBox.Show("Analyze is not up to date. Do you want to refresh now?", "DrabeTix Act", MessageBoxButtons.YesNo) == DialogResult.Yes)
                    OnDemandRefresh();
                return;
            }
            if (ModifierKeys != Keys.Control)
                mapObject.Unselect();
            pictureBoxMap_MouseMove(sender, e);
            mapObject.ToggleSelectionCursorMap();
            UpdateSelectionCount();
            pictureBoxMap_SetImage();
            pictureBoxTotals_SetImage();
        }

        /// <summary>
        /// Right-button release opens the map context menu at the click point.
        /// </summary>
        private void pictureBoxMap_MouseUp(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right)
                contextMenuMaps.Show(pictureBoxMap, new Point(e.X, e.Y));
        }
               
        private void menuItemEditSamples_Click(object sender, EventArgs e)
        {
            OpenDocuments();
        }


        private void pictureBoxMap_MouseLeave(object sender, EventArgs e)
        {
            mapObject.CursorMapRectangleReset();
            pictureBoxMap.Refresh();
        }

        /// <summary>
        /// MouseDown has already handled the first click, so a double-click on a cell selects it
        /// and then opens the selection, after the same stale-data check.
        /// </summary>
        private void pictureBoxMap_DoubleClick(object sender, EventArgs e)
        {
            if (DataModified)
            {
                if (MessageBox.Show("Analyze is not up to date. Do you want to refresh now?", "DrabeTix Act", MessageBoxButtons.YesNo) == DialogResult.Yes)
                    OnDemandRefresh();
                return;
            }
            OpenDocuments();
        }

        /// <summary>
        /// Same selection rules as the map's MouseDown, applied to the totals strip through its own
        /// cursor rectangle.
        /// </summary>
        private void pictureBoxTotals_MouseDown(object sender, MouseEventArgs e)
        {

            if (DataModified)
            {
                if (MessageBox.Show("Analyze is not up to date. Do you want to refresh now?", "DrabeTix Act", MessageBoxButtons.YesNo) == DialogResult.Yes)
                    OnDemandRefresh();
                return;
            }
            if (ModifierKeys != Keys.Control)
                mapObject.Unselect();
            pictureBoxTotals_MouseMove(sender, e);
            mapObject.ToggleSelectionCursorTotals();
            UpdateSelectionCount();
            pictureBoxMap_SetImage();
            pictureBoxTotals_SetImage();
        }

        private void pictureBoxTotals_MouseUp(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right)
                contextMenuMaps.Show(pictureBoxTotals, new Point(e.X, e.Y));
        }

        /// <summary>
        /// Raised by OpenDocuments with the names of the selected documents.
        /// </summary>
        public event EventHandler<SelectedDocumentsEventArgs> SelectedDocumentsEvent;
        public event EventHandler Optimize;

        /// <summary>
        /// Raised only when a handler is attached.
        /// </summary>
        protected virtual void OnOptimize()
        {
            if (Optimize != null)
                Optimize(this, EventArgs.Empty);
        }


        private void btnOpen_Click(object sender, EventArgs e)
        {
            OpenDocuments();
        }

        /// <summary>
        /// Shared by the open button, both double-click handlers and the context menu entries. It
        /// refuses with a message box when the data is stale or nothing is selected. Otherwise it
        /// raises SelectedDocumentsEvent with the selected names as an array.
        /// </summary>
        private void OpenDocuments()
        {
            if (DataModified)
            {
                MessageBox.Show("Analyzed data is currently out of date. Please refresh before you open documents.", "DrabeTix ACT");
                return;
            }
            List<String> selectedDocumentNames = mapObject.SelectedDocuments();
            if (selectedDocumentNames.Count == 0)
            {
                MessageBox.Show("No documents selected.", "DrabeTix ACT");
                return;
            }
            SelectedDocumentsEvent(this, new SelectedDocumentsEventArgs(selectedDocumentNames.ToArray()));
        }

        /// <summary>
        /// Chooses the map title from the reference toggle, PerResultClass and candidate mode. For
        /// example, with the toggle pushed, per result class and candidates on, the title is
        /// "Assigned class distribution per result class". Threshold editing is requested only per
        /// result class outside administration mode, and the setter may still refuse it.
        /// </summary>
        private void UpdateTitles()
        {
            if (toolBarButtonTrainedClasses.Pushed)
            {
                if (mapObject.PerResultClass)
                {
                    labeMapTitle.Text = analyzeCandidates ? 
                        "Assigned class distribution per result class" : 
                        "Trained class distribution per result class";
                }
                else
                {
                    labeMapTitle.Text = analyzeCandidates ? 
                        "Result class distribution per assigned class" : 
        			    "Result class distribution per trained class";
                }
            }
            else
            {
                if (mapObject.PerResultClass)
                    labeMapTitle.Text = "Classification rates per result class";
                else
                {
                    labeMapTitle.Text = analyzeCandidates ? 
				        "Classification rates per assigned class" : 
				        "Classification rates per trained class";
                }
            }
            labelResultClass.Text = mapObject.PerResultClass ? "Result Class" : analyzeCandidates ? "Assigned Class" : "Trained Class";
            ThresholdsMayBeModified = mapObject.PerResultClass ? !administrationMode : false;
        }

        /// <summary>
        /// Only stored here; the filter is applied by whoever handles DemandRefresh.
        /// </summary>
        public DateTime CreatedSince { get { return createdSince; } set { createdSince = value; } }
        public bool Since { get { return since; } set { since = value; } }

        /// <summary>
        /// Dispatches toolbar clicks. A zoom-in step divides the factor by 0.95, about 5.3 percent
        /// more: 1 → 1.0526 → 1.108. It is refused once the factor reaches 100. A zoom-out step
        /// multiplies by 0.95 with no lower check here; AdaptScrollBars snaps anything under 1 back
        /// to 1.
        /// </summary>
        private void toolBarMap_ButtonClick(object sender, ToolBarButtonClickEventArgs e)
        {
            if (e.Button == toolBarButtonFilter)
            {
                // On OK the chosen values are stored and a refresh is requested; this control does
                // no filtering of its own.
                SelectCreationDateLimit filterForm = new SelectCreationDateLimit(since, createdSince);
                if (filterForm.ShowDialog() == DialogResult.OK)
                {
                    Since = filterForm.Since;
                    CreatedSince = filterForm.CreatedSince;
                    OnDemandRefresh();
                }
            }
            else if (e.Button == toolBarButtonFitToSize)
            {
                // Resets both axes to 1, which hides both scroll bars in AdaptScrollBars.
                mapObject.ZoomFactorVertical = mapObject.ZoomFactor = 1;
                AdaptScrollBars();
            }
            else if (e.Button == toolBarButtonZoomIn)
            {
                if (mapObject.ZoomFactor < 100)
                {
                    mapObject.ZoomFactor /= 0.95f;
                    AdaptScrollBars();
                }
                else
                    MessageBox.Show("Maximal zoomfactor reached", "DrabeTix ACT");
            }
            else if (e.Button == toolBarButtonZoomOutVer)
            {
                mapObject.ZoomFactorVertical *= 0.95f;
                AdaptScrollBars();
            }
            else if (e.Button == toolBarButtonZoomInVer)
            {
                if (mapObject.ZoomFactorVertical < 100)
                {
                    mapObject.ZoomFactorVertical /= 0.95f;
                    AdaptScrollBars();
                }
                else
                    MessageBox.Show("Maximal Zoomfactor reached", "DrabeTix ACT");
            }
            else if (e.Button == toolBarButtonZoomOut)
            {
                mapObject.ZoomFactor *= 0.95f;
                AdaptScrollBars();
            }
            else if (e.Button == toolBarButtonTrainedClasses)
            {
                // Reference display changes what the map shows, so titles are updated and
                // everything is redrawn.
                mapObject.ShowReferences = toolBarButtonTrainedClasses.Pushed;
                UpdateTitles();
                ShowResults();
            }
            else if (e.Button == toolBarButtonPerResultClass)
            {
                // Select-unknowns depends on PerResultClass, so its enabled state is recomputed
                // here.
                mapObject.PerResultClass = e.Button.Pushed;
                UpdateTitles();
                EnableSelectUnknowns();
                ShowResults();
            }
            else if (e.Button == toolBarButtonColor)
            {
                // Only a redraw is needed, since RectangleColors reads the toggle each time.
                pictureBoxMap_SetImage();
                pictureBoxTotals_SetImage();
            }
            else if (e.Button == toolBarButtonSelectSubstitutions)
            {
                mapObject.SelectWrongs();
                UpdateSelectionCount();
                pictureBoxMap_SetImage();
                pictureBoxTotals_SetImage();
            }
            else if (e.Button == toolBarButtonSelectUnknowns)
            {
                mapObject.SelectUnknowns();
                UpdateSelectionCount();
                pictureBoxMap_SetImage();
                pictureBoxTotals_SetImage();
            }
            else if (e.Button == toolBarButtonUnselect)
            {
                // Refresh repaints the whole control before both bitmaps are rebuilt with no
                // selection.
                mapObject.Unselect();
                UpdateSelectionCount();
                Refresh();
                pictureBoxMap_SetImage();
                pictureBoxTotals_SetImage();
            }
            else if (e.Button == toolBarButtonRefresh)
            {
                OnDemandRefresh();
            }
            else if (e.Button == toolBarButtonOptimize)
            {
                OnOptimize();
            }
            else if (e.Button == toolBarButtonClassFilter)
            {
                OnClassFilterButtonClick();
            }
        }

        public event EventHandler ClassFilterButtonClick;

        protected virtual void OnClassFilterButtonClick()
        {
            if (ClassFilterButtonClick != null)
                ClassFilterButtonClick(this, EventArgs.Empty);
        }

        public event EventHandler DemandRefresh;

        /// <summary>
        /// Analyze menu items also raise this event directly, with the menu item as sender.
        /// </summary>
        protected virtual void OnDemandRefresh()
        {
            if (DemandRefresh != null)
                DemandRefresh(this, EventArgs.Empty);
        }

        /// <summary>
        /// Select-unknowns is offered only per result class and while the data is current.
        /// </summary>
        private void EnableSelectUnknowns()
        {
            toolBarButtonSelectUnknowns.Enabled = mapObject.PerResultClass && !dataModified;
        }

        #region Accessors


        /// <summary>
        /// Setting this does not touch labelClassFilter; the label follows only a change of
        /// DataModified.
        /// </summary>
        public string ClassFilter
        {
            get { return classFilter; }
            set { classFilter = value; }
        }

        /// <summary>
        /// Acts only on a real change. Most buttons, menu items and count fields are enabled
        /// exactly when the data is current. Open also needs a selection, save report and optimize
        /// need documents, and each zoom-out button needs its factor above 1. Going false forgets
        /// the threshold prompt so the next stale period asks again. The title gains or loses its "
        /// *" marker.
        /// </summary>
        public bool DataModified
        {
            get { return dataModified; }
            set
            {
                if (dataModified != value)
                {
                    EnableSelectUnknowns();
                    dataModified = value;
                    EnableSelectUnknowns();
                    toolBarButtonSelectSubstitutions.Enabled = toolBarButtonUnselect.Enabled = toolBarButtonFitToSize.Enabled =
                        toolBarButtonTrainedClasses.Enabled = toolBarButtonZoomInVer.Enabled = toolBarButtonZoomIn.Enabled =
                        toolBarButtonColor.Enabled = toolBarButtonFilter.Enabled = menuItemShowBars.Enabled =
                            toolBarButtonPerResultClass.Enabled = labelSelectedDocs.Enabled = textBoxDocumentsTotal.Enabled =
                                textBoxDocumentsSelected.Enabled = menuItemEditSamples.Enabled =
                                    labelSmaplesTotal.Enabled = !dataModified;

                    btnOpen.Enabled = !dataModified && mapObject.SelectionCount > 0;
                    menuItemSaveReport.Enabled = toolBarButtonOptimize.Enabled = !dataModified && mapObject.DocumentCount > 0;
                    toolBarButtonZoomOut.Enabled = mapObject.ZoomFactor > 1f && !dataModified;
                    toolBarButtonZoomOutVer.Enabled = mapObject.ZoomFactorVertical > 1f && !dataModified;
                    if (!dataModified)
                        thresholdsRefreshMessage = null;
                    UpdateTitle();
                    labelClassFilter.Text = String.IsNullOrEmpty(ClassFilter) ? "" : "Class filter : " + ClassFilter;
                }
            }
        }

        /// <summary>
        /// Builds the title from the mode, the optional invariant short date and a " *" stale
        /// marker. For example, candidate mode with stale data and no date gives "Analysis of
        /// Candidates *".
        /// </summary>
        private void UpdateTitle()
        {
            labelTitle.Text = "Analysis" + (analyzeCandidates ? " of Candidates" : "");
            if (Since) labelTitle.Text += " " + CreatedSince.ToString("d", CultureInfo.InvariantCulture);
            if (DataModified) labelTitle.Text += " *";
            labelTitle.Refresh();
        }
        #endregion Accessors

        #region Scrollers

        /// <summary>
        /// With a selection, MapCenter moves to the middle of the selected area; otherwise it is
        /// kept. A factor at or below 1 (within 1e-6) snaps to 1, hides that scroll bar and
        /// disables its zoom-out. Above 1, the scroll range is the extra size, and the value puts
        /// MapCenter mid-view, clamped to 0..Maximum-1. Width 400, zoom 1.5, center 0.5: Maximum =
        /// 200, value = 300 - 200 = 100.
        /// </summary>
        private void AdaptScrollBars()
        {
            RectangleF rc = mapObject.SelectedDocumentsRectangle();
            if (rc != RectangleF.Empty)
            {
                MapCenter.X = (rc.X + rc.Width / 2) / (pictureBoxMap.Width * mapObject.ZoomFactor);
                MapCenter.Y = (rc.Y + rc.Height / 2) / (pictureBoxMap.Height * mapObject.ZoomFactorVertical);
            }

            if (mapObject.ZoomFactor < 1.000001)
            {
                mapObject.ZoomFactor = 1.0f;
                hScrollBarMap.Visible = false;
                hScrollBarMap.Value = 0;
                toolBarButtonZoomOut.Enabled = false;
            }
            else
            {
                hScrollBarMap.Maximum = (int)((mapObject.ZoomFactor - 1) * pictureBoxMap.Width);
                int value = (int)(MapCenter.X * pictureBoxMap.Width * mapObject.ZoomFactor - pictureBoxMap.Width / 2);
                if (value >= hScrollBarMap.Maximum)
                    value = hScrollBarMap.Maximum - 1;
                if (value < 0)
                    value = 0;
                hScrollBarMap.Value = value;

                hScrollBarMap.Visible = true;
                toolBarButtonZoomOut.Enabled = true;
            }

            if (mapObject.ZoomFactorVertical < 1.000001)
            {
                mapObject.ZoomFactorVertical = 1.0f;
                vScrollBarMap.Visible = false;
                vScrollBarMap.Value = 0;
                toolBarButtonZoomOutVer.Enabled = false;
            }
            else
            {
                vScrollBarMap.Maximum = (int)((mapObject.ZoomFactorVertical - 1) * pictureBoxMap.Height);
                int value = (int)(MapCenter.Y * pictureBoxMap.Height * mapObject.ZoomFactorVertical - pictureBoxMap.Height / 2);
                if (value >= vScrollBarMap.Maximum)
                    value = vScrollBarMap.Maximum - 1;
                if (value < 0)
                    value = 0;
                vScrollBarMap.Value = value;
                vScrollBarMap.Visible = true;
                toolBarButtonZoomOutVer.Enabled = true;
            }
            // Scroll bar visibility changes the room left for the map, so the layout and redraw
            // are run again.
            panelMaps_SizeChanged(panelMaps, EventArgs.Empty);
        }

        /// <summary>
        /// The map fills the space up to the scroll bars and also takes a scroll bar's strip while
        /// that bar is hidden. The horizontal bar gets the same width and the vertical bar the same
        /// height as the map. Both bitmaps are then rebuilt at the new size.
        /// </summary>
        private void panelMaps_SizeChanged(object sender, EventArgs e)
        {
            pictureBoxMap.Width = hScrollBarMap.Width = vScrollBarMap.Left + (vScrollBarMap.Visible ? 0 : vScrollBarMap.Width) - hScrollBarMap.Left;
            pictureBoxMap.Height = vScrollBarMap.Height = hScrollBarMap.Top + (hScrollBarMap.Visible ? 0 : hScrollBarMap.Height) - vScrollBarMap.Top;
            pictureBoxMap_SetImage();
            pictureBoxResult_SetImage();
        }

        /// <summary>
        /// Keeps the header strip as wide as the map so its columns line up under the shared
        /// horizontal scroll offset.
        /// </summary>
        private void pictureBoxMap_Resize(object sender, EventArgs e)
        {
            pictureBoxResultSelection.Width = pictureBoxMap.Width;
        }

        /// <summary>
        /// Resizing the control reruns the scroll bar layout, which also resizes and redraws the
        /// map.
        /// </summary>
        private void ClassificationMap_Resize(object sender, EventArgs e)
        {
            AdaptScrollBars();
        }

        /// <summary>
        /// The visible window moved, so the map object is told to recompute before the bitmap is
        /// rebuilt.
        /// </summary>
        private void hScrollBar1_Scroll(object sender, ScrollEventArgs e)
        {
            mapObject.ForceNewMapComputation();
            pictureBoxMap_SetImage();
        }

        private void vScrollBar1_Scroll(object sender, ScrollEventArgs e)
        {
            mapObject.ForceNewMapComputation();
            pictureBoxMap_SetImage();
        }
		#endregion Scrollers

        /// <summary>
        /// Rebuilds the totals bitmap at the new size, because it is drawn in pixel coordinates.
        /// </summary>
        private void pictureBoxTotals_SizeChanged(object sender, EventArgs e)
        {
            pictureBoxTotals_SetImage();
        }

        private void pictureBoxTotals_DoubleClick(object sender, EventArgs e)
        {
            if (DataModified)
            {
                if (MessageBox.Show("Analyze is not up to date. Do you want to refresh now?", "DrabeTix Act", MessageBoxButtons.YesNo) == DialogResult.Yes)
                    OnDemandRefresh();
                return;
            }
            OpenDocuments();
        }


        /// <summary>
        /// Removes the specific threshold of the class last hovered in the header strip, if it has
        /// one. MouseMove enables this item only in that case. Listeners are notified even when
        /// nothing was removed.
        /// </summary>
        private void menuItemClearClassParameters_Click(object sender, EventArgs e)
        {
            if (thresholds.ContainsSpecificThreshold(mostRecentTouchedResult))
                thresholds.RemoveSpecificThreshold(mostRecentTouchedResult);
            thresholds.OnThresholdsChanged();
        }

        private void menuItemUnselect_Click(object sender, EventArgs e)
        {
            UnselectClass();
        }

        /// <summary>
        /// Clears the selected threshold class and redraws the header strip, but only while
        /// threshold editing is allowed.
        /// </summary>
        private void UnselectClass()
        {
            if (thresholdsMayBeModified)
            {
                thresholds.SelectedClass = null;
                pictureBoxResult_SetImage();
            }
        }

        /// <summary>
        /// Handler for the thresholds' selected-class notification. While stale, the first such
        /// event asks about refreshing: yes requests a refresh and redraws, no returns. Later
        /// events in the same stale period return without asking. With current data it only redraws
        /// the header strip.
        /// </summary>
        public void thresholds_SelectedClassEvent(object sender, EventArgs selectedClassEventArgs)
        {
            if (DataModified)
            {
                if (thresholdsRefreshMessage == null)
                {
                    thresholdsRefreshMessage = "Analyze is not up to date. Do you want to refresh now?";
                    if (MessageBox.Show(thresholdsRefreshMessage, "DrabeTix Act", MessageBoxButtons.YesNo) == DialogResult.Yes)
                        OnDemandRefresh();
                    else
                        return;
                }
                else
                    return;
            }
            pictureBoxResult_SetImage();
        }

        /// <summary>
        /// Same stale-data handling as the selected-class handler, but threshold changes redraw all
        /// results, since they can change the classification map.
        /// </summary>
        public void thresholds_ThresholdsChangedEvent(object sender, EventArgs e)
        {
            if (DataModified)
            {
                if (thresholdsRefreshMessage == null)
                {
                    thresholdsRefreshMessage = "Analyze is not up to date. Do you want to refresh now?";
                    if (MessageBox.Show(thresholdsRefreshMessage, "DrabeTix Act", MessageBoxButtons.YesNo) == DialogResult.Yes)
                        OnDemandRefresh();
                    else
                        return;
                }
                else
                    return;
            }
            ShowResults();
        }
    
        /// <summary>
        /// A click on the control's own background clears the selected threshold class.
        /// </summary>
        private void ClassificationMap_Click(object sender, EventArgs e)
        {
            UnselectClass();
        }


        #region Result Class Tab

        /// <summary>
        /// Finds the header column under the mouse, adding the horizontal scroll offset because the
        /// columns use map coordinates. A result column records its class name and builds a tooltip
        /// with threshold kind, sample count and classified count. It also sets the two pin menu
        /// items. Other rectangle types get a trained or assigned class caption. Over no column,
        /// the last hovered class is kept.
        /// </summary>
        private void pictureBoxResultSelection_MouseMove(object sender, MouseEventArgs e)
        {
            var resultRectangles = mapObject.ResultRectangles;
            if (resultRectangles == null)
                return;
            string toolTipText = "";
            foreach (IRectangle rectangle in resultRectangles)
            {
                if (e.X + hScrollBarMap.Value >= rectangle.Rectangle.Left &&
                    e.X + hScrollBarMap.Value < rectangle.Rectangle.Right)
                {
                    var resultRect = rectangle as RectangleResult;
                    if (resultRect != null)
                    {
                        mostRecentTouchedResult = resultRect.Result;
                        if (mostRecentTouchedResult == NotClassified)
                        {
                            toolTipText = "Documents not classified.";
                            break;
                        }
                        toolTipText = "Class '" + mostRecentTouchedResult;
                        
                        if (thresholds.ContainsSpecificThreshold(mostRecentTouchedResult))
                        {
                            toolTipText += "' uses specific thresholds";
                            menuItemClearClassParameters.Enabled = true;
                        }
                        else
                        {
                            toolTipText += "' uses default thresholds";
                            menuItemClearClassParameters.Enabled = false;
                        }
                        toolTipText += String.Format(CultureInfo.InvariantCulture, "\n{0} samples\n{1} documents classified", resultRect.SampleCount, resultRect.Count);
                        // Without threshold editing, the unselect item's state is left as it was.
                        if (!thresholdsMayBeModified)
                            break;
                        if (thresholds.SelectedClass == resultRect.Result)
                            menuItemUnselect.Enabled = true;
                        else
                            menuItemUnselect.Enabled = false;
                    }
                    else
                        toolTipText = String.Format(CultureInfo.InvariantCulture, "{2} class {0}\n{1} documents", rectangle.ToString(), rectangle.Count, analyzeCandidates ? "Assigned" : "Trained");
                    break;
                }
            }
            if (!String.IsNullOrEmpty(toolTipText))
                ShowToolTip(pictureBoxResultSelection, toolTipText, e.Location);
            else
                toolTipMap.Active = false;
        }

        /// <summary>
        /// Assigns the caption only when the mouse has moved, so repeated events at one point leave
        /// the tooltip as it is.
        /// </summary>
        private void ShowToolTip(Control control, String toolTipCaption, Point location)
        {
            if (location!=lastLocation)
            {
	            toolTipMap.SetToolTip(control, toolTipCaption);	
	            toolTipMap.Active = true;
                this.lastLocation = location;
            }
        }

        /// <summary>
        /// A left click on the already selected class deselects it; on another class it makes that
        /// class selected. Clicks are ignored without editing rights and on the not-classified
        /// column. The class acted on is the last one MouseMove recorded, not a fresh hit test.
        /// </summary>
        private void pictureBoxResultSelection_MouseDown(object sender, MouseEventArgs e)
        {
            if (!thresholdsMayBeModified) 
                return;
            if (mostRecentTouchedResult == NotClassified)
                return;
            if (DataModified)
            {
                if (MessageBox.Show("Analyze is not up to date. Do you want to refresh now?", "DrabeTix Act", MessageBoxButtons.YesNo) == DialogResult.Yes)
                    OnDemandRefresh();
                return;
            }
            if (e.Button == MouseButtons.Left)
            {
                if (mostRecentTouchedResult == thresholds.SelectedClass)
                {
                    UnselectClass();
                    return;
                }
                UnselectClass();
                thresholds.SelectedClass = mostRecentTouchedResult;
                pictureBoxResult_SetImage();
            }
        }

        /// <summary>
        /// Draws the header strip: one column per result rectangle, shifted by the horizontal
        /// scroll. With editing allowed, classes with specific thresholds are shaded dark gray, and
        /// the selected class is hatched over that shade or the plain background. Each label is
        /// drawn on one line, trimmed with an ellipsis. Every column except one starting at x = 0
        /// gets a black divider on its left.
        /// </summary>
        private void pictureBoxResult_SetImage()
        {
            if (pictureBoxResultSelection.Width == 0 || pictureBoxResultSelection.Height == 0)
                return;
            Bitmap bitmap = new Bitmap(pictureBoxResultSelection.Width, pictureBoxResultSelection.Height);
            Graphics graphic = Graphics.FromImage(bitmap);
            graphic.Clear(pictureBoxResultSelection.BackColor);
            List<IRectangle> resultRectangles = mapObject.ResultRectangles;
            // Without result rectangles the strip is only cleared to its background color.
            if (resultRectangles != null)
            {
                SetRectangles();
                graphic.ResetTransform();
                graphic.TranslateTransform(-hScrollBarMap.Value, 0, System.Drawing.Drawing2D.MatrixOrder.Append);
                SolidBrush brush = new SolidBrush(Color.Gray);
                Pen pen = new Pen(Color.FromArgb(255, 165, 0));

                String resultClassName = "";
                foreach (IRectangle rectangleState in resultRectangles)
                {
                    Color backgroundColor = pictureBoxResultSelection.BackColor;
                    resultClassName = rectangleState.ToString();

                    if (rectangleState is RectangleResult)
                    {
                        if (thresholdsMayBeModified && thresholds.ContainsSpecificThreshold(resultClassName))
                        {
                            brush.Color = backgroundColor = Color.DarkGray;
                            graphic.FillRectangle(brush, rectangleState.Rectangle.Left, 0,
                                                    rectangleState.Rectangle.Width, pictureBoxResultSelection.Height);
                        }
                        if (resultClassName == thresholds.SelectedClass && thresholdsMayBeModified)
                        {
                            var selectionBrush = new System.Drawing.Drawing2D.HatchBrush(
                                System.Drawing.Drawing2D.HatchStyle.BackwardDiagonal,
                                Color.FromArgb(255, 165, 0), Color.FromArgb(255, backgroundColor.R, backgroundColor.G, backgroundColor.B));
                            graphic.FillRectangle(selectionBrush, rectangleState.Rectangle.Left, 0,
                                                    rectangleState.Rectangle.Width, pictureBoxResultSelection.Height);
                            selectionBrush.Dispose();
                        }
                    }
                    // One line, trimmed with an ellipsis, so long class names do not spill into
                    // the next column.
                    StringFormat stringFormat = (StringFormat)StringFormat.GenericDefault.Clone();
                    stringFormat.Trimming = StringTrimming.EllipsisCharacter;
                    stringFormat.FormatFlags = StringFormatFlags.NoWrap;
                    graphic.DrawString(resultClassName, pictureBoxResultSelection.Font, Brushes.Black,
                        new RectangleF(rectangleState.Rectangle.Left, 0, rectangleState.Rectangle.Width, pictureBoxResultSelection.Height), stringFormat);
                    if (rectangleState.Rectangle.Left > 0)
                        graphic.DrawLine(Pens.Black, rectangleState.Rectangle.Left, 0, 
                            rectangleState.Rectangle.Left, pictureBoxResultSelection.Height);
                }
                pen.Dispose();
                brush.Dispose();
                graphic.Dispose();
            }
            pictureBoxResultSelection.Image = bitmap;
            pictureBoxResultSelection.Refresh();
        }
        #endregion

        /// <summary>
        /// Opens the help file from a relative Doc folder. Marking the event handled stops it from
        /// bubbling to the parent.
        /// </summary>
        private void ClassificationMap_HelpRequested(object sender, HelpEventArgs hlpevent)
        {
            Help.ShowHelp(this, @".\Doc\" + "ActAdminGuide.chm", "analyzinganactrepository.htm");
            hlpevent.Handled = true;
        }

        /// <summary>
        /// Toggles between the percentage map and the bar chart and renames the vertical axis.
        /// ShowResults then lays everything out again through SetRectangles.
        /// </summary>
        private void menuItemShowBars_Click(object sender, EventArgs e)
        {
            menuItemShowBars.Checked = !menuItemShowBars.Checked;
            verticalLabel.Text = menuItemShowBars.Checked ? "Number of Documents" : "percent";
            ShowResults();
        }

        /// <summary>
        /// Adds one radio-style item per command under the analyze menu, with only the first
        /// checked, and gives all of them the same click handler. The menu is made visible only
        /// when at least one command exists.
        /// </summary>
        internal void SetAnalyzeMenueItems(ICollection<string> commands)
        {
            int index = 0;
            foreach (string commandName in commands)
            {
                MenuItem item = new MenuItem();
                item.Checked = index == 0;
                item.Index = index++;
                item.RadioCheck = true;
                item.Text = commandName;

                item.Click += menuItemAnalyze1_Click;
                menuItemAnalyze.MenuItems.Add(item);
            }
            if (commands.Count > 0)
                menuItemAnalyze.Visible = true;
        }

        /// <summary>
        /// Checks only the clicked item among its siblings, then raises DemandRefresh with that
        /// menu item rather than this control as sender.
        /// </summary>
        private void menuItemAnalyze1_Click(object sender, EventArgs e)
        {
            MenuItem itemPress = (MenuItem)sender;
            foreach (MenuItem menuItem in itemPress.Parent.MenuItems)
                menuItem.Checked = itemPress == menuItem;

            if (DemandRefresh != null)
                DemandRefresh(sender, e);
        }

        /// <summary>
        /// Appends each command to the map context menu. Every such item runs OpenDocuments,
        /// whatever its text.
        /// </summary>
        internal void SetCommands(string[] commands)
        {
            foreach (string commandName in commands)
            {
                MenuItem item = new MenuItem();
                item.Text = commandName;
                item.Click += menuItemCommands_Click;
                contextMenuMaps.MenuItems.Add(item);
            }
        }

        /// <summary>
        /// Passes no command name; the selection is opened the same way for each appended item.
        /// </summary>
        private void menuItemCommands_Click(object sender, EventArgs e)
        {

            OpenDocuments();
        }

        /// <summary>
        /// Writes a tab-separated text report. First a heading line with the timestamp and current
        /// map title. Then a totals section: a header row of state names, first as percentages and
        /// then as counts, and one data row. Then fine statistics whose columns depend on
        /// PerResultClass and ShowReferences. Each loop casts to one rectangle type, so the map
        /// object must return that type for the current mode.
        /// </summary>
        private void menuItemSaveReport_Click(object sender, EventArgs e)
        {
            // Timestamp used in the suggested file name and as the label of the totals data row.
            string reportName = DateTime.Now.ToString("yyyy.MM.dd hh.mm.ss");
            SaveFileDialog dialog = new SaveFileDialog();
            dialog.Filter = "Text Files (*.txt)|*.txt|All files (*.*)|*.*";
            dialog.FileName = String.Format("report {0}.txt",reportName);
            try
            {
                if (dialog.ShowDialog()==DialogResult.OK)
                {
                    using (StreamWriter writer = File.CreateText(dialog.FileName))
                    {
                        writer.WriteLine("Report on {0} {1}\n", reportName, labeMapTitle.Text);
                        writer.WriteLine("Total Statistic {0} Documents", mapObject.DocumentCount);
                        var totalRectangles = mapObject.TotalsRectangleStatesToDraw(
                            RectangleF.FromLTRB(0, 0,
                                      pictureBoxTotals.Width,
                                      pictureBoxTotals.Height));
                        writer.Write("Date");
                        foreach (RectangleState totalRectangle in totalRectangles)
                        {
                            writer.Write("\t{0}%", totalRectangle.State);
                        }
                        foreach (RectangleState totalRectangle in totalRectangles)
                        {
                            writer.Write("\t{0}", totalRectangle.State);
                        }
                        writer.WriteLine();
                        writer.Write(reportName);
                        foreach (RectangleState totalRectangle in totalRectangles)
                        {
                            // Percent is a fraction, so 0.125 prints as 12.50. The "0.00" format
                            // follows the current culture's decimal separator.
                            writer.Write("\t{0}%", (100 * totalRectangle.Percent).ToString("0.00"));
                        }
                        foreach (RectangleState totalRectangle in totalRectangles)
                        {
                            writer.Write("\t{0}", totalRectangle.Count);
                        }
                        writer.WriteLine("\n");
                        // Asks for the whole zoomed map area, so the report covers every cell, not
                        // only those scrolled into view.
                        var rectanglesToDraw = mapObject.MapRectangleStatesToDraw(RectangleF.FromLTRB(0, 0, pictureBoxMap.Width * mapObject.ZoomFactor,
                            pictureBoxMap.Height * mapObject.ZoomFactorVertical));
                        if (mapObject.PerResultClass)
                        {
                            if (mapObject.ShowReferences)
                            {
                                writer.WriteLine("Fine Statistic Substitutions per ResultClass");
                                writer.WriteLine("ResultClassName\t{0}\tState\tCount\tPercent in Result\tTotal Percent",
                                    analyzeCandidates?"ReferenceClassName":"AssignedClassName");
                              
                                // Total percent is the cell count over all documents: 25 of 200
                                // gives 12.50%.
                                foreach (RectangleResultStateReference rectangle in rectanglesToDraw)
                                    writer.WriteLine("{0}\t{1}\t{2}\t{3}\t{4}%\t{5}%", rectangle.Result, rectangle.Reference,
                                        rectangle.State, rectangle.Count, (100f * rectangle.Percent).ToString("0.00"),
                                        (100f * ((float)rectangle.Count / mapObject.DocumentCount)).ToString("0.00"));
                            }
                            else
                            {

                                writer.WriteLine("Fine Statistic Documents per ResultClass");
                                writer.WriteLine("ResultClassName\tState\tCount\tPercent in Result\tTotal Percent");
                                foreach (RectangleResultState rectangle in rectanglesToDraw)
                                {
                                    writer.WriteLine("{0}\t{1}\t{2}\t{3}%\t{4}%", rectangle.Result, rectangle.State, rectangle.Count,
                                        (100f * rectangle.Percent).ToString("0.00"),
                                        (100 * ((float)rectangle.Count / mapObject.DocumentCount)).ToString("0.00"));
                                }
                            }
                        }
                        else
                        {
                            if (mapObject.ShowReferences)
                            {
                                writer.WriteLine("Fine Statistic Substitutions per {0}",
									analyzeCandidates?"ReferenceClass":"AssignedClass");
                                writer.WriteLine("{0}\tResultClassName\tState\tCount\tPercent in Reference\tTotal Percent",
								    analyzeCandidates?"ReferenceClassName":"AssignedClassName");
                                foreach (RectangleReferenceStateResult rectangle in rectanglesToDraw)
                                    writer.WriteLine("{0}\t{1}\t{2}\t{3}\t{4}%\t{5}%", rectangle.Reference, rectangle.Result,
                                        rectangle.State, rectangle.Count, (100f * rectangle.Percent).ToString("0.00"),
                                        (100f * ((float)rectangle.Count / mapObject.DocumentCount)).ToString("0.00"));
                            }
                            else
                            {

                                writer.WriteLine("Fine Statistic Documents per {0}", analyzeCandidates?"ReferenceClass":"AssignedClass");
                                writer.WriteLine("{0}\tState\tCount\tPercent in Reference\tTotal Percent", analyzeCandidates?"ReferenceClassName":"AssignedClassName");
                                foreach (RectangleReferenceState rectangle in rectanglesToDraw)
                                    writer.WriteLine("{0}\t{1}\t{2}\t{3}%\t{4}%", rectangle.Reference, rectangle.State, rectangle.Count,
                                        (100f * rectangle.Percent).ToString("0.00"),
                                        (100f * ((float)rectangle.Count / mapObject.DocumentCount)).ToString("0.00"));
                            }
                        }
                        writer.WriteLine("\n");

                    }
                }
            }
            catch (InvalidOperationException exception)
            {
                // Only InvalidOperationException is caught here; it is traced and shown, and other
                // exceptions propagate.
                trace.WriteError("Error in selecting files.", exception);
                MessageBox.Show(exception.Message, "DrabeTix ACT");
            }

        }

        /// <summary>
        /// Shared per-class tracer, used by the report's error path.
        /// </summary>
        private static readonly ITrace trace = TraceManager.GetTracer(typeof(ClassificationMap));
    }
}
