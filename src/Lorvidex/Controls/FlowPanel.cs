/*
 * A Canvas that shows one child at a time, stretched to the panel's size, and slides horizontally
 * between children when SelectedIndex changes. A change of SelectedIndex calls SelectItemCore,
 * which records the outgoing child, the incoming child and the direction in fields, raises
 * SelectionChanged and starts a storyboard on InternalPosition. Each step of that property
 * repositions the two children. When the animation completes, the old child is collapsed and
 * keyboard focus moves into the new one. ArrangeOverride leaves children flagged IsInAnimation
 * where the animation put them, and places all the others in or out of view by their index.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Practices.Composite.Regions;
using System.Windows.Media.Animation;
using System.Windows.Media;
using System.Windows.Threading;
using System.Threading;
using Microsoft.Practices.Composite.Presentation.Regions;

namespace Lorvidex.Controls
{
	public class FlowPanel : Canvas
	{
		/// <summary>
		/// Length of one slide, used as the duration of the InternalPosition animation; 500 ms by
		/// default.
		/// </summary>
		public static readonly DependencyProperty AnimationDurationProperty = DependencyProperty.Register("AnimationDuration", typeof(Duration), typeof(FlowPanel), new PropertyMetadata(new Duration(TimeSpan.FromMilliseconds(500))));

		/// <summary>
		/// Fraction of the slide spent accelerating, passed to the animation; 0.9 by default.
		/// </summary>
		public static readonly DependencyProperty AnimationAccelerationRatioProperty = DependencyProperty.Register("AnimationAccelerationRatio", typeof(double), typeof(FlowPanel), new PropertyMetadata(0.9d));

		/// <summary>
		/// Animated from 0 to ActualWidth during a slide. Every change runs InternalItemCore, which
		/// places the two moving children.
		/// </summary>
		public static readonly DependencyProperty InternalPositionProperty = DependencyProperty.Register("InternalPosition", typeof(double), typeof(FlowPanel), new PropertyMetadata(0d, OnInternalPositionChanged));

		/// <summary>
		/// Attached flag on children. While it is true, ArrangeOverride does not reset the child's
		/// Left.
		/// </summary>
		public static readonly DependencyProperty IsInAnimationProperty = DependencyProperty.RegisterAttached("IsInAnimation", typeof(bool), typeof(FlowPanel), new PropertyMetadata(false));

		/// <summary>
		/// The default of -1 means nothing is selected. The change callback drives both selection
		/// and animation.
		/// </summary>
		public static readonly DependencyProperty SelectedIndexProperty = DependencyProperty.Register("SelectedIndex", typeof(int), typeof(FlowPanel), new PropertyMetadata(-1, OnSelectedIndexChanged));

		public static readonly DependencyProperty ActivationFocusModeProperty = DependencyProperty.RegisterAttached("ActivationFocusMode", typeof(ActivationFocusMode), typeof(FlowPanel));

		/// <summary>
		/// Direction of the current slide: true when the new index is larger. Read by
		/// StartAnimation and InternalItemCore.
		/// </summary>
		private bool isForward;

		/// <summary>
		/// Outgoing child of the current or last transition. It is null when the first selection
		/// came from -1.
		/// </summary>
		private UIElement prevElement;

		/// <summary>
		/// Incoming child of the current or last transition, and the target of focus once the move
		/// ends.
		/// </summary>
		private UIElement nextElement;

		public UIElement SelectedItem
		{
			get
			{
				// Out-of-range indexes give null. This covers the default -1 and an index left
				// behind after children are removed.
				if (SelectedIndex < 0)
				{
					return null;
				}

				if (SelectedIndex > Children.Count - 1)
				{
					return null;
				}

				return Children[SelectedIndex];
			}
			set
			{
				// Null selects the first child. An element that is not a child leaves the
				// selection unchanged.
				if (value == null)
				{
					SelectedIndex = 0;
				}
				else
				{
					int index = Children.IndexOf(value);
					if (index < 0)
					{
						return;
					}
					SelectedIndex = index;
				}
			}
		}

		public int SelectedIndex
		{
			get
			{
				return (int)GetValue(SelectedIndexProperty);
			}
			set
			{
				SetValue(SelectedIndexProperty, value);
			}
		}

		public Duration AnimationDuration
		{
			get
			{
				return (Duration)GetValue(AnimationDurationProperty);
			}
			set
			{
				SetValue(AnimationDurationProperty, value);
			}
		}

		public double AnimationAccelerationRatio
		{
			get
			{
				return (double)GetValue(AnimationAccelerationRatioProperty);
			}
			set
			{
				SetValue(AnimationAccelerationRatioProperty, value);
			}
		}

		public event EventHandler<FlowPanelSelectionChangedEventArgs> SelectionChanged;

		protected override Size ArrangeOverride(Size arrangeSize)
		{
			arrangeSize = base.ArrangeOverride(arrangeSize);

			int x = 0;
			// The loop casts each child, so every child must be a FrameworkElement. Each one is
			// sized to fill the panel.
			foreach (FrameworkElement element in Children)
			{
				element.Height = arrangeSize.Height;
				element.Width = arrangeSize.Width;
				if (!GetIsInAnimation(element))
				{
					if (x == SelectedIndex)
					{
						SetLeft(element, 0d);
					}
					else
					{
						// Unselected children sit one pixel past the right edge, outside the
						// visible area.
						SetLeft(element, arrangeSize.Width + 1d);
					}
				}

				x++;
			}

			return arrangeSize;
		}

		protected override void OnVisualChildrenChanged(DependencyObject visualAdded, DependencyObject visualRemoved)
		{
			base.OnVisualChildrenChanged(visualAdded, visualRemoved);

			FrameworkElement element = visualAdded as FrameworkElement;
			if (element != null)
			{
				// New children start collapsed unless already selected, and only become visible once
				// selected, so stacked children do not all render.
				element.Visibility = element == SelectedItem ? Visibility.Visible : Visibility.Collapsed;
			}
		}

		private void SelectItemCore(int prev, int index)
		{
			// Reselecting the current index does nothing.
			if (prev == index)
			{
				return;
			}

			// A move between two valid indexes is animated. For example, moving from 2 to 0 sets
			// isForward to false, so the new child enters from the left.
			if (index >= 0 && index < Children.Count && prev >= 0 && prev < Children.Count)
			{
				prevElement = Children[prev];
				nextElement = Children[index];

				prevElement.Visibility = Visibility.Visible;
				nextElement.Visibility = Visibility.Visible;

				isForward = prev < index;

				// The event fires after SelectedIndex already holds the new value, and before the
				// slide starts.
				SelectionChanged?.Invoke(this, new FlowPanelSelectionChangedEventArgs(prevElement, nextElement));

				StartAnimation();
			}
			else if (index >= 0 && index < Children.Count && prev == -1)
			{
				// The first selection from -1 shows the new child at once, with no animation, and
				// only runs the focus step. Any other combination, such as an index out of range,
				// changes nothing visible.
				prevElement = null;
				nextElement = Children[index];
				nextElement.Visibility = Visibility.Visible;

				EndMove();
			}
		}

		/// <summary>
		/// Searches the visual tree depth-first for the first element that accepts Focus and ends
		/// up with keyboard focus. Returns false if no element does.
		/// </summary>
		private bool SetInputFocus(DependencyObject item)
		{
			int count;
			if (item is IInputElement)
			{
				IInputElement inputElement = (IInputElement)item;
				if (inputElement.Focusable && inputElement.Focus())
				{
					if (inputElement.IsKeyboardFocused)
					{
						return true;
					}
				}
			}

			count = VisualTreeHelper.GetChildrenCount(item);
			for (var i = 0; i < count; i++)
			{
				DependencyObject child = VisualTreeHelper.GetChild(item, i);
				if (child != null && SetInputFocus(child))
				{
					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// Works like SetInputFocus, but tries only elements whose attached ActivationFocusMode is
		/// AllwaysOnActivate, while still descending through all children.
		/// </summary>
		private bool SetInputAttachedFocus(DependencyObject item)
		{
			ActivationFocusMode mode = GetActivationFocusMode(item);
			if (mode != ActivationFocusMode.None && mode == ActivationFocusMode.AllwaysOnActivate)
			{
				if (item is IInputElement)
				{
					IInputElement inputElement = (IInputElement)item;
					if (inputElement.Focusable && inputElement.Focus())
					{
						if (inputElement.IsKeyboardFocused)
						{
							return true;
						}
					}
				}
			}

			int count = VisualTreeHelper.GetChildrenCount(item);
			for (var i = 0; i < count; i++)
			{
				DependencyObject child = VisualTreeHelper.GetChild(item, i);
				if (child != null && SetInputAttachedFocus(child))
				{
					return true;
				}
			}

			return false;
		}

		private static void OnSelectedIndexChanged(DependencyObject item, DependencyPropertyChangedEventArgs e)
		{
			(item as FlowPanel).SelectItemCore((int)e.OldValue, (int)e.NewValue);
		}

		public void StartAnimation()
		{
			Storyboard storyboard = new Storyboard();

			// Clears the flag on every child first, so a child left over from an interrupted slide
			// is placed by index again on the next arrange.
			foreach (var item in Children)
			{
				SetIsInAnimation((FrameworkElement)item, false);
			}

			// The incoming child starts one full width to the right for a forward move, or to the
			// left for a backward one.
			SetLeft(nextElement, ActualWidth * (isForward ? 1 : -1));

			SetIsInAnimation(prevElement, true);
			SetIsInAnimation(nextElement, true);

			// Only the panel's InternalPosition is animated. The children's positions follow
			// through its change callback.
			DoubleAnimation animation = new DoubleAnimation()
			{
				To = ActualWidth,
				From = 0,
				Duration = AnimationDuration,
				AccelerationRatio = AnimationAccelerationRatio
			};

			Storyboard.SetTargetProperty(animation, new PropertyPath("InternalPosition"));

			storyboard.Children.Add(animation);
			storyboard.Completed += AnimationCompleted;

			// Begin(this) makes the panel, which owns InternalPosition, the animation target.
			storyboard.Begin(this);
		}

		public static bool GetIsInAnimation(DependencyObject sender)
		{
			return (bool)sender.GetValue(IsInAnimationProperty);
		}

		public static void SetIsInAnimation(DependencyObject sender, bool viewModel)
		{
			sender.SetValue(IsInAnimationProperty, viewModel);
		}

		public static ActivationFocusMode GetActivationFocusMode(DependencyObject sender)
		{
			return (ActivationFocusMode)sender.GetValue(ActivationFocusModeProperty);
		}

		public static void SetActivationFocusMode(DependencyObject sender, ActivationFocusMode value)
		{
			sender.SetValue(ActivationFocusModeProperty, value);
		}

		public double InternalPosition
		{
			get
			{
				return (double)GetValue(InternalPositionProperty);
			}
			set
			{
				SetValue(InternalPositionProperty, value);
			}
		}

		/// <summary>
		/// Unflags the two moving children, so arrange positions them by index again.
		/// </summary>
		private void AnimationCompleted(object sender, EventArgs e)
		{
			SetIsInAnimation(prevElement, false);
			SetIsInAnimation(nextElement, false);

			EndMove();
		}

		private void EndMove()
		{
			// Deferred to ApplicationIdle on the current thread's dispatcher, so collapsing and
			// focusing run after pending work of higher priority, such as layout and rendering.
			Dispatcher.CurrentDispatcher
				.BeginInvoke(
				DispatcherPriority.ApplicationIdle,
				new ThreadStart(() =>
				{
					if (prevElement != null)
					{
						prevElement.Visibility = Visibility.Collapsed;
					}

					// Elements marked with the attached mode are tried first. The plain search
					// runs only if none of them took focus.
					if (!SetInputAttachedFocus(nextElement))
					{
						SetInputFocus(nextElement);
					}
				}));
		}

		private void InternalItemCore(double prev, double index)
		{
			// Forward example with an ActualWidth of 800: at position 200 the old child is at -200
			// and the new one at 600. At 800 the new child reaches 0 and the old one is fully off
			// to the left.
			if (isForward)
			{
				SetLeft(prevElement, index * -1);
				SetLeft(nextElement, ActualWidth - index);
			}
			else
			{
				// Backward mirrors this: at position 200 the old child is at 200 and the new one
				// at -600.
				SetLeft(prevElement, index);
				SetLeft(nextElement, (ActualWidth - index) * -1);
			}
		}

		private void InternalSelectedIndex(DependencyObject sender, int index)
		{
			SelectedIndex = index;
		}

		private static void OnInternalPositionChanged(DependencyObject item, DependencyPropertyChangedEventArgs e)
		{
			(item as FlowPanel).InternalItemCore((double)e.OldValue, (double)e.NewValue);
		}
	}
}
