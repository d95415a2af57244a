/*
 * Shows one sitemap pipeline as a rounded Go subgraph box, with its component nodes laid out left
 * to right and joined by arrows. The constructor reads the pipeline descriptor: its first
 * component becomes the PipelineMatcher, named in the box title, and each later one becomes a
 * ComponentNode child. Insert, move and remove calls update both the Go child collection and the
 * componentNodes list. Drop targets are mapped to list indexes through dropzone rectangles built
 * from the current node bounds. Refresh re-places the nodes at fixed spacing and rebuilds the
 * links between neighbours, expanding a collapsed box for the duration.
 */
using DrabeTix.Runtime.Sitemap;
using DrabeTix.Runtime.Design.SitemapEditorGo.Properties;
using Northwoods.Go;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace DrabeTix.Runtime.Design.SitemapEditorGo
{
	[Serializable]
	class PipelineBox : GoSubGraph
	{
		public delegate void HeightChangedEventHandler(object sender, EventArgs e);

		/// <summary>
		/// Raised with this box as sender when a component node that was subscribed in the
		/// constructor reports a height change.
		/// </summary>
		public event HeightChangedEventHandler HeightChanged;


		private Color unsealedBackColor = Color.Yellow;
		private Color unsealedBorderColor = Color.Orange;
		private Color sealedBackColor = Color.LightBlue;
		private Color sealedBorderColor = Color.DarkBlue;

		private Color currentBackColor = Color.Yellow;
		private Color currentBorderColor = Color.Orange;
		private float savedLabelWidth = -1;
		private float savedLabelWrappingWidth = -1;

		/// <summary>
		/// if this pipeline is sealed, we are not allowed to change "recursice pipelines"
		/// </summary>
		private bool isSealed = false;
		/// <summary>
		/// Setting this copies the sealed or unsealed colour pair into the current colours and
		/// applies the background at once; the border picks up the new colour the next time a pen
		/// is built from currentBorderColor.
		/// </summary>
		public bool IsSealed
		{
			get
			{
				return isSealed;
			}
			set
			{
				isSealed = value;
				currentBorderColor = isSealed ? sealedBorderColor : unsealedBorderColor;
				currentBackColor = isSealed ? sealedBackColor : unsealedBackColor;
				this.BackgroundColor = currentBackColor;
			}
		}

		private Color savedLabelColor = Color.Blue;
		/// <summary>
		/// Subhint passed to Changed when CollapsedSize changes.
		/// </summary>
		public const int ChangedCollapsedSize = 12789;

		/// <summary>
		/// size of the component nodes in collapsed mode
		/// </summary>
		private SizeF collapsedSize = new SizeF(60, 30);

		private const int ComponentGapY = 10;

		private const int spaceBetweenComponents = 20;
		private const int xPosition = 30; //pos des first component node, add space to this position for matcher pos
		private int yPosition;
		/// <summary>
		/// Kept equal to yPosition plus ComponentGapY by the YPosition setter; Refresh uses it as
		/// the top of every component node.
		/// </summary>
		private int yComponentPosition;
		private IPipelineDescriptor pipelineDescriptor;
		private List<ComponentNode> componentNodes = new List<ComponentNode>();

		public const int SharpnessID = 8224;
		private PipelineMatcher pipelineMatcher;
		private PlanView parentPlan;

		public PipelineBox(PlanView parentPlan, IPipelineDescriptor pipelineDescriptor, int posY, Boolean isSealed)
		{
			// Set first so that currentBackColor and currentBorderColor are ready for the
			// BorderPen and Handle.Pen assignments below.
			this.IsSealed = isSealed;

			// Running x coordinate for the next component, starting at 30.
			int pos = this.XPosition;
			this.YPosition = posY;

			SubGraphMarker = new LimitingSubGraphMarker();
			this.Add(SubGraphMarker);
			SubGraphMarker.Location = new PointF(30, posY);

			this.Label.Wrapping = false;
			this.Label.Editable = false;

			this.parentPlan = parentPlan;

			this.Text = Resources.Pipeline;
			this.Collapsible = false;
			this.Shadowed = true;
			BorderPen = Pens.Yellow;

			this.Corner = new SizeF(10, 10);
			this.TopLeftMargin = new SizeF(15, 10);
			this.BottomRightMargin = new SizeF(15, 10);
			this.PickableBackground = true;

			this.LabelSpot = 2;
			this.Copyable = false;

			this.BorderPen = new Pen(currentBorderColor, 2);
			this.BackgroundColor = currentBackColor;
			this.Label.FontSize = 8;
			this.Label.Font = new Font("Arial", 10, FontStyle.Bold);

			CollapsedCorner = new SizeF(20, 40);

			Handle.Style = GoCollapsibleHandleStyle.TriangleUp;
			Handle.Bordered = true;
			Handle.Size = new SizeF(0, 0); // throw away width and height
			Handle.Pen = new Pen(currentBorderColor, 2);
			Handle.Brush = Brushes.White;
			Handle.Visible = false;

			// Replaces the resource title set earlier, so the final title is the pipeline name,
			// extended below with the matcher name.
			this.Text = pipelineDescriptor.Name;
			this.PipelineDescriptor = pipelineDescriptor;
			//add Components
			ComponentNode current = null;
			foreach (IPipelineComponentDescriptor compDesc in pipelineDescriptor.PipelineComponents)
			{
				// only the first component could be the special "MatcherComponent"
				// we need this information when we open an existing sitemap
				if (this.Matcher != null)
				{
					current = new ComponentNode(compDesc, this);
					this.AddComponent(current);
					current.Location = new PointF(pos, yComponentPosition);
					// For example, pos 30 and a node 60 wide put the next node at x 110 (30 + 60 +
					// 20).
					pos += (int)current.Width + this.SpaceBetween;
				}
				else
				{
					this.Matcher = new PipelineMatcher(compDesc.Component, compDesc, compDesc.Name);
					this.Text += ", Matcher: " + this.Matcher.Name;
				}

				
			}

			foreach(ComponentNode node in this.ComponentNodes)
			{
				node.HeightChanged += new ComponentNode.HeightChangedEventHandler(Node_HeightChanged);
			}

			// Positions the new nodes and builds the links between them.
			this.Refresh();
		}

		/// <summary>
		/// a component Node changed its height
		/// let the PipelineBox update its links etc.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void Node_HeightChanged(object sender, EventArgs e)
		{
			// With no subscribers nothing is raised.
			if (HeightChanged != null)
			{
				this.HeightChanged(this, new EventArgs());
			}

		}

		#region RoundedHandle

		/// <summary>
		/// The selection outline is a RoundedHandle with the same rectangle as the box bounds.
		/// </summary>
		public override IGoHandle CreateBoundingHandle()
		{
			RoundedHandle rh = new RoundedHandle();
			RectangleF rect = this.Bounds;
			rh.Bounds = new RectangleF(rect.X, rect.Y, rect.Width, rect.Height);
			return rh;
		}

		public override void RemoveSelectionHandles(GoSelection sel)
		{
			base.RemoveSelectionHandles(sel);
		}

		public override void AddSelectionHandles(GoSelection sel, GoObject selectedObj)
		{
			base.AddSelectionHandles(sel, selectedObj);
		}
		#endregion // RoundedHandle 

		/// <summary>
		/// Stores the label widths so FinishExpand can restore them, then trims the label with an
		/// ellipsis to the collapsed width.
		/// </summary>
		protected override void PrepareCollapse()
		{
			base.PrepareCollapse();
			if (this.Label != null)
			{
				savedLabelWidth = this.Label.Width;
				savedLabelWrappingWidth = this.Label.WrappingWidth;
				this.Label.Wrapping = false;
				this.Label.StringTrimming = StringTrimming.EllipsisCharacter;
				this.Label.Width = this.CollapsedSize.Width;

				this.Label.AutoResizes = false;
			}
		}

		protected override void FinishExpand(PointF hpos)
		{
			base.FinishExpand(hpos);
			if (this.Label != null)
			{
				this.Label.AutoResizes = true;
				this.Label.Wrapping = false;
				this.Label.StringTrimming = StringTrimming.None;
				// -1 means no collapse has stored a width yet, so the label keeps its current
				// size.
				if (savedLabelWidth > -1)
				{
					this.Label.Width = savedLabelWidth;
					this.Label.WrappingWidth = savedLabelWrappingWidth;
				}
				this.Label.Visible = true;
				this.Label.Printable = true;
			}

			foreach (ComponentNode node in this.componentNodes)
			{
				// Lets each component redraw its heading after the expand.
				node.RefreshHeading();
			}

			this.SubGraphMarker.Visible = false;
		}

		#region Properties

		public SizeF CollapsedSize
		{
			get
			{
				return this.collapsedSize;
			}
			set
			{
				SizeF old = this.collapsedSize;
				if (old != value)
				{
					this.collapsedSize = value;
					// Old and new sizes are passed as rectangles so the change can be recorded and
					// undone.
					this.Changed(PipelineBox.ChangedCollapsedSize, 0, null, MakeRect(old), 0, null, MakeRect(value));
				}
			}
		}

		public int YPositionForNextPipeline
		{
			get
			{
				// For example, Top 100 and Height 80 give 230, leaving a 50-unit gap below this
				// box.
				return (int)Top + (int)Height + 50;
			}
		}

		public IPipelineDescriptor PipelineDescriptor
		{
			get
			{
				return pipelineDescriptor;
			}
			set
			{
				pipelineDescriptor = value;
			}
		}

		internal PlanView ParentPlan
		{
			get
			{
				return this.parentPlan;
			}
			set
			{
				this.parentPlan = value;
			}
		}
		#endregion // Properties

		#region Events

		/// <summary>
		/// The border is 4 wide while the pointer is over the box and drops back to 2 when it
		/// leaves; the colour follows the sealed state.
		/// </summary>
		public override bool OnEnterLeave(GoObject from, GoObject to, GoView view)
		{
			if (from == this)
            {
				BorderPen = new Pen(currentBorderColor, 2);

			}
			if (to == this)
            {
				BorderPen = new Pen(currentBorderColor, 4);
			}

			return true;
		}
		#endregion // Events

		#region position Methods

		public int YPosition
		{
			get
			{
				return this.yPosition;
			}
			set
			{
				this.yPosition = value;
				// For example, a YPosition of 40 puts the component row at 50.
				this.yComponentPosition = this.yPosition + ComponentGapY;

			}

		}

		public int XPosition
		{
			get
			{
				return xPosition;
			}
		}

		public int SpaceBetween
		{
			get
			{
				return spaceBetweenComponents;
			}
		}

		#endregion

		#region matcher

		public PipelineMatcher Matcher
		{
			get
			{
				return this.pipelineMatcher;
			}
			set
			{
				this.pipelineMatcher = value;
			}
		}
		#endregion // matcher

		#region "allgemeine" Methoden

		public DropzoneList Dropzones
		{
			get
			{
				// Built fresh on every read, so the zones always match the current node bounds.
				return BuildDropZones();
			}
		}

		public List<ComponentNode> ComponentNodes
		{
			get
			{
				return this.componentNodes;
			}
			set
			{
				this.componentNodes = value;
			}
		}

		public override void LayoutChildren(GoObject childchanged)
		{
			// Layout is skipped while the graph is still being initialized.
			if (this.Initializing)
			{
				return;
			}

			base.LayoutChildren(childchanged);
		}

		#endregion // "allgemeine" Methoden

		private LimitingSubGraphMarker SubGraphMarker;

		#region Observer

		public void AddComponent(ComponentNode componentNode)
		{
			this.Add(componentNode);
			componentNodes.Add(componentNode);
		}

		/// <summary>
		/// Zone 0 lies before the first node and zone i+1 directly after node i, so a zone's index
		/// in the list is also the insertion index; a zone that is not found inserts nothing.
		/// </summary>
		public void InsertComponent(Dropzone targetDropzone, ComponentNode componentNode)
		{
			DropzoneList dropzones = this.BuildDropZones();
			int index = dropzones.GetIndex(targetDropzone);
			if (index == -1)
			{
				return;
			}

			this.Insert(index, componentNode);
			componentNode.ParentPipeline = this;
			if (componentNodes.Count > 0)
			{
				componentNodes.Insert(index, componentNode);
			}
			else
			{
				componentNodes.Add(componentNode);
			}

		}

		/// <summary>
		/// Unlike the dropzone overload, the index is used as given for both the Go collection and
		/// componentNodes.
		/// </summary>
		public void InsertComponent(int Index, ComponentNode componentNode)
		{
			this.Insert(Index, componentNode);
			componentNode.ParentPipeline = this;
			if (componentNodes.Count > 0)
			{
				componentNodes.Insert(Index, componentNode);
			}
			else
			{
				componentNodes.Add(componentNode);
			}
		}

		public void RemoveComponent(ComponentNode node)
		{
			this.Remove(node);
			componentNodes.Remove(node);
		}

		/// <summary>
		/// For example, with nodes A, B, C, moving A (old index 0) to zone 3 after C: once A is
		/// removed, B and C remain, the index drops to 2, and A is appended.
		/// </summary>
		public void MoveComponent(ComponentNode node, Dropzone zone)
		{
			DropzoneList dropzones = this.BuildDropZones();
			int index = dropzones.GetIndex(zone);
			if (index == -1)
			{
				return;
			}

			// finde die aktuelle Position von node
			int oldIndex = this.GetComponentIndex(node);
			this.RemoveComponent(node); // node existiert als PipelineComponent im Subterm !!!
			// zu node // der TreeNode muss in die SrcPipeline
			// je nachdem, ob das Ziel groesser ist als das Source-Index
			// wird der Ziel-Zone Index um genau einen Index vermindert !!!
			if (index > oldIndex)
			{
				
				index--;
			}
			// When the target zone lies at or before the old position, removal does not shift
			// it, so the zone index is still valid and is used directly on the reduced list.
			this.InsertComponent(index, node);

			// Re-places all nodes and rebuilds the links to match the new order.
			this.Refresh();
		}

		/// <summary>
		/// constructs a DropzoneList for this pipeline 
		/// </summary>
		/// <returns></returns>
		private DropzoneList BuildDropZones()
		{
			DropzoneList dropzones = new DropzoneList();
			int count = componentNodes.Count;
			if (count > 0)
			{
				RectangleF rect = (componentNodes[0]).Bounds;
				// The first zone is a strip as wide as the left margin, ending at the first node's
				// left edge.
				rect.Width = this.TopLeftMargin.Width; // als margin links erstmal so
				rect.X = rect.Left - this.TopLeftMargin.Width; // links daneben

				Dropzone dropzone = new Dropzone(rect, this);
				dropzones.Zones.Add(dropzone);
			}
			else
			{
				RectangleF rect = this.Bounds;
				Dropzone dropzone = new Dropzone(rect, this);
				dropzones.Zones.Add(dropzone);
			}

			Dropzone last = null;
			foreach (ComponentNode node in componentNodes)
			{
				RectangleF rect = node.Bounds;
				rect.X = rect.Right;
				// Each following zone begins at a node's right edge and spans the gap to the next
				// node.
				rect.Width = this.SpaceBetween;
				last = new Dropzone(rect, this);
				dropzones.Zones.Add(last);
			}

			ComponentNode lastComponent = null;
			if (componentNodes.Count > 0)
			{
				lastComponent = componentNodes[componentNodes.Count - 1];
			}


			if (last != null)
            {
				RectangleF lastRect = last.Bounds;
				if (lastComponent != null)
                {
				// The last zone is stretched: with the box at x 0 and 400 wide and the last node
				// at x 250, it is 150 wide, starting at that node's right edge.
				lastRect.Width = this.Width - (lastComponent.Location.X - this.Location.X);
				} else
                {
					lastRect.Width = this.Width;
				}
				last.Bounds = lastRect;
			}
			return dropzones;
		}

		public int GetComponentIndex(ComponentNode component)
		{
			if (component == null)
			{
				// Both a null and an unknown component give -1.
				return -1;
			}

			if (componentNodes.Contains(component))
			{
				return componentNodes.IndexOf(component);
			}

			return -1;
		}

		public ComponentNode GetComponentNeighbor(ComponentNode component, Neighbor neighbor)
		{
			int index = GetComponentIndex(component);
			int indexOfNeighbor = 0;
			if (index < 0)
			{
				return null;
			}

			// Right looks at index+1 and any other value at index-1; positions past either end
			// give null.
			if (neighbor == Neighbor.Right)
			{
				indexOfNeighbor = index + 1;
			}
			else
			{
				indexOfNeighbor = index - 1;
			}

			if (indexOfNeighbor >= this.componentNodes.Count || indexOfNeighbor < 0)
			{
				return null;
			}

			return (ComponentNode)componentNodes[indexOfNeighbor];
		}

		private void RemoveLinks()
		{
			// delete links to pipeline neighbors

			try
			{
				// Links are collected first and unlinked afterwards; any exception is swallowed
				// so Refresh can still rebuild the links.
				List<GoLink> links = new List<GoLink>();
				// A link between neighbours is found on both its West and East port, so the list
				// skips duplicates to unlink each link once.
				foreach (ComponentNode node in this.componentNodes)
				{
					//alle links der Pipeline entfernen => wird direkt in einem Task neu aufgebaut. 
					foreach (GoLink link in node.WestPort.Links)
					{
						if (!links.Contains(link)) links.Add(link);
					}
					foreach (GoLink link in node.EastPort.Links)
					{
						if (!links.Contains(link)) links.Add(link);
					}
				}
				foreach (GoLink link in links)
				{
					link.Unlink();
				}
			}
			catch
			{
				//passierte irgendwie schon mal dass die liste nicht atomar war!
			}
		}

		public void Refresh()
		{
			//it is expanded
			bool wasCollapsed = false;
			// Nodes are positioned and linked while the box is expanded, then the box is collapsed
			// again at the end if it was collapsed before.
			if (!this.IsExpanded)
			{
				wasCollapsed = true;
				this.Expand();
			}

			this.RemoveLinks();

			// Update this SubGraphMarker Position
			SubGraphMarker.Location = new PointF(30, yPosition);
			ComponentNode last = null;
			int pos = xPosition;
			foreach (ComponentNode node in this.componentNodes)
			{
				// Every node is placed from scratch, so the list order alone decides the
				// left-to-right layout.
				node.Position = new PointF(pos, this.yComponentPosition);
				pos += (int)node.Width + spaceBetweenComponents;

				//set links between next Nodes from pipeline
				GoPort fromP = null, toP = null;
				// Only nodes after the first get an incoming link, so n nodes get n-1 arrows, each
				// from the previous node's east port to this node's west port.
				if (last != null)
				{
					fromP = last.EastPort;
					toP = node.WestPort;

					GoLink link = new GoLink();
					link.FromPort = fromP;
					link.ToPort = toP;
					link.ToArrow = true;
					link.Style = GoStrokeStyle.LineWithJumpOvers;
					link.Orthogonal = true;
					link.Reshapable = false;
					link.HighlightWhenSelected = true;
					this.Add(link);
				}

				last = node;
			}

			if (wasCollapsed)
			{
				this.Collapse();
			}
		}
		#endregion // Observer

		public override bool OnSelectionDropReject(GoObjectEventArgs evt, GoView view)
		{
			return base.OnSelectionDropReject(evt, view);
		}

		public override bool OnSelectionDropped(GoObjectEventArgs evt, GoView view)
		{
			return base.OnSelectionDropped(evt, view);
		}

		protected override void OnChildBoundsChanged(GoObject child, RectangleF old)
		{
			base.OnChildBoundsChanged(child, old);
		}
		protected override void OnBoundsChanged(RectangleF old)
		{
			base.OnBoundsChanged(old);
		}
	}

	#region Helper
	/// <summary>
	/// Holds the descriptor data for a pipeline's first component, which the box names in its title
	/// instead of showing as a node.
	/// </summary>
	class PipelineMatcher
	{
		IComponentDescriptor component;
		public IComponentDescriptor Component
		{
			get
			{
				return this.component;
			}
			set
			{
				this.component = value;
			}
		}

		IPipelineComponentDescriptor pipelineComponent;
		public IPipelineComponentDescriptor PipelineComponent
		{
			get
			{
				return this.pipelineComponent;
			}
			set
			{
				this.pipelineComponent = value;
			}
		}

		string name;
		public string Name
		{
			get
			{
				return this.name;
			}
			set
			{
				this.name = value;
			}
		}

		public PipelineMatcher(IComponentDescriptor component, IPipelineComponentDescriptor pipelineComponent, string name)
		{
			this.Component = component;
			this.PipelineComponent = pipelineComponent;
			this.Name = name;
		}
	}
	#endregion // helper class
}
