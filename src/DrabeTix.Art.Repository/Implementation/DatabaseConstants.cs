namespace DrabeTix.Art.Repository.Implementation
{
	//according to MSDN documentation for sysfiles and sysaltfiles
	internal enum FileSizeUnit
	{
		///<summary>8 KB pages</summary>
		FileSizeKB = 1,
		///<summary>16 MB</summary>
		FileSizeMB = 2,
		///<summary>16 GB</summary>
		FileSizeGB = 3,
		///<summary>16 TB</summary>
		FileSizeTB = 4,
	}

	/// <summary>
	/// The values are consecutive from 0 to 31. Keep them unchanged, because each position is
	/// fixed.
	/// </summary>
	internal enum DatabaseProperty
	{
		Collation = 0,
		ComparisonStyle = 1,
		IsAnsiNullDefault = 2,
		IsAnsiNullsEnabled = 3,
		IsAnsiPaddingEnabled = 4,
		IsAnsiWarningsEnabled = 5,
		IsArithmeticAbortEnabled = 6,
		IsAutoClose = 7,
		IsAutoCreateStatistics = 8,
		IsAutoShrink = 9, 
		IsAutoUpdateStatistics = 10, 
		IsCloseCursorsOnCommitEnabled = 11,
		IsFulltextEnabled = 12,
		IsInStandBy = 13,
		IsLocalCursorsDefault = 14,
		IsMergePublished = 15,
		IsNullConcat = 16,
		IsNumericRoundAbortEnabled = 17,
		IsParameterizationForced = 18,
		IsQuotedIdentifiersEnabled = 19,
		IsPublished = 20,
		IsRecursiveTriggersEnabled = 21,
		IsSubscribed = 22,
		IsSyncWithExport = 23,
		IsTornPageDetectionEnabled = 24,
		LCID = 25,
		Recovery = 26,
		SQLSortOrder = 27,
		Status = 28,
		Updateability = 29, //IsReadOnly
		UserAccess = 30, 
		Version = 31,
	}

	//examples: SINGLE_USER, RESTRICTED_USER, MULTI_USER. See help for: ALTER_DATABASE
	//all names must have the suffix "_USER"
	internal enum DatabaseUserAccess
	{
		/// <summary>
		/// SetUserAccess writes these names verbatim into ALTER DATABASE, so renaming one changes
		/// the SQL that is sent.
		/// </summary>
		SINGLE_USER = 0,
		RESTRICTED_USER = 1,
		MULTI_USER = 2,
	}

	//READ_ONLY, READ_WRITE. See help for: ALTER DATABASE
	internal enum DatabaseUpdateability
	{
		/// <summary>
		/// The names match the ALTER DATABASE keywords READ_ONLY and READ_WRITE.
		/// </summary>
		READ_ONLY = 0,
		READ_WRITE = 1,
	}
}
