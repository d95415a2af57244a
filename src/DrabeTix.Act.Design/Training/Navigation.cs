/*
 * A Windows Forms user control for stepping through documents with first, previous, next and last
 * buttons. It also shows the position, and the title above it reads either sample editing or train
 * document. Callers first call SetActResource with a resource and a zero-based index, which fills
 * both labels and enables the buttons; Clear blanks them again. A button click goes through
 * toolBarNavigation_ButtonClick to MoveSelectedDocument, which hands the move to the resource's
 * ActResources and reports file and database errors by trace and message box. The label and
 * buttons change only when SetActResource or Clear is called again.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;



using ITrace = DrabeTix.Diagnostics.Tracing.ITrace;
using TraceManager = DrabeTix.Diagnostics.Tracing.TraceManager;
using System.Data.SqlClient;
using System.IO;

namespace DrabeTix.Act.Design.Training
{
    /// <summary>
    /// Toolbar that steps through the documents and shows the position as "n of count".
    /// </summary>
    public class Navigation : System.Windows.Forms.UserControl
    {
        /// <summary>
        /// Shared by all instances and used only to log the exceptions caught in
        /// MoveSelectedDocument.
        /// </summary>
        private static readonly ITrace trace = TraceManager.GetTracer(typeof(Navigation));
        private System.Windows.Forms.ImageList imageListNavigation;
        private System.Windows.Forms.Label labelBorder;
        private System.Windows.Forms.Panel panelNavigation;
        /// <summary>
        /// Internal so other types in the assembly can reach the toolbar; this control handles
        /// clicks only for the four move buttons.
        /// </summary>
        internal System.Windows.Forms.ToolBar toolBarNavigation;
        private System.Windows.Forms.ToolBarButton toolBarButtonBeginning;
        private System.Windows.Forms.ToolBarButton toolBarButtonPrevious;
        private System.Windows.Forms.ToolBarButton toolBarButtonNext;
        private System.Windows.Forms.ToolBarButton toolBarButtonEnd;
        private System.Windows.Forms.Label labelDocumentPosition;
        private System.Windows.Forms.ToolBarButton toolBarButton1;
        private System.ComponentModel.IContainer components;
        /// <summary>
        /// The two toggle buttons are internal and their state is neither read nor set by this
        /// control.
        /// </summary>
        internal System.Windows.Forms.ToolBarButton toolBarButtonShowNeighbors;
        internal System.Windows.Forms.ToolBarButton toolBarButtonShowResults;

        /// <summary>
        /// Null until SetActResource is called, and set back to null by Clear.
        /// </summary>
        private ActResource actResource = null;

        public Navigation()
        {
            InitializeComponent();
            // Wired after InitializeComponent because the toolbar only exists once that method has
            // run.
            toolBarNavigation.ButtonClick += new ToolBarButtonClickEventHandler(toolBarNavigation_ButtonClick);
        }

        /// <summary> 
        /// Verwendete Ressourcen bereinigen.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if(disposing)
            {
                // The image list was created with this container, so disposing it releases the
                // toolbar images; child controls are disposed by the base class.
                if (components != null) 
                    components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Vom Komponenten-Designer generierter Code
        /// <summary> 
        /// Erforderliche Methode für die Designerunterstützung. 
        /// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Navigation));
            this.imageListNavigation = new System.Windows.Forms.ImageList(this.components);
            this.labelBorder = new System.Windows.Forms.Label();
            this.panelNavigation = new System.Windows.Forms.Panel();
            this.toolBarNavigation = new System.Windows.Forms.ToolBar();
            this.toolBarButtonBeginning = new System.Windows.Forms.ToolBarButton();
            this.toolBarButtonPrevious = new System.Windows.Forms.ToolBarButton();
            this.toolBarButtonNext = new System.Windows.Forms.ToolBarButton();
            this.toolBarButtonEnd = new System.Windows.Forms.ToolBarButton();
            this.toolBarButton1 = new System.Windows.Forms.ToolBarButton();
            this.toolBarButtonShowResults = new System.Windows.Forms.ToolBarButton();
            this.toolBarButtonShowNeighbors = new System.Windows.Forms.ToolBarButton();
            this.labelDocumentPosition = new System.Windows.Forms.Label();
            this.panelNavigation.SuspendLayout();
            this.SuspendLayout();
            // 
            // imageListNavigation
            // 
            this.imageListNavigation.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageListNavigation.ImageStream")));
            this.imageListNavigation.TransparentColor = System.Drawing.Color.Transparent;
            this.imageListNavigation.Images.SetKeyName(0, "");
            this.imageListNavigation.Images.SetKeyName(1, "");
            this.imageListNavigation.Images.SetKeyName(2, "");
            this.imageListNavigation.Images.SetKeyName(3, "");
            this.imageListNavigation.Images.SetKeyName(4, "");
            this.imageListNavigation.Images.SetKeyName(5, "");
            this.imageListNavigation.Images.SetKeyName(6, "");
            this.imageListNavigation.Images.SetKeyName(7, "");
            this.imageListNavigation.Images.SetKeyName(8, "");
            // 
            // labelBorder
            // 
            this.labelBorder.BackColor = System.Drawing.SystemColors.ControlDark;
            resources.ApplyResources(this.labelBorder, "labelBorder");
            this.labelBorder.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.labelBorder.ForeColor = System.Drawing.SystemColors.Window;
            this.labelBorder.Name = "labelBorder";
            // 
            // panelNavigation
            // 
            resources.ApplyResources(this.panelNavigation, "panelNavigation");
            this.panelNavigation.BackColor = System.Drawing.SystemColors.Control;
            this.panelNavigation.Controls.Add(this.toolBarNavigation);
            this.panelNavigation.Name = "panelNavigation";
            // 
            // toolBarNavigation
            // 
            resources.ApplyResources(this.toolBarNavigation, "toolBarNavigation");
            this.toolBarNavigation.Buttons.AddRange(new System.Windows.Forms.ToolBarButton[] {
                                                                                                  this.toolBarButtonBeginning,
                                                                                                  this.toolBarButtonPrevious,
                                                                                                  this.toolBarButtonNext,
                                                                                                  this.toolBarButtonEnd,
                                                                                                  this.toolBarButton1,
                                                                                                  this.toolBarButtonShowResults,
                                                                                                  this.toolBarButtonShowNeighbors});
            this.toolBarNavigation.Divider = false;
            this.toolBarNavigation.ImageList = this.imageListNavigation;
            this.toolBarNavigation.Name = "toolBarNavigation";
            // 
            // toolBarButtonBeginning
            // 
            resources.ApplyResources(this.toolBarButtonBeginning, "toolBarButtonBeginning");
            this.toolBarButtonBeginning.Name = "toolBarButtonBeginning";
            // 
            // toolBarButtonPrevious
            // 
            resources.ApplyResources(this.toolBarButtonPrevious, "toolBarButtonPrevious");
            this.toolBarButtonPrevious.Name = "toolBarButtonPrevious";
            // 
            // toolBarButtonNext
            // 
            resources.ApplyResources(this.toolBarButtonNext, "toolBarButtonNext");
            this.toolBarButtonNext.Name = "toolBarButtonNext";
            // 
            // toolBarButtonEnd
            // 
            resources.ApplyResources(this.toolBarButtonEnd, "toolBarButtonEnd");
            this.toolBarButtonEnd.Name = "toolBarButtonEnd";
            // 
            // toolBarButton1
            // 
            this.toolBarButton1.Name = "toolBarButton1";
            this.toolBarButton1.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
            // 
            // toolBarButtonShowResults
            // 
            resources.ApplyResources(this.toolBarButtonShowResults, "toolBarButtonShowResults");
            this.toolBarButtonShowResults.Name = "toolBarButtonShowResults";
            this.toolBarButtonShowResults.Style = System.Windows.Forms.ToolBarButtonStyle.ToggleButton;
            // 
            // toolBarButtonShowNeighbors
            // 
            resources.ApplyResources(this.toolBarButtonShowNeighbors, "toolBarButtonShowNeighbors");
            this.toolBarButtonShowNeighbors.Name = "toolBarButtonShowNeighbors";
            this.toolBarButtonShowNeighbors.Style = System.Windows.Forms.ToolBarButtonStyle.ToggleButton;
            // 
            // labelDocumentPosition
            // 
            resources.ApplyResources(this.labelDocumentPosition, "labelDocumentPosition");
            this.labelDocumentPosition.BackColor = System.Drawing.SystemColors.ControlDark;
            this.labelDocumentPosition.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.labelDocumentPosition.ForeColor = System.Drawing.SystemColors.Window;
            this.labelDocumentPosition.Name = "labelDocumentPosition";
            // 
            // Navigation
            // 
            this.Controls.Add(this.labelDocumentPosition);
            this.Controls.Add(this.panelNavigation);
            this.Controls.Add(this.labelBorder);
            this.Name = "Navigation";
            resources.ApplyResources(this, "$this");
            this.panelNavigation.ResumeLayout(false);
            this.panelNavigation.PerformLayout();
            this.ResumeLayout(false);

        }
        #endregion

        internal void Clear()
        {
            // Drops the resource and blanks the position. MoveSelectedDocument needs
            // SetActResource to have been called again before use.
            actResource = null;
            // The chained assignment sets both buttons from one value, so first/previous always
            // share a state, as do next/last below.
            this.toolBarButtonPrevious.Enabled = toolBarButtonBeginning.Enabled = false;
            this.toolBarButtonNext.Enabled = toolBarButtonEnd.Enabled = false;
            labelDocumentPosition.Text = "";
            // labelBorder doubles as the title text, so Clear uses it for the empty message.
            labelBorder.Text = "No Documents selected";
        }

        /// <summary>
        /// The index is zero-based and must be below DocumentCount. With count 3, index 0 shows "1
        /// of 3" and disables first/previous. Index 2 shows "3 of 3" and disables next/last. With
        /// count 1, all four are disabled.
        /// </summary>
        internal void SetActResource(ActResource actResource, int index)
        {
            this.actResource = actResource;
            int count = actResource.ActResources.DocumentCount;
            // InvariantCulture keeps the digits independent of the user's locale; index 4 with
            // count 10 gives "5 of 10".
            this.labelDocumentPosition.Text = (index + 1).ToString(System.Globalization.CultureInfo.InvariantCulture) + " of " + count.ToString(System.Globalization.CultureInfo.InvariantCulture);
            this.toolBarButtonPrevious.Enabled = toolBarButtonBeginning.Enabled = index != 0;
            this.toolBarButtonNext.Enabled = toolBarButtonEnd.Enabled = index < count - 1;
            // Any type other than a sample, neighbors included, is labelled as a train document.
            if (actResource is ActSampleResource)
            {
                labelBorder.Text = "Edit Sample";
            }
            else
            {
                labelBorder.Text = "Train Document";
            }
        }

        /// <summary>
        /// Moves regardless of button state, so callers check MoveSelectedDocumentEnabled first.
        /// File and database errors are reported here and not rethrown.
        /// </summary>
        public void MoveSelectedDocument(Move move)
        {
            try
            {
                // The move and whatever selection change follows happen inside ActResources; this
                // control does not touch its label or buttons here.
                actResource.ActResources.MoveSelectedDocument(move);
            }

            catch (UnauthorizedAccessException ex)
            {
                trace.WriteError("Unauthorized file access in training a document.", ex);
                System.Windows.Forms.MessageBox.Show("Unauthorized file access in training a document.", "DrabeTix ACT");
            }
            catch (IOException ex)
            {
                trace.WriteError("File IO problems in training a document.", ex);
                System.Windows.Forms.MessageBox.Show("File IO problems in training a document.", "DrabeTix ACT");
            }
            catch (SqlException ex)
            {
                trace.WriteError("Could not train document.", ex);
                // Unlike the two file cases, the database case shows the exception message and a
                // stop icon so the user sees the reason.
                System.Windows.Forms.MessageBox.Show("Could not train document. Reason:" + Environment.NewLine + ex.Message, "DrabeTix ACT", MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }
        }

        /// <summary>
        /// Answers from the button states set in SetActResource. An unknown move is never enabled.
        /// </summary>
        public bool MoveSelectedDocumentEnabled(Move move)
        {
            // Each case reads the matching button's Enabled flag, so the answer matches what the
            // toolbar currently allows.
            switch (move)
            {
                case DrabeTix.Act.Design.Training.Move.First:
                    return toolBarButtonBeginning.Enabled;
                case DrabeTix.Act.Design.Training.Move.Previous:
                    return toolBarButtonPrevious.Enabled;
                case DrabeTix.Act.Design.Training.Move.Next:
                    return toolBarButtonNext.Enabled;
                case DrabeTix.Act.Design.Training.Move.Last:
                    return toolBarButtonEnd.Enabled;
                // Covers any Move value without a button here.
                default:
                    return false;
            }
        }

        /// <summary>
        /// The separator and the two toggle buttons are ignored here.
        /// </summary>
        private void toolBarNavigation_ButtonClick(object sender, ToolBarButtonClickEventArgs e)
        {
            // Buttons are told apart by reference, so each check matches exactly one field; the
            // return stops further checks once a move is made.
            if (e.Button == toolBarButtonBeginning)
            {
                MoveSelectedDocument(DrabeTix.Act.Design.Training.Move.First);
                return;
            }
            if (e.Button == toolBarButtonPrevious)
            {
                MoveSelectedDocument(DrabeTix.Act.Design.Training.Move.Previous);
                return;
            }
            if (e.Button == toolBarButtonNext)
            {
                MoveSelectedDocument(DrabeTix.Act.Design.Training.Move.Next);
                return;
            }
            if (e.Button == toolBarButtonEnd)
            {
                MoveSelectedDocument(DrabeTix.Act.Design.Training.Move.Last);
                return;
            }
        }
    }

}
