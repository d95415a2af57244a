/*
 * Parameter classes for the entity extractor, matcher and attribute functions: each constructor
 * stores its function type's full name as Id and a fixed Name and turns Learning on, and the two
 * derived classes inherit ProfileCategory, which defaults to "none".
 */
using DalmeVia.Common;
using ProjectBaseIEE;
using System.Xml.Serialization;
using FENVABEX;
using ContSelfAdapt;
using DrabeTix.Diagnostics.Tracing;
using DrabeTix.SnapMatch.Core;
using DrabeTix.SnapMatch.Engine;
using DrabeTix.Act.Core;

namespace Bob
{
  #region Parameters

  public class EntityExtractorParams : SnapmatchParams {
    public string ProfileCategory { get; set; } = "none";
  
    public EntityExtractorParams() {
      Id = typeof(EntityExtractorFunction).FullName;
      Name = "EntityExtractor";
    
      Learning = true;
    }
  }

  public class EntityMatcherParams : EntityExtractorParams
  {
    /// <summary>
    /// The EntityExtractorParams constructor runs first and sets the extractor's Id and Name; these
    /// assignments then overwrite them, so each derived class ends up with its own values.
    /// </summary>
    public EntityMatcherParams()
    {
      Id = typeof(EntityMatcherFunction).FullName;
      Name = "EntityMacther";
      Learning = true;
    }
  }

  public class EntityAttributesParams : EntityExtractorParams
  {
    public EntityAttributesParams()
    {
      Id = typeof(EntityAttributesFunction).FullName;
      Name = "EntityAttributes";
      Learning = true;
    }
  }
  #endregion

}
