/*
 * Binds a LINQ to SQL DataContext to the feedback database through attribute mapping and exposes
 * one typed Table for each of five entity types. Constructors use one static
 * AttributeMappingSource unless a caller passes its own. The parameterless one reads its
 * connection string from the application settings.
 */
namespace ContSelfAdapt
{
	using System.Data;
	using System.Data.Linq;
	using System.Data.Linq.Mapping;
	using System.Linq.Expressions;

	/// <summary>
	/// Documentation for FeedbackDBDataContext.
	/// </summary>
	[Database(Name = "RdaDb10")]
	public class FeedbackDBDataContext : DataContext
	{
		/// <summary>
		/// Built once and shared by every instance, so the attribute metadata is read a single
		/// time.
		/// </summary>
		private static MappingSource mappingSource = new AttributeMappingSource();

        public FeedbackDBDataContext() :
				base(global::ContSelfAdapt.Properties.Settings.Default.RdaDb10ConnectionString, mappingSource)
		{
		}
		
		public FeedbackDBDataContext(string connection) : 
				base(connection, mappingSource)
		{
		}
		
		public FeedbackDBDataContext(IDbConnection connection) : 
				base(connection, mappingSource)
		{
		}
		
		public FeedbackDBDataContext(string connection, MappingSource mappingSource) : 
				base(connection, mappingSource)
		{
		}
		
		public FeedbackDBDataContext(IDbConnection connection, MappingSource mappingSource) : 
				base(connection, mappingSource)
		{
		}

        /// <summary>
        /// Each getter returns the context's table for its entity type; these tables are what the
        /// Extensions helpers operate on.
        /// </summary>
        public Table<FB_Param> FB_Params
        {
            get { return GetTable<FB_Param>(); }
        }

        public Table<FB_RelTri> FB_RelTris
        {
            get { return GetTable<FB_RelTri>(); }
        }

        public Table<FB_TempPool> FB_TempPools
        {
            get { return GetTable<FB_TempPool>(); }
        }

        public Table<FB_UsageCounter> FB_UsageCounters
        {
            get { return GetTable<FB_UsageCounter>(); }
        }

        public Table<FB_ProfileBlob> FB_ProfileBlobs
        {
            get { return GetTable<FB_ProfileBlob>(); }
        }
	}
}
#pragma warning restore 1591
