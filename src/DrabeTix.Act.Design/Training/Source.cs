/*
 * Shows an ActResource either as a scanned page image in the imaging control or as its extracted
 * text, with an optional grid of per-feature diagnose rows whose Start and Length spans tint that
 * text. Setting ActResource calls DisplayDocument, which picks the view from the Text toggle
 * button's state. Toolbar clicks change Page or Orientation on the resource, or the zoom on the
 * control, and most of them reload through DisplayDocument. State kept across calls is the
 * resource itself, numberOfPages from the last image load, lastFileName (a new name resets Page to
 * 0), and the zoom factor. UpdateFeatures is called from outside with a classification result and
 * fills the grid only while the Feature toggle is pushed.
 */
using System;
using System.Globalization;
using System.Data;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.IO;
using DrabeTix.Diagnostics.Tracing;
using DrabeTix.Act.Core;
using DrabeTix.Act.Engine;
using BELRAVEL.Imaging;

namespace DrabeTix.Act.Design.Training
{
	/// <summary>
	/// Shows a resource's scanned pages or its extracted text, plus a grid of feature weights whose
	/// passages are tinted in the text.
	/// </summary>
	public class Source : System.Windows.Forms.UserControl
	{
        /// <summary>
        /// Shared tracer for the errors reported by the display and training handlers.
        /// </summary>
        static readonly ITrace trace = TraceManager.GetTracer(typeof(Source));

		/// <summary>
		/// Container that the ImageList and ToolTip are created with, and which Dispose releases.
		/// </summary>
		private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Panel panelControl;
        private System.Windows.Forms.Panel panelSourceAndFeatures;
        private System.Windows.Forms.Panel panelSource;
        private System.Windows.Forms.RichTextBox txtContent;
        private BELRAVEL.Imaging.ImageControl imageControl;
        private System.Windows.Forms.Label lblDisplayError;
        private System.Windows.Forms.Splitter splitterFeatures;
        private System.Windows.Forms.Panel panelFeatures;
        private System.Windows.Forms.DataGrid dataGridFeatures;
        private System.Data.DataTable dataTableFeatures;
        private System.Data.DataColumn dataColumn1;
        private System.Data.DataColumn dataColumn2;
        private System.Data.DataColumn dataColumn3;
        private System.Data.DataColumn dataColumn4;
        private System.Data.DataColumn dataColumn5;
        private System.Data.DataColumn dataColumn6;
        private System.Data.DataColumn dataColumn7;
        private System.Data.DataColumn dataColumn8;
        private System.Windows.Forms.Panel panelToolbarArea;
        private System.Windows.Forms.Label labelPage;
        private System.Windows.Forms.Panel panelToolbarholder;
        private System.Windows.Forms.ToolBar toolBarSource;
        private System.Windows.Forms.ToolBarButton toolBarButtonZoomIn;
        private System.Windows.Forms.ToolBarButton toolBarButtonZoomOut;
        private System.Windows.Forms.ToolBarButton toolBarButtonFitToSize;
        private System.Windows.Forms.ToolBarButton toolBarButtonRotateLeft;
        private System.Windows.Forms.ToolBarButton toolBarButtonRotateRight;
        private System.Windows.Forms.ToolBarButton toolBarButtonPageBeginning;
        private System.Windows.Forms.ToolBarButton toolBarButtonPagePrevious;
        private System.Windows.Forms.ToolBarButton toolBarButtonPageNext;
        private System.Windows.Forms.ToolBarButton toolBarButtonPageLast;
        private System.Windows.Forms.ToolBarButton toolBarButtonText;
        private System.Windows.Forms.ToolBarButton toolBarButtonFeature;
        private System.Windows.Forms.ImageList imageListSource;
        private System.Windows.Forms.ToolTip toolTipDataGrid;
        private System.Data.DataSet dataSetFeatures;
        private System.Windows.Forms.ToolBarButton toolBarButton2;
        private System.Windows.Forms.ToolBarButton toolBarButton3;
		/// <summary>
		/// Page and Orientation are read and written on this object itself by the toolbar handlers,
		/// so the caller that set it sees those changes.
		/// </summary>
		private ActResource actResource;
		/// <summary>
		/// Page count from the last image load. It drives the Last button, the arrow states and the
		/// page label, and stays 0 until an image has loaded.
		/// </summary>
		private int numberOfPages;
		/// <summary>
		/// Name of the resource last shown as an image. When a different name arrives, Page is
		/// reset to 0.
		/// </summary>
		private string lastFileName = "";
		/// <summary>
		/// Zoom factor for FitToZoomStyle. It is re-read from the control after each load and
		/// whenever a zoom step leaves width fit.
		/// </summary>
		private float zoom = 1F;
        /// <summary>
        /// A zero-based page index; pages from this one on are marked by UpdateImageBackground.
        /// </summary>
        private int stopReadingAfterPage = 1000;

		public Source() 
		{
			// Must come first, because the handler wiring and locale changes below refer to
			// controls that it creates.
			InitializeComponent();
            // This must run after InitializeComponent, which sets the data set to a German locale.
            // Decimal columns then format and parse independently of the user's culture.
            panelToolbarArea.SizeChanged+=new EventHandler(panelToolbarArea_SizeChanged);
            dataTableFeatures.Locale = CultureInfo.InvariantCulture;
            dataSetFeatures.Locale = CultureInfo.InvariantCulture;
            //event für den Button Click der Toolbar
            toolBarSource.ButtonClick+=new ToolBarButtonClickEventHandler(toolBarSource_ButtonClick);
            // Picking a grid cell jumps to that row's passage in the text view.
            dataGridFeatures.CurrentCellChanged+=new EventHandler(dataGridFeatures_CurrentCellChanged);
            // The table style is attached after the table exists, so its mapping names match the
            // Features columns.
            AddFeaturesGridStyle();

            // Without the diagnostic setting, the Text and Feature buttons are hidden. The holder
            // is narrowed so the centering in panelToolbarArea_SizeChanged uses the shorter
            // toolbar.
            if (Configuration.DiagnoseSetting("ShowTextAndFeatureButton")==null)
            {
                toolBarButtonText.Visible=false; 
                toolBarButtonFeature.Visible=false;
                panelToolbarholder.Width=224;
            }
		}

