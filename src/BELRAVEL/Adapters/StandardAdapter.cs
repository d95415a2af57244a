/*
 * Turns mouse and keyboard input on an image viewer control into a selection of text paragraphs on
 * the displayed page, and joins the selected paragraphs into a value for the active field. The
 * selection lives in pageText.Paragraphs, and a single trackType state decides how mouse moves are
 * handled. Right-button drags become gestures. Left-button drags become lasso, PAW or UnPAW
 * selections. Plain moves tentatively select the paragraph under the cursor. When a selection ends
 * outside multi mode, OnCommitted may show an editor dialog and then raises Committed; holding
 * Shift turns on multi mode, so selections accumulate until the key is released. A floating
 * navigator follows the cursor and shows the current value, and the paint handler draws data-type
 * boxes, selections and the lasso frame over the image.
 */
using System;
using System.Text;
using System.Drawing;
using System.Windows.Forms;
using System.Collections;
using System.Collections.Generic;
using BELRAVEL.Imaging;
using BELRAVEL.Exceptions;
using BELRAVEL.Data.Paragraphs;
using BELRAVEL.Data.Paragraphs.Diagnostics;
using BELRAVEL.Data.Paragraphs.DataTypes;
using BELRAVEL.Data.Paragraphs.Text;
using BELRAVEL.Data.Xml.Configuration;
using BELRAVEL.Data.Xml.Document;
using BELRAVEL.Interop;
using BELRAVEL.Win32.Hooks;
using BELRAVEL.Security;
using BELRAVEL.GUI;
using BELRAVEL.GUI.Cursor;
using BELRAVEL.GUI.Drawing;

namespace BELRAVEL.Adapters
{
  using Point = System.Drawing.Point;
  using Rectangle = System.Drawing.Rectangle;
  using Image = BELRAVEL.Imaging.Image;
  using TextBox = BELRAVEL.Data.Paragraphs.Text.TextBox;
  using Win32 = BELRAVEL.Interop.Win32;
  using ITransformer = BELRAVEL.Imaging.ITransformer;

  /// <summary>
  /// Subscribes to the ImageControl events and installs a keyboard hook in its constructor. CleanUp
  /// detaches the control and timer handlers, while Dispose uninstalls the hook.
  /// </summary>
  internal class StandardAdapter : IAdapter, IDisposable
  {
    /// <summary>
    /// Raised by the four-argument OnCommitted with the value, the selection zone, the mouse zone
    /// and a ResultManager built on pageText; handlers may switch ActiveField.
    /// </summary>
    public event CommittedEventHandler Committed;
    /// <summary>
    /// Raised through OnGesture only when a right-button stroke ends clearly horizontal or clearly
    /// vertical.
    /// </summary>
    public event GestureEventHandler Gestures;
    /// <summary>
    /// The only method name Invoke acts on; Ctrl+Alt+F1 in control_KeyDown uses it as well.
    /// </summary>
    public static readonly string InvokeDiagnosticsDialog = "DiagnosticsDialog";
    /// <summary>
    /// The drag in progress between a button press and its release; None means moves only update
    /// the hover selection.
    /// </summary>
    protected enum TrackType 
    {
      None, Gesture, Lasso, PAW, UnPAW
    }
    protected TrackType trackType = TrackType.None;
    /// <summary>
    /// Holds the current page, the active field, the paragraph factories and the ordered list of
    /// selected paragraphs that GetFieldValue joins.
    /// </summary>
    protected PageText pageText = new PageText();
    /// <summary>
    /// Lasso state is kept in metric document coordinates produced by FormToImage, and Point.Empty
    /// means no lasso. The paint handler draws the frame only while both the start and the actual
    /// point are non-empty.
    /// </summary>
    protected Rectangle rectLassoActualForm = Rectangle.Empty;
    protected Rectangle rectLassoActualParagraphsForm = Rectangle.Empty;
    protected Point pointLassoMouseDownStartForm = Point.Empty;
    protected Point pointLassoMouseDownActualForm = Point.Empty;
    protected Point pointLassoMouseDownStart = Point.Empty;
    protected Point pointGestureMouseDownStart = Point.Empty;
    protected Point pointGestureMouseActual = Point.Empty;
    protected Pen gesturePen = new Pen(Color.Red, (float)2.0);		// Farben zum Zeichnen der temporaeren Gesten
    protected ImageControl control;
    protected IField activeField;
    /// <summary>
    /// Paragraphs added by the current drag (or removed by an UnPAW drag), so a cancel can undo
    /// exactly these and leave earlier multi-mode selections untouched.
    /// </summary>
    protected List<IParagraph> actualParagraphs = null;
    /// <summary>
    /// Paragraph under the cursor that hovering has added to the list tentatively. It is removed
    /// again when the cursor leaves it, and it stays selected once a left press starts a PAW drag.
    /// </summary>
    protected IParagraph actualPAWParagraph = null;
    /// <summary>
    /// An already selected paragraph under the cursor; a left press while it is set starts an UnPAW
    /// drag that removes paragraphs.
    /// </summary>
    protected IParagraph actualUnPAWParagraph = null;
    /// <summary>
    /// ClickOrder appends paragraphs in the order they are picked; WritingOrder inserts them sorted
    /// by position (see AddParagraph).
    /// </summary>
    protected TextOrderStyle textOrder = TextOrderStyle.ClickOrder;
    protected MouseGestures gestures = MouseGestures.Standard;
    protected bool multiMode = false;
    protected string multiModeBeginText;
    protected IController controller;
    protected Navigator navigator;
    /// <summary>
    /// Movement trackers: navigatorDiff limits full navigator updates to moves of more than 2,
    /// gestureDiff detects a right drag longer than 5, and pawStartDiff delays hover selection
    /// until the mouse has moved PAWAfterMouseMove.
    /// </summary>
    protected MoveDiff navigatorDiff = new MoveDiff();
    protected MoveDiff gestureDiff = new MoveDiff();
    protected MoveDiff pawStartDiff = new MoveDiff();
    protected bool navigatorTimerHit = false;
    protected Configuration belravelConfiguration;
    protected ContextMenuStrip contextMenuStrip;
    protected BELRAVELControl scecontrol;
    /// <summary>
    /// Last ModifiedToken of the paragraph list shown in the navigator; UpdateNavigator recomputes
    /// the label text only when the list reports a change since this token.
    /// </summary>
    protected long modifiedToken = Paragraphs.ModifiedUndefToken;
    protected ParagraphDiagnostics paragraphDiagnosticsDialog;
    protected bool forceMove = false;
    protected OverlayPlus overlayCursor;
    protected Cursor standardCursor;
    /// <summary>
    /// Gap below which two paragraphs on the same line are joined with a space instead of a
    /// newline, in the units that IParagraph.SpaceBetween returns.
    /// </summary>
    protected int toleranceWordSpace = 500;
    /// <summary>
    /// Copied into the static Paragraph.ToleranceLineSpace by the LineSpaceTolerance setter, which
    /// the constructor calls first.
    /// </summary>
    protected int toleranceLineSpace = 30;
    /// <summary>
    /// Pixels added on each side of every highlight (InflateVisibleRect); the BoxBorder setter
    /// limits it to 0..50.
    /// </summary>
    protected int boxBorder = 3;
    protected bool autoEditMode = true;
    protected bool formatEditText = true;
    protected System.Drawing.Font editorFont = BELRAVEL.GUI.Drawing.Font.Message;
    protected Size editorDistanceToCursor = new Size(10, 20);
    /// <summary>
    /// Height in metric units of each system-information row. The paint handler also uses it to
    /// shrink the row text font.
    /// </summary>
    protected int SystemInformationRowHeight = 40;
    protected Timer navigatorTimer = new Timer();
    protected bool jumpToSelectedDataType = true;
    /// <summary>
    /// Mouse travel required after a commit or reset before hovering selects a new paragraph; 0 or
    /// less turns the wait off.
    /// </summary>
    protected int startPAWAfterMouseMove = 5;
    protected bool toolActive;
    protected bool enableTextSelection = true;
    /// <summary>
    /// Alpha value (0..255) that replaces the alpha of the three highlight colors when their
    /// brushes are built.
    /// </summary>
    protected int opacity = 60;
    /// <summary>
    /// Installed in the constructor, this hook swallows Alt key-up events while the control has
    /// focus; Dispose uninstalls it.
    /// </summary>
    private readonly KeyboardHook preventAltUpKeyboardHook;
    /// <summary>
    /// Together with an active trackType, this lets a middle click or Space start dragging the
    /// value out (IsDragAllowed).
    /// </summary>
    private readonly bool enableDragDrop = true;
    protected Color colorDatyType;
    protected Color colorSelect;
    protected Color colorSelected;
    protected Brush brushDataType;
    protected Brush brushSelected;
    protected Brush brushSelect;
    protected Pen lassoPen;

    public StandardAdapter(IController controller, BELRAVELControl scecontrol, ImageControl control)
    {
      // Runs before anything else, so the static paragraph tolerance matches this adapter's value
      // from the start.
      LineSpaceTolerance = this.toleranceLineSpace;
      this.navigator = new Navigator();
      this.standardCursor = scecontrol.ImageControl.Cursor;
      this.overlayCursor = new OverlayPlus(standardCursor);
      this.belravelConfiguration = new Configuration();
      // A default field guarantees a non-null ActiveField. The setter calls RefreshField, which
      // checks control for null, so this works before control is assigned.
      IField defaultField = new Field(Lannevia.Version.Product.Name);
      defaultField.Caption = Lannevia.Version.Product.Name;
      belravelConfiguration.Fields.Add(defaultField);
      this.ActiveField = defaultField;

      // Going through the color setters builds brushDataType, brushSelect, brushSelected and
      // lassoPen before any paint can run.
      this.DataTypeColor = Color.FromArgb(this.opacity, 0, 255, 0);
      this.SelectColor = Color.FromArgb(this.opacity, 255, 0, 0);
      this.SelectedColor = Color.FromArgb(this.opacity, 49, 106, 197);

      this.scecontrol = scecontrol;
      this.controller = controller;
      this.control = control;
      this.control.PaintAfterImage += new ImageControlPaintHandler(control_PaintAfterImage);
      this.control.MouseDown += new MouseEventHandler(control_MouseDown);
      this.control.MouseMove += new MouseEventHandler(control_MouseMove);
      this.control.MouseUp += new MouseEventHandler(control_MouseUp);
      this.control.KeyDown += new KeyEventHandler(control_KeyDown);
      this.control.KeyUp += new KeyEventHandler(control_KeyUp);
      this.control.KeyPress += new KeyPressEventHandler(control_KeyPress);
      this.control.MouseWheelEx += new ImageControlStandardHandler(control_MouseWheelEx);
      this.control.MouseEnter += new EventHandler(control_MouseEnter);
      this.control.MouseLeave += new EventHandler(control_MouseLeave);
      this.control.GotFocus += new EventHandler(control_GotFocus);
      this.control.ToolChange += new ToolChangeHandler(control_ToolChange);
      this.navigatorTimer.Tick += new EventHandler(navigatorTimer_Tick);

      preventAltUpKeyboardHook = new KeyboardHook();
      preventAltUpKeyboardHook.KeyUp += new KeyboardHookEventHandler(preventAltUpKeyboardHook_KeyUp);
      this.preventAltUpKeyboardHook.Install();

      // Passing the current value (false) through the setter applies the standard cursor and a
      // zero extra navigator offset.
      this.MultiMode = this.multiMode;
    }
    
