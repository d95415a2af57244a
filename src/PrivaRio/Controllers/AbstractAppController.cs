using System.Collections.Generic;

using AlraVia.Cafe.Actions;
using AlraVia.Cafe.Config;
using AlraVia.Cafe.Events;
using AlraVia.Cafe.Model;
using AlraVia.Cafe.Views;

namespace AlraVia.Cafe.Controllers {
    /// <summary>
    /// Used for applications who need to override any of the base functionality of AbstractController.
    /// There is no longer an interface that defines the methods that are being used by AbstractAppController,
    /// but rather you may just inherit from this class and override.
    /// 
    /// Note that all of these methods still need to be called by the application that IXCafe is embedded in. 
    /// This means that all of the jump off points are still available.
    /// </summary>
    public class AbstractAppController : AbstractController, IAppController {
        /// <summary>
        /// Starts empty, so the main window binds no menus unless a subclass adds descriptors here.
        /// </summary>
        protected List<MainMenuDescriptor> mainMenuDescriptors = new List<MainMenuDescriptor>();

        // == ctor ==========================================================

        public AbstractAppController(
            IModel model,
            IModelItem modelItem,
            AppState appState,
            ControllerDescriptor descriptor,
            IController parent ) : base( model, modelItem, appState, descriptor, parent ) {
        }

        /// <summary>
        /// The name of the application, used as the XML root element.
        /// </summary>
        public virtual string ApplicationName {
            get {
                // Defaults to the descriptor's display name, the same value ApplicationTitle uses,
                // so the XML root and the caption match until one is overridden.
                return Descriptor.DisplayName;
            }
        }

        /// <summary>
        /// The application title, used in the window caption.
        /// </summary>
        public virtual string ApplicationTitle {
            get {
                return Descriptor.DisplayName;
            }
        }

        /// <summary>
        /// Login implementation. Returns the result of the login attempt.
        /// </summary>
        /// <param name="commandLineArguments"></param>
        /// <returns>the login result</returns>
        public virtual AppControllerLoginResult Login( Dictionary<string, string> commandLineArguments ) {
            // The default reports OK without reading the arguments, so applications with no login
            // step start directly.
            return AppControllerLoginResult.Success;
        }

        /// <summary>
        /// Logout implementation.
        /// </summary>
        /// <returns></returns>
        public virtual bool Logout() {
            // Returning true lets logout proceed; override to return false when it must be
            // stopped.
            return true;
        }

        /// <summary>
        /// Save implementation. Return true to indicate that the application can exit or false to indicate
        /// that the application should abort the exit.
        /// </summary>
        /// <returns>true = OK to exit, false = abort exit process</returns>
        public virtual bool Save() {
            // The default always allows exit, so nothing is saved or checked unless a subclass
            // overrides this.
            return true;
        }

        /// <summary>
        /// Normally, the Save will be aborted if validation fails. If validation fails due to
        /// a warning, this method returns true to indicate that the save should continue despite
        /// the validation failure.
        /// </summary>
        public virtual bool CanSave {
            get {
                // Only None and Warning let the save go ahead; every other ValidateErrorType
                // value, including any added later, blocks it.
                return ( ValidateErrorType == ValidateErrorType.None || ValidateErrorType == ValidateErrorType.Warning );
            }
        }

        /// <summary>
        /// Returns a list of main menu descriptors that are to be bound
        /// by the main window.
        /// </summary>
        public List<MainMenuDescriptor> MainMenuDescriptors {
            get {
                // Returns the live list rather than a copy, so callers that add or remove entries
                // change what the main window binds.
                return mainMenuDescriptors;
            }
        }

        /// <summary>
        /// If the application controller wants to display a custom splash screen, override this
        /// and return that view. If null is returned, the default Cafe splash screen will be
        /// displayed.
        /// </summary>
        public virtual ISplashView SplashView {
            get {
                // Null selects the framework's default splash screen.
                return null;
            }
        }

        /// <summary>
        /// Process the command line arguments. Return false to suppress
        /// any default processing done by the framework.
        /// </summary>
        /// <param name="commandLineArguments"></param>
        /// <returns></returns>
        public virtual bool ProcessCommandLine( Dictionary<string, string> commandLineArguments ) {
            // True keeps the framework's default command-line processing; false suppresses it.
            return true;
        }
    }
}
