// Stand-in for the native ART kernel (DrabeTix.Art.KernelUnmanaged), which is not in the
// repository. The learning engine itself is not rebuilt; this kernel learns by example in the
// plainest way:
// - compiling a document keeps the words of its full texts (characterdetails/line/geoword with
//   value and box "x y width height", one full text per page) as lines "page x y w h word", each
//   followed by its characters (logword/char with box and choices "1 c confidence") as lines
//   "<tab>x y w h code confidence";
// - the inverted index maps each learnt sample to its set of words, and a document's sample
//   candidates are the samples sharing words with it, best first (shared / all distinct words);
// - extracting a document with a sample reads, for each field of the sample, the document's words
//   inside the field's zone on the same page (the sample's layout laid on the document);
// - table completion, line matching and document distances work on the same words.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Xml;

namespace DrabeTix.Art.KernelUnmanaged
{
	/// <summary>A word of a compiled document.</summary>
	internal struct KernelWord
	{
		public int Page;
		public int X, Y, Width, Height;
		public string Text;
		public List<KernelChar> Chars;

		public bool Intersects(CDsArtKernelZone zone)
		{
			return Page == zone.PageNumber && X < zone.PosX + zone.Width && zone.PosX < X + Width
				&& Y < zone.PosY + zone.Height && zone.PosY < Y + Height;
		}
	}

	/// <summary>A character of a compiled word.</summary>
	internal struct KernelChar
	{
		public int X, Y, Width, Height, Code, Confidence;
	}

	/// <summary>The state of one kernel engine, which all its interfaces share.</summary>
	internal sealed class KernelCore
	{
		internal readonly Dictionary<int, HashSet<string>> Index = new Dictionary<int, HashSet<string>>();
		internal int ModificationCount;
		internal readonly Dictionary<string, int> Parameters = new Dictionary<string, int>();
		internal readonly Dictionary<string, bool> Pinned = new Dictionary<string, bool>();
		internal int TraceHint = -1;
		internal int TraceLevel;
		internal string[] Configuration;
		internal byte[] Compiled;

		internal static byte[] Compile(IList<byte[]> fulltexts)
		{
			StringBuilder text = new StringBuilder();
			for (int page = 0; page < fulltexts.Count; page++)
			{
				XmlDocument xml = new XmlDocument();
				using (System.IO.MemoryStream stream = new System.IO.MemoryStream(fulltexts[page]))
					xml.Load(stream);
				XmlNode pageNumber = xml.SelectSingleNode("//image/pagenumber");
				int number = pageNumber != null ? int.Parse(pageNumber.InnerText, CultureInfo.InvariantCulture) - 1 : page;
				foreach (XmlNode word in xml.SelectNodes("//characterdetails/line/geoword"))
				{
					XmlNode value = word.SelectSingleNode("value");
					XmlNode box = word.SelectSingleNode("box");
					if (value == null || box == null || value.InnerText.Trim().Length == 0)
						continue;
					text.Append(number).Append(' ').Append(box.InnerText.Trim()).Append(' ').Append(value.InnerText.Trim()).Append('\n');
					foreach (XmlNode character in word.SelectNodes("logword/char"))
					{
						string[] choices = character.SelectSingleNode("choices").InnerText.Split(' ');
						text.Append('\t').Append(character.SelectSingleNode("box").InnerText.Trim()).Append(' ').Append((int)choices[1][0])
							.Append(' ').Append(choices[2]).Append('\n');
					}
				}
			}
			return Encoding.UTF8.GetBytes(text.ToString());
		}

		internal static List<KernelWord> Words(byte[] compiled)
		{
			List<KernelWord> words = new List<KernelWord>();
			foreach (string line in Encoding.UTF8.GetString(compiled ?? new byte[0]).Split('\n'))
			{
				string[] parts = line.Split(new char[] { ' ' }, 6);
				if (line.StartsWith("\t"))
				{
					int[] box = parts.Select(p => int.Parse(p, CultureInfo.InvariantCulture)).ToArray();
					words[words.Count - 1].Chars.Add(new KernelChar { X = box[0], Y = box[1], Width = box[2], Height = box[3], Code = box[4], Confidence = box[5] });
					continue;
				}
				if (parts.Length < 6)
					continue;
				int[] numbers = parts.Take(5).Select(p => int.Parse(p, CultureInfo.InvariantCulture)).ToArray();
				words.Add(new KernelWord { Page = numbers[0], X = numbers[1], Y = numbers[2], Width = numbers[3], Height = numbers[4], Text = parts[5], Chars = new List<KernelChar>() });
			}
			return words;
		}

		internal static bool IsCompiled(byte[] compiled)
		{
			try
			{
				Words(compiled);
				return true;
			}
			catch (FormatException)
			{
				return false;
			}
		}