    ~StandardAdapter()
    {
      this.CleanUp();
    }
    
    /// <summary>
    /// Removes each handler the constructor attached, which works because new delegates with the
    /// same target and method compare equal to the attached ones. It also empties the selection,
    /// but it does not uninstall the keyboard hook.
    /// </summary>
    public void CleanUp()
    {
      if (this.control != null)
      {
        this.control.PaintAfterImage -= new ImageControlPaintHandler(this.control_PaintAfterImage);
        this.control.MouseDown -= new MouseEventHandler(this.control_MouseDown);
        this.control.MouseMove -= new MouseEventHandler(this.control_MouseMove);
        this.control.MouseUp -= new MouseEventHandler(this.control_MouseUp);
        this.control.KeyDown -= new KeyEventHandler(this.control_KeyDown);
        this.control.KeyUp -= new KeyEventHandler(this.control_KeyUp);
        this.control.KeyPress -= new KeyPressEventHandler(this.control_KeyPress);
        this.control.MouseWheelEx -= new ImageControlStandardHandler(this.control_MouseWheelEx);
        this.control.MouseEnter -= new EventHandler(this.control_MouseEnter);
        this.control.MouseLeave -= new EventHandler(this.control_MouseLeave);
        this.control.GotFocus -= new EventHandler(this.control_GotFocus);
        this.control.ToolChange -= new ToolChangeHandler(this.control_ToolChange);
      }

      if (this.navigatorTimer != null)
      {
        this.navigatorTimer.Tick -= new EventHandler(this.navigatorTimer_Tick);
      }

      if (this.preventAltUpKeyboardHook != null)
      {
        this.preventAltUpKeyboardHook.KeyUp -= new KeyboardHookEventHandler(this.preventAltUpKeyboardHook_KeyUp);
      }

      if (pageText != null && pageText.Paragraphs != null)
      {
        pageText.Paragraphs.Clear();
      }
    }

    public int PAWAfterMouseMove
    {
      get { return this.startPAWAfterMouseMove; }
      set { this.startPAWAfterMouseMove = value; }
    }

    /// <summary>
    /// Changing the opacity re-runs the three color setters on their current values, so every brush
    /// is rebuilt with the new alpha.
    /// </summary>
    public int Opacity
    {
      get { return opacity; }
      set
      {
        // The same range that Color.FromArgb accepts for alpha, checked here so the error names
        // this property.
        if (value < 0 || value > 255)
        {
          throw new ValueOutOfRangeException("Opacity", value, "0..255");
        }
        opacity = value;
        DataTypeColor = DataTypeColor;
        SelectColor = SelectColor;
        SelectedColor = SelectedColor;
      }
    }

    public Color DataTypeColor
    {
      get { return colorDatyType; }
      set
      {
        colorDatyType = value;
        // Only RGB comes from the value; the alpha is replaced by opacity. With opacity 60 and
        // Color.Lime, the brush is ARGB(60, 0, 255, 0).
        Color color = Color.FromArgb(this.opacity, colorDatyType.R, colorDatyType.G, DataTypeColor.B);
        brushDataType = new SolidBrush(color);
      }
    }

    public Color SelectedColor
    {
      get { return colorSelected; }
      set
      {
        colorSelected = value;
        Color color = Color.FromArgb(this.opacity, colorSelected.R, colorSelected.G, colorSelected.B);
        brushSelected = new SolidBrush(color);
        // The lasso frame uses the selected color as given, with its own alpha rather than
        // opacity.
        lassoPen = new Pen(colorSelected);
      }
    }

    public Color SelectColor
    {
      get { return colorSelect; }
      set
      {
        colorSelect = value;
        Color color = Color.FromArgb(this.opacity, colorSelect.R, colorSelect.G, colorSelect.B);
        brushSelect = new SolidBrush(color);
      }
    }

    public INavigator Navigator
    {
      get { return navigator; }
    }

    /// <summary>
    /// Decodes the page's image bytes into a new Image for the control, or clears the control when
    /// there is no data. RefreshField then drops any selection from the previous page.
    /// </summary>
    public Page ActivePage
    {
      get { return this.pageText.Page; }
      set
      {
        this.pageText.Page = value;
        if (value != null && value.Image.Data.Data != null && value.Image.Data.Data.Length > 0)
        {
          BELRAVEL.Imaging.Image image = new BELRAVEL.Imaging.Image(value.Image.Data.Data);
          this.control.Image = image;
          if (value.Image.Orientation != 0 && this.control.Image != null)
          {
            // The angle is the remainder of the page orientation to a full turn; for example,
            // orientation 90 gives angle 270.
            this.control.Image.Angle = 360 - value.Image.Orientation;
          }
        }
        else
        {
          this.control.Image = null;
        }
        RefreshField(true);
      }
    }

    public PageText PageText
    {
      get { return pageText; }
    }

    /// <summary>
    /// A null value falls back to the configured first field for activeField, while pageText.Field
    /// receives the value as passed. RefreshField clears the selection, so every field switch
    /// starts empty.
    /// </summary>
    public IField ActiveField
    {
      get { return this.activeField; }
      set
      {
        this.activeField = value;
        this.pageText.Field = value;
        if (value == null)
        {
          this.activeField = this.belravelConfiguration.Fields.First;
        }
        RefreshField(true);
      }
    }

    public Image Image
    {
      get
      {
        if (this.control == null) return null;
        return this.control.Image;
      }
    }

    public TextOrderStyle TextOrder
    {
      get { return this.textOrder; }
      set { this.textOrder = value; }
    }

    public MouseGestures MouseGestures
    {
      get { return this.gestures; }
      set { this.gestures = value; }
    }

    public int LineSpaceTolerance
    {
      get { return this.toleranceLineSpace; }
      set
      {
        this.toleranceLineSpace = value;
        BELRAVEL.Data.Paragraphs.Paragraph.ToleranceLineSpace = value;
      }
    }

    public int WordSpaceTolerance
    {
      get { return this.toleranceWordSpace; }
      set { this.toleranceWordSpace = value; }
    }

    /// <summary>
    /// Width in pixels of the highlight margin; values outside 0..50 throw.
    /// </summary>
    public int BoxBorder
    {
      get { return this.boxBorder; }
      set
      {
        if (value < 0 || value > 50)
        {
          throw new ValueOutOfRangeException("BoxBorder", value, "0..50");
        }
        this.boxBorder = value;
      }
    }

    public System.Drawing.Font EditorFont
    {
      get { return this.editorFont; }
      set { this.editorFont = value; }
    }

    public bool AutoEditMode
    {
      get { return this.autoEditMode; }
      set { this.autoEditMode = value; }
    }

    public bool FormatEditText
    {
      get { return this.formatEditText; }
      set { this.formatEditText = value; }
    }

    /// <summary>
    /// Painting, selection and the DocumentToWindow conversions all require every one of these
    /// four; without them the conversions return their input unchanged.
    /// </summary>
    public bool Ready
    {
      get
      {
        return (this.control != null && this.ActivePage != null && this.control.Image != null && this.ActiveField != null);
      }
    }

    public bool EnableTextSelection
    {
      get { return enableTextSelection; }
      set { enableTextSelection = value; }
    }

    /// <summary>
    /// Switching on sets the navigator's extra offset to the absolute difference of its distance
    /// from (25, 32). For example, a distance of (10, 20) gives (15, 12). It also shows the overlay
    /// cursor. Switching off restores a zero offset and the standard cursor, and MoveSmart
    /// repositions the navigator in both cases.
    /// </summary>
    public bool MultiMode
    {
      get { return this.multiMode; }
      set
      {
        this.multiMode = value;

        if (multiMode)
        {
          Size shift = new Size();
          shift.Width = Math.Abs(this.navigator.DistanceToCursor.Width - 25);
          shift.Height = Math.Abs(this.navigator.DistanceToCursor.Height - 32);
          this.navigator.ExtraDistanceToCursor = shift;
          this.scecontrol.ImageControl.Cursor = this.overlayCursor.Cursor;
          this.navigator.MoveSmart();
        }
        else
        {
          this.navigator.ExtraDistanceToCursor = new System.Drawing.Size(0, 0);
          this.scecontrol.ImageControl.Cursor = standardCursor;
          this.navigator.MoveSmart();
        }
      }
    }

    /// <summary>
    /// Read from the live Ctrl key state, not stored. FindParagraphs uses it for the lasso, and
    /// OnMouseMove stops hover selection while it is true.
    /// </summary>
    public bool LassoExactMode
    {
      get { return Win32.IsKeyPressed((int)System.Windows.Forms.Keys.ControlKey); }
    }

    /// <summary>
    /// Hides the floating navigator, then lets OnCommitted show a modal editor prefilled with the
    /// current value. A dialog result other than OK cancels and clears the selection.
    /// </summary>
    public void ShowEditor()
    {
      if (this.navigator != null)
      {
        this.navigator.HideFloating();
      }
      string fieldValue = GetFieldValue();
      Editor editor = new Editor(ActiveField, fieldValue, this.EditorFont);
      OnCommitted(editor, fieldValue);
    }

