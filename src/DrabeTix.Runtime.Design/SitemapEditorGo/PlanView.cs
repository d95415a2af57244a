using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
using System.Text;
using Northwoods.Go;
using DrabeTix.Runtime.Sitemap;
using DrabeTix.Runtime.Design.Guidance;
using DrabeTix.Ide;

namespace DrabeTix.Runtime.Design.SitemapEditorGo
{
    [global::System.Serializable]
    class PlanView : Northwoods.Go.GoView, IPlanChange
    {
 
        // The events for the plan view.
        #region event
        /// <summary>
        /// Event for a added pipeline.
        /// </summary>
        public event PipelineAddedEventHandler PipelineAdded;

        /// <summary>
        /// Delegate for added pipeline event.
        /// </summary>
        public delegate void PipelineAddedEventHandler(object sender, PipelineEventArgs e);

        /// <summary>
        /// Event for a deleted pipeline.
        /// </summary>
        public event PipelineDeletedEventHandler PipelineDeleted;

        /// <summary>
        /// Delegate for deleted pipeline event.
        /// </summary>
        public delegate void PipelineDeletedEventHandler(object sender, PipelineEventArgs e);

        /// <summary>
        /// Event for a created component.
        /// </summary>
        public event ComponentAddedEventHandler ComponentAdded;

        /// <summary>
        /// Delegate for component added event.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public delegate void ComponentAddedEventHandler(object sender, PipelineComponentEventArgs e);

        /// <summary>
        /// Event for a deleted component.
        /// </summary>
        public event ComponentDeletedEventHandler ComponentDeleted;

        /// <summary>
        /// Delegate for component deleted event.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public delegate void ComponentDeletedEventHandler(object sender, PipelineComponentEventArgs e);

        /// <summary>
        /// Event for a deleted comment.
        /// </summary>
        public event CommentDeletedEventHandler CommentDeleted;

        /// <summary>
        /// Delegate for comment deleted event.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public delegate void CommentDeletedEventHandler(object sender, EventArgs e);
        #endregion

        public DrabeTix.Runtime.Design.Guidance.IGuidanceSitemapSettings GuidanceSettings
        {
            get
            {
                return guidanceSettings;
            }
            set
            {
                guidanceSettings = value;
            }
        }

        private bool disableBackground;
        public bool DisableBackground
        {
            get { return disableBackground; }
            set { disableBackground = value; }
        }

        /// <summary>
        /// The paper colour is painted only when the gradient background is disabled. Otherwise the
        /// gradient drawn in PaintBackgroundDecoration is the background.
        /// </summary>
        protected override void PaintPaperColor(global::System.Drawing.Graphics g, global::System.Drawing.RectangleF r)
        {
            if (disableBackground == true)
                base.PaintPaperColor(g, r);
        }

        protected override void PaintBackgroundDecoration(global::System.Drawing.Graphics g, global::System.Drawing.RectangleF clipRect)
        {
            if (disableBackground == false)
            {
                // The gradient spans the document extent, not the clip rectangle, so partial
                // repaints keep one consistent gradient.
                global::System.Drawing.RectangleF rect = this.DocExtent;
                global::System.Drawing.Brush b = new global::System.Drawing.Drawing2D.LinearGradientBrush(rect, global::System.Drawing.Color.White,
                    global::System.Drawing.Color.LightGray, global::System.Drawing.Drawing2D.LinearGradientMode.ForwardDiagonal);
                g.FillRectangle(b, rect);
                b.Dispose();
            }
            base.PaintBackgroundDecoration(g, clipRect);
        }

        #region Constructor
        /// <summary>
        /// Connstructor
        /// </summary>
        public PlanView()
            : base()
        {
            // Make sure all designer objects are initialized.
            InitializeComponent();

            // Create an empty boxes list.
            pipelineBoxes = new List<PipelineBox>();
        }
        #endregion

