/*
 * Wraps the client side of the app's HTTP services: sign-in and token refresh, user lookup,
 * discussion groups and their messages, user tags, and file upload, lookup and download. Endpoint
 * URLs are built from three base addresses fixed when the type loads. Most requests carry the same
 * four headers from AddClientHeader or AddRequestHeader, and the Authorization value is read from
 * Tokken.Mytokken when each request is built, so a refreshed token applies to every request made
 * afterwards. Most asynchronous methods use a fresh HttpClient from the injected factory, while
 * the synchronous ones use HttpWebRequest and block the caller. Most methods catch failures and
 * return an empty model, an empty string or null, so callers judge the outcome by the returned
 * value.
 */
using Capturescreen;
using log4net;
using LaunchPad.DataModel;
using LaunchPad.Model;
using LocalUpdater.Model;
using Newtonsoft.Json;
using RestSharp;
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Media.Imaging;
using MessageModel = LaunchPad.DataModel.MessageModel;

namespace LaunchPad.Interface
{
    /// <summary>
    /// One instance serves all endpoints. Its only per-instance state is the three header values
    /// and the client factory. The base URLs and the signed-in user are static, so they are shared
    /// by every instance.
    /// </summary>
    public class ApiInterface
    {
        #region Fields

        /// <summary>
        /// Static initializers run in textual order, so BaseURL is read from
        /// GlobalVariable.serviceadress before the three service URLs below are built from it. Each
        /// URL is computed once: assigning BaseURL later does not change AccountURL, FileURL or
        /// MainURL.
        /// </summary>
        public static string BaseURL = GlobalVariable.serviceadress;
        public static string AccountURL = BaseURL + "/identity";
        /// <summary>
        /// File-service address, used by upload policy, access URL and file lookup calls.
        /// </summary>
        public static string FileURL = BaseURL + "/file";
        /// <summary>
        /// Group, message, tag and invitation calls all use this address.
        /// </summary>
        public static string MainURL = BaseURL + "/main";
        /// <summary>
        /// Sent as the "apiVersion" header on every request that goes through AddClientHeader or
        /// AddRequestHeader, and also by Login.
        /// </summary>
        public string ApiVersion { get; set; }
        public string PlatformVersion { get; set; }
        public string Platform { get; set; }
        public IHttpClientFactory HttpClientFactory { get; }
        /// <summary>
        /// Shared by all instances. Login and GetCurrentUser overwrite it, so whichever of them
        /// succeeds last decides its value.
        /// </summary>
        public static UserDataModel CurrentUser = null;
        #endregion

        #region Constructor