    public Size EditorDistanceToCursor
    {
      get { return this.editorDistanceToCursor; }
      set { this.editorDistanceToCursor = value; }
    }

    /// <summary>
    /// Names other than InvokeDiagnosticsDialog are ignored, and the result is always null. An open
    /// dialog is reused and brought forward; its Closed handler clears the field, so the next call
    /// builds a new one.
    /// </summary>
    public object Invoke(string method, object args)
    {
      if (method.Equals(InvokeDiagnosticsDialog))
      {
        if (paragraphDiagnosticsDialog == null)
        {
          paragraphDiagnosticsDialog = new ParagraphDiagnostics((Controller)controller, control, pageText);
          paragraphDiagnosticsDialog.Closed += new EventHandler(paragraphDiagnosticsDialog_Closed);
        }
        paragraphDiagnosticsDialog.Show();
        paragraphDiagnosticsDialog.Activate();
        paragraphDiagnosticsDialog.BringToFront();
      }
      return null;
    }

    public bool JumpToSelectedDataType
    {
      get { return this.jumpToSelectedDataType; }
      set { this.jumpToSelectedDataType = value; }
    }

    private void paragraphDiagnosticsDialog_Closed(object sender, EventArgs e)
    {
      paragraphDiagnosticsDialog = null;
    }

    protected void UpdateParagraph(IParagraph paragraph)
    {
      if (Image == null || control == null)
      {
        return;
      }
      UpdateRectangle(paragraph.Zone);
    }

    /// <summary>
    /// Converts a metric rectangle to image pixels and widens it by boxBorder + 5 on each side, so
    /// the margin added by InflateVisibleRect is covered. It then invalidates only that window
    /// area; with boxBorder 3 the margin is 8 pixels.
    /// </summary>
    protected void UpdateRectangle(Rectangle rect)
    {
      if (Image == null || control == null)
      {
        return;
      }
      rect = control.ImageTransformer.MetricToImagePixel(rect);
      rect.Inflate(boxBorder + 5, boxBorder + 5);
      Rectangle invalidateRect = control.ImageTransformer.ImagePixelToWindowPixel(rect);
      control.Invalidate(invalidateRect);
    }

    /// <summary>
    /// Resets the navigator and hover trackers, drops the whole selection and lays out the
    /// system-information boxes again. The control is repainted only when redraw is true and a
    /// control exists.
    /// </summary>
    protected void RefreshField(bool redraw)
    {
      navigatorDiff.Reset();
      pawStartDiff.Reset();
      this.pageText.Paragraphs.Clear();

      RefreshSystemInformationDataTypes();
      if (redraw && control != null)
      {
        control.Invalidate();
      }
    }

    /// <summary>
    /// Stacks the system-information text boxes as rows that span the image width. Their top edge
    /// follows the mouse when the cursor is over the image and is moved up so the whole stack fits
    /// in the client area. The top becomes the image's top edge when the cursor is in the control
    /// but above or below the image, and stays at the client top plus the border when the cursor is
    /// outside the control.
    /// </summary>
    protected void RefreshSystemInformationDataTypes()
    {
      if (pageText.TextFactory.SystemInformationResult != null 
        && pageText.TextFactory.SystemInformationResult.TextBoxes.Count > 0 
        && control != null && control.Image != null)
      {
        int borderInMetric = Image.PixelToMetric(boxBorder);
        int SystemInformationCount = pageText.TextFactory.SystemInformationResult.TextBoxes.Count;
        int controlWitdth = Image.Width - 2 * boxBorder - 1;
        int controlLeft = Image.MetricToPixel(borderInMetric);
        int rowHeight = Image.MetricToPixel(SystemInformationRowHeight);
        int diff = borderInMetric * 3;
        int controlTop = 0;
        controlTop = control.ClientRectangle.Top + borderInMetric;

        Point mousePos = control.PointToClient(Control.MousePosition);
        if (control.ClientRectangle.Contains(mousePos))
        {
          Point point = control.ViewTransformer.WindowPixelToImagePixel(mousePos);
          if (point.Y >= 0 && point.Y < control.Image.Height)
          {
            controlTop = mousePos.Y;
            // Height of the stack in window pixels: rows times (row height + gap) minus one gap,
            // times zoom. With 3 rows, row height 40, gap 9 and zoom 1, that gives 3 * 49 - 9 =
            // 138.
            int totalheight = Convert.ToInt32(((SystemInformationCount * (rowHeight + diff)) - diff) * control.GetZoom());
            if ((controlTop + totalheight) > control.ClientRectangle.Bottom)
            {
              controlTop = control.ClientRectangle.Bottom - totalheight - borderInMetric;
            }
          }
          else
          {
            controlTop = control.ViewTransformer.ImagePixelToWindowPixel(new Point(0, 0)).Y;
          }
        }

        Rectangle rectInPixel = control.WindowToImage(new Rectangle(controlLeft, controlTop, controlWitdth, rowHeight));
        // Only Y is taken from the window-to-image conversion; X and the width are set to
        // image-pixel values, so the rows span the image horizontally whatever the scroll
        // position.
        rectInPixel = new Rectangle(controlLeft, rectInPixel.Y, controlWitdth, rowHeight);
        Rectangle rectInMetric = Image.PixelToMetric(rectInPixel);

        foreach (TextBox textbox in pageText.TextFactory.SystemInformationResult.TextBoxes)
        {
          textbox.Box = rectInMetric;
          // Each following row moves down by one row height in metric units plus the gap.
          rectInMetric.Y += Image.PixelToMetric(rowHeight) + diff;
        }
      }
    }

    /// <summary>
    /// True during any left-button drag, or in multi mode when idle; a right press then cancels
    /// instead of starting a gesture.
    /// </summary>
    protected bool CanCancel
    {
      get
      {
        switch (trackType)
        {
          case TrackType.Lasso:
          case TrackType.PAW:
          case TrackType.UnPAW:
            return true;

          default:
            if (MultiMode)
            {
              return true;
            }
            else
            {
              return false;
            }
        }
      }
    }

    /// <summary>
    /// Undoes the drag in progress through its cancel handler and returns to None. When idle, it
    /// leaves multi mode and clears the selection through RefreshField.
    /// </summary>
    protected void Cancel()
    {
      switch (trackType)
      {
        case TrackType.Lasso:
          this.OnLassoCancel();
          trackType = TrackType.None;
          break;

        case TrackType.PAW:
          this.OnPAWCancel();
          trackType = TrackType.None;
          break;

        case TrackType.UnPAW:
          this.OnUnPAWCancel();
          trackType = TrackType.None;
          break;

        default:
          if (MultiMode)
          {
            this.MultiMode = false;
            RefreshField(true);
          }
          break;
      }
    }

    /// <summary>
    /// Always a single space; GetFieldValue places it between neighbours on the same line.
    /// </summary>
    public string GetSpaceBetweenParagraphs(IParagraph prev, IParagraph actual)
    {
      return " ";
    }

    /// <summary>
    /// Joins paragraphs in list order, putting a separator before every paragraph except the first.
    /// Neighbours on one line with a gap below WordSpaceTolerance get a space, and any other pair
    /// gets a newline. For example, "12" and "Main" on one line with gap 300 give "12 Main", and a
    /// following paragraph on the next line adds "\n" before its text. The result goes through
    /// FormatText with the active field, and an empty list formats an empty string.
    /// </summary>
    public string GetFieldValue()
    {
      StringBuilder sb = new System.Text.StringBuilder();
      IParagraph prev = null;
      foreach (IParagraph paragraph in this.pageText.Paragraphs)
      {
        if (sb.Length > 0)
        {
          if (prev != null && prev.SameLine(paragraph) && prev.SpaceBetween(paragraph) < this.WordSpaceTolerance)
          {
            sb.Append(GetSpaceBetweenParagraphs(prev, paragraph));
          }
          else
          {
            sb.Append("\n");
          }
        }
        sb.Append(paragraph.Text);
        prev = paragraph;
      }
      return FormatText(sb.ToString());
    }

    /// <summary>
    /// Metric bounding box of all selected zones, skipping empty ones; Rectangle.Empty when nothing
    /// is selected.
    /// </summary>
    public Rectangle GetFieldZone()
    {
      Rectangle zone = Rectangle.Empty;
      foreach (IParagraph paragraph in this.pageText.Paragraphs)
      {
        zone = CombineBox(zone, paragraph.Zone);
      }
      return zone;
    }

    /// <summary>
    /// Empty counts as "no box", because Rectangle.Union with Empty would stretch to the origin:
    /// Empty joined with (10,10,5,5) would give (0,0,15,15).
    /// </summary>
    protected Rectangle CombineBox(Rectangle box1, Rectangle box2)
    {
      if (box2.Equals(Rectangle.Empty))
      {
        return box1;
      }
      else
      {
        if (box1.Equals(Rectangle.Empty))
        {
          return box2;
        }
        else
        {
          return Rectangle.Union(box1, box2);
        }
      }
    }

    public string FormatText(string text)
    {
      return this.FormatText(text, this.ActiveField);
    }

    /// <summary>
    /// A null field leaves the text unchanged.
    /// </summary>
    public string FormatText(string text, IField field)
    {
      if (field != null)
      {
        text = BELRAVEL.Data.Paragraphs.Format.FieldFormat.Format(text, field);
      }
      return text;
    }

    /// <summary>
    /// Computes values for any Page, not only the displayed one, from its raw XML text lines. The
    /// data-type values come first, then the system-information values, in box order; pages of
    /// another IPage type return null.
    /// </summary>
    public string[] GetDataTypeValues(IPage page, IDataType[] dataTypes)
    {
      Page belravelRawPage = page as Page;
      if (belravelRawPage == null)
      {
        return null;
      }

      DataTypeSource source = new DataTypeSource(Lines.FromXml(belravelRawPage.Text.Raw.Data));
      DataTypeResult dataTypeResult = new DataTypeResult(belravelRawPage, source, dataTypes);
      List<TextBox> dataTypeTextBoxes = dataTypeResult.TextBoxes;
      List<string> result = new List<string>(dataTypeTextBoxes.Count);
      foreach (TextBox tb in dataTypeTextBoxes)
      {
        result.Add(tb.Text);
      }

      SystemInformationResult systemInformationResult = new SystemInformationResult();
      systemInformationResult.Recalc(page, dataTypes);
      foreach (TextBox tb in systemInformationResult.TextBoxes)
      {
        result.Add(tb.Text);
      }
      return result.ToArray();
    }

