using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace LaunchPad.DataModel
{
    /// <summary>
    /// 附件类型
    /// </summary>
    [JsonConverter(typeof(StringEnumConverter))]
    public enum FileType
    {
        Unknown,
        Image,
        Doc,
        Bim,
        Audio
    }

    /// <summary>
    /// 附件转换状态；None 与 Transforming 一样显示为转换中
    /// </summary>
    [JsonConverter(typeof(StringEnumConverter))]
    public enum FileStatus
    {
        None,
        Transforming,
        TransformSuccess,
        Saved
    }

    /// <summary>
    /// 消息类型：普通消息，或只在本地显示的提示
    /// </summary>
    [JsonConverter(typeof(StringEnumConverter))]
    public enum MessageType
    {
        Normal,
        OnlyDisplay
    }
}