        #region implement DoExternalDrop
        /// <summary>
        ///  The method is the event response method for a drag and drop from the component library
        /// <param name="evt"></param>
        /// <returns></returns>
        protected override IGoCollection DoExternalDrop(DragEventArgs evt)
        {
            DragEventArgs DataReceived = evt;
            string[] formats = DataReceived.Data.GetFormats();
            foreach (string wert in formats)
            {
                //get data of the drag and drop transfer. It is the component.
                object data = DataReceived.Data.GetData(wert);
                // Only the first format that yields an ITransferComponent is handled. Every branch
                // below breaks out of the loop.
                if (data is ITransferComponent)
                {
                    ITransferComponent transferComponent = data as ITransferComponent;


                    //Get this plan view screen position and computes the position of the component.
                    Point tempPoint = new Point(DataReceived.X, DataReceived.Y);
                    Point point = PointToClient(tempPoint);
                    PointF pointF = ConvertViewToDoc(point);

                    IPlanChange planChange = this;

                    // check the pipeline zone
                    Dropzone dropzone = null;
                    
                    // this is payload check 
                    if (String.Compare(transferComponent.Role, "matcher", true) == 0)
                    {
                        if (String.IsNullOrEmpty(transferComponent.Name) == true)
                            return base.DoExternalDrop(evt);

                        IGuidanceManager guidance = Platform.Instance.GetPlugin("DrabeTix.Runtime.Design.Guidance.GuidanceManager") as IGuidanceManager;
                        guidance.Execute(transferComponent.Name);
                        break;
                    }

                    //normal case
                    dropzone = GetComponentDropzone(pointF);
                    // A drop outside every component dropzone is ignored.
                    if (dropzone == null)
                        break;

                    //Add pipeline component to the pipeline which is selected with mouse position.
                    planChange.CreateComponent(transferComponent, pointF);
                    break;
                }
            }
            return base.DoExternalDrop(evt);
        }
        #endregion

        #region Pipeline Dropzones
        /// <summary>
        /// Function to get the zones available for pipelines.
        /// Note: Does not contain the zones of existing pipelines.
        /// </summary>
        public DropzoneList PipelineDropzones
        {
            get
            {
                return BuildPipelineDropzones();
            }
        }

        /// <summary>
        /// Function to get the zones available for pipelines.
        /// Note: Does not contain the zones of existing pipelines.
        /// </summary>
        private DropzoneList BuildPipelineDropzones()
        {
            DropzoneList dropzones = new DropzoneList();
            // The zone count is always the pipeline count plus one when pipelines exist.
            // MovePipeline relies on this to map zone indices to insert positions.
            int pipeNumber = pipelineBoxes.Count;

            // Check if there are any pipelines.
            if (pipeNumber < 1)
            {
                // Create a zone that occupies the complete plan view.
                dropzones.Zones.Add(new Dropzone(Bounds, this));
                return dropzones;
            }

            // Dropzone at the top.
            if (pipeNumber > 0)
            {
                RectangleF rectangle = pipelineBoxes[0].Bounds;
                RectangleF zone = rectangle;
                zone.X = 0;
                zone.Y = 0;
                zone.Width = Width;
                // The top zone covers everything above the first pipeline, so its index is 0 and
                // matches "insert before pipeline 0".
                zone.Height = rectangle.Top;
                Dropzone dropzone = new Dropzone(zone, this);
                dropzones.Zones.Add(dropzone);
            }

            // Zones in between pipelines and at the bottom.
            int count = 0;
            foreach (PipelineBox pipeline in pipelineBoxes)
            {
                count++;
                RectangleF rectangle = pipeline.Bounds;
                RectangleF zone = rectangle;
                zone.X = 0;
                zone.Width = Width;

                // Only the last pipeline's zone reaches down to the bottom of the view bounds.
                if (count == pipeNumber)
                {
                    zone.Y = rectangle.Bottom;
                    zone.Height = Bounds.Height - rectangle.Bottom;
                }
                else
                {
                    // The gap zone is placed right under the pipeline and given that pipeline's
                    // height rather than spanning to the next pipeline's top. With pipelines at Y
                    // 50 (height 100) and Y 170, the zone covers 150 to 250.
                    zone.Y = rectangle.Top + rectangle.Height;
                    zone.Height = rectangle.Height;
                }

                Dropzone dropzone = new Dropzone(zone, this);
                dropzones.Zones.Add(dropzone);
            }
            return dropzones;
        }
        #endregion

        #region Pipeline Boxes
        /// <summary>
        /// Gets or sets the pipeline boxes the plan view consists of.
        /// </summary>
        public List<PipelineBox> PipelineBoxes
        {
            get
            {
                return pipelineBoxes;
            }
            set
            {
                pipelineBoxes = value;
            }
        }

        /// <summary>
        /// Gets the index of the pipeline in the collection of pipelines
        /// </summary>
        /// <param name="pipe">The Pipeline</param>
        /// <returns>The index or -1 if the pipeline is not found</returns>
        private int GetPipelineIndex(PipelineBox pipe)
        {
            if (pipe == null)
                return -1;

            if (pipelineBoxes.Contains(pipe))
                return pipelineBoxes.IndexOf(pipe);
            else
                return -1;
        }
        #endregion