    /// <summary>
    /// True only when both results together hold exactly one text box, and the out value stays null
    /// otherwise. It returns early when the system-information result alone already has more than
    /// one box.
    /// </summary>
    private bool ExistsOneDataType(out TextBox textbox)
    {
      textbox = null;
      ArrayList dataTypeTextBoxes = new ArrayList();
      if (pageText.TextFactory.SystemInformationResult != null)
      {
        dataTypeTextBoxes.AddRange(pageText.TextFactory.SystemInformationResult.TextBoxes);
      }
      if (dataTypeTextBoxes.Count > 1)
      {
        return false;
      }
      if (pageText.TextFactory.DataTypeResult != null)
      {
        dataTypeTextBoxes.AddRange(pageText.TextFactory.DataTypeResult.TextBoxes);
      }
      if (dataTypeTextBoxes.Count > 1)
      {
        return false;
      }
      if (dataTypeTextBoxes.Count == 1)
      {
        textbox = (TextBox)dataTypeTextBoxes[0];
      }
      return (textbox != null);
    }

    /// <summary>
    /// Scrolls so the window point lands in the middle of the client area. With an 800x600 client
    /// and the point (1000, 700), the window point (600, 400) is converted to image pixels and then
    /// to a scroll position.
    /// </summary>
    private void ScrollTo(Point middlePoint)
    {
      int heightMiddle = control.ClientRectangle.Height / 2;
      int withMiddle = control.ClientRectangle.Width / 2;
      int ytarget = middlePoint.Y - heightMiddle;
      int xtarget = middlePoint.X - withMiddle;
      ITransformer transformer = control.ImageTransformer;
      Point scrollP = transformer.WindowPixelToImagePixel(new Point(xtarget, ytarget));
      control.AutoScrollPosition = transformer.ImagePixelToScrollPosition(scrollP);
    }

    /// <summary>
    /// Moves the mouse cursor to the center of the one data-type box, if there is exactly one. When
    /// that center lies outside the client area, the view scrolls first and the center is computed
    /// again, because scrolling changes window coordinates. A box that is zero-sized in the window
    /// does nothing.
    /// </summary>
    [ExecutionAccess]
    internal void TryToJumpToSelectedDataType()
    {
      TextBox textbox;
      if (ExistsOneDataType(out textbox))
      {
        ITransformer transformer = control.ImageTransformer;
        Rectangle windowsPixel = transformer.ImagePixelToWindowPixel(transformer.MetricToImagePixel(textbox.Box));
        if (windowsPixel.Width == 0 || windowsPixel.Height == 0)
        {
          return;
        }

        pawStartDiff.Reset();
        Point wantedPoint = new Point(windowsPixel.Left + windowsPixel.Width / 2, windowsPixel.Top + windowsPixel.Height / 2);
        // Task 100320: jump in visible Rectangle, adjust scroller
        Rectangle scrollControlSize = control.ClientRectangle;
        if (!scrollControlSize.Contains(wantedPoint))
        {
          ScrollTo(wantedPoint);
          windowsPixel = transformer.ImagePixelToWindowPixel(transformer.MetricToImagePixel(textbox.Box));
          wantedPoint = new Point(windowsPixel.Left + windowsPixel.Width / 2, windowsPixel.Top + windowsPixel.Height / 2);
        }
        Win32.POINT p = new Win32.POINT();
        p.x = wantedPoint.X;
        p.y = wantedPoint.Y;
        // Cursor.Position expects screen coordinates; if the conversion fails, the cursor stays
        // where it is.
        if (Win32.ClientToScreen(control.Handle, ref p))
        {
          System.Windows.Forms.Cursor.Position = new Point(p.x, p.y);
        }
      }
    }

    /// <summary>
    /// Every highlight is drawn boxBorder pixels larger on each side than the zone itself.
    /// </summary>
    public Rectangle InflateVisibleRect(Rectangle rect)
    {
      rect.Inflate(boxBorder, boxBorder);
      return rect;
    }

    /// <summary>
    /// Paints in layers, each later layer on top. System-information rows get a white background, a
    /// data-type tint unless selected, and their text. Unselected data-type boxes get the same
    /// tint. Selected paragraphs get the selected color, except the hover paragraph, which gets the
    /// select color unless a tool is active. The lasso frame is drawn last.
    /// </summary>
    private void control_PaintAfterImage(ImageControl Control, Graphics PaintGraphics, PaintEventArgs e)
    {
      if (!Ready)
      {
        return;
      }

      if (pageText.TextFactory.SystemInformationResult != null && pageText.TextFactory.SystemInformationResult.TextBoxes.Count > 0)
      {
        foreach (TextBox TextBox in pageText.TextFactory.SystemInformationResult.TextBoxes)
        {
          Rectangle window = InflateVisibleRect(DocumentToWindow(TextBox.Box));
          PaintGraphics.FillRectangle(Brushes.White, window);
          // A selected system-information box shows only the selected fill painted later, not the
          // data-type tint.
          if (!pageText.Paragraphs.Contains(TextBox))
          {
            PaintGraphics.FillRectangle(brushDataType, window);
          }
          StringFormat format = new StringFormat();
          format.LineAlignment = StringAlignment.Center;
          format.Alignment = StringAlignment.Center;
          format.FormatFlags = StringFormatFlags.NoWrap;
          format.Trimming = StringTrimming.EllipsisPath;
          System.Drawing.Point point1 = new Point(window.Width, window.Height);
          // Font height is the row height in pixels minus 16 (40 / 5 * 2 in integer arithmetic); a
          // 50-pixel row gives 34, and a negative result becomes 10.
          int szySize = point1.Y - SystemInformationRowHeight / 5 * 2;
          if (szySize < 0)
          {
            szySize = 10;
          }
          using (System.Drawing.Font font = new System.Drawing.Font(BELRAVEL.GUI.Drawing.Font.Message.FontFamily, szySize, FontStyle.Regular, GraphicsUnit.Pixel))
          {
            // Row text is drawn only when the image is upright or upside down (angle 0 or 180).
            if ((this.Image.Angle == 0) || (this.Image.Angle == 180))
            {
              PaintGraphics.DrawString(TextBox.Text, font, System.Drawing.SystemBrushes.ControlText,
                DocumentToWindow(TextBox.Box), format);
            }
          }
        }
      }

      if (pageText.TextFactory.DataTypeResult != null)
      {
        foreach (TextBox TextBox in pageText.TextFactory.DataTypeResult.TextBoxes)
        {
          if (!pageText.Paragraphs.Contains(TextBox))
          {
            PaintGraphics.FillRectangle(brushDataType, InflateVisibleRect(DocumentToWindow(TextBox.Box)));
          }
        }
      }

      foreach (IParagraph paragraph in pageText.Paragraphs)
      {
        if (this.actualPAWParagraph != paragraph)
        {
          PaintGraphics.FillRectangle(brushSelected, InflateVisibleRect(DocumentToWindow(paragraph.Zone)));
        }
      }

      if (!toolActive)
      {
        if (this.actualPAWParagraph != null)
        {
          PaintGraphics.FillRectangle(brushSelect, InflateVisibleRect(DocumentToWindow(this.actualPAWParagraph.Zone)));
        }
      }

      if (pointLassoMouseDownStartForm != Point.Empty && pointLassoMouseDownActualForm != Point.Empty)
      {
        Point P1 = DocumentToWindow(pointLassoMouseDownStartForm);
        Point P2 = DocumentToWindow(pointLassoMouseDownActualForm);

        Rect lassoRect = new Rect(P1, P2);

        PaintGraphics.DrawRectangle(lassoPen, InflateVisibleRect(lassoRect.Rectangle));
      }
    }

    /// <summary>
    /// Handles a press in a fixed order. A middle press during a drag may start drag-and-drop. The
    /// press point becomes the navigator's reference. A right press saves the context menu, then
    /// cancels or starts a gesture. A press outside the image only takes focus. A left press starts
    /// UnPAW over a selected paragraph, PAW over a hovered one, and a lasso otherwise.
    /// </summary>
    private void control_MouseDown(object sender, MouseEventArgs e)
    {
      if (IsDragAllowed && e.Button == MouseButtons.Middle)
      {
        if (this.DoDragDrop())
        {
          return;
        }
      }

      navigatorDiff.Start(new Point(e.X, e.Y));

      if (e.Button == MouseButtons.Right)
      {
        // Saved so control_MouseUp can restore it after a gesture or cancel has cleared it to stop
        // the menu from opening.
        contextMenuStrip = this.scecontrol.ContextMenuStrip;
      }

      if (this.control != null && this.ActivePage != null && e.Button == MouseButtons.Right)
      {
        if (this.CanCancel)
        {
          this.Cancel();
        }
        else
        {
          this.OnGestureBegin(new Point(e.X, e.Y));
          trackType = TrackType.Gesture;
        }
        return;
      }

      // A press outside the image gives the image control focus, so key events reach this adapter.
      if (!IsCursorOverImage)
      {
        // Task 98916
        if (this.scecontrol != null)
        {
          this.scecontrol.ImageControl.Focus();
        }
        return;
      }

      if (Ready && EnableTextSelection && e.Button == MouseButtons.Left)
      {
        Point point = new Point(e.X, e.Y);

        if (actualUnPAWParagraph != null)
        {
          this.OnUnPAWBegin(point);
          trackType = TrackType.UnPAW;
        }
        else if (actualPAWParagraph != null)
        {
          this.OnPAWBegin(point);
          trackType = TrackType.PAW;
        }
        else
        {
          this.OnLassoBegin(point);
          trackType = TrackType.Lasso;
        }
      }
      else
      {
        UpdateNavigator();
      }
    }

    private void control_MouseMove(object sender, MouseEventArgs e)
    {
      this.MouseMove(new Point(e.X, e.Y));
    }

