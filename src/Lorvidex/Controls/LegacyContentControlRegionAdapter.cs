/*
 * Shows a region's active view in a LegacyContentControl, and activates a newly added view when
 * none is active, so content appears without an explicit activation.
 */
using System;
using System.Collections.Specialized;
using System.Linq;
using System.Windows;
using Microsoft.Practices.Composite.Presentation.Regions;
using Microsoft.Practices.Composite.Regions;

namespace Lorvidex.Controls
{
	public class LegacyContentControlRegionAdapter : RegionAdapterBase<LegacyContentControl>
	{
		public LegacyContentControlRegionAdapter(IRegionBehaviorFactory regionBehaviorFactory)
			: base(regionBehaviorFactory)
		{
		}

		protected override void Adapt(Microsoft.Practices.Composite.Regions.IRegion region, LegacyContentControl regionTarget)
		{
			region.ActiveViews.CollectionChanged += delegate
			{
				// This is null when no view is active, which empties both hosts.
				var activeView = region.ActiveViews.FirstOrDefault();
				regionTarget.InnerContent = activeView;
			};

			region.Views.CollectionChanged += delegate(object sender, NotifyCollectionChangedEventArgs e)
			{
				if (e.Action == NotifyCollectionChangedAction.Add &&
                    region.ActiveViews.Count() == 0)
				{
					// Only the first of the added items is activated.
					region.Activate(e.NewItems[0]);
				}
			};
		}

		protected override IRegion CreateRegion()
		{
			return new SingleActiveRegion();
		}
	}
}