        /// <summary>
        /// These remember the cell whose tooltip is shown, and -1 means none. The tooltip is
        /// rebuilt only when the pointer enters a different cell.
        /// </summary>
        private int hitRow = -1;
        private int hitColumn = -1;



		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Only the designer container is disposed explicitly. Child controls are disposed by
			// base.Dispose through the Controls collection.
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code

		/// <summary>
		/// Builds the layout: panelControl holds the toolbar area and a panel with the source view
		/// above a splitter and the features grid. The eight table columns run Index, Feature,
		/// MappedTo, Reference, Result, Difference, Start, Length. UpdateFeatures adds rows by that
		/// position, and the grid style follows the same order. Index and the three score columns
		/// are decimal, and the rest default to string. Text and Feature are toggle buttons, so
		/// their Pushed state persists between clicks.
		/// </summary>
		private void InitializeComponent()
		{
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Source));
            System.Windows.Forms.ToolBarButton toolBarButton1;
            this.panelControl = new System.Windows.Forms.Panel();
            this.panelSourceAndFeatures = new System.Windows.Forms.Panel();
            this.panelSource = new System.Windows.Forms.Panel();
            this.txtContent = new System.Windows.Forms.RichTextBox();
            this.imageControl = new BELRAVEL.Imaging.ImageControl();
            this.lblDisplayError = new System.Windows.Forms.Label();
            this.splitterFeatures = new System.Windows.Forms.Splitter();
            this.panelFeatures = new System.Windows.Forms.Panel();
            this.dataGridFeatures = new System.Windows.Forms.DataGrid();
            this.dataTableFeatures = new System.Data.DataTable();
            this.dataColumn1 = new System.Data.DataColumn();
            this.dataColumn2 = new System.Data.DataColumn();
            this.dataColumn3 = new System.Data.DataColumn();
            this.dataColumn4 = new System.Data.DataColumn();
            this.dataColumn5 = new System.Data.DataColumn();
            this.dataColumn6 = new System.Data.DataColumn();
            this.dataColumn7 = new System.Data.DataColumn();
            this.dataColumn8 = new System.Data.DataColumn();
            this.panelToolbarArea = new System.Windows.Forms.Panel();
            this.labelPage = new System.Windows.Forms.Label();
            this.panelToolbarholder = new System.Windows.Forms.Panel();
            this.toolBarSource = new System.Windows.Forms.ToolBar();
            this.toolBarButtonZoomIn = new System.Windows.Forms.ToolBarButton();
            this.toolBarButtonZoomOut = new System.Windows.Forms.ToolBarButton();
            this.toolBarButtonFitToSize = new System.Windows.Forms.ToolBarButton();
            this.toolBarButtonRotateLeft = new System.Windows.Forms.ToolBarButton();
            this.toolBarButtonRotateRight = new System.Windows.Forms.ToolBarButton();
            this.toolBarButton2 = new System.Windows.Forms.ToolBarButton();
            this.toolBarButtonPageBeginning = new System.Windows.Forms.ToolBarButton();
            this.toolBarButtonPagePrevious = new System.Windows.Forms.ToolBarButton();
            this.toolBarButtonPageNext = new System.Windows.Forms.ToolBarButton();
            this.toolBarButtonPageLast = new System.Windows.Forms.ToolBarButton();
            this.toolBarButton3 = new System.Windows.Forms.ToolBarButton();
            this.toolBarButtonText = new System.Windows.Forms.ToolBarButton();
            this.toolBarButtonFeature = new System.Windows.Forms.ToolBarButton();
            this.imageListSource = new System.Windows.Forms.ImageList(this.components);
            this.toolTipDataGrid = new System.Windows.Forms.ToolTip(this.components);
            this.dataSetFeatures = new System.Data.DataSet();
            toolBarButton1 = new System.Windows.Forms.ToolBarButton();
            this.panelControl.SuspendLayout();
            this.panelSourceAndFeatures.SuspendLayout();
            this.panelSource.SuspendLayout();
            this.panelFeatures.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridFeatures)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dataTableFeatures)).BeginInit();
            this.panelToolbarArea.SuspendLayout();
            this.panelToolbarholder.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dataSetFeatures)).BeginInit();
            this.SuspendLayout();
            // 
            // panelControl
            //
            resources.ApplyResources(this.panelControl, "panelControl");
            this.panelControl.Controls.Add(this.panelSourceAndFeatures);
            this.panelControl.Controls.Add(this.panelToolbarArea);
            this.panelControl.Name = "panelControl";
            // 
            // panelSourceAndFeatures
            //
            this.panelSourceAndFeatures.Controls.Add(this.panelSource);
            this.panelSourceAndFeatures.Controls.Add(this.splitterFeatures);
            this.panelSourceAndFeatures.Controls.Add(this.panelFeatures);
            resources.ApplyResources(this.panelSourceAndFeatures, "panelSourceAndFeatures");
            this.panelSourceAndFeatures.Name = "panelSourceAndFeatures";
            // 
            // panelSource
            //
            this.panelSource.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panelSource.Controls.Add(this.txtContent);
            this.panelSource.Controls.Add(this.imageControl);
            this.panelSource.Controls.Add(this.lblDisplayError);
            resources.ApplyResources(this.panelSource, "panelSource");
            this.panelSource.Name = "panelSource";
            // 
            // txtContent
            //
            resources.ApplyResources(this.txtContent, "txtContent");
            this.txtContent.HideSelection = false;
            this.txtContent.Name = "txtContent";
            this.txtContent.ReadOnly = true;
            // 
            // imageControl
            // 
            this.imageControl.Center=true;
            resources.ApplyResources(this.imageControl, "imageControl");
            this.imageControl.FitStyle = BELRAVEL.FitStyle.FitToWidthStyle;
            this.imageControl.Image = null;
            this.imageControl.Name = "imageControl";
            this.imageControl.ScaleToGrey = true;
            // 
            // lblDisplayError
            // 
            resources.ApplyResources(this.lblDisplayError, "lblDisplayError");
            this.lblDisplayError.Name = "lblDisplayError";
            // 
            // splitterFeatures
            // 
            this.splitterFeatures.Cursor = System.Windows.Forms.Cursors.HSplit;
            resources.ApplyResources(this.splitterFeatures, "splitterFeatures");
            this.splitterFeatures.Name = "splitterFeatures";
            this.splitterFeatures.TabStop = false;
            // 
            // panelFeatures
            //
            this.panelFeatures.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panelFeatures.Controls.Add(this.dataGridFeatures);
            resources.ApplyResources(this.panelFeatures, "panelFeatures");
            this.panelFeatures.Name = "panelFeatures";

            // 
            // dataGridFeatures
            // 
            this.dataGridFeatures.DataMember = "";
            this.dataGridFeatures.DataSource = this.dataTableFeatures;
            resources.ApplyResources(this.dataGridFeatures, "dataGridFeatures");
            this.dataGridFeatures.HeaderForeColor = System.Drawing.SystemColors.ControlText;
            this.dataGridFeatures.Name = "dataGridFeatures";
            this.dataGridFeatures.ReadOnly = true;
            // 
            // dataTableFeatures
            // 
            this.dataTableFeatures.Columns.AddRange(new System.Data.DataColumn[] {
                                                                                      this.dataColumn1,
                                                                                      this.dataColumn2,
                                                                                      this.dataColumn3,
                                                                                      this.dataColumn4,
                                                                                      this.dataColumn5,
                                                                                      this.dataColumn6,
                                                                                      this.dataColumn7,
                                                                                      this.dataColumn8});
            this.dataTableFeatures.TableName = "Features";
            // 
            // dataColumn1
            // 
            this.dataColumn1.AutoIncrement = true;
            this.dataColumn1.ColumnName = "Index";
            this.dataColumn1.DataType = typeof(decimal);
            // 
            // dataColumn2
            // 
            this.dataColumn2.ColumnName = "Feature";
            // 
            // dataColumn3
            // 
            this.dataColumn3.ColumnName = "MappedTo";
            // 
            // dataColumn4
            // 
            this.dataColumn4.ColumnName = "Reference";
            this.dataColumn4.DataType = typeof(decimal);
            // 
            // dataColumn5
            // 
            this.dataColumn5.ColumnName = "Result";
            this.dataColumn5.DataType = typeof(decimal);
            // 
            // dataColumn6
            // 
            this.dataColumn6.ColumnName = "Difference";
            this.dataColumn6.DataType = typeof(decimal);
            // 
            // dataColumn7
            // 
            this.dataColumn7.Caption = "Start";
            this.dataColumn7.ColumnName = "Start";
            // 
            // dataColumn8
            // 
            this.dataColumn8.Caption = "Length";
            this.dataColumn8.ColumnName = "Length";
            // 
            // panelToolbarArea
            // 
            this.panelToolbarArea.Controls.Add(this.labelPage);
            this.panelToolbarArea.Controls.Add(this.panelToolbarholder);
            resources.ApplyResources(this.panelToolbarArea, "panelToolbarArea");
            this.panelToolbarArea.Name = "panelToolbarArea";
            // 
            // labelPage
            // 
            resources.ApplyResources(this.labelPage, "labelPage");
            this.labelPage.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.labelPage.Name = "labelPage";
            // 
            // panelToolbarholder
            // 
            this.panelToolbarholder.Controls.Add(this.toolBarSource);
            resources.ApplyResources(this.panelToolbarholder, "panelToolbarholder");
            this.panelToolbarholder.Name = "panelToolbarholder";
            // 
            // toolBarSource
            // 
            this.toolBarSource.Buttons.AddRange(new System.Windows.Forms.ToolBarButton[] {
                                                                                              this.toolBarButtonZoomIn,
                                                                                              this.toolBarButtonZoomOut,
                                                                                              this.toolBarButtonFitToSize,
                                                                                              toolBarButton1,
                                                                                              this.toolBarButtonRotateLeft,
                                                                                              this.toolBarButtonRotateRight,
                                                                                              this.toolBarButton2,
                                                                                              this.toolBarButtonPageBeginning,
                                                                                              this.toolBarButtonPagePrevious,
                                                                                              this.toolBarButtonPageNext,
                                                                                              this.toolBarButtonPageLast,
                                                                                              this.toolBarButton3,
                                                                                              this.toolBarButtonText,
                                                                                              this.toolBarButtonFeature});
            resources.ApplyResources(this.toolBarSource, "toolBarSource");
            this.toolBarSource.Divider = false;
            this.toolBarSource.ImageList = this.imageListSource;
            this.toolBarSource.Name = "toolBarSource";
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
            // toolBarButtonFitToSize
            // 
            resources.ApplyResources(this.toolBarButtonFitToSize, "toolBarButtonFitToSize");
            this.toolBarButtonFitToSize.Name = "toolBarButtonFitToSize";
            // 
            // toolBarButton1
            // 
            toolBarButton1.Name = "toolBarButton1";
            toolBarButton1.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
            // 
            // toolBarButtonRotateLeft
            // 
            resources.ApplyResources(this.toolBarButtonRotateLeft, "toolBarButtonRotateLeft");
            this.toolBarButtonRotateLeft.Name = "toolBarButtonRotateLeft";
            // 
            // toolBarButtonRotateRight
            // 
            resources.ApplyResources(this.toolBarButtonRotateRight, "toolBarButtonRotateRight");
            this.toolBarButtonRotateRight.Name = "toolBarButtonRotateRight";
            // 
            // toolBarButton2
            // 
            this.toolBarButton2.Name = "toolBarButton2";
            this.toolBarButton2.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
            // 
            // toolBarButtonPageBeginning
            // 
            resources.ApplyResources(this.toolBarButtonPageBeginning, "toolBarButtonPageBeginning");
            this.toolBarButtonPageBeginning.Name = "toolBarButtonPageBeginning";
            // 
            // toolBarButtonPagePrevious
            // 
            resources.ApplyResources(this.toolBarButtonPagePrevious, "toolBarButtonPagePrevious");
            this.toolBarButtonPagePrevious.Name = "toolBarButtonPagePrevious";
            // 
            // toolBarButtonPageNext
            // 
            resources.ApplyResources(this.toolBarButtonPageNext, "toolBarButtonPageNext");
            this.toolBarButtonPageNext.Name = "toolBarButtonPageNext";
            // 
            // toolBarButtonPageLast
            // 
            resources.ApplyResources(this.toolBarButtonPageLast, "toolBarButtonPageLast");
            this.toolBarButtonPageLast.Name = "toolBarButtonPageLast";
            // 
            // toolBarButton3
            // 
            this.toolBarButton3.Name = "toolBarButton3";
            this.toolBarButton3.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
            // 
            // toolBarButtonText
            // 
            resources.ApplyResources(this.toolBarButtonText, "toolBarButtonText");
            this.toolBarButtonText.Name = "toolBarButtonText";
            this.toolBarButtonText.Style = System.Windows.Forms.ToolBarButtonStyle.ToggleButton;
            // 
            // toolBarButtonFeature
            // 
            resources.ApplyResources(this.toolBarButtonFeature, "toolBarButtonFeature");
            this.toolBarButtonFeature.Name = "toolBarButtonFeature";
            this.toolBarButtonFeature.Style = System.Windows.Forms.ToolBarButtonStyle.ToggleButton;
            // 
            // imageListSource
            // 
            this.imageListSource.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageListSource.ImageStream")));
            this.imageListSource.TransparentColor = System.Drawing.Color.Yellow;
            this.imageListSource.Images.SetKeyName(0, "");
            this.imageListSource.Images.SetKeyName(1, "");
            this.imageListSource.Images.SetKeyName(2, "");
            this.imageListSource.Images.SetKeyName(3, "");
            this.imageListSource.Images.SetKeyName(4, "");
            this.imageListSource.Images.SetKeyName(5, "");
            this.imageListSource.Images.SetKeyName(6, "");
            this.imageListSource.Images.SetKeyName(7, "");
            this.imageListSource.Images.SetKeyName(8, "");
            this.imageListSource.Images.SetKeyName(9, "");
            this.imageListSource.Images.SetKeyName(10, "");
            // 
            // dataSetFeatures
            // 
            this.dataSetFeatures.DataSetName = "NewDataSet";
            this.dataSetFeatures.Locale = new System.Globalization.CultureInfo("de-DE");
            this.dataSetFeatures.Tables.AddRange(new System.Data.DataTable[] {
                                                                                 this.dataTableFeatures});
            // 
            // Source
            // 
            this.Controls.Add(this.panelControl);
            this.Name = "Source";
            resources.ApplyResources(this, "$this");
            this.panelControl.ResumeLayout(false);
            this.panelSourceAndFeatures.ResumeLayout(false);
            this.panelSource.ResumeLayout(false);
            this.panelFeatures.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.dataGridFeatures)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dataTableFeatures)).EndInit();
            this.panelToolbarArea.ResumeLayout(false);
            this.panelToolbarholder.ResumeLayout(false);
            this.panelToolbarholder.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dataSetFeatures)).EndInit();
            this.ResumeLayout(false);

        }
		#endregion
	
		public ActResource ActResource
		{
			get
			{
				return this.actResource;
			}
			set
			{
				// Setting the resource redraws at once, so a non-null value is expected.
				this.actResource = value;
				DisplayDocument();
			}
		}

		/// <summary>
		/// Reads the text box as it stands. DisplayDocument fills it only in the text view, so
		/// after image-only viewing it can still hold an earlier document's text.
		/// </summary>
		public string Content
		{
			get
			{
				return this.txtContent.Text;
			}
		}

        public int StopReadingAfterPage
        {
            get { return this.stopReadingAfterPage; }
            set 
            { 
                // The background is recoloured only on an actual change.
                if (this.stopReadingAfterPage != value)
                {
                    this.stopReadingAfterPage = value; 
                    UpdateImageBackground(); 
                }
            }
        }

		/// <summary>
		/// Loads the current resource into whichever view the Text toggle selects. The image branch
		/// opens the resource's stream, shows image 0 of it, applies the orientation, and updates
		/// arrows, page label and background. The text branch puts ClassificationInput.Content into
		/// the text box. Failures other than the stream IOException hide both views and show
		/// lblDisplayError instead.
		/// </summary>
		private void DisplayDocument()
		{
			// Fehlermeldung beim Öffnen des Bildes. Wird später überschrieben, falls es funktioniert.
			lblDisplayError.Visible = false;

            if (!toolBarButtonText.Pushed) // Das ist der default, also zeig das image
			{
                // Switching from text back to image restores the image and page label once, and
                // later calls skip this.
                if (!imageControl.Visible)
				{
                    labelPage.Visible = imageControl.Visible = true;
					txtContent.Visible = false;
					lblDisplayError.Visible = false;
				}
				try 
				{

                    // if name of new file, set page to zero
                    if (this.lastFileName != this.actResource.Name)
                        this.actResource.Page = 0;


                    // Declared outside the inner try so that the stream is usable after that
                    // handler.
                    Stream fStream = null;
                    try
                    {
                        // On an IOException the previous image and the hidden error label stay as
                        // they are.
                        fStream = this.actResource.GetImageStream();
                    }
                    catch (IOException ex)
                    {
                        trace.WriteError("Could not receive image for document " + this.actResource.Name + " from file.", ex);
                        MessageBox.Show("Could not receive image for document " + this.actResource.Name + " from file. Reason:" + Environment.NewLine + ex.Message, "DrabeTix ACT", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        // Page may already have been reset to 0 for a new name, but lastFileName,
                        // the label and the arrows keep the earlier document's state.
                        return;
                    }

                    BELRAVEL.Imaging.ImageFile imgFile = new BELRAVEL.Imaging.ImageFile(fStream);
                    fStream.Close();

                    // The count comes from the resource rather than the image file, and feeds
                    // numberOfPages for the arrows, the Last button and the label.
                    int pageCount = this.actResource.GetPageCount();

                    imageControl.Image = imgFile.GetImage(0);
					numberOfPages = pageCount;
                    // Orientation is not normalised; each rotate click adds or subtracts 90
                    // degrees and reloads.
                    imageControl.Image.Angle = this.actResource.Orientation;
                   
					//ggf. Vor-/Zurückpfeile einblenden/ausblenden
                    this.UpdatePageArrows();
					// Recorded only after a successful load. If a new document fails, the next
					// attempt resets it to page 0 again.
					this.lastFileName = this.actResource.Name;
                    // Page is zero-based, so page 0 of 3 reads "page 1 of 3".
                    labelPage.Text = "page " + ((this.actResource.Page) + 1).ToString(CultureInfo.InvariantCulture) +
						" of " + numberOfPages.ToString(CultureInfo.InvariantCulture);

                    // Runs after Page may have been reset, so the dark-red marking matches the
                    // page actually shown.
                    this.UpdateImageBackground();
                    imageControl.Refresh();
                    // Takes the zoom the control computed, so the next ZoomIn or ZoomOut continues
                    // from what is on screen.
                    this.zoom = imageControl.GetZoom();
				} 
				catch(Exception efile) 
				{
                    // Any other failure hides the image, the text and the page label and shows
                    // this message. lastFileName keeps its previous value.
                    lblDisplayError.Text = "Couldn't display File " + this.actResource.Name + "\n" + efile.Message;
					txtContent.Visible = false;
                    labelPage.Visible = imageControl.Visible = false;
					lblDisplayError.Visible = true;
                    trace.WriteError("Couldn't display File " + this.actResource.Name, efile);
				}

			} 
			else //den Content (Text) einblenden -> Tastendruck text
			{
				// Mirrors the image branch: only the first switch into the text view changes
				// visibility.
				if (!txtContent.Visible)
				{
					txtContent.Visible = true;
					lblDisplayError.Visible = false;
                    labelPage.Visible = imageControl.Visible = false;
				}

                // Used only in the error message below.
                string contentName = this.actResource.Name.Replace(".tif", ".txt");
				try 
				{

                    // Content is loaded afresh on every call. The page buttons are disabled in
                    // this view, so Page does not change while the text view is shown.
                    ClassificationInput classificationInput = this.actResource.GetContent();
					
					txtContent.Text = classificationInput.Content;
				}
                catch (IOException ex)
                {
                    trace.WriteError("Could not receive content for document " + this.actResource.Name + " from file.", ex);
                    MessageBox.Show("Could not receive content for document " + this.actResource.Name + " from file. Reason:" + Environment.NewLine + ex.Message, "DrabeTix ACT", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
                catch (Exception efile)
				{
                    lblDisplayError.Text = "Couldn't display File " + contentName + "\n" + efile.Message;
					txtContent.Visible = false;
                    labelPage.Visible = imageControl.Visible = false;
					lblDisplayError.Visible = true;
				}				
			}
		}

        /// <summary>
        /// Called after each image load and when StopReadingAfterPage changes. With no resource
        /// set, the normal background is used.
        /// </summary>
        void UpdateImageBackground()
        {
            // Pages at or beyond the limit get a dark red background. With the default of 1000,
            // page index 1000 (the 1001st page) is the first one marked.
            if (this.actResource != null && this.actResource.Page >= this.stopReadingAfterPage)
            {
                this.imageControl.BackColor = Color.DarkRed;
            }
            else
            {
                this.imageControl.BackColor = SystemColors.Control;
            }
        }

        /// <summary>
        /// Fills the grid from classifyResult.DiagnoseInfo and tints each feature's passage in the
        /// text box. referenceClass is the expected category, and comparing it with
        /// PrimeResult.CategoryName chooses both the caption and the column that drives the tint.
        /// byDocument only changes the caption wording. Each diagnose entry must be an object[] of
        /// eight values in table column order, with floats at indexes 3 and 5 and ints at 6 and 7.
        /// </summary>
        public void UpdateFeatures(DocumentResult classifyResult, string referenceClass, bool byDocument)
        {
            // While the features grid is hidden, the grid, caption and text colours are left
            // unchanged.
            if (!toolBarButtonFeature.Pushed)
                return;

            // A null result leads to the "not classified" caption and no rows.
            object[] diagnoseInfo = classifyResult != null ? classifyResult.DiagnoseInfo : null;

            // Clears the old rows first. With a null result or no diagnose info, the grid stays
            // empty.
            dataTableFeatures.Clear();

            bool correctClass = false;
            if (classifyResult != null && classifyResult.HasResults)
            {
                string classFound = classifyResult.PrimeResult.CategoryName;
                // Ordinal string equality, so a case difference counts as a wrong class.
                correctClass = (referenceClass == classFound);

                if (correctClass)
                {
                    if (byDocument)
                    {
                        dataGridFeatures.CaptionText = "Features for document: [" + referenceClass + "]";
                    }
                    else
                    {
                        dataGridFeatures.CaptionText = "Classified correct: [" + referenceClass + "]";
                    }
                }
                else
                {
                    if (byDocument)
                    {
                        dataGridFeatures.CaptionText = "Features compared of [" + referenceClass + "] to closest neighbor [" + classFound + "]";
                    }
                    else
                    {
                        dataGridFeatures.CaptionText = "Classified [" + referenceClass + "] as [" + classFound + "]";
                    }
                }
            }
            else
            {
                if (byDocument)
                {
                    dataGridFeatures.CaptionText = "No neighbors, expected neigbor [" + referenceClass + "]";
                }
                else
                {
                    dataGridFeatures.CaptionText = "Not classified, correct was [" + referenceClass + "]";
                }
            }


            // Resets every earlier tint to black. This runs before the null check, so a result
            // without diagnose info leaves plain black text.
            this.txtContent.SelectAll();
            this.txtContent.SelectionColor = Color.Black;

            if (diagnoseInfo == null)
                return;

            foreach (object[] row in diagnoseInfo)
            {
                // Negates the Difference inside the caller's array, so the grid shows the flipped
                // sign. Passing the same result again flips it back.
                row[5] = -(float)row[5];

                // Values go into the columns by position, so the entry's order must match Index
                // through Length.
                dataTableFeatures.Rows.Add(row);

                // Columns 6 and 7 must hold boxed ints that give a valid span of txtContent.Text.
                // Each row tints only its own span, and later rows overwrite overlapping spans.
                this.txtContent.Select((int)row[6], (int)row[7]);

                float val;
                if (correctClass)
                {
                    // Correct class: Reference 0.4 gives val -0.4, which takes the green branch
                    // with intensity 60.
                    val = -(float)row[3];
                }
                else
                {
                    // row[5] was negated above, so this gives back the original Difference. An
                    // original 0.3 shows as -0.3 in the grid, gives val 0.3, and is tinted red
                    // with intensity 45.
                    val = -(float)row[5];
                }

                // 150 times the absolute weight, so 0.4 gives 60. Color.FromArgb throws above 255,
                // so weights must stay within ±1.7. A weight of zero comes out black.
                int intensity = (int)(150f * Math.Abs(val));

                // Positive weights tint red and all others green. For a correct class the
                // Reference column (row[3]) is used, otherwise the Difference.
                if (val > 0)
                {
                    this.txtContent.SelectionColor = Color.FromArgb(intensity, 0, 0);
                }
                else
                {
                    this.txtContent.SelectionColor = Color.FromArgb(0, intensity, 0);
                }
            }

            // Selects and scrolls to the first feature's passage. With no rows the caret goes back
            // to the start.
            if (diagnoseInfo.Length != 0)
            {
                // With HideSelection off, this selection stays visible even when the text box
                // loses focus.
                object[] firstRow = (object[])diagnoseInfo[0];
                this.txtContent.Select((int)firstRow[6], (int)firstRow[7]);
                this.txtContent.ScrollToCaret();
            }
            else
            {
                this.txtContent.Select(0, 0);
            }
        }

        private void dataGridFeatures_CurrentCellChanged(object sender, EventArgs e)
        {
            // Jumping to a passage only makes sense while the text view is shown.
            if (this.toolBarButtonText.Pushed)
            {
                DataGridCell cell = dataGridFeatures.CurrentCell;
                // Start and Length are the 7th and 8th columns in both the table and the style,
                // hidden by zero width. They are untyped columns, so their text is parsed with the
                // invariant culture.
                int start = int.Parse(dataGridFeatures[cell.RowNumber, 6].ToString(), CultureInfo.InvariantCulture);
                int length = int.Parse(dataGridFeatures[cell.RowNumber, 7].ToString(), CultureInfo.InvariantCulture);
                // Same selection that UpdateFeatures makes for the first row, here applied for the
                // row picked in the grid.
                txtContent.Select(start, length);
                txtContent.ScrollToCaret();
            }
        }
        
        /// <summary>
        /// Shows the full value of the cell under the pointer as a tooltip, which also reveals the
        /// zero-width columns. The tooltip is rebuilt only when the cell changes. An empty cell
        /// resets hitRow and hitColumn, so that cell is checked again next time.
        /// </summary>
        private void dataGridFeatures_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            //Tooltips anzeigen
            DataGrid.HitTestInfo ht = dataGridFeatures.HitTest(new Point(e.X, e.Y));
            // The binding manager's Count bounds the valid row indexes checked below.
            BindingManagerBase bm = BindingContext[dataGridFeatures.DataSource, dataGridFeatures.DataMember];

            //zuerst prüfen, ob überhaupt die Maus über einer Zelle ist
            if (ht.Row >= bm.Count || ht.Type != DataGrid.HitTestType.Cell)
            {
                // Rows at or beyond the binding count and non-cell areas do not change the
                // tooltip.
                return;
            }
            else if (ht.Row != this.hitRow || ht.Column != this.hitColumn)
            {
                //Tooltip deaktivieren
                if (this.toolTipDataGrid != null && this.toolTipDataGrid.Active)
                {
                    // Turned off before its text changes and turned back on after the new text is
                    // set.
                    this.toolTipDataGrid.Active = false;
                }

                // Zur Sicherheit mal einen default-wert der Zelle zuweisen
                string msg = "";

                // Den Wert der Zelle auslesen
                msg = dataGridFeatures[ht.Row, ht.Column].ToString();

                //falls Tooltip leer ist wird kein Tooltip angezeigt      
                if (msg != null && msg.Length > 0)
                {
                    //Speichern der Koordinaten der Zelle
                    this.hitRow = ht.Row; 
                    this.hitColumn = ht.Column;

                    this.toolTipDataGrid.SetToolTip(this.dataGridFeatures, msg);
                    this.toolTipDataGrid.Active = true;
                    return;
                }
                else
                    this.hitRow = this.hitColumn = -1;
            }
        }
      
		//Datagrid Styles hinzufügen
		private void AddFeaturesGridStyle()
		{
			//style
			DataGridTableStyle tableStyle = new DataGridTableStyle();
            
			//Für Header Column Feature
			tableStyle.MappingName= "Features";
            
			//Col1 Index
			DataGridTextBoxColumn textCol0= new DataGridTextBoxColumn();
			// Mapping names must equal the table's column names, and the style's own MappingName
			// must equal the table name Features, or the grid falls back to its default columns.
			textCol0.HeaderText = textCol0.MappingName= "Index";
			textCol0.Width = 30;
			tableStyle.GridColumnStyles.Add(textCol0);

			//Col2 Feature
			DataGridTextBoxColumn textCol1 = new DataGridTextBoxColumn();
			textCol1.HeaderText = textCol1.MappingName= "Feature";
			textCol1.Width = 150;
			tableStyle.GridColumnStyles.Add(textCol1);

			// Hidden Col MappedTo
			DataGridTextBoxColumn textCol2 = new DataGridTextBoxColumn();
			textCol2.HeaderText = textCol2.MappingName= "MappedTo";
            // Zero width hides MappedTo, Start and Length while keeping them in the grid, so their
            // values stay readable.
            textCol2.Width = 0;
			tableStyle.GridColumnStyles.Add(textCol2);

			//Col3 Reference
			DataGridScalarBarColumn pctCol0 = new DataGridScalarBarColumn();
			// The three numeric columns use the scalar bar column style, each 70 pixels wide.
			pctCol0.MappingName = pctCol0.HeaderText = "Reference";
			pctCol0.Width = 70;        
			tableStyle.GridColumnStyles.Add(pctCol0);
			
			//Col4 Result
			DataGridScalarBarColumn pctCol1 = new DataGridScalarBarColumn();
			pctCol1.MappingName = pctCol1.HeaderText= "Result";
			pctCol1.Width = 70;        
			tableStyle.GridColumnStyles.Add(pctCol1);

			//Col5 Difference
			DataGridScalarBarColumn pctCol2 = new DataGridScalarBarColumn();
			pctCol2.MappingName = pctCol2.HeaderText = "Difference";
			pctCol2.Width = 70;        
			tableStyle.GridColumnStyles.Add(pctCol2);

			// textCol1 is reused only as a variable. The Feature style added earlier stays in the
			// collection.
			textCol1 = new DataGridTextBoxColumn();
			textCol1.HeaderText = textCol1.MappingName= "Start";
			textCol1.Width = 0;
			tableStyle.GridColumnStyles.Add(textCol1);

			textCol1 = new DataGridTextBoxColumn();
			textCol1.HeaderText = textCol1.MappingName= "Length";
			textCol1.Width = 0;
			tableStyle.GridColumnStyles.Add(textCol1);
			
			//style dem grid hinzufügen
			this.dataGridFeatures.TableStyles.Add(tableStyle);
		}

		/// <summary>
		/// Every toolbar click passes through here. It first syncs the features panel and the zoom
		/// and rotate buttons with the toggle states, then applies any page move and refreshes the
		/// arrows. After that it rotates and reloads, rescales, refreshes training, or just
		/// reloads. actResource must be set before any click that touches Page or Orientation.
		/// </summary>
		private void toolBarSource_ButtonClick(object sender, ToolBarButtonClickEventArgs e)
		{
            //determine whether or not to show the features grid
            splitterFeatures.Visible = panelFeatures.Visible = this.toolBarButtonFeature.Pushed;

            // Switching features on also forces the text view, because the feature tints are
            // applied to the text.
            if (e.Button == toolBarButtonFeature && this.toolBarButtonFeature.Pushed)
                this.toolBarButtonText.Pushed = true;

            //Toolbarbuttons aktivieren und deaktivieren
            this.toolBarButtonFitToSize.Enabled=this.toolBarButtonZoomIn.Enabled=this.toolBarButtonZoomOut.Enabled=this.toolBarButtonRotateLeft.Enabled=this.toolBarButtonRotateRight.Enabled = !this.toolBarButtonText.Pushed;

			// Page is not clamped here. The bounds rely on UpdatePageArrows disabling the arrows
			// at either end.
			if (e.Button == this.toolBarButtonPageBeginning) //Bild 1
			{ 
				this.actResource.Page = 0;
			}
			if (e.Button == this.toolBarButtonPagePrevious) //Bild zurück
			{ 
				// From index 1 this goes to 0, where UpdatePageArrows then disables the back
				// arrows.
				this.actResource.Page--;
			}
			if (e.Button == this.toolBarButtonPageNext) //Bild vor
			{ 
				this.actResource.Page++;
			}
			if (e.Button == this.toolBarButtonPageLast) //letztes Bild
			{ 
				// With 3 pages this sets index 2. With 0 pages the arrow is already disabled by
				// UpdatePageArrows.
				this.actResource.Page = numberOfPages-1;
			}
            // This runs before reloading, so a text toggle also disables the arrows.
            this.UpdatePageArrows();

            if (e.Button == this.toolBarButtonRotateLeft) 
            {
                // Two left clicks from 0 give -180, and the value is applied on the reload below.
                this.actResource.Orientation = this.actResource.Orientation - 90;
            }
            else if (e.Button == this.toolBarButtonRotateRight)
            {
                this.actResource.Orientation = this.actResource.Orientation + 90;
            }
            else if (e.Button == this.toolBarButtonFitToSize) 
			{ 
				// Zoom and fit only rescale the current image and never reload the document.
				FitToSize();
				return;
			}
			else if (e.Button == this.toolBarButtonZoomIn) 
			{ 
				ZoomIn();
				return;
			} 
			else if (e.Button == this.toolBarButtonZoomOut) 
			{ 
				ZoomOut();
				return;
			} 
			else if (e.Button == this.toolBarButtonFeature) 
			{ 
                try
                {
                    // Errors are reported and swallowed, and the document is not redisplayed.
                    this.actResource.ActResources.OnRefreshTraining();
                }
                catch (UnauthorizedAccessException ex)
                {
                    trace.WriteError("Unauthorized file access in training a document.", ex);
                    MessageBox.Show("Unauthorized file access in training a document.", "DrabeTix ACT");
                }
                catch (IOException ex)
                {
                    trace.WriteError("File IO problems in training a document.", ex);
                    MessageBox.Show("File IO problems in training a document.", "DrabeTix ACT");
                }
                catch (System.Data.SqlClient.SqlException ex)
                {
                    trace.WriteError("Could not train document.", ex);
                    MessageBox.Show("Could not train document. Reason:" + Environment.NewLine + ex.Message, "DrabeTix ACT", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }
                return;
			} 
            
			// Repository errors from DisplayDocument surface here. Other load errors are caught
			// inside it.
			try 
			{
				// Reached after rotations, page moves and the Text toggle, and it picks the view
				// from the Text toggle state.
				DisplayDocument();
			} 
			catch(System.Data.SqlClient.SqlException ex)
			{
                trace.WriteError("Could not display image for document " + this.actResource.Name + " from repository.", ex);
				MessageBox.Show("Could not display image for document " + this.actResource.Name + ". Reason:" + Environment.NewLine + ex.Message, "DrabeTix ACT", MessageBoxButtons.OK, MessageBoxIcon.Error);
			}	
		}

		//Zoom to fit
		public void FitToSize()
		{
			// Returns to width fit. The stored zoom is left alone and re-read from the control on
			// the next zoom step.
			imageControl.FitStyle = BELRAVEL.FitStyle.FitToWidthStyle;
			imageControl.Refresh();
		}

		//Zoom -
		public void ZoomOut()
		{
			// Leaving width fit starts from the fitted zoom. Each step multiplies by 0.7, so 1.0
			// becomes 0.7 and then 0.49, with no lower bound.
			if(imageControl.FitStyle == BELRAVEL.FitStyle.FitToWidthStyle)
			{
				zoom = imageControl.GetZoom();
				imageControl.FitStyle = BELRAVEL.FitStyle.FitToZoomStyle;
			}
			zoom *= 0.7F;
			imageControl.SetZoom(zoom);
			this.imageControl.Refresh();
		}

		//Zoom +
		public void ZoomIn()
		{
			if(imageControl.FitStyle == BELRAVEL.FitStyle.FitToWidthStyle)
			{
				zoom = imageControl.GetZoom();
				imageControl.FitStyle = BELRAVEL.FitStyle.FitToZoomStyle;
			}
			// Dividing by 0.7 undoes one ZoomOut: 1.0 becomes about 1.43, with no upper bound.
			zoom /= 0.7F;
			imageControl.SetZoom(zoom);
			this.imageControl.Refresh();
		}

        /// <summary>
        /// Reports false while the text view is shown, since the click handler disables fit, zoom
        /// and rotate then.
        /// </summary>
        public bool FitToSizeEnabled()
        {
            return this.toolBarButtonFitToSize.Enabled;
        }

        /// <summary>
        /// Same rule as FitToSizeEnabled.
        /// </summary>
        public bool ZoomInEnabled()
        {
            return this.toolBarButtonZoomIn.Enabled;
        }

        /// <summary>
        /// Same rule as FitToSizeEnabled.
        /// </summary>
        public bool ZoomOutEnabled()
        {
            return this.toolBarButtonZoomOut.Enabled;
        }

        /// <summary>
        /// Called after each image load and after every toolbar click. actResource must be set
        /// whenever the text view is off.
        /// </summary>
        private void UpdatePageArrows()
        {
            if (toolBarButtonText.Pushed)
            {
				this.toolBarButtonPagePrevious.Enabled = false;
				this.toolBarButtonPageBeginning.Enabled = false;
				this.toolBarButtonPageLast.Enabled = false;
				this.toolBarButtonPageNext.Enabled = false;
			} 
			else 
			{
				// On page 0 the back arrows are disabled. With one page or zero pages, all four
				// arrows are disabled.
				this.toolBarButtonPagePrevious.Enabled = (this.actResource.Page != 0);
				this.toolBarButtonPageBeginning.Enabled = (this.actResource.Page != 0);
				// With 3 pages on index 1, 2 < 3, so Next and Last stay enabled. On index 2, 3 < 3
				// fails and both are disabled.
				this.toolBarButtonPageLast.Enabled = (this.actResource.Page + 1 < this.numberOfPages);
				this.toolBarButtonPageNext.Enabled = (this.actResource.Page + 1 < this.numberOfPages);			
			}
        }

		/// <summary>
		/// Empties the visible image, the text and the grid rows. actResource, numberOfPages and
		/// the toggle states are left as they are.
		/// </summary>
		public void Clear() 
		{
			// Emptying lastFileName makes the next display of a named resource start again at page
			// 0.
			this.imageControl.Image = new BELRAVEL.Imaging.Image();
			this.lastFileName = "";
			this.txtContent.Text = "";
			// Tables[0] is dataTableFeatures, the only table in the set.
			this.dataSetFeatures.Tables[0].Rows.Clear();
			this.dataGridFeatures.Refresh();
		}

        private void panelToolbarArea_SizeChanged(object sender, System.EventArgs e)
        {
            //die Toolbar soll immer zentriert sein
            int left = (this.panelToolbarArea.Width/2)-(this.panelToolbarholder.Width/2);
            // Example: an area 400 wide and a holder 224 wide give 200 - 112 = 88. A narrower area
            // would give a negative offset, so the holder is pinned to the left edge.
            if (left < 0)
                left = 0;
            this.panelToolbarholder.Left=left;
        }

        /// <summary>
        /// This is the same flag that UpdateFeatures checks before doing anything.
        /// </summary>
        public bool ShowFeatures
        {
            get { return this.toolBarButtonFeature.Pushed; }
        }

	}
}
