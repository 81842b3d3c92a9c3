/*
 * Shows short or long toast messages by resolving the platform's IMessage implementation through
 * DependencyService on each call.
 */
using Xamarin.Forms;
using MobileWebApp.Interfaces;

namespace MobileWebApp.Helpers
{
    public class Toast
    {
        public static void ShortMessage(string message)
        {
            DependencyService.Get<IMessage>().ShortAlert(message);
        }

        public static void LongMessage(string message)
        {
            DependencyService.Get<IMessage>().LongAlert(message);
        }
    }
}
