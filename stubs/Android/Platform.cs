// Stand-in for the Platform of Xamarin.Forms.Platform.Android (which exists only on a device): what
// puts an app's pages on the screen. Headless, it does the same bookkeeping without drawing pixels:
// it follows the app's main page, its modal pages and the current page of each navigation, flyout
// and tabbed page; readies every element (platform enabled, effects attached, the renderer
// registered for its type created) and the visible rows of list views; lays the pages out on the
// phone's screen; sends Appearing and Disappearing; prints each page shown and each alert or action
// sheet. Nobody answers an alert here: whoever drives the app answers it through MessagingCenter.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using Xamarin.Forms.Internals;

namespace Xamarin.Forms.Platform.Android
{
    public class Platform
    {
        private static readonly ConditionalWeakTable<VisualElement, IVisualElementRenderer> Renderers = new ConditionalWeakTable<VisualElement, IVisualElementRenderer>();

        private readonly object _gate = new object();
        private readonly FormsAppCompatActivity _activity;
        private readonly Application _application;
        private readonly ConditionalWeakTable<VisualElement, object> _readied = new ConditionalWeakTable<VisualElement, object>();
        private readonly List<Page> _shownPages = new List<Page>();
        private List<Page> _visible = new List<Page>();
        private bool _attached;
        private bool _disposed;
        private bool _updating;
        private bool _updateAgain;

        internal Platform(FormsAppCompatActivity activity, Application application)
        {
            _activity = activity;
            _application = application;
            _application.PropertyChanged += OnApplicationPropertyChanged;
            _application.ModalPushed += OnModalChanged;
            _application.ModalPopped += OnModalChanged;
            _application.DescendantAdded += OnDescendantAdded;
            MessagingCenter.Subscribe<Page, AlertArguments>(this, Page.AlertSignalName, (page, args) => OnAlert(args));
            MessagingCenter.Subscribe<Page, ActionSheetArguments>(this, Page.ActionSheetSignalName, (page, args) => OnActionSheet(args));
        }

        /// <summary>The renderer created for an element, or null if its type has none registered.</summary>
        public static IVisualElementRenderer GetRenderer(VisualElement element)
        {
            return Renderers.TryGetValue(element, out var renderer) ? renderer : null;
        }

        internal IReadOnlyList<Page> ShownPages
        {
            get
            {
                lock (_gate)
                {
                    return _shownPages.ToArray();
                }
            }
        }

        /// <summary>The activity's window is on screen: from now on the app's pages are shown.</summary>
        internal void Attach()
        {
            lock (_gate)
            {
                _attached = true;
            }
            Update();
        }

        /// <summary>The back key, offered to the top modal page or else the main page; false if none used it.</summary>
        internal bool SendBackButtonPressed()
        {
            var mainPage = _application.MainPage;
            if (mainPage == null)
            {
                return false;
            }
            var modals = mainPage.Navigation.ModalStack;
            if (modals.Count > 0)
            {
                if (!modals[modals.Count - 1].SendBackButtonPressed())
                {
                    mainPage.Navigation.PopModalAsync();
                }
                return true;
            }
            return mainPage.SendBackButtonPressed();
        }

        /// <summary>The activity is gone: stop following the app.</summary>
        internal void Dispose()
        {
            lock (_gate)
            {
                if (_disposed)
                {
                    return;
                }
                _disposed = true;
                foreach (var page in _visible)
                {
                    page.PropertyChanged -= OnContainerPropertyChanged;
                    if (page is IFlyoutPageController flyout)
                    {
                        flyout.BackButtonPressed -= OnFlyoutBackButtonPressed;
                    }
                }
            }
            _application.PropertyChanged -= OnApplicationPropertyChanged;
            _application.ModalPushed -= OnModalChanged;
            _application.ModalPopped -= OnModalChanged;
            _application.DescendantAdded -= OnDescendantAdded;
            MessagingCenter.Unsubscribe<Page, AlertArguments>(this, Page.AlertSignalName);
            MessagingCenter.Unsubscribe<Page, ActionSheetArguments>(this, Page.ActionSheetSignalName);
        }

