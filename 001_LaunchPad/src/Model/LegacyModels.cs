using System;
using System.Collections.Generic;

namespace LaunchPad.Model
{
    /// <summary>
    /// 群文件上传的返回
    /// </summary>
    public class FileInfos
    {
        public string DocumentId { get; set; }
        public string FileName { get; set; }

        /// <summary>
        /// 缩略图的相对地址
        /// </summary>
        public string ThumbUrl { get; set; }
    }

    /// <summary>
    /// 图纸列表中的一项
    /// </summary>
    public class GetDrawingListOutDto
    {
        public string DocumentId { get; set; }
        public string FileName { get; set; }
        public string FileSizeTxt { get; set; }
        public DateTime FileCreateTime { get; set; }

        /// <summary>
        /// 转换状态，完成时为 "Done"
        /// </summary>
        public string ConvertStatus { get; set; }
    }

    /// <summary>
    /// 微信通知开关
    /// </summary>
    public class ProjectTalkGroupSwitchWeixinNofifyIn
    {
        public string GroupId { get; set; }
        public bool IsReceiveWeixinNotify { get; set; }
    }

    /// <summary>
    /// 账号密码登录的返回
    /// </summary>
    public class LoginResult
    {
        public string Token { get; set; }
        public string UserId { get; set; }
        public string Name { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public bool HasAvatar { get; set; }
        public string AvatarColor { get; set; }
        public BasicOrganization Organization { get; set; }
        public ServerSetting ServerSetting { get; set; }

        /// <summary>
        /// 解析登录返回的 Json
        /// </summary>
        public static LoginResult ParseResult(string response)
        {
            return Newtonsoft.Json.JsonConvert.DeserializeObject<LoginResult>(response);
        }
    }

    /// <summary>
    /// 组织
    /// </summary>
    public class BasicOrganization
    {
        public string Id { get; set; }
    }

    /// <summary>
    /// 服务器设置
    /// </summary>
    public class ServerSetting
    {
    }

    /// <summary>
    /// 移除成员
    /// </summary>
    public class ProjectRemoveMemberModel
    {
        public string GroupId { get; set; }
        public string UserId { get; set; }
    }

    /// <summary>
    /// 讨论改名
    /// </summary>
    public class ProjectTalkGroupRenameModel
    {
        public string GroupId { get; set; }
        public string NewName { get; set; }
    }

    public class ProjectTalkGroupRenameIn { }
    public class ProjectTalkGroupCreateIn { }
    public class ProjectTalkGroupUpdateIn { }
    public class ProjectTalkGroupGetMyGroupOut { }
    public class ProjectTalkGroupGetOut { }
    public class ProjectTalkMessageModel { }
    public class PorjectTalkMessageEditIn { }
    public class ProjectTalkUserModel { }
    public class DrawingPinGetListOutDto { }
    public class PDFTag { }

    /// <summary>
    /// 消息相关的请求
    /// </summary>
    public class ProjectTalkMessage
    {
        public class ProjectTalkMessageCreateIn { }
    }
}
