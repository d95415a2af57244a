/*
 * Draws one pipeline component as a rounded diagram node inside a parent PipelineBox: a heading
 * with the component name, four text lines, a status icon and a gradient background that sits
 * behind the items. The parent's sealed state is read live and decides selectability, hover
 * highlighting and the base background color. In runtime presentation mode, ShowStatus swaps the
 * icon, color and text for a StateInfo and raises HeightChanged when the node's height changes;
 * ClearStatus restores the base look. West and east ports are created on first access and are
 * repositioned, along with the background, in every LayoutChildren pass. The Global singleton
 * supplies the presentation mode and the plan's current selection.
 */
using System.Drawing;
using System;
using Northwoods.Go;
using DrabeTix.Runtime.Sitemap;

namespace DrabeTix.Runtime.Design.SitemapEditorGo
{
	internal class ComponentNode : GoMultiTextNode
	{
		#region Events

		public event HeightChangedEventHandler HeightChanged;

		#endregion

		#region Attributes

		/// <summary>
		/// backColor is the base color, chosen in the constructor from the sealed state;
		/// ClearStatus and the default ShowStatus case fall back to it.
		/// </summary>
		Color unsealedBackColor = Color.LightGray;
		Color sealedBackColor = Color.Azure;
		Color backColor = Color.Azure;

		/// <summary>
		/// Ports are kept per side in creation order; only the west and east lists are laid out in
		/// LayoutChildren and remapped in CopyChildren.
		/// </summary>
		System.Collections.Generic.List<GoPort>_WestPorts = new System.Collections.Generic.List<GoPort>();
		System.Collections.Generic.List<GoPort>_EastPorts = new System.Collections.Generic.List<GoPort>();
		System.Collections.Generic.List<GoPort>_NorthPorts = new System.Collections.Generic.List<GoPort>();
		System.Collections.Generic.List<GoPort>_SouthPorts = new System.Collections.Generic.List<GoPort>();

		GoText _Heading = null;
		GoText _Line1;
		GoText _Line2;
		GoText _Line3;
		GoText _Line4;
		/// <summary>
		/// Vertical offset from the node's top at which LayoutPorts places every west and east
		/// port.
		/// </summary>
		const int YPortPosition = 38;
		
		GoImage _StatusImage;
		GoObject background = null;

		// InformationModel
		private string name;
		private PipelineBox parentPipeline;

		private IPipelineComponentDescriptor pipelineComponentDescriptor;

		#endregion

		#region Properties

		public GoImage StatusImage
		{
			get
			{
				return _StatusImage;
			}
			set
			{
				_StatusImage = value;
			}
		}

		public GoText Line1
		{
			get
			{
				return _Line1;
			}
			set
			{
				_Line1 = value;
			}
		}

		public GoText Line2
		{
			get
			{
				return _Line2;
			}
			set
			{
				_Line2 = value;
			}
		}

		public GoText Line3
		{
			get
			{
				return _Line3;
			}
			set
			{
				_Line3 = value;
			}
		}

		/// <summary>
		/// The getter builds the heading on first read and appends it as an item, so its wrap width
		/// and width take the node's Width at that moment. The setter only swaps the field and does
		/// not add the new text to the node.
		/// </summary>
		public GoText Heading
		{
			get
			{
				if(_Heading != null)
				{
					return _Heading;
				}
				else
				{
					_Heading = new GoText();
					if(null != _Heading)
					{
						_Heading.Wrapping = true;
						_Heading.WrappingWidth = Width;
						_Heading.StringTrimming = System.Drawing.StringTrimming.EllipsisCharacter;
						_Heading.Width = Width;
						_Heading.Alignment = GoObject.TopCenter;
						_Heading.BackgroundColor = Color.LightGray;
						_Heading.TransparentBackground = true;
						_Heading.TextColor = Color.Black;
						_Heading.FontSize = 8;
						_Heading.Font= new Font("Arial", 8);
						_Heading.Bold = true;
						_Heading.Clipping = true;
						_Heading.Selectable  = false;
						
						AddItem(_Heading, null, null);
					}
					return _Heading;
				}
			}
			set
			{
				_Heading = value;
			}
		}

