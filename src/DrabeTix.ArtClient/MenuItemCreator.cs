/*
 * Builds context menu entries from a ContextMenuEntries flag set. Each entry is a
 * ToolStripMenuItem whose Tag holds a command URI string; no Click handler is attached here, so
 * items carry only text, image and that tag. Groups appear in a fixed order: Field, Page and
 * Candidate submenus, then table row items, Show Sample, Save and Save-and-go-next.
 * AddNiceSeparator separates the later groups without doubling a separator.
 */
using System.Windows.Forms;
using DrabeTix.Data.Xml.Design;

namespace DrabeTix.ArtClient
{
	internal static class MenuItemCreator
	{
		public static void AppendMenuTo(ContextMenuStrip contextMenuStrip, ContextMenuEntries menuEntries)
		{
			// With no table proxy, the Table flag has no effect.
			AppendMenuTo(contextMenuStrip, menuEntries, null);
		}

		public static void AppendMenuTo(ContextMenuStrip contextMenuStrip, ContextMenuEntries menuEntries, TableBindingProxy tableBindingProxy)
		{
			// Flags are tested bitwise, so several groups can be combined; e.g. Fields|Save yields
			// the Field submenu, a separator, then Save.
			if ( (menuEntries & ContextMenuEntries.Fields) != 0 ) {
				AddFieldMenu(contextMenuStrip);
			}

			if ( (menuEntries & ContextMenuEntries.Sources) != 0 ) {
				AddSourceMenu(contextMenuStrip);
			}

			if ( (menuEntries & ContextMenuEntries.Candidates) != 0 ) {
				AddCandidatesMenu(contextMenuStrip);
			}

			// The proxy is only tested for null; its contents do not shape the items.
			if ( (menuEntries & ContextMenuEntries.Table) != 0 && tableBindingProxy != null ) {
				AddNiceSeparator(contextMenuStrip);
				AddTableItems(contextMenuStrip);
			}

			if ( (menuEntries & ContextMenuEntries.ShowSample) != 0 ) {
				AddNiceSeparator(contextMenuStrip);
				contextMenuStrip.Items.Add(
					CreateMenuItem(
						Properties.Resources.OpenFoundedSample, 
						"command://Plugin/Art/Client/Candidate/ShowSample",
						Properties.Resources.ShowCandidateSampleImage));
			}

			if ( (menuEntries & ContextMenuEntries.Save) != 0 ) {
				AddNiceSeparator(contextMenuStrip);
				contextMenuStrip.Items.Add(
					CreateMenuItem(
						Properties.Resources.Save, 
						"command://default.file.save",
						Properties.Resources.SaveImage));
			}

			// Hängt explizit nicht mit (menuEntries & ContextMenuEntries.Save) zusammen
			if ( (menuEntries & ContextMenuEntries.SaveAndGoNext) != 0 ) {
				// No separator is added here, so with Save also set this item directly follows
				// Save; otherwise it directly follows the previous group.
				contextMenuStrip.Items.Add(
					CreateMenuItem(
						Properties.Resources.SaveAndGoNext, 
						"command://default.file.saveAndGoNext",
						Properties.Resources.SaveAndGoNextImage));
			}

		}

		private static void AddFieldMenu(ContextMenuStrip contextMenuStrip)
		{
			// The submenu holds first, next, previous and last; only next and previous get images.
			// The Page submenu below follows the same pattern.
			System.Windows.Forms.ToolStripMenuItem fieldMenu = new ToolStripMenuItem(Properties.Resources.Field);
			ToolStripItemCollection menuItems = fieldMenu.DropDownItems;
			menuItems.Add(CreateMenuItem(Properties.Resources.FieldFirst, "command://default.field.first"));
			menuItems.Add(CreateMenuItem(Properties.Resources.FieldNext, "command://default.field.next", Properties.Resources.FieldNextImage));
			menuItems.Add(CreateMenuItem(Properties.Resources.FieldPrevious, "command://default.field.prev", Properties.Resources.FieldPreviousImage));
			menuItems.Add(CreateMenuItem(Properties.Resources.FieldLast, "command://default.field.last"));
			contextMenuStrip.Items.Add(fieldMenu);
		}

