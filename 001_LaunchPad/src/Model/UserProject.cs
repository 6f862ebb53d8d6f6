/*
 * Holds a project's id, name, code and two feature flags.
 */
namespace LaunchPad.Model
{
    public class UserProject
    {
        public string ProjectId { get; set; }
        public string ProjectName { get; set; }
        public string ProjectCode { get; set; }
        public bool IsUseIcoderWorkFlow { get; set; }
        public bool IsAllowDeleteFilePermission { get; set; }
        /// <summary>
        /// Returns only ProjectName, so any display that calls ToString shows just the name.
        /// </summary>
        public override string ToString()
        {
            return ProjectName;
        }

        
    }
}
