/*
 * Builds the training-client bootstrapper items for a sitemap project. It goes through the
 * sitemap's components and reads the settings of each component whose Src names the ART
 * transformer, using a SettingsProvider over the project's data schema. Only components whose
 * settings are trainable become items, each carrying the descriptor, the settings as Tag, the
 * sender and the component name.
 */
using DrabeTix.Modules.Art;
using DrabeTix.Runtime;
using DrabeTix.Runtime.Design;
using DrabeTix.Runtime.Sitemap;
using System;
using System.Collections.Generic;

namespace DrabeTix.Art.Design;
class SitemapHandling
{
    public static List<TrainingClientBootStrapperItem> GetTrainingsBootStrapperItems(
       SitemapProject project, object sender)
    {
        if (project == null)
            throw new ArgumentNullException("project");
        if (sender == null)
            throw new ArgumentNullException("sender");
        List<TrainingClientBootStrapperItem> items = new List<TrainingClientBootStrapperItem>();
        foreach (IComponentDescriptor component in project.Sitemap.Components)
        {
            // Components are matched by exact comparison of this type-name string; any other
            // component is skipped.
            if (component.Src == "DrabeTix.Modules.Transformers.ArtTransformer")
            {
                SettingsProvider p = new SettingsProvider(project.SchemaDesigner.DataSchema);
                ArtTransformerSettings transformerSettings = (ArtTransformerSettings)p.GetComponentSettings(component);
                // Missing settings abort the whole scan with an exception instead of skipping that
                // component.
                if (transformerSettings == null)
                    throw new Exception("ART Settings not available!");
                if (transformerSettings.IsTrainable)
                {
                    var item = new TrainingClientBootStrapperItem();
                    item.Descriptor = component;
                    item.Tag = transformerSettings;
                    item.Sender = sender;
                    item.Name = component.Name;
                    // Description has the form repository (computer)#database, e.g. Repo
                    // (PC1)#Db1.
                    item.Description = string.Format("{0} ({1})#{2}",
                        transformerSettings.RepositoryName,
                        transformerSettings.ComputerName, 
                        transformerSettings.DatabaseName);
                    items.Add(item);
                }
            }
        }
        return items;
    }
}
