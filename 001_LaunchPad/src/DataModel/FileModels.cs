namespace LaunchPad.DataModel
{
    /// <summary>
    /// 上传凭证（表单直传）
    /// </summary>
    public class FileUploadPolicy
    {
        public string Host { get; set; }
        public string ObjectKey { get; set; }
        public string Policy { get; set; }
        public string AccessId { get; set; }
        public string Signature { get; set; }
    }

    /// <summary>
    /// 上传凭证（同步接口）
    /// </summary>
    public class FileAccessModel : FileUploadPolicy
    {
    }

    /// <summary>
    /// 群文件转换完成的推送
    /// </summary>
    public class GroupTransformFileModel
    {
        public string GroupId { get; set; }
        public GroupAttachModel Fileinfo { get; set; }
    }

    /// <summary>
    /// 消息附件转换完成的推送
    /// </summary>
    public class MessageTransformFileModel
    {
        public string GroupId { get; set; }
        public string MessageId { get; set; }
        public GroupAttachModel Fileinfo { get; set; }
    }
}
