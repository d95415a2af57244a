/*
 * Wraps one category's template. Build turns a list of image paths into a StandardTemplate through
 * the supplied builder, using the first path as reference and the rest as samples. Valid reports
 * whether that produced a template, and the integer id is kept alongside so classifier results can
 * be mapped back to the category.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Renrilio.Dispatcher.DesignTime.Classification.Standard;

namespace DrabeTix.ImageClassification
{
  public class ClassTemplate
  {

    private int templateId;
    private StandardTemplate template;


    public ClassTemplate() 
    { 
    }

    public ClassTemplate(int templateId) 
    { 
      this.templateId = templateId;
    }

    public ClassTemplate(StandardTemplate template)
    {
      this.template = template;
      if(template != null)
      {
        this.templateId = template.PageDefinitionId;
      }
    }


    public int TemplateId
    {
      get { return this.templateId; }
      set { this.templateId = value; }
    }

    public StandardTemplate Template
    {
      get{ return this.template; }
      set{ this.template = value; }
    }

    public bool Valid
    {
      get{ return this.template != null; }
    }




    public void Build(List<string> imagePathes, StandardTemplateBuilder builder)
    {
      // Needs at least two paths; with zero or one the template is cleared and Valid becomes
      // false.
      if(imagePathes.Count > 1)
      {
        string refImagePath = imagePathes.First();
        // Drops every path equal to the reference, so a repeated reference path is never passed as
        // a sample.
        string[] otherImagePathes = imagePathes.Where(fn => !fn.Equals(refImagePath)).ToArray();
        // A positive id is pushed into the builder, otherwise the builder's next id is adopted, so
        // both agree afterwards.
        if(this.templateId > 0)
        {
          builder.NextTemplateId = this.templateId;
        }
        else
        {
          this.templateId = builder.NextTemplateId;
        }
        this.template = builder.CreateTemplate(refImagePath, otherImagePathes);
      }
      else
      {
        this.template = null;
      }
    }
  }
}
