// Stand-in for Prism 7 Prism.Regions (Prism.Wpf, package not served here): region manager with the
// RegionName/RegionManager attached properties, regions hosted in ContentControl, Decorator and
// ItemsControl/Selector, view registration, region behaviours and navigation through the registered
// content loader.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using CommonServiceLocator;
using Prism.Ioc;
using Prism.Regions.Behaviors;

namespace Prism.Regions.Behaviors
{
    public interface IHostAwareRegionBehavior : IRegionBehavior
    {
        DependencyObject HostControl { get; set; }
    }
}

namespace Prism.Regions
{
    public interface IRegionBehavior
    {
        IRegion Region { get; set; }

        void Attach();
    }

    public abstract class RegionBehavior : IRegionBehavior
    {
        public IRegion Region { get; set; }

        public bool IsAttached { get; private set; }

        public void Attach()
        {
            if (Region == null)
                throw new InvalidOperationException("The Region property must be set before the behavior is attached.");

            IsAttached = true;
            OnAttach();
        }

        protected abstract void OnAttach();
    }

    public interface IRegionBehaviorCollection : IEnumerable<KeyValuePair<string, IRegionBehavior>>
    {
        void Add(string key, IRegionBehavior regionBehavior);

        bool ContainsKey(string key);

        IRegionBehavior this[string key] { get; }
    }

    public interface IRegionBehaviorFactory : IEnumerable<string>
    {
        void AddIfMissing(string behaviorKey, Type behaviorType);

        bool ContainsKey(string behaviorKey);

        IRegionBehavior CreateFromKey(string key);
    }

    public class RegionBehaviorFactory : IRegionBehaviorFactory
    {
        private readonly IContainerExtension _container;
        private readonly Dictionary<string, Type> _registeredBehaviors = new Dictionary<string, Type>();

        public RegionBehaviorFactory(IContainerExtension container)
        {
            _container = container;
        }

        public void AddIfMissing(string behaviorKey, Type behaviorType)
        {
            if (!typeof(IRegionBehavior).IsAssignableFrom(behaviorType))
                throw new ArgumentException($"Type {behaviorType} does not implement IRegionBehavior.", nameof(behaviorType));

            if (!_registeredBehaviors.ContainsKey(behaviorKey))
                _registeredBehaviors.Add(behaviorKey, behaviorType);
        }

        public bool ContainsKey(string behaviorKey) => _registeredBehaviors.ContainsKey(behaviorKey);

        /// <summary>
        /// A new behaviour instance, built by the container so its constructor gets its services.
        /// </summary>
        public IRegionBehavior CreateFromKey(string key) => (IRegionBehavior)_container.Resolve(_registeredBehaviors[key]);

        public IEnumerator<string> GetEnumerator() => _registeredBehaviors.Keys.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public interface IViewsCollection : IEnumerable<object>, INotifyCollectionChanged
    {
        bool Contains(object value);
    }

    internal class ViewsCollection : IViewsCollection
    {
        private readonly ObservableCollection<object> _items = new ObservableCollection<object>();

        public event NotifyCollectionChangedEventHandler CollectionChanged
        {
            add => _items.CollectionChanged += value;
            remove => _items.CollectionChanged -= value;
        }

        public bool Contains(object value) => _items.Contains(value);

        internal void Add(object view) => _items.Add(view);

        internal bool Remove(object view) => _items.Remove(view);

        public IEnumerator<object> GetEnumerator() => _items.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class NavigationContext
    {
        public NavigationContext(IRegion region, Uri uri)
        {
            Region = region;
            Uri = uri;
        }

        public IRegion Region { get; }

        public Uri Uri { get; }
    }

    public class NavigationResult
    {
        public NavigationResult(NavigationContext context, bool? result)
        {
            Context = context;
            Result = result;
        }

        public NavigationResult(NavigationContext context, Exception error)
        {
            Context = context;
            Error = error;
            Result = false;
        }

        public NavigationContext Context { get; }

        public Exception Error { get; }

        public bool? Result { get; }
    }

    public interface IRegionNavigationContentLoader
    {
        object LoadContent(IRegion region, NavigationContext navigationContext);
    }

    public interface IRegion : INotifyPropertyChanged
    {
        string Name { get; set; }

        IViewsCollection Views { get; }

        IViewsCollection ActiveViews { get; }

        IRegionBehaviorCollection Behaviors { get; }

        IRegionManager RegionManager { get; set; }

        IRegionManager Add(object view);

        void Remove(object view);

        void RemoveAll();

        void Activate(object view);

        void Deactivate(object view);

        void RequestNavigate(Uri target, Action<NavigationResult> navigationCallback);
    }