		/// <summary>
		/// The rounded handle copies the node's bounds as they are when the handle is created.
		/// </summary>
		public override IGoHandle CreateBoundingHandle()
		{
			RoundedHandle newHandle = new RoundedHandle();

			newHandle.Bounds = new RectangleF(this.Bounds.X, this.Bounds.Y, this.Bounds.Width, this.Bounds.Height);

			return newHandle;
		}

		/// <summary>
		/// Reads the parent's sealed flag on every call, so sealing the pipeline later blocks
		/// selection even though Selectable was set only once in the constructor.
		/// </summary>
		public override bool CanSelect()
		{
			if(parentPipeline.IsSealed)
			{
				return false;
			}
			else
			{
				return true;
			}
		}

		public bool IsSealed
		{
			get
			{
				return parentPipeline.IsSealed;
			}
		}

		#endregion

		#region Constructor

		public ComponentNode(IPipelineComponentDescriptor pipelineComponentDescriptor, PipelineBox parentPipeline)
		{
			// Any failure while building the node is passed on to the caller; with a
			// null descriptor, reading Component.Src throws and the remaining setup below is
			// skipped.
			try 
			{
				// parentPipeline is dereferenced here before any other setup, so the parent must
				// not be null.
				Selectable  = !parentPipeline.IsSealed;

				this.pipelineComponentDescriptor = pipelineComponentDescriptor;
				this.parentPipeline = parentPipeline;

				// With a null descriptor the name falls back to "Default".
				name = (pipelineComponentDescriptor == null) ? "Default" : pipelineComponentDescriptor.Name;

				Copyable = false;
				// ItemWidth of 95 also becomes the wrapping width of _Line4 below.
				this.ItemWidth = 95;
				Width = 95;
				Corner = new SizeF(10, 10);

				Brush = null;	// background object might have brush
				Shadowed = false;
				Reshapable = false;
				AutoRescales = true;
				BorderPen = new Pen(Color.Black, 1);

				// This first read of Heading creates the heading, so it becomes the first item,
				// ahead of the four lines that AddString appends.
				Heading.Text = name;

				_Line1 = AddString("");
				_Line1.FontSize = 8;
		
				_Line2 = AddString("");
				_Line2.FontSize = 8;
				
				_Line3 = AddString("");
				_Line3.FontSize = 8;
				_Line3.Wrapping = false;
				_Line3.Alignment = GoObject.Middle;

				_Line4 = AddString("");
				_Line4.Multiline = true;
				_Line4.Wrapping = true;
				_Line4.WrappingWidth = ItemWidth;
				
				_Line4.Visible = true;

				int position = 0;
				string fileName = "";

				// _Line4 shows the text after the last '.' of Src, for example "a.b.c" gives "c".
				// Src without a dot is used whole, a trailing dot gives an empty string, and a
				// null Src leaves the line empty.
				if(pipelineComponentDescriptor.Component.Src != null)
				{
					// extract file name for _Line3
					position = pipelineComponentDescriptor.Component.Src.LastIndexOf(".");

					if (position != -1) 
					{
						fileName = pipelineComponentDescriptor.Component.Src.Substring((position + 1));
					} 
					else 
					{
						fileName = pipelineComponentDescriptor.Component.Src;
					}

				}
		
				_Line4.Text = fileName;

				// Hack fix for my own text measure functionality.
				if(_Line4.Text.IndexOf("\n") == -1 && _Line4.LineCount == 1)
				{
					_Line4.Text += "\n";
				}

				GoImage statusImage = new GoImage();
				statusImage.Image = Properties.Resources.status_ready;
				statusImage.Selectable = false;
				statusImage.AutoRescales = false;
				// With Width 95 this gives x = 47.5 - 12 = 35.5 and y = 25; ShowStatus later moves
				// the icon relative to the heading instead.
				float xPos = (Width / 2) - 12;
				float yPos = 25;
				statusImage.Position = new PointF(xPos, yPos);
				_StatusImage = statusImage;
				
				// For some reason, the following items has to be added in this order.
				Add(statusImage);

				// The list's separator lines and border are switched off so that only the gradient
				// background shapes the node.
				ListGroup.LinePen = null;
				ListGroup.BorderPen = null;
				// Set the inital component's background when creating the componentnode.
				backColor = this.IsSealed ? sealedBackColor : unsealedBackColor;
				SetBackground(backColor, Color.White);
				
				// Insert the background behind the rest of the object
				InsertBefore(null, background);

				ListGroup.Selectable = false;
				ListGroup.TopIndex = -1;

				// The border is cleared last, so none is drawn until OnEnterLeave sets the gold
				// hover pen.
				BorderPen = null;
			} catch(Exception) { throw; }
		}

