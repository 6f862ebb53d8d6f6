/*
 * Pairs a user name with that user's chat records as plain strings.
 */
using System.Collections.Generic;

namespace LaunchPad.Model
{
    public class WctUser
    {
        
        public List<string> Chatrecords { get; set; }
        public string UserName { get; set; }

        /// <summary>
        /// Chatrecords starts empty, so Add works at once.
        /// </summary>
        public WctUser()
        {
            Chatrecords = new List<string>();
        }
    }
}
