/*
 * Implements IMessage by printing each toast to the console, tagged long or short; the assembly
 * attribute registers it with DependencyService so the app can resolve it.
 */
using System;
using MobileWebApp.Example;
using MobileWebApp.Interfaces;
using Xamarin.Forms;

[assembly: Dependency(typeof(Message))]
namespace MobileWebApp.Example
{
    /// <summary>
    /// This platform's toasts, printed.
    /// </summary>
    public class Message : IMessage
    {
        public void LongAlert(string message)
        {
            Console.WriteLine("toast (long): " + message);
        }

        public void ShortAlert(string message)
        {
            Console.WriteLine("toast (short): " + message);
        }
    }
}
