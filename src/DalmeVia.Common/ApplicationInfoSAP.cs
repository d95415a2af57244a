using System;

using DrabeTix.Runtime.Base;

namespace DalmeVia.Common
{
    /// <summary>
    /// Diese Klasse erbt von ApplicationInfo und erweitert sie um die GUID eines Settings-Files.
    /// </summary>
    public class ApplicationInfoSAP : ApplicationInfo
    {
    /////////////////////////////////////////////////////////////////////////////
    /// <summary>
    /// std-Constructor
    /// </summary>
    public ApplicationInfoSAP(string name, string version, string label, int count, ApplicationType type) :
      base(name, version, label, count, type)
    {
    }
    /////////////////////////////////////////////////////////////////////////////
    /// <summary>
    /// Constructor 
    /// </summary>
    public ApplicationInfoSAP(string profile, string scenario, string name, string version, string label, int count, ApplicationType type) :
      base(profile, scenario, name, version, label, count, type)
    {
      // The settings-file GUID stays unset until assigned; the other constructor also leaves it
      // null.
      ProfileGUID = null;
    }
    /////////////////////////////////////////////////////////////////////////////
    /// <summary>
    /// Liefert oder setzt die GUID des Settings-Files
    /// </summary>
    public string ProfileGUID { get; set; }
    /////////////////////////////////////////////////////////////////////////////
    /// <summary>
    /// Liefert eine variante Darstellung der Applikation, die in einer ListBox
    /// angedzeigt werden kann
    /// </summary>
    public override string ToString()
    {
      // JobClass applications are listed by their label rather than by name.
      if (ApplicationName.StartsWith("JobClass"))
      {
        return ApplicationLabel + " (" + ApplicationVersion + ")";
      }
      else
      {
        // Keeps only the leading "Modified by ... at ... on ...." sentence of the label and drops
        // any text after it.
        System.Text.RegularExpressions.Regex regEx = new System.Text.RegularExpressions.Regex("^(Modified by [^ ]* at .* on [^ ]*\\.).*");
        string sAdditional = "";
        // Labels without that sentence add nothing to the list text.
        if (regEx.IsMatch(ApplicationLabel))
        {
          sAdditional = " " + regEx.Replace(ApplicationLabel, "$1");
        }
        return ApplicationName + " (" + ApplicationVersion + ")" + sAdditional;
      }
    }
    }
}
