namespace LaunchPad.Model
{
    /// <summary>
    /// 本次登录的信息
    /// </summary>
    public static class CurrentLoginInfo
    {
        /// <summary>
        /// 是否已关注公众号
        /// </summary>
        public static bool IsSubscribe { get; set; }

        /// <summary>
        /// 刷新令牌
        /// </summary>
        public static string RefreshToken { get; set; }

        /// <summary>
        /// 登录时间
        /// </summary>
        public static string LoginTime { get; set; }
    }

    /// <summary>
    /// 账号密码登录的用户
    /// </summary>
    public static class LoginUser
    {
        public static string UserName { get; set; }
    }
}
