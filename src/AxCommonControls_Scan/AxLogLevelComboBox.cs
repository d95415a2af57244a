/*
 * Wraps a COM log-level combo-box control, identified by the class's CLSID, so Windows Forms can
 * host it through AxHost. It forwards properties and methods to the ILogLevelComboBox interface
 * kept in ocx. A multicaster sink turns the control's SelectionChanged callback into a .NET event.
 * AttachInterfaces must set ocx before CreateSink can connect the sink, and DetachSink disconnects
 * it. While ocx is null, each forwarding member throws InvalidActiveXStateException.
 */
using System;
using System.Runtime.InteropServices;
using System.ComponentModel;
using System.Windows.Forms;

namespace AxCommonControls_Scan
{
	[ClsidAttribute("{88dc07d5-6383-433e-9b8a-939d08971b69}")]
	[DesignTimeVisibleAttribute(true)]
	public class AxLogLevelComboBox : AxHost 
	{	
		/// <summary>
		/// Interface on the hosted control, assigned in AttachInterfaces and still null if that
		/// cast failed.
		/// </summary>
		private CommonControls_Scan.ILogLevelComboBox ocx;
		private AxLogLevelComboBoxEventMulticaster eventMulticaster;
		/// <summary>
		/// Link to the control's connection point; Disconnect in DetachSink needs it non-null, and
		/// otherwise its exception is swallowed.
		/// </summary>
		private AxHost.ConnectionPointCookie cookie;


		/// <summary>
		/// Gives AxHost the same GUID as the ClsidAttribute so it creates that control.
		/// </summary>
		public AxLogLevelComboBox()
			: base("88dc07d5-6383-433e-9b8a-939d08971b69")
		{
		}

		// @property
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
        DispId (2)]
		public virtual int IsInsidePropertyPage
		{
			get
			{
				if (ocx == null) throw new AxHost.InvalidActiveXStateException("IsInsidePropertyPage", AxHost.ActiveXInvokeKind.PropertyGet);
				return ocx.IsInsidePropertyPage;
			}

			set
			{
				if (ocx == null) throw new AxHost.InvalidActiveXStateException("IsInsidePropertyPage", AxHost.ActiveXInvokeKind.PropertySet);
				ocx.IsInsidePropertyPage = value;
			}
		}

		// @property
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
        DispId (3)]
		public virtual string Label
		{
			get
			{
				if (ocx == null) throw new AxHost.InvalidActiveXStateException("Label", AxHost.ActiveXInvokeKind.PropertyGet);
				return ocx.Label;
			}
		}

		// @property
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
        DispId (4)]
		public virtual int ItemCount
		{
			get
			{
				if (ocx == null) throw new AxHost.InvalidActiveXStateException("ItemCount", AxHost.ActiveXInvokeKind.PropertyGet);
				return ocx.ItemCount;
			}
		}

		// @property
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
        DispId (6)]
		public virtual int SelectedIndex
		{
			get
			{
				if (ocx == null) throw new AxHost.InvalidActiveXStateException("SelectedIndex", AxHost.ActiveXInvokeKind.PropertyGet);
				return ocx.SelectedIndex;
			}

			// No bounds check happens here; the control receives the index as given.
			set
			{
				if (ocx == null) throw new AxHost.InvalidActiveXStateException("SelectedIndex", AxHost.ActiveXInvokeKind.PropertySet);
				ocx.SelectedIndex = value;
			}
		}

		/// <summary>
		/// Delegate list behind SelectionChanged, swapped as a whole by the add and remove
		/// accessors.
		/// </summary>
		private System.EventHandler SelectionChangedEvent;
		public event System.EventHandler SelectionChanged
		{
			// Retries until CompareExchange finds the field unchanged since it was read, so two
			// threads subscribing at once cannot overwrite each other's handler.
			add
			{
				System.EventHandler priorHandler = this.SelectionChangedEvent;
				System.EventHandler currentHandler;
				do
				{
					currentHandler = priorHandler;
					System.EventHandler newHandler = (System.EventHandler)System.Delegate.Combine(currentHandler, value);
					priorHandler = System.Threading.Interlocked.CompareExchange(ref this.SelectionChangedEvent, newHandler, currentHandler);
				}
				while ( (object) priorHandler != (object) currentHandler);
			}
			remove
			{
				System.EventHandler priorHandler = this.SelectionChangedEvent;
				System.EventHandler currentHandler;
				do
				{
					currentHandler = priorHandler;
					// Delegate.Remove gives null after the last handler and leaves the list as it
					// was if value is absent.
					System.EventHandler newHandler = (System.EventHandler)System.Delegate.Remove(currentHandler, value);
					priorHandler = System.Threading.Interlocked.CompareExchange(ref this.SelectionChangedEvent, newHandler, currentHandler);
				}
				while ( (object) priorHandler != (object) currentHandler);
			}
		}

		public virtual void UpdateSettings()
		{
			if (ocx == null) throw new AxHost.InvalidActiveXStateException("UpdateSettings", AxHost.ActiveXInvokeKind.MethodInvoke);
			ocx.UpdateSettings();
		}

		public virtual string GetItemString(int index)
		{
			string ret;

			if (ocx == null) throw new AxHost.InvalidActiveXStateException("GetItemString", AxHost.ActiveXInvokeKind.MethodInvoke);
			// The index goes straight to the control, without comparison to ItemCount.
			ret = (System.String)ocx.GetItemString(index);
			return ret;
		}

		/// <summary>
		/// Registers a new multicaster with ocx for ILogLevelComboBoxEvents. A thrown exception is
		/// caught and ignored, leaving the event unconnected.
		/// </summary>
		protected override void CreateSink()
		{
			try 
			{
				eventMulticaster = new AxLogLevelComboBoxEventMulticaster(this);
				cookie = new AxHost.ConnectionPointCookie(this.ocx, eventMulticaster, typeof(CommonControls_Scan.ILogLevelComboBoxEvents));
			}
			catch (Exception e)
			{
			}
        }

        protected override void DetachSink()
        {
            try
            {
                cookie.Disconnect();
            }
            catch (Exception e)
            {
            }
        }

		/// <summary>
		/// A failed cast is caught and ignored, so ocx remains null and members then throw
		/// InvalidActiveXStateException.
		/// </summary>
		protected  override void AttachInterfaces()
		{
			try 
			{
				ocx = (CommonControls_Scan.ILogLevelComboBox)this.GetOcx();
			}
			catch (Exception e)
			{
			}
		}

		/// <summary>
		/// Invoked by the sink; the null test avoids calling an empty delegate list.
		/// </summary>
		internal void RaiseOnSelectionChanged(object sender, System.EventArgs e)
		{
			if(SelectionChangedEvent != null)
			{
				SelectionChangedEvent(sender, e);
			}
		}
	}

	/// <summary>
	/// Receives the control's ILogLevelComboBoxEvents calls and forwards them to the owning
	/// wrapper.
	/// </summary>
	[ClassInterface(ClassInterfaceType.None)]
	public class AxLogLevelComboBoxEventMulticaster : CommonControls_Scan.ILogLevelComboBoxEvents
	{
		AxLogLevelComboBox parent;
		public AxLogLevelComboBoxEventMulticaster(AxLogLevelComboBox parent)
		{
			this.parent = parent;
		}

  		/// <summary>
  		/// Sends the wrapper as sender with new EventArgs, since the control's callback carries no
  		/// arguments.
  		/// </summary>
  		public virtual void SelectionChanged()
		{
			System.EventArgs e = new System.EventArgs();
			parent.RaiseOnSelectionChanged(parent, e);
		}
	}

}
