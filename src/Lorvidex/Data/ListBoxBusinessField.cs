/*
 * Presents a field's list of alternative values in a WPF ListBox and keeps three views of it in
 * step: the model's Alternatives, the LBItems shown in the list, and a comma-joined base Value.
 * For a Table model, the constructor flattens the first column of each row into Alternatives, and
 * OnDocumentClosed writes them back as rows. Typed text in firstSelectedListBoxItem selects items
 * by prefix. Enter adds that text as a new alternative, Delete or Back removes the selected ones,
 * and cut, copy and paste route through the same keyboard handler. Every index-based step relies
 * on lb.Items, LBItems and Model.Alternatives sharing one order. The ignoreChange flag and
 * detaching lb_SelectionChanged keep programmatic selection changes from being handled as user
 * clicks.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Microsoft.Practices.Unity;
using DrabeTix.Data.Xml;
using Field = DrabeTix.Data.Xml.Field;
using ImageSource = DrabeTix.Data.Xml.ImageSource;
using Color = System.Windows.Media.Color;
using Point = System.Windows.Point;
using DalmeVia.Common;
using Table = DrabeTix.Data.Xml.Table;

namespace Lorvidex.Data
{
    public class ListBoxBusinessField : XmlBusinessField
    {
        /// <summary>
        /// The ListBox attached by SetControl; it is null until then and after ReleaseControl or
        /// OnTerminating, and several methods check for that.
        /// </summary>
        private ListBox lb;
        /// <summary>
        /// Fields of the selected alternatives, in the same order as LBSelectedItems;
        /// lb_SelectionChanged puts the most recently added selection first.
        /// </summary>
        readonly List<Field> selectedFields = new List<Field>();
        readonly ObservableCollection<LBListItem> lbSelectedItems = new ObservableCollection<LBListItem>();
        private readonly CultureInfo displayculture;
        private TextBox textbox;
        /// <summary>
        /// Set while selection is changed from code, so lb_SelectionChanged skips its work and does
        /// not rebuild the selection lists.
        /// </summary>
        private bool ignoreChange;
        private readonly LinearGradientBrush backgroundErrorNotselected;
        private readonly LinearGradientBrush backgroundOkNotselected;
        private readonly LinearGradientBrush backgroundErrorSelected;
        private readonly LinearGradientBrush backgroundOkSelected;
        private readonly LinearGradientBrush backgroundConfSelected;
        private readonly LinearGradientBrush backgroundConfNotselected;
        /// <summary>
        /// Display items rebuilt from Model.Alternatives by the Value setter; position i here
        /// matches Alternatives[i] and lb.Items[i].
        /// </summary>
        private ObservableCollection<LBListItem> lbListItems = new ObservableCollection<LBListItem>();

        /// <summary>
        /// One menu with cut, copy and paste entries, in that order; it is built once and shared by
        /// the ListBox and any TextBox passed to ConnectContext.
        /// </summary>
        private ContextMenu listboxContext = new ContextMenu();
        /// <summary>
        /// Text typed for the field; it drives prefix selection, is added as an alternative on
        /// Enter, and blocks deletion while non-empty.
        /// </summary>
        private string firstSelectedListBoxItem = "";

        /// <summary>
        /// A live list that lb_SelectionChanged and the FirstSelectedListBoxItem setter clear and
        /// refill on each change.
        /// </summary>
        public List<Field> SelectedFields
        {
            get { return selectedFields; }
        }

        public ObservableCollection<LBListItem> LBSelectedItems
        {
            get { return lbSelectedItems; }
        }

        public ObservableCollection<LBListItem> LBItems
        {
            get { return lbListItems; }
        }

        /// <summary>
        /// Solid brushes for the ok, selected and error states.
        /// </summary>
        SolidColorBrush colorStatOk = new SolidColorBrush(Color.FromArgb(255, 203, 255, 203));
        SolidColorBrush colorSelected = new SolidColorBrush(Color.FromArgb(255, 48, 96, 255));
        SolidColorBrush colorStatError = new SolidColorBrush(Color.FromArgb(255, 255, 96, 96));

        //For non Selected ListBoxItems
        GradientStopCollection gsen = new GradientStopCollection() {
            new GradientStop(Color.FromArgb(255, 255, 217, 217), 0.0),
            new GradientStop(Color.FromArgb(255, 255, 96, 96), 0.2),
            new GradientStop(Color.FromArgb(255, 255, 96, 96), 0.8),
            new GradientStop(Color.FromArgb(255, 255, 217, 217), 1.0)
        };

        //For Selected ListBoxItems
        GradientStopCollection gses = new GradientStopCollection() {
            new GradientStop(Color.FromArgb(255, 168, 126, 167), 0.0),
            new GradientStop(Color.FromArgb(255, 161, 119, 160), 0.2),
            new GradientStop(Color.FromArgb(255, 161, 119, 160), 0.8),
            new GradientStop(Color.FromArgb(255, 168, 126, 167), 1.0)
        };

        //For non Selected ListBoxItems
        GradientStopCollection gson = new GradientStopCollection() {
            new GradientStop(Color.FromArgb(255, 240, 255, 240), 0.0),
            new GradientStop(Color.FromArgb(255, 203, 255, 203), 0.2),
            new GradientStop(Color.FromArgb(255, 203, 255, 203), 0.8),
            new GradientStop(Color.FromArgb(255, 240, 255, 240), 1.0)
        };

        //For Selected ListBoxItems
        GradientStopCollection gsos = new GradientStopCollection() {
            new GradientStop(Color.FromArgb(255, 151, 221, 255), 0.0),
            new GradientStop(Color.FromArgb(255, 144, 214, 226), 0.2),
            new GradientStop(Color.FromArgb(255, 144, 214, 226), 0.8),
            new GradientStop(Color.FromArgb(255, 151, 221, 255), 1.0)
        };

        //For Selected ListBoxItems
        GradientStopCollection gscs = new GradientStopCollection() {
            new GradientStop(Color.FromArgb(255, 98, 167, 189), 0.0),
            new GradientStop(Color.FromArgb(255, 91, 160, 182), 0.2),
            new GradientStop(Color.FromArgb(255, 91, 160, 182), 0.8),
            new GradientStop(Color.FromArgb(255, 98, 167, 189), 1.0)
        };

        //For non selected ListBoxItems
        GradientStopCollection gscn = new GradientStopCollection() {
            new GradientStop(Color.FromArgb(255, 176, 192, 176), 0.0),
            new GradientStop(Color.FromArgb(255, 139, 192, 139), 0.2),
            new GradientStop(Color.FromArgb(255, 139, 192, 139), 0.8),
            new GradientStop(Color.FromArgb(255, 176, 192, 176), 1.0)
        };

        /// <summary>
        /// Assigned to the foreground of selected containers in colorListbox, while the brush named
        /// black goes to unselected ones.
        /// </summary>
        SolidColorBrush white = new SolidColorBrush(Color.FromArgb(255, 20, 61, 102));
        SolidColorBrush black = new SolidColorBrush(System.Windows.Media.Colors.Black);


        /// <summary>
        /// Sets up the field's model and builds the six background brushes; a Table model is first
        /// flattened into alternatives.
        /// </summary>
        public ListBoxBusinessField(IUnityContainer services, BusinessDocument parent, Field model, OutputField outputField)
            : base(services, parent, null, model, outputField)
        {
            // For a table with rows "A", "B" and "C", Alternatives gains clones of each
            // first-column field and Value becomes "A,B,C"; the comma is left off only after the
            // row whose index equals the last one.
            if (model is Table)
            {
                Table modelAsTable = (Table)model;
                model.Value = "";
                foreach (TableRow tr in modelAsTable.Rows)
                {
                    model.Alternatives.Add((Field)(tr.Fields[0]).Clone());
                    model.Value += tr.Fields[0].Value + ((modelAsTable.Rows.IndexOf(tr) == modelAsTable.Rows.Count - 1) ? "" : ",");
                }
            }


            // Starts the typed text as the first alternative's value, or empty when there are
            // none.
            firstSelectedListBoxItem = model.Alternatives.Count > 0 ? model.Alternatives[0].Value : "";
            ignoreChange = false;
            var windows = ProjectManager.Instance.CurrentProject.Project.OutputChannels[0].Strategy.Country.Windows;

            displayculture = parent.DisplayCulture;

            // Each brush runs vertically from top to bottom, so the lighter stops at 0.0 and 1.0
            // shade the item's upper and lower edges.
            this.backgroundErrorNotselected = new LinearGradientBrush(this.gsen, new Point(0.5, 0.0), new Point(0.5, 1.0));
            this.backgroundOkNotselected = new LinearGradientBrush(this.gson, new Point(0.5, 0.0), new Point(0.5, 1.0));
            this.backgroundErrorSelected = new LinearGradientBrush(this.gses, new Point(0.5, 0.0), new Point(0.5, 1.0));
            this.backgroundOkSelected = new LinearGradientBrush(this.gsos, new Point(0.5, 0.0), new Point(0.5, 1.0));
            this.backgroundConfSelected = new LinearGradientBrush(this.gscs, new Point(0.5, 0.0), new Point(0.5, 1.0));
            this.backgroundConfNotselected = new LinearGradientBrush(this.gscn, new Point(0.5, 0.0), new Point(0.5, 1.0));

            // Strips at most one comma from each end, so ",A,B," becomes "A,B".
            if (model.Value.EndsWith(","))
            {
                model.Value = model.Value.Substring(0, model.Value.Length - 1);
            }

            if(model.Value.StartsWith(","))
            {
                model.Value = model.Value.Substring(1);
            }

            // A required output field with an empty value starts with a failed verify result
            // carrying the EmptyValueNotAllowed message.
            if (OutputField != null && OutputField.CommonProperties.NotNull && String.IsNullOrEmpty(model.Value))
            {
                ValueVerifyResult = new ValueVerifyResult(
                    model.Value, false,
                    Properties.Resources.EmptyValueNotAllowed);
            }
        }

        /// <summary>
        /// Detaches the selection handler and forgets the ListBox; the argument is not used.
        /// </summary>
        public void ReleaseControl(FrameworkElement fe)
        {
            if (lb != null)
            {
                lb.SelectionChanged -= lb_SelectionChanged;
            }
            lb = null;
        }

        /// <summary>
        /// Picks up the value TextBox by name from the element and, when the element is itself a
        /// ListBox, wires it up.
        /// </summary>
        public void SetControl(FrameworkElement fe)
        {
            textbox = (TextBox)fe.FindName("valueText");
            lb = fe as ListBox;
            if (lb != null)
            {
                lb.SelectionChanged -= lb_SelectionChanged;
                // With the handler detached, selects and scrolls to each item from last to first,
                // so the ListBox visits every item without running lb_SelectionChanged.
                for (int i = lb.Items.Count - 1; i >= 0; i--)
                {
                    lb.SelectedIndex = i;
                    lb.ScrollIntoView(lb.SelectedItem);
                }
                // The handler is re-attached before the selection is cleared, so clearing a
                // selection left on index 0 does run lb_SelectionChanged with no added items.
                lb.SelectionChanged += lb_SelectionChanged;
                lb.SelectedIndex = -1;

                // Builds the menu only on first use, so attaching the control again does not
                // duplicate the three entries.
                if (listboxContext.Items.Count == 0)
                {
                    LoadContextMenu();
                }

                lb.ContextMenu = listboxContext;
                lb.ContextMenuOpening += new ContextMenuEventHandler(Cm_ContextMenuOpening);

            }
        }

        /// <summary>
        /// Enables cut and copy only when at least one item is flagged selected, and paste only
        /// when the clipboard holds non-empty text; items 0, 1 and 2 are the entries in the order
        /// LoadContextMenu adds them.
        /// </summary>
        void Cm_ContextMenuOpening(object sender, ContextMenuEventArgs e)
        {
            bool isSelected = false;
            bool clipEmpty = false;
            foreach (LBListItem i in LBItems)
            {
                if (i.LBItemIsSelected)
                {
                    isSelected = true;
                    break;
                }
            }
            // Despite its name, clipEmpty ends up true when the clipboard holds text, and that is
            // the case that enables paste.
            if (!String.IsNullOrEmpty(Clipboard.GetText()))
            {
                clipEmpty = true;
            }

            if (isSelected)
            {
                (lb.ContextMenu.Items[0] as MenuItem).IsEnabled = true;
                (lb.ContextMenu.Items[1] as MenuItem).IsEnabled = true;
            }
            else
            {
                (lb.ContextMenu.Items[0] as MenuItem).IsEnabled = false;
                (lb.ContextMenu.Items[1] as MenuItem).IsEnabled = false;
            }

            if (clipEmpty)
            {
                (lb.ContextMenu.Items[2] as MenuItem).IsEnabled = true;
            }
            else
            {
                (lb.ContextMenu.Items[2] as MenuItem).IsEnabled = false;
            }

        }

        /// <summary>
        /// Gives a TextBox the same shared menu, building it first if needed; the opening handler
        /// that enables and disables entries is attached only to the ListBox.
        /// </summary>
        public void ConnectContext(TextBox tb)
        {
            if (listboxContext.Items.Count == 0)
            {
                LoadContextMenu();
            }
            tb.ContextMenu = listboxContext;
        }

        /// <summary>
        /// The order of Items.Add here fixes the indexes that Cm_ContextMenuOpening uses to enable
        /// entries.
        /// </summary>
        private void LoadContextMenu()
        {
            MenuItem cutItem = new MenuItem();
            MenuItem copyItem = new MenuItem();
            MenuItem pasteItem = new MenuItem();

            cutItem.Header = Properties.Resources.cut;
            copyItem.Header = Properties.Resources.copy;
            pasteItem.Header = Properties.Resources.paste;

            cutItem.Click += Cut_Click;
            copyItem.Click += Copy_Click;
            pasteItem.Click += Paste_Click;

            listboxContext.Items.Add(cutItem);
            listboxContext.Items.Add(copyItem);
            listboxContext.Items.Add(pasteItem);

        }

        private void Paste_Click(object sender, RoutedEventArgs e)
        {
            PasteText();
        }

        private void Copy_Click(object sender, RoutedEventArgs e)
        {
            CopyText();
        }

        private void Cut_Click(object sender, RoutedEventArgs e)
        {
            CutText();
        }

        /// <summary>
        /// Rebuilds AlternativeImageZones with one zone per alternative, but only when the document
        /// has images; otherwise the list stays empty.
        /// </summary>
        public void Init()
        {
            AlternativeImageZones.Clear();
            if (Document.Images.Count > 0)
            {
                // The chosen image is not reset between alternatives, so an alternative with no
                // sources, or with no matching image Id, reuses the image chosen for the one
                // before it, or the first image.
                BusinessImage biWithFirstSource = Document.Images[0];
                foreach (Field alternative in Model.Alternatives)
                {
                    if (alternative.Sources.Count > 0)
                    {
                        foreach (BusinessImage bi in Document.Images)
                        {
                            if (bi.Model.Id == ((ImageSource)alternative.Sources[0]).Id)
                            {
                                biWithFirstSource = bi;
                                break;
                            }
                        }
                    }
                    AlternativeImageZones.Add(new ImageZone(
                        biWithFirstSource,
                        new Rect(alternative.Zone.X, alternative.Zone.Y, alternative.Zone.Width, alternative.Zone.Height),
                        alternative.State));
                }
            }
        }

        /// <summary>
        /// Turns the ListBox selection into SelectedFields and LBSelectedItems, moves the newest
        /// pick to the front, and recolours the list.
        /// </summary>
        private void lb_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (!ignoreChange)
            {
                // Moves the first newly added item to position 0 of SelectedItems so
                // SelectedFields[0] is the latest pick; ignoreChange stops the RemoveAt and Insert
                // from re-entering this handler.
                if (e.AddedItems.Count > 0)
                {
                    int index = lb.SelectedItems.IndexOf(e.AddedItems[0]);
                    if (index != 0)
                    {
                        ignoreChange = true;
                        lb.SelectedItems.RemoveAt(index);
                        lb.SelectedItems.Insert(0, e.AddedItems[0]);
                        ignoreChange = false;
                    }
                }
                SelectedFields.Clear();
                LBSelectedItems.Clear();
                // Clears every item's flag before setting it again for the selected ones, so flags
                // of items that were deselected do not linger.
                foreach (var item in lb.Items)
                {
                    ((LBListItem)item).LBItemIsSelected = false;
                }

                foreach (LBListItem rentry in lb.SelectedItems)
                {
                    rentry.LBItemIsSelected = true;
                    // Maps each selected item to its alternative by position, which holds only
                    // while lb.Items and Model.Alternatives share one order.
                    int idx = lb.Items.IndexOf(rentry);
                    SelectedFields.Add((Field)Model.Alternatives[idx]);
                    LBSelectedItems.Add(rentry);
                }


                SendPropertyChanged("Value");
                SendPropertyChanged("LBItems");
                SendPropertyChanged("LBItemBackgroundColor");
                SendPropertyChanged("LBItemForegroundColor");
                SendPropertyChanged("FirstSelectedListBoxItem");
                SendPropertyChanged("IsSelected");
                // When the first selected field has a source, its image is marked selected and the
                // zone is published as a property name, for example "Zone,10,20,100,15" for X 10,
                // Y 20, width 100 and height 15.
                if (lb.SelectedItem != null)
                {
                    Field f = SelectedFields[0];
                    if (f.Sources.Count > 0)
                    {
                        Document.GetBusinessImage(f).IsSelected = true;
                        SendPropertyChanged("Zone," + f.Zone.X.ToString() + "," + f.Zone.Y.ToString() + "," + f.Zone.Width.ToString() + "," + f.Zone.Height.ToString());
                    }
                }
                colorListbox(lb);
            }
        }

        /// <summary>
        /// Marks the key as handled only when KeyboardHandling acted on it, so other keys keep
        /// their default ListBox behaviour.
        /// </summary>
        public void OnPreviewKeyDown(object sender, KeyEventArgs e)
        {
            e.Handled = KeyboardHandling(e.Key, e.KeyboardDevice.Modifiers);
        }

        /// <summary>
        /// Returns true for Ctrl+C, Ctrl+V and Ctrl+X, and for Enter or Return when there is typed
        /// text; Delete and Back change the list but leave the result false.
        /// </summary>
        private bool KeyboardHandling(Key key, ModifierKeys mods)
        {
            bool handled = false;
            // The shortcut test reads the global Keyboard.Modifiers and requires Control alone;
            // the mods argument is used only for the Enter check.
            if (Keyboard.Modifiers == ModifierKeys.Control)
            {
                switch (key)
                {
                    case Key.C:
                        CopyText();
                        handled = true;
                        break;
                    case Key.V:
                        PasteText();
                        handled = true;
                        break;
                    case Key.X:
                        CutText();
                        handled = true;
                        break;
                }
            }

            // Enter without Control adds the typed text as a new alternative with an empty zone,
            // unless an item with the same text exists when compared case-insensitively.
            if (key == Key.Enter || key == Key.Return)
            {
                if (mods != ModifierKeys.Control && firstSelectedListBoxItem.Length > 0)
                {
                    belravel = false;
                    Field alternative = CreateAlternativeField(firstSelectedListBoxItem, null);

                    bool itemdouble = false;
                    foreach (LBListItem i in LBItems)
                    {
                        if (firstSelectedListBoxItem.Equals(i.LBItemText, StringComparison.CurrentCultureIgnoreCase))
                        {
                            itemdouble = true;
                        }
                    }

                    if (!itemdouble)
                    {
                        Model.Alternatives.Add(alternative);
                        AlternativeImageZones.Add(new ImageZone(Image, new Rect(
                                                    alternative.Zone.X,
                                                    alternative.Zone.Y,
                                                    alternative.Zone.Width,
                                                    alternative.Zone.Height),
                                                    alternative.State));
                        // The first alternative replaces the value; later ones are appended, so
                        // "A,B" plus "C" gives "A,B,C".
                        if (Model.Alternatives.Count == 1)
                        {
                            base.Value = firstSelectedListBoxItem;
                        }
                        else
                        {
                            base.Value = base.Value + "," + firstSelectedListBoxItem;
                        }

                        // The typed text is cleared only when it was actually added; a duplicate
                        // leaves it in place, yet the key is still marked handled and the
                        // scripting hook still runs.
                        firstSelectedListBoxItem = "";

                        Value = base.Value;
                    }
                    handled = true;
                    FieldChangedScriptingExtension("");
                }
            }
            // Deletion runs only while nothing is typed, so Back and Delete can still edit text
            // that is being typed.
            if (key == Key.Back || key == Key.Delete)
            {
                if (LBSelectedItems.Count > 0 && firstSelectedListBoxItem == "")
                {
                    List<int> listindex = new List<int>();
                    foreach (LBListItem i in lb.SelectedItems)
                    {
                        listindex.Add(lb.Items.IndexOf(i));
                    }

                    // Removing in descending order keeps the lower indexes valid; with items 1 and
                    // 3 selected in "A,B,C,D", index 3 goes first and then index 1, leaving "A,C".
                    listindex.Sort();
                    listindex.Reverse();

                    foreach (int index in listindex)
                    {
                        Model.Alternatives.RemoveAt(index);
                        // The image zone list can be shorter than the alternatives, so a zone is
                        // removed only when one exists at that position.
                        if (index < AlternativeImageZones.Count)
                        {
                            AlternativeImageZones.RemoveAt(index);
                        }
                        LBItems.RemoveAt(index);

                        // Removes the matching comma-separated part of the joined value at the
                        // same index, so the string stays aligned with the alternatives.
                        List<string> multilist = new List<string>(Value.Split(','));
                        if (index < multilist.Count)
                        {
                            multilist.RemoveAt(index);
                        }
                        base.Value = String.Join(",", multilist);
                        Value = base.Value;
                    }
                    FieldChangedScriptingExtension("");

                    SendPropertyChanged("Value");
                    SendPropertyChanged("FirstSelectedListBoxItem");
                }
            }
            return handled;
        }


        /// <summary>
        /// Reads and writes the stored value directly, bypassing the overridden setter and its list
        /// rebuild.
        /// </summary>
        public string BaseValue
        {
            get
            {
                return base.Value;
            }
            set
            {
                base.Value = value;
            }
        }

        /// <summary>
        /// The getter returns the stored joined value; the setter rebuilds the display list and,
        /// when Belravel is true, adds or selects the alternative for the assigned text.
        /// </summary>
        public override string Value
        {
            get
            {
                return base.Value;
            }
            set
            {
                // The required-value check runs first, so an empty assignment on a required field
                // still records the error.
                if (OutputField != null && OutputField.CommonProperties.NotNull && String.IsNullOrEmpty(value))
                {
                    ValueVerifyResult = new ValueVerifyResult(
                        value, false,
                        Properties.Resources.EmptyValueNotAllowed);
                }

                // An empty or null assignment changes nothing else; it never clears the stored
                // value.
                if (String.IsNullOrEmpty(value))
                {
                    return;
                }
                string newValue = base.Value;
                string testValue = value;
                // Defaults to the current count, which is the index the new alternative will take
                // if it is appended.
                int fldIndex = Model.Alternatives.Count;
                bool newItem = false;
                bool createNewAlternative = Belravel;
                if (createNewAlternative)
                {
                    // The candidate alternative takes the field's current Zone and a clone of the
                    // parent document's selected image source.
                    Field newfld = new Field(Model.OwnerDataPool, "ListField", value, new Rectangle((int)Zone.X, (int)Zone.Y, (int)Zone.Width, (int)Zone.Height), DataState.Unconfirmed);
                    newfld.Sources.Add((ImageSource)(((BusinessDocument)Parent).SelectedImage.ImageSource).Clone());

                    // If an alternative with the same value and zone already exists, nothing is
                    // appended and that existing entry is selected instead.
                    int indexOfVal = IndexOf(newfld);
                    if (indexOfVal < 0)
                    {
                        Model.Alternatives.Add(newfld);
                        // Commas separate entries in the joined value, so they are removed from
                        // the appended text; "A" plus "B,1" gives "A,B1".
                        testValue = testValue.Replace(",", "");
                        if (newValue == "")
                        {
                            newValue = testValue;
                        }
                        else
                        {
                            newValue = newValue + "," + testValue;
                        }

                        newItem = true;
                    }
                    else
                    {
                        fldIndex = indexOfVal;
                    }
                }
                base.Value = newValue;

                // LBItems is rebuilt from every alternative on each non-empty assignment, so items
                // removed from Model.Alternatives also vanish from the list.
                LBItems.Clear();

                foreach (Field f in Model.Alternatives)
                {
                    LBItems.Add(new LBListItem(f.Value, f.State));
                }

                if (createNewAlternative)
                {
                    Field f = (Field)Model.Alternatives[fldIndex];

                    // An image zone is added only for an alternative that was appended here, not
                    // for an existing match.
                    if (newItem)
                    {
                        AlternativeImageZones.Add(new ImageZone(Image, new Rect(
                            f.Zone.X,
                            f.Zone.Y,
                            f.Zone.Width,
                            f.Zone.Height),
                            f.State));
                    }

                    // Makes the new or matched alternative the only selection in all three
                    // selection lists.
                    SelectedFields.Clear();
                    SelectedFields.Add(f);
                    LBSelectedItems.Clear();
                    LBSelectedItems.Add(LBItems[fldIndex]);

                    // lb must already be set whenever Belravel is true, or this line throws.
                    lb.SelectedItems.Clear();
                    lb.SelectedItems.Add(LBItems[fldIndex]);

                    lb.ScrollIntoView(lb.SelectedItem);
                }

                SendPropertyChanged("FirstSelectedListBoxItem");
                SendPropertyChanged("HasAdditionalAddresses");

                if (textbox != null && IsSelected)
                {
                    textbox.Focus();
                }
                colorListbox(lb);
            }
        }

        /// <summary>
        /// Does nothing for this field type.
        /// </summary>
        public override void SetCheckResultError(CheckResult checkResult)
        {
        }

        /// <summary>
        /// Returns the index of the first alternative whose value equals the given field's and
        /// whose zone has the same X, Y, width and height, or -1 when none does.
        /// </summary>
        private int IndexOf(Field fld)
        {
            int index = -1;
            for (int i = 0; i < Model.Alternatives.Count; i++)
            {
                if (Model.Alternatives[i].Value == fld.Value)
                {
                    Rectangle zoneInList = ((Field)Model.Alternatives[i]).Zone;
                    Rectangle zoneInField = fld.Zone;

                    if (zoneInList.X == zoneInField.X &&
                        zoneInList.Y == zoneInField.Y &&
                        zoneInList.Width == zoneInField.Width &&
                        zoneInList.Height == zoneInField.Height)
                    {
                        index = i;
                        break;
                    }
                }
            }
            return index;
        }


        /// <summary>
        /// Creates a "ListNumber" field holding the text, with its RawValue annotation set to the
        /// same text and the model's state. A null source gives an empty zone and no sources;
        /// otherwise the model's zone and the source are used.
        /// </summary>
        private Field CreateAlternativeField(string fldvalue, Source src)
        {
            Field newfld = new Field(Model.OwnerDataPool, "ListNumber") { Value = fldvalue };
            Annotation rawvalue = newfld.Annotations["RawValue"];
            if (rawvalue != null)
            {
                rawvalue.Value = fldvalue;
            }
            else
            {
                newfld.Annotations.Add(new Annotation(Model.OwnerDataPool, "RawValue", fldvalue));
            }

            newfld.State = Model.State;
            if (src == null)
            {
                newfld.Zone = Rectangle.Empty;
            }
            else
            {
                newfld.Zone = Model.Zone;
                newfld.Sources.Add(src);
            }

            return newfld;
        }


        /// <summary>
        /// The getter adds "..." when the ListBox holds more than one item and text is typed, so
        /// "Ma" with three items reads "Ma..."; the setter strips "..." so the text round-trips.
        /// </summary>
        public string FirstSelectedListBoxItem
        {
            get { return firstSelectedListBoxItem + ((lb != null && lb.Items.Count > 1 && firstSelectedListBoxItem.Length > 0) ? "..." : ""); }
            set
            {
                firstSelectedListBoxItem = value.Replace("...", "");
                if (lb != null)
                {
                    // Handler events are suppressed while the selection is cleared and rebuilt,
                    // but only when the list has items.
                    if (lb.Items.Count > 0)
                    {
                        ignoreChange = true;
                    }
                    lb.SelectedItems.Clear();
                    LBSelectedItems.Clear();
                    SelectedFields.Clear();
                    if (firstSelectedListBoxItem.Length > 0)
                    {
                        for (int idx = 0; idx < lb.Items.Count; idx++)
                        {
                            LBListItem rentry = (LBListItem)lb.Items[idx];
                            // ignoreChange is reset before the last item is tested, so if that
                            // item matches, adding it runs lb_SelectionChanged, which rebuilds the
                            // selection lists from the ListBox.
                            if (idx == lb.Items.Count - 1)
                            {
                                ignoreChange = false;
                            }
                            // Prefix match, ignoring case, in the document's display culture;
                            // typing "ber" selects both "Berlin" and "Bern".
                            if (rentry.LBItemText.StartsWith(firstSelectedListBoxItem, true, displayculture))
                            {
                                lb.SelectedItems.Add(rentry);
                                LBSelectedItems.Add(rentry);
                                SelectedFields.Add((Field)Model.Alternatives[idx]);
                            }
                        }
                    }
                    else
                    {
                        LBSelectedItems.Clear();
                        ignoreChange = false;
                    }
                    SendPropertyChanged("Value");
                    SendPropertyChanged("IsSelected");
                    SendPropertyChanged("FirstSelectedListBoxItem");

                    colorListbox(lb);
                }

            }
        }

        /// <summary>
        /// True when the field holds more than one alternative.
        /// </summary>
        public bool HasAdditionalAddresses
        {
            get { return Model.Alternatives.Count > 1; }
        }

        /// <summary>
        /// Detaches from the ListBox and empties both display lists before the base class finishes
        /// terminating.
        /// </summary>
        protected override void OnTerminating()
        {
            if (lb != null)
            {
                lb.SelectionChanged -= lb_SelectionChanged;
            }
            lb = null;
            LBSelectedItems.Clear();
            LBItems.Clear();
            base.OnTerminating();
        }

        /// <summary>
        /// Deselecting the field shows the first item's text as the typed text, while selecting it,
        /// or having no items, clears that text.
        /// </summary>
        public override bool IsSelected
        {
            get
            {
                return base.IsSelected;
            }
            set
            {
                if (value || LBItems.Count == 0)
                {
                    firstSelectedListBoxItem = "";
                }
                else
                {
                    firstSelectedListBoxItem = LBItems[0].LBItemText;
                }
                SendPropertyChanged("FirstSelectedListBoxItem");

                base.IsSelected = value;
                if (lb != null && lb.SelectedItem != null)
                {
                    lb.ScrollIntoView(lb.SelectedItem);
                }

                // Re-checks the required-value rule against the inner model each time the
                // selection state changes.
                if (OutputField != null && OutputField.CommonProperties.NotNull && String.IsNullOrEmpty(innerModel.Value))
                {
                    ValueVerifyResult = new ValueVerifyResult(innerModel.Value, false, Properties.Resources.EmptyValueNotAllowed);
                }
                SendPropertyChanged("HasError");
            }
        }

        /// <summary>
        /// Copies first and then deletes through the keyboard handler, so nothing is removed while
        /// text is typed.
        /// </summary>
        public void CutText()
        {
            CopyText();
            KeyboardHandling(Key.Delete, ModifierKeys.None);
        }

        /// <summary>
        /// Joins the texts of items flagged selected with newlines, in list order rather than
        /// selection order.
        /// </summary>
        public void CopyText()
        {
            List<string> copytxt = new List<string>();
            foreach (LBListItem s in LBItems)
            {
                if (s.LBItemIsSelected)
                {
                    copytxt.Add(s.LBItemText);
                }
            }
            Clipboard.SetText(String.Join("\n", copytxt.ToArray()));
        }

        /// <summary>
        /// Normalises CRLF to LF and adds each non-empty line as if it were typed and confirmed
        /// with Return; "X\r\nY\r\n" adds X and Y and skips the trailing empty part.
        /// </summary>
        public void PasteText()
        {
            string[] paststring = Clipboard.GetText().Replace("\r\n", "\n").Split('\n');
            foreach (string s in paststring)
            {
                if (!String.IsNullOrEmpty(s))
                {
                    // Setting the property first also selects any existing items that start with
                    // the line, before Return tries to add it.
                    FirstSelectedListBoxItem = s;
                    KeyboardHandling(Key.Return, ModifierKeys.None);
                }
            }
        }

        /// <summary>
        /// Reverses the constructor's flattening: each alternative becomes a "row" holding a clone
        /// renamed "SimpleCol1", and the alternatives are then cleared.
        /// </summary>
        public void OnDocumentClosed()
        {
            if (Model is Table)
            {
                Table modelAsTable = (Table)Model;
                modelAsTable.Rows.Clear();
                modelAsTable.Value = "";
                foreach (var item in Model.Alternatives)
                {
                    TableRow tr = new TableRow(Model.OwnerDataPool, "row");
                    Field f = (Field)((IDataNode)item).Clone();
                    f.Rename("SimpleCol1");
                    tr.Fields.Add(f);
                    modelAsTable.Rows.Add(tr);
                }
                Model.Alternatives.Clear();
            }
        }

        /// <summary>
        /// Rebuilds the table rows from the alternatives without clearing them; true builds "row"
        /// rows holding "SimpleCol1" fields, and false swaps the two names.
        /// </summary>
        public void ChangeListBoxStructure(bool ChangeOrRevert)
        {
            if (Model is Table)
            {
                Table modelAsTable = (Table)Model;
                modelAsTable.Rows.Clear();
                modelAsTable.Value = "";
                if (ChangeOrRevert)
                {
                    foreach (var item in Model.Alternatives)
                    {
                        TableRow tr = new TableRow(Model.OwnerDataPool, "row");
                        Field f = (Field)((IDataNode)item).Clone();
                        f.Rename("SimpleCol1");
                        tr.Fields.Add(f);
                        modelAsTable.Rows.Add(tr);
                    }
                }
                else
                {
                    foreach (var item in Model.Alternatives)
                    {
                        TableRow tr = new TableRow(Model.OwnerDataPool, "SimpleCol1");
                        Field f = (Field)((IDataNode)item).Clone();
                        f.Rename("row");
                        tr.Fields.Add(f);
                        modelAsTable.Rows.Add(tr);
                    }
                }
            }
        }

        /// <summary>
        /// Reapplies the selection and colours every realised item container; the handler stays
        /// detached while selection is reshuffled.
        /// </summary>
        private void colorListbox(ListBox clb)
        {
            if (clb != null)
            {
                clb.SelectionChanged -= lb_SelectionChanged;
                // Keeps the index reported by SelectedIndex and the indexes of all selected items,
                // so the selection can be restored after the pass below.
                int lastselection = clb.SelectedIndex;
                List<int> list = new List<int>();
                foreach (var item in clb.SelectedItems)
                {
                    list.Add(clb.Items.IndexOf(item));
                }
                // Selects and scrolls to each item from last to first, the same pass SetControl
                // makes.
                for (int i = clb.Items.Count - 1; i >= 0; i--)
                {
                    clb.SelectedIndex = i;
                    clb.ScrollIntoView(clb.SelectedItem);
                }

                clb.SelectedItems.Clear();

                // The other selected items are added back first and the item at the saved
                // SelectedIndex last; with no saved selection, the list stays cleared.
                if (lastselection >= 0)
                {
                    foreach (int selindex in list)
                    {
                        if (selindex != lastselection)
                        {
                            clb.SelectedItems.Add(clb.Items[selindex]);
                        }
                    }
                    clb.SelectedItems.Add(clb.Items[lastselection]);
                }
                clb.ScrollIntoView(clb.SelectedItem);
                clb.SelectionChanged += lb_SelectionChanged;
                // Reads LBItems[i] for each ListBox position, relying on the two lists matching in
                // length and order.
                for (int i = 0; i < clb.Items.Count; i++)
                {
                    bool hasError = LBItems[i].LBItemError;
                    // ContainerFromIndex gives null for items without a generated container, and
                    // those are left uncoloured.
                    ListBoxItem ccci = (ListBoxItem)clb.ItemContainerGenerator.ContainerFromIndex(i);
                    if (ccci != null)
                    {
                        if (ccci.IsSelected)
                        {
                            ccci.Foreground = white;
                            // Confirmed state takes precedence over an item's error flag in both
                            // the selected and the unselected colour schemes.
                            if (IsConfirmed)
                            {
                                ccci.Background = backgroundConfSelected;
                            }
                            else if (hasError)
                            {
                                ccci.Background = backgroundErrorSelected;
                            }
                            else
                            {
                                ccci.Background = backgroundOkSelected;
                            }
                        }
                        else
                        {
                            ccci.Foreground = black;
                            if (IsConfirmed)
                            {
                                ccci.Background = backgroundConfNotselected;
                            }
                            else if (hasError)
                            {
                                ccci.Background = backgroundErrorNotselected;
                            }
                            else
                            {
                                ccci.Background = backgroundOkNotselected;
                            }
                        }
                    }
                }
            }

        }
    }
}
