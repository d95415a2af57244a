// Stand-in for Microsoft.Practices.Composite.Regions and .Presentation.Regions: a region holds views
// and the active ones; the region manager names regions; an adapter makes a region for a control.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Windows;
using Microsoft.Practices.Composite.Regions;

namespace Microsoft.Practices.Composite.Regions
{
    public interface IViewsCollection : IEnumerable<object>, INotifyCollectionChanged
    {
        bool Contains(object value);
    }

    public interface IRegion
    {
        string Name { get; set; }

        IViewsCollection Views { get; }

        IViewsCollection ActiveViews { get; }

        IRegionManager RegionManager { get; set; }

        IRegionManager Add(object view);

        IRegionManager Add(object view, string viewName);

        void Remove(object view);

        void Activate(object view);

        void Deactivate(object view);

        object GetView(string viewName);
    }

    public interface IRegionCollection : IEnumerable<IRegion>
    {
        IRegion this[string regionName] { get; }

        void Add(IRegion region);

        bool Remove(string regionName);

        bool ContainsRegionWithName(string regionName);
    }

    public interface IRegionManager
    {
        IRegionCollection Regions { get; }
    }

    public interface IRegionAdapter
    {
        IRegion Initialize(object regionTarget, string regionName);
    }

    public interface IRegionBehaviorFactory
    {
    }
}

namespace Microsoft.Practices.Composite.Presentation.Regions
{
    internal class ViewsCollection : ObservableCollection<object>, IViewsCollection
    {
    }

    public class Region : IRegion
    {
        private readonly ViewsCollection views = new ViewsCollection();
        private readonly ViewsCollection activeViews = new ViewsCollection();
        private readonly Dictionary<string, object> named = new Dictionary<string, object>();

        public string Name { get; set; }

        public IViewsCollection Views => this.views;

        public IViewsCollection ActiveViews => this.activeViews;

        public IRegionManager RegionManager { get; set; }

        public IRegionManager Add(object view)
        {
            return this.Add(view, null);
        }

        public IRegionManager Add(object view, string viewName)
        {
            if (this.views.Contains(view))
            {
                throw new InvalidOperationException("The view is already in the region.");
            }
            if (viewName != null)
            {
                this.named.Add(viewName, view);
            }
            this.views.Add(view);
            return this.RegionManager;
        }

        public void Remove(object view)
        {
            this.Deactivate(view);
            this.views.Remove(view);
            foreach (var pair in this.named.Where(p => p.Value == view).ToList())
            {
                this.named.Remove(pair.Key);
            }
        }

        public virtual void Activate(object view)
        {
            if (!this.views.Contains(view))
            {
                throw new ArgumentException("The view is not in the region.");
            }
            if (!this.activeViews.Contains(view))
            {
                this.activeViews.Add(view);
            }
        }

        public virtual void Deactivate(object view)
        {
            this.activeViews.Remove(view);
        }

        public object GetView(string viewName)
        {
            object view;
            return this.named.TryGetValue(viewName, out view) ? view : null;
        }
    }

    /// <summary>A region in which at most one view is active.</summary>
    public class SingleActiveRegion : Region
    {
        public override void Activate(object view)
        {
            foreach (object active in this.ActiveViews.ToList())
            {
                if (active != view)
                {
                    this.Deactivate(active);
                }
            }
            base.Activate(view);
        }
    }

    public class AllActiveRegion : Region
    {
        public override void Deactivate(object view)
        {
            throw new InvalidOperationException("Views of this region cannot be deactivated.");
        }
    }

    public class RegionCollection : IRegionCollection
    {
        private readonly IRegionManager manager;
        private readonly Dictionary<string, IRegion> regions = new Dictionary<string, IRegion>();

        public RegionCollection(IRegionManager manager)
        {
            this.manager = manager;
        }

        public IRegion this[string regionName] => this.regions[regionName];

        public void Add(IRegion region)
        {
            this.regions.Add(region.Name, region);
            region.RegionManager = this.manager;
        }

        public bool Remove(string regionName)
        {
            return this.regions.Remove(regionName);
        }

        public bool ContainsRegionWithName(string regionName)
        {
            return this.regions.ContainsKey(regionName);
        }

        public IEnumerator<IRegion> GetEnumerator() => this.regions.Values.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => this.GetEnumerator();
    }

    public class RegionManager : IRegionManager
    {
        public RegionManager()
        {
            this.Regions = new RegionCollection(this);
        }

        public IRegionCollection Regions { get; }

        public static readonly DependencyProperty RegionManagerProperty =
            DependencyProperty.RegisterAttached("RegionManager", typeof(IRegionManager), typeof(RegionManager));

        public static void SetRegionManager(DependencyObject target, IRegionManager value)
        {
            target.SetValue(RegionManagerProperty, value);
        }

        public static IRegionManager GetRegionManager(DependencyObject target)
        {
            return (IRegionManager)target.GetValue(RegionManagerProperty);
        }
    }

    public class RegionBehaviorFactory : IRegionBehaviorFactory
    {
    }

    public abstract class RegionAdapterBase<T> : IRegionAdapter where T : class
    {
        protected RegionAdapterBase(IRegionBehaviorFactory regionBehaviorFactory)
        {
            this.RegionBehaviorFactory = regionBehaviorFactory;
        }

        public IRegionBehaviorFactory RegionBehaviorFactory { get; set; }

        public IRegion Initialize(T regionTarget, string regionName)
        {
            IRegion region = this.CreateRegion();
            region.Name = regionName;
            this.Adapt(region, regionTarget);
            this.AttachBehaviors(region, regionTarget);
            return region;
        }

        IRegion IRegionAdapter.Initialize(object regionTarget, string regionName)
        {
            return this.Initialize((T)regionTarget, regionName);
        }

        protected virtual void AttachBehaviors(IRegion region, T regionTarget)
        {
        }

        protected abstract void Adapt(IRegion region, T regionTarget);

        protected abstract IRegion CreateRegion();
    }

    public class RegionAdapterMappings
    {
        private readonly Dictionary<Type, IRegionAdapter> mappings = new Dictionary<Type, IRegionAdapter>();

        public void RegisterMapping(Type controlType, IRegionAdapter adapter)
        {
            this.mappings.Add(controlType, adapter);
        }

        /// <summary>The adapter of the type or of its nearest base type.</summary>
        public IRegionAdapter GetMapping(Type controlType)
        {
            for (Type type = controlType; type != null; type = type.BaseType)
            {
                IRegionAdapter adapter;
                if (this.mappings.TryGetValue(type, out adapter))
                {
                    return adapter;
                }
            }
            throw new KeyNotFoundException("No region adapter for " + controlType);
        }
    }
}
