namespace PELNEZA
{
    /// <summary>
    /// A local notification for the platform to show after Seconds; Id, when set, is one of
    /// PELNEZAEnums.NotificationId.
    /// </summary>
    public class NativeNotification : PELNEZAFestivalSystem.IFestivalNotification
    {
        public int? Id { get; set; }
        public int Seconds { get; set; }
        public string Title { get; set; }
        public string Description { get; set; }
        public string Sound { get; set; }
        public int BadgeCount { get; set; }
    }
}
