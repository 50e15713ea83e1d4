/*
 * Routes messages, warnings and file-open prompts through static delegates that the host assigns,
 * passing each resource key through GetFormattedString first. The message and warning helpers skip
 * the call when their delegate is unset. The button and file-dialog helpers call theirs directly,
 * so those delegates must be set before use.
 */
namespace DriveSupport
{
    public static class Notification
    {
        public enum NotificationButtons
        {
            OK, OKCancel, YesNo
        }

        public delegate bool ShowWarningDelegate(string title, string message, string checkBoxInfo, bool showCheckbox);
        public delegate bool ShowNotificationDelegate(string message, string title, NotificationButtons buttons);
        public delegate string ShowOpenFileNotificationDelegate(string extension, string filterText);
        /// <summary>
        /// Maps a resource key plus arguments to display text.
        /// </summary>
        public delegate string FormatStringDelegate(string resourceKey, params object[] objList);

        public static ShowNotificationDelegate ShowNotification;
        public static ShowOpenFileNotificationDelegate ShowOpenFileNotification;
        public static FormatStringDelegate FormatString;
        public static ShowWarningDelegate ShowWarning;

        public static void ShowMessage(string resourceKey, params object[] objList)
        {
            Notification.ShowMessageWithTitle(resourceKey, "", objList);
        }

        public static void ShowMessageWithTitle(string messageResourceKey, string titleResourceKey, params object[] objList)
        {
            if (ShowNotification != null)
            {
                // Only the message receives the arguments; the title key is formatted without
                // them.
                ShowNotification(GetFormattedString(messageResourceKey, objList), GetFormattedString(titleResourceKey), NotificationButtons.OK);
            }
        }

        /// <summary>
        /// Needs ShowNotification assigned beforehand and returns whatever that delegate answers.
        /// </summary>
        public static bool ShowMessageWithTitleAndButtons(string messageResourceKey, string titleResourceKey, NotificationButtons buttons, params object[] objList)
        {
            return ShowNotification(GetFormattedString(messageResourceKey, objList), GetFormattedString(titleResourceKey), buttons);
        }

        /// <summary>
        /// Needs ShowOpenFileNotification assigned; the filter key is formatted, while the
        /// extension is passed as given.
        /// </summary>
        public static string ShowOpenFileDialog(string extension, string filterResourceKey)
        {
            return ShowOpenFileNotification(extension, GetFormattedString(filterResourceKey));
        }

        /// <summary>
        /// Falls back to the raw key when no formatter is set, so text still shows, unformatted and
        /// without its arguments.
        /// </summary>
        public static string GetFormattedString(string resourceKey, params object[] objList)
        {
            string formattedString;
            if (FormatString != null)
            {
                formattedString = FormatString(resourceKey, objList);
            }
            else
            {
                formattedString = resourceKey;
            }

            return formattedString;
        }

        public static bool ShowWarningWindow(string titleResourceKey, string messageResourceKey, string checkBoxInfo, bool showCheckBox, params object[] objList)
        {
            if (ShowWarning != null)
            {
                // The checkbox text is also treated as a resource key, and only the message
                // receives the arguments.
                return ShowWarning(GetFormattedString(titleResourceKey), GetFormattedString(messageResourceKey, objList), GetFormattedString(checkBoxInfo), showCheckBox);

            }

            // Return false when Show Warning parameter is not set.
            return false;
        }
    }
}
