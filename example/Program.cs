using System;
using StandIn;
using Xamarin.Forms;

namespace MobileWebApp.Example
{
    /// <summary>
    /// Starts the app on the stand-in phone (platform from the first argument, Android by default).
    /// Each line typed is then what the user does: an address is a link followed in the page, `back`
    /// the back button and `refresh` a tap on the refresh button.
    /// </summary>
    public static class Program
    {
        public static void Main(string[] args)
        {
            var phone = new Phone(args.Length > 0 ? args[0] : Device.Android);
            var page = new App().MainPage;
            phone.Show(page);
            PrintScreen(page);

            string line;
            while ((line = Console.ReadLine()) != null)
            {
                line = line.Trim();
                if (line == "back")
                {
                    if (!page.SendBackButtonPressed())
                    {
                        Console.WriteLine("app: leaves");
                        return;
                    }
                }
                else if (line == "refresh")
                {
                    var button = page.FindByName<Image>("btnRefresh");
                    ((TapGestureRecognizer)button.GestureRecognizers[0]).SendTapped(button);
                }
                else if (line.Length > 0)
                {
                    phone.FollowLink(line);
                }
                PrintScreen(page);
            }
        }

        /// <summary>
        /// Prints one line of what the screen shows.
        /// </summary>
        static void PrintScreen(Page page)
        {
            var browser = page.FindByName<WebView>("browser");
            Console.WriteLine("screen: " + ((UrlWebViewSource)browser.Source).Url
                + " | browser " + Shown(browser)
                + " | loading bar " + Shown(page.FindByName<ProgressBar>("loading"))
                + " | refresh button " + Shown(page.FindByName<Image>("btnRefresh")));
        }

        static string Shown(VisualElement element)
        {
            return element.IsVisible ? "shown" : "hidden";
        }
    }
}
