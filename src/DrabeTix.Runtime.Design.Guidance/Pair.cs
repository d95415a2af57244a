/*
 * Pair holds one string key and one string value. GuidanceSitemapSettings keeps a list of such
 * pairs plus two lists of pipeline IDs, a sealed list and a history list. Sealing adds an ID to
 * the sealed list unless it is already in the history. Unsealing moves the ID out of the sealed
 * list and into the history, so that ID cannot be sealed again until RemovePipelineSealed clears
 * it from both lists.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace DrabeTix.Runtime.Design.Guidance
{
	[Serializable]
	public class Pair
	{
		private string key;
		private string val;

		public Pair()
		{
		}

		public Pair(string k, string v)
		{
			key = k;
			val = v;
		}

		public string Key
		{
			get { return key; }
			set { key = value; }
		}

		public string Value
		{
			get { return val; }
			set { val = value; }
		}
	}

		[Serializable]
		public class GuidanceSitemapSettings : IGuidanceSitemapSettings
		{


			#region Public properties

			List<Pair> pairs = new List<Pair>();
			List<string> sealedPipelines = new List<string>();
			List<string> sealedPipelinesHistory = new List<string>();

			public List<string> SealedPipelines
			{
				get { return sealedPipelines; }

				set { sealedPipelines = value; }
			}

			public List<string> SealedPipelinesHistory
			{
				get { return sealedPipelinesHistory; }

				set { sealedPipelinesHistory = value; }
			}

			/// <summary>
			/// The getter returns a copy, so changes to the returned array leave the stored list
			/// untouched. The setter appends rather than replaces, so assigning the same array
			/// twice duplicates every entry.
			/// </summary>
			public Pair[] Pairs
			{
				get
				{
					Pair[] props = new Pair[pairs.Count];
					pairs.CopyTo(props);
					return props;
				}
				set
				{
					pairs.AddRange(value);
				}
			}
			#endregion

			/// <summary>
			/// Does not check for an existing key, so duplicates are kept and GetValue returns the
			/// first one added.
			/// </summary>
			public void AddPair(string key, string value)
			{
				Pair pair = new Pair(key, value);
				pairs.Add(pair);
			}

			/// <summary>
			/// Scans the pairs in order and returns the first match. A missing key yields
			/// string.Empty, which looks the same as a key stored with an empty value.
			/// </summary>
			public string GetValue(string seekKey)
			{
				foreach (Pair pair in pairs)
				{
					if (pair.Key == seekKey)
					{
						return pair.Value;
					}
				}

				return string.Empty;
			}

			public void SetPipelineSealed(string pipelineID, bool yes)
			{
				// Example: sealing "p1" adds it to SealedPipelines; unsealing "p1" removes it
				// there and records it in SealedPipelinesHistory; sealing "p1" again then returns
				// early and changes nothing.
				if (yes == true)
				{
					// wurde bereits zum Committen freigegeben
					if (sealedPipelinesHistory.Contains(pipelineID) == true)
					{
						return;
					}

					if (sealedPipelines.Contains(pipelineID) == false)
					{
						sealedPipelines.Add(pipelineID);
					}
				}
				else
				{
					if (sealedPipelines.Contains(pipelineID) == true)
					{
						sealedPipelines.Remove(pipelineID);
					}

					if (sealedPipelinesHistory.Contains(pipelineID) == false)
					{
						sealedPipelinesHistory.Add(pipelineID);
					}
				}
			}

			/// <summary>
			/// Removes the ID from both lists, which is the only call that lets an ID that was
			/// unsealed be sealed again.
			/// </summary>
			public void RemovePipelineSealed(string pipelineID)
			{
				if (sealedPipelines.Contains(pipelineID) == true)
				{
					sealedPipelines.Remove(pipelineID);
				}

				if (sealedPipelinesHistory.Contains(pipelineID) == true)
				{
					sealedPipelinesHistory.Remove(pipelineID);
				}
			}


			/// <summary>
			/// Reads only the sealed list, so an ID that appears only in the history reports false.
			/// </summary>
			public bool GetPipelineSealed(string pipelineID)
			{
				bool result = false;

				if (sealedPipelines.Contains(pipelineID) == true)
				{
					result = true;
				}

				return result;
			}
		}
	}
