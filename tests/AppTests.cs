/*
 * Runs the example program as a separate dotnet process, types user actions into its standard
 * input and compares its whole standard output with the expected lines. Screen and Loads build
 * those expected lines. Run starts the process, inside a network namespace when offline, and reads
 * output only after input is closed, so the program has already ended by reaching end of input or
 * by leaving.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using Xunit;

namespace MobileWebApp.Tests
{
    /// <summary>
    /// Each job through the start program on the stand-in phone: typed lines in, printed lines out.
    /// </summary>
    public class AppTests
    {
        const string Home = "https://www.sample-portal.example";
        const string Link = Home + "/news";
        const string Offline = "Please connect to a working internet connection!";

        static string Screen(string url, bool online = true)
        {
            // Online shows the browser and hides the refresh button, offline the reverse; the
            // loading bar is hidden in every expected screen.
            return $"screen: {url} | browser {(online ? "shown" : "hidden")} | loading bar hidden | refresh button {(online ? "hidden" : "shown")}\n";
        }

        static string Loads(string url, bool online = true)
        {
            // A load prints the browser line, then the screen line that follows each handled
            // input.
            return $"browser: loads {url}\n" + Screen(url, online);
        }

        /// <summary>
        /// Runs the start and types the lines; "wait" pauses 2.5 s instead. Offline runs in a
        /// network namespace with no network (needs root).
        /// </summary>
        static string Run(bool offline, string platform, params string[] lines)
        {
            var start = $"\"{Path.Combine(AppContext.BaseDirectory, "MobileWebApp.Example.dll")}\" {platform}";
            // Offline starts dotnet through `unshare -n`, so the app runs in a new network
            // namespace that has only loopback.
            using var process = Process.Start(new ProcessStartInfo(offline ? "unshare" : "dotnet", offline ? "-n dotnet " + start : start)
            {
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
            });
            foreach (var line in lines)
            {
                if (line == "wait")
                {
                    // The pause outlasts the two-second window for a second back press.
                    Thread.Sleep(2500);
                }
                else
                {
                    process.StandardInput.WriteLine(line);
                    process.StandardInput.Flush();
                }
            }
            // Closing input makes the program's ReadLine return null, which ends its loop so that
            // ReadToEnd can return.
            process.StandardInput.Close();
            return process.StandardOutput.ReadToEnd();
        }

        static string Run(params string[] lines)
        {
            return Run(false, "Android", lines);
        }

        [Fact]
        public void StartOnlineShowsTheHomePage()
        {
            Assert.Equal(Loads(Home), Run());
        }

        [Fact]
        public void LinkShowsItsPageAndBackReturns()
        {
            // Back drops the link from the history and reloads Home, which gives a third load.
            Assert.Equal(Loads(Home) + Loads(Link) + Loads(Home), Run(Link, "back"));
        }

        [Fact]
        public void OtherSchemeIsHandedToThePhone()
        {
            // A tel: link is handed to the phone and not loaded, so the screen stays at Home.
            Assert.Equal(Loads(Home) + "phone: opens tel:+15550100\n" + Screen(Home), Run("tel:+15550100"));
        }

        [Fact]
        public void BackAtHomeAsksFirstAndLeavesOnASecondPressWithinTwoSeconds()
        {
            var asks = "toast (short): Please tap back again if you wish to leave the app\n" + Screen(Home);
            Assert.Equal(Loads(Home) + asks + "app: leaves\n", Run("back", "back"));
            Assert.Equal(Loads(Home) + asks + asks, Run("back", "wait", "back"));
        }

        [Fact]
        public void RefreshOnlineLoadsThePageAgain()
        {
            // Refresh reloads the current page, the link, so its load appears twice.
            Assert.Equal(Loads(Home) + Loads(Link) + Loads(Link), Run(Link, "refresh"));
        }

        [Fact]
        public void OfflineShowsAToastAndTheRefreshButton()
        {
            var toast = "toast (long): " + Offline + "\n";
            // Offline, each load is preceded by the long toast, and refresh shows the toast again
            // without loading.
            Assert.Equal(toast + Loads(Home, false) + toast + Loads(Link, false) + toast + Screen(Link, false),
                Run(true, "Android", Link, "refresh"));
        }

        [Fact]
        public void OfflineOnIosShowsAnAlert()
        {
            // On iOS the offline notice is an alert with an Ok button, not a toast.
            Assert.Equal("alert: No Internet Connection: " + Offline + " [Ok]\n" + Loads(Home, false), Run(true, "iOS"));
        }
    }
}
