/*
 * A busy indicator for headered content. While IsContentProcessing is true and the control is
 * visible, a DispatcherTimer ticks every 120 ms and walks the shapes inside the template part
 * PART_Panel, starting the AnimationObject timeline on each shape's SolidColorBrush fill in turn
 * and wrapping back to the first. OnApplyTemplate keeps copies of AnimationObject and
 * AnimationBrush and gives each unfilled shape its own clone of the brush. Loaded,
 * IsVisibleChanged and changes of IsContentProcessing all go through Refresh, which either
 * restarts the cycle or stops it, and Unloaded stops it. Stopping removes the color animation from
 * every shape fill and halts the timer.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Shapes;
using System.Windows.Threading;

namespace Lorvidex.Controls
{
    public class WorkingContentControl : HeaderedContentControl
    {
        #region DependencyProperties

        public static readonly DependencyProperty ItemRadiusProperty =
            DependencyProperty.Register("ItemRadius", typeof(double), typeof(WorkingContentControl),
                                        new UIPropertyMetadata(12.0));

        public static readonly DependencyProperty ItemWidthProperty =
            DependencyProperty.Register("ItemWidth", typeof(double), typeof(WorkingContentControl),
                                        new UIPropertyMetadata(8.0));

        public double ItemRadius
        {
            get { return (double)GetValue(ItemRadiusProperty); }
            set { SetValue(ItemRadiusProperty, value); }
        }

        public double ItemWidth
        {
            get { return (double) GetValue(ItemWidthProperty); }
            set { SetValue(ItemWidthProperty, value); }
        }

        /// <summary>
        /// Its change callback refreshes the control, so setting this to true while the control is
        /// visible starts the cycle, and setting it to false stops it.
        /// </summary>
        public static readonly DependencyProperty IsContentProcessingProperty =
            DependencyProperty.Register("IsContentProcessing", typeof(bool), typeof(WorkingContentControl),
                                        new UIPropertyMetadata(false, OnWorkingChanged));

        public bool IsContentProcessing
        {
            get { return (bool)GetValue(IsContentProcessingProperty); }
            set { SetValue(IsContentProcessingProperty, value); }
        }

        /// <summary>
        /// Static callback shared by all instances. It casts the owner back to the control and
        /// re-evaluates through Refresh.
        /// </summary>
        private static void OnWorkingChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            WorkingContentControl wcc = d as WorkingContentControl;

            if (wcc != null)
                wcc.Refresh();
        }
        /// <summary>
        /// The timeline is applied to SolidColorBrush.ColorProperty, so it has to produce Color
        /// values. While it is null, Animate returns without starting the timer.
        /// </summary>
        public static readonly DependencyProperty AnimationObjectProperty =
            DependencyProperty.Register("AnimationObject", typeof(AnimationTimeline), typeof(WorkingContentControl),
                                        new UIPropertyMetadata(null));
        /// <summary>
        /// The timer is created lazily by the Timer property. The animation and brush fields are
        /// the values read in OnApplyTemplate, and the ticks use these fields rather than the
        /// properties.
        /// </summary>
        private DispatcherTimer timer;
        private AnimationTimeline animation;
        private Brush brush;

        public AnimationTimeline AnimationObject
        {
            get { return (AnimationTimeline)GetValue(AnimationObjectProperty); }
            set { SetValue(AnimationObjectProperty, value); }
        }

        /// <summary>
        /// Each unfilled Shape gets a clone of this brush. With a separate, unfrozen copy per
        /// shape, animating one shape's color leaves the others unchanged.
        /// </summary>
        public static readonly DependencyProperty AnimationBrushProperty =
            DependencyProperty.Register("AnimationBrush", typeof(Brush), typeof(WorkingContentControl),
                                        new UIPropertyMetadata(null));

        public Brush AnimationBrush
        {
            get { return (Brush)GetValue(AnimationBrushProperty); }
            set { SetValue(AnimationBrushProperty, value); }
        }
        #endregion

        #region DependencyProperties > OnInitialized
        /// <summary>
        /// The handlers are attached once per instance, so the visibility and load changes that
        /// follow all route into Refresh or StopAnimating.
        /// </summary>
        protected override void OnInitialized(EventArgs e)
        {
            base.OnInitialized(e);

            this.IsVisibleChanged += new DependencyPropertyChangedEventHandler(OnIsVisibleChanged);
            this.Loaded += new RoutedEventHandler(OnLoaded);
            this.Unloaded += new RoutedEventHandler(OnUnloaded);
        }
        #endregion

        #region DependencyProperties > Methods

        /// <summary>
        /// Called after load, on visibility changes and when IsContentProcessing changes. Whether
        /// the animation runs or stops is decided by IsVisible and IsContentProcessing.
        /// </summary>
        private void Refresh()
        {
            if (IsVisible && IsContentProcessing)
                Animate();
            else
                StopAnimating();
        }

        #endregion 

        #region DependencyProperties > EventHandler

        /// <summary>
        /// Unloading stops both the timer and the color animations, so no ticks run for a control
        /// that has left the tree.
        /// </summary>
        private void OnUnloaded(object sender, RoutedEventArgs e)
        {
            StopAnimating();
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            Refresh();
        }
        
        private void OnIsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            Refresh();
        }
        
        #endregion

        #region Overrides

        /// <summary>
        /// AnimationObject and AnimationBrush are read only at this point. Later changes to them
        /// reach neither the ticks nor the shape fills until the template is applied again. Shapes
        /// that already have a Fill keep it. Without PART_Panel, panel stays null, ticks return
        /// early, and stopping only halts the timer.
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            animation = AnimationObject;
            brush = AnimationBrush;

            panel = GetTemplateChild("PART_Panel") as Panel;
            
                
            if (panel != null && brush!=null)
            {
                foreach (Shape shape in panel.Children.OfType<Shape>())
                {
                    if (shape.Fill == null)
                        shape.Fill = (Brush)brush.Clone();
                }
            }
        }

        #endregion 


        #region Member
        /// <summary>
        /// This is the index of the shape animated last. A value of -1 means none has been animated
        /// yet, so the next tick starts at 0.
        /// </summary>
        int currentAnimatingCircle = -1;

        /// <summary>
        /// The timer is built on first access. With a 120 ms interval and, for example, 8 shapes,
        /// one full round takes 960 ms.
        /// </summary>
        DispatcherTimer Timer
        {
            get
            {
                if (timer == null)
                {
                    timer = new DispatcherTimer();
                    timer.Interval = TimeSpan.FromMilliseconds(120);
                    timer.Tick += new EventHandler(Timer_Tick);
                }
                return timer;
            }
        }
        #endregion

        #region DependencyProperties > Animation

        private Panel panel;

        /// <summary>
        /// Overriding the default style key makes the control take its template, including
        /// PART_Panel, from the style registered for this type.
        /// </summary>
        static WorkingContentControl()
        {
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(WorkingContentControl),
                                                            new FrameworkPropertyMetadata(typeof(WorkingContentControl)));
        }

        /// <summary>
        /// The index is reset to -1 and a running timer is stopped before it is started again, so
        /// every restart begins at the first shape.
        /// </summary>
        private void Animate()
        {
            if (AnimationObject == null) return;

            currentAnimatingCircle = -1;
            if (this.Timer.IsEnabled)
                timer.Stop();
            this.Timer.Start();
        }

        /// <summary>
        /// Calling BeginAnimation with a null timeline removes the animation from each fill's
        /// Color, which returns the shape to its base color. This applies to every fill, not only
        /// the one animated last.
        /// </summary>
        private void StopAnimating()
        {
            if (panel != null)
            {
                foreach (object item in panel.Children)
                {
                    Shape lShape = item as Shape;
                    if (lShape != null && lShape.Fill != null)
                        lShape.Fill.BeginAnimation(SolidColorBrush.ColorProperty, null);
                }
            }

            // Reading the Timer property here creates the timer if it does not exist yet.
            Timer.Stop();
        }

        /// <summary>
        /// Each tick moves on to the next child and wraps around. For example, with 3 children and
        /// an index of 2, lNext becomes 3, which is not below 3, so it resets to 0.
        /// </summary>
        private void Timer_Tick(object sender, EventArgs e)
        {
            if (panel == null)
                return;

            int lNext = currentAnimatingCircle + 1;
            if (lNext >= panel.Children.Count)
                lNext = 0;

            currentAnimatingCircle = lNext;

            // Children that are not shapes, or whose fill is not a SolidColorBrush, still use up a
            // tick but are not animated.
            Shape lShape = panel.Children[lNext] as Shape;
            SolidColorBrush lBrush = lShape != null ? lShape.Fill as SolidColorBrush : null;
            // Each tick starts the timeline on one brush while earlier brushes keep running
            // theirs. If the timeline lasts longer than 120 ms, animations on neighbouring shapes
            // overlap in time.
            if (lBrush != null)
                lBrush.BeginAnimation(SolidColorBrush.ColorProperty, animation);
        }

        #endregion 
        
    }
}