        private void OnApplicationPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(Application.MainPage))
            {
                Update();
            }
        }

        private void OnModalChanged(object sender, EventArgs e) => Update();

        private void OnContainerPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "CurrentPage":
                case "Detail":
                case "Flyout":
                case "Master":
                    Update();
                    break;
            }
        }

        /// <summary>On a phone the flyout is a drawer over the detail: the back key closes it when open.</summary>
        private static void OnFlyoutBackButtonPressed(object sender, BackButtonPressedEventArgs e)
        {
            var flyoutPage = (FlyoutPage)sender;
            if (flyoutPage.IsPresented)
            {
                flyoutPage.IsPresented = false;
                e.Handled = true;
            }
        }

        private void OnDescendantAdded(object sender, ElementEventArgs e)
        {
            lock (_gate)
            {
                if (!_disposed)
                {
                    ReadyTree(e.Element);
                }
            }
        }

        /// <summary>
        /// Brings the screen in line with the app: pages no longer visible disappear, newly visible
        /// ones are readied, laid out, appear and are printed. A change made while this runs (say,
        /// by a page's Appearing) is applied once it is done.
        /// </summary>
        private void Update()
        {
            lock (_gate)
            {
                if (!_attached || _disposed)
                {
                    return;
                }
                if (_updating)
                {
                    _updateAgain = true;
                    return;
                }
                _updating = true;
                try
                {
                    do
                    {
                        _updateAgain = false;
                        UpdateOnce();
                    }
                    while (_updateAgain && !_disposed);
                }
                finally
                {
                    _updating = false;
                }
            }
        }

        private void UpdateOnce()
        {
            var visible = new List<Page>();
            CollectVisible(VisibleRoot(), visible);
            var gone = _visible.Where(p => !visible.Contains(p)).Reverse().ToList();
            var come = visible.Where(p => !_visible.Contains(p)).ToList();
            _visible = visible;

            foreach (var page in gone)
            {
                page.PropertyChanged -= OnContainerPropertyChanged;
                if (page is IFlyoutPageController flyout)
                {
                    flyout.BackButtonPressed -= OnFlyoutBackButtonPressed;
                }
                page.SendDisappearing();
            }
            foreach (var page in come)
            {
                page.PropertyChanged += OnContainerPropertyChanged;
                if (page is IFlyoutPageController flyout)
                {
                    flyout.BackButtonPressed += OnFlyoutBackButtonPressed;
                }
                ReadyTree(page);
            }
            LayOut(visible);
            foreach (var page in come)
            {
                page.SendAppearing();
                if (!IsContainer(page))
                {
                    _shownPages.Add(page);
                    Console.WriteLine($"Page: {page.GetType().Name} {page.Title}");
                }
            }
        }

        private Page VisibleRoot()
        {
            var mainPage = _application.MainPage;
            if (mainPage == null)
            {
                return null;
            }
            var modals = mainPage.Navigation.ModalStack;
            return modals.Count > 0 ? modals[modals.Count - 1] : mainPage;
        }

        private static void CollectVisible(Page page, List<Page> visible)
        {
            if (page == null)
            {
                return;
            }
            visible.Add(page);
            if (page is FlyoutPage flyoutPage)
            {
                CollectVisible(flyoutPage.Flyout, visible);
                CollectVisible(flyoutPage.Detail, visible);
            }
            else if (page is IPageContainer<Page> container)
            {
                CollectVisible(container.CurrentPage, visible);
            }
        }

        private static bool IsContainer(Page page) => page is FlyoutPage || page is IPageContainer<Page>;

        /// <summary>
        /// The visible root fills the screen; a flyout page shows its detail full screen and its
        /// flyout as a drawer; a page still without a size (one no container lays out) fills the screen.
        /// </summary>
        private void LayOut(List<Page> visible)
        {
            var screen = new Rectangle(0, 0, AndroidDeviceInfo.ScreenWidth, AndroidDeviceInfo.ScreenHeight);
            foreach (var page in visible)
            {
                if (page is FlyoutPage flyoutPage)
                {
                    var controller = (IFlyoutPageController)flyoutPage;
                    controller.FlyoutBounds = new Rectangle(0, 0, Math.Min(screen.Width - 56, 320), screen.Height);
                    controller.DetailBounds = screen;
                }
            }
            if (visible.Count > 0)
            {
                visible[0].Layout(screen);
            }
            foreach (var page in visible)
            {
                if (page.Width <= 0 || page.Height <= 0)
                {
                    page.Layout(screen);
                }
            }
        }

        private void ReadyTree(Element root)
        {
            Ready(root);
            foreach (var element in ((IElementController)root).Descendants().ToList())
            {
                Ready(element);
            }
        }

        /// <summary>
        /// Readies one element as a device would on creating its view: it is platform enabled and
        /// gets its registered renderer (which attaches its effects) or else a bare effect host.
        /// </summary>
        private void Ready(Element element)
        {
            if (!(element is VisualElement visualElement) || _readied.TryGetValue(visualElement, out _))
            {
                return;
            }
            _readied.Add(visualElement, null);
            visualElement.IsPlatformEnabled = true;
            var rendererType = Registrar.Registered.GetHandlerType(visualElement.GetType());
            if (rendererType != null && typeof(IVisualElementRenderer).IsAssignableFrom(rendererType))
            {
                var renderer = (IVisualElementRenderer)Activator.CreateInstance(rendererType, _activity);
                Renderers.AddOrUpdate(visualElement, renderer);
                renderer.SetElement(visualElement);
            }
            else
            {
                visualElement.EffectControlProvider = new EffectHost();
            }
            if (visualElement is ListView listView)
            {
                listView.SizeChanged += (sender, e) => RealizeRows(listView);
                ((ITemplatedItemsView<Cell>)listView).TemplatedItems.CollectionChanged += (sender, e) => RealizeRows(listView);
                RealizeRows(listView);
            }
        }

        /// <summary>
        /// Creates and lays out the rows a list view shows: row after row down its height, each as
        /// tall as the list's row height, or as its cell asks when rows are uneven or no height is set.
        /// </summary>
        private void RealizeRows(ListView listView)
        {
            lock (_gate)
            {
                if (_disposed || listView.Width <= 0 || listView.Height <= 0)
                {
                    return;
                }
                var rows = ((ITemplatedItemsView<Cell>)listView).TemplatedItems;
                double y = 0;
                for (int i = 0; i < rows.Count && y < listView.Height; i++)
                {
                    var cell = rows[i] as ViewCell;
                    if (cell?.View == null)
                    {
                        continue;
                    }
                    ReadyTree(cell.View);
                    double height = listView.HasUnevenRows && cell.Height > 0 ? cell.Height
                        : !listView.HasUnevenRows && listView.RowHeight > 0 ? listView.RowHeight
                        : cell.View.Measure(listView.Width, double.PositiveInfinity, MeasureFlags.IncludeMargins).Request.Height;
                    cell.View.Layout(new Rectangle(0, y, listView.Width, height));
                    y += height;
                }
            }
        }

        private static void OnAlert(AlertArguments args)
        {
            var buttons = new[] { args.Accept, args.Cancel }.Where(b => b != null).Select(b => "[" + b + "]");
            Console.WriteLine($"Alert: {args.Title} | {args.Message} | {string.Join(" ", buttons)}");
        }

        private static void OnActionSheet(ActionSheetArguments args)
        {
            var buttons = (args.Buttons ?? Enumerable.Empty<string>()).Concat(new[] { args.Destruction, args.Cancel }).Where(b => b != null).Select(b => "[" + b + "]");
            Console.WriteLine($"Action sheet: {args.Title} | {string.Join(" ", buttons)}");
        }

        /// <summary>The effect host of an element with no renderer of its own: its effects have no native view.</summary>
        private sealed class EffectHost : IEffectControlProvider
        {
            public void RegisterEffect(Effect effect)
            {
            }
        }
    }
}
