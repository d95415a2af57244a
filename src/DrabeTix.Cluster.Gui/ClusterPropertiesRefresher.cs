/*
 * Keeps a ClusterPropertiesEx connected to a remotely hosted load manager and refreshes it from a
 * timer on the UI thread. Setting the URL creates a remoting proxy and starts a background thread
 * that probes the server. On success that thread marshals UpdateData onto the UI thread, which
 * builds the properties, raises Connected and refreshes. Each tick then either refreshes again or,
 * after a failure, probes on a new thread. Disconnected is always raised on the synchronizer's
 * thread.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.Threading;

namespace DrabeTix.Cluster
{
	public class ClusterPropertiesRefresher
	{
		private ISynchronizeInvoke synchronizer;
		/// <summary>
		/// This is the gap between the end of one refresh and the next tick, because the timer is
		/// restarted only after each refresh finishes.
		/// </summary>
		private TimeSpan updateInterval = TimeSpan.FromSeconds(1.0);
		private IApplication loadManager = null;
		private string loadManagerUrl = null;
		private ClusterPropertiesEx clusterProperties = null;
		private System.Windows.Forms.Timer updateTimer = null;

		public event EventHandler<ConnectedEventArgs> Connected;
		public event EventHandler<DisconnectedEventArgs> Disconnected;

		public ClusterPropertiesRefresher(ISynchronizeInvoke synchronizer)
		{
			this.synchronizer = synchronizer;
		}

		public string LoadManagerUrl 
		{
			get
			{
				return this.loadManagerUrl;
			}
			set
			{
				if (this.loadManagerUrl == value)
					return;
				this.loadManagerUrl = value;
				// Activator.GetObject only builds a remoting proxy, and no call reaches the server
				// until ConnectThread reads DisplayName.
				this.loadManager = (IApplication)Activator.GetObject(typeof(IApplication), value);
				this.clusterProperties = null;
				// Failed is false here because switching the URL is not an error.
				this.OnDisconnected(false, null);
				this.StopTimer();
				//Connect on a different thread to giva any connect delay enough time
				//while not blocking the gui
				Thread t = new Thread(this.ConnectThread);
				t.Start();
			}
		}
		public TimeSpan UpdateInterval
		{
			get
			{
				return updateInterval;
			}
			set
			{
				updateInterval = value;
			}
		}
		/// <summary>
		/// Runs on the UI thread. The timer is stopped for the duration so ticks cannot pile up
		/// behind a slow remote refresh, and it is restarted afterwards whether the refresh
		/// succeeded or failed.
		/// </summary>
		private void UpdateData()
		{
			this.StopTimer();
			try
			{
				if (this.clusterProperties == null)
				{
						this.clusterProperties = new ClusterPropertiesEx(this.loadManager);
						this.OnConnected(this.clusterProperties);
				}
				this.clusterProperties.Refresh(true, true);
			}
			catch (Exception e)
			{
				// With the properties dropped, the next tick takes the reconnect path in
				// updateTimer_Tick.
				this.clusterProperties = null;
				this.OnDisconnected(true, e);
			}
			this.StartTimer();
		}
		private void updateTimer_Tick(object sender, EventArgs e)
		{
			updateTimer.Stop();
			if (this.clusterProperties == null)
			{
				Thread t = new Thread(this.ConnectThread);
				t.Start();
			}
			else this.UpdateData();
		}
		/// <summary>
		/// Reading DisplayName makes a round trip that shows the server answers, and it blocks only
		/// this background thread. On failure the timer is restarted on the UI thread, so another
		/// probe follows one interval later.
		/// </summary>
		private void ConnectThread()
		{
			lock (this)
			{
				try
				{
					string name = loadManager.DisplayName;
					this.synchronizer.BeginInvoke(new UpdateDelegate(this.UpdateData), null);
				}
				catch (Exception e)
				{
					try
					{
						try
						{
							this.OnDisconnected(true, e);
						}
						catch {}
						this.synchronizer.BeginInvoke(new StartTimerDelegate(this.StartTimer), null);
					}
					catch {}
				}
			}
		}
		private void StartTimer()
		{
			if (this.updateTimer == null)
			{
				this.updateTimer = new System.Windows.Forms.Timer();
				this.updateTimer.Tick += new EventHandler(this.updateTimer_Tick);
			}
			this.updateTimer.Interval = (int)(this.updateInterval.TotalMilliseconds);
			this.updateTimer.Start();
		}
		private void StopTimer()
		{
			if (this.updateTimer != null)
				this.updateTimer.Stop();
		}
		private void OnConnected(ClusterPropertiesEx clusterProperties)
		{
			if (this.Connected != null)
				this.Connected(this, new ConnectedEventArgs(clusterProperties));
		}
		private void OnDisconnected(bool failed, Exception exception)
		{
			if (this.synchronizer.InvokeRequired)
			{
				this.synchronizer.Invoke(new OnDisconnectedDelegate(this.OnDisconnected), new object[] { failed, exception });
			}
			else
			{
				if (this.Disconnected != null)
					this.Disconnected(this, new DisconnectedEventArgs(failed, exception));
			}
		}
		private delegate void OnDisconnectedDelegate(bool failed, Exception exception);
		private delegate void UpdateDelegate();
		private delegate void StartTimerDelegate();
	}
}
