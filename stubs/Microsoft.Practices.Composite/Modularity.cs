// Stand-in for Microsoft.Practices.Composite.Modularity: the Modules config section, the catalog read
// from it, and the module manager that loads each module's assembly, builds the module through the
// container and initializes it after the modules it depends on.
using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Reflection;
using Microsoft.Practices.Composite.Logging;
using Microsoft.Practices.Unity;

namespace Microsoft.Practices.Composite.Modularity
{
    public interface IModule
    {
        void Initialize();
    }

    public enum ModuleState
    {
        NotStarted,
        ReadyForInitialization,
        Initializing,
        Initialized
    }

    public enum InitializationMode
    {
        WhenAvailable,
        OnDemand
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class ModuleDependencyAttribute : Attribute
    {
        public ModuleDependencyAttribute(string moduleName)
        {
            this.ModuleName = moduleName;
        }

        public string ModuleName { get; }
    }

    public class ModuleInfo
    {
        public string ModuleName { get; set; }

        public string ModuleType { get; set; }

        public string Ref { get; set; }

        public ModuleState State { get; set; }

        public InitializationMode InitializationMode { get; set; }

        public List<string> DependsOn { get; } = new List<string>();
    }

    public interface IModuleCatalog
    {
        IEnumerable<ModuleInfo> Modules { get; }

        void AddModule(ModuleInfo moduleInfo);

        void Initialize();
    }

    public class ModuleCatalog : IModuleCatalog
    {
        private readonly List<ModuleInfo> modules = new List<ModuleInfo>();

        public IEnumerable<ModuleInfo> Modules => this.modules;

        public void AddModule(ModuleInfo moduleInfo)
        {
            this.modules.Add(moduleInfo);
        }

        public virtual void Initialize()
        {
        }

        /// <summary>The modules ordered so that each comes after the modules it depends on.</summary>
        public IEnumerable<ModuleInfo> Sort()
        {
            List<ModuleInfo> result = new List<ModuleInfo>();
            HashSet<string> visiting = new HashSet<string>();
            foreach (ModuleInfo module in this.modules)
            {
                this.Visit(module, result, visiting);
            }
            return result;
        }

        private void Visit(ModuleInfo module, List<ModuleInfo> result, HashSet<string> visiting)
        {
            if (result.Contains(module))
            {
                return;
            }
            if (!visiting.Add(module.ModuleName))
            {
                throw new InvalidOperationException("Cyclic module dependency at " + module.ModuleName);
            }
            foreach (string dependency in module.DependsOn)
            {
                ModuleInfo other = this.modules.FirstOrDefault(m => m.ModuleName == dependency);
                if (other == null)
                {
                    throw new InvalidOperationException("Module " + module.ModuleName + " depends on the missing module " + dependency);
                }
                this.Visit(other, result, visiting);
            }
            result.Add(module);
        }
    }

    public interface IConfigurationStore
    {
        ModulesConfigurationSection RetrieveModuleConfigurationSection();
    }

    public class ConfigurationModuleCatalog : ModuleCatalog
    {
        public IConfigurationStore Store { get; set; }

        private bool initialized;

        public override void Initialize()
        {
            if (this.initialized || this.Store == null)
            {
                return;
            }
            this.initialized = true;
            ModulesConfigurationSection section = this.Store.RetrieveModuleConfigurationSection();
            if (section == null)
            {
                return;
            }
            foreach (ModuleConfigurationElement element in section.Modules)
            {
                ModuleInfo info = new ModuleInfo
                {
                    ModuleName = element.ModuleName,
                    ModuleType = element.ModuleType,
                    Ref = element.AssemblyFile,
                    InitializationMode = element.StartupLoaded ? InitializationMode.WhenAvailable : InitializationMode.OnDemand
                };
                foreach (ModuleDependencyConfigurationElement dependency in element.Dependencies)
                {
                    info.DependsOn.Add(dependency.ModuleName);
                }
                this.AddModule(info);
            }
        }
    }

    public class ModulesConfigurationSection : ConfigurationSection
    {
        [ConfigurationProperty("", IsDefaultCollection = true)]
        public ModuleConfigurationElementCollection Modules
        {
            get { return (ModuleConfigurationElementCollection)base[""]; }
        }
    }

    [ConfigurationCollection(typeof(ModuleConfigurationElement), AddItemName = "module", CollectionType = ConfigurationElementCollectionType.BasicMap)]
    public class ModuleConfigurationElementCollection : ConfigurationElementCollection
    {
        public override ConfigurationElementCollectionType CollectionType => ConfigurationElementCollectionType.BasicMap;

        protected override string ElementName => "module";

