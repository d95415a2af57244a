/*
 * Declares the settings for a watermark, namely its text, position, angle, colours and font, using
 * the System.Drawing types.
 */
using AlraVia.Cafe.Model;

namespace AlraVia.Customization.Model.DataDict
{
	/// <summary>
	/// Represents Project watermark information.Xml serialization.
	/// </summary>
	public interface IWatermark : IModelItem
	{
		string Text { get; set; }

        /// <summary>
        /// Because this is a System.Drawing.Point, both coordinates are whole numbers.
        /// </summary>
        System.Drawing.Point Position { get; set; }

        int Angle { get; set; }

        System.Drawing.Color ForegroundColor { get; set; }

        System.Drawing.Color BackgroundColor { get; set; }

        System.Drawing.Font Font { get; set; }
	}

}
