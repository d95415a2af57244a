/*
 * Drives training and classification over an image tree of category folders. A caller fills the
 * tree with Initialize, builds one template per category with BuildTemplates and then a
 * StandardClassifier from them with BuildClassifier, or runs all three through TrainTree. The
 * state field records how far this has got, and later steps check it before running. Add and
 * Remove update a single category and rebuild the classifier, while Classify and
 * ClassifyLeaveOneOut read an image, score it and turn the raw scores into ranked hits with an Ok
 * verdict.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Drawing;

using Renrilio.Torravo.DocumentExtraction.Classification;
using Renrilio.Dispatcher.DesignTime.Classification.Standard;
using Renrilio.Dispatcher.Runtime.Classification;
using Renrilio.Dispatcher.Runtime.Classification.Standard;

using PixTools;


namespace DrabeTix.ImageClassification
{
  /// <summary>
  /// Thrown when a step is called before the state it requires has been reached.
  /// </summary>
  public class ImageClassifierException : Exception
  {
    public ImageClassifierException(string errorMessage) : base(errorMessage)
    {
    }
  }


  public class ImageClassifier
  {
    private ImageTree imageTree;
    private ClassTemplatePool templates;
    private StandardClassifier classifier;
    private ImageClassifierState state;


    /// <summary>
    /// Runs once before the type is first used, so the resolver is in place before any instance
    /// loads the external classification assemblies.
    /// </summary>
    static ImageClassifier()
    {
      AppDomain.CurrentDomain.AssemblyResolve += new ResolveEventHandler(CurrentDomain_AssemblyResolve);
    }

    /// <summary>
    /// Registration runs per instance and throws on failure, so a classifier cannot be constructed
    /// without it.
    /// </summary>
    public ImageClassifier()
    {
      RegisterPixTools();
      this.imageTree = new ImageTree();
      this.templates = new ClassTemplatePool();
      this.classifier = new StandardClassifier();
    }

    public ImageClassifierState State
    {
      get{ return this.state; }
    }

    public int FolderCount
    {
      get{ return this.imageTree.FolderCount; }
    }

    public bool HasFolders
    {
      get{ return this.imageTree.HasFolders; }
    }

    public int TemplateCount
    {
      get{ return this.templates.Count; }
    }

    public bool HasTemplates
    {
      get{ return (this.templates.Count > 0); }
    }

    public bool HasClassifier
    {
      get{ return this.classifier.HasTemplateClassifier(); }
    }


    /// <summary>
    /// Takes the simple name (text before the first comma of the full assembly name) plus ".dll"
    /// and probes three places under this assembly's directory in order: the directory itself, an
    /// ImageClassification subfolder, then DSE\bin. Returning null leaves the load failure to the
    /// runtime.
    /// </summary>
    protected static Assembly CurrentDomain_AssemblyResolve(object sender, ResolveEventArgs args)
    {
      string missingAssemblyName = args.Name.Split(new char[1] { ',' })[0] + ".dll";

      string baseDir = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
      string missingAssemblyPath = Path.Combine(baseDir, missingAssemblyName);
      if (File.Exists(missingAssemblyPath))
      {
        return Assembly.LoadFile(missingAssemblyPath);
      }

      missingAssemblyPath = Path.Combine(baseDir, "ImageClassification", missingAssemblyName);
      if (File.Exists(missingAssemblyPath))
      {
        return Assembly.LoadFile(missingAssemblyPath);
      }

      missingAssemblyPath = Path.Combine(baseDir, @"DSE\bin", missingAssemblyName);
      if (File.Exists(missingAssemblyPath))
      {
        return Assembly.LoadFile(missingAssemblyPath);
      }
      return null;
    }




    /// <summary>
    /// Compares enum values by order, discarding every component that belongs to a later state than
    /// targetState. Example: ImageTreeReady (1) resets the classifier and clears the templates but
    /// keeps the tree; NotStarted clears all three.
    /// </summary>
    public void ClearToState(ImageClassifierState targetState)
    {
      if(targetState < ImageClassifierState.ClassifierReady)
      {
        this.classifier = new StandardClassifier();
      }
      if(targetState < ImageClassifierState.TemplatesReady)
      {
        this.templates.Clear();
      }
      if(targetState < ImageClassifierState.ImageTreeReady)
      {
        this.imageTree.Clear();
      }
      this.state = targetState;
    }

    public void Initialize(string imageTreeDir)
    {
      if (string.IsNullOrEmpty(imageTreeDir))
      {
        throw new ArgumentNullException("Initialize: No imageTreeDir.");
      }

      // Everything is cleared first so Fill starts from an empty tree.
      this.ClearToState(ImageClassifierState.NotStarted);
      this.imageTree.Fill(imageTreeDir);
      this.state = ImageClassifierState.ImageTreeReady;
    }

    public void Add(string imagePath, string category)
    {
      if (string.IsNullOrEmpty(imagePath))
      {
        throw new ArgumentNullException("Add: Image path is empty.");
      }
      if (string.IsNullOrEmpty(category))
      {
        throw new ArgumentNullException("Add: Category is empty.");
      }
      // Copies the image into its category folder, rebuilds only that category's template and then
      // the whole classifier, after which classification is allowed whatever the previous state
      // was.
      this.imageTree.Add(imagePath, category);
      this.templates.BuildPartial(category, this.imageTree);
      this.classifier = ImageClassifier.BuildClassifierFromTemplates(this.templates);
      this.state = ImageClassifierState.ClassifierReady;
    }

    public void Remove(string imageName, string category)
    {
      if (string.IsNullOrEmpty(imageName))
      {
        throw new ArgumentNullException("Remove: Image name is empty.");
      }
      if (string.IsNullOrEmpty(category))
      {
        throw new ArgumentNullException("Remove: Category is empty.");
      }
      // Deletes the image file, then rebuilds the category and the classifier; state is left
      // unchanged.
      this.imageTree.Remove(imageName, category);
      this.templates.BuildPartial(category, this.imageTree);
      this.classifier = ImageClassifier.BuildClassifierFromTemplates(this.templates);
    }


    public void TrainTree()
    {
      // Keeps the filled tree but drops older templates and classifier before rebuilding both.
      this.ClearToState(ImageClassifierState.ImageTreeReady);
      this.BuildTemplates();
      this.BuildClassifier();
    }

    public void BuildTemplates()
    {
      this.BuildTemplates("");
    }

    public void BuildTemplates(string templatesDir)
    {
      if (this.state < ImageClassifierState.ImageTreeReady)
      {
        throw new ImageClassifierException("BuildTemplates: Image tree not ready.");
      }
      // Replaces the pool with a freshly built one; when a directory is given the templates are
      // also written there.
      this.templates = ImageClassifier.BuildTemplatesFromImageTree(this.imageTree);
      this.state = ImageClassifierState.TemplatesReady;
      if (!string.IsNullOrEmpty(templatesDir))
      {
        this.templates.Save(templatesDir);
      }
    }


    public void BuildClassifier()
    {
      this.BuildClassifier("");
    }

    public void BuildClassifier(string templatesDir)
    {
      // With a directory, saved templates are loaded into the current pool and count as ready, so
      // a classifier can be built without filling an image tree.
      if (!string.IsNullOrEmpty(templatesDir))
      {
        this.templates.Load(templatesDir);
        this.state = ImageClassifierState.TemplatesReady;
      }
      if (this.state < ImageClassifierState.TemplatesReady)
      {
        throw new ImageClassifierException("BuildClassifier: Templates not ready.");
      }
      this.classifier = ImageClassifier.BuildClassifierFromTemplates(this.templates);
      this.state = ImageClassifierState.ClassifierReady;
    }


    public ImageClassificationResult Classify(string imagePath)
    {
      return this.Classify(imagePath, "");
    }

    public ImageClassificationResult Classify(string imagePath, string filter)
    {
      if (string.IsNullOrEmpty(imagePath))
      {
        throw new ArgumentNullException("ClassifyFiltered: Image path is empty.");
      }
      // Requires ClassifierReady exactly. With a filter, a temporary classifier is built from the
      // matching templates on every call, leaving the main classifier untouched.
      if (this.state != ImageClassifierState.ClassifierReady)
      {
        throw new ImageClassifierException("ClassifyFiltered: Image classifier not ready.");
      }
      ImageClassificationResult result;
      if (!string.IsNullOrEmpty(filter))
      {
        ClassTemplatePool filteredTemplates = this.templates.FilterOut(filter);
        StandardClassifier filteredClassifier = ImageClassifier.BuildClassifierFromTemplates(filteredTemplates);
        result = ImageClassifier.ClassifyImage(imagePath, filteredClassifier, filteredTemplates);
      }
      else
      {
        result = ImageClassifier.ClassifyImage(imagePath, this.classifier, this.templates);
      }
      return result;
    }


    public ImageClassificationResult ClassifyLeaveOneOut(string imageName, string category)
    {
      return this.ClassifyLeaveOneOut(imageName, category, "");
    }

    public ImageClassificationResult ClassifyLeaveOneOut(string imageName, string category, string filter)
    {
      if(string.IsNullOrEmpty(imageName))
      {
        throw new ArgumentNullException("ClassifyLeaveOneOut: Image name is empty.");
      }
      if(string.IsNullOrEmpty(category))
      {
        throw new ArgumentNullException("ClassifyLeaveOneOut: Category is empty.");
      }
      if(state < ImageClassifierState.ImageTreeReady)
      {
        throw new ImageClassifierException("ClassifyLeaveOneOut: Image tree not ready.");
      }
      // An image name missing from its category yields an empty path and the exception below.
      string imagePath = imageTree.Folders[category].GetImagePath(imageName);
      if (string.IsNullOrEmpty(imagePath))
      {
        throw new ImageClassifierException(string.Format("ClassifyLeaveOneOut: Found no image {0} in image tree.", imageName));
      }
      // Holds the image out of its own category's template, applies the optional filter,
      // classifies with a classifier built from that pool and scores the top hit against category.
      ClassTemplatePool filteredTemplates = this.templates.LeaveOneOut(this.imageTree, imageName, category).FilterOut(filter);
      StandardClassifier filteredClassifier = ImageClassifier.BuildClassifierFromTemplates(filteredTemplates);
      ImageClassificationResult result = ImageClassifier.ClassifyImage(imagePath, filteredClassifier, filteredTemplates);
      result.Evaluate(category);
      return result;
    }



    private void RegisterPixTools()
    {
      string baseDir = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
      string pixDir = Path.Combine(baseDir, @"DSE\bin\PixTools");
      string pixTran = Path.Combine(pixDir, "PIXTRAN");
      bool registered = PixRegister.Register("Example Software Ltd", pixDir, pixTran);
      if(!registered)
      {
        throw new Exception("Image Classification: Could not register PixTools!");
      }
    }

    private static ClassTemplatePool BuildTemplatesFromImageTree(ImageTree tree)
    {
      ClassTemplatePool templates = new ClassTemplatePool();
      templates.Build(tree);
      return templates;
    }

    /// <summary>
    /// Null templates are skipped; every other template gets its own template classifier built with
    /// the same fixed settings.
    /// </summary>
    private static StandardClassifier BuildClassifierFromTemplates(ClassTemplatePool templates)
    {
      StandardClassifier classifier = new StandardClassifier();
      foreach (KeyValuePair<string, ClassTemplate> pair in templates)
      {
        StandardTemplate template = pair.Value.Template;
        if (template != null)
        {
          StandardTemplateClassifier templateClassifier = TemplateClassifierBuilder.BuildStandardTemplateClassifier(template, 0.5, 0.85, false);
          classifier.AddTemplateClassifier(templateClassifier);
        }
      }
      return classifier;
    }

    private static ImageClassificationResult ClassifyImage(string imagePath, StandardClassifier stdClassifier, ClassTemplatePool templates)
    {
      ClassificationImage classificationImage = Renrilio.Dispatcher.Imaging.DispatcherImageIO.Reader.ReadImage(imagePath);
      List<RotateFlipType> rotateFlipTypes = new List<RotateFlipType>();
      PageToClassify page = new PageToClassify(classificationImage, null, rotateFlipTypes, false);
      StandardClassificationResult stdResult = stdClassifier.Classify(page);
      return ConvertToImageClassificationResult(stdResult, templates);
    }

    /// <summary>
    /// Each result item becomes a hit whose category is found by matching its PageDefinitionId
    /// against TemplateId in the pool that was classified, so an unmatched id gives an empty
    /// category. A null result or one without items returns an empty result with Ok false.
    /// </summary>
    private static ImageClassificationResult ConvertToImageClassificationResult(StandardClassificationResult stdResult, ClassTemplatePool templates)
    {
      ImageClassificationResult result = new ImageClassificationResult();
      if (stdResult != null)
      {
        if (stdResult.ResultItems.Count > 0)
        {
          foreach (ClassificationResultItem item in stdResult.ResultItems)
          {
            string category = templates.GetCategory(item.PageDefinitionId);
            double confidence = item.PreClassificationScore;
            ImageClassificationHit hit = new ImageClassificationHit(category, confidence);
            result.Hits.Add(hit);
          }
          result.Hits.Sort(CompareConfidence);
          // Ok needs a clear winner: a single hit must score at least 0.55, and with several hits
          // the best must lead the second by more than 0.04. Example: 0.80 and 0.77 differ by
          // 0.03, so Ok stays false; 0.80 and 0.70 set it.
          if (((result.HitCount == 1) && (result.Hits[0].Confidence >= 0.55))
              || ((result.HitCount > 1) && ((result.Hits[0].Confidence - result.Hits[1].Confidence) > 0.04)))
          {
            result.Ok = true;
          }
        }
      }
      return result;
    }

    private static int CompareConfidence(ImageClassificationHit a, ImageClassificationHit b)
    {
      // Descending sort.
      return -a.Confidence.CompareTo(b.Confidence); 
    }
  }
}
