using System;

namespace DrabeTix.SnapMatch.Core
{
	/// <summary>
	/// Interface for string transformation.
	/// </summary>
	internal interface ITransformString 
	{
		/// <summary>
		/// Back transformation from a link including the text position to the original postion in string to be transformed.
		/// </summary>
		/// <param name="textLocation"><see cref="FeatureStart">Feature start</see> containing transfomred text position.</param>
		void BackTransform(FeatureStart textLocation);

		/// <summary>
		/// Replace all occurences of a string to another string.
		/// </summary>
		void Replace(string oldValue, string newValue);

		/// <summary>
		/// Replace one string by another at specified string position.
		/// </summary>
		/// <param name="pos">String position where to do the replacement.</param>
		/// <param name="oldValueLength">Old String to replace.</param>
		/// <param name="NewValue">New string to be replaced.</param>
		void ReplaceAt(ref int pos, int oldValueLength, string NewValue);

		/// <summary>
		/// Convert string back to original from translated.
		/// </summary>
		/// <returns>Retranslated original String.</returns>
		string ToString();
	}
}
