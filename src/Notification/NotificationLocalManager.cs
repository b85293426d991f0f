namespace Notification
{
    /// <summary>
    /// Clears the game's local notifications when the player comes back.
    /// </summary>
    public class NotificationLocalManager
    {
        public static readonly NotificationLocalManager instance = new NotificationLocalManager();

        public void CleanNotification()
        {
            LocalNotificationService.Instance.CancelAll();
        }
    }
}
