/*
 * Chooses and builds the data provider for a session from settings held in a Unity container. Init
 * runs once in the constructor and fixes a default provider ID. CreateProvider builds a new
 * provider of that kind on each call and records it as CurrentProvider, while GetProvider builds
 * any kind by ID without recording it.
 */
using System;
using System.Collections.Generic;
using Lorvidex.Data;
using Lorvidex.Services;
using Microsoft.Practices.Unity;
using Lorvidex;

namespace Lorvidex.Services
{
    public class DataProviderService
    {
        private IUnityContainer services;

        public IDataProvider CurrentProvider { get; private set; }

        private FlowDataProviderID defaultProviderId;

        public DataProviderService(IUnityContainer services)
        {
            CurrentProvider = null;
            this.services = services;

            Init();
        }

        public IDataProvider CreateProvider()
        {
            CurrentProvider = GetProvider(defaultProviderId);
            return CurrentProvider;
        }

        public IDataProvider GetProvider(FlowDataProviderID id)
        {
            switch (id)
            {
                case FlowDataProviderID.DspTestProvider:
                    return new DspFlowDataProvider(services);

                case FlowDataProviderID.SapLearningProvider:
                    return new SapLearningDataProvider(services);

                case FlowDataProviderID.SapProvider:
                    return new SapFlowDataProvider(services);

                case FlowDataProviderID.PoolProvider:
                {
                    var provider = new PoolDataProvider();

                    // The pool provider gets a one-file queue taken from the System.UsePool
                    // setting, which may be null when this ID is requested directly.
                    var filename = services.TryResolve<string>("System.UsePool");
                    provider.PoolFilenames = new System.Collections.Generic.List<string> {filename};
                    return provider;
                }

                case FlowDataProviderID.SapCloudProvider:
                    return new SapCloudDataProvider(services);

                case FlowDataProviderID.SapAdHocProvider:
                    return new SapAdHocDataProvider(services);

                default:
                    throw new Exception("Dataprovider missing:" + id);
            }
        }

        /// <summary>
        /// Order of precedence: a non-empty System.UsePool selects the pool provider; otherwise a
        /// System.UseRole of "User", in any letter case, selects SapProvider, and any other or
        /// missing role selects DspTestProvider.
        /// </summary>
        private void Init()
        {
            if (!string.IsNullOrEmpty(services.TryResolve<string>("System.UsePool")))
            {
                defaultProviderId = FlowDataProviderID.PoolProvider;

                return;
            }

            var roleToUse = services.TryResolve<string>("System.UseRole");

            var useWispro = true;
            if (String.Equals("User", roleToUse, StringComparison.InvariantCultureIgnoreCase))
            {
                // Use 'workplace validation' plug-in
                useWispro = false;
            }

            if (useWispro)
            {
                defaultProviderId = FlowDataProviderID.DspTestProvider;

                return;
            }

            defaultProviderId = FlowDataProviderID.SapProvider;
        }
    }
}
