namespace LaunchPad.Service
{
    /// <summary>
    /// Has no members, so nothing can be called on it.
    /// </summary>
    public class GroupTagService
    {

    }
}
