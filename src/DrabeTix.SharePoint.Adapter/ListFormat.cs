namespace DrabeTix.SharePoint.Adapter
{
	/// <summary>
	/// The kinds of SharePoint lists and libraries, as their feature or template ids tell them.
	/// </summary>
	public enum ListFormat
	{
		Unknown,
		CustomList,
		DocumentLibrary,
		PictureLibrary,
		XmlFormLibrary,
		AnnouncementsList,
		ContactsList,
		DataSourceLibrary,
		DiscussionsList,
		DocumentTemplateLibrary,
		EventsList,
		GanttTasksList,
		GridList,
		IssuesList,
		LinksList,
		NoCodeWorkflowLibrary,
		SurveysList,
		TasksList,
		WebPageLibrary,
		WorkflowHistoryList,
		WorkflowProcessLibrary
	}

	/// <summary>
	/// What of a document goes into the list: its PDF, its page images or its data.
	/// </summary>
	public enum DocumentFormat
	{
		Pdf,
		Image,
		Data
	}
}