        #region Refresh
        /// <summary>
        /// Refreshes the pipelines and their components (positions).
        /// </summary>
        public override void Refresh()
        {
            // Pipelines are stacked top to bottom in list order. Each one's position depends on
            // the height of those above it, so the order of this list is the vertical order.
            int yPos = yStartPosition;

            // Update all pipelines of the view.
            foreach (PipelineBox pipeline in pipelineBoxes)
            {
                pipeline.YPosition = yPos;
                pipeline.Refresh();
                yPos = pipeline.YPositionForNextPipeline;
            }
        }
        #endregion

        #region Sitemap stuff
        /// <summary>
        /// Gets the sitemap currently active
        /// </summary>
        public ISitemap Sitemap
        {
            get
            {
                return sitemap;
            }
            set
            {
                sitemap = value;
            }
        }

        
        /// <summary>
        /// Creates the graphical view from the sitemap.
        /// </summary>
        public void CreateFromSitemap()
        {
            try
            {
                if (sitemap == null)
                    throw new ArgumentNullException("sitemap");

                // retrieve comments
                string s = GetComments();

                // Initialize a transaction for the plan view.
                GoDocument doc = Document;
                doc.StartTransaction();

                // Clear the plan view.
                doc.Clear();

                //Create pipeline boxes.
                if (pipelineBoxes == null)
                    pipelineBoxes = new List<PipelineBox>();

                // clear all pipeline boxes 
                pipelineBoxes.Clear();

                // Convert pipelines to Go-objects and insert them into the plan view.
                int yPos = yStartPosition;
                foreach (IPipelineDescriptor pipeline in sitemap.Pipelines)
                {

                    // Each box is placed at the y position the previous one reports, starting at
                    // yStartPosition.
                    PipelineBox pipelineBox = new PipelineBox(this, pipeline, yPos,
                        guidanceSettings.GetPipelineSealed(pipeline.Id));
                    pipelineBoxes.Add(pipelineBox);
                    Document.Add(pipelineBox);
                    yPos = pipelineBox.YPositionForNextPipeline;
                }

                // End the transaction.
                doc.FinishTransaction("inserted node");

                // now after the call it
                if (this.FirstComponentNode != null)
                {
                    Selection.Clear();
                    Selection.Add(FirstComponentNode);
                }

                SetComments(s);

                // Register events.
                foreach (PipelineBox pipeline in pipelineBoxes)
                {
                    pipeline.HeightChanged += new PipelineBox.HeightChangedEventHandler(Pipe_HeightChanged);
                }
            }
            catch (System.Exception e)
            {
                throw e;
            }
            
        }


        /// <summary>
        /// Event for a pipeline height change. Updates the pipeline and component positions.
        /// </summary>
        void Pipe_HeightChanged(object sender, EventArgs e)
        {
            Refresh();
        }

        /// <summary>
        /// the first component of the first pipeline
        /// </summary>
        private ComponentNode FirstComponentNode
        {
            get 
            {
                ComponentNode node = null;
                foreach (PipelineBox pipelinebox in pipelineBoxes)
                {
                    if(pipelinebox.ComponentNodes.Count > 0)
                        if (pipelinebox.ComponentNodes[0] != null)
                        {
                            node = pipelinebox.ComponentNodes[0];
                            break;
                        }
                }
                return node; 
            }

        }

        #region Private stuff
        #region Data
        private const int yStartPosition = 50;

        private DrabeTix.Runtime.Design.Guidance.IGuidanceSitemapSettings guidanceSettings;

        [NonSerialized]
        private List<PipelineBox> pipelineBoxes;

        private ISitemap sitemap;
        #endregion

        #region Methods

        #endregion


        #endregion
        #endregion

                
        #region Information stuff



        /// <summary>
        /// the component dropzone for drop able components
        /// </summary>
        /// <param name="point">position of the component tp drop</param>
        public Dropzone GetComponentDropzone(PointF point)
        {
            Dropzone zone = null;
            foreach (PipelineBox pipe in PipelineBoxes)
            {
                zone =  pipe.Dropzones.GetZoneByPoint(point);
                if (zone != null)
                    break;
            }
            return zone;
        }
        #endregion

        #region Status stuff
        /// <summary>
        /// Shows the processing status of the component.
        /// </summary>
        public void ShowStatus(IDescriptor descriptor, StateInfo stateInfo)
        {
            if ((stateInfo == null) || (descriptor == null))
                return;

            if (descriptor is IPipelineComponentDescriptor)
            {
                ComponentNode node = GetComponentNode(descriptor as IPipelineComponentDescriptor);
                if (node != null)
                {
                    node.ShowStatus(stateInfo);
                    return;
                }
            }

            if (descriptor is IPipelineDescriptor)
            {
                PipelineBox pipeline = GetPipelineBox(descriptor as IPipelineDescriptor);
                return;
            }
        }

