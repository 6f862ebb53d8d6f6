/*
 * Describes a signed-in user with account names, email, avatar data, organization and server
 * setting. Its helpers build display text and pick fallbacks. Users compare equal by UserId alone.
 */
using System;

namespace LaunchPad.Model
{
    public class User
    {
        /// <summary>
        /// 用户ID
        /// </summary>
        public string UserId { get; set; }
        /// <summary>
        /// 微信昵称
        /// </summary>
        public string NickName { get; set; }
        /// <summary>
        /// 是否关注公众号
        /// </summary>
        public bool IsSubscribe { get; set; }
        /// <summary>
        /// 微信头像地址
        /// </summary>
        public string AvatarUrl { get; set; }
        /// <summary>
        /// 是否是新注册用户
        /// </summary>
        public bool IsNew { get; set; }

        public string UserName { get; set; }

        public string FullName { get; set; }

        public string EMail { get; set; }

        public bool HasAvatar { get; set; }

        public BasicOrganization Organization { get; set; }
        /// <summary>
        /// 前台右上角用户头像开关状态
        /// </summary>
        public bool IsOpen { get; set; }

        public string AvatarColor { get; set; }

        public ServerSetting ServerSetting { get; set; }

        /// <summary>
        /// Null parts concatenate as empty text, e.g. UserName "admin" and FullName "Admin User"
        /// give "admin(Admin User)".
        /// </summary>
        public string GetUserAndNameFormatString()
        {
            return UserName + "(" + FullName + ")";
        }

        public string FirstName { get; set; }

        public string LastName { get; set; }

        /// <summary>
        /// Identity rests only on UserId; this instance's UserId must be non-null or the call
        /// throws.
        /// </summary>
        public override bool Equals(object obj)
        {
            User user = obj as User;
            
               return user !=null && UserId.Equals(user.UserId);
            
        }
        /// <summary>
        /// Keeps at most two characters, e.g. "Alexander" gives "Al" while "Jo" stays "Jo";
        /// FirstName must be non-null.
        /// </summary>
        public string GetFirstNameAbbreviation()
        {
            if (FirstName.Length > 2)
            {
                return FirstName.Substring(0, 2);
            }
            return FirstName;
        }

        /// <summary>
        /// Returns a fixed fallback color string whenever AvatarColor is null or empty.
        /// </summary>
        public string GetAvatarColor()
        {
            if (string.IsNullOrEmpty(AvatarColor))
            {
                return "#3EABB0";
            }
            return AvatarColor;
        }
    }
}
