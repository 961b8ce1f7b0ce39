/*
 * Receives Firebase push messages and registration tokens, and turns each message into a local
 * Android notification. A new token is stored in the app settings as the handle. Each message's
 * text is first appended to the saved notification history, then shown as an expandable
 * notification that reopens MainActivity when tapped. A static counter gives every notification
 * and its pending intent a distinct id within the running process.
 */
using System;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Media;
using Android.OS;
using Android.Util;
using Firebase.Messaging;
using Cyvito.Models;
using Xamarin.Forms;

namespace Cyvito.Droid.Services
{
    [Service(Exported = false)]
    [IntentFilter(new[] { "com.google.firebase.INSTANCE_ID_EVENT", "com.google.firebase.MESSAGING_EVENT" })]
    public class MyFirebaseMessagingService : FirebaseMessagingService
    {
        // Static so that every instance of the service in the process draws from one sequence of
        // ids; it starts again at 1 when the process restarts.
        static int notificationCounter = 1;
        string TAG = "MyFirebaseMessagingService";
        public override void OnNewToken(string token)
        {
            Log.Debug(TAG, "OnNewToken:[" + token + "]");

            // Only stored here; any registration of the handle with a backend happens elsewhere.
            App.Settings.Handle = token;
        }

        public override void OnMessageReceived(RemoteMessage message)
        {
            Log.Debug(TAG, "From: " + message.From);

            // Messages with a notification payload use its body; pure data messages have no such
            // payload.
            if (message.GetNotification() != null)
            {
                Log.Debug(TAG, "Notification Message Body:[" + message.GetNotification().Body + "]");

                SendNotification(message.GetNotification().Body);
            }
            else
            {
                Log.Debug(TAG, "Notification Message FirstValue:[" + message.Data.Values.FirstOrDefault() + "]");
                // For a data message, the first value in the data dictionary is used as the
                // notification text.
                SendNotification(message.Data.Values.First());
            }
        }

        void SendNotification(string messageBody)
        {
            Log.Debug(TAG, "SendNotification - start, messageBody:[" + messageBody + "]");

            // The history list is changed and then written back through the setter, so the
            // settings object sees the change.
            var items = App.Settings.LastNotifications;
            items.Add(new Models.Notification
            {
                Text = messageBody,
                Date = DateTime.Now
            });
            App.Settings.LastNotifications = items;


            var intent = new Intent(this, typeof(MainActivity));
            intent.AddFlags(ActivityFlags.ClearTop);
            // The counter is used as the request code, so each pending intent is distinct and is
            // not merged with an earlier one.
            var pendingIntent = PendingIntent.GetActivity(this, notificationCounter, intent, PendingIntentFlags.OneShot);

            // Build the notification:
            var notificationBuilder = Build.VERSION.SdkInt >= BuildVersionCodes.O ? new Android.App.Notification.Builder(this, MainActivity.CHANNEL_ID) : new Android.App.Notification.Builder(this);

            Android.App.Notification.BigTextStyle style = new Android.App.Notification.BigTextStyle();
            style.BigText(messageBody);
            style.SetSummaryText(messageBody);

            notificationBuilder.SetContentIntent(pendingIntent)
            .SetContentTitle(App.CurrentMobileApp?.Title)
            .SetContentText(messageBody)
            .SetSmallIcon(Resource.Drawable.notificationsmall)
            .SetColor(AndroidX.Core.Content.ContextCompat.GetColor(this, Resource.Color.primarydark))
            .SetAutoCancel(true)              // Dismiss from the notif. area when clicked
            .SetStyle(style);

            // Finally, publish the notification:
            var notification = notificationBuilder.Build();

            // Sound and vibration are added to the defaults after the build, on the finished
            // notification object.
            notification.Defaults |= NotificationDefaults.Sound | NotificationDefaults.Vibrate;

            var notificationManager = NotificationManager.FromContext(this);

            // The post-increment shows this notification under the current id and moves the
            // counter on, so the next message does not replace this one.
            notificationManager.Notify(notificationCounter++, notification);

            Log.Debug(TAG, "SendNotification - finish");
        }
    }
}
