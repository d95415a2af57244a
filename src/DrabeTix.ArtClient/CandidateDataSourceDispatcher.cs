/*
 * Holds one CandidateDataSource and hands it to its items: each newly inserted item gets the
 * current value, and setting the property pushes the new value to every item already held.
 */
using DrabeTix.Data.Xml.Design;
using System.Collections.Generic;

namespace DrabeTix.ArtClient
{
	public class CandidateDataSourceDispatcher : DataSourceDispatcher<ISupportCandidateDataSource>, ISupportCandidateDataSource
	{
		public CandidateDataSourceDispatcher()
		{ }

		protected override void OnItemInsert( ISupportCandidateDataSource item )
		{
			item.CandidateDataSource = candidateDataSource;
		}

		public CandidateDataSource CandidateDataSource
		{
			get
			{
				return candidateDataSource;
			}
			set
			{
				candidateDataSource = value;

				using ( IEnumerator<ISupportCandidateDataSource> enumerator = GetEnumerator() )
				{
					while ( enumerator.MoveNext() )
					{
						ISupportCandidateDataSource binder = ( enumerator.Current as ISupportCandidateDataSource );
						binder.CandidateDataSource = candidateDataSource;
					}
				}
			}
		}

		private CandidateDataSource candidateDataSource;
	}
}
