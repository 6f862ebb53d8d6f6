using LaunchPad.Command;

namespace LaunchPad.ViewModel
{
    /// <summary>
    /// 登录信息与二维码控件的视图模型
    /// </summary>
    public class LoginVM : NotificationObject
    {
    }
}
