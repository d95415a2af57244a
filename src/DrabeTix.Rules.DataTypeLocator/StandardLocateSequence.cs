using System;
using System.Collections.Generic;
using System.Xml.Serialization;

using DrabeTix.Runtime.Configuration;
using DrabeTix.Data.Xml.Norm.Design;
using DrabeTix.Data.Xml.Norm;

namespace DrabeTix.Rules.DataTypeLocator
{
  [
  NormMenuAllowAttribute(Hide = true),
  NormActionDescriptor("DrabeTix.Rules.DataTypeLocator.Design.StandardLocateSequenceDescriptor,DrabeTix.Rules.DataTypeLocator")
  ]
  public class StandardLocateSequence : NormSequence, IDataTypeLocator
  {
    /// <summary>
    ///The default constructor
    /// </summary>
    public StandardLocateSequence()
    {
    }

    /// <summary>
    ///A constructor that inserts the object into the Sequences collection of the given Norm.
    /// </summary>
    /// <param name="norm">The <see cref = "NormSequence">Norm</see> for this NormAction.</param>
    public StandardLocateSequence(NormalizationBase norm)
      : base(norm)
    {
    }

    /// <summary>
    ///A constructor that inserts the object into the Sequences collection of the given Norm.
    /// </summary>
    /// <param name="norm">The <see cref = "NormSequence">Norm</see> for this NormAction.</param>
    /// <param name="name">The <see cref = "string">name</see> for this NormAction.</param>
    public StandardLocateSequence(NormalizationBase norm, string name)
      : base(norm, name)
    {
    }

    #region IDataTypeLocator Members
    /// <summary>
    ///Locates the fulltext data using project internal norm rules.
    /// </summary>
    /// <param name="fulltextData">The fulltext <see cref = "FulltextData">fulltext data</see> to locate the content.</param>
    ///<returns>An array of <see cref = "Location">locations</see> that were set in project internal norm rules.</returns>
    public Location[] Locate(FulltextData fulltextData)
    {
      // Actions run in order and earlier results take priority: a location whose zone overlaps one
      // already accepted is skipped.
      List<Location> locationsList = new List<Location>();
      foreach (NormAction action in Actions)
      {
        IDataTypeLocator locator = action as IDataTypeLocator;
        if (locator != null)
        {
          Location[] actionLocations = locator.Locate(fulltextData);
          foreach (var actionLocation in actionLocations)
          {
            bool intersect = false;
            foreach (var location in locationsList)
            {
              // Only accepted locations are compared, so a location rejected by Normalize never
              // blocks a later overlapping one.
              if (location.Zone.IntersectsWith(actionLocation.Zone))
              {
                intersect = true;
                break;
              }
            }

            if (intersect)
              continue;

            // The whole sequence normalises each candidate; the normalised value is only tested,
            // and the location keeps its original Value.
            var normResult = this.Normalize(actionLocation.Value);
            if (!normResult.Succeeded)
              continue;

            locationsList.Add(actionLocation);
          }
        }
      }
      return locationsList.ToArray();
    }
    #endregion //IDataTypeLocator Members
  }
}
