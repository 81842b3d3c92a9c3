/*
 * Hosts one browser page that loads a fixed home site, with a progress bar, an offline refresh
 * button and double-press exit. The Navigating handler starts the bar or, when offline, calls
 * CheckInternet to hide the browser and show the refresh button. The Navigated handler finishes
 * and hides the bar. Back presses walk the browser history. At the home page, or with no history,
 * a second press within two seconds is needed to leave, tracked by the backPressed flag that
 * CheckDoubleBackPressed clears.
 */
using System;
using System.Threading.Tasks;
using MobileWebApp.Helpers;
using Plugin.Connectivity;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.AndroidSpecific;
using Xamarin.Forms.Xaml;
using AndroidWebView = Xamarin.Forms.PlatformConfiguration.AndroidSpecific.WebView;

namespace MobileWebApp.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class WebView : ContentPage
    {
        /// <summary>
        /// Set by the first back press at home and cleared two seconds later, so only a second
        /// press inside that window leaves the page.
        /// </summary>
        bool backPressed = false;
        bool backPress = false;

        public WebView()
        {
            InitializeComponent();

            // On Android, http resources inside an https page are blocked.
            AndroidWebView.SetMixedContentMode(browser.On<Android>(), MixedContentHandling.NeverAllow);
            try
            {
                browser.Source = "https://www.sample-portal.example";
                // Fires once a page finishes loading. The browser is revealed only while
                // connected, so a view hidden by CheckInternet stays hidden offline.
                browser.Navigated += (s, e) =>
                {
                    try
                    {
                        loading.Progress = 100;
                        loading.IsVisible = false;
                        if (CrossConnectivity.Current.IsConnected)
                        {
                            browser.IsVisible = true;
                        }
                    }
                    catch { }
                };

                browser.Navigating += async (s, e) =>
                {
                    try
                    {
                        // Any URL not starting with "http" (for example a tel: link) is cancelled
                        // in the browser and handed to the device to open.
                        if (!e.Url.StartsWith("http"))
                        {
                            e.Cancel = true;
                            Device.OpenUri(new Uri(e.Url));
                        }
                        else
                        {
                            if (CrossConnectivity.Current.IsConnected)
                            {
                                loading.IsVisible = true;
                                loading.Progress = 0;

                                // Animates toward 95% over one second. Navigated later sets the
                                // bar to full and hides it.
                                await loading.ProgressTo(0.95, 1000, Easing.SpringIn);
                            }
                            else
                            {
                                CheckInternet();
                            }
                        }
                    }
                    catch { }
                };
            }
            catch { }
        }

        /// <summary>
        /// Fire-and-forget: callers don't await it, so the back press returns at once and the flag
        /// resets on its own.
        /// </summary>
        async void CheckDoubleBackPressed()
        {
            await Task.Delay(TimeSpan.FromSeconds(2));
            backPressed = false;
        }

        protected override bool OnBackButtonPressed()
        {
            try
            {
                // The home page counts as the root even when history exists. Trimming trailing '/'
                // and '#' means the home address followed by "/#" also matches.
                if (!browser.CanGoBack || (browser.Source as UrlWebViewSource)
                    .Url.TrimEnd('/', '#').Equals("https://www.sample-portal.example"))
                {
                    if (backPressed)
                    {
                        // Defers to the base back handling, letting the platform perform its
                        // default back action.
                        return base.OnBackButtonPressed();
                    }
                    else
                    {
                        // Only Android shows the hint; other platforms just arm the flag.
                        if (Device.RuntimePlatform == Device.Android)
                            Toast.ShortMessage("Please tap back again if you wish to leave the app");
                        backPressed = true;
                        CheckDoubleBackPressed();
                    }
                }
                else
                {
                    browser.GoBack();
                }
                backPress = true;
            }
            catch { }

            // Returning true marks the press as handled, so the page stays.
            return true;
        }

        /// <summary>
        /// Called from Navigating when offline. It hides the browser and bar, shows the refresh
        /// button, and notifies with a toast on Android or an alert dialog elsewhere.
        /// </summary>
        async void CheckInternet()
        {
            try
            {
                if (!CrossConnectivity.Current.IsConnected)
                {
                    browser.IsVisible = false;
                    loading.IsVisible = false;
                    btnRefresh.IsVisible = true;

                    switch (Device.RuntimePlatform)
                    {
                        case Device.Android:
                            Toast.LongMessage("Please connect to a working internet connection!");
                            break;
                        default:
                            await DisplayAlert("No Internet Connection", "Please connect to a working internet connection!", "Ok");
                            break;
                    }
                }
            }
            catch { }
        }

        /// <summary>
        /// The button is hidden first. CheckandRefresh shows it again if the device is still
        /// offline.
        /// </summary>
        private void RefreshImage_Tapped(object sender, System.EventArgs e)
        {
            btnRefresh.IsVisible = false;
            CheckandRefresh();
        }

        async void CheckandRefresh()
        {
            try
            {
                if (CrossConnectivity.Current.IsConnected)
                {
                    // Reassigning the current URL forces a reload, which raises Navigating again
                    // and restarts the progress bar.
                    browser.Source = (browser.Source as UrlWebViewSource).Url;
                }
                else
                {
                    browser.IsVisible = false;
                    loading.IsVisible = false;
                    btnRefresh.IsVisible = true;

                    switch (Device.RuntimePlatform)
                    {
                        case Device.Android:
                            Toast.LongMessage("Please connect to a working internet connection!");
                            break;
                        default:
                            await DisplayAlert("No Internet Connection", "Please connect to a working internet connection!", "Ok");
                            break;
                    }
                }
            }
            catch { }
        }
    }
}
