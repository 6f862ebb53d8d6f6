/*
 * Shows a new topmost Tip window with the given text, which hides itself automatically.
 */
using LaunchPad.View;

namespace LaunchPad.UIUtils
{
    public class TipUIUtils
    {
        public static void ShowAndAutoHide(string message)
        {
            Tip tip =new Tip(message) {Topmost=true,tiptool={Text=message } };
            tip.ShowAndAutoHide();
        }
    }
}
