/*
 * Holds a project list plus an error text. ParseResult builds it from JSON with Json.NET.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace LaunchPad.Model
{
    public class UserProjectsResult
    {
        /// <summary>
        /// Projects starts as an empty list, so JSON without that key leaves it empty instead of
        /// null.
        /// </summary>
        public UserProjectsResult()
        {
            Projects= new List<UserProject>();
        }
        public List<UserProject> Projects { get; set; }
        public String Error { get; set; }

        public static UserProjectsResult ParseResult(String response)
        {
            return JsonConvert.DeserializeObject<UserProjectsResult>(response);
        }
    }
}
