/*
 * Keeps session values for the whole process in one static dictionary, reached through the single
 * shared instance that Create returns. The typed getters read fixed keys ("Token", "User",
 * "ProjectId", "ProjectName") through the indexer, so those keys must be stored before the getters
 * run. Writing "ProjectId" through the indexer raises CurrentProjectChanged when the key is new or
 * its value changes.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace LaunchPad.Model
{
    public class AppSession
    {
        /// <summary>
        /// Static, so every reader and writer shares the same entries; keys are compared ordinally
        /// and case-sensitively.
        /// </summary>
        private static Dictionary<string, object> datas = new Dictionary<string, object>();
        private AppSession()
        {

        }
        private static AppSession appSession = new AppSession();
        public static AppSession Create()
        {
            return appSession;
        }

        public static String Local = "Local";
        public static Boolean IsOffline = false;

        public String CurrentUserToken()
        {
            // The indexer returns null for a missing key, so ToString here throws
            // NullReferenceException; the other string getters behave the same, and the User
            // getters fail or return null when "User" is absent.
            return appSession["Token"].ToString();
        }

        public String CurrentUserId()
        {
            return ((User)appSession["User"]).UserId;
        }

        public String CurrentOrganizationId()
        {
            return ((User)appSession["User"]).Organization.Id;
        }

        public User CurrentUser()
        {
            return ((User)appSession["User"]);
        }

        public String CurrentProjectId()
        {
            return appSession["ProjectId"].ToString();
        }

        public String CurrentProjectName()
        {
            return appSession["ProjectName"].ToString();
        }

        public delegate void CurrentAreaChangedDelegate(EventArgs e);
        public event CurrentAreaChangedDelegate CurrentAreaChanged;

        public int ProjectId
        {
            get
            {
                // Convert.ToInt32 turns a missing (null) entry into 0 and parses a stored string,
                // so "12" gives 12.
                return Convert.ToInt32(appSession["ProjectId"]);
            }
        }

        public string ProjectName
        {
            get
            {
                return appSession["ProjectName"].ToString();
            }
        }

        public delegate void CurrentProjectChangedDelegate(EventArgs e);
        public event CurrentProjectChangedDelegate CurrentProjectChanged;


        public object this[String key]
        {
            get
            {
                if (datas.ContainsKey(key))
                {
                    return datas[key];
                }
                return null;
            }
            set
            {
                if (datas.ContainsKey(key))
                {
                    // Compared with Equals, so a re-boxed equal int or a separate equal string is
                    // no change.
                    if (!Equals(datas[key], value))
                    {
                        datas[key] = value;

                        // Setting "ProjectId" to 5 twice raises the event once; a key that is new
                        // raises it even when the value stored is null.
                        if (key == "ProjectId" && this.CurrentProjectChanged != null)
                        {
                            this.CurrentProjectChanged(new EventArgs());
                        }
                    }
                }
                else
                {
                    datas.Add(key, value);
                    if (key == "ProjectId" && this.CurrentProjectChanged != null)
                    {
                        this.CurrentProjectChanged(new EventArgs());
                    }
                }

            }
        }
    }
}