		#endregion

		#region Methods

		/// <summary>
		/// Height is captured before anything else so the later comparison can detect a change.
		/// Outside Mode.Runtime the call returns without changing anything. Every listed state maps
		/// to its own icon and gradient start color; any other state falls back to the ready icon
		/// and the base color.
		/// </summary>
		public void ShowStatus(StateInfo stateInfo)
		{
			float currentHeight = Height;

			if(Global.Instance().PresentationMode != Mode.Runtime)
			{
				return;
			}

			// Relies on _Heading already existing, which the constructor guarantees. The icon is
			// placed at heading X + Width/2 - 12 and heading Y + 13, for example X + 35.5 when
			// Width is 95.
			_StatusImage.Position = new PointF(_Heading.Position.X + (Width/2)-  12,_Heading.Position.Y+13);

			switch(stateInfo.Status)
			{
			case StateInfo.State.Working:
				_StatusImage.Image = Properties.Resources.status_working;
				SetBackground(Color.LightBlue, Color.White);
				break;
			case StateInfo.State.Error:
				_StatusImage.Image = Properties.Resources.status_error;
				SetBackground(Color.Red, Color.White);
				break;
			case StateInfo.State.Success:
				_StatusImage.Image = Properties.Resources.status_success;
				SetBackground(Color.LightGreen, Color.White);
				break;
			case StateInfo.State.Ready:
				_StatusImage.Image = Properties.Resources.status_ready;
				SetBackground(Color.LightGray, Color.White);
				break;
			case StateInfo.State.Canceled:
				_StatusImage.Image = Properties.Resources.status_canceled;
				SetBackground(Color.Coral, Color.White);
				break;
			default:
				_StatusImage.Image = Properties.Resources.status_ready;
				SetBackground(backColor, Color.White);
				break;
			}

			// _Line3 shows the state name after a leading space, for example " Working (12s)" when
			// Time is set and " Working" when it is null or empty.
			_Line3.Text = " " + stateInfo.Status.ToString();
			if (!string.IsNullOrEmpty(stateInfo.Time))
			{
					_Line3.Text += " (" + stateInfo.Time + ")";
			}

			// A null message leaves _Line4 as it is. Otherwise a newline is appended to messages
			// that lack one, as the constructor does for the file name, and this writes into the
			// caller's StateInfo object.
			if(stateInfo.Message != null)
			{
				if(stateInfo.Message.IndexOf("\n") == -1)
				{
					stateInfo.Message += "\n";
				}

				_Line4.Text = stateInfo.Message;
			}

			// The event fires only when the new text or layout has actually changed the height and
			// a handler is attached.
			if(Height != currentHeight && HeightChanged != null)
			{
				HeightChanged.Invoke(this, new EventArgs());
			}
				
		}

