/*
 * Keeps one shared Global that holds the editor's plan view, graph control and presentation mode.
 * Instance() creates it on first call, setting GoView.VersionName just before, and returns the
 * same object afterwards.
 */
using Northwoods.Go;

namespace DrabeTix.Runtime.Design.SitemapEditorGo
{
	/// <summary>
	/// Summary description for Global.
	/// </summary>
	internal class Global
	{
		private static Global _Instance;
		private PlanView plan;
		private GoGraphControl _GoGraphControl;
		Mode presentationMode;
		
		private Global()
		{
		}

		public Mode PresentationMode 
		{
			get
			{
				return presentationMode;
			}
			set
			{
				presentationMode = value;
			}
		}

		/// <summary>
		/// Reads and writes go through the singleton, so every caller sees the same plan and graph
		/// control.
		/// </summary>
		internal PlanView Plan 
		{
			get
			{
				Instance();
				return _Instance.plan;
			}
			set
			{
				Instance();
				_Instance.plan = value;
			}
		}

		internal GoGraphControl GoGraphControl 
		{
			get
			{
				Instance();
				return _Instance._GoGraphControl;
			}
			set
			{
				Instance();
				_Instance._GoGraphControl = value;
			}
		}

		internal static Global Instance()
		{
			if (_Instance == null)
			{
				GoView.VersionName = "<GoDiagram license key>";
				_Instance = new Global();
			}
			return _Instance;
		}

	}
}
