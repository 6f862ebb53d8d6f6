/*
 * Carries one preview entry: its URL, viewer id, viewer type and a free-text note.
 */
namespace LaunchPad.Model
{
    public class PreviewModel
    {
        public string PreviewUrl { get; set; }
        public string ViewerId { get; set; }

        public string Note { get; set; }

        public string ViewerType { get; set; }

    }
}