		// INTERNAL CREATION METHODS
		GoText CreateTextLine()
		{
			// Builds a 60-unit-wide, non-wrapping, centered line that trims with an ellipsis, and
			// appends it at the current end of the item list.
			int i = ItemCount;

			GoText line = CreateText("", i);
			line.Text = "";
			line.Selectable = false;
			line.TransparentBackground = true;
			line.FontSize = 8;
			line.Wrapping = false;
			line.Width = 60;
			line.StringTrimming = System.Drawing.StringTrimming.EllipsisCharacter;
			
			line.Alignment =  GoObject.Middle;
			AddItem(line, null, null);
			return line;
		}

		public override void AddSelectionHandles(GoSelection sel, GoObject selectedObj)
		{
			base.AddSelectionHandles(sel, selectedObj);
		}

		/// <summary>
		/// Each call creates a new rounded rectangle with a gradient from startColor at the top
		/// center to endColor; assigning it through Background removes the previous one.
		/// </summary>
		protected virtual void SetBackground(Color startColor, Color endColor)
		{
			GoRoundedRectangle newRect = new GoRoundedRectangle();

			newRect.FillSimpleGradient(startColor, endColor, GoObject.TopCenter);
			Background = newRect;
		}

		/// <summary>
		/// Using ItemCount as the index appends the text at the end. If CreateText returns null,
		/// nothing is added and null is returned.
		/// </summary>
		public override GoText AddString(string s)
		{
			int i = ItemCount;

			GoText line = CreateText(s, i);
			if (line != null) 
			{
				line.TransparentBackground = true;
				line.FontSize = 8;

				AddItem(line, null, null);
			}
		
			return line;
		}

		/// <summary>
		/// _Line4 is emptied as well, so the file name shown since construction is cleared too.
		/// </summary>
		public void ClearStatus()
		{
			// clear _Line1, _Line2 and _Line3
			SetBackground(backColor, Color.White);

			_Line1.Text = string.Empty;
			_Line2.Text = string.Empty;
			_Line3.Text = string.Empty;
			_Line4.Text = string.Empty;
		}

		#endregion

		#region Properties

		public IComponentDescriptor ComponentDescriptor
		{
			get
			{
				return pipelineComponentDescriptor.Component;
			}
		}

		public IPipelineComponentDescriptor PipelineComponentDescriptor
		{
			get
			{
				return pipelineComponentDescriptor;
			}
			set
			{
				pipelineComponentDescriptor = value;
			}
		}

		#endregion

		#region Methods

		public override bool OnEnterLeave(GoObject from, GoObject to, GoView view)
		{	
			if(!IsSealed)
			{

				// The primary selection is read so that the selected node keeps its own status
				// icon while the pointer passes over other nodes.
				ComponentNode selectedNode = Global.Instance().Plan.Selection.Primary as ComponentNode;

				if (from == this) 
				{
					BorderPen = null;
			
					// Draw a blue status image icon if the selected node is not this node
					if(selectedNode != this && Global.Instance().PresentationMode == Mode.Design)
					{
						_StatusImage.Image = Properties.Resources.status_ready;
					}
				}
		
				if (to == this) 
				{
					BorderPen = new Pen(Color.Gold, 3);

					// Draw a blue status image icon if the selected node is not this node
					if(selectedNode != this && Global.Instance().PresentationMode == Mode.Design)
					{
						_StatusImage.Image = Properties.Resources.status_ready_selected;
					}
				}

			}

			return base.OnEnterLeave(from, to, view);
		}

		/// <summary>
		/// Re-applies the transparent heading background; requires the heading to exist already.
		/// </summary>
		public void RefreshHeading()
		{
			_Heading.TransparentBackground = true;
		}