    /// <summary>
    /// A region; when single-active, activating a view deactivates the others.
    /// </summary>
    public class Region : IRegion
    {
        private readonly ViewsCollection _views = new ViewsCollection();
        private readonly ViewsCollection _activeViews = new ViewsCollection();
        private readonly RegionBehaviorCollection _behaviors;
        private IRegionManager _regionManager;
        private string _name;

        public Region(bool singleActive)
        {
            SingleActive = singleActive;
            _behaviors = new RegionBehaviorCollection(this);
        }

        public bool SingleActive { get; }

        public event PropertyChangedEventHandler PropertyChanged;

        public string Name
        {
            get => _name;
            set
            {
                if (_name != null && _name != value)
                    throw new InvalidOperationException($"The region name cannot be changed once set (was {_name}).");
                _name = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Name)));
            }
        }

        public IViewsCollection Views => _views;

        public IViewsCollection ActiveViews => _activeViews;

        public IRegionBehaviorCollection Behaviors => _behaviors;

        public IRegionManager RegionManager
        {
            get => _regionManager;
            set
            {
                if (_regionManager == value)
                    return;
                _regionManager = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(RegionManager)));
            }
        }

        /// <summary>
        /// Adds the view; a DependencyObject view without a region manager of its own gets this
        /// region's manager.
        /// </summary>
        public IRegionManager Add(object view)
        {
            if (_views.Contains(view))
                throw new InvalidOperationException("View already exists in region.");

            // Only a view with no region manager of its own gets this one here; Prism's Region.Add
            // sets the region's manager on every DependencyObject view.
            if (view is DependencyObject dependencyObject && dependencyObject.GetValue(Prism.Regions.RegionManager.RegionManagerProperty) == null)
                dependencyObject.SetValue(Prism.Regions.RegionManager.RegionManagerProperty, RegionManager);

            _views.Add(view);
            // Adding activates the view here: every view in a multi-active region, or only the
            // first in a single-active one. Prism's Region.Add leaves activation to region
            // adapters and behaviours.
            if (!SingleActive || !_activeViews.Any())
                Activate(view);

            return RegionManager;
        }

        public void Remove(object view)
        {
            if (!_views.Contains(view))
                throw new ArgumentException("The region does not contain the specified view.", nameof(view));

            _activeViews.Remove(view);
            _views.Remove(view);
            if (view is DependencyObject dependencyObject
                && dependencyObject.GetValue(Prism.Regions.RegionManager.RegionManagerProperty) == RegionManager)
                dependencyObject.ClearValue(Prism.Regions.RegionManager.RegionManagerProperty);
        }

        public void RemoveAll()
        {
            foreach (var view in _views.ToList())
                Remove(view);
        }

        public void Activate(object view)
        {
            if (!_views.Contains(view))
                throw new ArgumentException("The region does not contain the specified view.", nameof(view));

            if (_activeViews.Contains(view))
                return;

            if (SingleActive)
            {
                foreach (var active in _activeViews.ToList())
                    _activeViews.Remove(active);
            }

            _activeViews.Add(view);
        }

        public void Deactivate(object view)
        {
            _activeViews.Remove(view);
        }

        /// <summary>
        /// Loads the target view through the registered content loader and activates it; failures
        /// reach the callback as NavigationResult.Error.
        /// </summary>
        public void RequestNavigate(Uri target, Action<NavigationResult> navigationCallback)
        {
            // Prism navigates through the region's navigation service with a journal and
            // INavigationAware calls. Here the loader comes from ServiceLocator.Current and only
            // Activate follows, so a view the loader did not add to the region ends as an
            // ArgumentException passed to the callback.
            var context = new NavigationContext(this, target);
            object view;
            try
            {
                var loader = ServiceLocator.Current.GetInstance<IRegionNavigationContentLoader>();
                view = loader.LoadContent(this, context);
                Activate(view);
            }
            catch (Exception ex)
            {
                navigationCallback(new NavigationResult(context, ex));
                return;
            }

            navigationCallback(new NavigationResult(context, true));
        }

        private sealed class RegionBehaviorCollection : IRegionBehaviorCollection
        {
            private readonly IRegion _region;
            private readonly Dictionary<string, IRegionBehavior> _behaviors = new Dictionary<string, IRegionBehavior>();

            public RegionBehaviorCollection(IRegion region)
            {
                _region = region;
            }

            public IRegionBehavior this[string key] => _behaviors[key];

            public void Add(string key, IRegionBehavior regionBehavior)
            {
                if (_behaviors.ContainsKey(key))
                    throw new ArgumentException($"A behavior with key {key} is already attached to the region.", nameof(key));

                _behaviors.Add(key, regionBehavior);
                regionBehavior.Region = _region;
                regionBehavior.Attach();
            }

            public bool ContainsKey(string key) => _behaviors.ContainsKey(key);

            public IEnumerator<KeyValuePair<string, IRegionBehavior>> GetEnumerator() => _behaviors.GetEnumerator();

            IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
        }
    }

    public interface IRegionCollection : IEnumerable<IRegion>, INotifyCollectionChanged
    {
        IRegion this[string regionName] { get; }

        void Add(IRegion region);

        bool Remove(string regionName);

        bool ContainsRegionWithName(string regionName);
    }

    public interface IRegionManager
    {
        IRegionCollection Regions { get; }

        IRegionManager RegisterViewWithRegion(string regionName, Type viewType);

        void RequestNavigate(string regionName, Uri source, Action<NavigationResult> navigationCallback);
    }

    /// <summary>
    /// Holds the regions by name and the views registered for regions; hosts the RegionName and
    /// RegionManager attached properties.
    /// </summary>
    public class RegionManager : IRegionManager
    {
        public static readonly DependencyProperty RegionNameProperty = DependencyProperty.RegisterAttached(
            "RegionName", typeof(string), typeof(RegionManager), new PropertyMetadata(OnRegionNameChanged));

        public static readonly DependencyProperty RegionManagerProperty = DependencyProperty.RegisterAttached(
            "RegionManager", typeof(IRegionManager), typeof(RegionManager), new PropertyMetadata(null));

        private static readonly List<WeakReference> PendingRegionHosts = new List<WeakReference>();

        private readonly RegionCollection _regions;
        private readonly Dictionary<string, List<Type>> _registeredViews = new Dictionary<string, List<Type>>();

        public RegionManager()
        {
            _regions = new RegionCollection(this);
        }

        public IRegionCollection Regions => _regions;

        public static void SetRegionName(DependencyObject regionTarget, string regionName) => regionTarget.SetValue(RegionNameProperty, regionName);

        public static string GetRegionName(DependencyObject regionTarget) => (string)regionTarget.GetValue(RegionNameProperty);

        public static void SetRegionManager(DependencyObject target, IRegionManager value) => target.SetValue(RegionManagerProperty, value);

        public static IRegionManager GetRegionManager(DependencyObject target) => (IRegionManager)target.GetValue(RegionManagerProperty);

        /// <summary>
        /// Creates the regions of every host whose region manager can now be found.
        /// </summary>
        public static void UpdateRegions()
        {
            List<DependencyObject> hosts;
            lock (PendingRegionHosts)
            {
                PendingRegionHosts.RemoveAll(w => !w.IsAlive);
                hosts = PendingRegionHosts.Select(w => w.Target).OfType<DependencyObject>().ToList();
            }

            foreach (var host in hosts)
                TryCreateRegion(host);
        }

        public IRegionManager RegisterViewWithRegion(string regionName, Type viewType)
        {
            if (!_registeredViews.TryGetValue(regionName, out var views))
                _registeredViews[regionName] = views = new List<Type>();
            views.Add(viewType);

            if (Regions.ContainsRegionWithName(regionName))
                AddRegisteredView(Regions[regionName], viewType);

            return this;
        }

        public void RequestNavigate(string regionName, Uri source, Action<NavigationResult> navigationCallback)
        {
            if (navigationCallback == null)
                throw new ArgumentNullException(nameof(navigationCallback));

            if (Regions.ContainsRegionWithName(regionName))
                Regions[regionName].RequestNavigate(source, navigationCallback);
            else
                navigationCallback(new NavigationResult(new NavigationContext(null, source), false));
        }

        /// <summary>
        /// Registered views are added when the region joins the manager; Prism does this through
        /// AutoPopulateRegionBehavior, which this stub never registers.
        /// </summary>
        internal void OnRegionAdded(IRegion region)
        {
            if (_registeredViews.TryGetValue(region.Name, out var views))
            {
                foreach (var viewType in views)
                    AddRegisteredView(region, viewType);
            }
        }

        private static void AddRegisteredView(IRegion region, Type viewType)
        {
            var view = ServiceLocator.Current.GetInstance(viewType);
            if (!region.Views.Contains(view))
                region.Add(view);
        }

        private static void OnRegionNameChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (DesignerProperties.GetIsInDesignMode(d) || e.NewValue == null)
                return;

            lock (PendingRegionHosts)
            {
                PendingRegionHosts.Add(new WeakReference(d));
            }

            if (d is FrameworkElement element)
                element.Loaded += (_, __) => TryCreateRegion(element);

            TryCreateRegion(d);
        }

        /// <summary>
        /// The nearest region manager up the logical, visual or template tree.
        /// </summary>
        private static IRegionManager FindRegionManager(DependencyObject element)
        {
            while (element != null)
            {
                if (element.GetValue(RegionManagerProperty) is IRegionManager manager)
                    return manager;

                element = LogicalTreeHelper.GetParent(element)
                          ?? (element is Visual ? VisualTreeHelper.GetParent(element) : null)
                          ?? (element as FrameworkElement)?.TemplatedParent;
            }

            return null;
        }

        private static void TryCreateRegion(DependencyObject host)
        {
            lock (PendingRegionHosts)
            {
                if (PendingRegionHosts.All(w => w.Target != host))
                    return;
            }

            var regionManager = FindRegionManager(host);
            if (regionManager == null)
                return;

            lock (PendingRegionHosts)
            {
                PendingRegionHosts.RemoveAll(w => w.Target == host || !w.IsAlive);
            }

            var region = CreateRegion(host, GetRegionName(host));
            regionManager.Regions.Add(region);
        }

        /// <summary>
        /// ContentControl and Decorator show the one active view; a Selector shows all views and
        /// selects the active one; another ItemsControl shows all views, all active.
        /// </summary>
        private static IRegion CreateRegion(DependencyObject host, string regionName)
        {
            Region region;
            switch (host)
            {
                case ContentControl contentControl:
                    // Prism's ContentControl adapter throws when Content is already set or bound;
                    // here any existing Content is replaced once a view becomes active.
                    region = new Region(true) { Name = regionName };
                    region.ActiveViews.CollectionChanged += (_, __) => contentControl.Content = region.ActiveViews.FirstOrDefault();
                    region.Views.CollectionChanged += (_, __) =>
                    {
                        if (!region.ActiveViews.Any() && region.Views.Any())
                            region.Activate(region.Views.First());
                    };
                    break;
                case Decorator decorator:
                    region = new Region(true) { Name = regionName };
                    region.ActiveViews.CollectionChanged += (_, __) => decorator.Child = region.ActiveViews.FirstOrDefault() as UIElement;
                    break;
                case Selector selector:
                    region = new Region(true) { Name = regionName };
                    selector.ItemsSource = region.Views;
                    region.ActiveViews.CollectionChanged += (_, __) => selector.SelectedItem = region.ActiveViews.FirstOrDefault();
                    selector.SelectionChanged += (_, args) =>
                    {
                        if (args.OriginalSource == selector && selector.SelectedItem != null && region.Views.Contains(selector.SelectedItem))
                            region.Activate(selector.SelectedItem);
                    };
                    break;
                case ItemsControl itemsControl:
                    region = new Region(false) { Name = regionName };
                    // Prism's ItemsControl adapter moves existing Items into the region and throws
                    // when ItemsSource is already set. Here WPF throws if Items is not empty, and
                    // an existing ItemsSource is replaced.
                    itemsControl.ItemsSource = region.Views;
                    break;
                default:
                    throw new KeyNotFoundException($"No region adapter is registered for type {host.GetType()} (region {regionName}).");
            }

            var behaviorFactory = ServiceLocator.Current.GetInstance<IRegionBehaviorFactory>();
            foreach (var key in behaviorFactory)
            {
                var behavior = behaviorFactory.CreateFromKey(key);
                if (behavior is IHostAwareRegionBehavior hostAware)
                    hostAware.HostControl = host;
                region.Behaviors.Add(key, behavior);
            }

            return region;
        }

        private sealed class RegionCollection : IRegionCollection
        {
            private readonly RegionManager _owner;
            private readonly List<IRegion> _regions = new List<IRegion>();

            public RegionCollection(RegionManager owner)
            {
                _owner = owner;
            }

            public event NotifyCollectionChangedEventHandler CollectionChanged;

            public IRegion this[string regionName]
            {
                get
                {
                    var region = _regions.FirstOrDefault(r => r.Name == regionName);
                    if (region == null)
                        throw new KeyNotFoundException($"The region manager does not contain the {regionName} region.");
                    return region;
                }
            }

            public void Add(IRegion region)
            {
                if (region.Name == null)
                    throw new InvalidOperationException("The region name cannot be null or empty.");
                if (ContainsRegionWithName(region.Name))
                    throw new ArgumentException($"Region with the given name is already registered: {region.Name}");

                _regions.Add(region);
                region.RegionManager = _owner;
                _owner.OnRegionAdded(region);
                CollectionChanged?.Invoke(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, new List<IRegion> { region }, 0));
            }

            public bool Remove(string regionName)
            {
                var region = _regions.FirstOrDefault(r => r.Name == regionName);
                if (region == null)
                    return false;

                var index = _regions.IndexOf(region);
                _regions.Remove(region);
                region.RegionManager = null;
                CollectionChanged?.Invoke(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Remove, new List<IRegion> { region }, index));
                return true;
            }

            public bool ContainsRegionWithName(string regionName) => _regions.Any(r => r.Name == regionName);

            public IEnumerator<IRegion> GetEnumerator() => _regions.GetEnumerator();

            IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
        }
    }
}
