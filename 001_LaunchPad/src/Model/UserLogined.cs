/*
 * Keeps login session values in static properties, so every caller in the process shares them and
 * each keeps its value until overwritten. Nothing is set here, so strings start null and flags
 * false. CurrentUser holds the full User object, and the other properties hold single values such
 * as project, model, area and view point.
 */
namespace LaunchPad.Model
{
    /*
     * title: 用户登陆状态
     */
    public static class UserLogined
    {
        /*
         * title: 当前用户信息
         */
        public static User CurrentUser { get; set; }
        public static string LoginURL { get; set; }
        public static string ProjectId { get; set; }

        public static string ModelId { get; set; }

        public static string Chatid { get; set; }

        public static string ProjectName { get; set; }

        public static string AreaId { get; set; }

        public static string AreaName { get; set; }

        public static string CurrentViewPointName { get; set; }

        public static string UserFullName { get; set; }

        public static string XiaoYuId { get; set; }

        public static string UserID { get; set; }

        public static bool IsXiaoYu { get; set; }

    }
}
