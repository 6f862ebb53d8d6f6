namespace LaunchPad.DataModel
{
    /// <summary>
    /// 文件/附件（群文件与消息附件）
    /// </summary>
    public class GroupAttachModel
    {
        public string Id { get; set; }
        public string ObjectId { get; set; }
        public string Name { get; set; }
        public FileType Type { get; set; }
        public FileStatus Status { get; set; }

        /// <summary>
        /// 显示地址；本地待发送的附件为本地路径
        /// </summary>
        public string RealDisplayPath { get; set; }
        public string Thumbnails { get; set; }
        public string OriginObjectKey { get; set; }
        public string TransformResultObjectKey { get; set; }

        /// <summary>
        /// 语音时长（秒）
        /// </summary>
        public int AudioDuration { get; set; }
        public string PdfTagId { get; set; }
    }
}
