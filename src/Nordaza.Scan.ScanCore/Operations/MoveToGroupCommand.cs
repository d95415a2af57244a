/*
 * Sets the group of every selected document to one group name, which the constructors convert from
 * its display form with DisplayNameConvertor. Abort is checked before each document, one progress
 * step is reported per document, and the same selection is returned. MoveToGroupCommandConfig is a
 * COM-visible holder for the selected group name, moved to and from an IConfigNode through
 * ConfigNodeOperations.Transform.
 */
using System;
using System.Runtime.InteropServices;

using Nordaza.Scan.DocumentModel;
using Nordaza.Clients.ConfigManager;

namespace Nordaza.Scan.ScanCore.Operations
{

	public class MoveToGroupCommand : AbstractModifyCommand
	{
		private string m_groupName;

		public MoveToGroupCommand(IDocumentSelection selection, string groupName)
			: base(selection, null, new NoProgress())
		{
			m_groupName = DisplayNameConvertor.GroupFromDisplayString(groupName);
		}

		public MoveToGroupCommand(IDocumentSelection selection, string groupName, IManualOperationCallback callback)
			: base(selection, callback)
		{
			// This overload hands the caller's callback to the base class instead of NoProgress.
			m_groupName = DisplayNameConvertor.GroupFromDisplayString(groupName);
		}

		protected override IDocumentSelection ProcessSelection()
		{
			int doneSteps = 0;
			int totalSteps = DocumentSelection.Count;
			Callback.Progress(doneSteps, totalSteps);
			foreach(IDocument doc in DocumentSelection) {
				throwIfAborted();
				doc.Group = m_groupName;
				Callback.Progress(++doneSteps, totalSteps);
			}
			return DocumentSelection;
		}
	}

	[ConfigNodeValue]
	internal class MoveToGroupCommandConfiguration
	{
		public string Group;
	}

	[Guid("4481C1D4-9EE5-4CEF-9D39-694CD77AE40D")]
	[ComVisible(true)]
	public class MoveToGroupCommandConfig:IMoveToGroupCommandConfig
	{
		private MoveToGroupCommandConfiguration m_configuration = 
			new MoveToGroupCommandConfiguration();
	
		public MoveToGroupCommandConfig()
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

		public string SelectedGroup
		{
			get
			{
				return m_configuration.Group;
			}
			set
			{
				m_configuration.Group = value;
			}
		}

	}
}