        #endregion

        #region IPlanChange Members

        /// <summary>
        /// Moves a pipeline.
        /// </summary>
        /// <param name="pipeToMove">Pipeline to move</param>
        /// <param name="point">New position</param>
        void IPlanChange.MovePipeline(PipelineBox pipeToMove, PointF point)
        {
            if (pipeToMove == null)
                throw new ArgumentNullException("pipe");

            // Determine the new position of the pipeline.
            Dropzone zone = PipelineDropzones.GetZoneByPoint(point);
            if (zone == null)
            {
                pipeToMove.Refresh();
                return;
            }

            int newIndex = PipelineDropzones.GetIndex(zone);
            if (newIndex == -1)
                return;

            int oldIndex = GetPipelineIndex(pipeToMove);
            if (oldIndex == -1)
                return;

            // Check if the no move is needed.
            if (newIndex == oldIndex || newIndex == oldIndex + 1)
            {
                pipeToMove.Refresh();
                return;
            }

            // Update the sitemap.
            try
            {
                // A drop below the last pipeline gives newIndex equal to the pipeline count, so
                // the target is clamped to the last box to keep the index in range.
                int target = (newIndex >= pipelineBoxes.Count ? pipelineBoxes.Count - 1 : newIndex);
                IPipelineDescriptor targetPipe = pipelineBoxes[target].PipelineDescriptor;

                // The last dropzone lies below the last pipeline, so only that zone inserts after
                // the target; every other zone inserts before it.
                if (newIndex < PipelineDropzones.Zones.Count - 1)
                {
                    // Move pipeline in front of target pipeline.
                    sitemap.InsertPipelineBefore(pipeToMove.PipelineDescriptor, targetPipe);
                }
                else
                {
                    // Move pipeline behind target pipeline.
                    sitemap.InsertPipelineAfter(pipeToMove.PipelineDescriptor, targetPipe);
                }
            }
            catch (System.Exception e)
            {
                throw e;
            }

            // Update the plan view.
            pipelineBoxes.Remove(pipeToMove);
            // Removing the box first shifts later indices down by one, so an index past the old
            // slot is decremented to land in the slot the user chose. Example: moving index 0 into
            // zone 3 removes it, then inserts at 2.
            if (newIndex > oldIndex)
                newIndex--;
            pipelineBoxes.Insert(newIndex, pipeToMove);
            Refresh();
        }