		/// <summary>
		/// Creates an invisible port (no style, no pen) whose link spots face the requested side,
		/// records it in that side's list and adds it as a child.
		/// </summary>
		GoPort CreateSidePort(Side side) 
		{
			GoPort port = new GoPort();
			port.Style = GoPortStyle.None;
			port.Pen = null;
			if (side == Side.West) 
			{
				port.FromSpot = GoObject.LeftSide;
				port.ToSpot = GoObject.LeftSide;
				_WestPorts.Add(port);
				Add(port);
			}
			if (side == Side.East) 
			{
				port.FromSpot = GoObject.RightSide;
				port.ToSpot = GoObject.RightSide;
				_EastPorts.Add(port);
				Add(port);
			}
			if (side == Side.North) 
			{
				port.FromSpot = GoObject.TopSide;
				port.ToSpot = GoObject.TopSide;
				_NorthPorts.Add(port);
				Add(port);
			}
			if (side == Side.South) 
			{
				port.FromSpot = GoObject.BottomSide;
				port.ToSpot = GoObject.BottomSide;
				_SouthPorts.Add(port);
				Add(port);
			}
			return port;
		}

		/// <summary>
		/// Positions are taken from the ListGroup bounds. Because a north or south side has no
		/// ports in the shown code, ports stays null only for an unknown side.
		/// </summary>
		void LayoutPorts(Side side) 
		{
			RectangleF rect = this.ListGroup.Bounds;

			System.Collections.Generic.List<GoPort>ports = null;
			int nEntries = 0;
			int dx = 0;

			if (side == Side.West)
			{
				ports = _WestPorts;
			}
			if (side == Side.East)
			{
				ports = _EastPorts;
			}
			if (side == Side.South)
			{
				ports = _SouthPorts;
			}
			if (side == Side.North)
			{
				ports = _NorthPorts;
			}

			if(ports.Count > 0) 
			{
				nEntries = ports.Count + 1;
	
				// For N ports the spacing is (int)width / (N + 1) + 1; with width 95 and one port
				// that is 95 / 2 + 1 = 48, so the port sits 48 units right of the left edge.
				if ((side == Side.South) || (side == Side.North)) 
				{
					// distrubute equal over the component width
					dx = (int)rect.Width / nEntries + 1;
				} 
				else 
				{
					// distrubute equal over the component height
					dx = (int)this.Height / nEntries + 1;
				}

				for (int i = 0; i < ports.Count; i++) 
				{
					GoPort port = ports[i];
					if(port != null) 
					{
						PointF portPosition = new PointF(0, 0);
						
						if (side == Side.South)
						{
							portPosition = new PointF(rect.Left + dx * (i + 1), rect.Bottom);
						}
		
						if (side == Side.North)
						{
							portPosition = new PointF(rect.Left + dx * (i + 1), rect.Top);
						}

						// West and east ports all share one point on their edge at Top + 38,
						// whatever the spacing; each port is zero-sized so it acts as a link
						// anchor only.
						if (side == Side.West)
						{
							portPosition = new PointF(rect.Left, this.Top + YPortPosition);
						}
						if (side == Side.East)
						{
							portPosition = new PointF(rect.Left + rect.Width, this.Top + YPortPosition);
						}

						port.Position = portPosition;
						port.Size = new SizeF(0,0);
					}
				}
			}
		}

		#endregion
		
		#region INTERNAL PROPERTIES

		/// <summary>
		/// The setter removes the old background, inserts the new one at the front of the child
		/// list so it draws behind the other items, and reports the change with the
		/// ChangedBackground hint and the old and new values. Assigning the same object does
		/// nothing.
		/// </summary>
		public virtual GoObject Background
		{
			get
			{
				return background;
			}
			set
			{
				GoObject old = background;
				if (old != value) 
				{
					if (old != null)
						Remove(old);		// delete old background
					background = value;
					if (value != null)
						InsertBefore(null, value);		// relayout() will make sure the Background object is correctly sized
					Changed(ChangedBackground, 0, old, GoObject.NullRect, 0, value, GoObject.NullRect);
				}
			}
		}

