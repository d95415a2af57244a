using System.ComponentModel;
using System.Windows.Threading;
using Lorvidex.Services;
using Microsoft.Practices.Composite.UnityExtensions;
using Microsoft.Practices.Unity;
using Microsoft.Practices.Composite.Logging;

namespace Lorvidex.Data
{
    /// <summary>
    /// Base of the client's models (shell application, aspects, workspaces, services): holds the
    /// container, the parent model and the construction strategy, tells its property changes, and
    /// is activated once into Ready and terminated once.
    /// </summary>
    public abstract class ViewModel : DispatcherObject, INotifyPropertyChanged
    {
        /// <summary>The annotation that marks a table row the user added.</summary>
        public const string TableRowManualAdded = "TableRowManualAdded";

        /// <summary>The annotation that marks a table cell whose zone the user changed, for learning.</summary>
        public const string TableCellARTLearning = "TableCellARTLearning";

        private ViewModelState state;
        private bool terminated;

        protected ViewModel(IUnityContainer services)
            : this(services, null)
        {
        }

        protected ViewModel(IUnityContainer services, ViewModel parent)
        {
            this.Services = services;
            this.Parent = parent;
            this.Logger = services.TryResolve<ILoggerService>() ?? new LoggerService(services);
            // Without a registered strategy, construction runs at once on the caller's thread.
            this.ConstructionStrategy = services.TryResolve<IConstructionStrategy>() ?? new SyncConstructionStrategy();
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public IUnityContainer Services { get; }

        public ViewModel Parent { get; }

        public ILoggerService Logger { get; }

        public IConstructionStrategy ConstructionStrategy { get; }

        public ViewModelState State
        {
            get { return this.state; }
            set
            {
                if (this.state != value)
                {
                    this.state = value;
                    this.SendPropertyChanged("State");
                    this.SendPropertyChanged("IsReady");
                    this.OnStateChanged();
                }
            }
        }

        public bool IsReady
        {
            get { return this.state == ViewModelState.Ready; }
        }

        public bool IsWorking
        {
            get { return this.state == ViewModelState.Working; }
        }

        public void Activate()
        {
            this.OnActivated();
        }

        public void Deactivate()
        {
            this.OnDeactivated();
        }

        /// <summary>Ends the model once; later calls do nothing.</summary>
        public void Terminate()
        {
            if (this.terminated)
            {
                return;
            }
            this.terminated = true;
            this.OnTerminating();
        }

        /// <summary>Tells a property change, with its new value in the debug log.</summary>
        public void SendPropertyChangedLogged(string propertyName, object value)
        {
            this.Logger.Log(string.Format("{0} '{1}' changed to '{2}'", GetType().Name, propertyName, value), Category.Debug, Priority.None);
            this.SendPropertyChanged(propertyName);
        }

        public void SendPropertyChanged(string propertyName)
        {
            this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        protected virtual void OnActivated()
        {
            this.State = ViewModelState.Ready;
        }

        protected virtual void OnStateChanged()
        {
        }

        protected virtual void OnDeactivated()
        {
        }

        protected virtual void OnTerminating()
        {
            this.State = ViewModelState.Invalid;
        }
    }
}
