/*
 * Shows a diagnostic view of a page's text. The left pane holds a tree of lines, words and
 * characters, and the right pane holds the flattened data-type text. Selecting a node makes the
 * image control repaint, and the paint hook draws a translucent red rectangle over that node's box
 * after converting it to image pixels. Page activation rebuilds both panes, and closing detaches
 * the control and controller handlers. The splitter position is saved and restored through the
 * window-state helper's registry key.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

// internal
using BELRAVEL.Imaging;
using BELRAVEL.Data.Paragraphs.Text;
using BELRAVEL.GUI;

namespace BELRAVEL.Data.Paragraphs.Diagnostics
{
  using Rectangle = System.Drawing.Rectangle;
  using Word = BELRAVEL.Data.Paragraphs.Text.Word;
  using Line = BELRAVEL.Data.Paragraphs.Text.Line;
  using Character = BELRAVEL.Data.Paragraphs.Text.Character;
  internal class ParagraphDiagnostics : Form
  {
    private System.Windows.Forms.Panel panelTree;
    private System.Windows.Forms.TreeView textTree;
    private System.Windows.Forms.Splitter splitter;
    private System.Windows.Forms.Panel panelDataTypeText;
    private System.Windows.Forms.RichTextBox textDataTypeSource;

    // Required designer variable.
    private System.ComponentModel.Container components = null;

    /// <summary>
    /// Read again on every RefreshText.
    /// </summary>
    private PageText pageText;

    private readonly FormState windowState;
    private readonly ImageControl control;
    private readonly Controller controller;

    public ParagraphDiagnostics(Controller controller, ImageControl control, PageText pageText): base()
    {
      this.pageText = pageText;
      this.control = control;
      this.controller = controller;

      InitializeComponent();

      // The title is set to the product name, replacing the designer text.
      Text = Lannevia.Version.Product.Name;

      windowState = new FormState();
      windowState.Parent = this;
      // The save and load events below store the splitter position under this registry path.
      windowState.RegistryPath = Lannevia.Version.Product.RegistryBase + @"\StandardAdapter\ParagraphDiagnosticWindowState";

      windowState.SaveStateEvent += new FormState.WindowStateDelegate(windowState_SaveStateEvent);
			windowState.LoadStateEvent += new FormState.WindowStateDelegate(windowState_LoadStateEvent);

      textTree.AfterSelect += new TreeViewEventHandler(textTree_AfterSelect);
      this.control.PaintAfterImage += new ImageControlPaintHandler(control_PaintAfterImage);
      this.controller.PageActivated += new PageActivatedEventHandler(controller_PageActivated);
      this.Closing += new CancelEventHandler(ParagraphDiagnostics_Closing);

      RefreshText();
    }

    private void RefreshText()
    {
      // The right pane is updated only when a data-type source exists; otherwise it keeps its
      // earlier text.
      if (pageText != null && pageText.TextFactory != null && pageText.TextFactory.DataTypeSource != null)
      {
        textDataTypeSource.Text = pageText.TextFactory.DataTypeSource.FullText;
      }

      // BeginUpdate holds redrawing while the tree is cleared and refilled, so the tree repaints
      // once at EndUpdate.
      textTree.BeginUpdate();
      textTree.Nodes.Clear();

      if(pageText != null && this.pageText.TextFactory != null && this.pageText.TextFactory.Lines != null)
      {
        foreach(Line line in this.pageText.TextFactory.Lines)
        {
          AddLine(line, textTree.Nodes);
        }
      }

      textTree.EndUpdate();
    }

    private void AddLine(BELRAVEL.Data.Paragraphs.Text.Line line, TreeNodeCollection parent)
    {
      TextBoxTreeNode node = new TextBoxTreeNode(line);

      foreach(Word word in line.Words)
      {
        AddWord(word, node);
      }

      parent.Add(node);
    }

    private void AddWord(BELRAVEL.Data.Paragraphs.Text.Word word, TreeNode parent)
    {
      TextBoxTreeNode node = new TextBoxTreeNode(word);

      foreach(Character character in word.Characters)
      {
        AddCharacter(character, node);
      }

      parent.Nodes.Add(node);
    }

    private void AddCharacter(BELRAVEL.Data.Paragraphs.Text.Character character, TreeNode parent)
    {
      TextBoxTreeNode node = new TextBoxTreeNode(character);

      parent.Nodes.Add(node);
    }

		private void windowState_SaveStateEvent(object sender, Microsoft.Win32.RegistryKey key) 
		{
			key.SetValue("SplitPosition", splitter.SplitPosition);
		}

		private void windowState_LoadStateEvent(object sender, Microsoft.Win32.RegistryKey key) 
		{	
			if(key != null) 
			{
				// If the value is absent, the current split position serves as the default.
				splitter.SplitPosition = (int)key.GetValue("SplitPosition", splitter.SplitPosition);
			}
		}

    private void textTree_AfterSelect(object sender, TreeViewEventArgs e)
    {
      // Only a repaint is needed, since the highlight is drawn from the selected node during the
      // image control's paint.
      control.Invalidate();
    }

    void control_PaintAfterImage(ImageControl Control, Graphics PaintGraphics, PaintEventArgs e)
    {
      TextBoxTreeNode node = textTree.SelectedNode as TextBoxTreeNode;

      // Nothing is drawn when no node is selected.
      if(node == null)
      {
        return;
      }

      // Red with an alpha of about 30 percent of 255.
      Brush brush = new SolidBrush(Color.FromArgb(Convert.ToInt32(255 * 0.30f), 255, 0, 0));

      Rectangle box = this.DocumentToWindow(node.TextBox.Box);

      // Grown by 6 pixels on each side. A box at 100,100 sized 20 by 10 then covers 94,94 sized 32
      // by 22.
      box.Inflate(6, 6);

      PaintGraphics.FillRectangle(brush, box);
    }

    private void controller_PageActivated(IController sender, IPageActivatedEventArgs e)
    {
      RefreshText();
    }

    private void ParagraphDiagnostics_Closing(object sender, CancelEventArgs e)
    {
      // Removing these handlers stops painting into and refreshing from objects that outlive the
      // form. The final Invalidate clears any highlight left on the image.
      control.PaintAfterImage -= new ImageControlPaintHandler(control_PaintAfterImage);
      controller.PageActivated -= new PageActivatedEventHandler(controller_PageActivated);

      control.Invalidate();
    }

    private Rectangle DocumentToWindow(Rectangle box)
    {
      // Without an image, the document box is used unchanged.
      if(control.Image == null)
      {
        return box;
      }

      // Converts document coordinates to pixels, then into the image's rotated orientation.
      Rectangle retBox = control.Image.MetricToPixel(box);

      retBox = control.Image.TransformToRotated(retBox);

      return retBox;
    }

    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      if( disposing )
      {
        if (components != null) 
        {
          components.Dispose();
        }
      }
      base.Dispose(disposing);
    }

    #region Windows Form Designer generated code
    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
			this.panelTree = new System.Windows.Forms.Panel();
			this.textTree = new System.Windows.Forms.TreeView();
			this.splitter = new System.Windows.Forms.Splitter();
			this.panelDataTypeText = new System.Windows.Forms.Panel();
			this.textDataTypeSource = new System.Windows.Forms.RichTextBox();
			this.panelTree.SuspendLayout();
			this.panelDataTypeText.SuspendLayout();
			this.SuspendLayout();
			// 
			// panelTree
			// 
			this.panelTree.Controls.Add(this.textTree);
			this.panelTree.Dock = System.Windows.Forms.DockStyle.Left;
			this.panelTree.Location = new System.Drawing.Point(0, 0);
			this.panelTree.Name = "panelTree";
			this.panelTree.Size = new System.Drawing.Size(224, 470);
			this.panelTree.TabIndex = 0;
			// 
			// textTree
			// 
			this.textTree.Dock = System.Windows.Forms.DockStyle.Fill;
			this.textTree.ImageIndex = -1;
			this.textTree.Location = new System.Drawing.Point(0, 0);
			this.textTree.Name = "textTree";
			this.textTree.SelectedImageIndex = -1;
			this.textTree.Size = new System.Drawing.Size(224, 470);
			this.textTree.TabIndex = 0;
			// 
			// splitter
			// 
			this.splitter.Location = new System.Drawing.Point(224, 0);
			this.splitter.Name = "splitter";
			this.splitter.Size = new System.Drawing.Size(3, 470);
			this.splitter.TabIndex = 1;
			this.splitter.TabStop = false;
			// 
			// panelDataTypeText
			// 
			this.panelDataTypeText.Controls.Add(this.textDataTypeSource);
			this.panelDataTypeText.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panelDataTypeText.Location = new System.Drawing.Point(227, 0);
			this.panelDataTypeText.Name = "panelDataTypeText";
			this.panelDataTypeText.Size = new System.Drawing.Size(397, 470);
			this.panelDataTypeText.TabIndex = 2;
			// 
			// textDataTypeSource
			// 
			this.textDataTypeSource.Dock = System.Windows.Forms.DockStyle.Fill;
			this.textDataTypeSource.Location = new System.Drawing.Point(0, 0);
			this.textDataTypeSource.Name = "textDataTypeSource";
			this.textDataTypeSource.Size = new System.Drawing.Size(397, 470);
			this.textDataTypeSource.TabIndex = 0;
			this.textDataTypeSource.Text = "";
			// 
			// ParagraphDiagnostic
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(624, 470);
			this.Controls.Add(this.panelDataTypeText);
			this.Controls.Add(this.splitter);
			this.Controls.Add(this.panelTree);
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "ParagraphDiagnostic";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "ParagraphDiagnostic";
			this.panelTree.ResumeLayout(false);
			this.panelDataTypeText.ResumeLayout(false);
			this.ResumeLayout(false);

    }
    #endregion
  }
}
