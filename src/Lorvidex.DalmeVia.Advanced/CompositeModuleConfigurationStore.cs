/*
 * Merges module entries from several Modules configuration sections into one section that a module
 * catalog reads through RetrieveModuleConfigurationSection.
 */
using Microsoft.Practices.Composite.Modularity;

namespace Lorvidex.Shell
{
    internal class CompositeModuleConfigurationStore:IConfigurationStore
    {
        private readonly ModulesConfigurationSection section = new ModulesConfigurationSection();

        public CompositeModuleConfigurationStore()
        {
        }
        /// <summary>
        /// A null section is ignored; otherwise its elements are appended in order after those
        /// already added.
        /// </summary>
        public void AddSection(ModulesConfigurationSection section)
        {
            if (section == null)
            {
                return;
            }

            foreach (ModuleConfigurationElement element in section.Modules)
            {
                this.section.Modules.Add(element);
            }
        }

        /// <summary>
        /// Returns the same accumulated instance on every call, including sections added after an
        /// earlier call.
        /// </summary>
        public ModulesConfigurationSection RetrieveModuleConfigurationSection()
        {
            return this.section;
        }
    }
}
