using System;
using System.Drawing;
using System.Windows.Forms;
using DrabeTix.Runtime.Design.Guidance;
using DrabeTix.Runtime.Sitemap;
using Northwoods.Go;

namespace DrabeTix.Runtime.Design.SitemapEditorGo
{
    /// <summary>
    /// The sitemap editor control: shows a sitemap's pipelines and components in a plan view,
    /// turns the view's clicks, drags and menus into plan changes and reports the selection.
    /// </summary>
    public class GoGraphControl : UserControl
    {
        public delegate void PipelineComponentDoubleClickEventHandler(object sender, PipelineComponentEventArgs e);
        public delegate void PipelineComponentSelectedEventHandler(object sender, PipelineComponentEventArgs e);
        public delegate void PipelineSelectedEventHandler(object sender, PipelineEventArgs e);
        public delegate void PipelineComponentMenuEventHandler(object sender, PipelineComponentMenuEventArgs e);
        public delegate void PipelineMenuEventHandler(object sender, PipelineMenuEventArgs e);
        public delegate void BackgroundMenuEventHandler(object sender, BackgroundMenuEventArgs e);
        public delegate void ObjectUnSelectedEventHandler(object sender, ObjectEventArgs e);
        public delegate void ObjectDeletedEventHandler(object sender, ObjectEventArgs e);

        public event PipelineComponentDoubleClickEventHandler PipelineComponentDoubleClick;
        public event PipelineComponentSelectedEventHandler PipelineComponentSelected;
        public event PipelineSelectedEventHandler PipelineSelected;
        public event PipelineComponentMenuEventHandler PipelineComponentContextMenu;
        public event PipelineMenuEventHandler PipelineContextMenu;
        public event BackgroundMenuEventHandler BackgroundContextMenu;
        public event ObjectUnSelectedEventHandler ObjectUnSelected;
        public event ObjectDeletedEventHandler ObjectDeleted;

        private const float ZoomStep = 1.25f;
        private readonly PlanView plan = new PlanView();
        private readonly ContextMenuStrip backgroundMenu = new ContextMenuStrip();
        private SitemapSettings settings = new SitemapSettings();
        private PointF menuPoint;

        public GoGraphControl()
        {
            Global.Instance().GoGraphControl = this;
            Global.Instance().Plan = plan;
            Global.Instance().PresentationMode = Mode.Design;

            plan.Dock = DockStyle.Fill;
            Controls.Add(plan);

            plan.ObjectGotSelection += plan_ObjectGotSelection;
            plan.ObjectLostSelection += plan_ObjectLostSelection;
            plan.ObjectDoubleClicked += plan_ObjectDoubleClicked;
            plan.ObjectContextClicked += plan_ObjectContextClicked;
            plan.BackgroundContextClicked += plan_BackgroundContextClicked;
            plan.SelectionMoved += plan_SelectionMoved;
            plan.ComponentDeleted += delegate(object sender, PipelineComponentEventArgs e) { OnObjectDeleted(e.Component); };
            plan.PipelineDeleted += delegate(object sender, PipelineEventArgs e) { OnObjectDeleted(e.PipelineDescriptor); };

            backgroundMenu.Items.Add("Add comment", null, delegate { ((IPlanChange)plan).CreateComment(menuPoint); });
        }

        public IGuidanceSitemapSettings GuidanceSettings
        {
            get { return plan.GuidanceSettings; }
            set { plan.GuidanceSettings = value; }
        }

        /// <summary>Setting the sitemap draws its pipelines and components.</summary>
        public ISitemap Sitemap
        {
            get { return plan.Sitemap; }
            set
            {
                plan.Sitemap = value;
                if (value != null)
                    plan.CreateFromSitemap();
            }
        }

        public Mode PresentationMode
        {
            get { return Global.Instance().PresentationMode; }
            set { Global.Instance().PresentationMode = value; }
        }

        /// <summary>The view settings: zoom, background and the comments on the plan.</summary>
        public SitemapSettings Settings
        {
            get
            {
                settings.Zoom = plan.DocScale;
                settings.DisableBackground = plan.DisableBackground;
                settings.Comments = plan.GetComments();
                return settings;
            }
            set
            {
                settings = value ?? new SitemapSettings();
                plan.DocScale = settings.Zoom;
                plan.DisableBackground = settings.DisableBackground;
                plan.SetComments(settings.Comments);
            }
        }

        /// <summary>The descriptor of the selected component or pipeline; setting it selects its shape.</summary>
        public IDescriptor SelectedShape
        {
            get { return new ObjectEventArgs(plan.Selection.Primary).Descriptor; }
            set
            {
                GoObject shape = FindShape(value);
                if (shape != null)
                    plan.Selection.Select(shape);
                else
                    plan.Selection.Clear();
            }
        }

        internal PlanView Plan
        {
            get { return plan; }
        }