		/// <summary>
		/// On every layout pass the background is stretched to the list's bounds and the west and
		/// east ports are repositioned; north and south ports are not laid out here.
		/// </summary>
		public override void LayoutChildren(GoObject childchanged)
		{
			if (background != null)
			{
				background.Bounds = ListGroup.Bounds;
			}

			LayoutPorts(Side.West);
			LayoutPorts(Side.East);
		}

		/// <summary>
		/// The base copy duplicates the child objects, but the port lists would still point at the
		/// original's ports. Each one is therefore mapped through env to its copy. newgroup must be
		/// a ComponentNode for the cast to succeed.
		/// </summary>
		protected override void CopyChildren(GoGroup newgroup, GoCopyDictionary env) 
		{
			ComponentNode copy = (ComponentNode)newgroup;
			
			base.CopyChildren(newgroup, env);

			copy._WestPorts = new System.Collections.Generic.List<GoPort>();
			for (int i = 0; i < _WestPorts.Count; i++) 
			{
				GoPort port =_WestPorts[i];
				GoPort o = (GoPort)env[port];
				copy._WestPorts.Add(o);
			}

			copy._EastPorts = new System.Collections.Generic.List<GoPort>();
			for (int i = 0; i < _EastPorts.Count; i++) 
			{
				GoPort port =_EastPorts[i];
				GoPort o = (GoPort)env[port];
				copy._EastPorts.Add(o);
			}
		}

		/// <summary>
		/// The input state is set to Cancel before the base handler runs, so a rejected drop ends
		/// the gesture instead of letting it continue.
		/// </summary>
		public override bool OnSelectionDropReject(GoObjectEventArgs evt, GoView view)
		{
			// Drag & Drop, No doodle!
			evt.InputState = GoInputState.Cancel;

			return base.OnSelectionDropReject (evt, view);
		}

		#endregion

		#region Properties InfromationModel
		/// <summary>
		/// The first read creates the west port, so any caller that gets WestPort builds it. The
		/// setter replaces index 0 and needs at least one port to exist already.
		/// </summary>
		public GoPort WestPort
		{
			get
			{
				if(_WestPorts.Count < 1)
				{
					CreateSidePort(Side.West);
				}
				return _WestPorts[0];
			}
			set
			{
				_WestPorts[0] = value;
			}
		}

		public GoPort EastPort
		{
			get
			{
				if(_EastPorts.Count < 1)
				{
					CreateSidePort(Side.East);
				}

				return _EastPorts[0];
			}
			set
			{
				_EastPorts[0] = value;
			}
		}

		public PipelineBox ParentPipeline
		{
			get
			{
				return parentPipeline;
			}
			set
			{
				parentPipeline = value;
			}
		}

		public ComponentNode GetNeighbor(Neighbor neighbor)
		{
			return parentPipeline.GetComponentNeighbor(this, neighbor);
		}

		public string Name
		{
			get
			{
				return name;
			}
			set
			{
				name = value;
			}
		}

		#endregion

		#region GoText Overrides

		public override string ToolTipText
		{
			get
			{
				return base.ToolTipText;
			}
			set
			{
				base.ToolTipText = value;
			}
		}

		/// <summary>
		/// A tooltip is shown only when the heading has more than 12 characters (a 13-character
		/// name shows one, a 12-character name does not), and none is shown before the heading
		/// exists.
		/// </summary>
		public override string GetToolTip(GoView view)
		{
			if(_Heading == null)
			{
				return null;
			}

			if(_Heading.Text.Length > 12)
			{
				return _Heading.Text;
				
			}
			else
			{
				return null;
			}
		}


		#endregion

		#region Internal

		/// <summary>
		/// Hint code passed to Changed when the Background object is replaced.
		/// </summary>
		public const int ChangedBackground = 15432;

		public delegate void HeightChangedEventHandler(object sender, EventArgs e);

		#endregion
	}
}
