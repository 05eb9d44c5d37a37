/*
 * Forwards local-notification requests to static methods of a Java plugin class through Unity's
 * AndroidJavaClass bridge. Each public method opens its own handle to the class and disposes it
 * when the call returns, so no state is kept between calls. Any exception from the bridge or the
 * plugin is logged with its message and stack trace and is not passed back, so callers get no
 * signal that a call failed.
 */
using System;
using UnityEngine;

namespace PELNEZA
{
    /// <summary>
    /// INotifier implmentation for local notifications on Android.
    /// </summary>
    public class AndroidNotifier : INotifier
    {
        #region    Methods

        #region    Public

        /// <summary>
        /// INotifier implementation.
        /// </summary>
        public void CancelAllNotifications()
        {
            try
            {
                // The using block releases the Java class reference after the single static call.
                using (var pluginClass = new AndroidJavaClass("net.obnevex.localnotificationscheduler.LocalNotificationScheduler"))
                {
                    pluginClass.CallStatic("cancelAllNotifications");
                }
            }
            catch (Exception exception)
            {
                // Format argument {1} is a newline, reused to put the stack trace on its own
                // lines.
                Debug.LogErrorFormat("[AndroidNotifier] Failed to cancel scheduled notifications. Reason: {0}{1}Stacktrace:{1}{2}", exception.Message, Environment.NewLine, exception.StackTrace);
            }
        }

        /// <summary>
        /// INotifier implementation.
        /// </summary>
        public void RegisterForNotifications()
        {
            try
            {
                using (AndroidJavaClass pluginClass = new AndroidJavaClass("net.obnevex.localnotificationscheduler.LocalNotificationScheduler"))
                {
                    pluginClass.CallStatic("registerForNotifications");
                }
            }
            catch (Exception exception)
            {
                Debug.LogErrorFormat("[AndroidNotifier] Failed to register for notifications. Reason: {0}{1}Stacktrace:{1}{2}", exception.Message, Environment.NewLine, exception.StackTrace);
            }
        }

        /// <summary>
        /// INotifier implementation.
        /// </summary>
        public void ScheduleNotification(NativeNotification notification)
        {
            try
            {
                using (AndroidJavaClass pluginClass = new AndroidJavaClass("net.obnevex.localnotificationscheduler.LocalNotificationScheduler"))
                {
                    // CallStatic matches the Java method by name and by argument types, so the
                    // order and types of these arguments must follow the plugin's method
                    // signature.
                    if (notification.Id.HasValue)
                    {
                        pluginClass.CallStatic("scheduleNotificationWithID", notification.Id, notification.Seconds, notification.Title, notification.Description, notification.Sound, notification.BadgeCount);
                    }
                    else
                    {
                        // With no Id, the call goes to a separate Java method that takes one
                        // argument fewer and has no identifier.
                        pluginClass.CallStatic("scheduleNotification", notification.Seconds, notification.Title, notification.Description, notification.Sound, notification.BadgeCount);
                    }
                }
            }
            catch (Exception exception)
            {
                Debug.LogErrorFormat("[AndroidNotifier] Failed to schedule notification. Reason: {0}{1}Stacktrace:{1}{2}", exception.Message, Environment.NewLine, exception.StackTrace);
            }
        }

        #endregion //Public

        #endregion //Methods
    }
}
