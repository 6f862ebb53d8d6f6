/*
 * Input that carries only the name of a tag to create.
 */
namespace LaunchPad.Model
{
    public class UserTagCreateIn
    {
        public string TagName { get; set; }
        
    }
}
