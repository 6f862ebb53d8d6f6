/*
 * Describes one document as seen by a viewer: author, confidential users, code, id, version data,
 * extra fields, title and preview entries, with an error text and an online-view flag.
 */
using System.Collections.Generic;

namespace LaunchPad.Model
{
    public class ViewDocumentResult
    {
        /// <summary>
        /// Author and the three lists start non-null, so callers can read or add to them without
        /// null checks.
        /// </summary>
        public ViewDocumentResult()
        {
            Author = new User();
            Fields= new List<object>();
            Confidential = new List<User>();
            PreviewModels = new List<PreviewModel>();
        }
        public User Author { get; set; }
        public List<User> Confidential { get; set; }
        /// <summary>
        /// Date is kept as plain text; no format is imposed here.
        /// </summary>
        public string Date { get; set; }
        public string DocumentCode { get; set; }
        public string DocumentId { get; set; }
        public string CustomVersion { get; set; }
        public bool IsLastestversion { get; set; }
        public string Error { get; set; }

        public List<object> Fields { get; set; }

        public string Title { get; set; }

        public List<PreviewModel> PreviewModels { get; set; }

        public bool CanViewOnline { get; set; }

    }
}
