namespace LaunchPad.Model
{
    /// <summary>
    /// 当前会话的令牌与登录信息
    /// </summary>
    public static class Tokken
    {
        /// <summary>
        /// 请求头 Authorization 的值，含 "Bearer " 前缀
        /// </summary>
        public static string Mytokken { get; set; }

        /// <summary>
        /// 当前用户头像地址
        /// </summary>
        public static string UrlImg { get; set; }

        /// <summary>
        /// 登录用户名
        /// </summary>
        public static string LoginUserName { get; set; }

        /// <summary>
        /// 当前打开的讨论是否为自己创建
        /// </summary>
        public static bool IsOwner { get; set; }

        /// <summary>
        /// 已插入输入框的图片数
        /// </summary>
        public static int FileCount { get; set; }
    }
}
