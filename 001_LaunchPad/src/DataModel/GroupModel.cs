using LaunchPad.Model;
using System.Collections.Generic;

namespace LaunchPad.DataModel
{
    /// <summary>
    /// 讨论组
    /// </summary>
    public class GroupModel
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public string CreationTime { get; set; }
        public string LastModificationTime { get; set; }

        /// <summary>
        /// 讨论状态，关闭时为 "Closed"
        /// </summary>
        public string GroupState { get; set; }
        public UserDataModel Creator { get; set; }
        public List<GroupAttachModel> Fileinfos { get; set; }
        public List<string> Tags { get; set; }
        public ErrorModel ErrorMessage { get; set; }
    }

    /// <summary>
    /// 讨论组列表
    /// </summary>
    public class GroupListModel
    {
        public List<GroupModel> Items { get; set; }
    }

    /// <summary>
    /// 讨论组成员列表
    /// </summary>
    public class GroupUsersModel
    {
        public List<UserDataModel> Items { get; set; }
    }

    /// <summary>
    /// 讨论组列表查询条件
    /// </summary>
    public class GroupSearchModel
    {
    }

    /// <summary>
    /// 新建讨论
    /// </summary>
    public class GroupCreateInModel
    {
        public string Name { get; set; }
        public string Description { get; set; }
        public List<string> Tags { get; set; }
    }

    /// <summary>
    /// 编辑讨论
    /// </summary>
    public class GroupUpdateInModel
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public List<string> Tags { get; set; }
    }

    /// <summary>
    /// 关闭讨论的返回，Id 为讨论组 Id
    /// </summary>
    public class GroupCloseModel
    {
        public string Id { get; set; }
        public ErrorModel ErrorMessage { get; set; }
    }

    /// <summary>
    /// 删除讨论的返回
    /// </summary>
    public class GroupDeleteModel
    {
    }
}