    /// <summary>
    /// Routes the move to the handler of the current drag or to hover handling. The navigator is
    /// fully updated only after moving more than 2 from its last reference and is merely
    /// repositioned otherwise.
    /// </summary>
    private void MouseMove(Point point)
    {
      switch (trackType)
      {
        case TrackType.Gesture:
          this.OnGestureMove(point);
          break;

        case TrackType.Lasso:
          this.OnLassoMove(point);
          break;

        case TrackType.PAW:
          this.OnPAWMove(point);
          break;

        case TrackType.UnPAW:
          this.OnUnPAWMove(point);
          break;

        default:
          this.OnMouseMove(point);
          break;
      }

      if (this.navigatorDiff.IsDiff(point, 2) && this.Ready)
      {
        navigatorDiff.Start(point);
        UpdateNavigator();
      }
      else
      {
        NavigatorMoveSmart();
      }
    }

    /// <summary>
    /// forceMove is true only for this one call, so OnLassoMove recomputes even when the point has
    /// not changed; finally resets it if the call throws.
    /// </summary>
    private void MouseMove(Point point, bool force)
    {
      try
      {
        this.forceMove = true;
        this.MouseMove(point);
      }
      finally
      {
        this.forceMove = false;
      }
    }

    /// <summary>
    /// A right release ends a gesture, clears the drag state and puts back the saved context menu
    /// if something cleared it. A left release finishes the lasso, PAW or UnPAW drag.
    /// </summary>
    private void control_MouseUp(object sender, MouseEventArgs e)
    {
      if (e.Button == MouseButtons.Right)
      {
        if (this.trackType == TrackType.Gesture)
        {
          this.OnGestureEnd(new Point(e.X, e.Y));
        }
        trackType = TrackType.None;
        if (this.scecontrol.ContextMenuStrip == null)
        {
          this.scecontrol.ContextMenuStrip = contextMenuStrip;
        }
      }

      if (e.Button == MouseButtons.Left)
      {
        switch (trackType)
        {
          case TrackType.Lasso:
            this.OnLassoEnd(new Point(e.X, e.Y));
            break;

          case TrackType.PAW:
            this.OnPAWEnd(new Point(e.X, e.Y));
            break;

          case TrackType.UnPAW:
            this.OnUnPAWEnd(new Point(e.X, e.Y));
            break;
        }
        trackType = TrackType.None;
      }
      this.UpdateNavigator();
    }

    /// <summary>
    /// With AutoEditMode, a typed character opens the editor with that character as its text and
    /// the caret after it; the live key checks exclude Ctrl, Escape, Enter, Backspace and Tab.
    /// Enter while idle selects the hovered paragraph as a click would.
    /// </summary>
    private void control_KeyPress(object sender, KeyPressEventArgs e)
    {
      if (AutoEditMode && !Win32.IsKeyPressed(Win32.VK_CONTROL) && !Win32.IsKeyPressed(Win32.VK_ESCAPE)
        && !Win32.IsKeyPressed(Win32.VK_RETURN)
        && !Win32.IsKeyPressed(Win32.VK_BACK) && !Win32.IsKeyPressed(Win32.VK_TAB))
      {
        this.MultiMode = false;
        Editor editor = new Editor(ActiveField, e.KeyChar.ToString(), this.EditorFont);
        editor.EditCtrl.SelectionStart = 1;
        editor.EditCtrl.SelectionLength = 0;
        this.OnCommitted(editor, null);
      }
      else if (Win32.IsKeyPressed(Win32.VK_RETURN) && trackType == TrackType.None)
      {
        // OnPAWBegin and OnPAWEnd do not read the point; the paragraph comes from the hover state.
        Point p = Control.MousePosition;
        this.OnPAWBegin(p);
        trackType = TrackType.PAW;
        this.OnPAWEnd(p);
        trackType = TrackType.None;
        this.control.Invalidate();
      }
    }

    /// <summary>
    /// Returns false for an empty value, so the caller goes on with normal key or mouse handling.
    /// </summary>
    private bool DoDragDrop()
    {
      string fieldValue = this.GetFieldValue();
      if (string.IsNullOrEmpty(fieldValue))
      {
        return false;
      }
      DoDragDrop(fieldValue);
      return true;
    }

    /// <summary>
    /// Disables each enabled navigator label so the navigator stays still, and resets all drag and
    /// lasso state before the modal drag loop. Refresh repaints at once so the highlights of the
    /// interrupted drag disappear first.
    /// </summary>
    private void DoDragDrop(string value)
    {
      List<INavigatorLabel> labelEnabled = new List<INavigatorLabel>();
      foreach (INavigatorLabel label in this.navigator.Labels)
      {
        if (label.Enable)
        {
          labelEnabled.Add(label);
          label.Enable = false; // disable move of the cursor
        }
      }
      TrackType tt = this.trackType;
      this.trackType = TrackType.None;
      MultiMode = false;
      actualPAWParagraph = null;
      this.actualParagraphs = null;
      pointLassoMouseDownStart = Point.Empty;
      pointLassoMouseDownStartForm = Point.Empty;
      pointLassoMouseDownActualForm = Point.Empty;
      rectLassoActualForm = Rectangle.Empty;
      rectLassoActualParagraphsForm = Rectangle.Empty;
      try
      {
        this.control.Refresh();
        DragDropEffects allowedEffects = DragDropEffects.All;
        DragDropEffects result = this.scecontrol.DoDragDrop(value, allowedEffects);
        // Nothing was dropped: the saved drag type is restored so Cancel can run, after the
        // selection has been cleared. A drop somewhere commits the value as usual.
        if (result == DragDropEffects.None)
        {
          if (this.belravelConfiguration != null && this.belravelConfiguration.Fields.Count > 0)
          {
            this.trackType = tt;
            this.pageText.Paragraphs.Clear();
            this.Cancel();
          }
        }
        else
        {
          this.OnCommitted();
        }
      }
      finally
      {
        // The finally block re-enables every label, even if the drag throws.
        foreach (INavigatorLabel label in this.navigator.Labels)
        {
          label.Enable = true; // enable move of the cursor
        }
      }
    }

    private bool IsDragAllowed
    {
      get { return enableDragDrop && this.trackType != TrackType.None; }
    }

    /// <summary>
    /// Handles keys in a fixed order. Space drags the value out during a drag, and Ctrl+Alt+F1
    /// opens diagnostics. Escape cancels and then falls through. Shift starts multi mode, F2 opens
    /// the editor, and Ctrl with plus, minus or 0 changes the zoom by 0.01 or fits the image to the
    /// window.
    /// </summary>
    private void control_KeyDown(object sender, KeyEventArgs e)
    {
      if (IsDragAllowed && e.KeyCode == System.Windows.Forms.Keys.Space && this.DoDragDrop())
      {
        return;
      }

      // For testing the Lannevia during Runtime
      if (e.KeyCode == System.Windows.Forms.Keys.F1 && e.Control && e.Alt)
      {
        Invoke(StandardAdapter.InvokeDiagnosticsDialog, null);
        return;
      }

      if (e.KeyCode == System.Windows.Forms.Keys.Escape)
      {
        this.Cancel();
      }

      // Key-down repeats while Shift is held; the !MultiMode test makes only the first press
      // record the starting value that control_KeyUp compares with.
      if (e.KeyCode == System.Windows.Forms.Keys.ShiftKey && !this.MultiMode)
      {
        if (this.control.Image != null)
        {
          this.MultiMode = true;
          this.multiModeBeginText = this.GetFieldValue();
        }
      }
      else if (e.KeyCode == System.Windows.Forms.Keys.F2)
      {
        if (this.control.Image != null)
        {
          this.ShowEditor();
        }
      }
      else if (e.Control)
      {
        // Any Ctrl combination drops the tentative hover selection first.
        OnPAWLeave();
        if (e.KeyCode == System.Windows.Forms.Keys.Add || e.KeyCode == System.Windows.Forms.Keys.Oemplus)
        {
          this.control.SetZoom(this.control.GetZoom() + 0.01f);
        }
        else if (e.KeyCode == System.Windows.Forms.Keys.Subtract || e.KeyCode == System.Windows.Forms.Keys.OemMinus)
        {
          this.control.SetZoom(this.control.GetZoom() - 0.01f);
        }
        else if (e.KeyCode == System.Windows.Forms.Keys.NumPad0 || e.KeyCode == System.Windows.Forms.Keys.D0)
        {
          this.control.FitStyle = FitStyle.FitToWindowStyle;
        }
      }
    }

    /// <summary>
    /// When Shift is released without a left drag, the value is committed only if it differs from
    /// the value at Shift press, and multi mode ends. During a left drag, multi mode ends and a
    /// forced move replays the drag in single mode, so a lasso drops earlier selections; the later
    /// release then commits.
    /// </summary>
    private void control_KeyUp(object sender, KeyEventArgs e)
    {
      if (e.KeyCode == System.Windows.Forms.Keys.ShiftKey)
      {
        if (MultiMode)
        {
          if (Control.MouseButtons != MouseButtons.Left)
          {
            if (this.GetFieldValue() != multiModeBeginText)
            {
              this.OnCommitted();
            }
            MultiMode = false;
          }
          else
          {
            this.MultiMode = false;
            this.MouseMove(this.control.PointToClient(Control.MousePosition), true);
            this.control.Invalidate();
          }
        }
      }
      if (e.KeyCode == System.Windows.Forms.Keys.ControlKey)
      {
        // Releasing Ctrl ends LassoExactMode, so hover handling reruns at once instead of waiting
        // for the next move.
        MouseMove(control.PointToClient(Control.MousePosition));
      }
    }

    /// <summary>
    /// Marking an Alt release as handled keeps it from activating the window menu while the control
    /// or one of its children has focus; Alt also serves as a modifier for the wheel and for
    /// commit-with-editor.
    /// </summary>
    private void preventAltUpKeyboardHook_KeyUp(object sender, KeyboardHookKeyEventArgs e)
    {
      if (this.scecontrol.ContainsFocus && e.KeyCode == System.Windows.Forms.Keys.Menu)
      {
        e.Handled = true;
      }
    }

