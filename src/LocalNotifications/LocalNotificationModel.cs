namespace LocalNotifications
{
    /// <summary>
    /// One local notification of Configuration's list.
    /// </summary>
    [System.Serializable]
    public class LocalNotificationModel
    {
    }
}
