/*
 * Groups a viewer URL, status and task progress fields with the ThreeDViewerSetting they belong
 * to.
 */
using System.Threading.Tasks;

namespace LaunchPad.Model
{
    public class ViewerInfo
    {
        public string Url { get; set; }
        public string Status { get; set; }
        public string TaskId { get; set; }
        public string TaskStatus { get; set; }
        public string TaskStatusCode { get; set; }
        public ThreeDViewerSetting ViewerSetting { get; set; }
    }
}
