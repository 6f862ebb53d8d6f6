namespace LaunchPad.Model
{
    /// <summary>
    /// 消息中的附件信息
    /// </summary>
    public class MessageInfos
    {
        public string AttachmentId { get; set; }
        public string FileName { get; set; }
    }

    /// <summary>
    /// 文件详情
    /// </summary>
    public class Filedetail
    {
    }

    /// <summary>
    /// 任务书与文件
    /// </summary>
    public class DocInfos
    {
    }

    /// <summary>
    /// 讨论中的图片
    /// </summary>
    public class GroupPicmodel
    {
    }

    /// <summary>
    /// 聊天记录中的时间分隔
    /// </summary>
    public class Chattime
    {
        public System.DateTime Date { get; set; }
    }
}