		internal static HashSet<string> Vocabulary(byte[] compiled)
		{
			return new HashSet<string>(Words(compiled).Select(w => w.Text.ToLowerInvariant()));
		}

		/// <summary>Shared distinct words over all distinct words of both (0..1).</summary>
		internal static double Similarity(HashSet<string> a, HashSet<string> b)
		{
			int union = a.Union(b).Count();
			return union == 0 ? 0 : (double)a.Intersect(b).Count() / union;
		}

		internal List<KeyValuePair<int, double>> FindCandidates(byte[] compiled)
		{
			HashSet<string> words = Vocabulary(compiled);
			return Index.Select(sample => new KeyValuePair<int, double>(sample.Key, Similarity(words, sample.Value)))
				.Where(c => c.Value > 0).OrderByDescending(c => c.Value).ThenBy(c => c.Key).ToList();
		}

		internal byte[] SaveIndex()
		{
			StringBuilder text = new StringBuilder();
			foreach (KeyValuePair<int, HashSet<string>> sample in Index)
				text.Append(sample.Key).Append('\t').Append(string.Join("\t", sample.Value.ToArray())).Append('\n');
			return Encoding.UTF8.GetBytes(text.ToString());
		}

		internal bool LoadIndex(byte[] bytes)
		{
			Dictionary<int, HashSet<string>> loaded = new Dictionary<int, HashSet<string>>();
			foreach (string line in Encoding.UTF8.GetString(bytes).Split('\n'))
			{
				if (line.Length == 0)
					continue;
				string[] parts = line.Split('\t');
				int id;
				if (!int.TryParse(parts[0], out id))
					return false;
				loaded[id] = new HashSet<string>(parts.Skip(1));
			}
			Index.Clear();
			foreach (KeyValuePair<int, HashSet<string>> sample in loaded)
				Index.Add(sample.Key, sample.Value);
			return true;
		}

		/// <summary>
		/// The document's words inside each zone of the sample's fields and table cells make the
		/// extracted document (its class is the sample's); a field whose zone holds no word stays
		/// empty, with no zone and no confidences.
		/// </summary>
		internal static unsafe CDsArtKernelDocument* Extract(byte[] compiled, CDsArtKernelDocument* sample, double sampleConfidence)
		{
			List<KernelWord> words = Words(compiled);
			CDsArtKernelDocument* result = CDsArtKernelDocument.Create();
			result->SetDocumentClass(sample->pName);
			result->SetDocumentId(sample->DocumentId);
			int artConfidence = (int)Math.Round(Math.Max(0, Math.Min(1, sampleConfidence)) * 100);
			ExtractFields(words, sample->DocumentFields, result->DocumentFields, artConfidence);
			for (uint t = 0; t < sample->Tables->count; t++)
			{
				CDsArtKernelTable* sampleTable = sample->Tables->pTables[t];
				CDsArtKernelTable* table = CDsArtKernelTable.Create();
				table->SetTableClass(sampleTable->pTableClass);
				table->SetConfidence(artConfidence);
				for (uint r = 0; r < sampleTable->Rows->count; r++)
				{
					CDsArtKernelRow* row = CDsArtKernelRow.Create();
					row->SetRowState(sampleTable->Rows->pRows[r]->RowState);
					row->SetConfidence(artConfidence);
					ExtractFields(words, sampleTable->Rows->pRows[r]->DocumentFields, row->DocumentFields, artConfidence);
					table->Rows->Append(row);
				}
				result->Tables->Append(table);
			}
			return result;
		}

		private static unsafe void ExtractFields(List<KernelWord> words, CDsArtKernelFields* sampleFields, CDsArtKernelFields* fields, int artConfidence)
		{
			for (uint i = 0; i < sampleFields->count; i++)
			{
				CDsArtKernelField* sampleField = &sampleFields->pFields[i];
				CDsArtKernelZone zone = *sampleField->pZone;
				List<KernelWord> inside = words.Where(w => w.Intersects(zone)).OrderBy(w => w.Y).ThenBy(w => w.X).ToList();
				CDsArtKernelZone found = new CDsArtKernelZone { PageNumber = zone.PageNumber };
				if (inside.Count > 0)
				{
					int left = inside.Min(w => w.X), top = inside.Min(w => w.Y);
					found = new CDsArtKernelZone
					{
						PosX = left, PosY = top, PageNumber = zone.PageNumber,
						Width = (uint)(inside.Max(w => w.X + w.Width) - left), Height = (uint)(inside.Max(w => w.Y + w.Height) - top)
					};
				}
				string content = string.Join(" ", inside.Select(w => w.Text).ToArray());
				fields->Append(new string(sampleField->pTypeName), content, new string(sampleField->pSuggestion), found,
					inside.Count > 0 ? 100 : -1, inside.Count > 0 ? artConfidence : -1);
			}
		}
	}
}
