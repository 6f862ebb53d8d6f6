/*
 * Holds one 3D viewer's settings: its type, access and secret keys, an enabled flag, a parent
 * viewer id and flags for online transform and key changes; two settings count as equal when their
 * Id matches.
 */
using System;

namespace LaunchPad.Model
{
    public class ThreeDViewerSetting
    {
        public string ViewerType { get; set; }
        public string AccessKey { get; set; }
        public string SecretKey { get; set; }
        public bool Enable { get; set; }
        public string Id { get; set; }

        public string Note { get; set; }

        public string ParentViewerId { get; set; }


        public bool IsTransformOnline { get; set; }

        public bool IsChangeAccessKey { get; set; }

        public bool IsChangeSecretKey { get; set; }

        /// <summary>
        /// Only Id is compared, so settings that differ in keys or flags still match; a null or
        /// non-setting argument gives false, and a null Id on this instance throws.
        /// </summary>
        public override bool Equals(object obj)
        {
            ThreeDViewerSetting other = obj as ThreeDViewerSetting;

            return other != null && Id.Equals(other.Id);

        }
    }
}
