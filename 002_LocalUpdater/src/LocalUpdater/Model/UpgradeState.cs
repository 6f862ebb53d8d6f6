namespace LocalUpdater.Model
{
    //这个枚举类名叫UpgradeState，成员是Force、Remind、NoRemind
    public enum UpgradeState
    {
        Force,
        Remind,
        NoRemind
    }
}
