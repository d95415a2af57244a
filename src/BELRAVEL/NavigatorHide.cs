using BELRAVEL.Adapters;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace BELRAVEL
{
	/// <summary>
	/// <para>Reduces the amount of labels of a <see cref="BELRAVEL.INavigator"/> in order to have a clean GUI for a special part of the application. This object desires the destruction on reactivate the labels. The C#-using-syntax is a good way to define the scope of this object.</para>
	/// <para>
	/// <example>
	/// <code>
	/// using (new NavigatorHide(nav))
	/// {
	///   Print();
	/// }
	/// </code>
	/// </example>
	/// </para>
	/// </summary>
	public sealed class NavigatorHide : IDisposable
	{
		/// <summary>
		/// <para>Hide the <see cref="BELRAVEL.INavigator"/> and remember the current visible state of labels for later reactivation.</para>
		/// <para>
		/// This is an alternative to call <see cref="BELRAVEL.INavigator"/>.Hide()/Show(). This is a no-thread-safe object and have to exist only in the scope where you want to have an adapted GUI.
		/// </para>
		/// <para>
		/// Use it with the C#-using-syntax
		/// <example>
		/// <code>
		/// using (new NavigatorHide(nav))
		/// {
		///   Print();
		/// }
		/// </code>
		/// </example>
		/// </para>
		/// </summary>
		/// <param name="navigator">the <see cref="BELRAVEL.INavigator"/> to hide/reactivate</param>
		public NavigatorHide(INavigator navigator)
		{
			// Only a concrete Navigator is handled; any other INavigator leaves this field null,
			// so nothing is hidden and Dispose restores nothing.
			this.navigator = navigator as Navigator;
			if (this.navigator != null)
			{
				foreach (INavigatorLabel label in navigator.Labels)
				{
					// Only labels enabled at this moment are remembered, so Dispose never turns on
					// a label that was already disabled before the scope began.
					if (label.Enable)
					{
						this.activeLabels.Add(label);
						label.Enable = false;
					}
				}
			}
		}

		/// <summary>
		/// Reactivates the labels that were enabled when this object was created.
		/// </summary>
		public void Dispose()
		{
			if (this.navigator != null)
				foreach (INavigatorLabel label in this.activeLabels)
					label.Enable = true;
			// Clearing the field makes a second Dispose call a no-op instead of re-enabling labels
			// a second time.
			this.navigator = null;
		}

		private Navigator navigator;
		/// <summary>
		/// Holds exactly the labels this instance disabled; Dispose re-enables these and no others.
		/// </summary>
		private List<INavigatorLabel> activeLabels = new List<INavigatorLabel>();
	}
}
