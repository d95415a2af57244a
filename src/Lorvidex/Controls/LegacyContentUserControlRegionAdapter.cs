/*
 * Applies the same wiring to a LegacyContentUserControl. Whenever the active views change, its
 * InnerContent receives the first active view, or null. A view added to a region with no active
 * view is activated.
 */
using System;
using System.Collections.Specialized;
using System.Linq;
using System.Windows;
using Microsoft.Practices.Composite.Presentation.Regions;
using Microsoft.Practices.Composite.Regions;

namespace Lorvidex.Controls
{
	public class LegacyContentUserControlRegionAdapter : RegionAdapterBase<LegacyContentUserControl>
	{
		public LegacyContentUserControlRegionAdapter(IRegionBehaviorFactory regionBehaviorFactory)
			: base(regionBehaviorFactory)
		{
		}

		protected override void Adapt(IRegion region, LegacyContentUserControl regionTarget)
		{
			region.ActiveViews.CollectionChanged += delegate
			{
				var activeView = region.ActiveViews.FirstOrDefault();
				regionTarget.InnerContent = activeView;
			};

			region.Views.CollectionChanged += delegate(object sender, NotifyCollectionChangedEventArgs e)
			{
				if (e.Action == NotifyCollectionChangedAction.Add && region.ActiveViews.Count() == 0)
				{
					region.Activate(e.NewItems[0]);
				}
			};
		}

		protected override IRegion CreateRegion()
		{
			// A SingleActiveRegion, so activating one view deactivates the previously active view.
			return new SingleActiveRegion();
		}
	}
}
