namespace LaunchPad.DataModel
{
    /// <summary>
    /// 用户信息（当前用户、群成员、消息发送者）
    /// </summary>
    public class UserDataModel
    {
        public string UserId { get; set; }
        public string NickName { get; set; }
        public string AvatarUrl { get; set; }

        /// <summary>
        /// 是否已关注公众号
        /// </summary>
        public bool IsSubscribe { get; set; }

        /// <summary>
        /// 是否小语助手
        /// </summary>
        public bool IsXiaoYu { get; set; }
    }
}
