namespace AlraVia.Cafe.Config
{
	/// <summary>The area of the main form that a view is shown in.</summary>
	public enum AreaType { Unknown, Navigation, List, Properties, Assistance, Tool, Creator, Editor }

	/// <summary>How the views of a controller are created.</summary>
	public enum ControllerViewType { Standard, Static, Embedded, Internal }

	/// <summary>Where a controller shows itself.</summary>
	public enum ControllerDisplayType { None, TreeView, Internal }

	/// <summary>Whether a controller offers its own actions or those of its parent.</summary>
	public enum ControllerActionType { Standard, Embedded }
}
