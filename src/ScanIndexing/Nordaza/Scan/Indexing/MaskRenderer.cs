/*
 * Lays out the editors of an indexing mask as rows stacked down a parent container, with a running
 * vertical cursor m_Y that every add step moves down. The caller constructs it, then for each
 * field optionally calls BeginGroup, calls AddEditor and then PublishControls for each editor row,
 * and calls EndGroup. Finish is called last and sizes the parent to the height used. Captions,
 * separator lines, icons and color borders go onto the parent at once. The editor control and its
 * row buttons are collected in m_Controls by AddEditor and only placed and added to the parent by
 * PublishControls.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace Nordaza.Scan.Indexing
{
  internal class MaskRenderer
  {
    /// <summary>
    /// Holds the controls of the current row only; AddEditor clears it and PublishControls
    /// positions and adds them, so a row not published before the next AddEditor never reaches the
    /// parent.
    /// </summary>
    private List<Control> m_Controls = new List<Control>();
    private ContainerControl m_Parent;
    private int m_Y = 6;
    private bool m_IsGroup;
    private int m_LeftMargin;
    private int m_RightMargin;
    private int m_TopLine;
    private int m_BottomLine;
    private int m_X;

    /// <summary>
    /// m_maxOffsetLeft is the largest row start X seen and m_maxOffsetRight the widest button
    /// strip; HasInvalidControlWidth compares their sum against m_RightMargin.
    /// </summary>
    private int m_maxOffsetLeft;
    private int m_maxOffsetRight;

    // layout
    private const int c_IconWidth = 16;
    private const int c_IconHeight = 16;
    private const int c_IndentGroup = 16;
    private const int c_IndentArray = 16;
    private const int c_BorderDistance = 3;
    private const int c_CaptionDistance = 3;
    private const int c_RowDistance = 8;
    private const int c_IconDistance = 2;

    // images
    private static Image AddRowImage;
    private static Image RemoveRowImage;
    public static Icon MandatoryIcon;
    public static Icon TKLDependentIcon;
    public static Icon ErrorIcon;

    private Dictionary<string, List<string>> m_tklDependents;

    public MaskRenderer(ContainerControl parent, Dictionary<string, List<string>> tklDependents)
    {
      // Checking only AddRowImage is enough because all five static images are assigned together
      // in this block.
      if (AddRowImage == null)
      {
        Assembly ass = Assembly.GetExecutingAssembly();
        AddRowImage = Image.FromStream(ass.GetManifestResourceStream("Nordaza.Scan.Indexing.add-row.gif"));
        RemoveRowImage = Image.FromStream(ass.GetManifestResourceStream("Nordaza.Scan.Indexing.delete-row.gif"));

        MandatoryIcon = new Icon(ass.GetManifestResourceStream("Nordaza.Scan.Indexing.MandatoryIcon.ico"), c_IconWidth, c_IconHeight); ;
        TKLDependentIcon = new Icon(ass.GetManifestResourceStream("Nordaza.Scan.Indexing.tklDependent.ico"), c_IconWidth, c_IconHeight); ;
        ErrorIcon = new Icon(ass.GetManifestResourceStream("Nordaza.Scan.Indexing.ValidationError.ico"), c_IconWidth, c_IconHeight); ;
      }

      m_Parent = parent;
      m_tklDependents = tklDependents;

      // One icon column for the mandatory marker: 16 + 3 = 19 px. When TKL dependents exist a
      // second column is reserved: 2 * 19 + 1 = 39 px, which fits the dependent icon placed at x =
      // 20 by AddTklDependentIcon.
      m_LeftMargin = c_IconWidth + c_BorderDistance;
      if (m_tklDependents != null && m_tklDependents.Count > 0)
      {
        m_LeftMargin = 2 * m_LeftMargin + 1;
      }

      // For a 300 px wide parent this is 300 - 16 - 3 = 281. It is clamped to the left margin so
      // widths computed from it never start out negative.
      m_RightMargin = m_Parent.Width - c_IconWidth - c_BorderDistance;
      if (m_RightMargin < m_LeftMargin)
      {
        m_RightMargin = m_LeftMargin;
      }

      m_maxOffsetLeft = m_LeftMargin;
      m_maxOffsetRight = 0;
    }

    /// <summary>
    /// True when the space left for an editor, m_RightMargin - buttons - X, is zero or less for the
    /// widest case seen. For example, with a right margin of 100, a grouped array row at X = 39 +
    /// 16 + 16 = 71, and two 16 px buttons (2 + 16 each = 36), 71 + 36 = 107 ≥ 100.
    /// </summary>
    public bool HasInvalidControlWidth()
    {
      return m_RightMargin <= m_maxOffsetLeft + m_maxOffsetRight;
    }

    /// <summary>
    /// A null name only ends grouping without drawing anything. Otherwise X is reset before the
    /// caption so the header stays unindented, and only the rows after it get the group indent.
    /// </summary>
    public void BeginGroup(string groupName)
    {
      if (groupName == null)
      {
        m_IsGroup = false;
        return;
      }

      SetX(false);
      AddGroupCaption(groupName);
      m_IsGroup = true;
    }

    public void EndGroup()
    {
      // Does nothing unless BeginGroup opened a named group; otherwise it resets X and leaves a 6
      // px gap below the group.
      if (m_IsGroup)
      {
        m_IsGroup = false;

        SetX(false);
        m_Y += 6;
      }
    }

    public void AddEditor(Editor editor, bool bExtraSpace = false)
    {
      // Starts a new row; any controls from an unpublished previous row are dropped here.
      m_Controls.Clear();

      Field field = editor.Field;
      bool isTKL = field.FieldType is FieldTypes.FieldTypeStringTableKeyLookup;
      Control control = field.FieldType.CreateIndexingControl(string.Empty);
      if (isTKL)
      {
        var tklfieldtype = field.FieldType as Scan.Indexing.FieldTypes.FieldTypeStringTableKeyLookup;
        // A table-key-lookup control is filled for this editor's index before it is laid out.
        tklfieldtype.UpdateTKLControl(control, string.Empty, editor.Index);
      }
      bool isMultiple = field.CountMax > 1;
      List<string> tklDependentsList;
      // The dependent keys are stored comma-joined on the editor; PublishControls adds the
      // dependent icon only when this string is non-blank.
      if (m_tklDependents != null && m_tklDependents.TryGetValue(field.Name, out tklDependentsList) && tklDependentsList != null && tklDependentsList.Any())
      {
        editor.TKLDependentKeys = string.Join(",", tklDependentsList);
      }

      SetX(false);

      // Controls that show their own caption, such as the check box, get the field name as their
      // text and an extra row gap. Other controls get a separate caption label only for the first
      // instance (Index 0) of a field, so repeated values share one caption.
      if (RenderingInfo.HasCaption(control))
      {
        m_Y += c_RowDistance;
        control.Text = field.DisplayName;
      }
      else if (editor.Index == 0)
      {
        if (isMultiple)
        {
          // For multi-value fields the caption sits inside a border: 6 px above, then the label, a
          // separator line and 3 px below. Every instance row is then indented by c_IndentArray.
          m_Y += 6; // caption *in* border
        }

        editor.Caption = AddCaption(field.DisplayName, bExtraSpace);

        if (isMultiple)
        {
          AddHorizontalLine(); // border

          m_Y += c_CaptionDistance;
        }
      }

      if (isMultiple)
      {
        SetX(isMultiple);
      }

      editor.Control = AddControl(control);

      if (field.CountIncreasible)
      {
        editor.AddRowButton = AddButton(AddRowImage);
        editor.AddRowButton.Tag = editor;
      }

      if (field.CountDecreasible)
      {
        editor.RemoveRowButton = AddButton(RemoveRowImage);
        editor.RemoveRowButton.Tag = editor;
      }

      // Records the rightmost item of the row, which is the remove button, the add button or the
      // editor control, in that order of preference.
      editor.LastControl = m_Controls[m_Controls.Count-1];

      // A red border label is created for controls that cannot show a back color themselves, and
      // for every combo box.
      if (!HasBackColor(control) || control is ComboBox)
      {
        editor.ColorBorder = AddColorBorder(control);
      }
    }

    public void Finish()
    {
      // Adds the bottom border gap and sets the parent height to everything laid out so far.
      m_Y += c_BorderDistance;
      m_Parent.Height = m_Y;
    }

    private bool HasBackColor(Control control)
    {
      return !(control is IGetRenderingInfo) || (control as IGetRenderingInfo).RenderingInfo.HasBackColor;
    }

    private void SetX(bool isArray)
    {
      // X is always recomputed from the left margin and is never accumulated, so the group indent
      // (16) and array indent (16) each apply at most once.
      m_X = m_LeftMargin;

      if (m_IsGroup)
      {
        m_X += c_IndentGroup;
      }

      if (isArray)
      {
        m_X += c_IndentArray;
      }

      if (m_X > m_maxOffsetLeft)
      {
        m_maxOffsetLeft = m_X;
      }
    }

    private void AddHorizontalLine()
    {
      // A 2 px high label with a 3D border draws as a sunken separator. It plus the 6 px gap
      // advances m_Y by 8.
      Label label = new Label();
      label.Height = 2;
      label.Text = "";
      label.BorderStyle = BorderStyle.Fixed3D;
      label.Location = new System.Drawing.Point(m_X, m_Y);
      label.Width = m_RightMargin - m_X;
      label.Anchor = AnchorStyles.Left | AnchorStyles.Top | AnchorStyles.Right;
      m_Parent.Controls.Add(label);
      m_Y += label.Height;

      m_Y += 6;
    }

    private Label AddGroupCaption(string groupName)
    {
      // A group header takes 6 + 16 + 1 + 8 + 3 = 34 px of height in total.
      m_Y += 6; // a key doesn't have a caption, therefore we have to increase the margin between keys

      Label label = new Label();
      label.AutoSize = true;
      label.Text = groupName;
      label.Location = new System.Drawing.Point(m_X, m_Y);
      label.Width = m_RightMargin - m_X;
      label.Height = c_IconHeight;
      label.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
      m_Parent.Controls.Add(label);
      m_Y += label.Height + 1;

      AddHorizontalLine();

      m_Y += c_CaptionDistance;

      return label;
    }

    private Label AddCaption(string displayName, bool bExtraSpace)
    {
      Label label = new Label();
      label.AutoSize = true;
      label.Text = displayName;
      label.Location = new System.Drawing.Point(m_X, m_Y);
      label.Width = m_RightMargin - m_X;
      label.Height = c_IconHeight;
      label.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
      label.TextAlign = ContentAlignment.MiddleLeft;
      m_Parent.Controls.Add(label);
      m_Y += label.Height;

      // bExtraSpace adds 5 px between the caption and the control below it.
      if (bExtraSpace)
      {
        m_Y += 5;
      }

      return label;
    }

    private Control AddControl(Control control)
    {
      m_Controls.Add(control);
      return control;
    }

    private Label AddColorBorder(Control control)
    {
      Label label = new Label();
      label.AutoSize = false;
      label.BackColor = Color.Red;
      m_Parent.Controls.Add(label);

      return label;
    }

    private Button AddButton(Image image)
    {
      Button button = new Button();
      button.Anchor = AnchorStyles.Right | AnchorStyles.Top;
      button.BackgroundImage = image;
      // This location is provisional; PublishControls sets Left and Top for every button in the
      // row.
      button.Location = new System.Drawing.Point(m_X, m_Y);
      button.Size = image.Size;
      button.FlatStyle = FlatStyle.Flat;
      m_Controls.Add(button);

      return button;
    }

    private void AddMandatoryIcon()
    {
      int left = 1;
      // Centers the 16 px icon between the row's top and bottom lines. For example, with a row
      // from 100 to 124 the top is (100 + 124 - 16) / 2 = 104.
      int top = (m_TopLine + m_BottomLine - MandatoryIcon.Height) / 2;

      var iconBox = new IconBox();
      iconBox.Icon = MandatoryIcon;
      iconBox.Size = MandatoryIcon.Size;
      iconBox.Visible = true;
      iconBox.Location = new Point(left, top);
      m_Parent.Controls.Add(iconBox);
    }

    public void PublishControls(Editor editor)
    {
      // m_TopLine and m_BottomLine bracket this row so the icons added afterwards can be centered
      // on it.
      m_TopLine = m_Y;

      int maxHeight = 0;
      foreach (Control control in m_Controls)
      {
        maxHeight = Math.Max(maxHeight, control.Height);
      }

      // Each button reserves a 2 px gap plus its width. Two 16 px buttons give 36, so with a right
      // margin of 281 and X = 19 the editor gets 281 - 36 - 19 = 226 px.
      int rightWidth = 0;
      foreach (Control control in m_Controls)
      {
        if (control is Button)
        {
          rightWidth += 2 + control.Width; // gap
        }
      }

      if (rightWidth > m_maxOffsetRight)
      {
        m_maxOffsetRight = rightWidth;
      }

      Control controlController = null;

      // Layout is suspended while the controls are moved and added, and resumed in finally even if
      // an add throws.
      m_Parent.SuspendLayout();

      try
      {
        int x = m_X;
        foreach (Control control in m_Controls)
        {
          if (control is Button)
          {
            x += 2;
            control.Left = x;
          }
          else
          {
            control.Left = x;
            control.Width = m_RightMargin - rightWidth - m_X;
            controlController = control;
          }

          // Vertically centers each control on the tallest one. A 16 px button beside a 21 px
          // editor gets Top = m_Y + 2.
          control.Top = m_Y + ((maxHeight - control.Height) >> 1);
          m_Parent.Controls.Add(control);
          x += control.Width;
        }
      }
      finally
      {
        m_Parent.ResumeLayout();
      }

      // A second pass applies the control's RenderingInfo adjustments: DeltaY shifts the editor
      // down and DeltaHeight enlarges it. maxHeight is raised to the shifted bottom, so the row
      // grows to fit.
      if (controlController is IGetRenderingInfo)
      {
        RenderingInfo info = (controlController as IGetRenderingInfo).RenderingInfo;

        int x = m_X;
        foreach (Control control in m_Controls)
        {
          if (control is Button)
          {
            x += 2;
            control.Left = x;

            // For auto-sized controls the buttons are anchored left so they stay beside the
            // control instead of following the parent's right edge.
            if (info.AutoSize)
            {
              control.Anchor = AnchorStyles.Left | AnchorStyles.Top;
            }
          }
          else
          {
            int height = control.Height + info.DeltaHeight;
            int bottom = height + info.DeltaY;

            control.Top += info.DeltaY;
            control.Height = height;
            maxHeight = Math.Max(maxHeight, bottom);
          }

          x += control.Width;
        }
      }

      // The row's height is the tallest, adjusted control; 8 px of row spacing follows. The icons
      // are added after m_BottomLine is known.
      m_Y += maxHeight;
      m_BottomLine = m_Y;

      m_Y += c_RowDistance;

      if (editor.Field.Mandatory)
      {
        AddMandatoryIcon();
      }

      if (!string.IsNullOrWhiteSpace(editor.TKLDependentKeys))
      {
        AddTklDependentIcon(editor);
      }
    }

    private void AddTklDependentIcon(Editor editor)
    {
      var iconBox = new IconBox();
      iconBox.Icon = TKLDependentIcon;
      iconBox.Size = TKLDependentIcon.Size;
      iconBox.Visible = true;

      // Placed in the second icon column, just right of the mandatory icon. The editor and the
      // icon box reference each other through TKLDependentIcon and Tag.
      int left = 1 + c_IconWidth + c_BorderDistance; // position of the mandatory field icon + space
      int top = (m_TopLine + m_BottomLine - TKLDependentIcon.Height) / 2;
      iconBox.Location = new Point(left, top);
      editor.TKLDependentIcon = iconBox;
      iconBox.Tag = editor;

      m_Parent.Controls.Add(iconBox);
    }
  }
}
