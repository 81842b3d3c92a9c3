using MobileWebApp.Views;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MobileWebApp
{
    public partial class App : Application
    {
        public App()
        {
            InitializeComponent();
            // The browser page is the app's only page; back presses are handled inside that page.
            MainPage = new Views.WebView();
        }

        protected override void OnStart()
        {
            // Handle when your app starts
        }

        protected override void OnSleep()
        {
            // Handle when your app sleeps
        }

        protected override void OnResume()
        {
            // Handle when your app resumes
        }
    }
}
