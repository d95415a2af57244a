/*
 * Wraps a Windows Forms BELRAVEL viewer that the template places in a WindowsFormsHost, and keeps
 * it in step with WPF bindings. PreviewImage and SelectedImage go to a
 * BELRAVELControlImageSelector, and Configuration is set on the inner controller. FitStyle and
 * ZoomFactor are copied into private fields that OnApplyTemplate applies once the inner control is
 * found. Zoom and fit commands come from an ImageControlService resolved from the Unity container
 * of a ViewModel DataContext. Navigation item changes and field property changes reach the viewer
 * through a BELRAVELControlConnector. Values set before the template is applied are replayed at
 * the end of OnApplyTemplate.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms.Integration;

using Lorvidex.Data;
using Lorvidex.Infrastructure;
using Lorvidex.Services;
using Lorvidex.UI;

using Microsoft.Practices.Composite.UnityExtensions;
using Microsoft.Practices.Unity;

using BELRAVEL;
using BELRAVEL.Data.Xml.Configuration;

namespace Lorvidex.Controls
{
    /// <summary>
    /// Hosts a Windows Forms BELRAVEL.BELRAVELControl in the template's WindowsFormsHost and keeps it in step
    /// with the bound images, configuration, fit style, zoom and field navigation.
    /// </summary>
    [TemplatePart(Name = "PART_WindowsFormsHost", Type = typeof(WindowsFormsHost))]
    public class BELRAVELControl : Control
    {
        /// <summary>
        /// Image changes reach the image selector only after OnApplyTemplate has created it; values
        /// bound earlier are replayed from there.
        /// </summary>
        public static readonly DependencyProperty PreviewImageProperty;
        public static readonly DependencyProperty SelectedImageProperty;

        /// <summary>
        /// A new configuration is set on the inner control's controller, and a non-null one also
        /// moves the controller to its first field.
        /// </summary>
        public static readonly DependencyProperty ConfigurationProperty;

        /// <summary>
        /// The change callbacks for FitStyle and ZoomFactor only copy the new value into fitStyle
        /// and zoomFactor; OnApplyTemplate pushes those fields into the inner control.
        /// </summary>
        public static readonly DependencyProperty FitStyleProperty;
        public static readonly DependencyProperty ZoomFactorProperty;

        /// <summary>
        /// Step added or taken away on each zoom command, so a zoom of 1.0 becomes 1.05 after zoom
        /// in.
        /// </summary>
        private const float Delta = 0.05f;
        /// <summary>
        /// The limits are checked against the current zoom before a step, so one step can cross
        /// them: at 0.12 zoom out is allowed and gives 0.07, and only then is it refused.
        /// </summary>
        private const float MinimumZoom = 0.1f;
        private const float MaximumZoom = 4f;

        private WindowsFormsHost windowsFormsHost;
        /// <summary>
        /// Created in OnApplyTemplate; while null, the image change callbacks do nothing.
        /// </summary>
        private BELRAVELControlImageSelector imageSelector;
        /// <summary>
        /// Built only when the inner control exists at template time; field refreshes and
        /// navigation item updates go through it.
        /// </summary>
        private BELRAVELControlConnector connector;

        #region Constructors

        /// <summary>
        /// Registers the dependency properties with defaults of null images and configuration,
        /// FitInWindow and a zoom of 0, whose change callbacks forward values to the inner viewer
        /// or to cached fields.
        /// </summary>
        static BELRAVELControl()
        {
            PreviewImageProperty = DependencyProperty.Register("PreviewImage", typeof(BusinessImage), typeof(BELRAVELControl), new UIPropertyMetadata(null, OnPreviewImageChanged));
            SelectedImageProperty = DependencyProperty.Register("SelectedImage", typeof(BusinessImage), typeof(BELRAVELControl), new UIPropertyMetadata(null, OnSelectedImageChanged));

            ConfigurationProperty = DependencyProperty.Register("Configuration", typeof(Configuration), typeof(BELRAVELControl), new UIPropertyMetadata(null, OnConfigurationChanged));

            FitStyleProperty = DependencyProperty.Register("FitStyle", typeof(FitStyle), typeof(BELRAVELControl), new UIPropertyMetadata(FitStyle.FitInWindow, OnFitStyleChanged));

            // The property default is 0 but the field starts at -1; the callback runs only on a
            // real change, so until ZoomFactor is set the field stays -1 and no explicit zoom is
            // applied.
            ZoomFactorProperty = DependencyProperty.Register("ZoomFactor", typeof(float), typeof(BELRAVELControl), new UIPropertyMetadata(0.0f, OnZoomFactorChanged));

            // Makes the theme style keyed to this type supply the template that holds
            // PART_WindowsFormsHost.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(BELRAVELControl), new FrameworkPropertyMetadata(typeof(BELRAVELControl)));
        }

        /// <summary>
        /// Taken from a ViewModel DataContext in OnApplyTemplate; it keeps its earlier value if the
        /// DataContext is not a ViewModel.
        /// </summary>
        private IUnityContainer services;

        #region OnApplyTemplate Methods

        /// <summary>
        /// Order matters: the host part is looked up before InnerControl is read, and the image
        /// selector is created before the images bound earlier are replayed into it.
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            // InnerControl stays null until this part holds an BELRAVEL.BELRAVELControl; the zoom and fit
            // handlers return early until then.
            windowsFormsHost = GetTemplateChild("PART_WindowsFormsHost") as WindowsFormsHost;

            ViewModel model = DataContext as ViewModel;
            if (model != null)
            {
                services = model.Services;
            }

            ImageControlService zoomService = null;

            if (services != null)
            {
                // If no ImageControlService can be resolved, the zoom and fit commands are never
                // hooked to this control.
                zoomService = services.TryResolve<ImageControlService>();

                if (zoomService != null)
                {
                    zoomService.ZoomIn.CommandRaised += OnZoomIn;
                    zoomService.ZoomIn.CanCommandRaise += OnCanZoomIn;

                    zoomService.ZoomOut.CommandRaised += OnZoomOut;
                    zoomService.ZoomOut.CanCommandRaise += OnCanZoomOut;

                    zoomService.FitToHeight.CommandRaised += OnFitToHeight;
                    zoomService.FitToWidth.CommandRaised += OnFitToWidth;
                    zoomService.FitToWindow.CommandRaised += OnFitToWindow;
                }
            }

            // A field property change from the selector makes the connector refresh the current
            // field.
            imageSelector = new BELRAVELControlImageSelector(this);
            imageSelector.FieldPropertyChanged += ImageSelector_FieldPropertyChanged;

            if (InnerControl != null)
            {
                // The inner control is registered before the connector is built around it and the
                // business application from the DataContext.
                RegisterBELRAVEL.RegisterControl(InnerControl);
                connector = new BELRAVELControlConnector(InnerControl, Application);

                InnerControl.CenterImage = false;
                InnerControl.Margin = 0;
                // edge pixel fix            
                InnerControl.BackColor = Color.FromArgb(255, 224, 238, 255);
                // fitStyle holds the latest FitStyle value, FitInWindow until set.
                InnerControl.FitStyle = fitStyle;
                // A zero or negative factor means no explicit zoom, such as the -1 the fit
                // handlers store, so the fit style is left in charge.
                if (zoomFactor > 0)
                {
                    InnerControl.SetZoom(zoomFactor);
                }
                // A configuration set before the inner control existed is applied here.
                if (Configuration != null)
                {
                    InnerControl.Controller.Configuration = Configuration;
                    // Mirrors OnConfigurationChanged, which also moves to the first field after
                    // setting a configuration.
                    InnerControl.Controller.FirstField();
                }
            }

            // Without a navigation manager attached to this element, the connector gets no item
            // updates.
            NavigationManagerBehavior manager = NavigationItemBehavior.GetManager(this);

            if (manager != null)
            {
                manager.ItemsChanged += manager_ItemsChanged;
            }

            // Replays images that were bound before the template was applied, when the change
            // callbacks had no selector to call.
            if (PreviewImage != null)
            {
                imageSelector.OnPreviewImageChanged(PreviewImage);
            }

            if (SelectedImage != null)
            {
                imageSelector.OnSelectedImageChanged(SelectedImage);
            }
        }

        private void ImageSelector_FieldPropertyChanged(object sender, EventArgs e)
        {
            connector.RefreshField();
        }

        #endregion OnApplyTemplate Methods

        #region Event Handlers

        /// <summary>
        /// Each fit handler sets the style on the viewer, mirrors it in FitStyle for bindings, and
        /// sets ZoomFactor to -1 so the cached zoom no longer overrides the fit.
        /// </summary>
        private void OnFitToWidth(object sender, EventArgs e)
        {
            if (InnerControl == null) return;

            InnerControl.FitStyle = FitStyle.FitToWidth;
            FitStyle = FitStyle.FitToWidth;
            ZoomFactor = -1;
        }

        private void OnFitToHeight(object sender, EventArgs e)
        { 
            if (InnerControl == null) return;

            InnerControl.FitStyle = FitStyle.FitToHeight;
            FitStyle = FitStyle.FitToHeight;
            ZoomFactor = -1;
        }

        private void OnFitToWindow(object sender, EventArgs e)
        {           
            if (InnerControl == null) return;

            InnerControl.FitStyle = FitStyle.FitInWindow;
            FitStyle = FitStyle.FitInWindow;
            ZoomFactor = -1;
        }

        /// <summary>
        /// ZoomFactor takes the zoom the inner control reports after the step, not the computed
        /// value.
        /// </summary>
        private void OnZoomOut(object sender, EventArgs e)
        {
            if (InnerControl == null) return;

            InnerControl.SetZoom(InnerControl.GetZoom() - Delta);
            ZoomFactor = InnerControl.GetZoom();
        }

        /// <summary>
        /// Setting Cancel refuses the command, both when there is no viewer and when the zoom is
        /// already below MinimumZoom.
        /// </summary>
        private void OnCanZoomOut(object sender, CancelEventArgs e)
        {
            if (InnerControl == null)
            {
                e.Cancel = true;
                return;
            }

            if (InnerControl.GetZoom() < MinimumZoom)
            {
                e.Cancel = true;
            }
        }

        /// <summary>
        /// At a zoom of exactly 4.0 the can-check still allows this, giving 4.05, after which zoom
        /// in is refused.
        /// </summary>
        private void OnZoomIn(object sender, EventArgs e)
        {
            if (InnerControl == null) return;

            InnerControl.SetZoom(InnerControl.GetZoom() + Delta);
            ZoomFactor = InnerControl.GetZoom();
        }

        private void OnCanZoomIn(object sender, CancelEventArgs e)
        {
            if (InnerControl == null)
            {
                e.Cancel = true;
                return;
            }

            if (InnerControl.GetZoom() > MaximumZoom)
            {
                e.Cancel = true;
            }
        }

        #endregion Event Handlers
        #endregion Constructors

        #region Properties

        /// <summary>
        /// Resolves the business application from either kind of DataContext, and is null for any
        /// other DataContext; OnApplyTemplate passes it to the connector.
        /// </summary>
        public BusinessApplication Application
        {
            get
            {
                if (this.DataContext is BusinessApplication)
                {
                    return (BusinessApplication) this.DataContext;
                }

                if (this.DataContext is FieldsWorkspace)
                {
                    return ((FieldsWorkspace) this.DataContext).Application;
                }

                return null;
            }
        }

        /// <summary>
        /// Null when the template has no host part or the host's child is not a BELRAVEL viewer.
        /// </summary>
        public BELRAVEL.BELRAVELControl InnerControl => windowsFormsHost?.Child as BELRAVEL.BELRAVELControl;

        public BusinessImage PreviewImage
        {
            get => (BusinessImage) GetValue(PreviewImageProperty);
            set => SetValue(PreviewImageProperty, value);
        }

        public BusinessImage SelectedImage
        {
            get => (BusinessImage) GetValue(SelectedImageProperty);
            set => SetValue(SelectedImageProperty, value);
        }

        public Configuration Configuration
        {
            get => (Configuration) GetValue(ConfigurationProperty);
            set => SetValue(ConfigurationProperty, value);
        }

        public FitStyle FitStyle
        {
            get => (FitStyle) GetValue(FitStyleProperty);
            set => SetValue(FitStyleProperty, value);
        }

        public float ZoomFactor
        {
            get => (float) GetValue(ZoomFactorProperty);
            set => SetValue(ZoomFactorProperty, value);
        }

        #endregion Properties

        #region Change Event Methods

        /// <summary>
        /// A null or non-image new value is passed on as null.
        /// </summary>
        private static void OnPreviewImageChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            BusinessImage businessImage = e.NewValue as BusinessImage;
            if (sender is BELRAVELControl control &&
                control.imageSelector != null)
            {
                control.imageSelector.OnPreviewImageChanged(businessImage);
            }
        }

        private static void OnSelectedImageChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            BusinessImage businessImage = e.NewValue as BusinessImage;
            if (sender is BELRAVELControl control &&
                control.imageSelector != null)
            {
                control.imageSelector.OnSelectedImageChanged(businessImage);
            }
        }


        /// <summary>
        /// A null configuration is still set on the controller, but only a non-null one moves it to
        /// the first field.
        /// </summary>
        private static void OnConfigurationChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            BELRAVELControl control = sender as BELRAVELControl;
            Configuration configuration = e.NewValue as Configuration;
            if (control.InnerControl == null) return;
            control.InnerControl.Controller.Configuration = configuration;

            if (configuration != null)
            {
                control.InnerControl.Controller.FirstField();
            }
        }

        private static void OnFitStyleChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            BELRAVELControl control = sender as BELRAVELControl;
            // The value read back equals e.NewValue; only the cached field changes, and the viewer
            // picks it up at the next OnApplyTemplate or a fit command.
            control.fitStyle = (FitStyle) (sender as BELRAVELControl).GetValue(FitStyleProperty);
        }

        private static void OnZoomFactorChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            BELRAVELControl control = sender as BELRAVELControl;
            // Only the cached field is updated; the inner control's zoom is not changed here.
            control.zoomFactor = (float) (sender as BELRAVELControl).GetValue(ZoomFactorProperty);
        }

        #endregion
        #region Instance Fields

        /// <summary>
        /// zoomFactor -1 means no explicit zoom to apply when the template is applied.
        /// </summary>
        private FitStyle fitStyle = FitStyle.FitInWindow;
        private float zoomFactor = -1.0f;

        #endregion Instance Fields

        #region Event Handlers

        private void manager_ItemsChanged(object sender, NavigationManagerBehaviorItemsChangedEventArgs e)
        {
            NavigationManagerBehavior managerBehavior = (NavigationManagerBehavior) sender;
                if (connector != null)
                {
                    // Passes the manager's full item list and whether the change was an addition.
                    connector.UpdateItems(managerBehavior.Items,
                        e.Type == NavigationManagerBehaviorItemsChangedEventArgs.ChangeType.Add);
                }
        }
        #endregion Event Handlers
    }
}
