/*
 * Shows the documents part of data entry as a workspace. Run creates a DocumentsView bound to this
 * object, Show adds it to the content region and activates it, and Hide removes it again. The
 * application comes from the validation aspect; the constructor subscribes to its DataChanged
 * event. The SkipDocumentsPart flag is stored in the application configuration.
 */
using Lorvidex.Controls;
using Lorvidex.Services;
using DrabeTix.Data.Xml;
using DrabeTix.Localization;
using Microsoft.Practices.Composite;
using Microsoft.Practices.Composite.Modularity;
using Microsoft.Practices.Composite.Presentation;
using Microsoft.Practices.Composite.Presentation.Commands;
using Microsoft.Practices.Composite.Presentation.Regions;
using Microsoft.Practices.Unity;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using Lorvidex.Data.Properties;


namespace Lorvidex.Data
{
    public class DocumentsWorkspace : Workspace
    {
        /// <summary>
        /// Configuration key under which SkipDocumentsPart is stored.
        /// </summary>
        public static readonly string ConfigurationSkipDocumentsPart = "DataEntry.SkipDocumentsPart";

        FrameworkElement control = null;

        /// <summary>
        /// Validation aspect
        /// </summary>
        private readonly ValidationAspect aspect;

        public DelegateCommand<object> GotoFieldsCommand
        {
            get;
            internal set;
        }

        public DocumentsWorkspace(IUnityContainer services, ValidationAspect aspect)
            : base(services, aspect)
        {
            // Both ribbon tabs are registered as visible when the workspace is built, whether or
            // not it is ever shown.
            UIManager.Register("RibbonTab.DataEntry", Visibility.Visible);
            UIManager.Register("RibbonTab.DataEntry.Documents", Visibility.Visible);

            // The aspect must be stored before the DataChanged subscription below, because
            // Application reads it.
            this.aspect = aspect;

            GotoFieldsCommand = new DelegateCommand<object>(GotoFields, CanGotoFields);

            Application.DataChanged += OnDataChanged;
        }

        public BusinessApplication Application
        {
            get
            {
                return aspect.BusinessApplication;
            }
        }

        public override string Caption
        {
            get
            {
                return Lorvidex.Data.Properties.Resources.DocumentsWorkspaceHeader;
            }
        }

        public override string Id
        {
            get
            {
                return "DocumentsWorkspace";
            }
        }

        public override void Run()
        {
            base.Run();

            // Run creates the view that Show and Hide add to and remove from the region; before
            // Run, they leave the region unchanged.
            control = new DocumentsView()
            {
                DataContext = this
            };
        }

        public override void Show()
        {
            base.Show();

            if ((ContentRegion != null) && (control != null))
            {
                ContentRegion.Add(control);
                ContentRegion.Activate(control);
            }

            // After showing, the command's can-execute state and the property itself are announced
            // again so that bindings in the newly added view pick them up.
            GotoFieldsCommand.RaiseCanExecuteChanged();
            SendPropertyChanged("GotoFieldsCommand");
        }

        public override void Hide()
        {
            base.Hide();

            if ((ContentRegion != null) && (control != null))
            {
                ContentRegion.Remove(control);
            }
        }

        public bool SkipDocumentsPart
        {
            get
            {
                // The configuration is read on each access, with false as the default when no
                // value is stored; the setter writes the value through and then notifies.
                return Services.Resolve<ApplicationConfiguration>().GetValue<bool>(ConfigurationSkipDocumentsPart, false);
            }
            set
            {
                Services.Resolve<ApplicationConfiguration>().SetValue(ConfigurationSkipDocumentsPart, value);
                this.SendPropertyChanged("SkipDocumentsPart");
            }
        }

        #region commands
        /// <summary>
        /// Can switch to field data entry 
        /// </summary>
        private bool CanGotoFields(object state)
        {
          
            return true;
        }

        /// <summary>
        /// Switch to field data entry 
        /// </summary>
        private void GotoFields(object state)
        {
        }
        #endregion

        #region events
        /// <summary>
        /// Data contents has changed
        /// </summary>
        private void OnDataChanged(object sender, EventArgs e)
        {
        }
        #endregion
    }
}
