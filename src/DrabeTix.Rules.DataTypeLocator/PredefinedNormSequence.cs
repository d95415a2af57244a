/*
 * Runs a named norm sequence loaded from norm files beside the assembly. The first HiddenSequence
 * access makes GetNormSequence find the files matching SamplesNorm\RDASamples.Norm under the
 * assembly directory. LoadNorm reads each file, unwrapping it through Decrypt when it carries the
 * prefix, and deserializes it. Its actions and sequences are merged into one static base shared by
 * all instances. Normalize and Locate delegate to the sequence named by InternalName.
 */
using System;
using System.Text;
using System.IO;
using System.Xml;

using DrabeTix.Runtime.Configuration;
using DrabeTix.Data.Xml.Norm;
using DrabeTix.Data.Xml.Norm.Design;
using DrabeTix.Diagnostics.Tracing;

namespace DrabeTix.Rules.DataTypeLocator
{
  ///<summary>
  ///Implements a norm sequence, running a predefined set of norm rules.
  ///</summary>
  [
  NormMenuAllowAttribute(AllowAdd = false, AllowMove = false, AllowRemove = false, AllowRename = true, Hide = true),
  NormActionDescriptor("DrabeTix.Rules.DataTypeLocator.Design.PredefinedNormSequenceDescriptor,DrabeTix.Rules.DataTypeLocator")
  ]
  public class PredefinedNormSequence : NormSequence, IDataTypeLocator
  {
    /// <summary>
    /// Key into the merged sequences; it must match a sequence name in the loaded files.
    /// </summary>
    string internalName;

    public string InternalName
    {
      get { return internalName; }
      set { internalName = value; }
    }

    /// <summary>
    /// Filled on first use and kept in a static field, so the files are read once.
    /// </summary>
    static DrabeTix.Data.Xml.Norm.NormalizationBase normBase;
    /// <summary>
    /// Resolved by name on every access; nothing is cached per instance.
    /// </summary>
    NormSequence HiddenSequence
    {
      get
      {
        string samplesNormFile = @"\SamplesNorm\RDASamples.Norm";
        return GetNormSequence(samplesNormFile, InternalName);
      }
    }


    /// <summary>
    /// Order matters: read and decode the XML, read the normalization node into a
    /// SerializeElementGroup, configure a fresh NormalizationBase from it, and only then call
    /// HandleReferences.
    /// </summary>
    static DrabeTix.Data.Xml.Norm.NormalizationBase LoadNorm(string samplesNormFile)
    {
      XmlDocument xmlDocument = new XmlDocument();
      LoadXml(samplesNormFile, xmlDocument);
      XmlNode xmlNormalization = xmlDocument.SelectSingleNode("normalization");

      var reader = new SerializeElementsXmlReader();
      var serElGrp = (SerializeElementGroup)reader.Read(xmlNormalization);

      var configurator = new ObjectConfigurator2();
      var normbase = new DrabeTix.Data.Xml.Norm.NormalizationBase();
      configurator.Configure(normbase, serElGrp);
      normbase.HandleReferences();
      return normbase;
    }

    private static void LoadXml(string fileName, XmlDocument xmlDocument)
    {
      byte[] bytes = System.IO.File.ReadAllBytes(fileName);
      string str_xml = PredefinedNormSequence.Decrypt(bytes);
      xmlDocument.LoadXml(str_xml);
    }

    /// <summary>
    /// Input shorter than five bytes or lacking the prefix is taken as plain text; otherwise the
    /// prefix is stripped and the rest goes through Cryptography.Decrypt. Both paths end in UTF-8
    /// decoding.
    /// </summary>
    private static string Decrypt(byte[] bytes)
    {
      byte[] retValues = null;
      byte[] definedPrefix = new byte[] { 55, 55, 22, 22, 11 };

      if (bytes.Length < 5 || definedPrefix[0] != bytes[0] || definedPrefix[1] != bytes[1] || definedPrefix[2] != bytes[2] || definedPrefix[3] != bytes[3] || definedPrefix[4] != bytes[4])
        retValues = bytes;
      else
      {
        byte[] valuesToDecrypt = new byte[bytes.Length - 5];
        for (int i = 0; i < bytes.Length - 5; i++)
        {
          valuesToDecrypt[i] = bytes[i + 5];
        }
        byte[] decryptKey = new byte[] { 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00 };
        byte[] decryptIV = new byte[] { 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00 };
        retValues = DrabeTix.Diagnostics.Tracing.Cryptography.Decrypt(valuesToDecrypt, decryptKey, decryptIV);
      }

      return Encoding.UTF8.GetString(retValues);
    }

    private static NormSequence GetNormSequence(string pattern, string internalName)
    {
      if (normBase == null)
      {
        normBase = new DrabeTix.Data.Xml.Norm.NormalizationBase();
        
        // A leading "file:\" left from the URI form of CodeBase is cut off to get a file-system
        // path.
        string dirPath = Path.GetDirectoryName(typeof(PredefinedNormSequence).Assembly.CodeBase) + pattern;
        if (dirPath.StartsWith("file:\\"))
          dirPath = dirPath.Substring(6);
        // The file-name part acts as a search pattern, and every match is merged in the order
        // returned.
        string[] normFiles = Directory.GetFiles(Path.GetDirectoryName(dirPath), Path.GetFileName(dirPath));
        foreach (string normFile in normFiles)
        {
          DrabeTix.Data.Xml.Norm.NormalizationBase normb = LoadNorm(normFile);
          foreach (NormAction action in normb.Actions)
            normBase.Actions.Add(action);
          foreach (NormSequence sequence in normb.Sequences)
            normBase.Sequences.Add(sequence);
        }
      }
      return normBase.Sequences[internalName];
    }


    #region Overloaded Normalize Method
    /// <summary>
    ///Normalizes the given string using project internal norm rules.
    /// </summary>
    /// <param name="value">The input string to normalize.</param>
    ///<returns>The normalized <see cref = "NormResult">string</see> or an error message.</returns>
    public override NormResult Normalize(string value)
    {
      return CheckErrorMessage(HiddenSequence.Normalize(value));
    }
    #endregion //Overloaded Normalize Method

    #region IDataTypeLocator Members

    /// <summary>
    ///Executes the project internal norm rules
    /// </summary>
    /// <param name="fulltextData">The fulltext <see cref = "FulltextData">data</see> to run the norm rules on.</param>
    ///<returns>An array of <see cref = "Location">locations</see> that were set.</returns>
    public Location[] Locate(FulltextData fulltextData)
    {
      // Delegates only when the hidden sequence implements IDataTypeLocator; otherwise an empty
      // array is returned.
      IDataTypeLocator dataTypeLocator = HiddenSequence as IDataTypeLocator;
      if (dataTypeLocator != null)
        return dataTypeLocator.Locate(fulltextData);
      return new Location[0];
    }
    #endregion //IDataTypeLocator Members

    /// <summary>
    ///Clones and returns a PredefinedNormSequence object.
    /// </summary>
    ///<returns>The cloned <see cref = "NormSequence">object</see></returns>
    public override object Clone()
    {
      // Only InternalName is copied, since the loaded rules live in the shared static base.
      PredefinedNormSequence clone = base.Clone() as PredefinedNormSequence;
      clone.InternalName = this.InternalName;
      return clone;
    }
  }
}
