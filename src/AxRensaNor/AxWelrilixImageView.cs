// The ActiveX host of the image view control, which the event multicaster (AxHost.cs) calls and
// the logo editor places on its forms; it was not in the first commit and is written from its
// callers. Where the runtime's AxHost cannot host a COM control (Mono's creates no handle and
// connects no sink off Windows), the host creates the control object from the interop assembly's
// class of this class id, shows it as its child window and advises the multicaster to it itself.
namespace AxRensaNor
{
	using System;
	using System.ComponentModel;
	using System.Linq;
	using System.Reflection;
	using System.Reflection.Emit;
	using System.Windows.Forms;

	[Clsid("{3B1E7C52-8D4A-4F0B-9E63-5A2C1D7F4B90}")]
	[DesignTimeVisible(true)]
	public class AxWelrilixImageView : AxHost, ISupportInitialize
	{
		private const string ControlClsid = "3B1E7C52-8D4A-4F0B-9E63-5A2C1D7F4B90";
		private static readonly bool ComHosting = Environment.OSVersion.Platform == PlatformID.Win32NT && Type.GetType("Mono.Runtime") == null;

		private RensaNor.WelrilixImageView ocx;
		private AxWelrilixImageViewEventMulticaster eventMulticaster;
		private AxHost.ConnectionPointCookie cookie;

