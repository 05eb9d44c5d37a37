// Stand-in of the Android plug-in that schedules the game's local notifications (not the plug-in):
// there is no Android here, so it keeps the notifications scheduled with it in a list, and nothing
// is ever shown. Its class has the plug-in's Java name, which AndroidJavaClass looks up.
using System.Collections.Generic;

namespace net.obnevex.localnotificationscheduler
{
    public static class LocalNotificationScheduler
    {
        public class Notification
        {
            public int? Id;
            public int Seconds, BadgeCount;
            public string Title, Description, Sound;
        }

        public static bool Registered { get; private set; }

        public static readonly List<Notification> Scheduled = new List<Notification>();

        public static void registerForNotifications() => Registered = true;

        public static void scheduleNotification(int seconds, string title, string description, string sound, int badgeCount)
        {
            Scheduled.Add(new Notification { Seconds = seconds, Title = title, Description = description, Sound = sound, BadgeCount = badgeCount });
        }

        /// <summary>A new notification replaces the one scheduled with the same id.</summary>
        public static void scheduleNotificationWithID(int id, int seconds, string title, string description, string sound, int badgeCount)
        {
            Scheduled.RemoveAll(n => n.Id == id);
            scheduleNotification(seconds, title, description, sound, badgeCount);
            Scheduled[Scheduled.Count - 1].Id = id;
        }

        public static void cancelAllNotifications() => Scheduled.Clear();
    }
}
