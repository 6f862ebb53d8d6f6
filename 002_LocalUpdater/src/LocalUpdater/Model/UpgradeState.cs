/*
 * Server-sent upgrade level; GetNewVersion treats NoRemind as no update available.
 */
namespace LocalUpdater.Model
{
    /// <summary>
    /// 升级状态：强制更新/提醒更新/不更新
    /// </summary>
    public enum UpgradeState
    {
        Force,
        Remind,
        NoRemind
    }
}