        /// <summary>
        /// The three header values are fixed here; callers may change them through the public
        /// setters before making requests. The factory is kept and used on every access to _client.
        /// </summary>
        public ApiInterface(IHttpClientFactory httpClientFactory)
        {
            ApiVersion = "1.0";
            PlatformVersion = "1.0";
            Platform = "PC";
            HttpClientFactory = httpClientFactory;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Each read creates a new HttpClient, so two reads give two clients with separate header
        /// sets. The headers and the 10-second timeout are applied once, to a client that has none
        /// yet. This keeps DefaultRequestHeaders.Add from stacking duplicate values.
        /// </summary>
        public HttpClient _client
        {
            get
            {
                HttpClient client = HttpClientFactory.CreateClient();
                AddClientHeader(client);
                client.Timeout = TimeSpan.FromSeconds(10);
                return client;
            }
        }

        /// <summary>
        /// Same factory, but no headers and no timeout change. Requests made through it carry no
        /// Authorization.
        /// </summary>
        public HttpClient _originclient
        {
            get
            {
                HttpClient client = HttpClientFactory.CreateClient();
                return client;
            }
        }
        /// <summary>
        /// Takes either a local file path or a URL. An existing local file is copied into memory;
        /// anything else is treated as a URL and fetched through _client with the usual headers.
        /// </summary>
        public async Task<Stream> GetStreamAsync(string url)
        {
            if (!File.Exists(url))
            {
                return await _client.GetStreamAsync(url);
            }
            // The file is copied into memory so the FileStream can be closed when the using block
            // ends. The caller receives, and must dispose, only the MemoryStream.
            Stream memoryStream = new MemoryStream();
            using (FileStream fileStream = new FileStream(url, FileMode.Open, FileAccess.Read))
            {
                fileStream.CopyTo(memoryStream);
                // CopyTo leaves the position at the end of the data. Rewinding lets the caller
                // read from the first byte.
                memoryStream.Seek(0L, SeekOrigin.Begin);
                return memoryStream;
            }
        }
        /// <summary>
        /// Trades a sign-in code for the user's login data and stores its User in CurrentUser. The
        /// status code is never checked, so an error body is deserialized like a good one. If the
        /// body deserializes to null, reading .User throws, the exception is caught, and the method
        /// returns null.
        /// </summary>
        public async Task<LoginUserInfosDataModel> Login(string code)
        {
            var loginuserinfosdatamodel = new LoginUserInfosDataModel();
            try
            {
                // The code is appended as is, without escaping.
                var loginurl = AccountURL + "/api/Login/WeChatOpenPlatform?" + "code=" + code;

                // Uses its own HttpClient rather than the factory. It adds the three version
                // headers but no Authorization, since no token exists before sign-in.
                using (HttpClient client = new HttpClient())
                {
                    client.DefaultRequestHeaders.Add("apiVersion", ApiVersion);
                    client.DefaultRequestHeaders.Add("platformVersion", PlatformVersion);
                    client.DefaultRequestHeaders.Add("platform", Platform);
                    // The login is a PUT with an empty body; the code travels only in the query
                    // string.
                    HttpResponseMessage response = await client.PutAsync(loginurl, new StringContent(""));
                    string result = await response.Content.ReadAsStringAsync();
                    loginuserinfosdatamodel = JsonConvert.DeserializeObject<LoginUserInfosDataModel>(result);
                    CurrentUser = loginuserinfosdatamodel.User;
                }
            }
            catch (UnauthorizedAccessException unauthor)
            {
                
            }
            catch (Exception ex)
            {
               
            }
            return loginuserinfosdatamodel;
        }
        /// <summary>
        /// Asks the identity service for a new access token using CurrentLoginInfo.RefreshToken,
        /// then stores it as "Bearer " plus the token. Requests built afterwards pick up the new
        /// value. UnauthorizedAccessException is swallowed; every other exception is rethrown.
        /// </summary>
        public async Task RefreshToken()
        {
            try
            {
                var refreshtokenUrl = AccountURL + "/api/Login/WeChatOpenPlatform/RefreshToken?" + "refreshToken=" + CurrentLoginInfo.RefreshToken;
                HttpResponseMessage loginResult = await _client.GetAsync(refreshtokenUrl);
                // An error status throws to the caller and keeps the current token.
                loginResult.EnsureSuccessStatusCode();
                string retString = await loginResult.Content.ReadAsStringAsync();
                TokenDataModel tokenModel = JsonConvert.DeserializeObject<TokenDataModel>(retString);

                // Example: an accessToken of "abc" makes Tokken.Mytokken "Bearer abc", the exact
                // text AddClientHeader and AddRequestHeader send as the Authorization header.
                Tokken.Mytokken = "Bearer " + tokenModel.accessToken;

            }
            catch (UnauthorizedAccessException unauthor)
            {
                
            }
            catch (Exception ex)
            {
                throw;
            }
        }
        /// <summary>
        /// Fetches the signed-in user through _client, so the call carries the current
        /// Authorization header.
        /// </summary>
        public async Task<UserDataModel> GetCurrentUser()
        {
            var userinfomodel = new UserDataModel();
            try
            {
                var currentuserurl = AccountURL + "/api/Users/me";

                // Only a success replaces CurrentUser; an error status leaves it as it was and
                // returns an empty model.
                HttpResponseMessage response = await _client.GetAsync(currentuserurl);
                response.EnsureSuccessStatusCode();
                string result = await response.Content.ReadAsStringAsync();
                userinfomodel = JsonConvert.DeserializeObject<UserDataModel>(result);
                CurrentUser = userinfomodel;
            }
            catch (UnauthorizedAccessException unauthor)
            {
                
            }
            catch (Exception ex)
            {
               
            }
            return userinfomodel;
        }
        /// <summary>
        /// Looks up several users in one synchronous GET and returns the Items of the group-users
        /// answer.
        /// </summary>
        public List<UserDataModel> GetMemberInfo(List<string> userids)
        {
            var users = new List<UserDataModel>();
            try
            {
                // Ids become repeated query parameters: ["a","b","c"] gives "?ids=a&ids=b&ids=c".
                // An empty list throws ArgumentOutOfRangeException here, which the WebException
                // handler does not catch. The caller's list is left as it was.
                var tempuserurl = AccountURL + "/api/Users?ids=" + userids[0];

                for (int i = 1; i < userids.Count; i++)
                {
                    tempuserurl = tempuserurl + "&ids=" + userids[i];
                }

                // GetResponse blocks the calling thread. An error status raises WebException,
                // which is caught, and the method returns the empty list created above.
                HttpWebRequest myRequest = (HttpWebRequest)WebRequest.Create(tempuserurl);
                myRequest.Method = "Get";
                AddRequestHeader(myRequest);
                HttpWebResponse response = (HttpWebResponse)myRequest.GetResponse();
                StreamReader reader = new StreamReader(response.GetResponseStream(), Encoding.UTF8);
                var result = reader.ReadToEnd();
                var infos = JsonConvert.DeserializeObject<GroupUsersModel>(result);

                // users is null when the answer has no Items.
                users = infos.Items;

                reader.Close();
                response.Close();
            }
            catch (WebException ex)
            {
                ex.ToString();
            }

            return users;
        }

        #endregion

        #region ApiMethods

        /// <summary>
        /// Downloads an invitation image for a group and loads it into a BitmapImage. On a
        /// WebException, the BitmapImage returned has never been initialized.
        /// </summary>
        public BitmapImage GetWechatShareQrcode(string groupid)
        {
            var bitmap = new BitmapImage();
            try
            {

                HttpWebRequest myRequest = (HttpWebRequest)WebRequest.Create(MainURL + "/api/InvitationCodes/JoinDiscussionGroup/Image?discussionGroupId=" + groupid);
                myRequest.Method = "Get";
                AddRequestHeader(myRequest);

                HttpWebResponse response = (HttpWebResponse)myRequest.GetResponse();
                Stream stream = response.GetResponseStream();
                var ms = new System.IO.MemoryStream();

                // The body is copied in 1024-byte pieces until Read returns 0. Example: a
                // 2500-byte image takes reads of up to 1024 bytes plus a final read of 0.
                byte[] byteArray = new byte[1024];

                while (true)
                {
                    var readCount = stream.Read(byteArray, 0, 1024);
                    if (readCount == 0) break;
                    ms.Write(byteArray, 0, readCount);
                }

                //Seek the stream to 0.
                ms.Seek(0, SeekOrigin.Begin);
                // BitmapImage reads from StreamSource starting at its current position, which is
                // why the rewind above must come before EndInit.
                bitmap.BeginInit();
                bitmap.StreamSource = ms;
                bitmap.EndInit();
                response.Close();

            }
            catch (WebException ex)
            {
                ex.ToString();
            }

            return bitmap;
        }

        /// <summary>
        /// Returns the raw response body as text, or an empty string when a WebException occurs.
        /// </summary>
        public string GetWechatShareText(string groupid)
        {
            string result = string.Empty;
            try
            {

                HttpWebRequest myRequest = (HttpWebRequest)WebRequest.Create(MainURL + "/api/InvitationCodes/JoinDiscussionGroup/Text?discussionGroupId=" + groupid);
                myRequest.Method = "Get";
                AddRequestHeader(myRequest);
                HttpWebResponse response = (HttpWebResponse)myRequest.GetResponse();
                StreamReader reader = new StreamReader(response.GetResponseStream(), Encoding.UTF8);
                result = reader.ReadToEnd();
                reader.Close();
                response.Close();
            }
            catch (WebException ex)
            {
                ex.ToString();
            }

            return result;
        }
        // 项目类表
        public async Task<GroupListModel> GetMyProjectsAsync(int maxresultcount, int skipcount, string searchtype, string content)
        {
            var projects = new GroupListModel();
            try
            {
                //post请求
                StringWriter strWriter = new StringWriter();
                JsonTextWriter writer = new JsonTextWriter(strWriter);
                writer.WriteStartObject();
                writer.WritePropertyName("maxResultCount");
                writer.WriteValue(maxresultcount);
                writer.WritePropertyName("skipCount");
                writer.WriteValue(skipcount);
                writer.WritePropertyName("searchType");
                writer.WriteValue(searchtype);
                writer.WritePropertyName("content");
                writer.WriteValue(content);
                writer.WriteEndObject();

                string param = strWriter.ToString();
                var temp = MainURL + "/api/DiscussionGroup/UserGroupList";
                var result = await _client.PostAsync(temp, new StringContent(param, Encoding.UTF8, "application/json"));
                var ret = await result.Content.ReadAsStringAsync();

                // A non-success status returns the empty GroupListModel created above, not null.
                // GetMyProjectsAsync2 behaves differently.
                if (!result.IsSuccessStatusCode)
                {
                    return projects;
                }

                projects = JsonConvert.DeserializeObject<GroupListModel>(ret);
            }
            catch (Exception ex)
            {
                ex.ToString();
            }
            return projects;
        }

        /// <summary>
        /// Same endpoint as GetMyProjectsAsync, but the body is the serialized searchModel. It
        /// returns null, not an empty model, on a non-success status or an exception, so callers
        /// must check for null.
        /// </summary>
        public async Task<GroupListModel> GetMyProjectsAsync2(GroupSearchModel searchModel)
        {
            GroupListModel projects = null;
            try
            {
                var jsonString = JsonConvert.SerializeObject(searchModel);

                var temp = MainURL + "/api/DiscussionGroup/UserGroupList";
                var result = await _client.PostAsync(temp, new StringContent(jsonString, Encoding.UTF8, "application/json"));
                string ret = await result.Content.ReadAsStringAsync();

                if (!result.IsSuccessStatusCode)
                {
                    return projects;
                }

                projects = JsonConvert.DeserializeObject<GroupListModel>(ret);
            }
            catch (Exception ex)
            {
                ex.ToString();
            }
            return projects;
        }

        /// <summary>
        /// Creates a group. A 403 answer returns a GroupModel whose only content is the server's
        /// ErrorMessage. Any other status, success or not, is deserialized straight into
        /// GroupModel.
        /// </summary>
        public async Task<GroupModel> CreateNewGroup(GroupCreateInModel model)
        {
            try
            {
                var createmodel = new GroupModel();

                // Properties that are null are left out of the JSON, so the server sees only the
                // fields the caller filled in.
                string param = JsonConvert.SerializeObject(model,
                      new JsonSerializerSettings
                      {
                          NullValueHandling = NullValueHandling.Ignore
                      });

                var temp = MainURL + "/api/DiscussionGroup";

                var result = await _client.PostAsync(temp, new StringContent(param, Encoding.UTF8, "application/json"));
                var returnValue = await result.Content.ReadAsStringAsync();
                if (result.StatusCode == HttpStatusCode.Forbidden)
                {
                    // The 403 body is read as UserJoinErrorModel, and only its Error part is kept.
                    // The same shape is used by the other 403 branches in this class.
                    ErrorModel error = JsonConvert.DeserializeObject<UserJoinErrorModel>(returnValue).Error;
                    createmodel.ErrorMessage = error;
                    return createmodel;
                }

                createmodel = JsonConvert.DeserializeObject<GroupModel>(returnValue);

                return createmodel;
            }
            catch (Exception ex)
            {
                
            }
            // This line is reached only after a failed request.
            return null;
        }

        /// <summary>
        /// With no projectid the URL has no query string. Otherwise "?id=" plus the id is appended,
        /// for example "/api/DiscussionGroup?id=7". Only a 200 status is parsed; other success
        /// codes also leave the empty model.
        /// </summary>
        public GroupModel GetProjectTalk(string projectid = null)
        {
            var pro = new GroupModel();

            try
            {
                var temp = MainURL + "/api/DiscussionGroup";
                if (projectid != null)
                {
                    temp += "?id=" + projectid;
                }

                // This blocks on .Result. Failures arrive wrapped in AggregateException and leave
                // the empty GroupModel.
                var result = _client.GetAsync(temp).Result;
                if (result.StatusCode == HttpStatusCode.OK)
                {
                    pro = JsonConvert.DeserializeObject<GroupModel>(result.Content.ReadAsStringAsync().Result);
                }
            }
            catch (Exception ex)
            {
                ex.ToString();
            }

            return pro;
        }

        /// <summary>
        /// Asynchronous twin of GetProjectTalk with the same URL rule and the same 200-only
        /// parsing. It does not block the caller.
        /// </summary>
        public async Task<GroupModel> GetProjectTalkAsync(string projectid)
        {
            var pro = new GroupModel();

            try
            {
                var temp = MainURL + "/api/DiscussionGroup";
                if (projectid != null)
                {
                    temp += "?id=" + projectid;
                }

                var result = await _client.GetAsync(temp);
                if (result.StatusCode == HttpStatusCode.OK)
                {
                    pro = JsonConvert.DeserializeObject<GroupModel>(await result.Content.ReadAsStringAsync());
                }
            }
            catch (Exception ex)
            {
                ex.ToString();
            }

            return pro;
        }

        /// <summary>
        /// PUTs the changed fields, with nulls left out, to /api/DiscussionGroup/{model.Id}.
        /// Success returns the server's GroupModel, and 403 returns a model carrying the error. Any
        /// other status, and any exception, returns the empty GroupModel.
        /// </summary>
        public async Task<GroupModel> UpdateGroup(GroupUpdateInModel model)
        {
            var result = new GroupModel();
            try
            {
                string param = JsonConvert.SerializeObject(model,
                       new JsonSerializerSettings
                       {
                           NullValueHandling = NullValueHandling.Ignore
                       });

                var temp = MainURL + "/api/DiscussionGroup" + "/" + model.Id;
                var res = await _client.PutAsync(temp, new StringContent(param, Encoding.UTF8, "application/json"));

                var returnValue = await res.Content.ReadAsStringAsync();
                if (res.IsSuccessStatusCode)
                {
                    result = JsonConvert.DeserializeObject<GroupModel>(returnValue);
                    return result;
                }
                if (res.StatusCode == HttpStatusCode.Forbidden)
                {
                    ErrorModel error = JsonConvert.DeserializeObject<UserJoinErrorModel>(returnValue).Error;
                    result.ErrorMessage = error;
                    return result;
                }
            }
            catch (Exception ex)
            {
                
            }
            return result;
        }

        /// <summary>
        /// Synchronous member list for one group. A WebException leaves the empty GroupUsersModel.
        /// </summary>
        public GroupUsersModel GetProjectMembers(string projectid)
        {
            var members = new GroupUsersModel();
            try
            {
                HttpWebRequest myRequest = (HttpWebRequest)WebRequest.Create(MainURL + "/api/DiscussionGroup/GroupUsers/" + projectid);
                myRequest.Method = "Get";
                AddRequestHeader(myRequest);

                HttpWebResponse response = (HttpWebResponse)myRequest.GetResponse();
                StreamReader reader = new StreamReader(response.GetResponseStream(), Encoding.UTF8);
                var result = reader.ReadToEnd();
                members = JsonConvert.DeserializeObject<GroupUsersModel>(result);

                reader.Close();
                response.Close();
            }
            catch (WebException ex)
            {
                ex.ToString();
            }
            return members;
        }

        /// <summary>
        /// Asynchronous member list. The parsed model is returned only on a success status;
        /// otherwise an empty GroupUsersModel is returned.
        /// </summary>
        public async Task<GroupUsersModel> GetProjectMembersAsync2(string projectid)
        {
            var users = new GroupUsersModel();
            try
            {
                var temp = MainURL + "/api/DiscussionGroup/GroupUsers/" + projectid;

                var result = await _client.GetAsync(temp);
                var ret = await result.Content.ReadAsStringAsync();
                if (result.IsSuccessStatusCode)
                    return JsonConvert.DeserializeObject<GroupUsersModel>(ret);
            }
            catch (Exception ex)
            {
                ex.ToString();
            }
            return users;
        }

        /// <summary>
        /// Removes one user from a group with a body-less PUT to
        /// /RemoveUser/{GroupId}/userId/{UserId}. Only WebException is caught.
        /// </summary>
        public UserRemoveModel RemoveMember(GroupRemoveMemberModel model)
        {
            var removemodel = new UserRemoveModel();
            try
            {
                HttpWebRequest myRequest = (HttpWebRequest)WebRequest.Create(MainURL + "/api/DiscussionGroup/RemoveUser/" + model.GroupId + "/userId/" + model.UserId);
                myRequest.Method = "Put";
                // Declares an empty body. No request stream is ever written for this PUT.
                myRequest.ContentLength = 0;
                AddRequestHeader(myRequest);
                HttpWebResponse response = (HttpWebResponse)myRequest.GetResponse();
                StreamReader reader = new StreamReader(response.GetResponseStream(), Encoding.UTF8);
                removemodel = JsonConvert.DeserializeObject<UserRemoveModel>(reader.ReadToEnd());

                reader.Close();
                response.Close();
            }
            catch (WebException ex)
            {
                
            }
            return removemodel;
        }

        /// <summary>
        /// Joins a group, and the result is chosen by status: 403 carries the server's error; 404
        /// carries a fixed message built here; any other non-success gives an empty model; success
        /// gives the parsed UserJoinInModel.
        /// </summary>
        public async Task<UserJoinInModel> JoinInGroupAsync(string groupId)
        {
            var joinmodel = new UserJoinInModel();
            try
            {
                var temp = MainURL + "/api/DiscussionGroup/Join/" + groupId;
                var result = await _client.PutAsync(temp, new StringContent(""));
                string ret = await result.Content.ReadAsStringAsync();
                if (result.StatusCode == HttpStatusCode.Forbidden)
                {
                    ErrorModel error = JsonConvert.DeserializeObject<UserJoinErrorModel>(ret).Error;
                    joinmodel.ErrorMessage = error;
                    return joinmodel;
                }
                if(result.StatusCode == HttpStatusCode.NotFound)
                {
                    // The 404 message is created locally because this branch never reads the
                    // response body.
                    ErrorModel error = new ErrorModel();
                    error.Message = "该讨论已删除";
                    joinmodel.ErrorMessage = error;
                    return joinmodel;
                }
                else
                {
                    if (!result.IsSuccessStatusCode)
                    {
                        return joinmodel;
                    }
                }

                joinmodel = JsonConvert.DeserializeObject<UserJoinInModel>(ret);
            }
            catch (Exception ex)
            {
                ex.ToString();
            }
            return joinmodel;
        }

        /// <summary>
        /// Closes a group. A 403 becomes a model carrying the server's error; every other status
        /// has its body deserialized as GroupCloseModel without a status check.
        /// </summary>
        public async Task<GroupCloseModel> CloseGroupAsync(string groupId)
        {
            var closemodel = new GroupCloseModel();
            try
            {
                var temp = MainURL + "/api/DiscussionGroup/Close/" + groupId;
                var result = await _client.PutAsync(temp, new StringContent(""));

                string ret = await result.Content.ReadAsStringAsync();

                if (result.StatusCode == HttpStatusCode.Forbidden)
                {
                    ErrorModel error = JsonConvert.DeserializeObject<UserJoinErrorModel>(ret).Error;
                    closemodel.ErrorMessage = error;
                    return closemodel;
                }

                closemodel = JsonConvert.DeserializeObject<GroupCloseModel>(ret);
            }
            catch (Exception ex)
            {
               
            }
            return closemodel;
        }

        /// <summary>
        /// Body-less PUT to /Quit/{groupId}. Unlike RemoveMember, it catches every exception type
        /// and returns the empty UserQuitModel.
        /// </summary>
        public UserQuitModel QuitGroup(string groupId)
        {
            var quitmodel = new UserQuitModel();
            try
            {
                HttpWebRequest myRequest = (HttpWebRequest)WebRequest.Create(MainURL + "/api/DiscussionGroup/Quit/" + groupId);
                myRequest.Method = "Put";
                myRequest.ContentLength = 0;
                AddRequestHeader(myRequest);
                HttpWebResponse response = (HttpWebResponse)myRequest.GetResponse();
                StreamReader reader = new StreamReader(response.GetResponseStream(), Encoding.UTF8);
                quitmodel = JsonConvert.DeserializeObject<UserQuitModel>(reader.ReadToEnd());

                reader.Close();
                response.Close();
            }
            catch (Exception ex)
            {
               
            }
            return quitmodel;
        }

        /// <summary>
        /// Sends a DELETE and deserializes whatever body comes back, whatever the status.
        /// </summary>
        public async Task<GroupDeleteModel> DeleteGroupAsync(string groupId)
        {
            var deletemodel = new GroupDeleteModel();
            try
            {
                var temp = MainURL + "/api/DiscussionGroup/" + groupId;
                var res = await _client.DeleteAsync(temp);
                var ret = await res.Content.ReadAsStringAsync();

                deletemodel = JsonConvert.DeserializeObject<GroupDeleteModel>(ret);
 
            }
            catch (Exception ex)
            {
                
            }
            return deletemodel;
        }

        /// <summary>
        /// Returns 0 on every call and sends no request.
        /// </summary>
        public int GetTotalCount()
        {

            return 0;
        }

        /// <summary>
        /// Fetches one page of messages synchronously. Example: ("g1", "m9", "20") requests
        /// /api/Messages?groupId=g1&amp;pageSize=20&amp;nextMessageId=m9. A null nextMessageId
        /// concatenates as empty text, giving "nextMessageId=". Values are not escaped.
        /// </summary>
        public List<MessageModel> GetHistoryChat(string groupId, string nextMessageId, string pagesize)
        {
            var talkmodel = new List<MessageModel>();
            try
            {
                HttpWebRequest myRequest = (HttpWebRequest)WebRequest.Create(MainURL + "/api/Messages" + "?" + "groupId=" + groupId + "&" + "pageSize=" + pagesize + "&" + "nextMessageId=" + nextMessageId);
                myRequest.Method = "Get";
                AddRequestHeader(myRequest);
                HttpWebResponse response = (HttpWebResponse)myRequest.GetResponse();
                StreamReader reader = new StreamReader(response.GetResponseStream(), Encoding.UTF8);
                string result = reader.ReadToEnd();
                talkmodel = JsonConvert.DeserializeObject<List<MessageModel>>(result);
                reader.Close();
                response.Close();
            }
            catch (WebException ex)
            {
                ex.ToString();
            }

            return talkmodel;
        }

        /// <summary>
        /// Same query as GetHistoryChat, sent through _client. On a non-success status the body is
        /// not read and the empty list is returned.
        /// </summary>
        public async Task<List<MessageModel>> GetHistoryChatAsync(string groupId, string nextMessageId, string pagesize)
        {
            var projectTalks = new List<MessageModel>();
            try
            {
                var url = MainURL + "/api/Messages" + "?" + "groupId=" + groupId + "&" + "pageSize=" + pagesize + "&" + "nextMessageId=" + nextMessageId;
                var res = await _client.GetAsync(url);
                if (!res.IsSuccessStatusCode)
                {
                    return projectTalks;
                }
                var ret = await res.Content.ReadAsStringAsync();
                projectTalks = JsonConvert.DeserializeObject<List<MessageModel>>(ret);
            }
            catch (Exception ex)
            {
                ex.ToString();
            }

            return projectTalks;
        }

        /// <summary>
        /// Posts a new message synchronously. Null fields are left out of the JSON, and the body is
        /// sent as UTF-8 bytes.
        /// </summary>
        public MessageModel ProjectTalkMessageCreate(MessageCreateInModel model)
        {
            var talkmodel = new MessageModel();
            try
            {
                string param = JsonConvert.SerializeObject(model,
                     new JsonSerializerSettings
                     {
                         NullValueHandling = NullValueHandling.Ignore
                     });

                HttpWebRequest myRequest = (HttpWebRequest)WebRequest.Create(MainURL + "/api/Messages");
                myRequest.Method = "Post";
                // Headers must be set before GetRequestStream. HttpWebRequest refuses header
                // changes once the request stream has been obtained, so this call has to stay
                // above it.
                AddRequestHeader(myRequest);
                byte[] bs = Encoding.GetEncoding("UTF-8").GetBytes(param);
                Stream reqStream = myRequest.GetRequestStream();
                // The whole body is written and the stream closed before GetResponse, which sends
                // the request and waits for the answer.
                reqStream.Write(bs, 0, bs.Length);
                reqStream.Close();


                HttpWebResponse response = (HttpWebResponse)myRequest.GetResponse();
                StreamReader reader = new StreamReader(response.GetResponseStream(), Encoding.UTF8);

                talkmodel = JsonConvert.DeserializeObject<MessageModel>(reader.ReadToEnd());
                reqStream.Close();
                response.Close();
            }
            catch (WebException ex)
            {
                ex.ToString();
            }

            return talkmodel;
        }

        /// <summary>
        /// Asynchronous message post with the same pattern as UpdateGroup: success parses the
        /// MessageModel, 403 attaches the error, and other outcomes return an empty model.
        /// </summary>
        public async Task<MessageModel> ProjectTalkMessageCreateAsync(MessageCreateInModel model)
        {
            var result = new MessageModel();
            try
            {
                string param = JsonConvert.SerializeObject(model,
                      new JsonSerializerSettings
                      {
                          NullValueHandling = NullValueHandling.Ignore
                      });
                var temp = MainURL + "/api/Messages";

                var res = await _client.PostAsync(temp, new StringContent(param, Encoding.UTF8, "application/json"));
                var returnValue = await res.Content.ReadAsStringAsync();
                if (res.IsSuccessStatusCode)
                {
                    result = JsonConvert.DeserializeObject<MessageModel>(returnValue);
                    return result;
                }
                if (res.StatusCode == HttpStatusCode.Forbidden)
                {
                    ErrorModel error = JsonConvert.DeserializeObject<UserJoinErrorModel>(returnValue).Error;
                    result.ErrorMessage = error;
                    return result;
                }
            }
            catch (Exception ex)
            {
                ex.ToString();
            }

            return result;
        }

        /// <summary>
        /// Edits message model.Id with a PUT. Unlike most methods here, a WebException returns null
        /// rather than an empty model.
        /// </summary>
        public MessageModel ProjectTalkMessageEdit(MessageEditInModel model)
        {
            var talkmodel = new MessageModel();
            try
            {
                string param = JsonConvert.SerializeObject(model,
                       new JsonSerializerSettings
                       {
                           NullValueHandling = NullValueHandling.Ignore
                       });

                HttpWebRequest myRequest = (HttpWebRequest)WebRequest.Create(MainURL + "/api/Messages" + "/" + model.Id);
                myRequest.Method = "Put";
                AddRequestHeader(myRequest);
                byte[] bs = Encoding.GetEncoding("UTF-8").GetBytes(param);
                Stream reqStream = myRequest.GetRequestStream();
                reqStream.Write(bs, 0, bs.Length);
                reqStream.Close();


                HttpWebResponse response = (HttpWebResponse)myRequest.GetResponse();
                StreamReader reader = new StreamReader(response.GetResponseStream(), Encoding.UTF8);
                string result = reader.ReadToEnd();

                reqStream.Close();
                response.Close();
                // The body was read into a string above, so it is parsed here after the response
                // has been closed.
                talkmodel = JsonConvert.DeserializeObject<MessageModel>(result);
            }
            catch (WebException ex)
            {
                ex.ToString();
                return null;
            }

            return talkmodel;
        }

        /// <summary>
        /// This method is synchronous and blocks on .Result. On success the model
        /// holds only default values; on 403 it carries the server's error.
        /// </summary>
        public MessageModel DeleteMessage(string messageId)
        {
            var deletemodel = new MessageModel();
            try
            {
                var temp = MainURL + "/api/Messages/" + messageId;
                var result = _client.DeleteAsync(temp).Result;

                string ret = result.Content.ReadAsStringAsync().Result;
                // Any status other than 403, success or not, returns the default model built
                // above.
                if (result.StatusCode == HttpStatusCode.Forbidden)
                {
                    ErrorModel error = JsonConvert.DeserializeObject<UserJoinErrorModel>(ret).Error;
                    deletemodel.ErrorMessage = error;
                    return deletemodel;
                }
            }
            catch (Exception ex)
            {
                
            }
            return deletemodel;
        }

        /// <summary>
        /// Posts a new tag synchronously. The header-before-stream order follows
        /// ProjectTalkMessageCreate. A WebException returns an empty UserTagsModel.
        /// </summary>
        public UserTagsModel UserTagCreate(UserTagsModel model)
        {
            var tagmodel = new UserTagsModel();
            try
            {
                string param = JsonConvert.SerializeObject(model,
                     new JsonSerializerSettings
                     {
                         NullValueHandling = NullValueHandling.Ignore
                     });

                HttpWebRequest myRequest = (HttpWebRequest)WebRequest.Create(MainURL + "/api/UserGroupTags");
                myRequest.Method = "Post";
                AddRequestHeader(myRequest);
                byte[] bs = Encoding.GetEncoding("UTF-8").GetBytes(param);
                Stream reqStream = myRequest.GetRequestStream();
                reqStream.Write(bs, 0, bs.Length);
                reqStream.Close();


                HttpWebResponse response = (HttpWebResponse)myRequest.GetResponse();
                StreamReader reader = new StreamReader(response.GetResponseStream(), Encoding.UTF8);
                tagmodel = JsonConvert.DeserializeObject<UserTagsModel>(reader.ReadToEnd());

                reqStream.Close();
                response.Close();
            }
            catch (WebException ex)
            {
                ex.ToString();
            }

            return tagmodel;
        }

        /// <summary>
        /// Deletes a tag through its own HttpClient, not the factory. AddClientHeader gives it the
        /// usual headers, but it keeps HttpClient's default timeout instead of 10 seconds. The
        /// status and body are not examined, and exceptions are swallowed, so the caller learns
        /// nothing of the outcome.
        /// </summary>
        public async Task UserTagDelete(long tagid)
        {
            try
            {
                var temp = MainURL +  "/api/UserGroupTags/" + tagid.ToString();
                using (HttpClient client = new HttpClient())
                {
                    AddClientHeader(client);
                    HttpResponseMessage response = await client.DeleteAsync(temp);
                    string feedback = await response.Content.ReadAsStringAsync();
                }
            }
            catch (Exception ex)
            {
            }
        }
        /// <summary>
        /// Lists the current user's tags synchronously. A WebException returns the empty list.
        /// </summary>
        public List<UserTagsModel> GetMyTags()
        {
            var tags = new List<UserTagsModel>();
            try
            {
                HttpWebRequest myRequest = (HttpWebRequest)WebRequest.Create(MainURL + "/api/UserGroupTags/UserTags");
                myRequest.Method = "Get";
                AddRequestHeader(myRequest);
                HttpWebResponse response = (HttpWebResponse)myRequest.GetResponse();
                StreamReader reader = new StreamReader(response.GetResponseStream(), Encoding.UTF8);
                string result = reader.ReadToEnd();
                tags = JsonConvert.DeserializeObject<List<UserTagsModel>>(result);
                reader.Close();
                response.Close();
            }
            catch (WebException ex)
            {
                ex.ToString();
            }

            return tags;
        }

        /// <summary>
        /// Example: id 5 requests /api/UserGroupTags/?id=5, with the id in the query string after a
        /// trailing slash.
        /// </summary>
        public UserTagsModel GetTagsById(int id)
        {
            var result = new UserTagsModel();
            try
            {
                HttpWebRequest myRequest = (HttpWebRequest)WebRequest.Create(MainURL + "/api/UserGroupTags/" + "?id=" + id.ToString());
                myRequest.Method = "Get";
                AddRequestHeader(myRequest);
                HttpWebResponse response = (HttpWebResponse)myRequest.GetResponse();
                StreamReader reader = new StreamReader(response.GetResponseStream(), Encoding.UTF8);
                string infos = reader.ReadToEnd();
                result = JsonConvert.DeserializeObject<UserTagsModel>(infos);

                reader.Close();
                response.Close();
            }
            catch (WebException ex)
            {
                ex.ToString();
            }

            return result;
        }

        /// <summary>
        /// Uploads one local file in two steps: ask the file service for an upload policy, then
        /// post a multipart form with that policy and the file to the policy's Host. A blank path,
        /// a missing file, a non-200 answer or any exception all return null.
        /// </summary>
        public async Task<GroupAttachModel> UploadFile(string filePath)
        {
            try
            {
                if (string.IsNullOrWhiteSpace(filePath))
                    return null;

                if (!File.Exists(filePath))
                    return null;

                // Only the file name is sent for the policy. Example: "C:\\docs\\a.pdf" gives
                // "a.pdf".
                var filename = Path.GetFileName(filePath);

                // If the policy comes back null, reading filepolicy.Host below throws, and the
                // catch turns that into a null result.
                var filepolicy = await GetFileUploadPolicyAsync(filename);

                var restclient = new RestClient(filepolicy.Host);
                var request = new RestRequest(Method.POST);
                // The form fields carry the key, policy, access id and signature exactly as the
                // policy returned them.
                request.AddParameter("key", filepolicy.ObjectKey);
                request.AddParameter("policy", filepolicy.Policy);
                request.AddParameter("OSSAccessKeyId", filepolicy.AccessId);
                request.AddParameter("signature", filepolicy.Signature);
                // The value "200" matches the check below, which treats only an OK status as a
                // successful upload.
                request.AddParameter("success_action_status", "200");
                request.AddFile("file", filePath);
                var response = await restclient.ExecuteAsync(request);
                if (response.StatusCode != HttpStatusCode.OK)
                    return null;

                // The object key from the policy is passed back so callers can later ask for an
                // access URL for the stored file.
                return new GroupAttachModel
                {
                    ObjectId = "33DD28F3-374A-43A0-B857-DB7A0231E32B",
                    Name = filename,
                    OriginObjectKey = filepolicy.ObjectKey
                };
            }
            catch (Exception ex)
            {
                return null;
            }
        }

        /// <summary>
        /// Uploads one file at a time, in order. Failed uploads are left out, so the result can be
        /// shorter than the input and its positions need not line up with it. A null input returns
        /// an empty list.
        /// </summary>
        public async Task<List<GroupAttachModel>> UploadFiles(IEnumerable<string> filePaths)
        {
            var result = new List<GroupAttachModel>();

            if (filePaths == null)
                return result;

            foreach (var filePath in filePaths)
            {
                var file = await UploadFile(filePath);
                if (file != null)
                    result.Add(file);
            }
            return result;
        }

        /// <summary>
        /// Returns the raw body of the access-url call. A blank key gives null, and a failure gives
        /// an empty string, so there are three distinct outcomes. The key is not escaped.
        /// </summary>
        public string GetFileOssPath(string objectKey)
        {
            if (string.IsNullOrWhiteSpace(objectKey))
                return null;

            string accessUrl = string.Empty;
            try
            {

                HttpWebRequest myRequest = (HttpWebRequest)WebRequest.Create(FileURL + "/api/file/access-url?" + "objectKey=" + objectKey);
                myRequest.Method = "Get";
                AddRequestHeader(myRequest);
                HttpWebResponse response = (HttpWebResponse)myRequest.GetResponse();
                StreamReader reader = new StreamReader(response.GetResponseStream(), Encoding.UTF8);
                accessUrl = reader.ReadToEnd();

                reader.Close();
                response.Close();

            }
            catch (Exception ex)
            {
            }

            return accessUrl;
        }

        /// <summary>
        /// Asynchronous version of GetFileOssPath with the same three outcomes. Only a 200 status
        /// returns the body.
        /// </summary>
        public async Task<string> GetFileOssPathAsync(string objectKey)
        {
            if (string.IsNullOrWhiteSpace(objectKey))
                return null;

            string accessUrl = string.Empty;
            try
            {

                var url = FileURL + "/api/file/access-url?" + "objectKey=" + objectKey;

                HttpResponseMessage res = await _client.GetAsync(url);

                if (res.StatusCode == HttpStatusCode.OK)
                {
                    return await res.Content.ReadAsStringAsync();
                }
            }
            catch (Exception ex)
            {

            }

            return accessUrl;
        }

        /// <summary>
        /// Returns the body text for file id on a 200 status; any other status, or any exception,
        /// returns an empty string.
        /// </summary>
        public async Task<string> GetDwgFileViewTokenAsync(string id)
        {

            try
            {
                var url = FileURL + "/api/file/bimface-view-token/" + id;

                HttpResponseMessage res = await _client.GetAsync(url);

                if (res.StatusCode == HttpStatusCode.OK)
                {
                    return await res.Content.ReadAsStringAsync();
                }
            }
            catch (Exception ex)
            {

            }

            return string.Empty;
        }

        /// <summary>
        /// Streams a URL into a local file and returns the same path it was given.
        /// </summary>
        public string DownloadAudio(string url, string path)
        {
            // There are no headers and no try block here, so failures reach the caller.
            // FileMode.Create overwrites any existing file at path.
            // The response and both streams are closed even when a read or write throws.
            using (HttpWebResponse response = (HttpWebRequest.Create(url) as HttpWebRequest).GetResponse() as HttpWebResponse)
            using (Stream sm = response.GetResponseStream())
            using (Stream sm1 = new FileStream(path, FileMode.Create))   //文件存储位置
            {
                byte[] read = new byte[1024];
                // Reads up to 1024 bytes at a time and writes each piece at once, so the whole
                // file is never held in memory; a Read result of 0 ends the loop.
                int realReadLen = sm.Read(read, 0, read.Length);

                while (realReadLen > 0)
                {
                    sm1.Write(read, 0, realReadLen);
                    realReadLen = sm.Read(read, 0, read.Length);

                }
            }

            return path;
        }

        /// <summary>
        /// Asks for an access URL by file path rather than object key. Failures return an empty
        /// string, and the path is not escaped.
        /// </summary>
        public string GetAccessUrl(string filepath)
        {
            string accessUrl = string.Empty;
            try
            {

                HttpWebRequest myRequest = (HttpWebRequest)WebRequest.Create(FileURL + "/api/file/access-url" + "?" + "filePath=" + filepath);
                myRequest.Method = "Get";
                AddRequestHeader(myRequest);
                HttpWebResponse response = (HttpWebResponse)myRequest.GetResponse();
                StreamReader reader = new StreamReader(response.GetResponseStream(), Encoding.UTF8);
                accessUrl = reader.ReadToEnd();

                reader.Close();
                response.Close();

            }
            catch (WebException ex)
            {
                ex.ToString();
            }

            return accessUrl;
        }
        /// <summary>
        /// Synchronous policy request. bool.ToString gives "True" or "False", so ("a.txt", true)
        /// sends isTemp=True, while GetFileUploadPolicyAsync sends "true" and escapes the name.
        /// </summary>
        public FileAccessModel GetUploadPolicy(string filename, bool istemp)
        {
            var model = new FileAccessModel();
            try
            {

                HttpWebRequest myRequest = (HttpWebRequest)WebRequest.Create(FileURL + "/api/file/upload-policy" + "?" + "fileName=" + filename + "&" + "isTemp=" + istemp.ToString());
                myRequest.Method = "Get";
                AddRequestHeader(myRequest);
                HttpWebResponse response = (HttpWebResponse)myRequest.GetResponse();
                StreamReader reader = new StreamReader(response.GetResponseStream(), Encoding.UTF8);
                var infos = reader.ReadToEnd();
                model = JsonConvert.DeserializeObject<FileAccessModel>(infos);

                reader.Close();
                response.Close();
            }
            catch (WebException ex)
            {
                ex.ToString();
            }

            return model;
        }

        /// <summary>
        /// Fetches one file's record from /api/file/{fileId}. A WebException returns an empty
        /// GroupAttachModel.
        /// </summary>
        public GroupAttachModel GetFileIfo(string fileId)
        {
            var result = new GroupAttachModel();
            try
            {

                HttpWebRequest myRequest = (HttpWebRequest)WebRequest.Create(FileURL + "/api/file/" + fileId);
                myRequest.Method = "Get";
                AddRequestHeader(myRequest);
                HttpWebResponse response = (HttpWebResponse)myRequest.GetResponse();
                StreamReader reader = new StreamReader(response.GetResponseStream(), Encoding.UTF8);
                var res = reader.ReadToEnd();
                result = JsonConvert.DeserializeObject<GroupAttachModel>(res);

                reader.Close();
                response.Close();
            }
            catch (WebException ex)
            {
                ex.ToString();
            }

            return result;
        }

        /// <summary>
        /// Lists the file records linked to one object id. A WebException returns the empty list.
        /// </summary>
        public List<GroupAttachModel> GetObjectListById(string objectid)
        {
            var result = new List<GroupAttachModel>();
            try
            {

                HttpWebRequest myRequest = (HttpWebRequest)WebRequest.Create(FileURL + "/api/file/by-object-id/" + objectid);
                myRequest.Method = "Get";
                AddRequestHeader(myRequest);
                HttpWebResponse response = (HttpWebResponse)myRequest.GetResponse();
                StreamReader reader = new StreamReader(response.GetResponseStream(), Encoding.UTF8);
                var res = reader.ReadToEnd();
                result = JsonConvert.DeserializeObject<List<GroupAttachModel>>(res);

                reader.Close();
                response.Close();
            }
            catch (WebException ex)
            {
                ex.ToString();
            }

            return result;
        }
        /// <summary>
        /// Fetches several file records in one GET, using the same list-to-query pattern as
        /// GetMemberInfo.
        /// </summary>
        public List<GroupAttachModel> GetFileListByIds(List<string> fileids)
        {
            var result = new List<GroupAttachModel>();
            try
            {
                // This follows the same pattern as GetMemberInfo: ["1","2"] gives
                // "?fileIds=1&fileIds=2". An empty list throws ArgumentOutOfRangeException past
                // the WebException handler. The caller's list is left as it was.
                var url = FileURL + "/api/file/list?" + "fileIds" + "=" + fileids[0];
                for (int i = 1; i < fileids.Count; i++)
                {
                    url = url + "&" + "fileIds=" + fileids[i];
                }

                HttpWebRequest myRequest = (HttpWebRequest)WebRequest.Create(url);
                myRequest.Method = "Get";
                AddRequestHeader(myRequest);
                HttpWebResponse response = (HttpWebResponse)myRequest.GetResponse();
                StreamReader reader = new StreamReader(response.GetResponseStream(), Encoding.UTF8);
                var res = reader.ReadToEnd();
                result = JsonConvert.DeserializeObject<List<GroupAttachModel>>(res);

                reader.Close();
                response.Close();
            }
            catch (WebException ex)
            {
                ex.ToString();
            }

            return result;
        }

        /// <summary>
        /// Downloads url into Localmidpath first and moves it to localpath once the body is
        /// complete. The catch only rethrows, so every failure reaches the caller, and those from
        /// the blocking .Result calls arrive wrapped in AggregateException.
        /// </summary>
        public void DownloadDoc(string url, string Localmidpath, string localpath)
        {
            try
            {
                // Its own client has a 5-minute timeout for large files and sends only the
                // Authorization header, not the version headers.
                using (HttpClient client = new HttpClient())
                {
                    var httpRequestMessage = new HttpRequestMessage()
                    {
                        RequestUri = new Uri(url)
                    };
                    client.Timeout = TimeSpan.FromMinutes(5);

                    httpRequestMessage.Headers.Add("Authorization", Tokken.Mytokken);


                    //发送get请求
                    var response = client.SendAsync(httpRequestMessage, HttpCompletionOption.
                                    ResponseHeadersRead).Result;
                    // An error status throws here, so its body is never saved as the file.
                    response.EnsureSuccessStatusCode();
                    var totalSize = response.Content.Headers.ContentLength;

                    //响应内容范围
                    var rangeInfo = response.Content.Headers.ContentRange;

                    if (rangeInfo != null)
                    {
                        //响应内容总大小
                        var rangeTotalsize = rangeInfo.Length;
                    }

                    using (Stream httpClientStream = response.Content.ReadAsStreamAsync().Result)
                    {
                        // Each read takes up to 1024000 bytes. Example: a 2500000-byte body takes
                        // three writes of up to that size, then a read of 0 ends the loop.
                        int size = 1024000;
                        byte[] buffer = new byte[size];

                        var temptime = DateTime.Now.Second;

                        // A partial file left by an earlier failed download is removed first.
                        File.Delete(Localmidpath);

                        while (true)
                        {
                            int Count = httpClientStream.Read(buffer, 0, size);
                            if (Count == 0)
                            {
                                break;
                            }

                            // The intermediate file is reopened in Append mode for every chunk, so
                            // each chunk lands after the previous one.
                            using (FileStream fs1 = new FileStream(Localmidpath, FileMode.Append,
                                                        FileAccess.Write))
                            {
                                fs1.Write(buffer, 0, Count);
                            }
                        }
                        var myfile = new System.IO.FileInfo(Localmidpath);

                        // Moving only after the loop means the final path appears only once the
                        // whole body has been written. FileInfo.MoveTo throws if the final path
                        // already exists; that exception reaches the caller, and the intermediate
                        // file stays where it is until the next download removes it.
                        myfile.MoveTo(localpath);
                    }
                }
            }
            catch (Exception ex)
            {
                throw;
            }
        }

        #endregion

        #region UploadFileHelpMethod
        /// <summary>
        /// Sends the file name through Uri.EscapeDataString, so "a b.pdf" becomes "a%20b.pdf".
        /// There is no try block and the status is not checked: errors propagate, and UploadFile
        /// catches them.
        /// </summary>
        private async Task<FileUploadPolicy> GetFileUploadPolicyAsync(string fileName)
        {
            if (string.IsNullOrWhiteSpace(fileName))
                return null;

            var temp = FileURL + "/api/file/upload-policy" + "?" + "fileName=" + Uri.EscapeDataString(fileName) + "&" + "isTemp=true";

            var res = await _client.GetAsync(temp);

            var ret = await res.Content.ReadAsStringAsync();

            return JsonConvert.DeserializeObject<FileUploadPolicy>(ret);
        }

        #endregion

        #region AddHeadersMethod

        /// <summary>
        /// Adds the four standard headers to the given client and returns that same client. The
        /// Authorization value is whatever Tokken.Mytokken holds at this moment. Calling it twice
        /// on one client adds each header twice, which is why _client calls it once per new client.
        /// </summary>
        public HttpClient AddClientHeader(HttpClient client)
        {
            client.DefaultRequestHeaders.Add("Authorization", Tokken.Mytokken);
            client.DefaultRequestHeaders.Add("apiVersion", ApiVersion);
            client.DefaultRequestHeaders.Add("platformVersion", PlatformVersion);
            client.DefaultRequestHeaders.Add("platform", Platform);

            return client;
        }
        /// <summary>
        /// Applies the shared settings to a synchronous request: a JSON content type even on GETs,
        /// at most one automatic redirect, and the same four headers as AddClientHeader. For
        /// requests with a body it must run before GetRequestStream.
        /// </summary>
        public HttpWebRequest AddRequestHeader(HttpWebRequest myRequest)
        {
            myRequest.ContentType = "application/json";
            myRequest.MaximumAutomaticRedirections = 1;
            myRequest.AllowAutoRedirect = true;
            // A synchronous call waits at most 10 seconds for the answer, as _client does.
            myRequest.Timeout = (int)TimeSpan.FromSeconds(10).TotalMilliseconds;
            myRequest.Headers.Add("Authorization", Tokken.Mytokken);
            myRequest.Headers.Add("apiVersion", ApiVersion);
            myRequest.Headers.Add("platformVersion", PlatformVersion);
            myRequest.Headers.Add("platform", Platform);

            return myRequest;
        }

        #endregion

    }
}
