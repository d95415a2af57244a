/*
 * Adds generated command entries to a control's context menu each time the menu opens and removes
 * them again when it closes. On opening, the existing items are taken out and MenuItemCreator
 * appends the entries selected by Style. Table row commands are included only when the document
 * data source's current field is a table field. A separator is placed between the generated and
 * the existing items when both are present, and the existing items are then put back after them.
 * Nothing is added until DocumentDataSource is set or while Style is None.
 */
using System;
using System.Collections.Generic;
using DrabeTix.Ide;

namespace DrabeTix.ArtClient
{
	/// <summary>
	/// Diese Erweiterung ist zurzeit nur von Windows.Forms abhängig.
	/// Alternativ könnten mit dieser Klasse IView-Implementierungen anderer
	/// UI-Frameworks realisiert werden.
	/// </summary>
	public sealed class ContextMenuStripExpander : DrabeTix.Data.Xml.Design.ISupportDocumentDataSource
	{
		private DrabeTix.Data.Xml.Design.IDocumentDataSource documentDataSource;
		/// <summary>
		/// Generated items, including the joining separator, from the last opening; Closed removes
		/// exactly these.
		/// </summary>
		private List<System.Windows.Forms.ToolStripItem> ownMenuItems;
		private ContextMenuEntries style;

		public ContextMenuStripExpander(System.Windows.Forms.Control control)
			: this(control, ContextMenuEntries.All)
		{
		}

		public ContextMenuStripExpander(System.Windows.Forms.Control control, ContextMenuEntries style)
		{
			if (control.ContextMenuStrip == null)
			{
				// A strip is created when the control has none, so the handlers below always have
				// a menu to attach to.
				control.ContextMenuStrip = new System.Windows.Forms.ContextMenuStrip();
			}
			control.ContextMenuStrip.Opening += new System.ComponentModel.CancelEventHandler(ContextMenuStrip_Opening);
			control.ContextMenuStrip.Closed += new System.Windows.Forms.ToolStripDropDownClosedEventHandler(ContextMenuStrip_Closed);
			// Nur zur Verwendung des speziellen StateCommand-Tooltips notwendig.
			CommandBroker.Instance.RegisterContextMenuStrip(control.ContextMenuStrip);
			this.style = style;
		}

		public ContextMenuEntries Style
		{
			get { return style; }
			set { style = value; }
		}

		private void ContextMenuStrip_Closed(object sender, System.Windows.Forms.ToolStripDropDownClosedEventArgs e)
		{
			System.Windows.Forms.ContextMenuStrip strip      = (System.Windows.Forms.ContextMenuStrip)sender;
			if ( ownMenuItems != null ) {
				foreach ( System.Windows.Forms.ToolStripItem item in ownMenuItems ) {
					strip.Items.Remove(item);
				}
				ownMenuItems.Clear();
			}
		}

		private void ContextMenuStrip_Opening(object sender, System.ComponentModel.CancelEventArgs e)
		{
			if ( Style == ContextMenuEntries.None || documentDataSource == null )
				return;

			System.Windows.Forms.ContextMenuStrip strip = (System.Windows.Forms.ContextMenuStrip)sender;

			// The existing items are copied out before Clear so they can be re-added after the
			// generated ones.
			List<System.Windows.Forms.ToolStripItem> remainingMenuItems = new List<System.Windows.Forms.ToolStripItem>(strip.Items.Count);
			foreach ( System.Windows.Forms.ToolStripItem item in strip.Items ) {
				remainingMenuItems.Add(item);
			}
			strip.Items.Clear();

			MenuItemCreator.AppendMenuTo(strip, Style, CurrentTable);
			if ( remainingMenuItems.Count > 0 && strip.Items.Count > 0 ) {
				strip.Items.Add(new System.Windows.Forms.ToolStripSeparator());
			}

			// Taken before the old items are re-added, so only the generated items and the
			// separator are recorded.
			ownMenuItems = new List<System.Windows.Forms.ToolStripItem>();
			foreach ( System.Windows.Forms.ToolStripItem item in strip.Items ) {
				ownMenuItems.Add(item);
			}
			foreach ( System.Windows.Forms.ToolStripItem item in remainingMenuItems ) {
				strip.Items.Add(item);
			}

			// Overrides a cancel set before this handler, for example when the strip had no items
			// before the generated ones were added.
			e.Cancel = false;
		}

		private DrabeTix.Data.Xml.Design.TableBindingProxy CurrentTable {
			get {
				DrabeTix.Data.Xml.Design.FieldBindingSource fldSource = (documentDataSource != null? documentDataSource.FieldBindingSource : null);
				// Returns null for anything but a table field, and MenuItemCreator then skips the
				// table row items.
				if ( fldSource == null || fldSource.CurrentField == null || ! fldSource.CurrentField.IsTableField ) {
					return null;
				}
				return fldSource.CurrentField.TableProxy;
			}
		}

		#region ISupportDocumentDataSource Members

		public DrabeTix.Data.Xml.Design.IDocumentDataSource DocumentDataSource
		{
			get
			{
				return documentDataSource;
			}
			set
			{
				documentDataSource = value;
			}
		}

		#endregion

	}
}