		public AxWelrilixImageView() : base(ControlClsid)
		{
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public virtual object Image
		{
			get { return Ocx("Image", ActiveXInvokeKind.PropertyGet).Image; }
			set { Ocx("Image", ActiveXInvokeKind.PropertySet).Image = value; }
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public virtual float ScalingFactor
		{
			get { return Ocx("ScalingFactor", ActiveXInvokeKind.PropertyGet).ScalingFactor; }
			set { Ocx("ScalingFactor", ActiveXInvokeKind.PropertySet).ScalingFactor = value; }
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public virtual int ScrollOffsetX
		{
			get { return Ocx("ScrollOffsetX", ActiveXInvokeKind.PropertyGet).ScrollOffsetX; }
			set { Ocx("ScrollOffsetX", ActiveXInvokeKind.PropertySet).ScrollOffsetX = value; }
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public virtual int ScrollOffsetY
		{
			get { return Ocx("ScrollOffsetY", ActiveXInvokeKind.PropertyGet).ScrollOffsetY; }
			set { Ocx("ScrollOffsetY", ActiveXInvokeKind.PropertySet).ScrollOffsetY = value; }
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public virtual string MouseTool
		{
			get { return Ocx("MouseTool", ActiveXInvokeKind.PropertyGet).MouseTool; }
			set { Ocx("MouseTool", ActiveXInvokeKind.PropertySet).MouseTool = value; }
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public virtual string FileName
		{
			get { return Ocx("FileName", ActiveXInvokeKind.PropertyGet).FileName; }
			set { Ocx("FileName", ActiveXInvokeKind.PropertySet).FileName = value; }
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public virtual object Selection
		{
			get { return Ocx("Selection", ActiveXInvokeKind.PropertyGet).Selection; }
		}

		public virtual void FitImageToWindow()
		{
			Ocx("FitImageToWindow", ActiveXInvokeKind.MethodInvoke).FitImageToWindow();
		}

		/// <summary>The control object, also where this host created it itself.</summary>
		public new object GetOcx()
		{
			return ocx ?? base.GetOcx();
		}

		private RensaNor.WelrilixImageView Ocx(string member, ActiveXInvokeKind kind)
		{
			if (ocx == null) throw new InvalidActiveXStateException(member, kind);
			return ocx;
		}

		public event _WelrilixImageViewEvents_ClickEventHandler ClickEvent;
		public event _WelrilixImageViewEvents_MouseMoveEventHandler MouseMoveEvent;
		public event _WelrilixImageViewEvents_LButtonDownEventHandler LButtonDown;
		public event _WelrilixImageViewEvents_LButtonUpEventHandler LButtonUp;
		public event _WelrilixImageViewEvents_RButtonDownEventHandler RButtonDown;
		public event _WelrilixImageViewEvents_RButtonUpEventHandler RButtonUp;
		public event _WelrilixImageViewEvents_KeyDownEventHandler KeyDownEvent;
		public event EventHandler UnloadImage;
		public event EventHandler LoadImage;
		public event _WelrilixImageViewEvents_DrawingPositionEventHandler DrawingPosition;
		public event _WelrilixImageViewEvents_DrawingSizeEventHandler DrawingSize;
		public event _WelrilixImageViewEvents_DrawingSelectEventHandler DrawingSelect;
		public event _WelrilixImageViewEvents_DrawingUnselectEventHandler DrawingUnselect;
		public event _WelrilixImageViewEvents_DrawingRemoveEventHandler DrawingRemove;
		public event _WelrilixImageViewEvents_DrawingDoubleClickEventHandler DrawingDoubleClick;
		public event _WelrilixImageViewEvents_PipetteEventHandler Pipette;
		public event _WelrilixImageViewEvents_KeyUpEventHandler KeyUpEvent;

		internal void RaiseOnClickEvent(object sender, _WelrilixImageViewEvents_ClickEvent e) { ClickEvent?.Invoke(sender, e); }
		internal void RaiseOnMouseMoveEvent(object sender, _WelrilixImageViewEvents_MouseMoveEvent e) { MouseMoveEvent?.Invoke(sender, e); }
		internal void RaiseOnLButtonDown(object sender, _WelrilixImageViewEvents_LButtonDownEvent e) { LButtonDown?.Invoke(sender, e); }
		internal void RaiseOnLButtonUp(object sender, _WelrilixImageViewEvents_LButtonUpEvent e) { LButtonUp?.Invoke(sender, e); }
		internal void RaiseOnRButtonDown(object sender, _WelrilixImageViewEvents_RButtonDownEvent e) { RButtonDown?.Invoke(sender, e); }
		internal void RaiseOnRButtonUp(object sender, _WelrilixImageViewEvents_RButtonUpEvent e) { RButtonUp?.Invoke(sender, e); }
		internal void RaiseOnKeyDownEvent(object sender, _WelrilixImageViewEvents_KeyDownEvent e) { KeyDownEvent?.Invoke(sender, e); }
		internal void RaiseOnUnloadImage(object sender, EventArgs e) { UnloadImage?.Invoke(sender, e); }
		internal void RaiseOnLoadImage(object sender, EventArgs e) { LoadImage?.Invoke(sender, e); }
		internal void RaiseOnDrawingPosition(object sender, _WelrilixImageViewEvents_DrawingPositionEvent e) { DrawingPosition?.Invoke(sender, e); }
		internal void RaiseOnDrawingSize(object sender, _WelrilixImageViewEvents_DrawingSizeEvent e) { DrawingSize?.Invoke(sender, e); }
		internal void RaiseOnDrawingSelect(object sender, _WelrilixImageViewEvents_DrawingSelectEvent e) { DrawingSelect?.Invoke(sender, e); }
		internal void RaiseOnDrawingUnselect(object sender, _WelrilixImageViewEvents_DrawingUnselectEvent e) { DrawingUnselect?.Invoke(sender, e); }
		internal void RaiseOnDrawingRemove(object sender, _WelrilixImageViewEvents_DrawingRemoveEvent e) { DrawingRemove?.Invoke(sender, e); }
		internal void RaiseOnDrawingDoubleClick(object sender, _WelrilixImageViewEvents_DrawingDoubleClickEvent e) { DrawingDoubleClick?.Invoke(sender, e); }
		internal void RaiseOnPipette(object sender, _WelrilixImageViewEvents_PipetteEvent e) { Pipette?.Invoke(sender, e); }
		internal void RaiseOnKeyUpEvent(object sender, _WelrilixImageViewEvents_KeyUpEvent e) { KeyUpEvent?.Invoke(sender, e); }

		protected override void CreateSink()
		{
			eventMulticaster = new AxWelrilixImageViewEventMulticaster(this);
			var standIn = ocx as RensaNor.WelrilixImageViewClass;
			if (ComHosting || standIn == null)
				cookie = new AxHost.ConnectionPointCookie(ocx, eventMulticaster, typeof(RensaNor._WelrilixImageViewEvents));
			else
				standIn.Advise(eventMulticaster);
		}

		protected override void DetachSink()
		{
			if (cookie != null) cookie.Disconnect();
			var standIn = ocx as RensaNor.WelrilixImageViewClass;
			if (standIn != null && eventMulticaster != null) standIn.Unadvise(eventMulticaster);
		}

		protected override void AttachInterfaces()
		{
			ocx = (RensaNor.WelrilixImageView)base.GetOcx();
		}

		// ---- hosting where the runtime's AxHost cannot ----

		/// <summary>Control.CreateHandle, called past AxHost's, which throws off Windows under Mono.</summary>
		private static readonly Action<Control> ControlCreateHandle = BaseCall("CreateHandle");

		/// <summary>The control is running once its initialisation ends, as a hosted ActiveX control is.</summary>
		void ISupportInitialize.EndInit()
		{
			EndInit();
			if (!ComHosting) HostControl();
		}

		void ISupportInitialize.BeginInit()
		{
			BeginInit();
		}

		protected override void CreateHandle()
		{
			if (ComHosting)
			{
				base.CreateHandle();
				return;
			}
			if (IsHandleCreated) return;
			HostControl();
			ControlCreateHandle(this);
		}

		/// <summary>Creates the control object of this class id from the interop assembly, connects the
		/// events and places the control in this host's window.</summary>
		private void HostControl()
		{
			if (ocx != null) return;
			Guid clsid = new Guid(ControlClsid);
			Type controlClass = typeof(RensaNor.WelrilixImageView).Assembly.GetTypes().First(t => t.IsClass && t.GUID == clsid);
			var control = (Control)Activator.CreateInstance(controlClass);
			ocx = (RensaNor.WelrilixImageView)control;
			CreateSink();
			control.Dock = DockStyle.Fill;
			Controls.Add(control);
		}

		protected override void OnHandleCreated(EventArgs e)
		{
			if (ComHosting) base.OnHandleCreated(e);
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && !ComHosting && ocx != null) DetachSink();
			base.Dispose(disposing);
		}

		private static Action<Control> BaseCall(string name)
		{
			MethodInfo method = typeof(Control).GetMethod(name, BindingFlags.Instance | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
			var call = new DynamicMethod(name, null, new[] { typeof(Control) }, typeof(AxWelrilixImageView), true);
			ILGenerator il = call.GetILGenerator();
			il.Emit(OpCodes.Ldarg_0);
			il.Emit(OpCodes.Call, method);
			il.Emit(OpCodes.Ret);
			return (Action<Control>)call.CreateDelegate(typeof(Action<Control>));
		}
	}
}
