// Stand-in for the Prism library (not the real thing): the module types the add-in uses.
using System;
using System.Collections.Generic;

namespace Prism.Modularity
{
    /// <summary>A module that sets itself up when the bootstrapper loads it.</summary>
    public interface IModule
    {
        void Initialize();
    }

    /// <summary>Names a module and the assembly-qualified name of its type.</summary>
    public class ModuleInfo
    {
        public ModuleInfo(string name, string type)
        {
            if (string.IsNullOrEmpty(name))
                throw new ArgumentException("A module needs a name.", nameof(name));
            if (string.IsNullOrEmpty(type))
                throw new ArgumentException("A module needs a type name.", nameof(type));
            ModuleName = name;
            ModuleType = type;
        }

        public string ModuleName { get; }

        public string ModuleType { get; }
    }

    /// <summary>The modules to load, in the order they were added.</summary>
    public class ModuleCatalog
    {
        private readonly List<ModuleInfo> modules = new List<ModuleInfo>();

        public IEnumerable<ModuleInfo> Modules
        {
            get { return modules.AsReadOnly(); }
        }

        public ModuleCatalog AddModule(ModuleInfo moduleInfo)
        {
            if (moduleInfo == null)
                throw new ArgumentNullException(nameof(moduleInfo));
            if (modules.Exists(m => m.ModuleName == moduleInfo.ModuleName))
                throw new InvalidOperationException("A module named " + moduleInfo.ModuleName + " is already in the catalog.");
            modules.Add(moduleInfo);
            return this;
        }
    }
}