    /// <summary>
    /// Handles the wheel by modifier. Ctrl+Alt scrolls horizontally, Alt moves to the next or
    /// previous field, and Ctrl zooms by 0.04 per notch. Without modifiers, scrolling up at the top
    /// edge goes to the previous page and scrolling down at the bottom edge goes to the next page;
    /// the wheel is left unhandled otherwise.
    /// </summary>
    private void control_MouseWheelEx(ImageControl Control, HandledEventHandler e)
    {
      System.Windows.Forms.MouseEventArgs args = (System.Windows.Forms.MouseEventArgs)e.EventArgs;
      bool bCntrl = Win32.IsKeyPressed(Win32.VK_CONTROL);
      bool bAlt = Win32.IsKeyPressed(Win32.VK_ALT);

      if (bCntrl && bAlt)
      {
        // AutoScrollPosition reads back negative offsets but is set with positive ones, hence
        // Math.Abs. For example, reading (-120, -300) with delta 120 sets (240, 300).
        int lXSlider = Math.Abs(control.AutoScrollPosition.X) + args.Delta;
        Point ptSlider = new Point(lXSlider, Math.Abs(control.AutoScrollPosition.Y));
        control.AutoScrollPosition = ptSlider;
        e.Handled = true;
        return;
      }

      // Scroll from field to field
      if (bAlt)
      {
        if (args.Delta > 0)
        {
          controller.NextField();
        }
        else
        {
          controller.PrevField();
        }
        e.Handled = true;
        return;
      }

      // Zoom in/out
      if (bCntrl)
      {
        if (args.Delta < 0)
        {
          control.SetZoom(control.GetZoom() - 0.04f);
        }
        else
        {
          control.SetZoom(control.GetZoom() + 0.04f);
        }
        e.Handled = true;
        return;
      }

      // Scroll BMP
      if (control.Image != null)
      {
        ITransformer transformer = control.ViewTransformer;
        Point bottomLeft = transformer.ImagePixelToScrollPosition(transformer.WindowPixelToImagePixel(new Point(0, control.Height)));
        Point scrollPosition = control.AutoScrollPosition;
        if (scrollPosition.Y == 0 && args.Delta > 0)
        {
          IPage prevActivePage = this.controller.ActivePage;
          this.controller.PrevPage();
          // At the first or last page the controller keeps the page, so the event stays unhandled
          // and normal scrolling applies.
          if (prevActivePage != this.controller.ActivePage)
          {
            control.AutoScrollPosition = new Point(-scrollPosition.X, Int32.MinValue);
            e.Handled = true;
          }
        }
        else if (bottomLeft.Y >= control.AutoScrollMinSize.Height && args.Delta < 0)
        {
          IPage prevActivePage = this.controller.ActivePage;
          this.controller.NextPage();
          if (prevActivePage != this.controller.ActivePage)
          {
            control.AutoScrollPosition = new Point(-scrollPosition.X, 0);
            e.Handled = true;
          }
        }
      }
    }

    private void control_MouseEnter(object sender, EventArgs e)
    {
    }

    /// <summary>
    /// The hover selection is dropped only when idle, so a drag that leaves the control keeps its
    /// state.
    /// </summary>
    private void control_MouseLeave(object sender, EventArgs e)
    {
      if (this.trackType == TrackType.None)
      {
        OnPAWLeave();
      }
      this.navigatorTimer.Stop();
      this.navigator.Hide();
    }

    private void control_GotFocus(object sender, EventArgs e)
    {
      Point position = control.PointToClient(Control.MousePosition);
      if (this.control.ClientRectangle.Contains(position))
      {
        this.navigator.Hide();
        this.navigator.MoveSmart();
      }
    }

    /// <summary>
    /// While a tool is active, the navigator is hidden and the hover paragraph is not painted,
    /// because the paint handler checks toolActive.
    /// </summary>
    private void control_ToolChange(ImageControl Control, ToolChangeEventArgs e)
    {
      this.toolActive = e.Active;
      if (this.toolActive)
      {
        this.UpdateNavigator(true);
      }
      else
      {
        this.navigator.Hide();
      }
    }

    /// <summary>
    /// Metric zone to image pixels, then into the rotated display orientation; the input comes back
    /// unchanged when not Ready.
    /// </summary>
    private Rectangle DocumentToWindow(Rectangle box)
    {
      if (!Ready)
      {
        return box;
      }

      Rectangle window = Image.MetricToPixel(box);
      window = Image.TransformToRotated(window);

      return window;
    }

    private Point DocumentToWindow(Point point)
    {
      if (!Ready)
      {
        return point;
      }

      Point window = Image.MetricToPixel(point);
      window = Image.TransformToRotated(window);

      return window;
    }

    private Point WindowToDocument(Point point)
    {
      if (!Ready)
      {
        return point;
      }

      point = Image.TransformToRotated(point);
      return Image.PixelToMetric(point);
    }

    /// <summary>
    /// Holding Alt at commit time opens the editor so the value can be checked; the selection zone
    /// is passed as both the zone and the mouse zone.
    /// </summary>
    protected virtual void OnCommitted()
    {
      string fieldValue = this.GetFieldValue();
      Rectangle zone = this.GetFieldZone();
      Editor editor = null;
      if (Win32.IsKeyPressed(Win32.VK_ALT))
      {
        editor = new Editor(ActiveField, fieldValue, this.EditorFont);
      }
      this.OnCommitted(editor, fieldValue, zone, zone);
    }

    /// <summary>
    /// A lasso commit. A click or tiny drag (both sides at most 40 metric units) that selected
    /// nothing is ignored: an empty 30x20 does nothing, while an empty 60x20 commits an empty value
    /// with the mouse rectangle as its zone.
    /// </summary>
    protected virtual void OnCommitted(Rectangle mouseZone)
    {
      string fieldValue = GetFieldValue();
      int tooSmalldimensionInMetric = 40; // dimensions where forms with 0 Pixels removed
      if (string.IsNullOrEmpty(fieldValue) && (mouseZone.Width <= tooSmalldimensionInMetric && mouseZone.Height <= tooSmalldimensionInMetric))
      {
        return;
      }
      Rectangle zone = this.GetFieldZone();
      if (zone.IsEmpty)
      {
        zone = mouseZone;
      }
      Editor editor = null;
      if (Win32.IsKeyPressed(Win32.VK_ALT))
      {
        editor = new Editor(ActiveField, fieldValue, this.EditorFont);
      }
      this.OnCommitted(editor, fieldValue, zone, mouseZone);
    }

    protected virtual void OnCommitted(Editor editor, string fieldValue)
    {
      OnCommitted(editor, fieldValue, Rectangle.Empty, Rectangle.Empty);
    }

    /// <summary>
    /// With an editor, a dialog result other than OK cancels, clears the selection and stops. OK
    /// takes the edited text, formatted if FormatEditText is set. After raising Committed,
    /// pawStartDiff restarts at the current screen position, which OnPAWMoveOver measures against.
    /// If a handler switched the field, the cursor may jump to that field's single data-type box.
    /// </summary>
    protected virtual void OnCommitted(Editor editor, string fieldValue, Rectangle zone, Rectangle mouseZone)
    {
      // Built before the event so handlers receive results tied to the current pageText.
      ResultManager results = new ResultManager(this.pageText);
      if (editor != null)
      {
        editor.DistanceToCursor = EditorDistanceToCursor;
        DialogResult result = editor.ShowDialog(Win32Window.TopLevelWindow);
        control.Focus();
        if (result != DialogResult.OK)
        {
          Cancel();
          this.pageText.Paragraphs.Clear();
          this.control.Invalidate();
          return;
        }
        fieldValue = editor.FieldText;
        if (FormatEditText)
        {
          fieldValue = this.FormatText(fieldValue);
        }
      }

      IField localActiveField = ActiveField;  // Task 130771 take care: Committed changes ActiveField!
      if (Committed != null)
      {
        Committed(this, new CommittedEventArgs(fieldValue, zone, mouseZone, results));
      }

      pawStartDiff.Start(Control.MousePosition);
      if (localActiveField != null && ActiveField != null && ActiveField.Id != localActiveField.Id && JumpToSelectedDataType)
      {
        TryToJumpToSelectedDataType();
      }
      UpdateNavigator();
    }

    protected virtual void OnGesture(GestureType type)
    {
      if (Gestures != null)
      {
        Gestures(this, new GestureEventArgs(type));
      }
    }

    /// <summary>
    /// Records the start point in metric units; outside multi mode the previous selection is
    /// dropped at once.
    /// </summary>
    protected virtual void OnLassoBegin(Point point)
    {
      pointLassoMouseDownStart = FormToImage(point);
      pointLassoMouseDownStartForm = pointLassoMouseDownStart;
      pointLassoMouseDownActualForm = pointLassoMouseDownStart;
      rectLassoActualForm = Rectangle.Empty;
      rectLassoActualParagraphsForm = Rectangle.Empty;

      if (!MultiMode)
      {
        this.pageText.Paragraphs.Clear();
        this.control.Invalidate();
      }
    }

    /// <summary>
    /// Skips moves under 1 metric unit unless forced. In single mode all paragraphs are cleared,
    /// while in multi mode only those added by the previous move are removed. FindParagraphs then
    /// reselects everything in the current rectangle, so shrinking the lasso deselects. Only newly
    /// added paragraphs are recorded, so earlier multi-mode selections survive a cancel. The area
    /// of the previous frame and its paragraphs, widened by the border, is invalidated.
    /// </summary>
    protected virtual void OnLassoMove(Point point)
    {
      Point lastPoint = pointLassoMouseDownActualForm;
      Point currentPoint = FormToImage(point);
      pointLassoMouseDownActualForm = currentPoint;
      if (!forceMove && Math.Abs(lastPoint.X - currentPoint.X) < 1 &&
        Math.Abs(lastPoint.Y - currentPoint.Y) < 1)
      {
        return;
      }

      // The border is converted from pixels to metric because all lasso rectangles are metric.
      int iBoxBorderImage = this.Image.PixelToMetric(this.boxBorder);

      Rectangle lastRect = new Rect(pointLassoMouseDownStart, lastPoint).Rectangle;
      Rectangle currentRect = new Rect(pointLassoMouseDownStart, currentPoint).Rectangle;

      if (!MultiMode)
      {
        this.pageText.Paragraphs.Clear();
      }
      else
      {
        if (actualParagraphs != null && this.pageText.Paragraphs.Any())
        {
          foreach (IParagraph paragraph in actualParagraphs)
          {
            this.pageText.Paragraphs.Remove(paragraph);
          }
        }
      }

      Rectangle rectParagraphsForm = currentRect;

      actualParagraphs = null;

      List<IParagraph> paragraphs = this.pageText.Factories.FindParagraphs(currentRect, this.LassoExactMode);

      if (paragraphs != null)
      {
        actualParagraphs = new List<IParagraph>();
        foreach (IParagraph paragraph in paragraphs)
        {
          rectParagraphsForm = this.UnionRect(rectParagraphsForm, paragraph.Zone);
          if (this.pageText.Paragraphs.Contains(paragraph) == false)
          {
            this.InsertParagraphSorted(paragraph);
            actualParagraphs.Add(paragraph);
          }
        }
      }

      Rectangle rectInvalidate = this.UnionRect(rectLassoActualForm, lastRect);
      rectInvalidate.Inflate(iBoxBorderImage, iBoxBorderImage);
      rectParagraphsForm.Inflate(iBoxBorderImage, iBoxBorderImage);

      this.UpdateRectangle(rectInvalidate);
      // Kept so the next move can invalidate the area these paragraphs and this frame cover.
      rectLassoActualForm = rectParagraphsForm;
    }

