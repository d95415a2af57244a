using DrabeTix.Data.Xml;
using DrabeTix.Data.Xml.WorkflowExtensions;
using Xunit;

namespace Enterprise.Tests
{
	public class WorkflowExtensionTests
	{
		[Fact]
		public void FailedExportIsRetriedWithDoubledDelayThenEscalated()
		{
			DataPool pool = new DataPool();
			pool.RootNode.Documents.Add(new Document(pool, "Invoice"));
			DataPoolBatchAttributeExtensions.SetConnectorInstanceName(pool, "Hot folder 1");
			Assert.Equal("Hot folder 1", DataPoolBatchAttributeExtensions.GetConnectorInstanceName(pool));

			ExportStateParams failed = new ExportStateParams(ExportState.ToBeProcessed, "server down", 60);
			DataPoolWorkflowStateExtensions.SetExportStateParams(pool, failed);
			Assert.Equal(ExportState.ToBeProcessed, DataPoolWorkflowStateExtensions.GetExportState(pool));
			Assert.Equal(1, DataPoolWorkflowStateExtensions.GetRepetitionCount(pool));

			ExportStateParams retry = new ExportStateParams(ExportState.ToBeProcessed, "server down", 60);
			DataPoolWorkflowStateExtensions.ManageRetry(pool, 2, retry);
			Assert.Equal(ExportState.ToBeProcessed, retry.state);
			Assert.Equal(120, retry.delaySeconds);
			Assert.Equal("Retry 1: server down", retry.message);
			DataPoolWorkflowStateExtensions.SetExportStateParams(pool, retry);

			ExportStateParams last = new ExportStateParams(ExportState.ToBeProcessed, "server down", 60);
			DataPoolWorkflowStateExtensions.ManageRetry(pool, 2, last);
			Assert.Equal(ExportState.Escalate, last.state);
			Assert.Equal("Too many retries: server down", last.message);
		}
	}
}
