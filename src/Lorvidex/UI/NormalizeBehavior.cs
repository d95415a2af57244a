/*
 * Offers a normalized form of a TextBox's text in a popup below it. When the DataContext
 * implements INormalizeValue and Normalize returns non-null text that differs from the current
 * text, a timer shows the popup after 50 ms on typing or 250 ms on focus. Enter copies the
 * suggestion into the box, Escape dismisses it, and losing focus closes it.
 */
using System;
using System.Linq;

using Lorvidex.UI.Interactivity;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows;
using System.Windows.Media;
using System.Windows.Threading;
using Lorvidex.Data;

namespace Lorvidex.UI
{
	public class NormalizeBehavior : Behavior<TextBox>
	{
		public NormalizeBehavior() { }

		public DataTemplate ContentTemplate { get; set; }

		protected override void OnAttach()
		{
		}

		protected override void OnDetach()
		{
		}

		/// <summary>
		/// Handlers are hooked on load and unhooked on unload, so they are attached only while the
		/// box is in the tree.
		/// </summary>
		protected override void OnLoaded()
		{
			AssociatedObject.TextChanged += OnTextChanged;
			AssociatedObject.LostFocus += OnLostFocus;
			AssociatedObject.GotFocus += OnGotFocus;
			AssociatedObject.KeyDown += OnKeyDown;
			timer.Tick += OnTick;
		}

		protected override void OnUnloaded()
		{
			AssociatedObject.TextChanged -= OnTextChanged;
			AssociatedObject.LostFocus -= OnLostFocus;
			AssociatedObject.GotFocus -= OnGotFocus;
			AssociatedObject.KeyDown -= OnKeyDown;
			timer.Tick -= OnTick;
		}

		private void BeginShowPopup(TimeSpan fadeInTime)
		{
			timer.Interval = fadeInTime;
			timer.Start();
		}

		private void OnTick(object sender, System.EventArgs e)
		{
			timer.Stop();
			// The popup appears only if the box still has focus when the delay ends.
			if (AssociatedObject.IsFocused)
				ShowPopup();
		}

		private void TryShowSuggestion(TimeSpan fadeInTime)
		{
			var tb = AssociatedObject;
			if (!(tb.DataContext is INormalizeValue normalizer))
				return;

			normalizedSuggestion = normalizer.Normalize(tb.Text);
			// A null or unchanged suggestion closes any open popup instead of starting the timer.
			if (normalizedSuggestion == null || normalizedSuggestion == tb.Text)
			{
				ClosePopup();
				return;
			}

			BeginShowPopup(fadeInTime);
		}

		private void OnTextChanged(object sender, TextChangedEventArgs e)
		{
			TryShowSuggestion(TimeSpan.FromMilliseconds(50));
		}

		private void OnKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
		{
			if (e.Key == System.Windows.Input.Key.Escape)
			{
				normalizedSuggestion = null;
				ClosePopup();
			}

			if (e.Key == System.Windows.Input.Key.Return && normalizedSuggestion != null)
			{
				AssociatedObject.Text = normalizedSuggestion;
				ClosePopup();
				// Setting Text raises TextChanged, which may restart the timer; stopping it here
				// keeps the popup from reopening right after the suggestion is accepted.
				timer.Stop();
			}
		}
		private void OnLostFocus(object sender, System.Windows.RoutedEventArgs e)
		{
			ClosePopup();
			timer.Stop();
		}
		private void OnGotFocus(object sender, System.Windows.RoutedEventArgs e)
		{
			TryShowSuggestion(TimeSpan.FromMilliseconds(250));
		}

		private void ClosePopup()
		{
			// The popup is discarded, so the next ShowPopup builds a new one.
			if (popup != null)
			{ 
				popup.IsOpen = false;
				popup = null;
			}
		}

		private void ShowPopup()
		{
			if(popup == null)
				popup = new Popup();

			popup.StaysOpen = false;
			popup.Placement = PlacementMode.Bottom;
			popup.PlacementTarget = AssociatedObject;
			popup.AllowsTransparency = true;
			popup.PopupAnimation = PopupAnimation.Fade;
			popup.VerticalOffset = 1;

			// The content is rebuilt on every show; a custom ContentTemplate must contain a
			// TextBlock named PART_NormalizedText to receive the suggestion.
			if (ContentTemplate == null)
				popup.Child = GetDefaultTemplate();
			else
				popup.Child = ContentTemplate.LoadContent() as UIElement;

			GetTextBlock("PART_NormalizedText").Text = normalizedSuggestion;

			popup.IsOpen = true;
		}

		UIElement GetDefaultTemplate()
		{
			var contentText = new TextBlock
			{
				Name = "PART_NormalizedText",
				Foreground = Brushes.SteelBlue,
				Margin = new Thickness(8, 4, 8, 4)
			};

			var result = new Border
			{
				Background = Brushes.White,
				BorderBrush = Brushes.SteelBlue,
				BorderThickness = new Thickness(1),
				CornerRadius = new CornerRadius(0),
				Child = contentText
			};

			return result;
		}

		/// <summary>
		/// Get a named element from the popup.
		/// </summary>
		TextBlock GetTextBlock(string textBlockName)
		{
			if (popup == null)
				return null;

			// Searches the logical tree under the popup content by name and returns null if no
			// TextBlock has that name.
			return LogicalTreeHelper.FindLogicalNode(popup.Child as FrameworkElement, textBlockName) as TextBlock;
		}

		string normalizedSuggestion;
		DispatcherTimer timer = new DispatcherTimer();
		Popup popup;
	}
}
