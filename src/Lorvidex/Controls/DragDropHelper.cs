using System.Windows;
using System.Windows.Controls;
using Microsoft.Practices.Composite.Events;
using Microsoft.Practices.Unity;

namespace Lorvidex.Controls
{	/// <summary>
	/// Describes a possible position of a dragged element inside of a drop target.
	/// </summary>
	public enum DragPosition
	{
		/// <summary>
		/// The element is not dragged over the drop target.
		/// </summary>
		None = 0,
		/// <summary>
		/// The element is dragged left of the drop target.
		/// </summary>
		Left = 1,
		/// <summary>
		/// The element is dragged right of the drop target.
		/// </summary>
		Right = 2,
		/// <summary>
		/// The element is dragged above the drop target.
		/// </summary>
		Top = 4 ,
		/// <summary>
		/// The element is dragged below the drop target.
		/// </summary>
		Bottom = 8,
		/// <summary>
		/// The element is dragged in the middle of the drop target.
		/// </summary>
		Middle = 16,
		/// <summary>
		/// The element is dragged over the drop target.
		/// </summary>
		Inside = 32
	}

	/// <summary>
	/// Describes the possible positions when dragging elements using a dragging mode.
	/// </summary>
	public enum DragTargetMode
	{
		/// <summary>
		/// The element is not dragged over the drop target.
		/// </summary>
		None = 0,
		/// <summary>
		/// Use DragPosition.Left and DragPosition.Right as possible positions.
		/// </summary>
		LeftRight = 1,
		/// <summary>
		/// Use DragPosition.Top and DragPosition.Bottom as possible positions.
		/// </summary>
		TopBottom = 2,
		/// <summary>
		/// Use DragPosition.Top, DragPosition.Middle and DragPosition.Bottom as possible positions.
		/// </summary>
		TopMiddleBottom = 3,
		/// <summary>
		/// The element is dragged over the target object (mode does not support positions).
		/// </summary>
		Direct = 4,
	}
}
