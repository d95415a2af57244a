/*
 * Wraps an IDataContext model as a view model and offers save and save-as as commands. A command
 * is available only while this view model is ready and the model's own CanSave or CanSaveAs flag
 * allows it. Each command calls the matching method, which checks availability again, hands the
 * work to the model and then re-raises CanExecuteChanged on both commands so bound controls query
 * them again. The data provider and the application are reached through Parent.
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
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Lorvidex.Data.Properties;


namespace Lorvidex.Data
{
    public class BusinessDataContext : ViewModel
    {
        /// <summary>
        /// The save command (Common save command for all contexts)
        /// </summary>
        public DelegateCommand<object> SaveCommand { get; private set; }
        /// <summary>
        /// Save as command (Common save as command for all contexts)
        /// </summary>
        public DelegateCommand<object> SaveAsCommand { get; private set; }


        /// <summary>
        /// Backing value for Modified; it starts out true.
        /// </summary>
        private bool modified = true;

        #region constructor
        public BusinessDataContext(IUnityContainer services, BusinessDataProvider dataProvider, IDataContext model)
                : base(services, dataProvider)
        {
            // Model is set before the commands are built because their can-execute delegates read
            // Model.CanSave and Model.CanSaveAs.
            Model = model;

            SaveCommand = new DelegateCommand<object>(d => { Save(); }, d => CanSave());
            SaveAsCommand = new DelegateCommand<object>(d => { SaveAs(); }, d => CanSaveAs());


            // The state is set to ready last, after the commands exist; CanSave and CanSaveAs also
            // check IsReady.
            State = ViewModelState.Ready;
        }
        #endregion

        #region Save command
        /// <summary>
        /// Can the underlaying data be saved? 
        /// </summary>
        public bool CanSave()
        {
            return IsReady && Model.CanSave;
        }

        /// <summary>
        /// Save underlaying data
        /// </summary>
        public bool Save()
        {
            // The check is repeated here so that a direct call which bypasses the command still
            // returns false, without saving, when saving is not allowed.
            if (!CanSave())
            {
                return false;
            }

            // The previous override cursor is kept so it can be put back after the save, rather
            // than forcing the default cursor.
            var cursor = Mouse.OverrideCursor;
            Mouse.OverrideCursor = Cursors.Wait;

            bool result = Model.Save();
            // Command states and the stored regid change only after a successful save; a failed
            // save leaves both as they were.
            if (result == true)
            {
                // refresh command states
                RefreshCommands();
                // reset last submitted document regid
                SapConnectorValidation.regid = string.Empty;
            }
            Mouse.OverrideCursor = cursor;
            return result;
        }
        #endregion

        #region SaveAs command
        /// <summary>
        /// Can the underlaying data be saved as new file?
        /// </summary>
        public bool CanSaveAs()
        {
            return IsReady && Model.CanSaveAs;
        }

        /// <summary>
        /// Save underlaying data as new file
        /// </summary>
        public void SaveAs()
        {
            if (!CanSaveAs())
            {
                return;
            }

            // The model returns no result here, unlike in Save, so command states are refreshed
            // after every call that passes the guard.
            Model.SaveAs();
            // refresh command states
            RefreshCommands();
        }
        #endregion

        public bool Modified
        {
            get { return modified; }
            // Raises the Modified notification on every assignment, even when the value is
            // unchanged.
            set
            {
                modified = value;
                SendPropertyChanged("Modified");
            }
        }

        public BusinessApplication Application
        {
            get { return DataProvider.Application; }
        }

        public BusinessDataProvider DataProvider
        {
            // Resolves to null when Parent is not a BusinessDataProvider; Application reads
            // through this property.
            get { return Parent as BusinessDataProvider; }
        }

        public IDataContext Model
        {
            get;
        }
        protected void RefreshCommands()
        {
            // Both commands are refreshed together so that buttons bound to either one read their
            // availability again after a save of either kind.
            SaveCommand.RaiseCanExecuteChanged();
            SaveAsCommand.RaiseCanExecuteChanged();
        }
    }
}
