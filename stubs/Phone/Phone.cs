// Stand-in for the phone that hosts a Xamarin.Forms app, which can't run here (no Android or iOS).
// On the real Xamarin.Forms 5 package it plays the host's part only, as lines of text: the platform
// services, the alerts and the browser engine behind a WebView. The engine loads no pages: a
// navigation that nothing cancels succeeds at once.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace StandIn
{
    /// <summary>
    /// The phone: Xamarin.Forms' platform services, and the screen that shows one page.
    /// </summary>
    public class Phone : IPlatformServices
    {
        Browser browser;

        public Phone(string runtimePlatform)
        {
            RuntimePlatform = runtimePlatform;
            Device.PlatformServices = this;
            DependencyService.Register<ISystemResourcesProvider, SystemResources>();
            MessagingCenter.Subscribe<Page, AlertArguments>(this, Page.AlertSignalName, (page, alert) =>
            {
                Console.WriteLine($"alert: {alert.Title}: {alert.Message} [{alert.Cancel}]");
                alert.SetResult(false);
            });
        }

        public string RuntimePlatform { get; }

        /// <summary>
        /// Shows the page, and starts the browser engine behind its WebView.
        /// </summary>
        public void Show(Page page)
        {
            page.IsPlatformEnabled = true;
            browser = new Browser(((IElementController)page).Descendants().OfType<WebView>().First());
        }

        /// <summary>
        /// The user follows a link in the page.
        /// </summary>
        public void FollowLink(string url)
        {
            browser.Navigate(url);
        }

        public void OpenUriAction(Uri uri)
        {
            Console.WriteLine("phone: opens " + uri);
        }

        public Assembly[] GetAssemblies()
        {
            return AppDomain.CurrentDomain.GetAssemblies();
        }

        public Ticker CreateTicker()
        {
            return new StoppedTicker();
        }

        public bool IsInvokeRequired => false;

        public void BeginInvokeOnMainThread(Action action)
        {
            action();
        }

        public OSAppTheme RequestedTheme => OSAppTheme.Unspecified;

        public Color GetNamedColor(string name) => throw new NotSupportedException();

        public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes) => throw new NotSupportedException();

        public string GetHash(string input) => throw new NotSupportedException();

        public string GetMD5Hash(string input) => throw new NotSupportedException();

        public Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken) => throw new NotSupportedException();

        public IIsolatedStorageFile GetUserStoreForApplication() => throw new NotSupportedException();

        public void StartTimer(TimeSpan interval, Func<bool> callback) => throw new NotSupportedException();

        public void QuitApplication() => throw new NotSupportedException();

        public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint) => throw new NotSupportedException();

        /// <summary>
        /// A ticker that never runs, so each animation jumps to its end.
        /// </summary>
        class StoppedTicker : Ticker
        {
            public override bool SystemEnabled => false;

            protected override void EnableTimer()
            {
            }

            protected override void DisableTimer()
            {
            }
        }

        class SystemResources : ISystemResourcesProvider
        {
            public IResourceDictionary GetSystemResources() => new ResourceDictionary();
        }
    }

    /// <summary>
    /// The browser engine behind a WebView: it loads what Source holds and keeps the history.
    /// </summary>
    public class Browser
    {
        readonly WebView view;
        readonly List<string> history = new List<string>();

        /// <summary>
        /// The source this engine set last; any other set of Source is a new load.
        /// </summary>
        WebViewSource loaded;

        public Browser(WebView view)
        {
            this.view = view;
            view.PropertyChanged += (s, e) =>
            {
                if (e.PropertyName == WebView.SourceProperty.PropertyName && view.Source != loaded)
                {
                    Load();
                }
            };
            ((IWebViewController)view).GoBackRequested += (s, e) =>
            {
                history.RemoveAt(history.Count - 1);
                Report(history.Last(), WebNavigationEvent.Back);
            };
            Load();
        }

        void Load()
        {
            Navigate(((UrlWebViewSource)view.Source).Url);
        }

        /// <summary>
        /// Asks the page, then loads the address unless the page cancels.
        /// </summary>
        public void Navigate(string url)
        {
            var navigating = new WebNavigatingEventArgs(WebNavigationEvent.NewPage, new UrlWebViewSource { Url = url }, url);
            ((IWebViewController)view).SendNavigating(navigating);
            if (!navigating.Cancel)
            {
                history.Add(url);
                Report(url, WebNavigationEvent.NewPage);
            }
        }

        void Report(string url, WebNavigationEvent navigation)
        {
            Console.WriteLine("browser: loads " + url);
            loaded = new UrlWebViewSource { Url = url };
            ((IElementController)view).SetValueFromRenderer(WebView.SourceProperty, loaded);
            ((IWebViewController)view).CanGoBack = history.Count > 1;
            ((IWebViewController)view).SendNavigated(new WebNavigatedEventArgs(navigation, loaded, url, WebNavigationResult.Success));
        }
    }
}
