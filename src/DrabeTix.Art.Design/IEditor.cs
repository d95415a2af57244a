using DrabeTix.Data.Xml.Design;

namespace DrabeTix.Art.Design
{
	/// <summary>
	/// Interface for editor controls.
	/// </summary>
	internal interface IEditor : ISupportServices
	{
		void		Show();
		void		Create();
		void		Close();

		/// <summary>
		/// Key identifying this editor among open editors.
		/// </summary>
		string		EditorKey { get;}

		bool		Active		{ get; }
        /// <summary>
        /// Whether the editor is created automatically and whether it already exists.
        /// </summary>
        bool        AutoCreateEditor { get; }
        bool        ExistsEditor{ get;}
        string PlainTitle { get; }

        /// <summary>
        /// Sets or gets value that indicates whether this tab page can be closed.
        /// </summary>
        bool CanClose { get; set; }
	}
}