        /// <summary>
        /// Deletes a pipeline.
        /// </summary>
        /// <param name="pipe">The pipeline to delete</param>
        void IPlanChange.DeletePipeline(PipelineBox pipe)
        {
            if (pipe == null)
                throw new ArgumentNullException("pipe");

            string msg = String.Format(DrabeTix.Runtime.Design.SitemapEditorGo.Properties.Resources.DeletePipeQuestion, pipe.Text);
            if (MessageBox.Show(msg, DrabeTix.Runtime.Design.SitemapEditorGo.Properties.Resources.DeletePipeHeading,
                MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.No)
                return;

            // Remove the pipeline from the plan view.
            pipelineBoxes.Remove(pipe);
            Document.Remove(pipe);

            // Remove it also from sitemap.
            sitemap.removePipeline(pipe.PipelineDescriptor);

            // Send a pipeline deleted event.
            if (PipelineDeleted != null)
                PipelineDeleted(this, new PipelineEventArgs(pipe.PipelineDescriptor));

            // Component descriptors used only by the deleted pipeline are removed from the sitemap
            // here.
            SynchronizeComponents();

            // Refresh the plan view.
            Refresh();
        }

        /// <summary>
        /// Creates a pipeline.
        /// </summary>
        /// <param name="transferComponent">The transferComponent that is to be added</param>
        void IPlanChange.CreatePipeline(ITransferComponent transferComponent)
        {
            // The pipeline is created in the sitemap before the dialog, so it must be removed
            // again on cancel or on a name clash.
            IPipelineDescriptor pipeline = sitemap.createPipeline();

            NewPipelineDialog dialog = new NewPipelineDialog();
            dialog.TransferComponent = transferComponent;
            dialog.Sitemap = sitemap;
            dialog.PipelineDescriptor = pipeline;

            if (dialog.ShowDialog() == DialogResult.Cancel)
            {
                // Cancel pipeline add, delete it.
                this.Sitemap.removePipeline(pipeline);
                return;
            }

            // An existing component with the chosen matcher name aborts creation and discards the
            // new pipeline.
            IComponentDescriptor matcher = sitemap.getComponentDescriptor(dialog.MatcherName);
            if (matcher == null)
            {
                matcher = sitemap.createComponent();
                matcher.Src = transferComponent.Type;
                matcher.Name = dialog.MatcherName;
                matcher.Assembly = transferComponent.Assembly;
                pipeline.createPipelineComponent(matcher);

                // Add to sitemap.
                pipeline.Name = dialog.PipelineName;
                // The whole view is rebuilt from the sitemap, so the new pipeline appears in
                // sitemap order.
                CreateFromSitemap();

                // Send the event.
                if (PipelineAdded != null)
                    PipelineAdded(this, new PipelineEventArgs(pipeline));
            }
            else
            {
                // Cancel pipeline add, delete it.
                this.Sitemap.removePipeline(pipeline);
            }
        }

        /// <summary>
        /// Moves a pipeline component.
        /// </summary>
        /// <param name="node">The pipeline component to move</param>
        /// <param name="point">The new position</param>
        void IPlanChange.MoveComponent(ComponentNode node, PointF point)
        {
            if (node == null)
                throw new ArgumentNullException("node");

            // Sealed components cannot be moved or deleted.
            if (node.IsSealed == true)
                return;

            // Check if the component is to be placed in a new zone.

            // Calculate the new position of the component.
            Dropzone zone = GetComponentDropzone(point);
            if (zone == null)
            {
                Refresh();
                return;
            }

            // (Note: Zone cannot be a placeholder for the pipeline since the IsContained
            // function stops the drag operations in advance.)
            PipelineBox newPipeline = zone.ParentObject as PipelineBox;
            if (newPipeline == null)
                return;

            // Check if the move operation is needed.
            ComponentNode right = zone.ObjectAfter as ComponentNode;
            ComponentNode left = zone.ObjectBefore as ComponentNode;
            // Dropping a node directly beside itself would not change the order, so the view only
            // snaps back.
            if (left != null)
                if (node == left)
                {
                    Refresh();
                    return;
                }
            if (right != null)
                if (node == right)
                {
                    Refresh();
                    return;
                }

            // Handle the objects.
            IPipelineDescriptor targetPipeline = ((PipelineBox)zone.ParentObject).PipelineDescriptor;
            // The sitemap order is changed before the graphical nodes move. MoveComponentInSitemap
            // reads the zone's neighbours, which must still reflect the old layout.
            MoveComponentInSitemap(zone, node);

            // Remove from old pipeline and add to new pipeline.
            if ((PipelineBox)zone.ParentObject != node.ParentPipeline)
            {
                PipelineBox oldPipeline = node.ParentPipeline;
                oldPipeline.RemoveComponent(node);

                bool heightChanged = false;
                // An empty target pipeline always takes a full refresh, because its height is set
                // by its first component.
                if (newPipeline.ComponentNodes.Count > 0)
                {
                    // heights are equal?
                    double h1 = Math.Floor(newPipeline.ComponentNodes[0].Height * 10f);
                    double h2 = Math.Floor(node.Height * 10f);
                    if (h1 != h2)
                        heightChanged = true;
                }
                else
                {
                    heightChanged = true;
                }

                // A pipeline left empty may change its own height, so all pipelines must be
                // repositioned.
                if (oldPipeline.ComponentNodes.Count < 1)
                    heightChanged = true;

                // The sitemap is updated before this point, so the model and the view order agree
                // once the node is inserted.
                newPipeline.InsertComponent(zone, node);

                if (heightChanged)
                {
                    // Refresh all pipelines.
                    Refresh();
                }
                else
                {
                    // Refresh changed pipelines only.
                    newPipeline.Refresh();
                    oldPipeline.Refresh();
                }
            }
            // Update order within the same pipeline.
            else
            {
                PipelineBox targetPipe = node.ParentPipeline;
                targetPipe.MoveComponent(node, zone);
            }
            Global.Instance().GoGraphControl.SelectedShape = node.PipelineComponentDescriptor;
        }

        /// <summary>
        /// clear the whole tab page
        /// </summary>
        public void Clear()
        {
            Document.Clear();
        }

        /// <summary>
        /// move the component in the sitemap
        /// </summary>
        /// <param name="dropzone"></param>
        /// <param name="node"></param>
        private void MoveComponentInSitemap(Dropzone dropzone, ComponentNode node)
        {
            IPipelineDescriptor pipeline = ((PipelineBox)dropzone.ParentObject).PipelineDescriptor;
            IPipelineComponentDescriptor plComponent = node.PipelineComponentDescriptor;
            ComponentNode right = dropzone.ObjectAfter as ComponentNode;
            // The right neighbour is preferred, so the component lands before it. Without one it
            // goes after the left neighbour, and into an empty pipeline it is appended.
            if (right != null)
            {
                pipeline.InsertPipelineComponentBefore(plComponent, right.PipelineComponentDescriptor);
            }
            else
            {
                ComponentNode left = dropzone.ObjectBefore as ComponentNode;
                if (left != null)
                {
                    pipeline.InsertPipelineComponentAfter(plComponent, left.PipelineComponentDescriptor);
                }
                else
                {
                    pipeline.AppendPipelineComponent(plComponent);
                }
            }
        }


        /// <summary>
        /// Deletes a pipeline component.
        /// </summary>
        /// <param name="node">The pipeline component to delete</param>
        void IPlanChange.DeleteComponent(ComponentNode node)
        {
            if (node == null)
                throw new ArgumentNullException("node");

            if (node.IsSealed == true)
                return;

            // The neighbour is captured before removal so the selection can move to an adjacent
            // component afterwards. The right neighbour is preferred.
            ComponentNode neighbor = node.GetNeighbor(Neighbor.Right);
            if (neighbor == null)
                neighbor = node.GetNeighbor(Neighbor.Left);

            // Check if the user wants to delete the component.
            string msg = String.Format(DrabeTix.Runtime.Design.SitemapEditorGo.Properties.Resources.DeleteComponentQuestion, node.Text);
            if (MessageBox.Show(msg, DrabeTix.Runtime.Design.SitemapEditorGo.Properties.Resources.DeleteComponentHeading,
                MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.No)
                return;

            // Remove the component from the plan view.
            PipelineBox pipeline = node.ParentPipeline;
            try
            {
                // The model is updated first. If it throws, the node stays in the view and the two
                // stay in step.
                pipeline.PipelineDescriptor.removePipelineComponent(node.PipelineComponentDescriptor);
            }
            catch (System.Exception e)
            {
                throw e;
            }
            pipeline.RemoveComponent(node);

            // Refresh the plan view (component positions and overall size).
            if (pipeline.ComponentNodes.Count > 0)
                pipeline.Refresh();
            else
                Refresh();

            // Send a component deleted event.
            if (ComponentDeleted != null)
                ComponentDeleted(this, new PipelineComponentEventArgs(node));

            // Deleting the last use of a component descriptor also drops that descriptor from the
            // sitemap.
            SynchronizeComponents();
            if (neighbor != null)
                Global.Instance().GoGraphControl.SelectedShape = neighbor.PipelineComponentDescriptor;
        }


        void IPlanChange.DeleteComment(UIComment UIComment)
        {
            if (UIComment == null)
                throw new ArgumentNullException("comment");

            string msg = DrabeTix.Runtime.Design.SitemapEditorGo.Properties.Resources.DeleteCommentQuestion;
            if (MessageBox.Show(msg, DrabeTix.Runtime.Design.SitemapEditorGo.Properties.Resources.DeleteCommentHeading,
                MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.No)
                return;

            Document.Remove(UIComment);

            if (CommentDeleted != null)
                CommentDeleted(this, new EventArgs());
        }


        #endregion


        /// <summary>
        /// Creates a new pipeline component.
        /// </summary>
        /// <param name="transferComponent">The transferComponent to add</param>
        /// <param name="point">The position of the new component</param>
        void IPlanChange.CreateComponent(ITransferComponent transferComponent, PointF point)
        {

            //Find existing components in the sitemap
            ArrayList components = new ArrayList();
            foreach (IComponentDescriptor comp in sitemap.Components)
            {
                if (comp.Src == transferComponent.Type)
                {
                    components.Add(comp);
                }
            }

            IComponentDescriptor comdesc = null;

            RegisterComponentDialog dialog = new RegisterComponentDialog();
            dialog.ComponentName = transferComponent.Name;
            dialog.Description = transferComponent.Description;
            dialog.Manufacturer = transferComponent.Manufacturer;
            dialog.Sitemap = sitemap;
            dialog.RegisterComponentsByDefault = true;
            dialog.Components = components;
            if (dialog.ShowDialog() != DialogResult.OK)
                return;

            if (dialog.UseExistingComponent == true)
            {
                comdesc = dialog.Descriptor;
            }
            else
            {
                comdesc = sitemap.createComponent();
                comdesc.Src = transferComponent.Type;
                comdesc.Name = dialog.ComponentName;
                comdesc.Assembly = transferComponent.Assembly;
            }

            Dropzone zone = GetComponentDropzone(point);
            // This assumes the point lies in a component dropzone. DoExternalDrop checks this
            // before calling, so other callers must ensure the same.
            PipelineBox pipeline = zone.ParentObject as PipelineBox;



            IPipelineComponentDescriptor pipelineComponentDescriptor = pipeline.PipelineDescriptor.createPipelineComponent(comdesc);
            ComponentNode node = new ComponentNode(pipelineComponentDescriptor, pipeline);
            // Sets the new component's position in the pipeline model from the zone's neighbours.
            // createPipelineComponent alone does not fix its order.
            MoveComponentInSitemap(zone, node);

            bool heightChanged = false;
            if (pipeline.ComponentNodes.Count > 0)
            {
                // Here heights are compared exactly, not at the tenth-of-a-unit precision
                // MoveComponent uses.
                if (pipeline.ComponentNodes[0].Height != node.Height)
                    heightChanged = true;
            }
            else
            {
                heightChanged = true;
            }

            pipeline.InsertComponent(zone, node);

            if (heightChanged)
            {
                // Pipe size may have changed.
                // Resize the pipeline and update the plan view.
                Refresh();
            }
            else
            {
                // Just refresh the changed pipeline in the plan view.
                pipeline.Refresh();
            }

            // plan view changed hander
            if (ComponentAdded != null)
                ComponentAdded(this, new PipelineComponentEventArgs(node));
        }

        /// <summary>
        /// synchronize components of all pipelines in the plan view with the sitemap
        /// </summary>
        public void SynchronizeComponents()
        {
            ArrayList removeitems = new ArrayList();
            foreach (IComponentDescriptor comdesc in this.sitemap.Components)
            {
                bool inuse = false;

                foreach (PipelineBox box in this.pipelineBoxes)
                {
                    if (box.Matcher != null)
                        if (box.Matcher.Component == comdesc)
                        {
                            inuse = true;
                            break;
                        }
                    foreach (ComponentNode node in box.ComponentNodes)
                    {
                        if (node.PipelineComponentDescriptor.Component == comdesc)
                        {
                            inuse = true;
                            break;
                        }
                    }
                    if (inuse)
                        break;


                }

                if (!inuse)
                {
                    removeitems.Add(comdesc);
                }
            }

            foreach (IComponentDescriptor comdesc in removeitems)
            {
                this.sitemap.removeComponent(comdesc);
            }
        }


        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // PlanView
            // 
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.PlanView_KeyDown);
            this.ResumeLayout(false);
        }

        internal void ShowPrintPreview()
        {
            PrintPreview();
        }

        // Handle keyboard press.
        private void PlanView_KeyDown(object sender, KeyEventArgs e)
        {
            //refresh view
            if (e.KeyCode == Keys.F5)
            {
                Refresh();
                return;
            }

            //delete component with del
            if (e.KeyCode == Keys.Delete)
            {
                IPlanChange change = this;
                if (Selection.Count < 1)
                    return;

                // These checks are not exclusive, but an object matches at most one of these
                // types, so one delete runs per key press.
                if (Selection.First is PipelineBox)
                {
                    PipelineBox pipe = Selection.First as PipelineBox;
                    change.DeletePipeline(pipe);
                }

                if (Selection.First is ComponentNode)
                {
                    ComponentNode node = Selection.First as ComponentNode;
                    change.DeleteComponent(node);
                }

                if (Selection.First is UIComment)
                {
                    UIComment comment = Selection.First as UIComment;
                    change.DeleteComment(comment);
                }
                return;
            }

        }

        void IPlanChange.CreateComment(PointF point)
        {
            UIComment comment = new UIComment();
            comment.Text = DrabeTix.Runtime.Design.SitemapEditorGo.Properties.Resources.TypeCommentHere;
            comment.Location = point;

            Document.Add(comment);
            // Puts the new comment straight into text editing so the placeholder text can be
            // replaced.
            comment.DoBeginEdit(this);
        }


        /// <summary>
        /// get the comment list as a string
        /// </summary>
        /// <returns>comment serialized</returns>
        public string GetComments()
        {
            try
            {
                Comments comments = new Comments();

                foreach (GoObject o in Document)
                {
                    if (o is UIComment)
                    {
                        // cast into a comment
                        UIComment c = o as UIComment;
                        Comment cobj = new Comment();
                        cobj.Location = c.Location;
                        cobj.Text = c.Text;
                        comments.Add(cobj);
                    }
                }
                // serialize into a string
                return Serializer.SerializeToXmlString(comments, Encoding.ASCII);
            }
            catch (System.Exception)
            {

            }
            return string.Empty;
        }
        /// <summary>
        /// set comments to the view
        /// </summary>
        /// <param name="s">comment list as string</param>
        public void SetComments(string s)
        {
            try
            {
                if (String.IsNullOrEmpty(s) == true)
                    return;
                // Comments are collected first and then removed, because the document cannot be
                // changed while it is being enumerated.
                GoCollection coll = new GoCollection();
                foreach (GoObject o in Document)
                {
                    if (o is UIComment)
                    {
                        // collect all comments
                        coll.Add(o);
                    }
                }

                // remove all comments afterwards, why? ex lock...
                foreach (GoObject o in coll)
                {
                    // remove all
                    Document.Remove(o);
                }

                //deserialize comments
                Comments comments = null;
                // Existing comments are already removed before parsing, so a parse failure leaves
                // the view with no comments. The exception is swallowed.
                comments = Serializer.DeserializeFromXmlString(s, typeof(Comments), Encoding.ASCII) as Comments;

                foreach (Comment c in comments.CommentList)
                {
                    // comvert comment into comment objects
                    UIComment comment = new UIComment();
                    comment.Text = c.Text;
                    comment.Location = c.Location;
                    Document.Add(comment);
                }
            }
            catch (System.Exception)
            {
            }
        }

        internal void Test()
        {
        }
        #region Helper methods

        public ComponentNode GetComponentNode(IPipelineComponentDescriptor descriptor)
        {
            foreach (PipelineBox pipeline in PipelineBoxes)
            {
                foreach (ComponentNode thiscomponent in pipeline.ComponentNodes)
                {
                    if (thiscomponent.PipelineComponentDescriptor == descriptor)
                    {
                        return thiscomponent;
                    }
                }
            }
            return null;
        }

        public PipelineBox GetPipelineBox(IPipelineDescriptor descriptor)
        {
            foreach (PipelineBox pipeline in PipelineBoxes)
            {
                if (pipeline.PipelineDescriptor == descriptor)
                    return pipeline;
            }
            return null;
        }

        #endregion




        #region Printing Overrides

        protected DialogResult ShowPageSetupDialog(System.Drawing.Printing.PrintDocument pd) {
			PageSetupDialog page = new PageSetupDialog();
			page.Document = pd;
			
			DialogResult res = page.ShowDialog();
			
			if (res != DialogResult.OK)
				return res;

			SizeF size = PrintDocumentSize;

			

			// The scale is computed only for a document larger than one unit. Otherwise printing
			// is cancelled.
			if (size.Width > 1 || size.Height > 1) {
				Rectangle rect = pd.DefaultPageSettings.Bounds;
				System.Drawing.Printing.Margins margins = pd.DefaultPageSettings.Margins;

				float w = (float)(rect.Width - (margins.Left + margins.Right));
				float h = (float)(rect.Height - (margins.Top + margins.Bottom));
				// Fits the document into the printable area and never enlarges it. Example: an
				// 800x600 page area and a 1600x900 document give min(0.5, 0.67) = 0.5.
				float s = (float)Math.Min(w/size.Width, h/size.Height);

				if (s > 1)
						s = 1;

				PrintScale = s;
				return DialogResult.OK;
			}
			else
				return DialogResult.Cancel;
			
		}

		/// <summary>
		/// Page setup runs first and sets PrintScale. Cancelling it cancels printing.
		/// </summary>
		protected override DialogResult PrintShowDialog(System.Drawing.Printing.PrintDocument pd) {
			if (ShowPageSetupDialog(pd) == DialogResult.OK)
				return base.PrintShowDialog(pd);
			else
				return DialogResult.Cancel;
		}

		protected override void PrintPreviewShowDialog(System.Drawing.Printing.PrintDocument pd) {
			if (ShowPageSetupDialog(pd) == DialogResult.OK) {
				PrintPreviewDialog preview = new PrintPreviewDialog();
				preview.UseAntiAlias = true;
				preview.Document = pd;
				// The preview opens covering the primary screen.
				preview.SetBounds(0,0,Screen.PrimaryScreen.Bounds.Width,Screen.PrimaryScreen.Bounds.Height);				
				preview.ShowIcon = false;
				preview.ShowDialog();
			}
		}
        #endregion

    }
}
