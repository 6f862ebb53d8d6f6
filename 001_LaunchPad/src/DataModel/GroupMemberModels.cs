using LaunchPad.Model;

namespace LaunchPad.DataModel
{
    /// <summary>
    /// 移除成员的请求
    /// </summary>
    public class GroupRemoveMemberModel
    {
        public string GroupId { get; set; }
        public string UserId { get; set; }
    }

    /// <summary>
    /// 成员被移除（返回与推送）
    /// </summary>
    public class UserRemoveModel
    {
        public string groupId { get; set; }
        public string UserId { get; set; }
    }

    /// <summary>
    /// 成员退出（返回与推送），Id 为讨论组 Id
    /// </summary>
    public class UserQuitModel
    {
        public string Id { get; set; }
        public string UserId { get; set; }
    }

    /// <summary>
    /// 加入讨论的返回
    /// </summary>
    public class UserJoinInModel
    {
        public UserDataModel User { get; set; }
        public ErrorModel ErrorMessage { get; set; }
    }

    /// <summary>
    /// 成员加入的推送，Id 为讨论组 Id
    /// </summary>
    public class GroupUserJoinModel
    {
        public string Id { get; set; }
        public UserDataModel User { get; set; }
    }

    /// <summary>
    /// 用户标签
    /// </summary>
    public class UserTagsModel
    {
        public long Id { get; set; }
        public string TagName { get; set; }
    }
}