    /// <summary>
    /// Removes only this drag's paragraphs and clears the context menu, so the right press that
    /// cancelled does not open it; control_MouseUp puts it back.
    /// </summary>
    protected virtual void OnLassoCancel()
    {
      if (actualParagraphs != null && this.pageText.Paragraphs.Any())
      {
        foreach (IParagraph paragraph in actualParagraphs)
        {
          this.pageText.Paragraphs.Remove(paragraph);
        }
      }
      pointLassoMouseDownStart = Point.Empty;
      pointLassoMouseDownStartForm = Point.Empty;
      pointLassoMouseDownActualForm = Point.Empty;
      rectLassoActualForm = Rectangle.Empty;
      rectLassoActualParagraphsForm = Rectangle.Empty;
      actualParagraphs = null;

      this.control.Invalidate();
      this.scecontrol.ContextMenuStrip = null;
      this.UpdateNavigator();
    }

    /// <summary>
    /// Builds the normalized rectangle from press to release and clears the lasso state before
    /// committing. In multi mode nothing is committed; the Shift release does that.
    /// </summary>
    protected virtual void OnLassoEnd(Point point)
    {
      Point currentPoint = FormToImage(point);
      Rect mouseRect = new Rect(pointLassoMouseDownStart, currentPoint);
      mouseRect.Normalize();

      this.actualPAWParagraph = null;
      this.actualParagraphs = null;
      pointLassoMouseDownStart = Point.Empty;
      pointLassoMouseDownStartForm = Point.Empty;
      pointLassoMouseDownActualForm = Point.Empty;
      rectLassoActualForm = Rectangle.Empty;
      rectLassoActualParagraphsForm = Rectangle.Empty;

      this.control.Invalidate();
      if (!this.MultiMode)
      {
        this.OnCommitted(mouseRect.Rectangle);
      }
    }

    /// <summary>
    /// The hovered paragraph is already in the list. In single mode the list is reduced to it
    /// alone. It is recorded as the drag's first paragraph so a cancel removes it, and clearing
    /// actualPAWParagraph keeps it from being removed as a hover paragraph.
    /// </summary>
    protected virtual void OnPAWBegin(Point point)
    {
      if (!MultiMode)
      {
        this.pageText.Paragraphs.Clear();
        if (actualPAWParagraph != null)
        {
          AddParagraph(actualPAWParagraph);
        }
      }
      actualParagraphs = new List<IParagraph>() { actualPAWParagraph };
      actualPAWParagraph = null;

      this.control.Invalidate();
    }

    protected virtual void OnPAWCancel()
    {
      if (actualParagraphs != null && this.pageText.Paragraphs.Any())
      {
        foreach (IParagraph paragraph in actualParagraphs)
        {
          this.pageText.Paragraphs.Remove(paragraph);
        }
      }
      pointLassoMouseDownStart = Point.Empty;
      actualParagraphs = null;

      this.control.Invalidate();
      this.scecontrol.ContextMenuStrip = null;
      this.UpdateNavigator();
    }

    /// <summary>
    /// Adds each paragraph the drag crosses within the border tolerance; paragraphs already
    /// selected are skipped.
    /// </summary>
    protected virtual void OnPAWMove(Point point)
    {
      if (actualParagraphs == null)
      {
        return;
      }

      IParagraph newParagraph = this.pageText.Factories.FindParagraph(this.FormToImage(point), BoxBorderImage());
      if (newParagraph == null)
      {
        return;
      }

      if (this.pageText.Paragraphs.Contains(newParagraph) == false)
      {
        this.AddParagraph(newParagraph);
        actualParagraphs.Add(newParagraph);
      }
      UpdateParagraph(newParagraph);
    }

    /// <summary>
    /// Waits until the mouse has moved PAWAfterMouseMove since the last reset. A selected paragraph
    /// under the cursor becomes the UnPAW candidate when no hover paragraph exists. An unselected
    /// one replaces the previous hover paragraph in the list, and the navigator is refreshed to
    /// show it.
    /// </summary>
    protected virtual void OnPAWMoveOver(IParagraph newParagraph)
    {
      if (PAWAfterMouseMove > 0 && pawStartDiff.IsDiff(Control.MousePosition, PAWAfterMouseMove) == false)
      {
        return;
      }
      pawStartDiff.Reset();

      if (this.pageText.Paragraphs.Contains(newParagraph))
      {
        if (actualPAWParagraph == null)
        {
          actualUnPAWParagraph = newParagraph;
        }
      }
      else
      {
        if (this.actualPAWParagraph != null)
        {
          this.pageText.Paragraphs.RemoveEqual(actualPAWParagraph);
          UpdateParagraph(actualPAWParagraph);
        }

        this.AddParagraph(newParagraph);
        actualPAWParagraph = newParagraph;
        this.UpdateNavigator(true);
      }
      UpdateParagraph(newParagraph);
    }

    /// <summary>
    /// The drag's paragraphs stay selected; the value is committed unless multi mode is on.
    /// </summary>
    protected virtual void OnPAWEnd(Point point)
    {
      this.control.Invalidate();
      this.actualPAWParagraph = null;
      actualParagraphs = null;

      if (!MultiMode)
      {
        this.OnCommitted();
      }
    }

    /// <summary>
    /// Removes the clicked selected paragraph and records it, so a cancel can put it back.
    /// </summary>
    protected virtual void OnUnPAWBegin(Point point)
    {
      if (actualUnPAWParagraph != null)
      {
        actualParagraphs = new List<IParagraph>() { actualUnPAWParagraph };
        this.pageText.Paragraphs.RemoveEqual(actualUnPAWParagraph);
      }

      this.control.Invalidate();
    }

    /// <summary>
    /// Re-adds the removed paragraphs through AddParagraph; in ClickOrder they go to the end of the
    /// list, not back to their old positions.
    /// </summary>
    protected virtual void OnUnPAWCancel()
    {
      if (actualParagraphs != null)
      {
        foreach (IParagraph paragraph in actualParagraphs)
        {
          AddParagraph(paragraph);
        }
      }
      actualParagraphs = null;
      actualUnPAWParagraph = null;

      this.control.Invalidate();
      this.scecontrol.ContextMenuStrip = null;
      this.UpdateNavigator();
    }

    /// <summary>
    /// Each selected paragraph the drag crosses is removed and recorded.
    /// </summary>
    protected virtual void OnUnPAWMove(Point point)
    {
      IParagraph newParagraph = this.pageText.Factories.FindParagraph(this.FormToImage(point), BoxBorderImage());
      if (newParagraph == null)
      {
        return;
      }

      if (this.pageText.Paragraphs.Contains(newParagraph))
      {
        this.actualParagraphs.Add(newParagraph);
        this.pageText.Paragraphs.RemoveEqual(newParagraph);
        this.control.Invalidate();
      }
    }

    protected virtual void OnUnPAWEnd(Point point)
    {
      this.control.Invalidate();
      this.actualParagraphs = null;
      this.actualUnPAWParagraph = null;

      if (!MultiMode)
      {
        this.OnCommitted();
      }
    }

    /// <summary>
    /// Only when idle: forgets the UnPAW candidate and removes the tentative hover paragraph from
    /// the list, repainting both areas.
    /// </summary>
    protected virtual void OnPAWLeave()
    {
      if (trackType != TrackType.None)
      {
        return;
      }

      IParagraph paragraph = actualUnPAWParagraph;
      if (paragraph != null)
      {
        UpdateParagraph(paragraph);
      }
      actualUnPAWParagraph = null;

      if (this.actualPAWParagraph != null)
      {
        paragraph = actualPAWParagraph;
        this.pageText.Paragraphs.RemoveEqual(actualPAWParagraph);
        actualPAWParagraph = null;
        UpdateParagraph(paragraph);
        this.UpdateNavigator(true);
      }
    }

    /// <summary>
    /// The UnPAW candidate is cleared on every move and set again by OnPAWMoveOver; holding Ctrl or
    /// having no paragraph under the cursor drops the hover state.
    /// </summary>
    protected virtual void OnMouseMove(Point point)
    {
      if (!Ready || !EnableTextSelection)
      {
        return;
      }

      actualUnPAWParagraph = null;
      IParagraph newParagraph = this.pageText.Factories.FindParagraph(this.FormToImage(point), this.BoxBorderImage());
      if (!this.LassoExactMode && newParagraph != null)
      {
        this.OnPAWMoveOver(newParagraph);
      }
      else
      {
        OnPAWLeave();
      }
    }

    /// <summary>
    /// With any setting other than Standard, gesture handling does nothing, although trackType
    /// still becomes Gesture.
    /// </summary>
    protected virtual void OnGestureBegin(Point point)
    {
      if (this.gestures != MouseGestures.Standard)
        return;

      gestureDiff.Start(new Point(point.X, point.Y));
      pointGestureMouseActual = new System.Drawing.Point((int)point.X, (int)point.Y);
      pointGestureMouseDownStart = new System.Drawing.Point((int)point.X, (int)point.Y);
    }

