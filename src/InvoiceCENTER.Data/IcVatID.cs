/*
 * Picks a VAT ID out of candidate table rows by checking each row's "geoword" text against a list
 * of known valid IDs. The XmlNodeList and single-string overloads turn their input into a string
 * array and pass it to the string[] overload. That overload copies the candidates, strips
 * non-alphanumeric characters, and keeps only plausible ones. It returns the first candidate that
 * contains a valid ID, carrying that ID as its value under the destination field's name.
 */
using System;
using System.Collections;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml;
using System.Data.SqlClient;
using DrabeTix.Data.Xml;
using DrabeTix.Diagnostics.Tracing;

namespace InvoiceCENTER.Data
{
  public class IcVatID : IcFld
  {
    public IcVatID(Field VatIDs)
      : base()
    {
      this.VatIDs = VatIDs;
    }

    /// <summary>
    /// Removes every non-alphanumeric character before a candidate is judged, so "DE 123-456"
    /// becomes "DE123456".
    /// </summary>
    static private Regex r = new Regex(@"[^a-zA-Z0-9]", RegexOptions.Compiled); // non-alphanumeric characters
    /// <summary>
    /// Requires the stripped text to hold at least one digit, so a plain word like "Invoice" never
    /// becomes a candidate.
    /// </summary>
    static private Regex r2 = new Regex(@"^[a-zA-Z0-9]*[0-9][a-zA-Z0-9]*$", RegexOptions.Compiled); //  number in string

    private Field VatIDs;


    public static Field determineVatID(IcTable Candidates, string validID, Field destVatID)
    {
      return determineVatID(Candidates, new string[] { validID }, destVatID);
    }

    public static Field determineVatID(IcTable Candidates, XmlNodeList validIDs, Field destVatID)
    {
      string[] vids = new string[validIDs.Count];
      for (int i = 0; i < validIDs.Count; ++i)
      {
        // Each node's Value is copied, so all three overloads end in the same string[] matching
        // logic.
        vids[i] = validIDs[i].Value;
      }
      return determineVatID(Candidates, vids, destVatID);
    }

    public static Field determineVatID(IcTable Candidates, string[] validIDs, Field destVatID)
    {
      ArrayList sortedCandidates = new ArrayList();

      for (int i = 0; i < Candidates.Rows.Length; ++i)
      {
        Field geowordClone = (Field) Candidates[i, "geoword"].Clone();
        geowordClone.Value = r.Replace(geowordClone.Value, "");
        // Only stripped values longer than five characters that contain a digit enter
        // sortedCandidates, in table row order.
        if ((geowordClone.Value.Length > 5) && (r2.IsMatch(geowordClone.Value)))
        {
          geowordClone.Value.ToUpper();
          sortedCandidates.Add(geowordClone);
        }
      }

      //Check for exact match
      foreach (Field candidate in sortedCandidates)
      {
        string value = candidate.Value;

        foreach (string str in validIDs)
        {
          // The str != "" test is needed because Contains("") is true for every string, so an
          // empty valid ID would accept the first candidate. Matching is by containment, so
          // candidate "DE123456789X" accepts valid ID "DE123456789".
          if ((value.Length > 5) && (value != "") && (str != "") && (value.Contains(str)))
          {
            // The name is read before destVatID is reassigned, because afterwards the variable
            // refers to the candidate clone. The result holds the matched valid ID, not the whole
            // geoword, under the caller's field name.
            string oldname = destVatID.Name;
            destVatID = candidate;
            destVatID.Value = str;
            destVatID.Rename(oldname);
            return destVatID;
          }
        }
      }

      //One Candidate, try again pureness
      for (int i = 0; i < sortedCandidates.Count; ++i)
      {
        if (i > 0)
        {
          string oldValue = ((Field)sortedCandidates[i - 1]).Value;
        }
        Field currField = (Field)sortedCandidates[i];
        string value = currField.Value;

        //Check for exact match
        foreach (string str in validIDs)
        {
          if ((value.Length > 5) && (value != "") && (str != "") && (value.Contains(str)))
          {
            string oldname = destVatID.Name;
            destVatID = currField;
            destVatID.Value = str;
            destVatID.Rename(oldname);
            return destVatID;
          }
        }
      }

      //Two candidates, try again pureness
      for (int i = 0; i < sortedCandidates.Count; ++i)
      {
        if (i > 1)
        {
          string oldValue1 = ((Field)sortedCandidates[i - 1]).Value;
          string oldValue2 = ((Field)sortedCandidates[i - 2]).Value;
        }
        Field currField = (Field)sortedCandidates[i];
        string value = currField.Value;

        //Check for exact match
        foreach (string str in validIDs)
        {
          if ((value.Length > 5) && (value != "") && (str != "") && (value.Contains(str)))
          {
            string oldname = destVatID.Name;
            destVatID = currField;
            destVatID.Value = str;
            destVatID.Rename(oldname);
            return destVatID;
          }
        }
      }

      // If no candidate contains any valid ID, the destVatID that was passed in comes back
      // unchanged.
      return destVatID;
    }
  }
}
