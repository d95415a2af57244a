using System.Resources;

namespace DrabeTix.Diagnostics.Tracing.Properties
{
	/// <summary>
	/// The texts of the trace viewer, read from Resources.resx beside this file.
	/// </summary>
	internal static class Resources
	{
		static readonly ResourceManager resourceManager = new ResourceManager("DrabeTix.Diagnostics.Tracing.Properties.Resources", typeof(Resources).Assembly);

		static string Get(string name)
		{
			return resourceManager.GetString(name);
		}

		internal static string DisplayLevelDebugFinest => Get(nameof(DisplayLevelDebugFinest));
		internal static string DisplayLevelDebugFiner => Get(nameof(DisplayLevelDebugFiner));
		internal static string DisplayLevelDebugFine => Get(nameof(DisplayLevelDebugFine));
		internal static string DisplayLevelInformation => Get(nameof(DisplayLevelInformation));
		internal static string DisplayLevelWarning => Get(nameof(DisplayLevelWarning));
		internal static string DisplayLevelError => Get(nameof(DisplayLevelError));
		internal static string DisplayLevelFatalError => Get(nameof(DisplayLevelFatalError));
		internal static string FilterAll => Get(nameof(FilterAll));
		internal static string FilterOnlyErrors => Get(nameof(FilterOnlyErrors));
		internal static string FilterOnlyErrorsAndWarnings => Get(nameof(FilterOnlyErrorsAndWarnings));
		internal static string DeleteSelectedFiles_Question => Get(nameof(DeleteSelectedFiles_Question));
		internal static string DeleteSelectedFiles_Title => Get(nameof(DeleteSelectedFiles_Title));
		internal static string DeleteSelectedFiles_CannotDeleteSomeFiles => Get(nameof(DeleteSelectedFiles_CannotDeleteSomeFiles));
	}
}
