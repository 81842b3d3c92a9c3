/*
 * Platform-implemented contract for showing brief or longer toast messages.
 */
namespace MobileWebApp.Interfaces
{
    public interface IMessage
    {
        void LongAlert(string message);
        void ShortAlert(string message);
    }
}
