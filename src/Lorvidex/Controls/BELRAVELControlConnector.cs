/*
 * Links a BELRAVEL capture control to the business application's selected document and field. It
 * mirrors the selected field into a one-field capture configuration, paints translucent zones for
 * fields, grid rows and invoice rows over the page image, and writes captured values back into the
 * field before moving focus onward. Selection changes from the field and document scopes,
 * controller events, image clicks and navigator label edits all flow into RefreshField,
 * ActivateNextField and the paint handler. Shared state includes the field whose PropertyChanged
 * is subscribed, the pending click action shown in the navigator title, and a flag that selects
 * the first item once the item list is next replaced.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Threading;
using Lorvidex.Data;
using Lorvidex.Data.Properties;
using Lorvidex.UI;
using DrabeTix.Data.Xml;
using DrabeTix.Data.Xml.Norm;
using DrabeTix.Rules.DataTypeLocator;
using DalmeVia.Common;
using BELRAVEL;
using BELRAVEL.Data.Xml.Configuration;
using BELRAVEL.Data.Xml.Configuration.DataType;
using BELRAVEL.Data.Xml.Document;
using BELRAVEL.Imaging;
using Controller = BELRAVEL.Controller;
using DataNodeCollection = DrabeTix.Data.Xml.DataNodeCollection;
using DataState = DrabeTix.Data.Xml.DataState;
using Field = BELRAVEL.Data.Xml.Configuration.Field;
using ITransformer = BELRAVEL.Imaging.ITransformer;
using Rectangle = System.Drawing.Rectangle;

namespace Lorvidex.Controls;

/// <summary>
/// The constructor registers the instance on the application and subscribes it to scope,
/// controller, image and label events, so one instance drives the control for as long as those
/// subscriptions stay in place.
/// </summary>
public class BELRAVELControlConnector : INotifyPropertyChanged
{
	/// <summary>
	/// Pairs a list element with the business field taken from its DataContext; BusinessField is
	/// null when the DataContext is not a BusinessField.
	/// </summary>
	private class FieldContext
	{
		public System.Windows.FrameworkElement FrameworkElement { get; set; }

		public BusinessField BusinessField { get; set; }
	}

	/// <summary>
	/// Decides what a left click on the image does while no field is selected. RefreshField and
	/// ActivateNextField set it, and a document change resets it to None.
	/// </summary>
	private enum NextClickAction
	{
		None,
		NextDocument,
		SaveNextDocument
	}

	private BELRAVELControl control;

	private readonly Lorvidex.Data.BusinessApplication application;

	/// <summary>
	/// The field whose PropertyChanged is currently subscribed. RefreshField unsubscribes the
	/// previous one before taking the new one, so this class keeps at most one subscription at a
	/// time.
	/// </summary>
	private BusinessField activeField;

	/// <summary>
	/// Copied from the document on every paint, so it is only meaningful during
	/// OnImageControlPaintAfterImage.
	/// </summary>
	private bool showAllFieldZones;

	/// <summary>
	/// Set when the next document is requested, when a save is started, or when the document
	/// changes while the control has focus. UpdateItems consumes it on the next added item list by
	/// selecting the first field.
	/// </summary>
	private bool waitForNextItemsChange;

	private NextClickAction nextClickAction;

	/// <summary>
	/// Guards TextLabelTextChanged against re-entry while it writes normalized text back into the
	/// same label.
	/// </summary>
	private bool locker;

	private ITransformer DrawRectTransformer => control.ImageControl.ImageTransformer;

	/// <summary>
	/// The elements last passed to UpdateItems. Their order defines first, last and neighbouring
	/// fields for the Items-based helpers.
	/// </summary>
	private List<System.Windows.FrameworkElement> Items { get; set; }

	/// <summary>
	/// Read afresh on each access, so it can differ from activeField between a scope change and the
	/// next RefreshField. It is null when the connector or its field scope is missing, or when the
	/// selected item is not a BusinessField.
	/// </summary>
	public BusinessField Field
	{
		get
		{
			if (SelectionScopeConnector == null)
			{
				return null;
			}
			if (SelectionScopeConnector.FieldScope == null)
			{
				return null;
			}
			return SelectionScopeConnector.FieldScope.SelectedItem as BusinessField;
		}
	}

	/// <summary>
	/// Any exception while reaching the connector through DataRoot is swallowed and turned into
	/// null, so callers only test for null.
	/// </summary>
	public ISelectionScopeConnector SelectionScopeConnector
	{
		get
		{
			try
			{
				return application.DataRoot.SelectionScopeConnector;
			}
			catch
			{
				return null;
			}
		}
	}

	public event PropertyChangedEventHandler PropertyChanged;

	/// <summary>
	/// Order matters: control must be stored before PrepareStandardNavigator writes its labels, and
	/// RefreshField runs once the event wiring is done so the control starts out matching the
	/// current selection.
	/// </summary>
	public BELRAVELControlConnector(BELRAVELControl control, Lorvidex.Data.BusinessApplication application)
	{
		this.control = control;
		control.AutoEditMode = false;
		this.application = application;
		this.application.BELRAVELControlConnector = this;
		PrepareStandardNavigator();
		ISelectionScopeConnector selectionScopeConnector = SelectionScopeConnector;
		// Scope handlers are attached only if the connector exists now; if it is null here, later
		// field and document changes never reach this instance.
		if (selectionScopeConnector != null)
		{
			selectionScopeConnector.FieldScope.SelectedItemChanged += FieldSelectedItemChanged;
			selectionScopeConnector.DocumentScope.SelectedItemChanged += DocumentSelectedItemChanged;
		}
		Controller obj = (Controller)control.Controller;
		obj.FieldValueChanged += OnFieldValueChanged;
		obj.FieldActivating += OnFieldActivating;
		// The image's MouseDown event is routed to OnImageControlMouseUp.
		control.ImageControl.MouseDown += OnImageControlMouseUp;
		control.ImageControl.PaintAfterImage += OnImageControlPaintAfterImage;
		((BELRAVEL.Adapters.NavigatorLabel)control.Navigator.Labels.TextLabel).TextChanged += TextLabelTextChanged;
		RefreshField();
		control.ImageControl.ImageChanged += OnImageChanged;
	}

	/// <summary>
	/// Rebuilds the capture configuration when a new image is loaded, and skips this when the image
	/// is cleared.
	/// </summary>
	private void OnImageChanged(object sender, EventArgs e)
	{
		if (control.ImageControl.Image != null)
		{
			RefreshField();
		}
	}

	/// <summary>
	/// Interprets clicks on the image; any exception is swallowed. With no field selected, a left
	/// click performs the pending next-document or submit action, or otherwise refocuses the
	/// current field. With a field selected and Alt up, a plain left click refocuses, and a right
	/// click on a table item or data grid inserts a row at the click point.
	/// </summary>
	private void OnImageControlMouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
	{
		try
		{
			if (Field == null && application != null && e.Button == System.Windows.Forms.MouseButtons.Left)
			{
				if (application != null && application.DataRoot != null && application.DataRoot.CanSelectNextDocument() && nextClickAction == NextClickAction.NextDocument)
				{
					// The flag is raised before switching documents so that UpdateItems selects
					// the first field once the new document's items arrive.
					waitForNextItemsChange = true;
					application.DataRoot.SelectNextDocument();
				}
				else if (application != null && application.ClickToSubmit && application.CanSaveNextData() && nextClickAction == NextClickAction.SaveNextDocument)
				{
					waitForNextItemsChange = true;
					if (application.SaveNextDataWithCheck())
					{
						// Clearing the control's document and configuration is queued on the WPF
						// dispatcher at Normal priority, so it runs only after this handler has
						// returned.
						System.Windows.Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal, (ThreadStart)delegate
						{
							control.Controller.Document = null;
							control.Controller.Configuration = null;
						});
					}
				}
				else if (application.DataRoot != null && application.DataRoot.SelectedDocument != null && e.Button == System.Windows.Forms.MouseButtons.Left && (System.Windows.Forms.Control.ModifierKeys & Keys.Shift) == 0 && (System.Windows.Forms.Control.ModifierKeys & Keys.Alt) == 0 && (System.Windows.Forms.Control.ModifierKeys & Keys.Control) == 0)
				{
					// A plain left click with no Shift, Alt or Control gives keyboard focus back
					// to the document's current field.
					application.DataRoot.SelectedDocument.SetFocusToCurrentField();
				}
			}
			else if (Field != null && application != null && application.DataRoot != null && application.DataRoot.SelectedDocument != null && (System.Windows.Forms.Control.ModifierKeys & Keys.Alt) == 0)
			{
				if ((System.Windows.Forms.Control.ModifierKeys & Keys.Control) == 0 && e.Button == System.Windows.Forms.MouseButtons.Left && (System.Windows.Forms.Control.ModifierKeys & Keys.Shift) == 0)
				{
					application.DataRoot.SelectedDocument.SetFocusToCurrentField();
				}
				else if ((System.Windows.Forms.Control.ModifierKeys & Keys.Shift) == 0 && e.Button == System.Windows.Forms.MouseButtons.Right && (Field.ParentField != null && Field.ParentField is InvoiceTableRow || Field is BusinessDataGrid))
				{
					// The click is converted from window pixels to image pixels and then to metric
					// units, the same units that field zones use, before the new row is
					// positioned.
					IPoint point = new BELRAVEL.Point(e.Location);
					point = control.ImageTransformer.WindowPixelToImagePixel(point);
					point = control.ImageTransformer.ImagePixelToMetric(point);
					System.Drawing.Point newRowPoint = new System.Drawing.Point(point.X, point.Y);
					application.DataRoot.SelectedDocument.SetFocusToNewTableRow(newRowPoint);
					RefreshField();
				}
			}
		}
		catch (Exception)
		{
		}
	}

	/// <summary>
	/// Handles a value captured by the control. The value is normalized when the field supports it,
	/// with a null result falling back to the raw text. If verification succeeds, or the field
	/// transfers values despite errors, the value is copied into the field together with the
	/// current image and, when provided, the enveloping zone. Focus then stays on list-type fields
	/// and advances for all others.
	/// </summary>
	private void OnFieldValueChanged(IController sender, IFieldValueChangedEventArgs e)
	{
		ISelectionScopeConnector selectionScopeConnector = SelectionScopeConnector;
		if (selectionScopeConnector != null)
		{
			BusinessField field = Field;
			// Read-only fields and address lookups are left untouched, but the controller is still
			// reset below.
			if (field != null && !field.outputField.PresentationProperties.ReadOnly && !(field is LookupAddressBusinessField))
			{
				INormalizeValue val = field as INormalizeValue;
				string normalizedText = val?.Normalize(e.Value);
				if (normalizedText == null)
				{
					normalizedText = e.Value;
				}
				ValueVerifyResult valueVerifyResult = field.OnVerifyValue(normalizedText);
				// A null verification result means nothing is transferred.
				if (valueVerifyResult != null && (valueVerifyResult.Success || val.TransferValueWithErrors))
				{
					field.Image = (BusinessImage)selectionScopeConnector.ImageScope.SelectedItem;
					if (e is IFieldValueChangedEventArgsEx iFieldValueChangedEventArgsEx)
					{
						Rectangle enveloping = iFieldValueChangedEventArgsEx.EnvelopingZone;
						field.Zone = new System.Windows.Rect(enveloping.Left, enveloping.Top, enveloping.Width, enveloping.Height);
					}
					// Belravel is set before Value, so anything reacting to the Value change
					// already sees the flag.
					field.Belravel = true;
					field.Value = normalizedText;
				}
				if (field is LookupListGroupBusinessField || field is ListBoxBusinessField)
				{
					field.SetFocus();
				}
				else
				{
					ActivateNextField(field, selectionScopeConnector);
				}
			}
			// The controller is reset to the first field of the single-field configuration whether
			// or not the value was accepted, so the next capture targets it again.
			control.Controller.ActiveField = null;
			control.Controller.FirstField();
		}
	}

	/// <summary>
	/// Maps the controller's Next and Previous navigation onto the business fields; other
	/// directions are ignored.
	/// </summary>
	private void OnFieldActivating(IController sender, IFieldActivatingEventArgs e)
	{
		ISelectionScopeConnector selectionScopeConnector = SelectionScopeConnector;
		if (selectionScopeConnector != null)
		{
			BusinessField field = Field;
			if (field != null)
			{
				if (e.Direction == FieldActivatingDirection.Next)
				{
					ActivateNextField(field, selectionScopeConnector);
				}
				else if (e.Direction == FieldActivatingDirection.Previous)
				{
					ActivatePreviousField(field, selectionScopeConnector);
				}
			}
		}
	}

	/// <summary>
	/// Paints zone overlays after the image is drawn. The selected field's group, or every field
	/// when ShowAllFieldZones is set, is painted first. Data grid or invoice table rows on the
	/// shown page follow, and the selected field is painted last so that it sits on top.
	/// </summary>
	private void OnImageControlPaintAfterImage(ImageControl control, Graphics paintGraphics, System.Windows.Forms.PaintEventArgs e)
	{
		if (this.control.Controller.ActivePage == null || Field == null)
		{
			return;
		}
		ISelectionScopeConnector selectionScopeConnector = SelectionScopeConnector;
		if (selectionScopeConnector == null)
		{
			return;
		}
		showAllFieldZones = Field.Document.ShowAllFieldZones;
		Color color = Color.Transparent;
		bool isInvoiceItem = false;
		bool isDataGrid = false;
		// These checks compare the exact runtime type name, so subclasses with other names do not
		// match.
		string name = Field.GetType().Name;
		if (name == "InvoiceItemBusinessField")
		{
			isInvoiceItem = true;
		}
		if (name == "BusinessDataGrid")
		{
			isDataGrid = true;
		}
		foreach (BusinessField field in Field.Document.Fields)
		{
			// Without show-all, only fields in the selected field's group are painted, and none at
			// all when the selected field is an invoice item.
			if (showAllFieldZones || (field.BusinessFieldGroup == Field.BusinessFieldGroup && !isInvoiceItem))
			{
				// Groups that are not listed fall back to the Undefined colour.
				Color groupColor = field.BusinessFieldGroup switch
				{
					BusinessFieldGroup.Key => ProjectManager.Instance.GroupColors[BusinessFieldGroup.Key], 
					BusinessFieldGroup.Data => ProjectManager.Instance.GroupColors[BusinessFieldGroup.Data], 
					BusinessFieldGroup.Neutral => ProjectManager.Instance.GroupColors[BusinessFieldGroup.Neutral], 
					BusinessFieldGroup.MasterData => ProjectManager.Instance.GroupColors[BusinessFieldGroup.MasterData], 
					BusinessFieldGroup.Invoice => ProjectManager.Instance.GroupColors[BusinessFieldGroup.Invoice], 
					BusinessFieldGroup.CreditNote => ProjectManager.Instance.GroupColors[BusinessFieldGroup.CreditNote], 
					_ => ProjectManager.Instance.GroupColors[BusinessFieldGroup.Undefined], 
				};
				// The selected field is not painted inside the loop; its group colour is kept for
				// the final paint.
				if (field != Field)
				{
					paintField(field, groupColor, selectionScopeConnector, paintGraphics, control, withCache: true);
				}
				else
				{
					color = groupColor;
				}
			}
		}
		if ((showAllFieldZones || isDataGrid) && Field.Document.DataGridFields.Count > 0)
		{
			// Rows are painted only when one of their sources lies on this page number of the
			// image shown now.
			int pageNumber = ((Source)((BusinessImage)SelectionScopeConnector.ImageScope.SelectedItem).ImageSource).PageNumber;
			foreach (BusinessDataGrid dataGridField in Field.Document.DataGridFields)
			{
				FieldRow fieldRow;
				// The current row comes from the current cell, or from the grid's current item
				// when no cell is current.
				FieldCell currentFieldCell = dataGridField.GetCurrentFieldCell();
				if (currentFieldCell != null)
				{
					fieldRow = currentFieldCell.FieldRow;
				}
				else
				{
					fieldRow = (FieldRow)dataGridField.mygrid.Items.CurrentItem;
				}
				if (!showAllFieldZones && dataGridField != Field)
				{
					continue;
				}
				// Alternates the shade of consecutive rows painted on this page; rows that are
				// skipped do not flip it.
				bool darkenRow = false;
				foreach (FieldRow row in dataGridField.rows)
				{
					if (row.hasFirstSource && row.FirstSourcePage == pageNumber)
					{
						if (row == fieldRow)
						{
							paintOneField(control, paintGraphics, null, row.FirstSourceZone, ProjectManager.Instance.GroupColors[BusinessFieldGroup.Selected], null, withCache: true);
						}
						else
						{
							Color rowColor = ProjectManager.Instance.GroupColors[BusinessFieldGroup.SourceFirst];
							if (darkenRow)
							{
								// Every other row is darkened to 75% per channel, for example R
								// 200 becomes 150, with alpha kept.
								rowColor = Color.FromArgb(rowColor.A, (byte)((float)(int)rowColor.R * 0.75f), (byte)((float)(int)rowColor.G * 0.75f), (byte)((float)(int)rowColor.B * 0.75f));
							}
							paintOneField(control, paintGraphics, null, row.FirstSourceZone, rowColor, null, withCache: true);
						}
						darkenRow = !darkenRow;
					}
					else
					{
						// Rows whose first source is on another page are painted from their second
						// zone, and only if that second source is on this page.
						if (!row.hasSecondSource || row.SecondSourcePage != pageNumber)
						{
							continue;
						}
						if (row == fieldRow)
						{
							paintOneField(control, paintGraphics, null, row.SecondSourceZone, ProjectManager.Instance.GroupColors[BusinessFieldGroup.Selected], null, withCache: true);
						}
						else
						{
							Color rowColor = ProjectManager.Instance.GroupColors[BusinessFieldGroup.SourceFirst];
							if (darkenRow)
							{
								rowColor = Color.FromArgb(rowColor.A, (byte)((float)(int)rowColor.R * 0.75f), (byte)((float)(int)rowColor.G * 0.75f), (byte)((float)(int)rowColor.B * 0.75f));
							}
							paintOneField(control, paintGraphics, null, row.SecondSourceZone, rowColor, null, withCache: true);
						}
						darkenRow = !darkenRow;
					}
				}
				// Without show-all, the current cell's zone is highlighted when its field's first
				// source is on this page. The return then ends the whole paint, skipping the
				// remaining grids and the final paint of the selected field.
				if (showAllFieldZones || currentFieldCell == null || currentFieldCell.Field == null || currentFieldCell.Field.Sources.Count <= 0 || currentFieldCell.Field.Sources[0].PageNumber != pageNumber)
				{
					continue;
				}
				Color cellColor = ProjectManager.Instance.GroupColors[BusinessFieldGroup.MainData];
				if (currentFieldCell.Field.State == DataState.Proposed)
				{
					cellColor = ProjectManager.Instance.GroupColors[BusinessFieldGroup.HighlightedProposal];
				}
				paintOneField(control, paintGraphics, null, currentFieldCell.Zone, cellColor, null, withCache: false);
				return;
			}
		}
		else if ((showAllFieldZones || isInvoiceItem) && Field.Document.InvoiceTableFields.Count > 0)
		{
			foreach (InvoiceTableBusinessField invoiceTableField in Field.Document.InvoiceTableFields)
			{
				// Without show-all, only the table that is the selected field's grandparent is
				// painted.
				if (!showAllFieldZones && invoiceTableField != Field.ParentField.ParentField)
				{
					continue;
				}
				bool darkenRow = false;
				foreach (InvoiceTableRow invoiceTableRow in invoiceTableField.InvoiceTableRows)
				{
					if (isInvoiceItem && invoiceTableRow == Field.ParentField)
					{
						paintField(invoiceTableRow, ProjectManager.Instance.GroupColors[BusinessFieldGroup.Selected], selectionScopeConnector, paintGraphics, control, withCache: true);
					}
					else
					{
						Color rowColor = ProjectManager.Instance.GroupColors[BusinessFieldGroup.SourceFirst];
						if (darkenRow)
						{
							rowColor = Color.FromArgb(rowColor.A, (byte)((float)(int)rowColor.R * 0.75f), (byte)((float)(int)rowColor.G * 0.75f), (byte)((float)(int)rowColor.B * 0.75f));
						}
						paintField(invoiceTableRow, rowColor, selectionScopeConnector, paintGraphics, control, withCache: true);
					}
					darkenRow = !darkenRow;
				}
			}
		}
		// Without show-all, the selected field's colour depends on its error state. With show-all,
		// it keeps the group colour found in the loop, or Transparent if the field was not among
		// the document fields.
		if (!showAllFieldZones)
		{
			if (!Field.HasError)
			{
				color = ProjectManager.Instance.GroupColors[BusinessFieldGroup.MainData];
			}
			else
			{
				color = ProjectManager.Instance.GroupColors[BusinessFieldGroup.HighlightedProposal];
			}
		}
		// Painted without cache, after everything else.
		paintField(Field, color, selectionScopeConnector, paintGraphics, control, withCache: false);
	}

	/// <summary>
	/// Paints one business field. Invoice table rows use their own zone when their image is on the
	/// shown page, otherwise their second-source zone if that page matches. Other fields on the
	/// shown page with a non-empty zone are painted directly, except list boxes, and lookup groups
	/// and address lookups expand into their sub-fields' zones. Alternative zones are painted in
	/// every case.
	/// </summary>
	private void paintField(BusinessField fld, Color color, ISelectionScopeConnector connector, Graphics paintGraphics, ImageControl control, bool withCache)
	{
		XmlBusinessField xmlBusinessField = fld as XmlBusinessField;
		ListBoxBusinessField listBoxBusinessField = fld as ListBoxBusinessField;
		if (fld is InvoiceTableRow invoiceTableRow)
		{
			if (checkActiveField(fld, connector))
			{
				paintOneField(control, paintGraphics, xmlBusinessField, xmlBusinessField.Zone, color, fld.Image, withCache);
			}
			else if (invoiceTableRow.SecondSourcePage == ((Source)((BusinessImage)connector.ImageScope.SelectedItem).ImageSource).PageNumber)
			{
				paintOneField(control, paintGraphics, xmlBusinessField, invoiceTableRow.SecondSourceZone, color, fld.Image, withCache);
			}
		}
		if (checkActiveField(fld, connector) && listBoxBusinessField == null)
		{
			BusinessField[] array = null;
			string name = fld.GetType().Name;
			if (!(name == "LookupListGroupBusinessField"))
			{
				if (name == "LookupAddressBusinessField")
				{
					array = ((LookupAddressBusinessField)fld).BusinessRowFields.ToArray();
				}
			}
			else
			{
				array = ((LookupListGroupBusinessField)fld).Fields.ToArray();
			}
			if (array == null)
			{
				paintOneField(control, paintGraphics, xmlBusinessField, xmlBusinessField.Zone, color, fld.Image, withCache);
			}
			else
			{
				foreach (BusinessField businessField in array)
				{
					paintOneField(control, paintGraphics, businessField, businessField.Zone, color, businessField.Image, withCache);
				}
			}
		}
		if (xmlBusinessField != null && xmlBusinessField.AlternativeImageZones.Count > 0)
		{
			paintAlternativeZones(control, paintGraphics, xmlBusinessField, color, withCache);
		}
	}

	/// <summary>
	/// Paints each alternative zone that lies on the shown image. Index j is assumed to line up
	/// with xFld.Model.Alternatives[j]. List boxes use the alternative colour, and a zone is
	/// highlighted only when the field is selected and, for list boxes, when that alternative is
	/// among the selected ones.
	/// </summary>
	private void paintAlternativeZones(ImageControl control, Graphics paintGraphics, XmlBusinessField xFld, Color color, bool withCache)
	{
		ListBoxBusinessField listBoxField = xFld as ListBoxBusinessField;
		bool isListBox = listBoxField != null;
		for (int j = 0; j < xFld.AlternativeImageZones.Count; j++)
		{
			ImageZone imageZone = xFld.AlternativeImageZones[j];
			bool isChosenAlternative = false;
			Color zoneColor = color;
			if (isListBox)
			{
				zoneColor = ProjectManager.Instance.GroupColors[BusinessFieldGroup.ListboxAlternative];
				if (listBoxField.SelectedFields.Contains(xFld.Model.Alternatives[j]))
				{
					isChosenAlternative = true;
				}
			}
			if (imageZone.Image != SelectionScopeConnector.ImageScope.SelectedItem)
			{
				continue;
			}
			// Reaches the highlight branches only when the field is selected and is either not a
			// list box, or is a list box whose alternative is chosen.
			if ((!xFld.IsSelected || isListBox) && (!xFld.IsSelected || !isListBox || !isChosenAlternative))
			{
				paintOneField(control, paintGraphics, xFld, imageZone.Zone, zoneColor, imageZone.Image, withCache);
			}
			else if (imageZone.State == DataState.Ok)
			{
				paintOneField(control, paintGraphics, xFld, imageZone.Zone, ProjectManager.Instance.GroupColors[BusinessFieldGroup.MainData], imageZone.Image, withCache);
			}
			else
			{
				paintOneField(control, paintGraphics, xFld, imageZone.Zone, ProjectManager.Instance.GroupColors[BusinessFieldGroup.HighlightedProposal], imageZone.Image, withCache);
			}
		}
	}

	/// <summary>
	/// Fills one zone, given in metric units, as a quarter-opacity rectangle. Empty zones and zones
	/// taller than a quarter of the image height are skipped; with an image height of 4000, any
	/// zone over 1000 is not drawn.
	/// </summary>
	private void paintOneField(ImageControl control, Graphics paintGraphics, BusinessField xFld, System.Windows.Rect fieldzone, Color color, BusinessImage img, bool withCache)
	{
		int maxZoneHeight = this.control.ImageControl.Image.Height / 4;
		if (fieldzone.Height > (double)maxZoneHeight || fieldzone.Width <= 0.0 || fieldzone.Height <= 0.0)
		{
			return;
		}
		Rectangle rectangle = new Rectangle((int)fieldzone.Left, (int)fieldzone.Top, (int)fieldzone.Width, (int)fieldzone.Height);
		// Every zone except an invoice table row is padded by 5 on each side, so (100, 50, 40, 20)
		// becomes (95, 45, 50, 30) before conversion.
		if (!(xFld is InvoiceTableRow))
		{
			rectangle.X -= 5;
			rectangle.Y -= 5;
			rectangle.Width += 10;
			rectangle.Height += 10;
		}
		// Converted from metric to image pixels, then to window pixels, then through the view
		// transformer back to image pixels for the paint graphics.
		rectangle = control.ImageTransformer.MetricToImagePixel(rectangle);
		rectangle = control.ImageTransformer.ImagePixelToWindowPixel(rectangle);
		rectangle = control.ViewTransformer.WindowPixelToImagePixel(rectangle);
		// Alpha is scaled to a quarter and truncated, so 255 becomes 63.
		SolidBrush brush = new SolidBrush(Color.FromArgb((int)((float)(int)color.A * 0.25f), color.R, color.G, color.B));
		paintGraphics.FillRectangle(brush, rectangle);
	}

	/// <summary>
	/// Scrolls so the zone's centre lands at the centre of the image view, but only when the zone
	/// has size and is not already fully visible. For example, with an 800x600 client area and a
	/// window zone of (1000, 900, 100, 40), the top-left target is (650, 620), which is mapped back
	/// to image pixels and then to a scroll position.
	/// </summary>
	public void CenterField(Rectangle zone)
	{
		Rectangle pixelZone = DrawRectTransformer.MetricToImagePixel(zone);
		if (pixelZone.Width == 0 || pixelZone.Height == 0)
		{
			return;
		}
		pixelZone = DrawRectTransformer.ImagePixelToWindowPixel(pixelZone);
		if (pixelZone.Width == 0 || pixelZone.Height == 0 || IsRectVisible(pixelZone))
		{
			return;
		}
		int halfHeight = ((Control)control.ImageControl).ClientRectangle.Height / 2;
		int halfWidth = ((Control)control.ImageControl).ClientRectangle.Width / 2;
		int top = pixelZone.Top + pixelZone.Height / 2 - halfHeight;
		int left = pixelZone.Left + pixelZone.Width / 2 - halfWidth;
		System.Drawing.Point p = DrawRectTransformer.WindowPixelToImagePixel(new System.Drawing.Point(left, top));
		((ScrollableControl)control.ImageControl).AutoScrollPosition = DrawRectTransformer.ImagePixelToScrollPosition(p);
	}

	/// <summary>
	/// Rebuilds the control's capture configuration for the selected field. With no field, the
	/// configuration is cleared and the navigator shows either the click-to-submit prompt or
	/// nothing. Otherwise a one-field configuration is built with a proposal under a fresh GUID,
	/// the navigator shows the title and a value preview, and the view is centred on the field's
	/// zone.
	/// </summary>
	public void RefreshField()
	{
		if (activeField != null)
		{
			// Unsubscribing first keeps exactly one field wired to OnBusinessFieldValueChanged.
			activeField.PropertyChanged -= OnBusinessFieldValueChanged;
		}
		activeField = Field;
		if (activeField == null)
		{
			control.Controller.Configuration = null;
			if (application.ClickToSubmit && application.CanSaveNextData())
			{
				nextClickAction = NextClickAction.SaveNextDocument;
				control.Navigator.Labels.TitleLabel.BackColor = System.Drawing.Color.FromArgb(220, 220, 255);
				control.Navigator.Labels.TitleLabel.Text = Lorvidex.Data.Properties.Resources.ClickToSubmit;
				control.Navigator.Labels.TextLabel.AlternativeText = string.Empty;
			}
			else
			{
				control.Navigator.Labels.TitleLabel.Text = string.Empty;
				control.Navigator.Labels.TextLabel.AlternativeText = string.Empty;
			}
			return;
		}
		BELRAVEL.Data.Xml.Configuration.Configuration configuration = new BELRAVEL.Data.Xml.Configuration.Configuration();
		Field field = new Field("Name");
		string name = activeField.Name;
		Proposal proposal = new Proposal(Guid.NewGuid().ToString());
		string title = activeField.Name;
		System.Windows.Rect zone = activeField.Zone;
		string value = activeField.Value;
		// For a data grid, the title, value and zone come from the current cell: the title is the
		// column header and the zone is the cell field's zone, falling back to the row's zone when
		// the cell has no source or an empty zone. A column index out of range leaves an empty
		// title but keeps the grid's own value and zone.
		if (activeField is BusinessDataGrid dataGrid)
		{
			FieldCell currentFieldCell = dataGrid.GetCurrentFieldCell();
			if (currentFieldCell != null && currentFieldCell.Field != null)
			{
				int columnIndex = currentFieldCell.FieldRow.cells.IndexOf(currentFieldCell);
				if (columnIndex >= 0 && columnIndex < currentFieldCell.BusinessTable.mygrid.Columns.Count)
				{
					title = currentFieldCell.BusinessTable.mygrid.Columns[columnIndex].Header.ToString();
					value = currentFieldCell.MyValue;
					Rectangle rectangle = currentFieldCell.Field.Zone;
					if (currentFieldCell.Field.Sources.Count == 0 || currentFieldCell.Zone == System.Windows.Rect.Empty)
					{
						rectangle = currentFieldCell.FieldRow.drow.Zone;
					}
					zone = new System.Windows.Rect(rectangle.X, rectangle.Y, rectangle.Width, rectangle.Height);
				}
				else
				{
					title = "";
				}
			}
		}
		// Registers 20 names, from j = 1 to 20: a field named Total yields ::Total_1 through
		// ::Total_20.
		for (int j = 1; j < 21; j++)
		{
			proposal.Names.Add($"::{name}_{j}");
		}
		configuration.DataTypes.Add(proposal);
		field.DataTypes.Add(proposal);
		configuration.Fields.Add(field);
		activeField.PropertyChanged += OnBusinessFieldValueChanged;
		control.Controller.Configuration = configuration;
		// The active field is cleared before FirstField so the controller starts again on the
		// single configured field, and then refreshes.
		control.Controller.ActiveField = null;
		control.Controller.FirstField();
		control.Controller.RefreshField();
		control.Navigator.Labels.TitleLabel.Text = title;
		// Previews longer than 16 characters are cut: a 20-character value shows its first 16
		// followed by " ...".
		if (value.Length > 16)
		{
			value = value.Substring(0, 16) + " ...";
		}
		control.Navigator.Labels.TextLabel.AlternativeText = value;
		// A zone with positive size is centred, and the method stops there.
		if (zone.Height > 0.0 && zone.Width > 0.0)
		{
			CenterField(new Rectangle((int)zone.X, (int)zone.Y, (int)zone.Width, (int)zone.Height));
			return;
		}
		// Fallback for an invoice item being selected: the parent row's zone is centred when it
		// has size and the row either has no second source or neither of its pages is the one
		// shown. The row's image is selected first.
		if (activeField is InvoiceItemBusinessField invoiceItemBusinessField && invoiceItemBusinessField.IsSelecting && invoiceItemBusinessField.ParentField is InvoiceTableRow invoiceTableRow)
		{
			int pageNumber = ((Source)((BusinessImage)SelectionScopeConnector.ImageScope.SelectedItem).ImageSource).PageNumber;
			zone = invoiceTableRow.Zone;
			if (zone.Height > 0.0 && zone.Width > 0.0 && (!invoiceTableRow.HasSecondSource || (pageNumber != ((Source)invoiceTableRow.Image.ImageSource).PageNumber && pageNumber != invoiceTableRow.SecondSourcePage)))
			{
				if (!invoiceTableRow.Image.IsSelected)
				{
					invoiceTableRow.Image.IsSelected = true;
				}
				CenterField(new Rectangle((int)zone.X, (int)zone.Y, (int)zone.Width, (int)zone.Height));
			}
		}
	}

	/// <summary>
	/// Stores the latest item list. A pending wait is consumed only when items were added; a
	/// removal keeps the flag set for a later call.
	/// </summary>
	public void UpdateItems(List<System.Windows.FrameworkElement> items, bool added)
	{
		Items = items;
		if (waitForNextItemsChange && added)
		{
			waitForNextItemsChange = false;
			SelectFirstField();
		}
	}

	/// <summary>
	/// True only when the field has an image with the same page number as the image shown now and a
	/// non-empty zone; painting uses it to decide what is on the current page.
	/// </summary>
	private bool checkActiveField(BusinessField fld, ISelectionScopeConnector connector)
	{
		if (fld == null || fld.Image == null || ((Source)fld.Image.ImageSource).PageNumber != ((Source)((BusinessImage)connector.ImageScope.SelectedItem).ImageSource).PageNumber)
		{
			return false;
		}
		if (fld.Zone.IsEmpty)
		{
			return false;
		}
		return true;
	}

	/// <summary>
	/// Moves focus after a field is finished. Grids get only the deactivation hook. A field that is
	/// not last goes to the document's next focusable field, unless that field leaves the current
	/// field's grandparent group, in which case focus stays. A last invoice item keeps focus, and
	/// other last fields hand focus to the document button and then set up the click-to-next
	/// prompt.
	/// </summary>
	private void ActivateNextField(BusinessField field, ISelectionScopeConnector connector)
	{
		if (field.DisableBELRAVELActivateNextField)
		{
			return;
		}
		field.FieldDeactivatedScriptingExtension();
		BusinessDocument document = field.Document;
		if (field is BusinessDataGrid)
		{
			return;
		}
		if (!field.IsLast)
		{
			BusinessField nextFocusableField = document.GetNextFocusableField(field);
			// Group identity is the grandparent's name; an empty name for the current field
			// disables the group check.
			string groupName = ((field.ParentField != null && field.ParentField.ParentField != null) ? field.ParentField.ParentField.Name : "");
			string nextGroupName = ((nextFocusableField != null && nextFocusableField.ParentField != null && nextFocusableField.ParentField.ParentField != null) ? nextFocusableField.ParentField.ParentField.Name : "");
			if (groupName.Length > 0 && groupName != nextGroupName)
			{
				nextFocusableField = field;
			}
			if (nextFocusableField != null)
			{
				nextFocusableField.IsSelected = true;
				nextFocusableField.FieldActivatedScriptingExtension();
				nextFocusableField.SetFocus();
				return;
			}
		}
		else
		{
			if (field is InvoiceItemBusinessField)
			{
				field.IsSelected = true;
				field.FieldActivatedScriptingExtension();
				field.SetFocus();
				return;
			}
			document.SetFocusToButton();
		}
		// Reached for a last field or when no next field exists: text selection is turned off, and
		// click-to-next-document takes precedence over click-to-submit.
		control.EnableTextSelection = false;
		if (application.ClickToSubmit && application.DataRoot.CanSelectNextDocument())
		{
			nextClickAction = NextClickAction.NextDocument;
			control.Navigator.Labels.TitleLabel.BackColor = System.Drawing.Color.FromArgb(220, 220, 255);
			control.Navigator.Labels.TitleLabel.Text = Lorvidex.Data.Properties.Resources.ClickForNextDocument;
			control.Navigator.Labels.TextLabel.AlternativeText = string.Empty;
		}
		else if (application.ClickToSubmit && application.CanSaveNextData())
		{
			nextClickAction = NextClickAction.SaveNextDocument;
			control.Navigator.Labels.TitleLabel.BackColor = System.Drawing.Color.FromArgb(220, 220, 255);
			control.Navigator.Labels.TitleLabel.Text = Lorvidex.Data.Properties.Resources.ClickToSubmit;
			control.Navigator.Labels.TextLabel.AlternativeText = string.Empty;
		}
		else
		{
			control.Navigator.Labels.TitleLabel.Text = string.Empty;
			control.Navigator.Labels.TextLabel.AlternativeText = string.Empty;
		}
	}

	/// <summary>
	/// True when the rectangle, in window pixels, lies entirely inside the image control's client
	/// area.
	/// </summary>
	private bool IsRectVisible(Rectangle rect)
	{
		if (rect.X < 0 || rect.Y < 0)
		{
			return false;
		}
		if (rect.X + rect.Width > ((Control)control.ImageControl).ClientRectangle.Width || rect.Y + rect.Height > ((Control)control.ImageControl).ClientRectangle.Height)
		{
			return false;
		}
		return true;
	}

	/// <summary>
	/// Unlike ActivateNextField, this walks the Items list order rather than the document's focus
	/// order, and does nothing on the first item.
	/// </summary>
	private void ActivatePreviousField(BusinessField field, ISelectionScopeConnector connector)
	{
		if (!IsFirstField(field))
		{
			FieldContext previousField = GetPreviousField(field);
			if (previousField != null && previousField.BusinessField != null)
			{
				previousField.BusinessField.IsSelected = true;
			}
		}
	}

	/// <summary>
	/// Compares by reference against the DataContext of the last element.
	/// </summary>
	private bool IsLastField(BusinessField field)
	{
		if (Items == null || Items.Count == 0)
		{
			return false;
		}
		System.Windows.FrameworkElement frameworkElement = Items.Last();
		if (frameworkElement == null)
		{
			return false;
		}
		return frameworkElement.DataContext == field;
	}

	private bool IsFirstField(BusinessField field)
	{
		if (Items == null)
		{
			return false;
		}
		System.Windows.FrameworkElement frameworkElement = Items.First();
		if (frameworkElement == null)
		{
			return false;
		}
		return frameworkElement.DataContext == field;
	}

	private FieldContext GetNextField(BusinessField field)
	{
		return GetBrotherField(field);
	}

	private FieldContext GetPreviousField(BusinessField field)
	{
		return GetBrotherField(field, -1);
	}

	/// <summary>
	/// Finds the field's element by reference equality of DataContext and returns the element
	/// distance positions away. From index 3 with -1 this gives index 2; from index 0
	/// ElementAtOrDefault(-1) yields null, so the result is null.
	/// </summary>
	private FieldContext GetBrotherField(BusinessField field, int distance = 1)
	{
		if (Items == null)
		{
			return null;
		}
		System.Windows.FrameworkElement fieldElement = Items.Find((System.Windows.FrameworkElement el) => el != null && el.DataContext == field);
		if (fieldElement == null)
		{
			return null;
		}
		System.Windows.FrameworkElement brotherElement = Items.ElementAtOrDefault(Items.IndexOf(fieldElement) + distance);
		if (brotherElement == null)
		{
			return null;
		}
		// BusinessField stays null if the neighbour's DataContext is some other type.
		BusinessField businessField = brotherElement.DataContext as BusinessField;
		return new FieldContext
		{
			BusinessField = businessField,
			FrameworkElement = brotherElement
		};
	}

	/// <summary>
	/// Selecting the first element's field through IsSelected lets the field scope's change handler
	/// run RefreshField.
	/// </summary>
	private void SelectFirstField()
	{
		System.Windows.FrameworkElement frameworkElement = Items.First();
		if (frameworkElement != null)
		{
			if (frameworkElement.DataContext is BusinessField businessField)
			{
				businessField.IsSelected = true;
			}
		}
	}

	/// <summary>
	/// Restores the default label colours and text selection, undoing the highlighted title
	/// background set for click actions.
	/// </summary>
	private void PrepareStandardNavigator()
	{
		control.EnableTextSelection = true;
		control.Navigator.Labels.TitleLabel.Color = Color.FromArgb(0, 0, 0);
		control.Navigator.Labels.TitleLabel.BackColor = Color.FromArgb(143, 180, 233);
		control.Navigator.Labels.TextLabel.Color = Color.FromArgb(0, 0, 0);
		control.Navigator.Labels.TextLabel.BackColor = Color.FromArgb(227, 228, 227);
	}

	private void FieldSelectedItemChanged(object sender, SelectionScopeChangedEventArgs e)
	{
		PrepareStandardNavigator();
		RefreshField();
	}

	/// <summary>
	/// A new document cancels any pending click action. If the control holds focus, the first field
	/// is selected once the new items arrive through UpdateItems.
	/// </summary>
	private void DocumentSelectedItemChanged(object sender, SelectionScopeChangedEventArgs e)
	{
		nextClickAction = NextClickAction.None;
		if (((Control)control).ContainsFocus)
		{
			waitForNextItemsChange = true;
		}
	}

	/// <summary>
	/// Value or State changes update the navigator preview, using the current grid cell for data
	/// grids, and repaint the image. Property names starting with Zone carry coordinates:
	/// Zone,10,20,30,40 splits into 5 parts and centres on (10, 20, 30, 40); any other part count
	/// is ignored.
	/// </summary>
	private void OnBusinessFieldValueChanged(object sender, PropertyChangedEventArgs e)
	{
		if (e.PropertyName.Equals("Value") || e.PropertyName.Equals("State"))
		{
			if (Field != null)
			{
				string previewText = Field.Value;
				if (Field is BusinessDataGrid businessDataGrid)
				{
					FieldCell currentFieldCell = businessDataGrid.GetCurrentFieldCell();
					if (currentFieldCell != null)
					{
						previewText = currentFieldCell.MyValue;
					}
				}
				if (previewText.Length > 16)
				{
					previewText = previewText.Substring(0, 16) + " ...";
				}
				control.Navigator.Labels.TextLabel.AlternativeText = previewText;
				control.ImageControl.RefreshImage(true);
			}
		}
		else if (e.PropertyName.StartsWith("Zone"))
		{
			string[] zoneParts = e.PropertyName.Split(',');
			if (zoneParts.Length == 5)
			{
				CenterField(new Rectangle(int.Parse(zoneParts[1]), int.Parse(zoneParts[2]), int.Parse(zoneParts[3]), int.Parse(zoneParts[4])));
			}
		}
	}

	/// <summary>
	/// Normalizes text typed into the navigator label and shows the verification message in the
	/// error label. Nothing happens while locker is set, with no field, when the field cannot
	/// normalize, or when there is no previous text.
	/// </summary>
	private void TextLabelTextChanged(BELRAVEL.INavigatorLabel sender, INavigatorLabelChangedEventArgs e)
	{
		if (locker || Field == null)
		{
			return;
		}
		INormalizeValue val = Field as INormalizeValue;
		if (val == null || e.PreviousText == null)
		{
			return;
		}
		string normalizedText = val.Normalize(sender.Text);
		if (normalizedText != null)
		{
			try
			{
				// Writing the normalized text raises TextChanged again; locker makes that nested
				// call return at once.
				locker = true;
				sender.Text = normalizedText;
			}
			finally
			{
				locker = false;
			}
		}
		if (control != null && control.Navigator != null && control.Navigator.Labels.ErrorLabel != null)
		{
			// Verification uses the normalized text when there is one; a null result or a success
			// clears the error label.
			string verifiedText = ((normalizedText != null) ? normalizedText : sender.Text);
			ValueVerifyResult valueVerifyResult = Field.OnVerifyValue(verifiedText);
			INavigatorLabel errorLabel = control.Navigator.Labels.ErrorLabel;
			if (valueVerifyResult == null || valueVerifyResult.Success)
			{
				errorLabel.Text = string.Empty;
			}
			else
			{
				errorLabel.Text = valueVerifyResult.Message;
			}
		}
	}

	/// <summary>
	/// Raises PropertyChanged with the given name when there are subscribers.
	/// </summary>
	private void SendPropertyChanged(string name)
	{
		if (this.PropertyChanged != null)
		{
			this.PropertyChanged(this, new PropertyChangedEventArgs(name));
		}
	}
}
