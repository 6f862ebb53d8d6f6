namespace LaunchPad.DataModel
{
    /// <summary>
    /// 登录返回：用户与令牌
    /// </summary>
    public class LoginUserInfosDataModel
    {
        public UserDataModel User { get; set; }
        public TokenDataModel TokenData { get; set; }
    }

    /// <summary>
    /// 访问令牌与刷新令牌
    /// </summary>
    public class TokenDataModel
    {
        public string accessToken { get; set; }
        public string refreshToken { get; set; }
    }
}
