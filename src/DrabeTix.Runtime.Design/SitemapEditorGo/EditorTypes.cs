using System;
using System.Drawing;
using DrabeTix.Runtime.Sitemap;
using Northwoods.Go;

namespace DrabeTix.Runtime.Design.SitemapEditorGo
{
    /// <summary>The edits of the plan view, which change the sitemap and the shapes together.</summary>
    internal interface IPlanChange
    {
        void MovePipeline(PipelineBox pipeToMove, PointF point);
        void DeletePipeline(PipelineBox pipe);
        void CreatePipeline(ITransferComponent transferComponent);
        void MoveComponent(ComponentNode node, PointF point);
        void DeleteComponent(ComponentNode node);
        void DeleteComment(UIComment UIComment);
        void CreateComponent(ITransferComponent transferComponent, PointF point);
        void CreateComment(PointF point);
    }

    /// <summary>A module dragged from the toolbox onto the plan view.</summary>
    public interface ITransferComponent
    {
        string Name { get; }
        string Role { get; }
        string Manufacturer { get; }
        string Type { get; }
        string Description { get; }
        string Assembly { get; }
    }

    /// <summary>What the editor shows: the design (edit) view, the run view with states, or the monitor.</summary>
    public enum Mode
    {
        Design,
        Runtime,
        MonitorTree
    }

    internal enum Side
    {
        West,
        East,
        North,
        South
    }

    /// <summary>A component's neighbour in its pipeline: Right is the one after it.</summary>
    internal enum Neighbor
    {
        Left,
        Right
    }

    public enum ZoomRange
    {
        In,
        Out,
        FitSitemap,
        Original
    }

    /// <summary>
    /// The run state of a component shown in the editor.
    /// </summary>
    public class StateInfo
    {
        public enum State
        {
            Ready,
            Working,
            Success,
            Error,
            Canceled
        }

        public StateInfo(State status)
            : this(status, string.Empty, null)
        {
        }

        public StateInfo(State status, string time)
            : this(status, time, null)
        {
        }

        public StateInfo(State status, string time, string message)
        {
            Status = status;
            Time = time;
            Message = message;
        }

        public State Status { get; set; }
        public string Time { get; set; }
        public string Message { get; set; }
    }

    /// <summary>The view settings of a sitemap in the editor, kept in "&lt;name&gt;.sitemapSettings".</summary>
    public class SitemapSettings
    {
        public SitemapSettings()
        {
            Zoom = 1;
        }

        public float Zoom { get; set; }
        public bool DisableBackground { get; set; }
        /// <summary>The comments on the plan, serialized.</summary>
        public string Comments { get; set; }
    }

    /// <summary>A note placed on the plan view; its text is edited in place.</summary>
    internal class UIComment : GoText
    {
        public UIComment()
        {
            Editable = true;
            TransparentBackground = false;
            BackgroundColor = Color.LightYellow;
            Wrapping = true;
            WrappingWidth = 150;
        }
    }

    /// <summary>Keeps a pipeline from shrinking above its start position: a point at the pipeline's top left.</summary>
    internal class LimitingSubGraphMarker : GoObject
    {
        public LimitingSubGraphMarker()
        {
            Selectable = false;
            Size = new SizeF(1, 1);
        }
    }

    /// <summary>The selection frame of pipelines and components, with rounded corners.</summary>
    internal class RoundedHandle : GoHandle
    {
        public override void Paint(Graphics g, GoView view)
        {
            using (System.Drawing.Drawing2D.GraphicsPath path = GoRoundedRectangle.RoundedPath(Bounds, new SizeF(10, 10)))
                g.DrawPath(Pen, path);
        }
    }
}
