/*
 * Sets the scan batch of every selected document to one batch name, which the constructors convert
 * from its display form with DisplayNameConvertor. Abort is checked before each document, one
 * progress step is reported per document, and the same selection is returned.
 * MoveToBatchCommandConfig is a COM-visible holder for the selected batch name, moved to and from
 * an IConfigNode through ConfigNodeOperations.Transform.
 */
using System;
using System.Runtime.InteropServices;

using Nordaza.Scan.DocumentModel;
using Nordaza.Clients.ConfigManager;

namespace Nordaza.Scan.ScanCore.Operations
{

	public class MoveToBatchCommand : AbstractModifyCommand
	{
		private string m_batchName;

		public MoveToBatchCommand(IDocumentSelection selection, string batchName)
			: base(selection, null, new NoProgress())
		{
			m_batchName = DisplayNameConvertor.BatchFromDispalyString(batchName);
		}

		public MoveToBatchCommand(IDocumentSelection selection, string batchName, IManualOperationCallback callback)
			: base(selection, callback)
		{
			m_batchName = DisplayNameConvertor.BatchFromDispalyString(batchName);
		}

		protected override IDocumentSelection ProcessSelection()
		{
			int doneSteps = 0;
			int totalSteps = DocumentSelection.Count;
			Callback.Progress(doneSteps, totalSteps);
			foreach(IDocument doc in DocumentSelection) {
				throwIfAborted();
				doc.ScanBatch = m_batchName;
				Callback.Progress(++doneSteps, totalSteps);
			}
			return DocumentSelection;
		}
	}

	[ConfigNodeValue]
	internal class MoveToBatchCommandConfiguration
	{
		public string Batch;
	}

	[Guid("160A9356-1900-44ac-A327-8E514DC5B9ED")]
	[ComVisible(true)]
	public class MoveToBatchCommandConfig:IMoveToBatchCommandConfig
	{
		private MoveToBatchCommandConfiguration m_configuration = 
			new MoveToBatchCommandConfiguration();
		public MoveToBatchCommandConfig()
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

		public string SelectedBatch
		{
			get
			{
				return m_configuration.Batch;
			}
			set
			{
				m_configuration.Batch = value;
			}
		}
	}
}
