/*
 * Wraps an XmlConfig file in the user's local application data folder and passes entry and section
 * reads and writes through to it. The constructor builds the file path and opens the file. If the
 * XML cannot be parsed, it saves a .bak copy, deletes the file and opens a fresh one; I/O and
 * access errors are only logged. Close should be called when done, and a static counter tracks
 * instances that are open but not yet closed. Static helpers convert comma-separated history
 * strings to lists and back, and store form bounds as Left/Top/Width/Height entries, with
 * Int32.MinValue marking a missing value.
 */
using System;
using System.Configuration;
using System.IO;
using System.Collections;
using System.Collections.Specialized;
using System.Xml;
using System.Windows.Forms;
using AlraVia.Cafe.Util;

namespace AlraVia.Cafe.Config
{
	/// <summary>
  /// Encapsulates access to the user settings.
	/// </summary>
	public class UserSettings
	{
    private XmlConfig xmlConfig;
		private string fileName;

    public UserSettings()
		{
			instanceCounter++;
			// xmlConfig is an instance field that is still null at this point, so this branch runs
			// for every new instance.
			if (xmlConfig == null) 
			{
				//load configuration file
        IDictionary appConfig = (IDictionary)ConfigurationManager.GetSection("ClientParam");

        //set up user friendly path and filename
        fileName = Application.LocalUserAppDataPath;
        // Drops the last folder of LocalUserAppDataPath (its version level), so the file sits in
        // the parent folder.
        fileName = Path.GetDirectoryName(fileName);

        // GetDirectoryName returns no trailing separator, so one is appended before the file name.
        if (!fileName.EndsWith("\\"))
        {
          fileName += "\\";
        }

        if (appConfig != null)
        {
          // If the ClientParam section lacks this key, the cast yields null and the path ends at
          // the folder.
          fileName += (string)appConfig["UserSettingsFileName"];
        }
        else
        {
          fileName += "AppConfig.xml";
        }

        xmlConfig = new XmlConfig(fileName);
			}

      //open config file
			try
			{
        xmlConfig.Open();
			}
			catch( XmlException )
			{
				// Recovery for unparsable XML: the old file is copied to fileName.bak, overwriting
				// any earlier backup, then deleted, and a fresh XmlConfig is opened on the same
				// path. An exception from that second Open is not caught here.
				CafeLog.WriteMessage(LogType.Warning, IXCafe.FormatString("UserSettings.InvalidXmlFile", fileName)); 
				//Invalid Xml File
				FileInfo oConfigFile = new FileInfo (fileName);
				if (oConfigFile.Exists)
				{
					oConfigFile.CopyTo (fileName+".bak", true);
					oConfigFile.Delete();
				}				

				xmlConfig = new XmlConfig(fileName);
				xmlConfig.Open();
			}
			catch( IOException ex )
			{
				// I/O and access errors are only logged; the instance is still created with the
				// failed xmlConfig, and later calls go to it as it is.
				CafeLog.WriteMessage(LogType.Warning, IXCafe.FormatString("UserSettings.IOError", fileName, ex.Message)); 
			}
			catch( UnauthorizedAccessException uex )
			{
				CafeLog.WriteMessage(LogType.Warning, IXCafe.FormatString("UserSettings.IOError", fileName, uex.Message )); 
			}
		}

    public void Close()
		{
			try
			{
				// For I/O and access errors on closing, the error is logged and the instance
				// counter is still decremented.
				xmlConfig.Close();
			}
			catch( IOException ex )
			{
				CafeLog.WriteMessage(LogType.Warning, IXCafe.FormatString("UserSettings.IOError", fileName, ex.Message)); 
			}
			catch( UnauthorizedAccessException uex )
			{
				CafeLog.WriteMessage(LogType.Warning, IXCafe.FormatString("UserSettings.IOError", fileName, uex.Message)); 
			}

			instanceCounter--;
		}

    /// <summary>
    /// This and the following entry and section methods pass straight through to xmlConfig with no
    /// added checks or error handling.
    /// </summary>
    public string GetEntry(string sectionPath, string keyName)
		{
			string val = xmlConfig.GetEntry(sectionPath, keyName);
			return val;
		}

    public void SetEntry(string sectionPath, string keyName, string val)
		{
			xmlConfig.SetEntry(sectionPath, keyName, val);
		}

    public void RemoveEntry(string sectionPath, string keyName)
		{
			xmlConfig.RemoveEntry(sectionPath, keyName);
		}

    public NameValueCollection GetSection(string sectionPath)
    {
      NameValueCollection nvCol = xmlConfig.GetSection(sectionPath);
      return nvCol;
    }

