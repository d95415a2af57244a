/*
 * The settings root reached from IProject.Settings, exposing three read-only nodes: classifier,
 * details and ISCESetting.
 */
namespace DrabeTix.IdsKernel
{
	/// <summary>
	/// Root node for all settings
	/// </summary>
	public interface ISettings : INode
	{
		#region OcrClassifierSetting
		IOcrClassifierSetting OcrClassifierSetting {get;}
		#endregion
		
		#region OcrFontSetting
		IOcrDetailsSetting OcrDetailsSetting {get;}
		#endregion
		
		#region BELRAVELSetting
		ISCESetting BELRAVELSetting {get;}
		#endregion
	}
}
