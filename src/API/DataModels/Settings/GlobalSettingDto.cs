using System.Text.Json.Serialization;

namespace GarreRex.API.DataModels.Settings
{
    /// <summary>
    /// These properties have no JSON name attributes, so the names in the JSON depend on the
    /// serializer options in use.
    /// </summary>
    public class GlobalSettingDto
    {
        /// <summary>
        /// Choose languange in Mobile app
        /// </summary>
        public String ApplicationLang { get; set; }
        /// <summary>
        /// Choose language of notification
        /// </summary>
        public String NotificationLang { get; set; }
        /// <summary>
        /// Set default place for user in new request
        /// </summary>
        public String DefaultBooking { get; set; }
        /// <summary>
        /// 1 = Sunday or 2 = Monday
        /// </summary>
        public int FirstDayOfWeek { get; set; }
        /// <summary>
        /// Choose mode of frontend
        /// </summary>
        public String ColorTheme { get; set; }
        /// <summary>
        /// Enable to set approve automatic in past
        /// </summary>
        public bool ApproveInPast { get; set; }
        /// <summary>
        /// The default document's template name
        /// </summary>
        public string DefaultTemplate { get; set; }
    }

    public class GlobalSettingOutputDto : GlobalSettingDto
    {
        public string Id { get; set; }
    }

    /// <summary>
    /// Notification language settings as string key-value pairs; the dictionary starts empty, never
    /// null.
    /// </summary>
    public class UserNotificationLangDto
    {
        [JsonPropertyName("settings")]
        public Dictionary<string, string> Settings { get; set; } = new Dictionary<string, string>();
    }
}
