/*
 * Holds the settings for archiving from a leading application, with their defaults.
 * Extension.ShowConfigDialog fills it from the config node, lets a dialog edit it, then writes it
 * back.
 */
using Nordaza.Clients.ConfigManager;
using Nordaza.Scan.Export;

namespace Nordaza.Scan.Extension.SC2SAP
{
	[ConfigNodeValueAttribute]
    public class ArchivingFromLeadingAppCfg
	{
		public bool RemoveDeletedPages = false;
        public ArchivingSelectionEnum ArchivingSelection = ArchivingSelectionEnum.CurrentDocument;
        public string NoteFormat = "%n\\n©%u\\t%D.%M.%Y, %h:%m";
        public string NoteDefault = "";
        public ExportConfiguration ExportConfig = new ExportConfiguration();
	}
}