		private static void AddSourceMenu(ContextMenuStrip contextMenuStrip)
		{
			System.Windows.Forms.ToolStripMenuItem sourceMenu = new ToolStripMenuItem(Properties.Resources.Page);
			ToolStripItemCollection menuItems = sourceMenu.DropDownItems;
			menuItems.Add(CreateMenuItem(Properties.Resources.PageFirst, "command://default.image.first"));
			menuItems.Add(CreateMenuItem(Properties.Resources.PageNext, "command://default.image.next", Properties.Resources.ImageNextImage));
			menuItems.Add(CreateMenuItem(Properties.Resources.PagePrevious, "command://default.image.prev", Properties.Resources.ImagePreviousImage));
			menuItems.Add(CreateMenuItem(Properties.Resources.PageLast, "command://default.image.last"));
			contextMenuStrip.Items.Add(sourceMenu);
		}

		private static void AddCandidatesMenu(ContextMenuStrip contextMenuStrip)
		{
			// Unlike the Field and Page submenus, every candidate command has an image, and there
			// is an extra entry for the next candidate for training.
			System.Windows.Forms.ToolStripMenuItem candidateMenu = new ToolStripMenuItem(Properties.Resources.Candidate);
			ToolStripItemCollection menuItems = candidateMenu.DropDownItems;
			menuItems.Add(CreateMenuItem(Properties.Resources.CandidateFirst, "command://Plugin/Art/Client/Candidate/First", Properties.Resources.FirstImage));
			menuItems.Add(CreateMenuItem(Properties.Resources.CandidateNext, "command://Plugin/Art/Client/Candidate/Next", Properties.Resources.NextImage));
			menuItems.Add(CreateMenuItem(Properties.Resources.CandidateNextForTraining, "command://Plugin/Art/Client/Candidate/NextTraining", Properties.Resources.NextUntrainedImage));
			menuItems.Add(CreateMenuItem(Properties.Resources.CandidatePrevious, "command://Plugin/Art/Client/Candidate/Prev", Properties.Resources.PreviousImage));
			menuItems.Add(CreateMenuItem(Properties.Resources.CandidateLast, "command://Plugin/Art/Client/Candidate/Last", Properties.Resources.LastImage));
			contextMenuStrip.Items.Add(candidateMenu);
		}

		/// <summary>
		/// Items go onto the top-level strip, not a submenu. menuItems is the same collection as
		/// contextMenuStrip.Items, so the separator added midway falls between the insert and
		/// delete items.
		/// </summary>
		private static void AddTableItems(ContextMenuStrip contextMenuStrip)
		{
			ToolStripItemCollection menuItems = contextMenuStrip.Items;
			menuItems.Add(CreateMenuItem(Properties.Resources.AddTableRow, "command://default.table.addrow", Properties.Resources.RowAddImage));
			menuItems.Add(CreateMenuItem(Properties.Resources.InsertTableRowAbove, "command://default.table.insertrowabove", Properties.Resources.RowAddBeforeImage));
			menuItems.Add(CreateMenuItem(Properties.Resources.InsertTableRowBelow, "command://default.table.insertrowbelow", Properties.Resources.RowAddAfterImage));
			contextMenuStrip.Items.Add(new ToolStripSeparator());
			menuItems.Add(CreateMenuItem(Properties.Resources.DeleteTableRow, "command://default.table.deleterow", Properties.Resources.RowDeleteImage));
			menuItems.Add(CreateMenuItem(Properties.Resources.DeleteAllTableRows, "command://default.table.cleartable", Properties.Resources.TableDeleteImage));
		}

		private static ToolStripMenuItem CreateMenuItem(string text, object tag)
		{
			return CreateMenuItem(text, tag, null);
		}

		private static ToolStripMenuItem CreateMenuItem(string text, object tag, System.Drawing.Image image)
		{
			// A null image gives a text-only item.
			ToolStripMenuItem menuItem = new ToolStripMenuItem(text, image);
			menuItem.Tag = tag;
			return menuItem;
		}

		/// <summary>
		/// Adds a separator only when the strip is non-empty and its last item is not already a
		/// separator. For example, ShowSample alone on an empty strip gets no leading separator.
		/// </summary>
		private static void AddNiceSeparator(ContextMenuStrip contextMenuStrip)
		{
			if ( contextMenuStrip != null && contextMenuStrip.Items.Count > 0 ) {
				object lastItem = contextMenuStrip.Items[contextMenuStrip.Items.Count - 1];
				if ( ! ( lastItem is ToolStripSeparator ) ) {
					contextMenuStrip.Items.Add(new ToolStripSeparator());
				}
			}
		}
	}
}
