using System.Collections.Generic;
using System.IO;
using System.Text;
using DrabeTix.SnapMatch.Core;

namespace DrabeTix.SnapMatch.Engine.Implementation
{
  /// <summary>
  /// Finds the records of the module's latest index that stand in it more than once. The
  /// candidates come from the core's duplicates detection; the cells of a record are read from
  /// the index file by the matcher's record reader. The confirmed duplicates are written to a
  /// report, and the data without them to a reduced data file.
  /// </summary>
  internal class DuplicatesDetectionImplementation : IDuplicatesDetection
  {
    private readonly MatcherImplementation matcher;
    private readonly IInvertedIndex invertedIndex;
    private readonly DrabeTix.SnapMatch.Core.IDuplicatesDetection duplicatesDetection;

    internal DuplicatesDetectionImplementation(Parameters parameters, TranformerIndexManager transformerIndexManager)
    {
      matcher = new MatcherImplementation(parameters, transformerIndexManager);
      matcher.Load();
      invertedIndex = ((SnapMatchEngine)matcher.coreFactory.GetInitializationInterface()).InvertedIndex;
      duplicatesDetection = matcher.coreFactory.GetDuplicatesDetectionInterface();
      duplicatesDetection.GetCellsToRecordIdCallBack = matcher.GetCells;
    }

    public void ComputeDuplicateCandidates()
    {
      duplicatesDetection.ComputeDuplicateCandidates();
    }

    public Duplicate GetNextDuplicateCandidate()
    {
      return duplicatesDetection.GetNextDuplicateCandidate();
    }

    public Duplicate GetPreviousDuplicateCandidate()
    {
      return duplicatesDetection.GetPreviousDuplicateCandidate();
    }

    public void SetIsDuplicate(bool value)
    {
      duplicatesDetection.SetIsDuplicate(value);
    }

    public string[] GetCellsToRecordNumber(int recordNumber)
    {
      return duplicatesDetection.GetCellsToRecordNumber(recordNumber);
    }

    /// <summary>
    /// Writes one line per cluster of confirmed duplicates (its record numbers, the first being
    /// the record kept) and the data file with every record but the members of the clusters.
    /// </summary>
    public void WriteResults(string reportFileName, string reducedDataFile)
    {
      DuplicateCluster[] clusters = duplicatesDetection.GetDuplicateClusters();
      List<int> members = new List<int>();
      using (StreamWriter report = new StreamWriter(reportFileName, false, Encoding.UTF8))
      {
        foreach (DuplicateCluster cluster in clusters)
        {
          StringBuilder line = new StringBuilder(cluster.RepresentantRecordNumber.ToString());
          foreach (int member in cluster.MemberRecordNumbers)
          {
            line.Append('\t').Append(member);
            members.Add(member);
          }
          report.WriteLine(line.ToString());
        }
      }
      using (StreamWriter data = new StreamWriter(reducedDataFile, false, Encoding.UTF8))
      {
        for (int i = 0; i < invertedIndex.RecordCount; i++)
        {
          if (!members.Contains(i))
            data.WriteLine(string.Join("\t", GetCellsToRecordNumber(i)));
        }
      }
    }

    /// <summary>
    /// Marks the duplicates of a report written before as confirmed again.
    /// </summary>
    public void ReadReport(string fileName)
    {
      if (!File.Exists(fileName))
        return;
      List<string> pairs = new List<string>();
      foreach (string line in File.ReadAllLines(fileName))
      {
        string[] numbers = line.Split('\t');
        for (int i = 1; i < numbers.Length; i++)
          pairs.Add(numbers[0] + "\t" + numbers[i]);
      }
      for (Duplicate duplicate = duplicatesDetection.GetNextDuplicateCandidate(); duplicate != null; duplicate = duplicatesDetection.GetNextDuplicateCandidate())
      {
        if (pairs.Contains(duplicate.RecordNumberLow + "\t" + duplicate.RecordNumberHigh))
          duplicatesDetection.SetIsDuplicate(true);
      }
    }
  }
}
