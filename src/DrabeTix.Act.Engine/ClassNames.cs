/*
 * Keeps an in-memory list of class names, read one per line from a text file, and writes it back
 * on Save. The file version seen when loading is kept in currVersion. FileAccessHelper fills it on
 * reading, receives it on writing and checks it in ClassNamesAreUpToDate. AddIfNotExists, Remove
 * and ToggleClassNames raise ClassNamesChanged; ReloadClassNames does not. Static helpers check or
 * repair a single name.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using DrabeTix.Act.Core;

namespace DrabeTix.Act.Engine
{
  [Serializable]
  public class ClassNames
  {
    private string fileName;
    /// <summary>
    /// Set by GetInputStream through ref and refreshed after saving to this object's own file.
    /// </summary>
    private object currVersion;
    private List<string> classNames = new List<string>();
    private DrabeTix.Act.Core.FileAccessHelper fileAccessHelper = new DrabeTix.Act.Core.FileAccessHelper();

    public event EventHandler ClassNamesChanged;
    protected virtual void OnClassNamesChanged() {
      if (ClassNamesChanged != null) {
        ClassNamesChanged(this, EventArgs.Empty);
      }
    }

    public ClassNames(string fileName)
    {
      this.fileName = fileName;
      ReloadClassNames();
    }

    public bool ReloadClassNames()
    {
      // Cleared before the existence check, so a missing file leaves an empty list and returns
      // false.
      classNames = new List<string>();
      if (!File.Exists(fileName)) {
        return false;
      }
      using (FileStream fileStream = fileAccessHelper.GetInputStream(fileName, ref currVersion)) {
        using (StreamReader reader = new StreamReader(fileStream)) {
          string line = "";
          // Every line becomes an entry as read, blank lines and duplicates included.
          while ((line = reader.ReadLine()) != null) {
            classNames.Add(line);
          }
        }
      }
      return true;
    }

    public bool Contains(string className)
    {
      return classNames.Contains(className);
    }

    /// <summary>
    /// Returns an empty string for a valid name, otherwise one newline-terminated message per
    /// problem; for "9a b" it reports the leading digit and character 3, the space.
    /// </summary>
    public static string ClassNameIsValid(string className)
    {
      if (className == null) {
        return "The name of a class must not be null" + Environment.NewLine;
      }
      if (className.Length == 0) {
        return "The name of a class must not be empty" + Environment.NewLine;
      }
      StringBuilder errorMessage = new StringBuilder();
      if (!IsValidFirstCharacter(className[0])) {
        errorMessage.Append(string.Format(CultureInfo.InvariantCulture, "First character " +
                                          "of {0} has to be a letter, '_' or ':'" + Environment.NewLine, className));
      }
      for (int i = 1; i < className.Length; ++i) {
        if (!IsValidCharacter(className[i])) {
          errorMessage.Append(string.Format(CultureInfo.InvariantCulture, "Character {0} of " +
                                            "{1}: '{2}' has to be a letter, a digit, '.', '-', '_' or ':'" + Environment.NewLine,
                                            i + 1, className, className[i]));
        }
      }
      return errorMessage.ToString();
    }

    private static bool IsValidFirstCharacter(Char ch)
    {
      return (ch == '_') || (ch == ':') || Char.IsLetter(ch);
    }

    private static bool IsValidCharacter(Char ch)
    {
      return IsValidFirstCharacter(ch) || (ch == '.') || (ch == '-') || Char.IsDigit(ch);
    }

    /// <summary>
    /// A leading invalid character gets one '_' in front of it and is then checked by the looser
    /// rule for later characters. Each remaining invalid character is dropped, so "9a b" becomes
    /// "_9a b", then "_9ab". An empty name is returned unchanged.
    /// </summary>
    public static string IgnoreInvalidCharacters(string className)
    {
      if (className == null) {
        throw new ArgumentNullException("className");
      }
      while ((className.Length > 0) && !IsValidFirstCharacter(className[0])) {
        className = "_" + className;
      }
      for (int i = 1; i < className.Length; ++i) {
        if (!IsValidCharacter(className[i])) {
          if (i + 1 < className.Length) {
            className = className.Substring(0, i) + className.Substring(i + 1);
          } else {
            className = className.Substring(0, i);
          }
          // Steps back so the character shifted into position i is checked too.
          --i;
        }
      }
      return className;
    }

    public bool AddIfNotExists(string className)
    {
      // Comparison is case-sensitive; the event fires only when a name is actually added.
      if (classNames.Contains(className)) {
        return false;
      }
      classNames.Add(className);
      OnClassNamesChanged();
      return true;
    }

    private bool RemoveClass(string className)
    {
      // Removes only the first occurrence and raises no event; the public callers decide on
      // notification.
      int index = classNames.IndexOf(className);
      if (index >= 0) {
        classNames.RemoveAt(index);
        return true;
      } else {
        return false;
      }
    }

    public bool Remove(string className)
    {
      if (RemoveClass(className)) {
        OnClassNamesChanged();
        return true;
      }
      return false;
    }

    public bool Save()
    {
      // An empty file name counts as success without writing anything.
      if (fileName.Length == 0) {
        return true;
      }
      return SaveTo(fileName);
    }

    public bool SaveTo(string fileName)
    {
      if (fileName == null) {
        throw new ArgumentNullException("fileName");
      }
      fileName = fileName.Trim();
      if (fileName.Length == 0) {
        throw new ArgumentOutOfRangeException("fileName", "Filename must not be empty");
      }
      using (FileStream fileStream = fileAccessHelper.GetOutputStream(fileName, currVersion)) {
        // When the helper yields no stream, nothing is written and false is returned.
        if (fileStream == null) {
          return false;
        }
        using (StreamWriter streamWriter = new StreamWriter(fileStream)) {
          foreach (string s in this.classNames) {
            streamWriter.WriteLine(s);
          }
        }
      }
      // Only a save to the object's own file refreshes currVersion, so saving a copy elsewhere
      // does not mark the loaded file as current.
      if (this.fileName != null && fileName == this.fileName.Trim()) {
        currVersion = FileAccessHelper.GetCurrentVersion(fileName);
      }
      return true;
    }

    public string[] GetClassNames()
    {
      string[] strArray = new string[classNames.Count];
      int i = 0;
      foreach (string s in classNames) {
        strArray[i] = s;
        i++;
      }
      // Sorting a copy leaves the stored order, which Save writes, untouched.
      Array.Sort(strArray);
      return strArray;
    }

    public bool ClassNamesAreUpToDate()
    {
      return (FileAccessHelper.IsUpToDate(fileName, currVersion));
    }

    public void ToggleClassNames(string[] classNames)
    {
      // Each given name is removed if present and added otherwise, so [A, B] against [A] yields
      // [B], and a name given twice toggles back. The event fires once, even for an empty array.
      foreach (string className in classNames) {
        if (Contains(className)) {
          RemoveClass(className);
        } else {
          this.classNames.Add(className);
        }
      }
      OnClassNamesChanged();
    }
  }
}
