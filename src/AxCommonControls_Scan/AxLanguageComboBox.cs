/*
 * Hosts a COM combo-box control, created from the CLSID in the class attribute, inside Windows
 * Forms through AxHost. It forwards its properties and methods to the ILanguageComboBox interface
 * held in ocx. It also relays the control's SelectionChanged notification to a .NET event.
 * AttachInterfaces fills ocx, and CreateSink, which needs ocx, connects a multicaster sink to the
 * control's event interface; DetachSink later breaks that link. Every forwarding member checks ocx
 * first and throws InvalidActiveXStateException while it is null.
 */
using System;
using System.Runtime.InteropServices;
using System.ComponentModel;
using System.Windows.Forms;

namespace AxCommonControls_Scan
{
	[ClsidAttribute("{81a707b9-2548-4d41-b664-54d4c03eb2d9}")]
	[DesignTimeVisibleAttribute(true)]
	public class AxLanguageComboBox : AxHost 
	{	
		/// <summary>
		/// Interface pointer to the hosted control, set only by AttachInterfaces; it stays null if
		/// that cast throws.
		/// </summary>
		private CommonControls_Scan.ILanguageComboBox ocx;
		private AxLanguageComboBoxEventMulticaster eventMulticaster;
		/// <summary>
		/// Connection-point link created in CreateSink and ended in DetachSink; it stays null if
		/// CreateSink threw, and then the Disconnect call's exception is caught and dropped.
		/// </summary>
		private AxHost.ConnectionPointCookie cookie;


		/// <summary>
		/// The string passed to AxHost matches the ClsidAttribute GUID, and AxHost uses it to
		/// create the control.
		/// </summary>
		public AxLanguageComboBox()
			: base("81a707b9-2548-4d41-b664-54d4c03eb2d9")
		{
		}

		// @property
		[Browsable (false), 
        DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
        DispId (2)]
		public virtual string Caption
		{
			// Setter only: with no getter, the caption cannot be read back through this wrapper.
			set
			{
				if (ocx == null) throw new AxHost.InvalidActiveXStateException("Caption", AxHost.ActiveXInvokeKind.PropertySet);
				ocx.Caption = value;
			}
		}

		// @property
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
        DispId (3)]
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
		[Browsable (false), 
        DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
        DispId (4)]
		public virtual Int64 ParentWindow
		{
			// Setter only; the Int64 value goes to the control unchanged, with no conversion here.
			set
			{
				if (ocx == null) throw new AxHost.InvalidActiveXStateException("ParentWindow", AxHost.ActiveXInvokeKind.PropertySet);
				ocx.ParentWindow = value;
			}
		}

		// @property
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
        DispId (5)]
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
        DispId (6)]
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
        DispId (8)]
		public virtual int SelectedIndex
		{
			get
			{
				if (ocx == null) throw new AxHost.InvalidActiveXStateException("SelectedIndex", AxHost.ActiveXInvokeKind.PropertyGet);
				return ocx.SelectedIndex;
			}

			// No range check against ItemCount happens here; the value reaches the control
			// unchanged.
			set
			{
				if (ocx == null) throw new AxHost.InvalidActiveXStateException("SelectedIndex", AxHost.ActiveXInvokeKind.PropertySet);
				ocx.SelectedIndex = value;
			}
		}

		/// <summary>
		/// Backing delegate for SelectionChanged; the accessors below replace it atomically rather
		/// than mutating it.
		/// </summary>
		private System.EventHandler SelectionChangedEvent;
		public event System.EventHandler SelectionChanged
		{
			// Builds a combined delegate and publishes it with CompareExchange only if the field
			// still holds the delegate that was read. If another thread swapped it first, the loop
			// retries with the newer value, so concurrent subscriptions are not lost.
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
					// Delegate.Remove yields null once the last handler is gone, and returns the
					// list unchanged if value was never added.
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
			// The index is passed through without checking it against ItemCount.
			ret = (System.String)ocx.GetItemString(index);
			return ret;
		}

		/// <summary>
		/// Wires the multicaster to ocx through the control's event interface. Any exception is
		/// caught and discarded, in which case SelectionChanged never fires.
		/// </summary>
		protected override void CreateSink()
		{
			try 
			{
				eventMulticaster = new AxLanguageComboBoxEventMulticaster(this);
				cookie = new AxHost.ConnectionPointCookie(this.ocx, eventMulticaster, typeof(CommonControls_Scan.ILanguageComboBoxEvents));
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
		/// Casts the control object to ILanguageComboBox. If the cast throws, the exception is
		/// dropped and ocx stays null, so later members throw InvalidActiveXStateException.
		/// </summary>
		protected  override void AttachInterfaces()
		{
			try 
			{
				ocx = (CommonControls_Scan.ILanguageComboBox)this.GetOcx();
			}
			catch (Exception e)
			{
			}
		}

		/// <summary>
		/// Called from the multicaster; the null test skips the call when nobody has subscribed.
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
	/// Sink object the control calls through ILanguageComboBoxEvents; it holds the wrapper so
	/// callbacks can reach its event.
	/// </summary>
	[ClassInterface(ClassInterfaceType.None)]
	public class AxLanguageComboBoxEventMulticaster : CommonControls_Scan.ILanguageComboBoxEvents
	{
		AxLanguageComboBox parent;
		public AxLanguageComboBoxEventMulticaster(AxLanguageComboBox parent)
		{
			this.parent = parent;
		}

  		/// <summary>
  		/// Builds fresh EventArgs on each call and passes the wrapper, not this sink, as sender.
  		/// </summary>
  		public virtual void SelectionChanged()
		{
			System.EventArgs e = new System.EventArgs();
			parent.RaiseOnSelectionChanged(parent, e);
		}
	}

}
