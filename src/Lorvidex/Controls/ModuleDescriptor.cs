/*
 * A read-only wrapper over a ModuleInfo for display. It exposes the module's name, its Ref as
 * Assembly, and its type.
 */
using Microsoft.Practices.Composite.Modularity;

namespace Lorvidex.Controls
{
    class ModuleDescriptor
    {
        private readonly ModuleInfo module;

        public string Name 
        {
            get { return this.module.ModuleName; }
        }

        public string Assembly 
        {
            get { return this.module.Ref; }
        }
        
        public string ModuleType
        {
            get { return this.module.ModuleType; }
        }

        public string SplitDescription
        {
            // For name M and type T this yields "Name = M" and "Type = T" on two lines.
            get { return "Name = " + Name + "\nType = " + ModuleType; }
        }

        public ModuleDescriptor(ModuleInfo module) 
        {
            this.module = module;
        }
    }
}
