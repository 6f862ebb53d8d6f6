/*
 * A user tag with numeric ids for the tag and its user, plus its name.
 */
namespace LaunchPad.Model
{
    public class UserTagModel
    {
        public long Id { get; set; }
        public long UserId { get; set; }
        public string TagName { get; set; }
    }
}
