/*
 * Maps category names to ClassTemplates and builds, subsets, persists and reloads them. Build
 * fills the pool from every folder of an ImageTree in parallel, while BuildPartial rebuilds a
 * single category after images are added or removed. LeaveOneOut and FilterOut return new pools
 * for evaluation and restricted classification, and GetCategory turns a classifier's page
 * definition id back into a category. Save and Load write each template as a .dpm file beside a
 * .tif copy of its reference image and read them back.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using System.IO;


using Renrilio.Torravo.DocumentExtraction.Core;
using Renrilio.Dispatcher.DesignTime.Classification.Standard;


namespace DrabeTix.ImageClassification
{
  public class ClassTemplatePool : Dictionary<string, ClassTemplate>
  {
    public ClassTemplatePool() 
    {
    }

    public void Build(ImageTree imageTree)
    {
      int templateIndex = 1;
      Parallel.ForEach(imageTree.Folders, folder =>
      {
        List<string> imagePathes = folder.Value.GetImagePathes();
        StandardTemplateBuilder builder = new StandardTemplateBuilder();
        // Interlocked.Increment returns the incremented value, so subtracting one yields 1, 2, 3
        // and so on, giving each folder a distinct id even though iterations run in parallel.
        ClassTemplate template = new ClassTemplate(Interlocked.Increment(ref templateIndex) - 1);
        template.Build(imagePathes, builder);
        if(template.Valid)
        {
          // Dictionary is not thread-safe, so inserts from parallel iterations are serialized;
          // folders that produced no valid template are left out.
          lock(this)
          {
            this.Add(folder.Key, template);
          }
        }
      });
    }

    public void BuildPartial(string category, ImageTree imageTree)
    {
      if (imageTree.Folders.ContainsKey(category))
      {
        StandardTemplateBuilder builder = new StandardTemplateBuilder();
        ImageFolder folder = imageTree.Folders[category];
        // An existing entry is rebuilt in place and keeps its id; if the folder now has fewer than
        // two images the entry is removed. A category absent from the tree leaves the pool
        // untouched.
        if (this.ContainsKey(category))
        {
          this[category].Build(folder.GetImagePathes(), builder);
          if(! this[category].Valid)
          {
            this.Remove(category);
          }
        }
        else
        {
          ClassTemplate template = new ClassTemplate(GetNextTemplateId());
          template.Build(folder.GetImagePathes(), builder);
          if(template.Valid)
          {
            this.Add(category, template);
          }
        }
      }
    }



    /// <summary>
    /// Returns a new pool in which only category is rebuilt without ignoreImageName, reusing its
    /// PageDefinitionId; other entries are the same ClassTemplate instances as in this pool. If the
    /// rebuilt template is not valid, the category is missing from the result.
    /// </summary>
    public ClassTemplatePool LeaveOneOut(ImageTree imageTree, string ignoreImageName, string category)
    {
      StandardTemplateBuilder builder = new StandardTemplateBuilder();
      ClassTemplatePool templates = new ClassTemplatePool();
      foreach (KeyValuePair<string, ClassTemplate> pair in this)
      {
        if (pair.Key == category)
        {
          List<string> imagePathes = imageTree.Folders[category].GetImagePathes(ignoreImageName);
          ClassTemplate template = new ClassTemplate(pair.Value.Template.PageDefinitionId);
          template.Build(imagePathes, builder);
          if(template.Valid)
          {
            templates.Add(category, template);
          }
        }
        else
        {
          templates.Add(pair.Key, pair.Value);
        }
      }
      return templates;
    }

    public ClassTemplatePool FilterOut(string filter)
    {
      if (!string.IsNullOrEmpty(filter))
      {
        // A leading '-' inverts the match: "inv" keeps keys starting with "inv", "-inv" keeps all
        // others. A null or empty filter returns this pool itself, not a copy.
        bool negative = (filter[0] == '-');
        string prefix = (negative) ? filter.Substring(1) : filter;
        ClassTemplatePool filteredTemplates = new ClassTemplatePool();
        foreach (KeyValuePair<string, ClassTemplate> pair in this)
        {
          bool matchedFilter = pair.Key.StartsWith(prefix);
          if ((negative && !matchedFilter) || (!negative && matchedFilter))
          {
            filteredTemplates.Add(pair.Key, pair.Value);
          }
        }
        return filteredTemplates;
      }
      else
      {
        return this;
      }
    }

    /// <summary>
    /// Returns the first category whose TemplateId equals templateId, or an empty string when none
    /// matches.
    /// </summary>
    public string GetCategory(int templateId)
    {
      string category = "";
      foreach (KeyValuePair<string, ClassTemplate> pair in this)
      {
        if(pair.Value.TemplateId == templateId)
        {
          category = pair.Key;
          break;
        }
      }
      return category;
    }




    public void Save(string templateDir)
    {
      foreach(KeyValuePair<string, ClassTemplate> pair in this)
      {
        StandardTemplate template = pair.Value.Template;
        // Id 7 and category "letter" give template_007_letter.dpm; FileMode.CreateNew throws if
        // that file already exists.
        string templatePath = string.Format("{0}\\template_{1:D3}_{2}.dpm", templateDir, pair.Value.TemplateId, pair.Key);
        using (FileStream fileStream = new FileStream(templatePath, FileMode.CreateNew, FileAccess.Write))
        {
          using (BinaryDataWriter writer = new BinaryDataWriter(fileStream))
          {
            template.SaveTo(writer);
          }
        }
        // The reference image is copied under the same name with .tif, which Load later reattaches
        // to the template.
        string imagePath = Path.ChangeExtension(templatePath, ".tif");
        File.Copy(template.ReferenceImagePath, imagePath);
      }
    }

    public void Load(string templateDir)
    {
      foreach(string templatePath in Directory.EnumerateFiles(templateDir, "template_*.dpm"))
      {
        // Only names splitting into exactly three parts on '_' are loaded, so a category
        // containing '_' is skipped; "template_007_letter" gives id 7 and category "letter".
        // Loaded entries are added to whatever the pool already holds.
        string[] chunks = Path.GetFileNameWithoutExtension(templatePath).Split('_');
        if(chunks.Length == 3)
        {
          int templateId = int.Parse(chunks[1].TrimStart('0'));
          string category = chunks[2];
          StandardTemplate template;
          using(FileStream fileStream = new FileStream(templatePath, FileMode.Open, FileAccess.Read, FileShare.Read))
          {
            using(BinaryDataReader reader = new BinaryDataReader(fileStream))
            {
              template = StandardTemplate.FromReader(reader, templateId);
            }
          }
          string imagePath = Path.ChangeExtension(templatePath, ".tif");
          template.SetImage(imagePath);
          ClassTemplate classTemplate = new ClassTemplate(template);
          this.Add(category, classTemplate);
        }
      }
    }


    /// <summary>
    /// Highest existing TemplateId plus one: an empty pool yields 1, ids 1 and 3 yield 4.
    /// </summary>
    private int GetNextTemplateId()
    {
      int nextTemplateId = 0;
      foreach (ClassTemplate classTemplate in this.Values)
      {
        if (classTemplate.TemplateId > nextTemplateId)
        {
          nextTemplateId = classTemplate.TemplateId;
        }
      }
      return ++nextTemplateId;
    }
  }
}
