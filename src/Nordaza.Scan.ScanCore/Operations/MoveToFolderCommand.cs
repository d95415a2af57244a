/*
 * Sets the scan folder of every selected document to one folder name, which the constructors
 * convert from its display form with DisplayNameConvertor. Abort is checked before each document,
 * one progress step is reported per document, and the same selection is returned.
 * MoveToFolderCommandConfig is a COM-visible holder for the selected folder name, moved to and
 * from an IConfigNode through ConfigNodeOperations.Transform.
 */
using System;
using System.Runtime.InteropServices;

using Nordaza.Scan.DocumentModel;
using Nordaza.Clients.ConfigManager;

namespace Nordaza.Scan.ScanCore.Operations
{

	public class MoveToFolderCommand : AbstractModifyCommand
	{
		private string m_FolderName;

		public MoveToFolderCommand(IDocumentSelection selection, string folderName)
			: base(selection, null, new NoProgress())
		{
			m_FolderName = DisplayNameConvertor.FolderFromDispalyString(folderName);
		}

		public MoveToFolderCommand(IDocumentSelection selection, string folderName, IManualOperationCallback callback)
			: base(selection, callback)
		{
			m_FolderName = DisplayNameConvertor.FolderFromDispalyString(folderName);
		}

		protected override IDocumentSelection ProcessSelection()
		{
			int doneSteps = 0;
			// With an empty selection totalSteps is 0, so only the initial Progress(0, 0) is
			// reported.
			int totalSteps = DocumentSelection.Count;
			Callback.Progress(doneSteps, totalSteps);
			foreach(IDocument doc in DocumentSelection) {
				throwIfAborted();
				doc.ScanFolder = m_FolderName;
				Callback.Progress(++doneSteps, totalSteps);
			}
			return DocumentSelection;
		}
	}

	[ConfigNodeValue]
	internal class MoveToFolderCommandConfiguration
	{
		public string Folder;
	}

	[Guid("6DA58F9E-7E83-4b6d-A9D8-2147A9A60FD8")]
	[ComVisible(true)]
	public class MoveToFolderCommandConfig:IMoveToFolderCommandConfig
	{
		private MoveToFolderCommandConfiguration m_configuration = 
			new MoveToFolderCommandConfiguration();

		public MoveToFolderCommandConfig()
		{

		}

		public void DeserializeConfiguration(IConfigNode configNode)
		{
			// The two Transform calls take the configuration object and the node in opposite
			// order; this one also passes false.
			ConfigNodeOperations.Transform(m_configuration, configNode, false);
		}

		public void SerializeConfiguration(IConfigNode configNode)
		{
			ConfigNodeOperations.Transform(configNode, m_configuration);
		}

		public string SelectedFolder
		{
			get
			{
				return m_configuration.Folder;
			}
			set
			{
				m_configuration.Folder = value;
			}
		}

	}
}
