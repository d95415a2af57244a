using System;
using DrabeTix.Runtime;
using DrabeTix.Runtime.Sitemap;

namespace DrabeTix.Runtime.Design.Guidance
{
    /// <summary>
    /// Helpers the guidance wizards build their pipelines with.
    /// </summary>
    public static class Utils
    {
        /// <summary>
        /// Appends the component of the given class to the pipeline. The sitemap's component of that
        /// class is used when there is one; otherwise one is registered, named by the class's last
        /// part, its assembly the one that holds the class (FindModuleAssembly).
        /// </summary>
        public static IComponentDescriptor AddComponentToPipeline(ISitemap sitemap, IPipelineDescriptor pipeline, string className)
        {
            IComponentDescriptor component = FindComponent(sitemap, className);
            if (component == null)
            {
                component = sitemap.createComponent();
                component.Src = className;
                component.Name = className.Substring(className.LastIndexOf('.') + 1);
                var assembly = FindModuleAssembly(className);
                if (assembly != null)
                {
                    component.Assembly = System.IO.Path.GetFileName(assembly.Location);
                }
            }

            pipeline.createPipelineComponent(component);
            return component;
        }

        /// <summary>
        /// Appends the component of the given class to the pipeline; the sitemap's component of that
        /// class is used when there is one, otherwise one is registered under the given assembly and name.
        /// </summary>
        public static IComponentDescriptor AddComponentToPipeline(ISitemap sitemap, IPipelineDescriptor pipeline, string className, string assembly, string name)
        {
            IComponentDescriptor component = FindComponent(sitemap, className);
            if (component == null)
            {
                component = sitemap.createComponent();
                component.Src = className;
                component.Assembly = assembly;
                component.Name = name;
            }

            pipeline.createPipelineComponent(component);
            return component;
        }

        /// <summary>
        /// The assembly that holds the class: a loaded one, else the module library that its namespace
        /// or a leading part of it names ("DrabeTix.Modules.Transformers.ImageTransformer" is looked for in
        /// DrabeTix.Modules.Transformers.dll, then DrabeTix.Modules.dll), found and loaded from its file as
        /// the runtime's assembly loader does. Null when none holds it.
        /// </summary>
        private static System.Reflection.Assembly FindModuleAssembly(string className)
        {
            foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                if (assembly.GetType(className, false) != null)
                {
                    return assembly;
                }
            }

            for (string name = className; name.LastIndexOf('.') > 0; )
            {
                name = name.Substring(0, name.LastIndexOf('.'));
                string file = AssemblyLoader.Instance.FindAssembly(name + ".dll");
                if (file.Length > 0)
                {
                    var assembly = System.Reflection.Assembly.LoadFrom(file);
                    if (assembly.GetType(className, false) != null)
                    {
                        return assembly;
                    }
                }
            }
            return null;
        }

        /// <summary>The sitemap's component of the given class, or null.</summary>
        private static IComponentDescriptor FindComponent(ISitemap sitemap, string className)
        {
            for (int i = 0; i < sitemap.Components.Count; i++)
            {
                if (sitemap.Components[i].Src == className)
                {
                    return sitemap.Components[i];
                }
            }
            return null;
        }

        /// <summary>Appends the component to the project's pipeline and returns its settings designer.</summary>
        public static object AddComponentToPipeline(SitemapProject sitemapProject, IPipelineDescriptor pipeline, string className)
        {
            return sitemapProject.GetSettingEditor(AddComponentToPipeline(sitemapProject.Sitemap, pipeline, className));
        }

        /// <summary>Appends the component to the project's pipeline and returns its settings.</summary>
        public static T AddComponentToPipeline<T>(SitemapProject sitemapProject, IPipelineDescriptor pipeline, string className)
        {
            return (T)sitemapProject.GetSetting(AddComponentToPipeline(sitemapProject.Sitemap, pipeline, className));
        }

        /// <summary>Appends the component (registered under the given assembly and name) and returns its settings.</summary>
        public static T AddComponentToPipeline<T>(SitemapProject sitemapProject, IPipelineDescriptor pipeline, string className, string assembly, string name)
        {
            return (T)sitemapProject.GetSetting(AddComponentToPipeline(sitemapProject.Sitemap, pipeline, className, assembly, name));
        }
    }
}