        public void Add(ModuleConfigurationElement element)
        {
            this.BaseAdd(element);
        }

        protected override ConfigurationElement CreateNewElement()
        {
            return new ModuleConfigurationElement();
        }

        protected override object GetElementKey(ConfigurationElement element)
        {
            return ((ModuleConfigurationElement)element).ModuleName;
        }
    }

    public class ModuleConfigurationElement : ConfigurationElement
    {
        [ConfigurationProperty("assemblyFile", IsRequired = true)]
        public string AssemblyFile
        {
            get { return (string)this["assemblyFile"]; }
            set { this["assemblyFile"] = value; }
        }

        [ConfigurationProperty("moduleType", IsRequired = true)]
        public string ModuleType
        {
            get { return (string)this["moduleType"]; }
            set { this["moduleType"] = value; }
        }

        [ConfigurationProperty("moduleName", IsRequired = true, IsKey = true)]
        public string ModuleName
        {
            get { return (string)this["moduleName"]; }
            set { this["moduleName"] = value; }
        }

        [ConfigurationProperty("startupLoaded", DefaultValue = true)]
        public bool StartupLoaded
        {
            get { return (bool)this["startupLoaded"]; }
            set { this["startupLoaded"] = value; }
        }

        [ConfigurationProperty("dependencies")]
        public ModuleDependencyCollection Dependencies
        {
            get { return (ModuleDependencyCollection)this["dependencies"]; }
        }
    }

    [ConfigurationCollection(typeof(ModuleDependencyConfigurationElement), AddItemName = "dependency", CollectionType = ConfigurationElementCollectionType.BasicMap)]
    public class ModuleDependencyCollection : ConfigurationElementCollection
    {
        public override ConfigurationElementCollectionType CollectionType => ConfigurationElementCollectionType.BasicMap;

        protected override string ElementName => "dependency";

        protected override ConfigurationElement CreateNewElement()
        {
            return new ModuleDependencyConfigurationElement();
        }

        protected override object GetElementKey(ConfigurationElement element)
        {
            return ((ModuleDependencyConfigurationElement)element).ModuleName;
        }
    }

    public class ModuleDependencyConfigurationElement : ConfigurationElement
    {
        [ConfigurationProperty("moduleName", IsRequired = true, IsKey = true)]
        public string ModuleName
        {
            get { return (string)this["moduleName"]; }
            set { this["moduleName"] = value; }
        }
    }

    public interface IModuleManager
    {
        void Run();

        void LoadModule(string moduleName);
    }

    public class ModuleManager : IModuleManager
    {
        private readonly IModuleCatalog catalog;
        private readonly IUnityContainer container;
        private readonly ILoggerFacade logger;

        public ModuleManager(IModuleCatalog catalog, IUnityContainer container, ILoggerFacade logger)
        {
            this.catalog = catalog;
            this.container = container;
            this.logger = logger;
        }

        /// <summary>Initializes the modules loaded at startup, each after those it depends on.</summary>
        public void Run()
        {
            this.catalog.Initialize();
            IEnumerable<ModuleInfo> modules = this.catalog is ModuleCatalog sortable ? sortable.Sort() : this.catalog.Modules;
            foreach (ModuleInfo module in modules.Where(m => m.InitializationMode == InitializationMode.WhenAvailable).ToList())
            {
                this.Initialize(module);
            }
        }

        public void LoadModule(string moduleName)
        {
            ModuleInfo module = this.catalog.Modules.FirstOrDefault(m => m.ModuleName == moduleName);
            if (module == null)
            {
                throw new InvalidOperationException("No module named " + moduleName);
            }
            foreach (string dependency in module.DependsOn)
            {
                this.LoadModule(dependency);
            }
            this.Initialize(module);
        }

        private void Initialize(ModuleInfo module)
        {
            if (module.State == ModuleState.Initialized)
            {
                return;
            }
            if (!string.IsNullOrEmpty(module.Ref))
            {
                string path = module.Ref;
                if (!Path.IsPathRooted(path))
                {
                    path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, path);
                }
                Assembly.LoadFrom(path);
            }
            Type type = Type.GetType(module.ModuleType, true);
            module.State = ModuleState.Initializing;
            IModule instance = (IModule)this.container.Resolve(type, null);
            instance.Initialize();
            module.State = ModuleState.Initialized;
            this.logger.Log("Module " + module.ModuleName + " initialized.", Category.Debug, Priority.Low);
        }
    }
}

namespace Microsoft.Practices.Composite.Modularity
{
    /// <summary>Names a module class in the catalog.</summary>
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ModuleAttribute : Attribute
    {
        public string ModuleName { get; set; }

        public bool OnDemand { get; set; }
    }
}