        private GoObject FindShape(IDescriptor descriptor)
        {
            if (descriptor is IPipelineComponentDescriptor)
                return plan.GetComponentNode((IPipelineComponentDescriptor)descriptor);
            if (descriptor is IPipelineDescriptor)
                return plan.GetPipelineBox((IPipelineDescriptor)descriptor);
            return null;
        }

        /// <summary>Draws the sitemap again, so changes such as sealed pipelines show.</summary>
        public override void Refresh()
        {
            if (plan.Sitemap != null)
            {
                string comments = plan.GetComments();
                plan.CreateFromSitemap();
                plan.SetComments(comments);
            }
            base.Refresh();
        }

        /// <summary>Deletes the component or pipeline of the descriptor, asking first.</summary>
        public void RemoveShape(IDescriptor descriptor)
        {
            GoObject shape = FindShape(descriptor);
            if (shape is ComponentNode)
                ((IPlanChange)plan).DeleteComponent((ComponentNode)shape);
            else if (shape is PipelineBox)
                ((IPlanChange)plan).DeletePipeline((PipelineBox)shape);
        }

        public void ShowStatus(IDescriptor descriptor, StateInfo stateInfo)
        {
            plan.ShowStatus(descriptor, stateInfo);
        }

        public void ShowPrintPreview()
        {
            plan.ShowPrintPreview();
        }

        public void Zoom(ZoomRange range)
        {
            switch (range)
            {
                case ZoomRange.In:
                    plan.DocScale *= ZoomStep;
                    break;
                case ZoomRange.Out:
                    plan.DocScale /= ZoomStep;
                    break;
                case ZoomRange.Original:
                    plan.DocScale = 1;
                    break;
                case ZoomRange.FitSitemap:
                    RectangleF extent = plan.DocExtent;
                    if (extent.Width > 0 && extent.Height > 0)
                        plan.DocScale = Math.Min(plan.Width / extent.Right, plan.Height / extent.Bottom);
                    break;
            }
        }

        /// <summary>
        /// A component dropped after a drag moves to the component zone under the drop point, a
        /// pipeline to the pipeline zone; elsewhere the plan snaps back.
        /// </summary>
        private void plan_SelectionMoved(object sender, GoObjectEventArgs e)
        {
            IPlanChange change = plan;
            if (e.GoObject is ComponentNode)
                change.MoveComponent((ComponentNode)e.GoObject, e.DocPoint);
            else if (e.GoObject is PipelineBox)
                change.MovePipeline((PipelineBox)e.GoObject, e.DocPoint);
        }

        private void plan_ObjectGotSelection(object sender, GoObjectEventArgs e)
        {
            if (e.GoObject is ComponentNode && PipelineComponentSelected != null)
                PipelineComponentSelected(this, new PipelineComponentEventArgs(e.GoObject));
            else if (e.GoObject is PipelineBox && PipelineSelected != null)
                PipelineSelected(this, new PipelineEventArgs(e.GoObject));
        }

        private void plan_ObjectLostSelection(object sender, GoObjectEventArgs e)
        {
            if (ObjectUnSelected != null)
                ObjectUnSelected(this, new ObjectEventArgs(e.GoObject));
        }

        private void plan_ObjectDoubleClicked(object sender, GoObjectEventArgs e)
        {
            if (e.GoObject is ComponentNode && PipelineComponentDoubleClick != null)
                PipelineComponentDoubleClick(this, new PipelineComponentEventArgs(e.GoObject));
            else if (e.GoObject is UIComment)
                e.GoObject.DoBeginEdit(plan);
        }

        private void plan_ObjectContextClicked(object sender, GoObjectEventArgs e)
        {
            ContextMenu menu = new ContextMenu();
            GoObject shape = e.GoObject;
            IPlanChange change = plan;
            if (shape is ComponentNode)
            {
                menu.MenuItems.Add("Delete", delegate { change.DeleteComponent((ComponentNode)shape); });
                if (PipelineComponentContextMenu != null)
                    PipelineComponentContextMenu(this, new PipelineComponentMenuEventArgs(menu, shape));
            }
            else if (shape is PipelineBox)
            {
                menu.MenuItems.Add("Delete", delegate { change.DeletePipeline((PipelineBox)shape); });
                if (PipelineContextMenu != null)
                    PipelineContextMenu(this, new PipelineMenuEventArgs(menu, shape));
            }
            else if (shape is UIComment)
            {
                menu.MenuItems.Add("Delete", delegate { change.DeleteComment((UIComment)shape); });
            }
            if (menu.MenuItems.Count > 0)
                menu.Show(plan, plan.ConvertDocToView(e.DocPoint));
        }

        private void plan_BackgroundContextClicked(object sender, GoInputEventArgs e)
        {
            menuPoint = e.DocPoint;
            if (BackgroundContextMenu != null)
                BackgroundContextMenu(this, new BackgroundMenuEventArgs(backgroundMenu));
            backgroundMenu.Show(plan, e.ViewPoint);
        }

        private void OnObjectDeleted(IDescriptor descriptor)
        {
            if (ObjectDeleted != null)
                ObjectDeleted(this, new ObjectEventArgs(descriptor));
        }
    }
}
