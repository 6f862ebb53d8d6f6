/*
 * Holds the server's upgrade answer that GetNewVersion deserializes from JSON. UpgradeState is
 * read as its enum name, and Json.NET skips MinVersion both ways.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace LocalUpdater.Model
{
    public class GetAppVersionUpgradeDto
    {
        public string NewVersion { get; set; }
        public string DownloadUrl { get; set; }
        public string AutoUpgradeUrl { get; set; }
        /// <summary>
        /// Byte count as plain digits: the progress timer compares it as text with the file length
        /// and parses it as a number.
        /// </summary>
        public string SizeTxt { get; set; }

        /// <summary>
        /// 强制更新/提醒更新/不更新
        /// </summary>
        [JsonConverter(typeof(StringEnumConverter))]
        public UpgradeState UpgradeState { get; set; }

        public string UpdateDescription { get; set; }

        [JsonIgnore]
        public string MinVersion { get; set; }
    }
}
