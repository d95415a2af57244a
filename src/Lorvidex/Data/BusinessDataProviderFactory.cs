/*
 * Presents an IDataProviderFactory model as a view model whose command replaces the application's
 * data provider with a new one from the factory. CreateProvider first closes any open data, then
 * asks the factory for a provider, wraps it in a BusinessDataProvider and passes it to the
 * application. Caption and IsAvailable are read straight from the model.
 */
using Lorvidex.Controls;
using Lorvidex.Services;
using DrabeTix.Data.Xml;
using DrabeTix.Localization;
using Microsoft.Practices.Composite;
using Microsoft.Practices.Composite.Logging;
using Microsoft.Practices.Composite.Modularity;
using Microsoft.Practices.Composite.Presentation;
using Microsoft.Practices.Composite.Presentation.Commands;
using Microsoft.Practices.Composite.Presentation.Regions;
using Microsoft.Practices.Unity;
using System.Windows;
using Lorvidex.Data.Properties;


namespace Lorvidex.Data
{
    /// <summary>
    /// Business data provider factory
    /// </summary>
    public class BusinessDataProviderFactory : ViewModel
    {
        /// <summary>
        /// Create provider command
        /// </summary>
        public DelegateCommand<object> CreateProviderCommand { get; private set; }

        public BusinessDataProviderFactory(IUnityContainer services, BusinessApplication application, IDataProviderFactory model)
                : base(services, application)
        {
            Model = model;
            CreateProviderCommand = new DelegateCommand<object>(d => { CreateProvider(); }, d => CanCreateProvider());
            this.State = ViewModelState.Ready;
        }

        public bool IsAvailable
        {
            get { return Model.IsAvailable; }
        }

        public string Caption
        {
            get { return Model.Caption; }
        }

        public IDataProviderFactory Model
        {
            get;
        }

        public BusinessApplication Application
        {
            // Resolves to null when Parent is not a BusinessApplication.
            get { return (Parent as BusinessApplication); }
        }


        public void CreateProvider()
        {
            if (!CanCreateProvider())
            {
                return;
            }
            // When data is open, it must close first; if CloseData returns false, the current data
            // stays and no provider is created.
            if (Application.HasData && !Application.CloseData())
            {
                return;
            }

            Logger.Log(string.Format("Create provider from factory '{0}'", this.Model.GetType()), Category.Debug, Priority.None);
            
            // The factory is called with a null argument. A null result is only logged, and since
            // any earlier data was already closed above, the application is then left with no new
            // provider.
            IDataProvider provider = Model.GetProvider(null);
            if (provider == null)
            {
                Logger.Log(string.Format("Create provider from factory '{0}' returns <null>", this.Model.GetType()), Category.Debug, Priority.None);
            }
            if (provider != null)
            {
                Application.ChangeDataProvider(new BusinessDataProvider(this.Services, this.Application, provider));
            }
        }

        public bool CanCreateProvider()
        {
            // Availability follows the model, so the command is enabled and disabled along with
            // the factory's IsAvailable.
            return (Model != null) && Model.IsAvailable;
        }
    }
}