    public void SetSection(string sectionPath, NameValueCollection entries)
    {
      xmlConfig.SetSection(sectionPath, entries);
    }

    public void RemoveSection(string sectionPath)
    {
      xmlConfig.RemoveSection(sectionPath);
    }

		public string FileName 
		{
			get { return fileName; }
		}

    /// <summary>
    /// Splits on commas and drops empty pieces, so "a,,b," gives [a, b], and null or empty input
    /// gives an empty list. Whitespace is kept, so " a" stays " a".
    /// </summary>
    public static ArrayList SplitHistory(string historyString)
    {
      ArrayList sa = new ArrayList();

      if( historyString != null && historyString != string.Empty ) 
      {
        string[] split;
        split = historyString.Split(new char[] {','});
        for (int index=0;index < split.Length;index ++) 
        {
          if (split[index] != string.Empty)
          {
            sa.Add (split[index]);
          }
        }
      }

      return sa;
    }

    /// <summary>
    /// The inverse of SplitHistory: joins the items with commas and cuts the final comma, so [a, b]
    /// gives "a,b" and an empty list gives "". Every item must be a string or the foreach cast
    /// throws, and an item that contains a comma splits apart again when read back.
    /// </summary>
    public static string MergeHistory(ArrayList history)
    {
      string rc = string.Empty;
      foreach( string s in history )
      {
        rc += s;
        rc += ",";
      }
      if( rc != string.Empty )
        rc = rc.Substring(0, rc.Length - 1);
      return rc;
    }

    /// <summary>
    /// Reads the Left/Top/Width/Height entries of the section. Each missing entry becomes
    /// Int32.MinValue, and a null section gives all four as MinValue. Text that is not a number
    /// makes Convert.ToInt32 throw.
    /// </summary>
    public System.Drawing.Rectangle GetControlSizeAndPosition(string sectionName)
    {
      NameValueCollection nv = GetSection (sectionName);
      string[] names = new string[] {"Left", "Top", "Width", "Height"};
      if (nv != null)
      {
        int[] values = new int[4];
        for (int index=0;index<4;index ++)
        {
          string[] valString = nv.GetValues(names[index]);
          if ( valString != null && valString.Length > 0 && valString[0] != null)
          {
            values[index] = Convert.ToInt32 (valString[0]);
          }
          else
          {
            values[index] = Int32.MinValue;
          }
        }
        return new System.Drawing.Rectangle( values[0], values[1], values[2], values[3]);
      }
      else
      {
        return new System.Drawing.Rectangle (Int32.MinValue, Int32.MinValue, Int32.MinValue, Int32.MinValue);
      }
    }

    /// <summary>
    /// Writes all four values as decimal strings through SetSection, in the layout that
    /// GetControlSizeAndPosition reads back.
    /// </summary>
    public void SetControlSizeAndPosition(string sectionName, System.Drawing.Rectangle rect)
    {
      int[] values = new int[4] {rect.X, rect.Y, rect.Width, rect.Height};

      string[] names = new string[] {"Left", "Top", "Width", "Height"};

      NameValueCollection nv = new NameValueCollection();
      for (int index=0;index<4;index ++)
      {
        nv.Add (names[index], Convert.ToString( values[index]));
      }

      SetSection(sectionName, nv);
    }

    /// <summary>
    /// Applies only the values that are not Int32.MinValue. A stored width, or both X and Y,
    /// switches the form to manual start positioning. For example, (MinValue, MinValue, 800,
    /// MinValue) sets only Width and still makes the start position manual.
    /// </summary>
    public static void SetControlClientRectFromRect(Form form, System.Drawing.Rectangle rect)
    {
      if (rect.X != Int32.MinValue)
        form.Left = rect.X;
      if (rect.Y != Int32.MinValue)
        form.Top = rect.Y;
      if (rect.Width != Int32.MinValue)
      {
        form.Width = rect.Width;
        form.StartPosition = FormStartPosition.Manual;
      }
      if (rect.Height != Int32.MinValue)
        form.Height = rect.Height;
      if (rect.X != Int32.MinValue && rect.Y != Int32.MinValue)
      {
        //if we have valid x and y coordinates, do not use default windows positioning.
        form.StartPosition = FormStartPosition.Manual;
      }
    }

    /// <summary>
    /// Captures the form's outer bounds in the same X, Y, Width, Height order that
    /// SetControlClientRectFromRect applies.
    /// </summary>
    public static System.Drawing.Rectangle GetRectFromControlClientRect(Form form)
    {
      return new System.Drawing.Rectangle(form.Left, form.Top, form.Width, form.Height);
    }

    //for debugging purposes
    private static int instanceCounter;
  }
}
