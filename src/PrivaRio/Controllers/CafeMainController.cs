/*
 * Runs the main window of a Cafe application: it supplies the static menu and toolbar actions,
 * routes application events to their handlers, and drives saving, applying changes, help, the
 * options dialog and back/forward navigation. Events enter through ProcessAppEvent, which lets
 * AppState cancel or replace them, shows any delayed message, offers them to a hook for derived
 * classes and then dispatches on the event's runtime type name to local handlers, the view handler
 * or the parent controller. A nesting counter collects commands between GroupCommandsEvent Begin
 * and End, and the outermost End executes them as one command. Select and tab events are recorded
 * in a NavigationHistory that the Back and Forward actions replay. The nested action classes keep
 * a reference to this controller and call back into it; several check ActiveTextBoxBase so that
 * text undo inside a property view comes before the command history.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Data;
using System.Drawing;
using System.IO;
using System.Text;
using System.Windows.Forms;
using AlraVia.Cafe.Actions;
using AlraVia.Cafe.Commands;
using AlraVia.Cafe.Config;
using AlraVia.Cafe.Controls;
using AlraVia.Cafe.Exceptions;
using AlraVia.Cafe.Events;
using AlraVia.Cafe.Forms;
using AlraVia.Cafe.Options;
using AlraVia.Cafe.UndoBack;
using AlraVia.Cafe.Views;

namespace AlraVia.Cafe.Controllers
{
    /// <summary>
    /// Main-form controller whose Parent is expected to be a CafeRootController; RootController,
    /// SaveModel and PromptToSaveBeforeClosing all cast Parent to that type and use the result
    /// directly.
    /// </summary>
    public class CafeMainController : AbstractController
    {
        #region attributes

        /// <summary>
        /// Shared with the Back and Forward actions at construction, and used for applying view
        /// changes and for forwarding view-related events.
        /// </summary>
        private IViewHandler                viewHandler;
        /// <summary>
        /// Its has...Action flags decide which actions GetActions publishes, and it supplies the
        /// help file name and keyword used by ShowHelp.
        /// </summary>
        private CafeMainControllerSettings  mainControllerSettings = new CafeMainControllerSettings();
        /// <summary>
        /// Single slot for a message flagged ShowBeforeNextEvent; a newer such message replaces an
        /// older one that was not shown yet, and ProcessDelayedMessageEvent empties the slot.
        /// </summary>
        private MessageEvent                showBeforeNextEventMessageEvent;

        /// <summary>
        /// Nesting depth of open GroupCommandsEvent Begin calls; while it is above zero, commands
        /// are collected instead of executed and the Busy/Done status messages are suppressed.
        /// </summary>
        protected int                       groupCommandsEventLevel;
        /// <summary>
        /// Commands collected while grouping; it is null until the first outermost Begin and again
        /// after a Reset, and it is cleared after a successful save or a CommandHistoryBrokenEvent.
        /// </summary>
        private CommandCollection           groupedCommands;

        /// <summary>
        /// Set while a CommandEvent is being handled so that a CommandEvent arriving during that
        /// time is not executed again; HandleTabSelectEvent also checks it to keep command-driven
        /// tab changes out of the navigation history.
        /// </summary>
        protected bool                      processingCommandEvent;
        /// <summary>
        /// True while a select or select-open event is passed to the view handler;
        /// HandleTabSelectEvent ignores tab events raised during that time.
        /// </summary>
        protected bool                      selectInProgress;

        private NavigationHistory           navigationHistory = new NavigationHistory(200);

        private IAction                     saveAction;
        private IAction                     applyAction;
        private IAction                     exitAction;
        private IAction                     undoAction;
        private IAction                     redoAction;
        private IAction                     cutAction;
        private IAction                     copyAction;
        private IAction                     pasteAction;
        private IAction                     deleteAction;
        private IAction                     backAction;
        private IAction                     forwardAction;
        private IAction                     showOptionsAction;
        private IAction                     showContextHelpAction;
        private IAction                     showHelpAction;
        private IAction                     showAboutBoxAction;

        /// <summary>
        /// Options flagged RestartRequired that changed since ShowOptions last cleared this
        /// collection; their option pages are named in the restart notice.
        /// </summary>
        private OptionCollection            restartOptionsModified = new OptionCollection();

        /// <summary>
        /// Status texts for the StatusInfo panel, treated as a stack: each StatusInfo message
        /// pushes, replaces or pops the top entry according to its IndentLevelDiff.
        /// </summary>
        private IList<string>               statusInfoStack = new List<string>();

        #endregion

        #region construction and destruction

        /// <summary>
        /// The view handler is created first because the actions built below depend on it:
        /// ShowAboutBoxAction reads ApplicationName from it in its constructor, and Back/Forward
        /// keep the instance passed here, so a later assignment to ViewHandler does not reach them.
        /// </summary>
        public CafeMainController(AppState appState, CafeRootController parent)
            : base(null, null, appState, null, parent)
        {
            viewHandler = new ViewHandler(appState, parent.ApplicationName);

            saveAction                  = new SaveAction(this);
            applyAction                 = new ApplyAction(this);
            exitAction                  = new ExitAction(this);
            // Undo and Redo share the root controller's command history, the same history that
            // SaveModel and PromptToSaveBeforeClosing inspect through RootController.
            undoAction                  = new UndoAction(this, RootController.CommandHistory);
            redoAction                  = new RedoAction(this, RootController.CommandHistory);
            cutAction                   = new CutAction(this);
            copyAction                  = new CopyAction(this);
            pasteAction                 = new PasteAction(this);
            deleteAction                = new DeleteAction(this);
            backAction                  = new BackAction(this, ViewHandler, NavigationHistory);
            forwardAction               = new ForwardAction(this, ViewHandler, NavigationHistory);
            showOptionsAction           = new ShowOptionsAction(this);
            showContextHelpAction       = new ShowContextHelpAction(this);
            showHelpAction              = new ShowHelpAction(this);
            showAboutBoxAction          = new ShowAboutBoxAction(this);
        }

        #endregion

        #region properties

        public string ApplicationName
        {
            get { return viewHandler.ApplicationName; }
        }

        public CafeMainControllerSettings MainControllerSettings
        {
            get { return mainControllerSettings; }
        }

        public CafeMainForm MainForm
        {
            // Null unless the controller has exactly one view and that view is a CafeMainForm;
            // StatusInfo messages are dropped while it is null.
            get { return (Views.Count == 1) ? Views[0] as CafeMainForm : null; }
        }

        public IViewHandler ViewHandler
        {
            get { return viewHandler; }
            set { viewHandler = value; }
        }

        public CafeRootController RootController
        {
            get { return Parent as CafeRootController; }
        }

        public NavigationHistory NavigationHistory
        {
            get { return navigationHistory; }
        }

        /// <summary>
        /// Return the textbox base (textbox or rich textbox textbase) that might be in
        /// use, otherwise null.
        /// </summary>
        /// <returns></returns>
        public TextBoxBase ActiveTextBoxBase()
        {
            // Only a properties area can give a result: its active view must be a
            // BasePropertyView, and its active control must be a TextBoxBase or an
            // ITextBoxContainer that exposes one; in any other case null is returned.
            TextBoxBase activeTextBoxBase = null;

            if (AppState.FocusedArea is PropertiesAreaView)
            {
                BasePropertyView bpv = AppState.FocusedArea.ActiveView as BasePropertyView;
                if (bpv != null)
                {
                    Control c = bpv.ActiveControl;
                    if (c is TextBoxBase)
                    {
                        activeTextBoxBase = c as TextBoxBase;
                    }
                    else if (c is ITextBoxContainer)
                    {
                        ITextBoxContainer tbContainer = c as ITextBoxContainer;
                        activeTextBoxBase = tbContainer.ActiveTextBoxBase;
                    }
                }
            }

            return activeTextBoxBase;
        }

        #endregion

        #region overrides

        public override ActionCollection GetActions(ActionType actionType, ActionContext actionContext, object arg)
        {
            // Starts from the base class actions and appends to that collection, so whatever the
            // base returns stays first.
            ActionCollection actions = base.GetActions(actionType, actionContext, arg);

            // Only static requests get this controller's own actions; the main menu may take all
            // fifteen, the toolbar only the subset without exit, options, help and about box, each
            // included when its settings flag is set.
            if (actionContext == ActionContext.Static)
            {
                switch (actionType)
                {
                    case ActionType.MainMenu:
                    {
                        if (mainControllerSettings.hasSaveAction)           actions.Add(saveAction);
                        if (mainControllerSettings.hasApplyAction)          actions.Add(applyAction);
                        if (mainControllerSettings.hasExitAction)           actions.Add(exitAction);
                        if (mainControllerSettings.hasUndoAction)           actions.Add(undoAction);
                        if (mainControllerSettings.hasRedoAction)           actions.Add(redoAction);
                        if (mainControllerSettings.hasCutAction)            actions.Add(cutAction);
                        if (mainControllerSettings.hasCopyAction)           actions.Add(copyAction);
                        if (mainControllerSettings.hasPasteAction)          actions.Add(pasteAction);
                        if (mainControllerSettings.hasDeleteAction)         actions.Add(deleteAction);
                        if (mainControllerSettings.hasBackAction)           actions.Add(backAction);
                        if (mainControllerSettings.hasForwardAction)        actions.Add(forwardAction);
                        if (mainControllerSettings.hasShowOptionsAction)    actions.Add(showOptionsAction);
                        if (mainControllerSettings.hasShowContextHelpAction)actions.Add(showContextHelpAction);
                        if (mainControllerSettings.hasShowHelpAction)       actions.Add(showHelpAction);
                        if (mainControllerSettings.hasShowAboutBoxAction)   actions.Add(showAboutBoxAction);
                        break;
                    }

                    case ActionType.Toolbar:
                    {
                        if (mainControllerSettings.hasSaveAction)           actions.Add(saveAction);
                        if (mainControllerSettings.hasApplyAction)          actions.Add(applyAction);
                        if (mainControllerSettings.hasUndoAction)           actions.Add(undoAction);
                        if (mainControllerSettings.hasRedoAction)           actions.Add(redoAction);
                        if (mainControllerSettings.hasCutAction)            actions.Add(cutAction);
                        if (mainControllerSettings.hasCopyAction)           actions.Add(copyAction);
                        if (mainControllerSettings.hasPasteAction)          actions.Add(pasteAction);
                        if (mainControllerSettings.hasDeleteAction)         actions.Add(deleteAction);
                        if (mainControllerSettings.hasBackAction)           actions.Add(backAction);
                        if (mainControllerSettings.hasForwardAction)        actions.Add(forwardAction);
                        if (mainControllerSettings.hasShowContextHelpAction)actions.Add(showContextHelpAction);
                        break;
                    }
                }
            }

            // For every action type and context, each view contributes its own actions after the
            // controller's, so view actions follow in view order.
            foreach (IView view in Views)
            {
                actions.Add(view.GetActions(actionType, actionContext, arg));
            }

            return actions;
        }

        protected override void OnOptionChanged(IOption option)
        {
            // Only options that need a restart are remembered; ShowOptions clears the list before
            // showing the dialog and reads it afterwards to build the restart notice.
            if (option.RestartRequired) 
            {
                restartOptionsModified.Add(option);
            }
        }

        #endregion

        #region controller commands

        /// <summary>
        /// Pushes the pending edits of the views into the model and reports Done in the status
        /// panel; the returned flag is the view handler's result.
        /// </summary>
        public bool ApplyChanges()
        {
            // Clearing the text box undo buffer first makes CanUndo false, so a following Undo
            // goes to the command history instead of reverting text that has just been applied.
            TextBoxBase textBoxBase = ActiveTextBoxBase();
            if (textBoxBase != null)
            {
                textBoxBase.ClearUndo();
            }

            bool ok = ViewHandler.ApplyViewChanges();

            ProcessAppEvent(new MessageEvent(this, IXCafe.GetString("CafeTreeView.ProgressFeedback.Done"), 1, MessageEventType.StatusInfo));

            return ok;
        }

        /// <summary>
        /// Saves the current object model to the persistence engine.
        /// </summary>
        /// <returns>true, if the save operation was successful.</returns>
        public virtual bool SaveModel()
        {
            // Changes are applied before the save checks; the result is held in ok and only tested
            // after the CanSave check, so a controller that cannot save reports its error even
            // when applying failed.
            bool ok = ApplyChanges();

            CafeRootController rootController = Parent as CafeRootController;

            bool canSave = true;
            // Any single app controller reporting CanSave false blocks the whole save and shows
            // the CannotSaveChanges user error.
            foreach (IAppController appController in rootController.AppControllers)
            {
                if (! appController.CanSave)
                {
                    canSave = false;
                    break;
                }
            }
            if (canSave == false)
            {
                string text = IXCafe.GetString("CafeMainController.CannotSaveChanges");
                MessageEvent messageEvent = new MessageEvent(this, text, MessageEventType.UserError);
                ProcessAppEvent(messageEvent);
                return false;
            }

            if (! ok) 
            {
                return false;
            }

            bool hasBeenSaved = false;

            // The wait cursor brackets both the root save and the refresh of the views from the
            // saved model.
            ProcessAppEvent(new WaitEvent(this, WaitEventType.WaitBegin));

            hasBeenSaved = rootController.SaveModel(this);
            ViewHandler.ApplyModelChanges();

            ProcessAppEvent(new WaitEvent(this, WaitEventType.WaitEnd));

            // After a successful save the commands collected so far are dropped, so a later group
            // End cannot commit them on top of the saved state.
            if (hasBeenSaved && groupedCommands != null)
            {
                groupedCommands.Clear();
            }

            return hasBeenSaved;
        }

        /// <summary>
        /// Saves the layouts of all Cafe list views.
        /// </summary>
        public void SaveLayouts()
        {
            // List-area views are either a CafeListView or a CafeListViewEx that wraps one; any
            // other view type in that area is skipped.
            foreach (IView view in ViewHandler.Views(AreaType.List))
            {
                CafeListView cafeListView = null;
                if (view is CafeListView)           cafeListView = view as CafeListView;
                else if (view is CafeListViewEx)    cafeListView = (view as CafeListViewEx).CafeListView;

                if (cafeListView != null) 
                {
                    cafeListView.SaveLayout();
                }
            }
        }

        /// <summary>
        /// This method is the action handler for the show options action.
        /// It handles the options dialog.
        /// </summary>
        protected virtual void ShowOptions()
        {
            // The hashtable maps each option form class name to its page in the dialog, so options
            // sharing a form class give only one page.
            OptionsForm optionsForm = new OptionsForm(this);

            Hashtable hashtable             = new Hashtable();
            restartOptionsModified.Clear();
            foreach (IOption o in IXCafe.OptionManager.Options)
            {
                if (o.FormClassName != null && hashtable[o.FormClassName] == null)
                {
                    // A page is added only for available options whose form class and assembly
                    // names are both non-empty; an option that fails this check leaves its class
                    // name unregistered, so a later option with the same class can still add the
                    // page.
                    if (o.Available && o.FormClassName != null && o.FormAssemblyName != null
                        && o.FormClassName != string.Empty && o.FormAssemblyName != string.Empty)
                    {
                        IOptionForm optionFormEntry = optionsForm.Add(o.FormClassName, o.FormAssemblyName);
                        hashtable.Add(o.FormClassName, optionFormEntry);
                    }
                }
            }

            // The message options page is always present; it is added from the PrivaRio assembly
            // unless an option already registered it.
            string optionFormClassName = typeof(MessageOptionsForm).FullName;
            if (hashtable[optionFormClassName] == null)
            {
                IOptionForm optionFormEntry = optionsForm.Add(optionFormClassName, "PrivaRio");
                hashtable.Add(optionFormClassName, optionFormEntry);
            }

            // show the options form

            UserSettings userSettings = new UserSettings();
            // Dialog position is stored under a key built from the dialog's type name, with spaces
            // replaced by underscores; for a type name "A B" the key becomes
            // GuiConfig/EditModelItem/A_B/Position.
            string key = @"GuiConfig/EditModelItem/" + optionsForm.GetType().ToString() + @"/Position";
            key = key.Replace(" ", "_");
            Rectangle rect = userSettings.GetControlSizeAndPosition(key);
            userSettings.Close();

            optionsForm.SetClientRect(rect);
            optionsForm.UpdateView();
            // The dialog is modal on the main form; options are taken over and saved through the
            // option manager only when it closes with OK.
            optionsForm.ShowDialog(MainForm);
            Application.DoEvents();
            MainForm.Cursor = Cursors.WaitCursor;

            if (optionsForm.DialogResult == DialogResult.OK)
            {
                optionsForm.UpdateOptions();
                userSettings = new UserSettings();
                IXCafe.OptionManager.Save(userSettings);
                userSettings.Close();
            }

            // Option pages are collected once each, in the order their restart-required options
            // were changed; when at least one exists, an information message naming the
            // application is shown.
            StringCollection titles = new StringCollection();
            foreach (IOption o in restartOptionsModified)
            {
                IOptionForm e = hashtable[o.FormClassName] as IOptionForm;
                if (! titles.Contains(e.Title))
                {
                    titles.Add(e.Title);
                }
            }

            if (0 < titles.Count)
            {
                string lst = String.Empty;
                for (int i = 0;  i < titles.Count;  i++)
                {
                    lst += titles[i];
                    if (i < titles.Count -1)
                    {
                        lst += ", ";
                    }
                }
                string text = IXCafe.FormatString("CafeMainController.ShowOptions.RestartMessageText", ApplicationName);
                ProcessAppEvent(new MessageEvent(this, text, MessageEventType.Information));
            }

            // The dialog's size and position are saved on every close, whatever its result, so it
            // reopens where it was left.
            rect = UserSettings.GetRectFromControlClientRect(optionsForm);
            userSettings = new UserSettings();
            userSettings.SetControlSizeAndPosition(key, rect);
            userSettings.Close();
        }

        protected virtual void ShowContextHelp()
        {
            if (AppState != null)
            {
                bool handled = false;

                // Check the help context of the view first
                if (AppState.FocusedArea != null && AppState.FocusedArea.ActiveView.Descriptor != null)
                {
                    string helpContext = AppState.FocusedArea.ActiveView.Descriptor.HelpContext;
                    if (helpContext.IndexOf(':') != -1 || helpContext.IndexOf(';') != -1)
                    {
                        string[] helpContextParts = helpContext.Split(new char[2] { ':', ';' }, 2);
                        Help.ShowHelp(new Control(), Path.Combine(Application.StartupPath, helpContextParts[0]), helpContextParts[1]);
                        handled = true;
                    }
                }

                // No help file defined in the view descriptor, use the main controller setting
                if (! handled)
                {
                    ShowHelp();
                }
            }
        }

        protected virtual void ShowHelp()
        {
            // The help file is looked up in the application's startup directory; an
            // ArgumentException from Help.ShowHelp is turned into a SystemError message naming the
            // file and keyword.
            string helpFileName = Application.StartupPath + "\\" + MainControllerSettings.helpFileName;
            try
            {
                Help.ShowHelp(new Control(), helpFileName, MainControllerSettings.mainHelpKeyword);
            }
            catch (ArgumentException)
            {
                string text = IXCafe.FormatString("CafeMainController.ShowHelp.ArgumentException", helpFileName, MainControllerSettings.mainHelpKeyword);
                MessageEvent messageEvent = new MessageEvent(this, text, MessageEventType.SystemError);
                ProcessAppEvent(messageEvent);
            }
        }

        protected virtual void ShowAboutBox()
        {
            // The about box is only a localized information message formatted with the application
            // name, shown through the normal message path.
            string text = IXCafe.FormatString("CafeMainController.AboutBox.Title", ApplicationName);
            MessageEvent messageEvent = new MessageEvent(this, text, MessageEventType.Information);
            ProcessAppEvent(messageEvent);
        }

        /// <summary>
        /// Returns whether the window may close: true when nothing changed or the user answers No,
        /// false on Cancel, and on Yes the result of the save unless validation errors or failed
        /// view changes keep the window open.
        /// </summary>
        public virtual bool PromptToSaveBeforeClosing()
        {
            bool okToClose = true;

            // View edits are applied before the modified check so that pending edits count as
            // changes; the result decides later whether a Yes may save.
            bool applied = ViewHandler.ApplyViewChanges();

            CafeRootController rootController = Parent as CafeRootController;
            // Unsaved work is assumed when the root command history has entries to undo or the
            // root controller reports itself modified.
            if (0 < rootController.CommandHistory.BackCount || rootController.IsModified)
            {
                string text = IXCafe.GetString("CafeMainController.SaveModelChanges");
                MessageEvent messageEvent = new MessageEvent(this, text, MessageEventType.YesNoCancel);
                ProcessAppEvent(messageEvent);
                if (messageEvent.Result == DialogResult.Yes)
                {
                    // With validation errors the user is told the changes cannot be saved and the
                    // window stays open.
                    if (rootController.ValidateErrorType != AlraVia.Cafe.Model.ValidateErrorType.None)
                    {
                        text = IXCafe.GetString("CafeMainController.CannotSaveChanges");
                        messageEvent = new MessageEvent(this, text, MessageEventType.UserError);
                        ProcessAppEvent(messageEvent);
                        okToClose = false;
                    }
                    else if (! applied)
                    {
                        okToClose = false;
                    }

                    if (okToClose)
                    {
                        // SaveModel applies view changes again and refreshes the views itself; its
                        // result becomes the close decision.
                        okToClose = SaveModel();
                        ViewHandler.ApplyModelChanges();
                    }
                }
                else if (messageEvent.Result == DialogResult.Cancel)
                {
                    okToClose = false;
                }
            }

            return okToClose;
        }

        public override void ProcessAppEvent(IAppEvent appEvent)
        {
            // The before hook may cancel the event or swap in a different one; when it returns
            // null the original event is kept.
            BeforeAppEventProcessEventArgs e = AppState.FireBeforeAppEventProcess(appEvent);
            bool cancel = e == null ? false : e.Cancel;
            if (! cancel) 
            {
                appEvent = (e == null) ? appEvent : e.AppEvent;

                // process delayed events
                ProcessDelayedMessageEvent();

                // Derived controllers handle an event by returning true here; the type switch
                // below is then skipped.
                if (!OnProcessAppEvent(appEvent))
                {
                    // Dispatch is by exact runtime type name, so a subclass of one of these event
                    // types does not match its case and goes to the parent controller.
                    switch (appEvent.GetType().Name)
                    {
                        case "SaveRequestedEvent":
                        {
                            SaveRequestedEvent saveRequestedEvent = appEvent as SaveRequestedEvent;
                            saveRequestedEvent.OK = SaveModel();
                            break;
                        }
                        case "MessageEvent":
                        {
                            HandleMessageEvent(appEvent as MessageEvent);
                            break;
                        }
                        case "WaitEvent":
                        {
                            HandleWaitEvent(appEvent as WaitEvent);
                            break;
                        }
                        case "ShowHideEvent":
                        {
                            ViewHandler.ProcessAppEvent(appEvent, this);
                            break;
                        }
                        case "CommandEvent":
                        {
                            // The first CommandEvent executes; one arriving while it is still
                            // running is not executed again, and instead the sender controller's
                            // working copy is refreshed from its model item.
                            if (! processingCommandEvent)
                            {
                                // Busy and Done appear only outside command groups, so a grouped
                                // sequence does not flicker the status panel for every command.
                                if (groupCommandsEventLevel == 0)
                                {
                                    ProcessAppEvent(new MessageEvent(this, IXCafe.GetString("CafeTreeView.ProgressFeedback.Busy"), MessageEventType.StatusInfo));
                                }
                                processingCommandEvent = true;

                                HandleCommandEvent(appEvent as CommandEvent, false);
                                ICommand command = (appEvent as CommandEvent).Command;

                                processingCommandEvent = false;
                                if (groupCommandsEventLevel == 0)
                                {
                                    // This is to remove the 'Working ...' message from the status panel 
                                    ProcessAppEvent(new MessageEvent(this, IXCafe.GetString("CafeTreeView.ProgressFeedback.Done"), MessageEventType.StatusInfo));
                                }
                            }
                            else // executing for a second time
                            {
                                // the modelItem has to be updated

                                CommandEvent commandEvent = appEvent as CommandEvent;
                                IController controller = commandEvent.Sender as IController;
                                if (controller != null)
                                {
                                    if (controller.ModelItemWorkingCopy != null && controller.ModelItem != null)
                                    {
                                        // restore the clean copy from model
                                        controller.ModelItemWorkingCopy.UpdateFrom(controller.ModelItem);
                                    }
                                }
                            }
                            break;
                        }
                        case "GroupCommandsEvent":
                        {
                            HandleGroupCommandsEvent(appEvent as GroupCommandsEvent);
                            break;
                        }
                        case "CommandHistoryBrokenEvent":
                        {
                            // The base class is notified first; the collected commands are then
                            // dropped so a pending group End cannot commit them into the broken
                            // history.
                            base.ProcessAppEvent(appEvent);     // this notifies the client that undo and redo is not possible any more
                            if (groupedCommands != null)
                            {
                                groupedCommands.Clear();        // this prevents a later commit to set this history through
                            }
                            break;
                        }
                        case "OptionChangedEvent":
                        {
                            // Listeners of the option change run under the wait cursor.
                            ProcessAppEvent(new WaitEvent(this, WaitEventType.WaitBegin));
                            OptionChangedEvent e1 = appEvent as OptionChangedEvent;
                            AppState.FireAfterOptionChange(e1.Option, e1.OldValue);
                            ProcessAppEvent(new WaitEvent(this, WaitEventType.WaitEnd));
                            break;
                        }
                        case "SelectEvent":
                        {
                            HandleSelectEvent(appEvent as SelectEvent);
                            break;
                        }
                        case "SelectOpenEvent":
                        {
                            HandleSelectOpenEvent(appEvent as SelectOpenEvent);
                            break;
                        }
                        case "TabSelectEvent":
                        {
                            HandleTabSelectEvent(appEvent as TabSelectEvent);
                            break;
                        }
                        case "EditModelItemEvent":
                        {
                            ViewHandler.ProcessAppEvent(appEvent, this);
                            break;
                        }
                        case "AllowUpdateHintsEvent":
                        {
                            ViewHandler.ProcessAppEvent(appEvent, this);
                            break;
                        }
                        default:
                        {
                            Parent.ProcessAppEvent(appEvent);
                            break;
                        }
                    }
                }
            }

            // The after hook fires for every event, including one cancelled by the before hook; it
            // receives the replacement event when one was supplied.
            AppState.FireAfterAppEventProcess(appEvent);
        }

        /// <summary>
        /// Hook of derived controllers to handle app events.
        /// </summary>
        /// <param name="appEvent">The app event as dispatched from ProcessAppEvent in this class.</param>
        protected virtual bool OnProcessAppEvent(IAppEvent appEvent)
        {
            // Default hook: handles nothing, so every event reaches the type dispatch in
            // ProcessAppEvent.
            return false;
        }

        public void ProcessDelayedMessageEvent()
        {
            // The slot is emptied and the flag reset before the message is handled, so
            // HandleMessageEvent shows it instead of storing it again.
            if (showBeforeNextEventMessageEvent != null)
            {
                MessageEvent delayedMessageEvent = showBeforeNextEventMessageEvent;
                delayedMessageEvent.ShowBeforeNextEvent = false;
                showBeforeNextEventMessageEvent = null;
                HandleMessageEvent(delayedMessageEvent);
            }
        }

        /// <summary>
        /// WaitBegin shows the wait cursor and WaitEnd restores the default; when the event asks to
        /// disable the main form, its ReadOnly flag is set or cleared as well.
        /// </summary>
        private void HandleWaitEvent(WaitEvent waitEvent)
        {
            switch (waitEvent.Type)
            {
                case WaitEventType.WaitBegin:
                {
                    Cursor.Current = Cursors.WaitCursor;

                    if (waitEvent.DisableMainForm)
                    {
                        MainForm.ReadOnly = true;
                    }
                    break;
                }
                case WaitEventType.WaitEnd:
                {
                     Cursor.Current = Cursors.Default;

                    if (waitEvent.DisableMainForm)
                    {
                        MainForm.ReadOnly = false;
                    }
                    break;
                }
            }
        }

        /// <summary>
        /// Begin and End nest: only the outermost Begin prepares a new collection, and only the End
        /// that brings the level back to zero executes it. For Begin, Begin, A, B, End, End, the
        /// inner End just lowers the level to 1 and the outer End runs A and B as one composite
        /// command.
        /// </summary>
        protected void HandleGroupCommandsEvent(GroupCommandsEvent groupCommandsEvent)
        {
            if (groupCommandsEvent.Mode == GroupCommandsMode.Begin)
            {
                // Busy text, wait cursor and a fresh collection are set up only when the outermost
                // group opens.
                if (groupCommandsEventLevel == 0)
                {
                    ProcessAppEvent(new MessageEvent(this, IXCafe.GetString("CafeTreeView.ProgressFeedback.Busy"), MessageEventType.StatusInfo));
                    ProcessAppEvent(new WaitEvent(this, WaitEventType.WaitBegin));
                    groupedCommands = new CommandCollection();
                }
                groupCommandsEventLevel++;
            }
            else if (groupCommandsEvent.Mode == GroupCommandsMode.End)
            {
                groupCommandsEventLevel--;
                if (groupCommandsEventLevel == 0)
                {
                    ProcessAppEvent(new WaitEvent(this, WaitEventType.WaitBegin));

                    // One collected command runs alone; two or more are wrapped in a
                    // CompositeCommand owned by the controller of the first command's path; with
                    // none collected nothing runs.
                    if (1 == groupedCommands.Count)
                    {
                        CommandEvent commandEvent = new CommandEvent(this, groupedCommands[0]);
                        // The true argument tells HandleCommandEvent the caller already brackets
                        // the run with wait events.
                        HandleCommandEvent(commandEvent, true);
                        // A failed command marks the group event as ProcessedFailed so the sender
                        // of the End event can see the result.
                        if (commandEvent.Command.State == CommandState.Failed)
                        {
                            groupCommandsEvent.State = AppEventState.ProcessedFailed;
                        }
                    }
                    else if (1 < groupedCommands.Count)
                    {
                        ControllerPath cp = groupedCommands[0].ControllerPath;
                        CompositeCommand compositeCommand = new CompositeCommand(cp.Controller, groupedCommands);
                        CommandEvent commandEvent = new CommandEvent(this, compositeCommand);
                        HandleCommandEvent(commandEvent, true);
                        if (commandEvent.Command.State == CommandState.Failed)
                        {
                            groupCommandsEvent.State = AppEventState.ProcessedFailed;
                        }
                    }

                    ProcessAppEvent(new WaitEvent(this, WaitEventType.WaitEnd));
                }
                // Done is posted for every End, including an inner one.
                ProcessAppEvent(new MessageEvent(this, IXCafe.GetString("CafeTreeView.ProgressFeedback.Done"), MessageEventType.StatusInfo));
            }
            else if (groupCommandsEvent.Mode == GroupCommandsMode.Reset)
            {
                // Reset abandons any open group: the level returns to zero and the collected
                // commands are discarded without execution.
                groupCommandsEventLevel = 0;
                groupedCommands = null;
            }
        }

        /// <summary>
        /// Either collects the command into the open group or executes it by passing the event to
        /// the parent controller first and then to the view handler, with progress text in the
        /// status panel.
        /// </summary>
        protected void HandleCommandEvent(CommandEvent commandEvent, bool isGroupedCommand)
        {
            int savedGroupCommandsEventLevel = groupCommandsEventLevel;
            // IgnoreGroups makes the command run at once even inside a group; the level is forced
            // to zero for this call and restored at the end.
            if (commandEvent.IgnoreGroups)
            {
                groupCommandsEventLevel = 0;
            }

            if (0 < groupCommandsEventLevel)
            {
                groupedCommands.Add(commandEvent.Command);
            }
            else
            {
                // The progress text names the mode and the command, e.g. "Undoing: Rename..." with
                // localized words; for any other mode it starts with just ": ".
                string progressText = "";
                if (commandEvent.Mode == CommandEventMode.Do)
                {
                    progressText = IXCafe.GetString("CafeMainController.Executing");
                }
                else if (commandEvent.Mode == CommandEventMode.Undo)
                {
                    progressText = IXCafe.GetString("CafeMainController.Undoing");
                }
                else if (commandEvent.Mode == CommandEventMode.Redo)
                {
                    progressText = IXCafe.GetString("CafeMainController.Redoing");
                }
                progressText += ": " + commandEvent.Command.Text + "...";
                ProcessAppEvent(new MessageEvent(this, progressText, 1, MessageEventType.StatusInfo));

                // For grouped execution the wait events are skipped because
                // HandleGroupCommandsEvent already sent them around the whole group.
                if (! isGroupedCommand)
                {
                    ProcessAppEvent(new WaitEvent(this, WaitEventType.WaitBegin));
                }
                Parent.ProcessAppEvent(commandEvent);
                ViewHandler.ProcessAppEvent(commandEvent, this);
                if (! isGroupedCommand)
                {
                    ProcessAppEvent(new WaitEvent(this, WaitEventType.WaitEnd));
                }

                // An empty status text with the same indent argument replaces the progress text
                // once the command has been handled.
                ProcessAppEvent(new MessageEvent(this, "", 1, MessageEventType.StatusInfo));
            }

            if (commandEvent.IgnoreGroups)
            {
                groupCommandsEventLevel = savedGroupCommandsEventLevel;
            }
        }

        protected void HandleSelectOpenEvent(SelectOpenEvent selectOpenEvent)
        {
            if (groupCommandsEventLevel == 0)
            {
                ProcessAppEvent(new MessageEvent(this, IXCafe.GetString("CafeTreeView.ProgressFeedback.Busy"), MessageEventType.StatusInfo));
            }

            AreaType lastSelectedAreaType = AppState.LastSelectedAreaType;
            IController oldOpenItem = AppState.OpenItem;
            // The first selected item becomes the open item; an empty selection opens nothing
            // (null).
            IController newOpenItem = (selectOpenEvent.SelectedItems.Count == 0) 
                ? null
                : selectOpenEvent.SelectedItems[0];

            // The event is processed when the open item changes, or always after a list selection,
            // since selecting in a list does not change the open item.
            if (lastSelectedAreaType == AreaType.List /* List views cannot be selected */ || oldOpenItem != newOpenItem)
            {
                selectInProgress = true;
                ViewHandler.ProcessAppEvent(selectOpenEvent, this);
                // Navigation history is kept only when Back or Forward is enabled, and only for
                // Select mode events that ask to be recorded.
                if (mainControllerSettings.hasBackAction || mainControllerSettings.hasForwardAction)
                {
                    if (selectOpenEvent.Mode == SelectEventMode.Select && selectOpenEvent.AddNavigationHistory) 
                    {
                        NavigationHistoryItem navigationHistoryItem = new NavigationHistoryItem(selectOpenEvent);
                        NavigationHistory.Add(navigationHistoryItem);
                    }
                }
                selectInProgress = false;
            }

            if (groupCommandsEventLevel == 0)
            {
                ProcessAppEvent(new MessageEvent(this, IXCafe.GetString("CafeTreeView.ProgressFeedback.Done"), MessageEventType.StatusInfo));
            }
        }

        protected void HandleSelectEvent(SelectEvent selectEvent)
        {
            if (groupCommandsEventLevel == 0)
            {
                ProcessAppEvent(new MessageEvent(this, IXCafe.GetString("CafeTreeView.ProgressFeedback.Busy"), MessageEventType.StatusInfo));
            }

            AreaType lastSelectedAreaType = AppState.LastSelectedAreaType;

            // The event is processed when the last selection was in the navigation area or the
            // selection differs from the current one; an identical selection elsewhere is ignored.
            if (lastSelectedAreaType == AreaType.Navigation || ! AppState.SelectedItems.Equals(selectEvent.SelectedItems))
            {
                selectInProgress = true;
                ViewHandler.ProcessAppEvent(selectEvent, this);
                if (mainControllerSettings.hasBackAction || mainControllerSettings.hasForwardAction)
                {
                    if (selectEvent.Mode == SelectEventMode.Select && selectEvent.AddNavigationHistory) 
                    {
                        // add new navigation history item
                        NavigationHistoryItem navigationHistoryItem = new NavigationHistoryItem((SelectOpenEvent) null, selectEvent);
                        NavigationHistory.Add(navigationHistoryItem);

                        // then link the SelectOpenEvent to the SelectEvent, because select events that follow a new open
                        // in the sequence of events do not send a SelectOpenEvent.
                        // In this case we link the select open event from the history item before
                        // If this would not be done Back might set an inconsistent state.
                        int presentIndex = NavigationHistory.UndoIndex;
                        // The item at UndoIndex is read after the new item was added; when it
                        // exists, its open event is copied into the new item.
                        NavigationHistoryItem backlinkItem = (NavigationHistoryItem) NavigationHistory[presentIndex];
                        if (backlinkItem != null)
                        {
                            navigationHistoryItem.SelectOpenEvent = backlinkItem.SelectOpenEvent;
                        }
                    }
                }
                selectInProgress = false;
            }

            if (groupCommandsEventLevel == 0)
            {
                ProcessAppEvent(new MessageEvent(this, IXCafe.GetString("CafeTreeView.ProgressFeedback.Done"), MessageEventType.StatusInfo));
            }
        }

        protected void HandleTabSelectEvent(TabSelectEvent tabSelectEvent)
        {
            // Tab changes caused by a selection or a command are ignored completely; only tab
            // changes made directly by the user are recorded and passed to the views.
            if (! selectInProgress && ! processingCommandEvent)
            {
                if (mainControllerSettings.hasBackAction || mainControllerSettings.hasForwardAction)
                {
                    if (tabSelectEvent.Selected)
                    {
                        // add new navigation history item
                        NavigationHistoryItem navigationHistoryItem = new NavigationHistoryItem(tabSelectEvent);
                        NavigationHistory.Add(navigationHistoryItem);

                        // then link the SelectEvent and SelectOpenEvent to the TabSelectEvent, because a tab
                        // select event normally does not follow a select, so the history is inconsistent.
                        int presentIndex = NavigationHistory.UndoIndex;
                        // The new tab item takes its select and open events from the item at
                        // UndoIndex, so going back to it restores the selection along with the
                        // tab.
                        NavigationHistoryItem backlinkItem = (NavigationHistoryItem) NavigationHistory[presentIndex];
                        if (backlinkItem != null)
                        {
                            navigationHistoryItem.SelectEvent       = backlinkItem.SelectEvent;
                            navigationHistoryItem.SelectOpenEvent   = backlinkItem.SelectOpenEvent;
                        }

                    }
                    else // deselected event: update this same object
                    {
                        // Deselecting a tab does not create an entry; the item at PresentIndex is
                        // given the deselection event instead.
                        int presentIndex = NavigationHistory.PresentIndex;
                        NavigationHistoryItem presentItem = (NavigationHistoryItem) NavigationHistory[presentIndex];
                        if (presentItem != null)
                        {
                            presentItem.TabSelectEvent = tabSelectEvent;
                        }
                    }
                }
                ViewHandler.ProcessAppEvent(tabSelectEvent, this);
                // Unlike the select handlers, Done is posted here whatever the group level.
                ProcessAppEvent(new MessageEvent(this, IXCafe.GetString("CafeTreeView.ProgressFeedback.Done"), MessageEventType.StatusInfo));
            }
        }

        protected void HandleMessageEvent(MessageEvent messageEvent)
        {
            MessageBoxDefaultButton defaultButton = messageEvent.DefaultButton;

            // A message with a MessageOption uses a MessageForm that lets the user suppress it in
            // future; the choice is stored in the option unless the dialog was cancelled.
            // ShowBeforeNextEvent is not considered on this path.
            if (messageEvent.MessageOption != null)
            {
                MessageForm messageForm = new MessageForm(ApplicationName, 
                    messageEvent.Text, 
                    messageEvent.Type, 
                    defaultButton, 
                    messageEvent.MessageOption);

                messageEvent.Result = messageForm.ShowDialog(MainForm);
                if (DialogResult.Cancel != messageEvent.Result && ! messageForm.ShowMessage)
                {
                    messageEvent.MessageOption.ShowMessage = false;
                }
            }
            else // there is no message option set
            {
                if (messageEvent.ShowBeforeNextEvent)
                {
                    // The message is stored instead of shown; the next ProcessAppEvent call shows
                    // it first.
                    showBeforeNextEventMessageEvent = messageEvent;
                }
                else
                {
                    switch (messageEvent.Type)
                    {
                        case MessageEventType.Information:
                        {
                            // Information, warning and error messages show only OK and leave
                            // Result untouched; only YesNo, YesNoCancel and InputText set Result.
                            MessageBox.Show(messageEvent.Text, 
                                ApplicationName, 
                                MessageBoxButtons.OK, 
                                MessageBoxIcon.Information);

                            break;
                        }
                        case MessageEventType.UserWarning:
                        {
                            MessageBox.Show(messageEvent.Text, 
                                ApplicationName, 
                                MessageBoxButtons.OK, 
                                MessageBoxIcon.Warning);

                            break;
                        }
                        case MessageEventType.UserError:
                        {
                            MessageBox.Show(messageEvent.Text, 
                                ApplicationName, 
                                MessageBoxButtons.OK, 
                                MessageBoxIcon.Warning);

                            break;
                        }
                        case MessageEventType.SystemError:
                        {
                            MessageBox.Show(messageEvent.Text, 
                                ApplicationName, 
                                MessageBoxButtons.OK, 
                                MessageBoxIcon.Stop);

                            break;
                        }
                        case MessageEventType.YesNo:
                        {
                            messageEvent.Result = MessageBox.Show(messageEvent.Text, 
                                ApplicationName, 
                                MessageBoxButtons.YesNo, 
                                MessageBoxIcon.Warning, 
                                defaultButton);

                            break;
                        }
                        case MessageEventType.YesNoCancel:
                        {
                            messageEvent.Result = MessageBox.Show(messageEvent.Text, 
                                ApplicationName, 
                                MessageBoxButtons.YesNoCancel, 
                                MessageBoxIcon.Warning, 
                                defaultButton);

                            break;
                        }

                        case MessageEventType.InputText:
                        {
                            InputForm inputForm = new InputForm(ApplicationName, 
                                messageEvent.Text, 
                                messageEvent.InputText, 
                                messageEvent.InputValidator);

                            // The entered text is written back to the event only on OK, so a
                            // cancelled input keeps the original InputText.
                            messageEvent.Result = inputForm.ShowDialog(MainForm);
                            if (messageEvent.Result == DialogResult.OK)
                            {
                                messageEvent.InputText = inputForm.InputText;
                            }
                            break;
                        }

                        case MessageEventType.StatusInfo:
                        {
                            if (MainForm != null)
                            {
                                // A diff of zero or less replaces the top entry (or pushes onto an
                                // empty stack), a diff of 1 pushes, and larger diffs leave the
                                // stack unchanged. With stack [A], a diff-1 message B gives [A, B]
                                // shown as "A B", a diff-0 message C gives [A, C], and a diff -1
                                // message D shows "A D" and then pops back to [A].
                                if (messageEvent.IndentLevelDiff <= 0)
                                {
                                    if (0 < statusInfoStack.Count)
                                    {
                                        statusInfoStack.RemoveAt(statusInfoStack.Count - 1);
                                    }
                                    statusInfoStack.Add(messageEvent.Text);
                                }
                                else if (messageEvent.IndentLevelDiff == 1)
                                {
                                    statusInfoStack.Add(messageEvent.Text);
                                }
                                string text = "";
                                string busyText = IXCafe.GetString("CafeTreeView.ProgressFeedback.Busy");
                                string doneText = IXCafe.GetString("CafeTreeView.ProgressFeedback.Done");
                                for (int i = 0;  i < statusInfoStack.Count;  i++)
                                {
                                    // Busy and Done entries are hidden in the joined text unless
                                    // they are the only entry, so "Saving Done" is shown as
                                    // "Saving" while a lone "Done" is still shown.
                                    if (1 == statusInfoStack.Count || (busyText != statusInfoStack[i] && doneText != statusInfoStack[i]))
                                    {
                                        if (! string.IsNullOrEmpty(text))
                                        {
                                            text += " ";
                                        }
                                        text += statusInfoStack[i];
                                    }
                                }
                                MainForm.SetStatusInfo(text, messageEvent.Panel, messageEvent.View, messageEvent.Icon);
                                // A diff of -1 pops only after the text was displayed, so the
                                // message is seen once and then removed from the stack.
                                if (messageEvent.IndentLevelDiff == -1 && 0 < statusInfoStack.Count)
                                {
                                    statusInfoStack.RemoveAt(statusInfoStack.Count - 1);
                                }
                            }
                            break;
                        }
                        case MessageEventType.SystemErrorDetails:
                        {
                            string text = messageEvent.Text;
                            string details = "";
                            CafeException e = messageEvent.Exception;
                            if (e != null)
                            {
                                details = e.GetDetailsMessage();
                                // Line endings are normalized to CRLF: "\n" becomes "\r\n", and an
                                // existing "\r\n" that turned into "\r\r\n" is reduced back to
                                // "\r\n".
                                details = details.Replace("\n", "\r\n");
                                details = details.Replace("\r\r", "\r");
                            }
                            MessageBoxIcon icon = messageEvent.Icon;
                            // Without an explicit icon the details dialog uses the Stop icon.
                            if (icon == MessageBoxIcon.None)
                            {
                                icon = MessageBoxIcon.Stop;
                            }

                            DetailsForm detailsForm = new DetailsForm(ApplicationName, text, details, icon);
                            detailsForm.ShowDialog(MainForm);
                            break;
                        }
                    }
                }
            }
        }

        #endregion

        #region actions

        /// <summary>
        /// File-menu and toolbar action that saves the model through SaveModel, with Ctrl+S as
        /// shortcut.
        /// </summary>
        private class SaveAction : AbstractAction
        {
            #region attributes

            protected CafeMainController mainController;

            public SaveAction(CafeMainController mainController)
            {
                this.mainController         = mainController;

                text                        = IXCafe.GetString("CafeMainController.SaveAction.Text");
                multiMode                   = ActionMultiMode.None;
                iconName                    = "AlraVia.Cafe.Icons.save_16x16_8bit";

                MainMenuOrder               = ActionMainMenuOrder.File;
                SubMenuMergeOrder           = ActionMergeOrder.Pos60;
                ToolbarMergeOrder           = ActionMergeOrder.Top;

                GroupCommands               = false;

                MenuShortcut                = Keys.S | Keys.Control;
            }

            #endregion

            #region properties

            /// <summary>
            /// Because the property executable is being overriden the mechanism to check for
            /// enabling and disabling the action just inverts the properties value to check.
            /// To make this work an overriden Text property that is independent from the
            /// Executable is required.
            /// </summary>
            public override string Text
            {
                get 
                {
                    // In debug mode a localized suffix is appended to the label; Executable is
                    // false then, so the suffix accompanies a disabled Save.
                    string t = base.Text;
                    if (IXCafe.DebugMode)
                    {
                        t = t + " " + IXCafe.GetString("CafeMainController.SaveAction.DebugMode.Text");
                    }
                    return t;
                }
                set
                {
                    base.Text = value;
                }
            }

            #endregion

            #region methods

            public override void Execute()
            {
                string text = IXCafe.GetString("CafeMainController.SaveAction.Progress");
                // The progress text is pushed with its indent argument before saving and replaced
                // by Done afterwards.
                mainController.ProcessAppEvent(new MessageEvent(this, text, 1, MessageEventType.StatusInfo));

                mainController.SaveModel();

                TextBoxBase textBoxBase = mainController.ActiveTextBoxBase();
                // After saving, the text box undo buffer is cleared so Undo cannot revert text
                // that has been saved.
                if (textBoxBase != null && textBoxBase.CanUndo)
                {
                    textBoxBase.ClearUndo();
                }

                text = IXCafe.GetString("CafeTreeView.ProgressFeedback.Done");
                mainController.ProcessAppEvent(new MessageEvent(this, text, 1, MessageEventType.StatusInfo));
            }

            #endregion

            #region properties

            public override bool Executable
            {
                // Saving is disabled whenever debug mode is on.
                get { return ! IXCafe.DebugMode; }
            }

            #endregion
        }

        /// <summary>
        /// File-menu and toolbar action, Ctrl+Shift+A, that applies pending view changes without
        /// saving.
        /// </summary>
        private class ApplyAction : AbstractAction
        {
            #region attributes

            protected CafeMainController mainController;

            public ApplyAction(CafeMainController mainController)
            {
                this.mainController = mainController;

                text = IXCafe.GetString("CafeMainController.ApplyAction.Text");
                multiMode = ActionMultiMode.None;
                iconName                    = "AlraVia.Cafe.Icons.apply_16x16_8bit";

                MainMenuOrder               = ActionMainMenuOrder.File;
                SubMenuMergeOrder           = ActionMergeOrder.Pos60;
                ToolbarMergeOrder           = ActionMergeOrder.Top;

                GroupCommands = false;

                MenuShortcut                = Keys.A | Keys.Shift | Keys.Control;
            }

            #endregion

            #region methods

            /// <summary>
            /// The returned success flag is not used by the action.
            /// </summary>
            public override void Execute()
            {
                mainController.ApplyChanges();
            }

            #endregion
        }

        /// <summary>
        /// File-menu action that closes the first view of the controller, cast to a Form.
        /// </summary>
        private class ExitAction : AbstractAction
        {
            #region attributes

            protected CafeMainController mainController;

            public ExitAction(CafeMainController mainController)
            {
                this.mainController = mainController;

                text                        = IXCafe.GetString("CafeMainController.ExitAction.Text");
                multiMode                   = ActionMultiMode.None;

                MainMenuOrder               = ActionMainMenuOrder.File;
                SubMenuMergeOrder           = ActionMergeOrder.Bottom;

                GroupCommands               = false;
            }

            #endregion

            #region methods

            public override void Execute()
            {
                (((Form)mainController.Views[0]) as Form).Close();
            }

            #endregion
        }

        /// <summary>
        /// Edit-menu and toolbar action, Ctrl+Z, that undoes text typed in a property view's text
        /// box when possible and otherwise the last command in the shared command history.
        /// </summary>
        private class UndoAction : AbstractAction
        {
            #region attributes

            CommandHistory commandHistory;
            CafeMainController controller;

            public UndoAction(CafeMainController controller, CommandHistory commandHistory)
            {
                id                          = "EditUndoActionId";
                this.controller             = controller;
                this.commandHistory         = commandHistory;

                text                        = IXCafe.GetString("CafeMainController.UndoAction.Text");
                iconName                    = "AlraVia.Cafe.Icons.undo_16x16_8bit";

                MainMenuOrder               = ActionMainMenuOrder.Edit;
                SubMenuMergeOrder           = ActionMergeOrder.Top;
                ToolbarMergeOrder           = ActionMergeOrder.Pos40;

                MenuShortcut                = Keys.Z | Keys.Control;

                GroupCommands = false;
            }

            #endregion

            #region properties

            /// <summary>
            /// Enabled when the active text box can undo or the command history has an undoable
            /// command.
            /// </summary>
            public override bool Executable
            {
                get 
                {
                    TextBoxBase activeTextBoxBase = controller.ActiveTextBoxBase();
                    if (activeTextBoxBase != null && activeTextBoxBase.CanUndo)
                    {
                        return true;
                    }
                    return commandHistory.IsUndoable();
                }
            }

            /// <summary>
            /// Determines if the action leaves the property view and so requires the changes of the
            /// current property view to be applied.
            /// This action normally checks automatically, but in this case it is overridden: If a
            /// text box base is in use this action must not require the changes to be applied.
            /// </summary>
            public override bool LeavesPropertyView
            {
                // Leaving the property view is reported only when there is no text box or it has
                // nothing to undo, so a text undo keeps the view and its unapplied edits in place.
                get 
                {
                    TextBoxBase activeTextBoxBase = controller.ActiveTextBoxBase();
                    return activeTextBoxBase == null || ! activeTextBoxBase.CanUndo;
                }
                set { base.LeavesPropertyView = value; }
            }

            public override string Text
            {
                // With a text box active only the plain label is shown; otherwise the label is
                // followed by the text of the command at the history's UndoIndex, e.g. "Undo:
                // Rename" with localized words.
                get 
                {
                    TextBoxBase activeTextBoxBase = controller.ActiveTextBoxBase();
                    if (activeTextBoxBase != null)
                    {
                        return text;
                    }

                    // elsewise calculate step description from commandHistory
                    if (commandHistory.IsUndoable())
                    {
                        ICommand command = null;
                        {
                            CafeRootController rootController = controller.RootController;
                            command = rootController.CommandHistory[rootController.CommandHistory.UndoIndex] as ICommand;
                        }
                        if (command != null)
                        {
                            string text = this.text + ": " + command.Text;
                            return text;
                        }
                        return text;
                    }
                    return text;
                }
            }

            #endregion

            #region methods

            public override void Execute()
            {
                // Special cases: - in memo cells or Notes we rely on the implemented text undo
                //                - we avoid leaving a property view if a text box base is in use

                TextBoxBase activeTextBoxBase = controller.ActiveTextBoxBase();
                // Text undo takes precedence and the buffer is cleared afterwards, so the next
                // Undo press falls through to the command history.
                if (activeTextBoxBase != null && activeTextBoxBase.CanUndo)
                {
                    activeTextBoxBase.Undo();
                    activeTextBoxBase.ClearUndo();
                    return;
                }
                if (activeTextBoxBase != null)
                {
                    // A text box with nothing left to undo has its pending edits applied before
                    // the command history is undone.
                    controller.ViewHandler.ApplyViewChanges();
                }

                BasePropertyView basePropertyView = controller.AppState.LastActiveBasePropertyView;
                if (basePropertyView != null)
                {
                    // Automatic updates of the last active property view's item collection are
                    // switched off during the undo and switched back on afterwards.
                    basePropertyView.AutoUpdateModelItemCollection = false;
                }

                ICommand command = commandHistory.Undo(true);

                if (command != null)
                {
                    // The undone command is dispatched in Undo mode through ProcessAppEvent, so
                    // HandleCommandEvent shows the Undoing progress and forwards it to the parent
                    // and the views.
                    CommandEvent commandEvent = new CommandEvent(controller, command, CommandEventMode.Undo);
                    controller.ProcessAppEvent(commandEvent);
                }

                if (basePropertyView != null)
                {
                    basePropertyView.AutoUpdateModelItemCollection = true;
                }
            }

            #endregion
        }

        /// <summary>
        /// Edit-menu and toolbar action, Ctrl+Y, that redoes the next command in the shared command
        /// history.
        /// </summary>
        private class RedoAction : AbstractAction
        {
            #region attributes

            CommandHistory commandHistory;
            CafeMainController controller;

            public RedoAction(CafeMainController controller, CommandHistory commandHistory)
            {
                id = "EditRedoActionId";
                this.controller = controller;
                this.commandHistory = commandHistory;

                text                        = IXCafe.GetString("CafeMainController.RedoAction.Text");
                iconName                    = "AlraVia.Cafe.Icons.redo_16x16_8bit";

                MainMenuOrder               = ActionMainMenuOrder.Edit;
                SubMenuMergeOrder           = ActionMergeOrder.Top;
                ToolbarMergeOrder           = ActionMergeOrder.Pos40;

                MenuShortcut                = Keys.Y | Keys.Control;

                GroupCommands = false;
            }

            #endregion

            #region properties

            public override bool Executable
            {
                get 
                {
                    TextBoxBase activeTextBoxBase = controller.ActiveTextBoxBase();
                    // Redo is disabled whenever a property view text box is active, even if the
                    // history has redoable commands.
                    if (activeTextBoxBase != null)
                    {
                        return false;
                    }
                    return commandHistory.IsRedoable();
                }
            }

            public override string Text
            {
                get 
                {
                    // calculate step description when property view contains a TextBoxBase
                    TextBoxBase activeTextBoxBase = controller.ActiveTextBoxBase();
                    // With a text box active only the plain label is shown; otherwise the label is
                    // followed by the text of the command at the history's RedoIndex.
                    if (activeTextBoxBase != null)
                    {
                        return text;
                    }

                    // elsewise calculate step description from commandHistory
                    if (commandHistory.IsRedoable())
                    {
                        ICommand command = null;
                        {
                            CafeRootController rootController = controller.RootController;
                            command = rootController.CommandHistory[rootController.CommandHistory.RedoIndex] as ICommand;
                        }
                        if (command != null)
                        {
                            string text = this.text + ": " + command.Text;
                            return text;
                        }
                        return text;
                    }
                    return text;
                }
            }

            #endregion

            #region methods

            public override void Execute()
            {
                // Special cases: - in memo cells or Notes we rely on the implemented text undo

                TextBoxBase activeTextBoxBase = controller.ActiveTextBoxBase();
                // With a text box active the action does nothing, matching its disabled state.
                if (activeTextBoxBase != null)
                {
                    return;
                }

                ICommand command = commandHistory.Redo(true);

                if (command != null)
                {
                    // The redone command is dispatched in Redo mode, so the status panel shows the
                    // Redoing progress text.
                    CommandEvent commandEvent = new CommandEvent(controller, command, CommandEventMode.Redo);
                    controller.ProcessAppEvent(commandEvent);
                }
            }

            #endregion
        }

        /// <summary>
        /// Tools-menu action that opens the options dialog through ShowOptions.
        /// </summary>
        private class ShowOptionsAction : AbstractAction
        {
            #region attributes

            private CafeMainController mainController;

            public ShowOptionsAction(CafeMainController mainController)
            {
                this.mainController = mainController;

                text = IXCafe.GetString("CafeMainController.ShowOptionsAction.Text");
                multiMode = ActionMultiMode.None;

                MainMenuOrder               = ActionMainMenuOrder.Tools;
                SubMenuMergeOrder           = ActionMergeOrder.Bottom;

                GroupCommands = false;
            }

            #endregion

            #region methods

            public override void Execute()
            {
                mainController.ShowOptions();
            }

            #endregion
        }

        /// <summary>
        /// Help action on F1 in menu, toolbar and context menu; it prefers the focused view's help
        /// context and falls back to the main help.
        /// </summary>
        private class ShowContextHelpAction : AbstractAction
        {
            #region attributes

            CafeMainController mainController;

            public ShowContextHelpAction(CafeMainController mainController)
            {
                this.mainController = mainController;
                text                        = IXCafe.GetString("CafeMainController.ShowContextHelpAction.Text");
                MainMenuOrder               = ActionMainMenuOrder.Help;
                SubMenuMergeOrder           = ActionMergeOrder.Top;
                ToolbarMergeOrder           = ActionMergeOrder.Bottom;
                ContextMenuMergeOrder       = ActionMergeOrder.Bottom;
                iconName                    = "AlraVia.Cafe.Icons.help_16x16_8bit";

                GroupCommands               = false;
                MenuShortcut                = Keys.F1;
            }

            #endregion

            #region methods

            public override void Execute()
            {
                mainController.ShowContextHelp();
            }

            #endregion
        }

        /// <summary>
        /// Help-menu action, Ctrl+F1, that opens the main help file at the configured keyword.
        /// </summary>
        private class ShowHelpAction : AbstractAction
        {
            #region attributes

            CafeMainController mainController;

            public ShowHelpAction(CafeMainController mainController)
            {
                this.mainController = mainController;
                text                        = IXCafe.GetString("CafeMainController.ShowHelpAction.Text");
                MainMenuOrder               = ActionMainMenuOrder.Help;
                SubMenuMergeOrder           = ActionMergeOrder.Top;
                iconName                    = "AlraVia.Cafe.Icons.mainhelp_16x16_8bit";

                GroupCommands               = false;
                MenuShortcut                = Keys.F1 | Keys.Control;
            }

            #endregion

            #region methods

            public override void Execute()
            {
                mainController.ShowHelp();
            }

            #endregion
        }

        private class ShowAboutBoxAction : AbstractAction
        {
            #region attributes

            CafeMainController mainController;

            /// <summary>
            /// The label is formatted once here with the application name, so the controller's view
            /// handler must exist before this action is built.
            /// </summary>
            public ShowAboutBoxAction(CafeMainController mainController)
            {
                this.mainController = mainController;
                text                        = String.Format(IXCafe.GetString("CafeMainController.ShowAboutBoxAction.Text"), this.mainController.ApplicationName);
                iconName                    = "";

                MainMenuOrder               = ActionMainMenuOrder.Help;
                SubMenuMergeOrder           = ActionMergeOrder.Bottom;
                MenuShortcut                = Keys.None;
            }

            #endregion

            #region methods

            public override void Execute()
            {
                mainController.ShowAboutBox();
            }

            #endregion
        }

        /// <summary>
        /// View-menu and toolbar action, Ctrl+B, that steps back in the navigation history and
        /// replays the recorded events.
        /// </summary>
        private class BackAction : AbstractAction
        {
            private NavigationHistory navigationHistory;
            private IController controller;
            private IViewHandler viewHandler;

            public BackAction(IController controller, IViewHandler viewHandler, NavigationHistory navigationHistory)
            {
                this.controller         = controller;
                this.viewHandler        = viewHandler;
                this.navigationHistory  = navigationHistory;
                text                    = IXCafe.GetString("CafeMainController.BackAction.Text");
                iconName                = "AlraVia.Cafe.Icons.back_16x16_8bit";

                MainMenuOrder           = ActionMainMenuOrder.View;
                SubMenuMergeOrder       = ActionMergeOrder.Pos20;
                ToolbarMergeOrder       = ActionMergeOrder.Pos50;

                MenuShortcut            = Keys.B | Keys.Control;
            }

            #region properties

            public override bool Executable
            {
                // Enabled while the navigation history has an earlier entry.
                get { return navigationHistory.IsUndoable(); }
            }

            #endregion

            #region methods

            public override void Execute()
            {
                // Pending view edits are applied before the replayed events change the selection.
                viewHandler.ApplyViewChanges();

                string text = IXCafe.GetString("CafeMainController.BackAction.Progress");
                controller.ProcessAppEvent(new MessageEvent(this, text, 1, MessageEventType.StatusInfo));

                // The history entry is replayed by sending its recorded events to the controller,
                // which handles them like fresh select and tab events.
                NavigationHistoryItem navigationHistoryItem = navigationHistory.Undo(false);
                navigationHistoryItem.Send(controller);

                controller.ProcessAppEvent(new MessageEvent(this, "", 1, MessageEventType.StatusInfo));
            }

            #endregion
        }

        /// <summary>
        /// View-menu and toolbar action, Ctrl+Shift+Y, that steps forward in the navigation
        /// history.
        /// </summary>
        private class ForwardAction : AbstractAction
        {
            private NavigationHistory navigationHistory;
            private IController controller;
            private IViewHandler viewHandler;

            public ForwardAction(IController controller, IViewHandler viewHandler, NavigationHistory navigationHistory)
            {
                this.controller         = controller;
                this.viewHandler        = viewHandler;
                this.navigationHistory  = navigationHistory;
                text                    = IXCafe.GetString("CafeMainController.ForwardAction.Text");
                iconName                = "AlraVia.Cafe.Icons.forward_16x16_8bit";

                MainMenuOrder           = ActionMainMenuOrder.View;
                SubMenuMergeOrder       = ActionMergeOrder.Pos20;
                ToolbarMergeOrder       = ActionMergeOrder.Pos50;

                MenuShortcut            = Keys.Y | Keys.Shift | Keys.Control;
            }

            #region properties

            public override bool Executable
            {
                // Enabled while the navigation history has a later entry to go forward to.
                get { return navigationHistory.IsRedoable(); }
            }

            #endregion

            #region methods

            public override void Execute()
            {
                viewHandler.ApplyViewChanges();

                string text = IXCafe.GetString("CafeMainController.ForwardAction.Progress");
                controller.ProcessAppEvent(new MessageEvent(this, text, 1, MessageEventType.StatusInfo));

                // The next entry is sent to the controller so its recorded select, open and tab
                // events are replayed.
                NavigationHistoryItem navigationHistoryItem = navigationHistory.Redo(false);
                navigationHistoryItem.Send(controller);

                controller.ProcessAppEvent(new MessageEvent(this, "", 1, MessageEventType.StatusInfo));
            }

            #endregion
        }

        #endregion
    }
}
