using System.Drawing;

namespace BELRAVEL.Data.Paragraphs.Text
{
	using Rectangle = System.Drawing.Rectangle;
	/// <summary>
	/// ITextBox description
	/// </summary>
	internal interface ITextBox
	{
		#region Properties

		/// <summary>
        /// Gets the text from the paragraph.
		/// </summary>
		/// <value>The text.</value>
		string Text { get; }

		/// <summary>
		/// Gets or sets the box.
		/// </summary>
		/// <value>The box.</value>
		Rectangle Box { get; set; }

		/// <summary>
		/// Gets or sets the confidence.
		/// </summary>
		/// <value>The confidence.</value>
		int Confidence { get; set; }
		#endregion Properties

		#region Methods

		/// <summary>
		/// Spaces the between.
		/// </summary>
		/// <param name="textbox">The textbox.</param>
		/// <returns></returns>
		int SpaceBetween(ITextBox textbox);

		#endregion Methods
	}
}