    /// <summary>
    /// Draws each stroke segment straight onto the control; the invalidate at gesture end erases
    /// it. Moving more than 5 clears the context menu so the release does not open it.
    /// </summary>
    protected virtual void OnGestureMove(Point point)
    {
      if (this.gestures != MouseGestures.Standard)
        return;

      if (pointGestureMouseActual != Point.Empty)
      {

        using (Graphics graphics = this.control.CreateGraphics())
        {
          graphics.DrawLine(gesturePen, pointGestureMouseActual, new Point((int)point.X, (int)point.Y));
        }
        pointGestureMouseActual = new System.Drawing.Point((int)point.X, (int)point.Y);

        if (gestureDiff.IsDiff(point, 5))
        {
          this.scecontrol.ContextMenuStrip = null;
        }
        return;
      }
    }

    protected virtual void OnGestureCancel()
    {
      if (this.gestures != MouseGestures.Standard)
        return;

      pointGestureMouseActual = Point.Empty;
      pointGestureMouseDownStart = Point.Empty;
      if (this.control != null)
      {
        this.control.Invalidate();
      }
    }

    /// <summary>
    /// A stroke counts when it moves more than 20 pixels along one axis and at most 20 along the
    /// other. For example, (100,100) to (40,110) is horizontal with start X minus end X = 60 &gt;
    /// 0, so Left; (100,100) to (160,160) matches neither axis and raises nothing.
    /// </summary>
    protected virtual void OnGestureEnd(Point point)
    {
      if (this.gestures != MouseGestures.Standard)
        return;

      int offset = 20;
      bool isHorizontalStroke = Math.Abs(pointGestureMouseDownStart.X - point.X) > offset &&
        !(Math.Abs(pointGestureMouseDownStart.Y - point.Y) > offset);
      bool isVerticalStroke = Math.Abs(pointGestureMouseDownStart.Y - point.Y) > offset &&
        !(Math.Abs(pointGestureMouseDownStart.X - point.X) > offset);
      if ((isHorizontalStroke || isVerticalStroke) && !(isHorizontalStroke && isVerticalStroke))
      {
        GestureType type;
        if (isHorizontalStroke)
        {
          type = pointGestureMouseDownStart.X - point.X > 0 ? GestureType.Left : GestureType.Right;
        }
        else
        {
          type = pointGestureMouseDownStart.Y - point.Y > 0 ? GestureType.Up : GestureType.Down;
        }
        OnGesture(type);
      }
      pointGestureMouseActual = Point.Empty;
      pointGestureMouseDownStart = Point.Empty;
      if (this.control != null)
      {
        this.control.Invalidate();
      }
    }

    /// <summary>
    /// Band between the two top edges, with rect1's left and width. For example, (0,10,100,50) and
    /// (0,30,100,50) give (0,10,100,20). Equal tops give Empty, and an Empty input returns the
    /// other rectangle.
    /// </summary>
    protected Rectangle NonIntersectTop(Rectangle rect1, Rectangle rect2)
    {
      if (rect1.Equals(Rectangle.Empty))
      {
        return rect2;
      }
      if (rect2.Equals(Rectangle.Empty))
      {
        return rect1;
      }
      if (rect1.Top == rect2.Top)
      {
        return Rectangle.Empty;
      }

      return new Rectangle(rect1.Left, (rect1.Top < rect2.Top ? rect1.Top : rect2.Top), rect1.Width, Math.Abs(rect1.Top - rect2.Top));
    }

    /// <summary>
    /// Band between the two bottom edges, with rect1's left and width; bottoms 60 and 80 give a
    /// band from 60 with height 20.
    /// </summary>
    protected Rectangle NonIntersectBottom(Rectangle rect1, Rectangle rect2)
    {
      if (rect1.Equals(Rectangle.Empty))
      {
        return rect2;
      }
      if (rect2.Equals(Rectangle.Empty))
      {
        return rect1;
      }
      if (rect1.Bottom == rect2.Bottom)
      {
        return Rectangle.Empty;
      }
      return new Rectangle(rect1.Left, (rect1.Bottom < rect2.Bottom ? rect1.Bottom : rect2.Bottom), rect1.Width, Math.Abs(rect1.Bottom - rect2.Bottom));
    }

    /// <summary>
    /// Horizontal counterpart of NonIntersectTop, spanning the two left edges with rect1's top and
    /// height.
    /// </summary>
    protected Rectangle NonIntersectLeft(Rectangle rect1, Rectangle rect2)
    {
      if (rect1.Equals(Rectangle.Empty))
      {
        return rect2;
      }
      if (rect2.Equals(Rectangle.Empty))
      {
        return rect1;
      }
      if (rect1.Left == rect2.Left)
      {
        return Rectangle.Empty;
      }
      return new Rectangle((rect1.Left < rect2.Left ? rect1.Left : rect2.Left), rect1.Top, Math.Abs(rect1.Left - rect2.Left), rect1.Height);
    }

    /// <summary>
    /// Band between the two right edges with rect1's top and height; equal right edges give Empty.
    /// </summary>
    protected Rectangle NonIntersectRight(Rectangle rect1, Rectangle rect2)
    {
      if (rect1.Equals(Rectangle.Empty))
      {
        return rect2;
      }
      if (rect2.Equals(Rectangle.Empty))
      {
        return rect1;
      }
      if (rect1.Right == rect2.Right)
      {
        return Rectangle.Empty;
      }
      return new Rectangle((rect1.Right < rect2.Right ? rect1.Right : rect2.Right), rect1.Top, Math.Abs(rect1.Right - rect2.Right), rect1.Height);
    }

    /// <summary>
    /// Same bounds as Rectangle.Union, except that an Empty input is ignored instead of stretching
    /// the result to the origin.
    /// </summary>
    protected Rectangle UnionRect(Rectangle rect1, Rectangle rect2)
    {
      if (rect1.Equals(Rectangle.Empty))
      {
        return rect2;
      }
      if (rect2.Equals(Rectangle.Empty))
      {
        return rect1;
      }
      Point p1 = new Point(Math.Min(rect1.Left, rect2.Left), Math.Min(rect1.Top, rect2.Top));
      Point p2 = new Point(Math.Max(rect1.Right, rect2.Right), Math.Max(rect1.Bottom, rect2.Bottom));
      return new Rectangle(p1.X, p1.Y, p2.X - p1.X, p2.Y - p1.Y); ;
    }

    /// <summary>
    /// Window point to image pixels, back to the unrotated image orientation, then to metric units;
    /// paragraph lookups and lasso state all use this metric space.
    /// </summary>
    protected Point FormToImage(Point point)
    {
      Point p1 = control.WindowToImage(point);
      Point p2 = Image.TransformToOrigin(p1);
      return Image.PixelToMetric(p2);
    }

    /// <summary>
    /// Border in metric units for paragraph lookups; without an image, the raw pixel value is
    /// returned.
    /// </summary>
    protected int BoxBorderImage()
    {
      if (this.Image == null || this.control == null)
      {
        return this.boxBorder;
      }
      return Image.PixelToMetric(boxBorder);
    }

    /// <summary>
    /// Uses the live screen cursor. Points exactly on the image's right or bottom edge still count
    /// as over the image.
    /// </summary>
    protected bool IsCursorOverImage
    {
      get
      {
        if (scecontrol == null)
        {
          return false;
        }
        if (scecontrol.ImageControl.Image == null)
        {
          return false;
        }
        Point mousePosition = Control.MousePosition;
        Point controlPosition = scecontrol.ImageControl.PointToClient(mousePosition);
        Point imageCursor = scecontrol.ImageControl.WindowToImage(controlPosition);
        if (imageCursor.X < 0 || imageCursor.Y < 0 || imageCursor.X > scecontrol.ImageControl.Image.Width
          || imageCursor.Y > scecontrol.ImageControl.Image.Height)
        {
          return false;
        }
        return true;
      }
    }

    private void navigatorTimer_Tick(object sender, EventArgs e)
    {
      this.navigatorTimer.Stop();
      this.navigatorTimerHit = true;
      UpdateNavigator();
    }

    private void NavigatorMoveSmart()
    {
      if (!IsCursorOverImage)
      {
        navigator.HideFloating();
        return;
      }
      navigator.MoveSmart();
    }

    /// <summary>
    /// Hidden when the cursor is off the image or a tool is active. The label text is recomputed
    /// only after the paragraph list changed since the stored token.
    /// </summary>
    private void UpdateNavigator()
    {
      if (!IsCursorOverImage)
      {
        navigator.Hide();
        return;
      }

      if (this.toolActive)
      {
        this.navigator.Hide();
        return;
      }

      if (pageText.Paragraphs.Modified(this.modifiedToken))
      {
        modifiedToken = pageText.Paragraphs.ModifiedToken;
        string value = GetFieldValue();
        navigator.Labels.TextLabel.Text = value;
      }

      this.navigator.MoveSmart();
    }

    /// <summary>
    /// SetModified makes the next check report a change, so the label is rebuilt even if the list
    /// did not change.
    /// </summary>
    private void UpdateNavigator(bool forceRefresh)
    {
      if (forceRefresh)
      {
        this.pageText.Paragraphs.SetModified();
      }
      this.UpdateNavigator();
    }

    /// <summary>
    /// WritingOrder inserts by position; ClickOrder appends at the end.
    /// </summary>
    protected void AddParagraph(IParagraph paragraph)
    {
      if (TextOrder == TextOrderStyle.WritingOrder)
      {
        this.InsertParagraphSorted(paragraph);
      }
      else
      {
        this.pageText.Paragraphs.Add(paragraph);
      }
    }

    protected void InsertParagraphSorted(IParagraph paragraph)
    {
      this.pageText.Paragraphs.InsertSorted(paragraph, new ConvertRectangle(this.CompareRect));
    }

    /// <summary>
    /// Zones are compared in the rotated display orientation, so WritingOrder follows the page as
    /// shown on screen.
    /// </summary>
    protected Rectangle CompareRect(Rectangle rect)
    {
      if (this.control == null)
      {
        return rect;
      }
      if (this.control.Image == null)
      {
        return rect;
      }
      return this.control.Image.TransformToRotated(rect);
    }

    #region IDisposable-Member

    /// <summary>
    /// Releases only the keyboard hook; control and timer handlers are detached by CleanUp.
    /// </summary>
    public void Dispose()
    {
      if (preventAltUpKeyboardHook != null)
      {
        preventAltUpKeyboardHook.KeyUp -= new KeyboardHookEventHandler(preventAltUpKeyboardHook_KeyUp);
        preventAltUpKeyboardHook.Uninstall();
      }
    }
    #endregion // IDisposable
  }
}
