using System;
using System.Collections.Generic;
using DrabeTix.Cluster;
using DrabeTix.Collections;
using DrabeTix.Diagnostics.Tracing;
using Xunit;

namespace Enterprise.Tests
{
	public class ClusterTests
	{
		private static TraceMessage Message(string text)
		{
			return new TraceMessage(TraceType.Warning, DateTime.Now, "DrabeTix.Cluster.Operation", text, null);
		}

		[Fact]
		public void MonitorMirrorsTheLoadManagersHistoryThroughItsChanges()
		{
			// The load manager's history as the service keeps it, and the monitor's copy of it.
			LogMessageCollection history = new LogMessageCollection(500);
			RemoteCollectionProxy<TraceMessage> proxy = new RemoteCollectionProxy<TraceMessage>();
			List<CollectionStateChangedAction> seen = new List<CollectionStateChangedAction>();
			history.Add(Message("first"));
			proxy.Refresh(history, true, true);

			proxy.StateChanged += delegate(object sender, CollectionStateChangedEventArgs e) { seen.Add(e.Action); };
			history.Add(Message("second"));
			history[0] = Message("first again");
			history.RemoveAt(1);
			history.Insert(0, Message("third"));
			proxy.Refresh(history, true, true);

			Assert.Equal(new[] { CollectionStateChangedAction.Inserted, CollectionStateChangedAction.ItemStateChanged, CollectionStateChangedAction.Removed, CollectionStateChangedAction.Inserted }, seen.ToArray());
			Assert.Equal(new[] { "third", "first again" }, new[] { proxy.List[0].Message, proxy.List[1].Message });
		}

		[Fact]
		public void MonitorReloadsWhenTheChangesItMissedAreNoLongerKept()
		{
			LogMessageCollection history = new LogMessageCollection(2);
			RemoteCollectionProxy<TraceMessage> proxy = new RemoteCollectionProxy<TraceMessage>();
			proxy.Refresh(history, true, true);
			for (int i = 0; i < 5; i++)
			{
				history.Add(Message("m" + i));
			}

			proxy.Refresh(history, true, true);

			Assert.Equal(5, proxy.List.Count);
			Assert.Equal("m4", proxy.List[4].Message);
		}
	}
}
