/*
 * Connects a FlowPanel to a composite region, so the panel's children mirror the region's views
 * and its selection follows the region's active view. Adapt copies views between the two once.
 * AttachBehaviors then wires up a sync object that adds and removes children as views change,
 * selects the child of a newly active view, and deactivates the view the panel moves away from.
 * The sync object holds the panel and the region only weakly, and unhooks its handlers when it
 * finds either one collected.
 */
using System;
using System.Collections.Specialized;
using System.Linq;
using System.Windows;
using Microsoft.Practices.Composite.Presentation.Regions;
using Microsoft.Practices.Composite.Regions;
using System.Windows.Controls.Primitives;
using DrabeTix.Diagnostics;

namespace Lorvidex.Controls
{
	public class FlowPanelRegionAdapter : RegionAdapterBase<FlowPanel>
	{
		private class FlowPanelSyncBehavior
		{
            /// <summary>
            /// Weak references, so the behavior's own references do not keep the panel or the
            /// region alive.
            /// </summary>
            readonly WeakReference _selectorWeakReference;
            readonly WeakReference _regionWeakReference;

			internal FlowPanelSyncBehavior(FlowPanel panel, IRegion region)
			{
                _selectorWeakReference = new WeakReference(panel);
                _regionWeakReference = new WeakReference(region);
			}

			internal void Attach()
			{
				FlowPanel panel = this.GetPanel();
                if (panel != null)
                {
                    panel.SelectionChanged += this.OnPanelSelectionChanged;
                }

                var region = GetRegion();
                // Region events are hooked only while the panel is alive too.
                if (panel != null && region != null)
                {
                    region.ActiveViews.CollectionChanged += this.OnActiveViewsChanged;
                    region.Views.CollectionChanged += this.OnViewCollectionChanged;
                }
			}

			internal void Detach()
			{
				FlowPanel panel = this.GetPanel();
                if (panel != null)
                {
                    panel.SelectionChanged -= this.OnPanelSelectionChanged;
                }

                var region = GetRegion();
                if (region != null)
                {
                    region.ActiveViews.CollectionChanged -= this.OnActiveViewsChanged;
                    region.Views.CollectionChanged -= this.OnViewCollectionChanged;
                }
			}

			private void OnPanelSelectionChanged(object sender, FlowPanelSelectionChangedEventArgs e)
			{
				IRegion region = GetRegion();
                // This runs after the panel's SelectedIndex has already changed. Deactivating the
                // old view therefore does not match the selected-item check in
                // OnActiveViewsChanged, and the panel keeps the new child.
                if (region != null && e.OldValue != null && region.ActiveViews.Contains(e.OldValue))
                {
                    region.Deactivate(e.OldValue);
                }
			}

			private void OnViewCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
			{
				FlowPanel panel = this.GetPanel();
                // The panel has been collected, so stop listening.
                if (panel == null)
                {
                    Detach();
                    return;
                }

                // Only Add and Remove are mirrored. Other actions, such as Reset or Replace, leave
                // the children unchanged.
                if (e.Action == NotifyCollectionChangedAction.Add)
                {
                    foreach (UIElement child in e.NewItems)
                    {
                        panel.Children.Add(child);
                    }
                }
                else if (e.Action == NotifyCollectionChangedAction.Remove)
                {
                    foreach (UIElement child in e.OldItems)
                    {
                        panel.Children.Remove(child);
                    }
                }
			}

			private void OnActiveViewsChanged(object sender, NotifyCollectionChangedEventArgs e)
			{
				FlowPanel panel = this.GetPanel();

                if (GetRegion() == null || panel == null)
                {
                    this.Detach();
                    return;
                }

                if (e.Action == NotifyCollectionChangedAction.Add)
                {
                    // Only the first added view is selected. A non-UIElement becomes null and
                    // selects index 0, and a UIElement that is not a child leaves the selection as
                    // it is.
                    panel.SelectedItem = e.NewItems[0] as UIElement;
                }
                else if (e.Action == NotifyCollectionChangedAction.Remove && e.OldItems.Contains(panel.SelectedItem))
                {
                    // Removing the selected view falls back to the first child.
                    panel.SelectedIndex = 0;
                }
			}
			private FlowPanel GetPanel()
			{
				return (FlowPanel)_selectorWeakReference.Target;
			}

			private IRegion GetRegion()
			{
				return (IRegion)_regionWeakReference.Target;
			}
		}


		public FlowPanelRegionAdapter(IRegionBehaviorFactory factory)
			: base(factory)
		{
		}

		protected override void Adapt(IRegion region, FlowPanel regionTarget)
		{
			// Children declared in markup become region views. The panel is then cleared and
			// refilled from region.Views, so each view appears once and in region order.
			if (regionTarget.Children.Count > 0)
			{
				foreach (var view in regionTarget.Children)
				{
					region.Add(view);
				}

				regionTarget.Children.Clear();
			}

			foreach (UIElement view2 in region.Views)
			{
				regionTarget.Children.Add(view2);
			}
		}

		protected override void AttachBehaviors(IRegion region, FlowPanel regionTarget)
		{
			base.AttachBehaviors(region, regionTarget);

			// The behavior is not stored anywhere. The event handlers it registers keep it
			// reachable.
			FlowPanelSyncBehavior syncBehavior = new FlowPanelSyncBehavior(regionTarget, region);
			syncBehavior.Attach();
		}

		protected override IRegion CreateRegion()
		{
			// A plain Region, which allows several views to be active at once.
			return new Region();
		}
	}
}
