using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace BELRAVEL
{
	/// <summary>
	/// ISCEControl description
	/// </summary>
	[ComVisible(true), Guid("E7F6A1E3-AF55-4400-9B8E-E4E15E31F29A")]
	public interface ISCEControl
	{
	    #region Properties

		/// <summary>
		/// Gets the controller. to remote control the scrollbox.
		/// </summary>
		/// <value>The controller.</value>
        [DispId(1)]
        IController Controller { get; }

		/// <summary>
		/// Gets the version.
		/// </summary>
		/// <value>The version.</value>
        [DispId(2)]
        IVersion Version { get; }

		/// <summary>
		/// Expands the environment variables in the input.
		/// </summary>
		/// <param name="input">The input.</param>
		/// <returns>The expanded input.</returns>
        [DispId(3)]
        string ExpandEnvironmentVariables(string input);

		/// <summary>
		/// Gets or sets the border style that controls needs.
		/// </summary>
		/// <value>The border.</value>
        [DispId(-504)]
        BorderStyle BorderStyle { get; set; }

		/// <summary>
		/// Gets or sets the color of the back.
		/// </summary>
		/// <value>The color of the back.</value>
        [DispId(-501)]
        Color BackColor { get; set; }

		/// <summary>
		/// Gets or sets the fit style.
		/// </summary>
		/// <value>The fit style.</value>
        [DispId(5)]
        FitStyle FitStyle { get; set; }

		/// <summary>
		/// Gets or sets the margin.
		/// </summary>
		/// <value>The margin.</value>
        [DispId(6)]
        int Margin { get; set; }

		/// <summary>
		/// Gets or sets a value indicating whether [center image].
		/// </summary>
		/// <value><c>true</c> if [center image]; otherwise, <c>false</c>.</value>
        [DispId(7)]
        bool CenterImage { get; set; }

		/// <summary>
		/// Gets or sets a value indicating whether [use scales to grey].
		/// </summary>
		/// <value><c>true</c> if [use scales to grey]; otherwise, <c>false</c>.</value>
        [DispId(8)]
        bool ScaleToGrey { get; set; }

		/// <summary>
		/// Gets or sets the text order style.
		/// </summary>
		/// <value>The text order.</value>
        [DispId(9)]
        TextOrderStyle TextOrder { get; set; }

		/// <summary>
		/// Gets or sets the angle of the image.
		/// This will be rounded to a multiple of 90
		/// </summary>
		/// <value>The angle.</value>
        [DispId(10)]
        int Angle { get; set; }

		/// <summary>
		/// Gets or sets the opacity of the image.
		/// </summary>
		/// <value>The opacity.</value>
        [DispId(11)]
        float Opacity { get; set; }

		/// <summary>
		/// Gets or sets the color of the datatype.
		/// </summary>
		/// <value>The color of the datatype.</value>
        [DispId(12)]
        Color DataTypeColor { get; set; }

		/// <summary>
		/// Gets or sets the color of the selected.
		/// </summary>
		/// <value>The color of the selected.</value>
        [DispId(13)]
        Color SelectedColor { get; set; }

		/// <summary>
		/// Gets or sets the color selecting.
		/// </summary>
		/// <value>The color selecting.</value>
        [DispId(14)]
        Color SelectColor { get; set; }

		/// <summary>
		/// Gets or sets the mouse gestures.
		/// </summary>
		/// <value>The mouse gestures.</value>
        [DispId(15)]
        MouseGestures MouseGestures { get; set; }

		/// <summary>
		/// Gets or sets a value indicating whether [auto edit mode].
		/// </summary>
		/// <value><c>true</c> if [auto edit mode]; otherwise, <c>false</c>.</value>
        [DispId(16)]
        bool AutoEditMode { get; set; }

		/// <summary>
		/// Gets the zoom.
		/// </summary>
		/// <returns>Returns zoomfactor</returns>
        [DispId(17)]
        float GetZoom();
		/// <summary>
		/// Sets the zoom.
		/// </summary>
		/// <param name="zoom">The zoom.</param>
        [DispId(18)]
        void SetZoom(float zoom);

		/// <remarks>This property was understood for splitter detection.</remarks>
        [DispId(20)]
        INavigator Navigator { get; }

		/// <remarks>
		/// This function was intended f.i. for OEM activation.
		/// As this entrypoint uses byte[], VisualBasic is not supported.
		/// </remarks>
        [DispId(30)]
        void OEMActivation(ref byte[] key);

		/// <remarks>
		/// This function was intended f.i. for NetworkSTOLI
		/// or UserCoreSTOLI.
		/// </remarks>
        [ComVisible(false)]
        void OEMActivation(byte[] key);

		/// <remarks>
		/// Same functionality as OEMActivation(byte[]),
		/// but has non-ref parameter to be used eg.
		/// by Visual Basic.
		/// </remarks>
        [ComVisible(false)]
        void OEMActivationNonRef(byte[] key);

        #region Transformers

		/// <summary>
		/// Gets the image transformer.
		/// </summary>
		/// <value>The image transformer.</value>
        [DispId(40)]
        ITransformer ImageTransformer { get; }

		/// <summary>
		/// Gets the view transformer.
		/// </summary>
		/// <value>The view transformer.</value>
        [DispId(41)]
        ITransformer ViewTransformer { get; }
        #endregion Transformers

		/// <summary>
		/// Gets or sets the scroll position.
		/// </summary>
		/// <value>The scroll position.</value>
        [DispId(42)]
        IPoint ScrollPosition { get; set; }

		/// <summary>
		/// Gets the extension.
		/// </summary>
		/// <param name="extensionId">The extension id.</param>
		/// <returns></returns>
        [DispId(43)]
        object GetExtension(string extensionId);

		/// <summary>
		/// Gets the ImageData.
		/// </summary>
		/// <value>The ImageData.</value>
        [DispId(44)]
        byte[] ImageData { get; }

        #endregion Properties
	}
}
