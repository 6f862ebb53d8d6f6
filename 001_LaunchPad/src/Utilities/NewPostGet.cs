/*
 * Wraps the chat server's HTTP API as static methods. Each one builds a single request, blocks
 * until the reply arrives, and turns it into a model, a bitmap, a file on disk or nothing.
 * LoginWeb must run first: it posts the credentials, stores the returned session data in
 * AppSession and the static model holders, and copies the reply's Token property into
 * Tokken.Mytokken. Every later request sends that token unchanged as its Authorization header to
 * GlobalVariable.serviceadress. Most calls use HttpWebRequest, catch WebException and hand back a
 * fresh default object, an empty list or nothing, so an error status or a lost connection is
 * silent to the caller. The downloads and the upload use HttpClient and let failures propagate,
 * and GetPic uses RestSharp.
 */
using LaunchPad.Model;
using LocalUpdater.Model;
using Newtonsoft.Json;
using RestSharp;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Security.AccessControl;
using System.Security.Principal;
using System.Text;
using System.Windows;
using System.Windows.Media.Imaging;

namespace LaunchPad.Utilities
{
    /// <summary>
    /// The class declares no fields of its own: all shared data lives in Tokken, LoginUser,
    /// UserLogined, AppSession and GlobalVariable. Once LoginWeb has set the token, the other
    /// methods can be called in any order.
    /// </summary>
    public class NewPostGet
    {
        #region 根据用户名密码进 行登陆
        /// <summary>
        /// Posts the credentials to url plus the login path and blocks for the reply. Unlike the
        /// other methods it catches nothing, so a network failure, an error status (which
        /// HttpWebRequest raises as WebException) or an unparsable body reaches the caller. Such an
        /// error, thrown before the reply is parsed, leaves the session values of any earlier login
        /// in place.
        /// </summary>
        public static void LoginWeb(string username, string pwd, string url)
        {
            //使用POST请求用户信息,传递为json格式 同时获得返回的token
            StringWriter sw = new StringWriter();
            // JsonTextWriter escapes quotes and control characters in the values, so the body is
            // always a valid object such as {"UserName":"u","Password":"p"}, even when the
            // password contains a quote.
            JsonTextWriter writer1 = new JsonTextWriter(sw);
            writer1.WriteStartObject();
            writer1.WritePropertyName("UserName");
            writer1.WriteValue(username);
            writer1.WritePropertyName("Password");
            writer1.WriteValue(pwd);
            writer1.WriteEndObject();
            string pJsonData = sw.ToString();
            // The login path is appended to the url argument, not to GlobalVariable.serviceadress.
            // All later requests use GlobalVariable.serviceadress, which this method does not set.
            var request1 = (HttpWebRequest)WebRequest.Create(url + "/api/Login/WeChatOpenPlatform");
            CookieContainer cookies = new CookieContainer();
            request1.Method = "Post";//请求方式为post 
            request1.ContentType = "application/json";//其他选项为默认
            // At most one redirect is followed for this request.
            request1.MaximumAutomaticRedirections = 1;
            request1.AllowAutoRedirect = true;
            // -1 is Timeout.Infinite: GetRequestStream and GetResponse block until the server
            // answers or the connection fails.
            request1.Timeout = -1;
            request1.CookieContainer = cookies;
            // The JSON text is sent as UTF-8 bytes, matching the application/json content type set
            // above.
            byte[] bs = Encoding.GetEncoding("UTF-8").GetBytes(pJsonData);
            Stream reqStream = request1.GetRequestStream();
            reqStream.Write(bs, 0, bs.Length);//参数以二进制格式发送请求
            reqStream.Close();
            // Blocks until the status line and headers arrive. Any status of 400 or above throws
            // WebException here, before any session value is touched.
            var response1 = (HttpWebResponse)request1.GetResponse();

            //将返回的Cookies加入容器
            foreach (Cookie cookie in response1.Cookies)
            {
                // Cookies from the login reply are collected into the container attached to this
                // request.
                cookies.Add(cookie);
            }

            var stream1 = response1.GetResponseStream();
            var sr = new StreamReader(stream1, Encoding.UTF8);
            string strs = sr.ReadToEnd();
            // The same body is parsed twice: here into a dynamic object for the Token scan below,
            // and again by LoginResult.ParseResult for the typed fields.
            dynamic loginJson = JsonConvert.DeserializeObject<Object>(strs);
            reqStream.Close();
            response1.Close();
            LoginResult myresult = LoginResult.ParseResult(strs);
            // The token is stored in AppSession under the key "Token". The filled User model goes
            // under "User" a few lines later, so readers must use these exact strings.
            AppSession.Create()["Token"] = myresult.Token;
            // Exactly eight fields of the login result are copied into the User model. Any other
            // field the result carries is not kept in the session.
            User model = new User();
            model.Organization = myresult.Organization;
            model.UserId = myresult.UserId;
            model.UserName = myresult.Name;
            model.FirstName = myresult.FirstName;
            model.LastName = myresult.LastName;
            model.HasAvatar = myresult.HasAvatar;
            model.AvatarColor = myresult.AvatarColor;
            model.ServerSetting = myresult.ServerSetting;

            // These static holders are what the rest of the program reads without going through
            // AppSession.
            Model.Tokken.LoginUserName = myresult.Name;
            // LastName is followed directly by FirstName with no separator, e.g. LastName "L" and
            // FirstName "F" give "LF".
            Model.LoginUser.UserName = myresult.LastName + myresult.FirstName;
            Model.UserLogined.UserID = myresult.UserId;

            // The model is stored only after all eight fields are set, so a reader of "User" never
            // sees a half-filled object from this call.
            AppSession.Create()["User"] = model;

            #region 读取body里面token
            // Scans the top-level properties of the reply for one named exactly "Token"; the
            // comparison is case-sensitive. If the reply has no such property, Tokken.Mytokken
            // keeps its previous value, and later requests go out with that old header.
            foreach (var item in loginJson)
            {
                if (item.Name == "Token")
                {

                    // For a JSON string value, ToString yields the bare text without quotes. That
                    // text becomes the Authorization value of every later request.
                    Model.Tokken.Mytokken = item.Value.ToString();
                }
            }
            #endregion
        }
        #region 请求项目列表 添加header授权 通过LIST方法返回
        /// <summary>
        /// Fetches the groups of the logged-in user, who is identified only by the Authorization
        /// token. A WebException yields the empty list below, and a body that is the JSON literal
        /// null yields null. A body that is not JSON throws a JsonException, which the catch does
        /// not cover.
        /// </summary>
        public static List<ProjectTalkGroupGetMyGroupOut> GetMyProjects()
        {
            List<ProjectTalkGroupGetMyGroupOut> listProject = new List<ProjectTalkGroupGetMyGroupOut>();

            try
            {
                var request2 = (HttpWebRequest)WebRequest.Create(GlobalVariable.serviceadress + "/api/ProjectTalkGroup/GetMyGroups");
                request2.Method = "Get";
                request2.ContentType = "application/json";//其他选项为默认
                request2.MaximumAutomaticRedirections = 1;
                request2.AllowAutoRedirect = true;
                request2.Timeout = -1;
                // The token is sent verbatim as the header value. No scheme prefix is added here,
                // so Tokken.Mytokken must already hold the exact form the server expects.
                request2.Headers.Add("Authorization", Tokken.Mytokken);
                // HttpWebRequest turns any status of 400 or above into a WebException. A rejected
                // token therefore lands in the catch and produces an empty list, not an error.
                var response2 = (HttpWebResponse)request2.GetResponse();
                var stream2 = response2.GetResponseStream();
                var sr2 = new StreamReader(stream2, Encoding.UTF8);
                string str2 = sr2.ReadToEnd();
                #region 反序列化返回成string
                // The reply must be a JSON array, and its order is kept as the server sent it.
                listProject = JsonConvert.DeserializeObject<List<ProjectTalkGroupGetMyGroupOut>>(str2);

                #endregion

                // Closing the reader also closes the response stream. Closing the response then
                // releases the connection for the next request.
                sr2.Close();
                response2.Close();
            }

            
            catch (WebException ex)
            {
                // The exception is only turned into a string and dropped, so a failure and a user
                // with no groups both return an empty list.
                ex.ToString();
            }
            return listProject;

        }

        #endregion
        #region  根据获取的项目id查询项目信息
        /// <summary>
        /// Fetches one group by its id. On a WebException it returns a new, unpopulated
        /// ProjectTalkGroupGetOut rather than null, so callers cannot use a null check to detect
        /// failure.
        /// </summary>
        public static ProjectTalkGroupGetOut ProjectTalkGet(string projectid)
        {
            ProjectTalkGroupGetOut listitem = new ProjectTalkGroupGetOut();
            try
            {
                // projectid is appended as a raw path segment, e.g. "42" gives
                // .../api/ProjectTalkGroup/Get/42, so it must already be valid in a URL path.
                var request2 = (HttpWebRequest)WebRequest.Create(GlobalVariable.serviceadress + "/api/ProjectTalkGroup/Get/" + projectid);
                request2.Method = "Get";
                request2.ContentType = "application/json";//其他选项为默认
                request2.MaximumAutomaticRedirections = 1;
                request2.AllowAutoRedirect = true; request2.Timeout = -1;
                request2.Headers.Add("Authorization", Tokken.Mytokken);
                var response2 = (HttpWebResponse)request2.GetResponse();
                var stream2 = response2.GetResponseStream();
                var sr2 = new StreamReader(stream2, Encoding.UTF8);
                string str2 = sr2.ReadToEnd();

                // A body that is not valid JSON throws here; only WebException is caught below.
                listitem = JsonConvert.DeserializeObject<ProjectTalkGroupGetOut>(str2);


                sr2.Close();
                response2.Close();
            }
            catch (WebException ex)
            {
                ex.ToString();
            }
            return listitem;
        }
        #endregion
        #region 获取项目里面聊天列表
        /// <summary>
        /// 获取聊天列表
        /// </summary>
        public static List<ProjectTalkMessageModel> GetHistoryChat(string groupId, string nextMessageId, string pagesize)
        {
            // Starts empty so that a failed request still returns a usable list instead of null.
            List<ProjectTalkMessageModel> listitem = new List<ProjectTalkMessageModel>();
            try
            {
                // groupId "7", pagesize "20" and nextMessageId "105" give
                // ...GetPageList?groupId=7&pageSize=20&nextMessageId=105. All three are inserted
                // unescaped, and an empty nextMessageId still sends the key with no value.
                var request2 = (HttpWebRequest)WebRequest.Create(GlobalVariable.serviceadress + "/api/ProjectTalkMessage/GetPageList?groupId=" + groupId + "&pageSize=" + pagesize + "&nextMessageId=" + nextMessageId);
                request2.Method = "Get";
                request2.ContentType = "application/json";//其他选项为默认
                request2.MaximumAutomaticRedirections = 1;
                request2.AllowAutoRedirect = true;
                request2.Timeout = -1;
                request2.Headers.Add("Authorization", Tokken.Mytokken);
                var response2 = (HttpWebResponse)request2.GetResponse();
                var stream2 = response2.GetResponseStream();
                var sr2 = new StreamReader(stream2, Encoding.UTF8);
                string str2 = sr2.ReadToEnd();

                // The page comes back as a JSON array; the method does no sorting, filtering or
                // merging with earlier pages.
                listitem = JsonConvert.DeserializeObject<List<ProjectTalkMessageModel>>(str2);

                sr2.Close();
                response2.Close();
            }
            catch (WebException ex)
            {
                ex.ToString();
            }
            return listitem;
        }
        #endregion
        #region 返回FileInfos对象
        /// <summary>
        /// upload文件到服务器
        /// </summary>
        /// <param name="groupId"></param>
        /// <param name="localpath"></param>
        /// <returns></returns>
        public static FileInfos DashBoardFileUpload(string groupId, string localpath)
        {
            // flist is the fallback result. It is returned unpopulated only when a WebException is
            // caught, because the HttpClient path either returns its own parsed object or throws.
            FileInfos flist = new FileInfos();
            //定义请求地址和参数
            string url = GlobalVariable.serviceadress + "/api/Files/UploadFile?groupId=" + groupId;
            // A one-element array, so the loop below runs once. The return inside it ends the
            // method on that first file anyway.
            string[] fileArray = new string[] { localpath };
            // Takes the text after the last backslash: "C:\docs\plan.pdf" gives "plan.pdf". With
            // no backslash, LastIndexOf returns -1, so the whole path is kept. This name is the
            // one the HttpClient upload sends.
            string filename = localpath.Substring(localpath.LastIndexOf("\\") + 1);
            HttpWebRequest request2 = null;
            try
            {
                //设置【Form表单】的边界值
                string boundary = "---------------------------" + DateTime.Now.Ticks.ToString("x");
                // The boundary ends in the current tick count in hex; e.g. a count of 4095 would
                // give the suffix "fff". These bytes are written only into request2's stream.
                byte[] boundarybytes = System.Text.Encoding.ASCII.GetBytes("\r\n--" + boundary + "\r\n");
                //发起请求
                request2 = (HttpWebRequest)WebRequest.Create(GlobalVariable.serviceadress + "/api/Files/UploadFile?groupId=" + groupId);
                request2.Method = "Post";//请求方式为post 
                request2.ContentType = "application/json";//其他选项为默认
                request2.MaximumAutomaticRedirections = 1;
                request2.AllowAutoRedirect = true;
                request2.Timeout = -1;
                request2.Headers.Add("Authorization", Tokken.Mytokken);
                // Opening the request stream already connects to the server. A connection failure
                // here is a WebException and ends in the message box below.
                using (Stream stream = request2.GetRequestStream())//连接HTTP发送请求FORM表单
                {
                    //循环【多文件】循环发送到服务器，
                    //Form表单模版
                    string formdatatemplate = "Content-Disposition: form-data; name=\"{0}\"; filename=\"{1}\"\r\n" +
                                          "Content-Type: application/octet-stream\r\n\r\n";
                    for (int i = 0; i < fileArray.Length; i++)
                    {
                        // Each part written to request2's stream starts with CRLF, two dashes and
                        // the boundary.
                        stream.Write(boundarybytes, 0, boundarybytes.Length);

                        //发送Form表单file头部【文件名】
                        string header = string.Format(formdatatemplate, "file" + i, Path.GetFileName(fileArray[i]));//文件名
                        // The part is named "file0" for the first file, and Path.GetFileName
                        // strips the directory from its file name.
                        byte[] headerbytes = System.Text.Encoding.UTF8.GetBytes(header);//需要发送的文件名
                        stream.Write(headerbytes, 0, headerbytes.Length);
                        // FileShare.ReadWrite lets the file be read while another program holds it
                        // open for writing. A lock that allows no sharing makes File.Open throw an
                        // IOException, which is not a WebException and so propagates to the
                        // caller.
                        using (FileStream fileStream = File.Open(fileArray[i], FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                        {
                            // 创建文件流对象
                            byte[] bytes = new byte[fileStream.Length];
                            //读取文件流中的所有数据
                            fileStream.Read(bytes, 0, (int)(fileStream.Length));
                            #region 使用 httpclient 上传
                            // An error status, a timeout or a body that does not parse reaches
                            // the caller as an exception.
                            try
                            {
                                // The actual upload: the whole file, already held in memory,
                                // becomes a single part of a new multipart body. Only the part's
                                // content-disposition and file name are set in this method.
                                MultipartFormDataContentEx content = new MultipartFormDataContentEx();
                                ByteArrayContentEx fileContent = new ByteArrayContentEx(bytes);
                                fileContent.Headers.ContentDisposition = new ContentDispositionHeaderValue("form-data")
                                {
                                    FileName = filename
                                };
                                // The disposition set above carries a file name but no name
                                // parameter.
                                content.Add(fileContent);
                                using (HttpClient client = new HttpClient())
                                {
                                    // The token goes on this client's default headers, since this
                                    // request is separate from request2.
                                    client.DefaultRequestHeaders.Add("Authorization", Tokken.Mytokken);
                                    // Eight minutes, longer than the five the downloads use.
                                    // PostAsync waits for the full reply body, so this limit
                                    // covers both sending the file and reading the answer.
                                    client.Timeout = TimeSpan.FromMinutes(8);
                                    // A send failure or a timeout surfaces from .Result as an
                                    // AggregateException. A non-2xx status then makes
                                    // EnsureSuccessStatusCode throw HttpRequestException before
                                    // any body is parsed.
                                    using (var stream1 = client.PostAsync(url, content).Result.EnsureSuccessStatusCode().Content.ReadAsStreamAsync().Result)
                                    {
                                        // StreamReader without an encoding reads UTF-8 and honours
                                        // a byte order mark. Returning here runs the finally below
                                        // before the caller receives flist.
                                        flist = JsonConvert.DeserializeObject<FileInfos>(new StreamReader(stream1).ReadToEnd());
                                        return flist;
                                    }
                                }
                            }

                            catch
                            {
                                throw;
                            }
                            #endregion
                        }

                    }
                }
            }
            catch (WebException)
            {
                // Reached only for a WebException, which here can come from request2, e.g. when
                // GetRequestStream cannot connect. The user is told the document is in use and
                // asked to close it, and the empty flist is returned.
                MessageBox.Show("文档已被使用 请先关闭文档");
            }
            finally
            {
                // The form request is never sent; aborting it releases its connection.
                request2?.Abort();
            }


            return flist;
        }
        #endregion
        /// <summary>
        /// 判断指定文件是否存在、被打开
        /// </summary>
        public static bool IsFileInUse(string fileName)
        {
            // Starts as true, so any failure to open the file exclusively, whatever its cause,
            // reports the file as in use.
            bool inUse = true;

            if (File.Exists(fileName))
            {
                FileStream fs = null;
                try
                {
                    // FileShare.None fails if any other handle is open on the file, even a
                    // read-only one. It also fails on denied access, and that is reported the same
                    // way.
                    fs = new FileStream(fileName, FileMode.Open, FileAccess.Read, FileShare.None);
                    inUse = false;
                }
                catch (Exception ex)
                {
                    // The reason is only written to the console, so a permission error and a
                    // genuine lock both give true.
                    Console.WriteLine(ex.Message);
                }
                finally
                {
                    // The exclusive handle is closed at once, so false only means the file was
                    // free at that instant.
                    if (fs != null)
                        fs.Close();
                }
                return inUse;//true表示正在使用,false没有使用
            }
            else
            {
                // A missing file counts as not in use, so a caller that opens the file after a
                // false result must still handle its absence.
                return false;//文件不存在则返回false
            }
        }

        #region 获取图片方法 相关附件下load 用 RestSharp 来做
        /// <summary>
        /// Returns the decoded image, or a new, empty BitmapImage when the status is unsuccessful
        /// or a WebException occurs. When the bytes do not decode, ByteArrayToBitmapImage makes the
        /// result null.
        /// </summary>
        public static BitmapImage GetPic(string groupId, string attachmentId)
        {
            BitmapImage emptyImage = new BitmapImage();

            try
            {
                // The query order here is attachmentId then groupId, and both are inserted
                // unescaped.
                var client = new RestClient(GlobalVariable.serviceadress + "/api/Files/GetFile?attachmentId=" + attachmentId + "&groupId=" + groupId);
                client.Timeout = -1;
                var request = new RestRequest(Method.GET);
                request.AddHeader("Authorization", Tokken.Mytokken);

                // DownloadData sends the request and returns the raw body. Execute then sends the
                // same request a second time, so the image comes from the first reply and the
                // success check from the second.
                Byte[] result = client.DownloadData(request);
                var response = client.Execute(request);
                if (!response.IsSuccessful)
                {
                    // This BitmapImage was never initialized, so it holds no pixels.
                    return emptyImage;
                }

                // A reply that is successful but not an image gives null here, not the empty
                // image.
                return ByteArrayToBitmapImage(result);
            }
            catch (WebException ex)
            {
                ex.ToString();
            }

            return emptyImage;
        }
        #region byte转image

        /// <summary>
        /// Decodes the bytes into a BitmapImage. Any failure, including a null array (which the
        /// MemoryStream constructor rejects) or data that is not an image, yields null instead of
        /// an exception.
        /// </summary>
        public static BitmapImage ByteArrayToBitmapImage(byte[] bytearray)
        {
            BitmapImage bmp = null;

            try
            {

                bmp = new BitmapImage();

                bmp.BeginInit();
                // The MemoryStream wraps the array without copying it and is left open as the
                // StreamSource.
                bmp.StreamSource = new MemoryStream(bytearray);
                // EndInit starts decoding, and a format WPF cannot read throws here; the catch
                // turns that into null.
                bmp.EndInit();
            }
            catch
            {
                bmp = null;
            }

            return bmp;

        }


        #endregion


        /// <summary>
        /// Downloads an attachment into the staging path Localmidpath, renames it to lastPath, and
        /// opens it when isopen is true. The directories of both paths must already exist.
        /// </summary>
        public static void GetFile(string groupId, string attachmentId, string FileName, string Localmidpath, string lastPath, bool isopen)
        {
            // An error status, a failed download or a failed move reaches the caller as an
            // exception.
            try
            {
                using (HttpClient client = new HttpClient())
                {

                    // Here attachmentId comes first in the query. NewGetFile instead sends groupId
                    // and documentId.
                    string url = GlobalVariable.serviceadress + "/api/Files/GetFile?attachmentId=" + attachmentId + "&groupId=" + groupId;
                    // System.Net.http 的方式
                    HttpRequestMessage request1 = new HttpRequestMessage
                    {
                        RequestUri = new Uri(url),
                    };

                    // Five minutes. With ResponseHeadersRead, SendAsync completes as soon as the
                    // headers arrive, and the body is then streamed from the connection rather
                    // than buffered in memory first.
                    client.Timeout = TimeSpan.FromMinutes(5);
                    request1.Headers.Add("Authorization", Tokken.Mytokken);
                    // .Result blocks the calling thread, and a send failure arrives wrapped in an
                    // AggregateException.
                    HttpResponseMessage response = client.SendAsync(request1, HttpCompletionOption.ResponseHeadersRead).Result;
                    // An error status throws here, so its body is never saved as the file.
                    response.EnsureSuccessStatusCode();

                    // read bytes and save to file
                    using (Stream stream1 = response.Content.ReadAsStreamAsync().Result)
                    {
                        // A partial file left by an earlier failed download is removed first.
                        File.Delete(Localmidpath);
                        // Chunks of 1,024,000 bytes: a 2,500,000-byte body needs at least three
                        // reads (1,024,000 + 1,024,000 + 452,000). Read may return fewer bytes
                        // than asked, so there can be more.
                        int bufferSize = 1024000;
                        byte[] buffer = new byte[bufferSize];
                        int readCount = 0;
                        // The loop ends only when Read returns 0, which marks the end of the body.
                        while ((readCount = stream1.Read(buffer, 0, bufferSize)) > 0)
                        {
                            // Each chunk is appended to Localmidpath, and the file is reopened for
                            // every read.
                            using (FileStream fileStream1 = new FileStream(Localmidpath, FileMode.Append, FileAccess.Write))
                            {
                                fileStream1.Write(buffer, 0, readCount);

                            }
                        }
                        // The rename happens only after the whole body is written, so lastPath
                        // never holds a partial download from this call.
                        System.IO.FileInfo file1 = new System.IO.FileInfo(Localmidpath);
                        // MoveTo throws if lastPath already exists; the downloaded bytes then stay
                        // at Localmidpath until the next call removes them.
                        file1.MoveTo(lastPath);
                        if (isopen)
                        {
                            // Runs after the move, so the file is opened at lastPath and never at
                            // Localmidpath.
                            Process.Start(lastPath);
                        }
                    }
                }
            }
            catch (Exception)
            {
                throw;
            }

        }

        /// <summary>
        /// Same download flow as GetFile, but addressed by documentId instead of attachmentId, and
        /// the result is never opened. The same rules hold: localpath must be absent beforehand,
        /// and failures reach the caller.
        /// </summary>
        public static void NewGetFile(string groupId, string documentId, string Localmidpath, string localpath)
        {

            try
            {
                using (HttpClient client = new HttpClient())
                {

                    // groupId comes first and documentId second, both unescaped; no attachmentId
                    // is sent.
                    string url = GlobalVariable.serviceadress + "/api/Files/GetFile?groupId=" + groupId+"&documentId="+documentId;
                    // System.Net.http 的方式
                    HttpRequestMessage request1 = new HttpRequestMessage
                    {
                        RequestUri = new Uri(url),
                    };

                    // Uses the same five-minute limit and header-first streaming as GetFile.
                    client.Timeout = TimeSpan.FromMinutes(5);
                    request1.Headers.Add("Authorization", Tokken.Mytokken);
                    HttpResponseMessage response = client.SendAsync(request1, HttpCompletionOption.ResponseHeadersRead).Result;
                    // An error status throws here, so its body is never saved as the file.
                    response.EnsureSuccessStatusCode();

                    // read bytes and save to file
                    using (Stream stream1 = response.Content.ReadAsStreamAsync().Result)
                    {
                        // A partial file left by an earlier failed download is removed first.
                        File.Delete(Localmidpath);
                        // The same 1,024,000-byte buffer is allocated for each call, so every
                        // download in progress holds about 1 MB.
                        int bufferSize = 1024000;
                        byte[] buffer = new byte[bufferSize];
                        int readCount = 0;
                        while ((readCount = stream1.Read(buffer, 0, bufferSize)) > 0)
                        {
                            // The file is opened and closed once for each chunk, so each write
                            // lands at the current end of Localmidpath.
                            using (FileStream fileStream1 = new FileStream(Localmidpath, FileMode.Append, FileAccess.Write))
                            {
                                fileStream1.Write(buffer, 0, readCount);

                            }
                        }
                        System.IO.FileInfo file1 = new System.IO.FileInfo(Localmidpath);
                        file1.MoveTo(localpath);
                    }
                }
            }
            catch (Exception)
            {
                throw;
            }

        }

        #endregion

        #region 获取分享二维码
        /// <summary>
        /// Fetches a group's share QR code as image bytes and decodes them into a BitmapImage. On a
        /// WebException the returned BitmapImage is new and never initialized, while a body WPF
        /// cannot decode throws from EndInit to the caller.
        /// </summary>
        public static BitmapImage GetWechatShareQrcode(string groupid)
        {
            BitmapImage qrcode = new BitmapImage();

            try
            {

                // groupid is a raw path segment, and the reply body is the image itself, not JSON.
                var request2 = (HttpWebRequest)WebRequest.Create(GlobalVariable.serviceadress + "/api/ProjectTalkGroup/GetWechatShareQrcode/" + groupid);
                request2.Method = "Get";
                request2.ContentType = "application/json";//其他选项为默认
                request2.MaximumAutomaticRedirections = 1;
                request2.AllowAutoRedirect = true;
                request2.Timeout = -1;
                request2.Headers.Add("Authorization", Tokken.Mytokken);
                var response2 = (HttpWebResponse)request2.GetResponse();

                var stream2 = response2.GetResponseStream();
                #region 读取二维码图片
                // The body is copied in full into a seekable MemoryStream before decoding starts.
                MemoryStream ms = new MemoryStream();
                byte[] buffer = new byte[1024];
                while (true)
                {

                    // Reads up to 1024 bytes at a time; e.g. a 2,500-byte image takes reads of
                    // 1024, 1024 and 452, or more and smaller ones, before the 0 that ends the
                    // loop.
                    int read = stream2.Read(buffer, 0, 1024);

                    if (read == 0)
                    {
                        break;
                    }


                    ms.Write(buffer, 0, read);
                }

                // Rewinds to the start: after the copy the position is at the end, and decoding
                // from there would find no data.
                ms.Seek(0, SeekOrigin.Begin);
                qrcode.BeginInit();
                qrcode.StreamSource = ms;
                qrcode.EndInit();
                #endregion

                // The response can be closed here because the image data now lives in the
                // MemoryStream.
                response2.Close();
            }
            catch (WebException ex)
            {
                ex.ToString();
            }
            return qrcode;
        }

        #endregion
        #region 下载文件
        /// <summary>
        /// 下载指定file
        /// </summary>
        public static void DownloadFile(string documentid, string FileName, string Localmidpath, string lastPath)
        {
            try
            {
                // When lastPath already exists, that copy is opened and no request is made, so a
                // file that changed on the server is not fetched again.
                if (File.Exists(lastPath))
                {
                    Process.Start(lastPath);
                }
                else
                {
                    using (HttpClient client = new HttpClient())
                    {

                        // The path is built from UserLogined.ProjectId, documentid and FileName,
                        // e.g. 3, 8 and a.pdf give /api/Projects/3/Documents/8/Files/a.pdf.
                        // UserLogined.ProjectId must be set before this call.
                        string url = GlobalVariable.serviceadress + "/api/Projects/" + UserLogined.ProjectId + "/Documents/" + documentid + "/Files/" + FileName;
                        // System.Net.http 的方式
                        HttpRequestMessage request1 = new HttpRequestMessage
                        {
                            RequestUri = new Uri(url),
                        };

                        client.Timeout = TimeSpan.FromMinutes(5);
                        request1.Headers.Add("Authorization", Tokken.Mytokken);
                        // The response headers must arrive within five minutes; a failure surfaces
                        // from .Result wrapped in an AggregateException.
                        HttpResponseMessage response = client.SendAsync(request1, HttpCompletionOption.ResponseHeadersRead).Result;
                        // An error status throws here, so its body is never saved as the file.
                        response.EnsureSuccessStatusCode();

                        // read bytes and save to file
                        using (Stream stream1 = response.Content.ReadAsStreamAsync().Result)
                        {
                            // A partial file left by an earlier failed download is removed first.
                            File.Delete(Localmidpath);
                            // Same chunked copy as the other downloads: 1,024,000-byte reads
                            // appended one at a time to Localmidpath.
                            int bufferSize = 1024000;
                            byte[] buffer = new byte[bufferSize];
                            int readCount = 0;
                            while ((readCount = stream1.Read(buffer, 0, bufferSize)) > 0)
                            {
                                using (FileStream fileStream1 = new FileStream(Localmidpath, FileMode.Append, FileAccess.Write))
                                {
                                    fileStream1.Write(buffer, 0, readCount);

                                }
                            }
                            System.IO.FileInfo file1 = new System.IO.FileInfo(Localmidpath);
                            // The existence check above makes the target normally absent here. A
                            // file created at lastPath in the meantime still makes MoveTo throw.
                            file1.MoveTo(lastPath);
                            // Unlike GetFile, this method always opens the file after downloading
                            // it.
                            Process.Start(lastPath);
                        }
                    }
                }

            }
            catch (Exception)
            {
                throw;
            }

        }

        #endregion

        #region 加入群聊
        /// <summary>
        /// Posts to the Join path with groupId in both the URL and a JSON body such as
        /// {"groupId":"7"}. The reply is read and dropped, and a WebException, which an error
        /// status also raises, is discarded, so the caller learns nothing of the outcome.
        /// </summary>
        public static void JoinProject(string groupId)
        {
            try
            {
                string uRl = GlobalVariable.serviceadress + "/api/ProjectTalkGroup/Join/" + groupId;

                StringWriter sw = new StringWriter();
                JsonTextWriter writer1 = new JsonTextWriter(sw);
                writer1.WriteStartObject();
                writer1.WritePropertyName("groupId");
                writer1.WriteValue(groupId);
                writer1.WriteEndObject();

                string pJsonData = sw.ToString();
                var request = (HttpWebRequest)WebRequest.Create(uRl);
                request.Method = "Post";
                request.ContentType = "application/json";
                request.MaximumAutomaticRedirections = 1;
                // Every header and property must be set before GetRequestStream; after that,
                // HttpWebRequest no longer accepts header changes.
                request.Headers.Add("Authorization", Tokken.Mytokken);
                request.AllowAutoRedirect = true;
                request.Timeout = -1;

                byte[] bs = Encoding.GetEncoding("UTF-8").GetBytes(pJsonData);

                // Opening the stream sends the headers. The body is written in one piece and
                // closed before GetResponse, so the request is complete when the reply is awaited.
                Stream reqStream = request.GetRequestStream();
                reqStream.Write(bs, 0, bs.Length);
                reqStream.Close();

                var response1 = (HttpWebResponse)request.GetResponse();
                var stream1 = response1.GetResponseStream();
                var sr = new StreamReader(stream1, Encoding.UTF8);
                // strs is never inspected, so success is inferred only from the absence of a
                // WebException.
                string strs = sr.ReadToEnd();

                reqStream.Close();
                response1.Close();
            }
            catch (WebException ex)
            {

                // A failed join leaves no trace beyond this discarded string.
                ex.ToString();
            }
            return;
        }
        #endregion
        #region 退出群聊
        /// <summary>
        /// Same request shape as JoinProject, aimed at the Quit path. groupId goes in both the URL
        /// and the body.
        /// </summary>
        public static void QuitProject(string groupId)
        {
            try
            {
                string uRl = GlobalVariable.serviceadress + "/api/ProjectTalkGroup/Quit/" + groupId;

                StringWriter sw = new StringWriter();
                JsonTextWriter writer1 = new JsonTextWriter(sw);
                writer1.WriteStartObject();
                writer1.WritePropertyName("groupId");
                writer1.WriteValue(groupId);
     
                writer1.WriteEndObject();

                string pJsonData = sw.ToString();
                var request = (HttpWebRequest)WebRequest.Create(uRl);
                request.Method = "Post";
                request.ContentType = "application/json";
                request.MaximumAutomaticRedirections = 1;
                request.Headers.Add("Authorization", Tokken.Mytokken);
                request.AllowAutoRedirect = true;
                request.Timeout = -1;
                byte[] bs = Encoding.GetEncoding("UTF-8").GetBytes(pJsonData);

                Stream reqStream = request.GetRequestStream();
                reqStream.Write(bs, 0, bs.Length);
                reqStream.Close();

                var response1 = (HttpWebResponse)request.GetResponse();
                var stream1 = response1.GetResponseStream();
                var sr = new StreamReader(stream1, Encoding.UTF8);
                string strs = sr.ReadToEnd();

                // Closing the already-closed request stream again is harmless; the response close
                // frees the connection.
                reqStream.Close();
                response1.Close();
            }
            catch (WebException ex)
            {

                ex.ToString();
            }
            return;
        }
        #endregion
        #region 关闭群聊
        /// <summary>
        /// Same request shape as JoinProject, aimed at the Close path. The outcome is not reported
        /// to the caller.
        /// </summary>
        public static void CloseProject(string groupId)
        {
            try
            {
                string uRl = GlobalVariable.serviceadress + "/api/ProjectTalkGroup/Close/" + groupId;

                StringWriter sw = new StringWriter();
                JsonTextWriter writer1 = new JsonTextWriter(sw);
                writer1.WriteStartObject();
                writer1.WritePropertyName("groupId");
                writer1.WriteValue(groupId);
                writer1.WriteEndObject();

                string pJsonData = sw.ToString();
                var request = (HttpWebRequest)WebRequest.Create(uRl);
                request.Method = "Post";
                request.ContentType = "application/json";
                request.MaximumAutomaticRedirections = 1;
                request.Headers.Add("Authorization", Tokken.Mytokken);
                request.AllowAutoRedirect = true;
                request.Timeout = -1;
                byte[] bs = Encoding.GetEncoding("UTF-8").GetBytes(pJsonData);

                Stream reqStream = request.GetRequestStream();
                reqStream.Write(bs, 0, bs.Length);
                reqStream.Close();

                var response1 = (HttpWebResponse)request.GetResponse();
                var stream1 = response1.GetResponseStream();
                var sr = new StreamReader(stream1, Encoding.UTF8);
                string strs = sr.ReadToEnd();

                reqStream.Close();
                response1.Close();
            }
            catch (WebException ex)
            {

                ex.ToString();
            }
            return;
        }
        #endregion
        #region 删除群聊
        /// <summary>
        /// Same request shape as JoinProject, aimed at the Delete path. A failed delete is
        /// indistinguishable from a successful one for the caller.
        /// </summary>
        public static void DeleteProject(string groupId)
        {
            try
            {
                string uRl = GlobalVariable.serviceadress + "/api/ProjectTalkGroup/Delete/" + groupId;

                StringWriter sw = new StringWriter();
                JsonTextWriter writer1 = new JsonTextWriter(sw);
                writer1.WriteStartObject();
                writer1.WritePropertyName("groupId");
                writer1.WriteValue(groupId);
     
                writer1.WriteEndObject();

                string pJsonData = sw.ToString();
                var request = (HttpWebRequest)WebRequest.Create(uRl);
                request.Method = "Post";
                request.ContentType = "application/json";
                request.MaximumAutomaticRedirections = 1;
                request.Headers.Add("Authorization", Tokken.Mytokken);
                request.AllowAutoRedirect = true;
                request.Timeout = -1;
                byte[] bs = Encoding.GetEncoding("UTF-8").GetBytes(pJsonData);

                Stream reqStream = request.GetRequestStream();
                reqStream.Write(bs, 0, bs.Length);
                reqStream.Close();

                var response1 = (HttpWebResponse)request.GetResponse();
                var stream1 = response1.GetResponseStream();
                var sr = new StreamReader(stream1, Encoding.UTF8);
                string strs = sr.ReadToEnd();

                reqStream.Close();
                response1.Close();
            }
            catch (WebException ex)
            {

                ex.ToString();
            }
            return;
        }
        #endregion
        #region 对成员进行管理-踢出某个用户
        /// <summary>
        /// The body {"UserId":...,"GroupId":...} is built from the model, and neither id appears in
        /// the URL. A WebException makes the method return early, again with nothing reported.
        /// </summary>
        public static void RemoveMember(ProjectRemoveMemberModel model)
        {
            try
            {
                string uRl = GlobalVariable.serviceadress + "/api/ProjectTalkGroup/RemoveMember";

                StringWriter sw = new StringWriter();
                JsonTextWriter writer1 = new JsonTextWriter(sw);
                writer1.WriteStartObject();
                writer1.WritePropertyName("UserId");
                // WriteValue picks the JSON type from the property's .NET type, so a numeric id is
                // written as a number and a string id as quoted text.
                writer1.WriteValue(model.UserId);
                writer1.WritePropertyName("GroupId");
                writer1.WriteValue(model.GroupId);
                writer1.WriteEndObject();

                string pJsonData = sw.ToString();
                var request = (HttpWebRequest)WebRequest.Create(uRl);
                request.Method = "Post";
                request.ContentType = "application/json";
                request.MaximumAutomaticRedirections = 1;
                request.Headers.Add("Authorization", Tokken.Mytokken);
                request.AllowAutoRedirect = true;
                request.Timeout = -1;
                byte[] bs = Encoding.GetEncoding("UTF-8").GetBytes(pJsonData);

                Stream reqStream = request.GetRequestStream();
                reqStream.Write(bs, 0, bs.Length);
                reqStream.Close();

                var response1 = (HttpWebResponse)request.GetResponse();
                var stream1 = response1.GetResponseStream();
                var sr = new StreamReader(stream1, Encoding.UTF8);
                string strs = sr.ReadToEnd();

                reqStream.Close();
                response1.Close();
            }
            catch (WebException)
            {

                // Returns exactly as the normal path does, so the caller cannot tell the two
                // apart.
                return;
            }
            return;
        }
        #endregion
        #region 下载图纸中心文件列表
        /// <summary>
        /// 获取图纸的数据
        /// </summary>
        /// <param name="projectid"></param>
        /// <returns></returns>
        /// 
        public static List<GetDrawingListOutDto> GetDrawingList(string projectid,int skip=0,int take=10)
        {
            // Starts empty so that a failed request returns an empty list rather than null.
            List<GetDrawingListOutDto> listitem = new List<GetDrawingListOutDto>();
            try
            {
                // projectid is sent as the groupId query parameter, followed by skip and take. The
                // defaults 0 and 10 give ...?groupId=5&skip=0&take=10 for projectid "5".
                var request2 = (HttpWebRequest)WebRequest.Create(GlobalVariable.serviceadress + "/api/Drawings/GetDrawingList?groupId=" + projectid + "&skip=" + skip + "&take=" + take);
                request2.Method = "Get";
                request2.ContentType = "application/json";//其他选项为默认
                request2.MaximumAutomaticRedirections = 1;
                request2.AllowAutoRedirect = true;
                request2.Timeout = -1;
                request2.Headers.Add("Authorization", Tokken.Mytokken);
                var response2 = (HttpWebResponse)request2.GetResponse();
                var stream2 = response2.GetResponseStream();
                var sr2 = new StreamReader(stream2, Encoding.UTF8);
                string str2 = sr2.ReadToEnd();
                // The reply must be a JSON array of drawing entries; a body that is not JSON
                // throws past the catch.
                listitem = JsonConvert.DeserializeObject<List<GetDrawingListOutDto>>(str2);
                sr2.Close();
                response2.Close();
            }
            catch (WebException ex)
            {
                ex.ToString();
            }
            return listitem;
        }
        #endregion
        #region 消息撤回
        /// <summary>
        /// messageId goes into the path and again as "Id" in the body, next to groupId.
        /// </summary>
        public static void Revoke(string groupId, string messageId)
        {
            try
            {
                string uRl = GlobalVariable.serviceadress + "/api/ProjectTalkMessage/Revoke/" + messageId;

                StringWriter sw = new StringWriter();
                JsonTextWriter writer1 = new JsonTextWriter(sw);
                writer1.WriteStartObject();
                writer1.WritePropertyName("groupId");
                writer1.WriteValue(groupId);
                writer1.WritePropertyName("Id");
                // messageId is written as a JSON string, since it is passed as a string.
                writer1.WriteValue(messageId);
                writer1.WriteEndObject();

                string pJsonData = sw.ToString();
                var request = (HttpWebRequest)WebRequest.Create(uRl);
                request.Method = "Post";
                request.ContentType = "application/json";
                request.MaximumAutomaticRedirections = 1;
                request.Headers.Add("Authorization", Tokken.Mytokken);
                request.AllowAutoRedirect = true;
                request.Timeout = -1;
                byte[] bs = Encoding.GetEncoding("UTF-8").GetBytes(pJsonData);

                Stream reqStream = request.GetRequestStream();
                reqStream.Write(bs, 0, bs.Length);
                reqStream.Close();

                var response1 = (HttpWebResponse)request.GetResponse();
                var stream1 = response1.GetResponseStream();
                var sr = new StreamReader(stream1, Encoding.UTF8);
                string strs = sr.ReadToEnd();

                reqStream.Close();
                response1.Close();
            }
            catch (WebException ex)
            {

                ex.ToString();
            }
            return;
        }
        #endregion
        #region 修改群聊
        /// <summary>
        /// The body is written by hand from GroupId and NewName only; any other property of the
        /// model is not sent.
        /// </summary>
        public static void Rename(ProjectTalkGroupRenameModel model)
        {
            try
            {
                string uRl = GlobalVariable.serviceadress + "/api/ProjectTalkGroup/Rename";

                StringWriter sw = new StringWriter();
                JsonTextWriter writer1 = new JsonTextWriter(sw);
                writer1.WriteStartObject();
                writer1.WritePropertyName("GroupId");
                writer1.WriteValue(model.GroupId);
                writer1.WritePropertyName("NewName");
                writer1.WriteValue(model.NewName);
                writer1.WriteEndObject();

                string pJsonData = sw.ToString();
                var request = (HttpWebRequest)WebRequest.Create(uRl);
                request.Method = "Post";
                request.ContentType = "application/json";
                request.MaximumAutomaticRedirections = 1;
                request.Headers.Add("Authorization", Tokken.Mytokken);
                request.AllowAutoRedirect = true;
                request.Timeout = -1;
                byte[] bs = Encoding.GetEncoding("UTF-8").GetBytes(pJsonData);

                Stream reqStream = request.GetRequestStream();
                reqStream.Write(bs, 0, bs.Length);
                reqStream.Close();

                var response1 = (HttpWebResponse)request.GetResponse();
                var stream1 = response1.GetResponseStream();
                var sr = new StreamReader(stream1, Encoding.UTF8);
                string strs = sr.ReadToEnd();

                reqStream.Close();
                response1.Close();
            }
            catch (WebException ex)
            {

                ex.ToString();
            }
            return;
        }
        #endregion
        #region 把消息添加到钉住消息中
        /// <summary>
        /// groupId and messageId travel only in the JSON body, since the Add path takes no
        /// parameters.
        /// </summary>
        public static void DingAdd(string groupId, string messageId)
        {
            try
            {
                string uRl = GlobalVariable.serviceadress + "/api/DrawingPins/Add";

                StringWriter sw = new StringWriter();
                JsonTextWriter writer1 = new JsonTextWriter(sw);
                writer1.WriteStartObject();
                writer1.WritePropertyName("groupId");
                writer1.WriteValue(groupId);
                writer1.WritePropertyName("messageId");
                writer1.WriteValue(messageId);
                writer1.WriteEndObject();

                string pJsonData = sw.ToString();
                var request = (HttpWebRequest)WebRequest.Create(uRl);
                request.Method = "Post";
                request.ContentType = "application/json";
                request.MaximumAutomaticRedirections = 1;
                request.Headers.Add("Authorization", Tokken.Mytokken);
                request.AllowAutoRedirect = true;
                request.Timeout = -1;
                byte[] bs = Encoding.GetEncoding("UTF-8").GetBytes(pJsonData);

                Stream reqStream = request.GetRequestStream();
                reqStream.Write(bs, 0, bs.Length);
                reqStream.Close();

                var response1 = (HttpWebResponse)request.GetResponse();
                var stream1 = response1.GetResponseStream();
                var sr = new StreamReader(stream1, Encoding.UTF8);
                string strs = sr.ReadToEnd();

                reqStream.Close();
                response1.Close();
            }
            catch (WebException ex)
            {

                ex.ToString();
            }
            return;
        }
        #endregion
        #region 删除钉住消息
        /// <summary>
        /// messageId appears both in the query string and in the JSON body of this POST.
        /// </summary>
        public static void DingDelete(string messageId)
        {
            try
            {
                string uRl = GlobalVariable.serviceadress + "/api/DrawingPins/Delete?messageId=" + messageId;

                StringWriter sw = new StringWriter();
                JsonTextWriter writer1 = new JsonTextWriter(sw);
                writer1.WriteStartObject();
                writer1.WritePropertyName("messageId");
                writer1.WriteValue(messageId);
                writer1.WriteEndObject();

                string pJsonData = sw.ToString();
                var request = (HttpWebRequest)WebRequest.Create(uRl);
                request.Method = "Post";
                request.ContentType = "application/json";
                request.MaximumAutomaticRedirections = 1;
                request.Headers.Add("Authorization", Tokken.Mytokken);
                request.AllowAutoRedirect = true;
                request.Timeout = -1;
                byte[] bs = Encoding.GetEncoding("UTF-8").GetBytes(pJsonData);

                Stream reqStream = request.GetRequestStream();
                reqStream.Write(bs, 0, bs.Length);
                reqStream.Close();

                var response1 = (HttpWebResponse)request.GetResponse();
                var stream1 = response1.GetResponseStream();
                var sr = new StreamReader(stream1, Encoding.UTF8);
                string strs = sr.ReadToEnd();

                reqStream.Close();
                response1.Close();
            }
            catch (WebException ex)
            {

                ex.ToString();
            }
            return;
        }
        #endregion
        #region 钉住消息
        /// <summary>
        /// 钉住消息
        /// </summary>
        /// <param name="groupId"></param>
        /// <returns></returns>
        public static List<DrawingPinGetListOutDto> GetDingList(string groupId)
        {
            List<DrawingPinGetListOutDto> listitem = new List<DrawingPinGetListOutDto>();
            try
            {
                // skip=0 and take=10 are fixed, so the server is asked only for the first ten
                // pins. This method has no parameter for later pages.
                var request2 = (HttpWebRequest)WebRequest.Create(GlobalVariable.serviceadress + "/api/DrawingPins/GetList?groupId="+groupId+"&skip=0&take=10");
                request2.Method = "Get";
                request2.ContentType = "application/json";//其他选项为默认
                request2.MaximumAutomaticRedirections = 1;
                request2.AllowAutoRedirect = true;
                request2.Timeout = -1;
                request2.Headers.Add("Authorization", Tokken.Mytokken);
                var response2 = (HttpWebResponse)request2.GetResponse();
                var stream2 = response2.GetResponseStream();
                var sr2 = new StreamReader(stream2, Encoding.UTF8);
                string str2 = sr2.ReadToEnd();

                // A body that is not JSON throws here and is not caught, unlike a WebException.
                listitem = JsonConvert.DeserializeObject<List<DrawingPinGetListOutDto>>(str2);
                sr2.Close();
                response2.Close();
            }
            catch (WebException ex)
            {
                ex.ToString();
            }
            return listitem;
        }
        #endregion
        #region 修改消息提示数量
        public static void ModifyUnReadMessageCount(string groupId, int unReadCount)
        {
            try
            {
                // groupId "g1" and unReadCount 3 give
                // /api/ProjectTalkGroup/ModifyUnReadMessageCount/g1/3, and the body below repeats
                // both values.
                string uRl = GlobalVariable.serviceadress + string.Format("/api/ProjectTalkGroup/ModifyUnReadMessageCount/{0}/{1}",groupId,unReadCount);

                StringWriter sw = new StringWriter();
                JsonTextWriter writer1 = new JsonTextWriter(sw);
                writer1.WriteStartObject();
                writer1.WritePropertyName("groupId");
                writer1.WriteValue(groupId);
                writer1.WritePropertyName("unReadCount");
                // Written as a JSON number because unReadCount is an int, while groupId stays a
                // quoted string.
                writer1.WriteValue(unReadCount);
                writer1.WriteEndObject();

                string pJsonData = sw.ToString();
                var request = (HttpWebRequest)WebRequest.Create(uRl);
                request.Method = "Post";
                request.ContentType = "application/json";
                request.MaximumAutomaticRedirections = 1;
                request.Headers.Add("Authorization", Tokken.Mytokken);
                request.AllowAutoRedirect = true;
                request.Timeout = -1;
                byte[] bs = Encoding.GetEncoding("UTF-8").GetBytes(pJsonData);

                Stream reqStream = request.GetRequestStream();
                reqStream.Write(bs, 0, bs.Length);
                reqStream.Close();

                var response1 = (HttpWebResponse)request.GetResponse();
                var stream1 = response1.GetResponseStream();
                var sr = new StreamReader(stream1, Encoding.UTF8);
                string strs = sr.ReadToEnd();

                reqStream.Close();
                response1.Close();
            }
            catch (WebException ex)
            {

                ex.ToString();
            }
            return;
        }
        #endregion

        #region 发送文本消息
        public static void ProjectTalkMessageCreate(ProjectTalkMessage.ProjectTalkMessageCreateIn model)
        {
            try
            {
                // NullValueHandling.Ignore omits null properties from the JSON instead of sending
                // them as null, so an unset optional field is absent from the request.
                var json1 = JsonConvert.SerializeObject(model, new JsonSerializerSettings
                {
                    NullValueHandling = NullValueHandling.Ignore
                });
                // The serialized model is the whole body; nothing from it goes into the URL.
                string uRl = GlobalVariable.serviceadress + "/api/ProjectTalkMessage/Create";


                var request = (HttpWebRequest)WebRequest.Create(uRl);
                request.Method = "Post";
                request.ContentType = "application/json";
                request.MaximumAutomaticRedirections = 1;
                request.Headers.Add("Authorization", Tokken.Mytokken);
                request.AllowAutoRedirect = true;
                request.Timeout = -1;
                byte[] bs = Encoding.GetEncoding("UTF-8").GetBytes(json1);

                Stream reqStream = request.GetRequestStream();
                reqStream.Write(bs, 0, bs.Length);
                reqStream.Close();

                var response1 = (HttpWebResponse)request.GetResponse();
                var stream1 = response1.GetResponseStream();
                var sr = new StreamReader(stream1, Encoding.UTF8);
                string strs = sr.ReadToEnd();

                reqStream.Close();
                response1.Close();
            }
            catch (WebException ex)
            {

                ex.ToString();
            }
            return;
        }
        #endregion
        #region 编辑文本消息
        public static void ProjectTalkMessageEdit(PorjectTalkMessageEditIn model)
        {
            try
            {

                // As in ProjectTalkMessageCreate, null properties of the edit model are left out
                // of the body.
                var json1 = JsonConvert.SerializeObject(model, new JsonSerializerSettings
                {
                    NullValueHandling = NullValueHandling.Ignore
                }); 
                string uRl = GlobalVariable.serviceadress + "/api/ProjectTalkMessage/Edit";
                var request = (HttpWebRequest)WebRequest.Create(uRl);
                request.Method = "Post";
                request.ContentType = "application/json";
                request.MaximumAutomaticRedirections = 1;
                request.Headers.Add("Authorization", Tokken.Mytokken);
                request.AllowAutoRedirect = true;
                request.Timeout = -1;
                byte[] bs = Encoding.GetEncoding("UTF-8").GetBytes(json1);

                Stream reqStream = request.GetRequestStream();
                reqStream.Write(bs, 0, bs.Length);
                reqStream.Close();

                var response1 = (HttpWebResponse)request.GetResponse();
                var stream1 = response1.GetResponseStream();
                var sr = new StreamReader(stream1, Encoding.UTF8);
                string strs = sr.ReadToEnd();

                reqStream.Close();
                response1.Close();
            }
            catch (WebException ex)
            {

                ex.ToString();
            }
            return;
        }
        #endregion
        #region
        public static PDFTag GetCoverPageTag(string documentid)
        {
            // Returned unchanged, as an empty PDFTag, when a WebException occurs.
            PDFTag listitem = new PDFTag();
            try
            {
                // documentid is inserted unescaped as the only query parameter.
                var request2 = (HttpWebRequest)WebRequest.Create(GlobalVariable.serviceadress + "/api/PDFTag/GetCoverPageTag?documentId=" + documentid);
                request2.Method = "Get";
                request2.ContentType = "application/json";//其他选项为默认
                request2.MaximumAutomaticRedirections = 1;
                request2.AllowAutoRedirect = true;
                request2.Timeout = -1;
                request2.Headers.Add("Authorization", Tokken.Mytokken);
                var response2 = (HttpWebResponse)request2.GetResponse();
                var stream2 = response2.GetResponseStream();
                var sr2 = new StreamReader(stream2, Encoding.UTF8);
                string str2 = sr2.ReadToEnd();

                listitem = JsonConvert.DeserializeObject<PDFTag>(str2);
                sr2.Close();
                response2.Close();
            }
            catch (WebException ex)
            {
                ex.ToString();
            }
            return listitem;
        }
        #endregion
        #region
        public static void ReMark(ProjectTalkGroupRenameIn model)
        {
            try
            {
                // The whole ProjectTalkGroupRenameIn model is serialized, so every non-null
                // property is sent. Rename, by contrast, writes only GroupId and NewName.
                var json1 = JsonConvert.SerializeObject(model, new JsonSerializerSettings
                {
                    NullValueHandling = NullValueHandling.Ignore
                });
                string uRl = GlobalVariable.serviceadress + "/api/ProjectTalkGroup/Remark";

                var request = (HttpWebRequest)WebRequest.Create(uRl);
                request.Method = "Post";
                request.ContentType = "application/json";
                request.MaximumAutomaticRedirections = 1;
                request.Headers.Add("Authorization", Tokken.Mytokken);
                request.AllowAutoRedirect = true;
                request.Timeout = -1;
                byte[] bs = Encoding.GetEncoding("UTF-8").GetBytes(json1);

                Stream reqStream = request.GetRequestStream();
                reqStream.Write(bs, 0, bs.Length);
                reqStream.Close();

                var response1 = (HttpWebResponse)request.GetResponse();
                var stream1 = response1.GetResponseStream();
                var sr = new StreamReader(stream1, Encoding.UTF8);
                string strs = sr.ReadToEnd();

                reqStream.Close();
                response1.Close();
            }
            catch (WebException ex)
            {

                ex.ToString();
            }
            return;
        }
        #endregion

        #region
        public static void SwitchWeixinNofify(ProjectTalkGroupSwitchWeixinNofifyIn model)
            {
            try
            {
                // The model's non-null properties form the body, which is sent to the
                // SwitchWeixinNofify path exactly as spelled.
                var json1 = JsonConvert.SerializeObject(model, new JsonSerializerSettings
                {
                    NullValueHandling = NullValueHandling.Ignore
                });
                string uRl = GlobalVariable.serviceadress + "/api/ProjectTalkGroup/SwitchWeixinNofify";

                var request = (HttpWebRequest)WebRequest.Create(uRl);
                request.Method = "Post";
                request.ContentType = "application/json";
                request.MaximumAutomaticRedirections = 1;
                request.Headers.Add("Authorization", Tokken.Mytokken);
                request.AllowAutoRedirect = true;
                request.Timeout = -1;
                byte[] bs = Encoding.GetEncoding("UTF-8").GetBytes(json1);

                Stream reqStream = request.GetRequestStream();
                reqStream.Write(bs, 0, bs.Length);
                reqStream.Close();

                var response1 = (HttpWebResponse)request.GetResponse();
                var stream1 = response1.GetResponseStream();
                var sr = new StreamReader(stream1, Encoding.UTF8);
                string strs = sr.ReadToEnd();

                reqStream.Close();
                response1.Close();
            }
            catch (WebException ex)
            {

                ex.ToString();
            }
            return;
        }
        #endregion
        #region 注册标签
        public static string UserTagCreate(UserTagCreateIn model)
        {
            // Stays null when a WebException occurs, so null is the failure signal for callers.
            string listitem = null;
            try
            {
                var json1 = JsonConvert.SerializeObject(model, new JsonSerializerSettings
                {
                    NullValueHandling = NullValueHandling.Ignore
                });
                string uRl = GlobalVariable.serviceadress + "/api/UserTag/Create";

                var request = (HttpWebRequest)WebRequest.Create(uRl);
                request.Method = "Post";
                request.ContentType = "application/json";
                request.MaximumAutomaticRedirections = 1;
                request.Headers.Add("Authorization", Tokken.Mytokken);
                request.AllowAutoRedirect = true;
                request.Timeout = -1;
                byte[] bs = Encoding.GetEncoding("UTF-8").GetBytes(json1);

                Stream reqStream = request.GetRequestStream();
                reqStream.Write(bs, 0, bs.Length);
                reqStream.Close();

                var response1 = (HttpWebResponse)request.GetResponse();
                var stream1 = response1.GetResponseStream();
                var sr = new StreamReader(stream1, Encoding.UTF8);
                // The raw reply body is returned as text without being parsed.
                listitem = sr.ReadToEnd();

                reqStream.Close();
                response1.Close();
                // Returning here skips the fallback return below.
                return listitem;
            }
            catch (WebException ex)
            {

                ex.ToString();
            }
            return listitem;
        }
        #endregion
        #region 删除标签

        public static void UserTagDelete(long tagId)
        {
            try
            {
                // Serializing a long gives just its digits, e.g. 42 becomes the body 42, the same
                // id the query string carries.
                var json1 = JsonConvert.SerializeObject(tagId, new JsonSerializerSettings
                {
                    NullValueHandling = NullValueHandling.Ignore
                });
                string uRl = GlobalVariable.serviceadress + "/api/UserTag/Delete?tagId="+tagId.ToString();

                var request = (HttpWebRequest)WebRequest.Create(uRl);
                request.Method = "Post";
                request.ContentType = "application/json";
                request.MaximumAutomaticRedirections = 1;
                request.Headers.Add("Authorization", Tokken.Mytokken);
                request.AllowAutoRedirect = true;
                request.Timeout = -1;
                byte[] bs = Encoding.GetEncoding("UTF-8").GetBytes(json1);

                Stream reqStream = request.GetRequestStream();
                reqStream.Write(bs, 0, bs.Length);
                reqStream.Close();

                var response1 = (HttpWebResponse)request.GetResponse();
                var stream1 = response1.GetResponseStream();
                var sr = new StreamReader(stream1, Encoding.UTF8);
                string strs = sr.ReadToEnd();

                reqStream.Close();
                response1.Close();
            }
            catch (WebException ex)
            {

                ex.ToString();
            }
            return;
        }
        #endregion
        #region 获取个人标签
        public static List<UserTagModel> GetMyTags()
        {
            List<UserTagModel> listitem = new List<UserTagModel>();
            try
            {
                // No parameters are sent; the token alone selects whose tags are returned.
                var request2 = (HttpWebRequest)WebRequest.Create(GlobalVariable.serviceadress + "/api/UserTag/GetMyTags");
                request2.Method = "Get";
                request2.ContentType = "application/json";//其他选项为默认
                request2.MaximumAutomaticRedirections = 1;
                request2.AllowAutoRedirect = true;
                request2.Timeout = -1;
                request2.Headers.Add("Authorization", Tokken.Mytokken);
                var response2 = (HttpWebResponse)request2.GetResponse();
                var stream2 = response2.GetResponseStream();
                var sr2 = new StreamReader(stream2, Encoding.UTF8);
                string str2 = sr2.ReadToEnd();

                // The reply must be a JSON array; a JSON null here makes the method return null.
                listitem = JsonConvert.DeserializeObject<List<UserTagModel>>(str2);
                sr2.Close();
                response2.Close();
            }
            catch (WebException ex)
            {
                ex.ToString();
            }
            return listitem;
        }
        #endregion
        #region 创建项目
        public static void ProjectTalkGroupCreate(ProjectTalkGroupCreateIn model)
        {
            try
            {
                // Null properties of the create model are omitted from the body, and the new
                // group's reply is read and dropped.
                var json1 = JsonConvert.SerializeObject(model, new JsonSerializerSettings
                {
                    NullValueHandling = NullValueHandling.Ignore
                });
                string uRl = GlobalVariable.serviceadress + "/api/ProjectTalkGroup/Create";

                var request = (HttpWebRequest)WebRequest.Create(uRl);
                request.Method = "Post";
                request.ContentType = "application/json";
                request.MaximumAutomaticRedirections = 1;
                request.Headers.Add("Authorization", Tokken.Mytokken);
                request.AllowAutoRedirect = true;
                request.Timeout = -1;
                byte[] bs = Encoding.GetEncoding("UTF-8").GetBytes(json1);

                Stream reqStream = request.GetRequestStream();
                reqStream.Write(bs, 0, bs.Length);
                reqStream.Close();

                var response1 = (HttpWebResponse)request.GetResponse();
                var stream1 = response1.GetResponseStream();
                var sr = new StreamReader(stream1, Encoding.UTF8);
                string strs = sr.ReadToEnd();

                reqStream.Close();
                response1.Close();
            }
            catch (WebException ex)
            {

                ex.ToString();
            }
            return;
        }
        #endregion
        #region 编辑项目修改

        public static void ProjectTalkGroupUpdate( ProjectTalkGroupUpdateIn model)
        {
            try
            {
                // Same serialization settings as create; the reply is not checked beyond the
                // absence of a WebException.
                var json1 = JsonConvert.SerializeObject(model, new JsonSerializerSettings
                {
                    NullValueHandling = NullValueHandling.Ignore
                });
                string uRl = GlobalVariable.serviceadress + "/api/ProjectTalkGroup/Update";

                var request = (HttpWebRequest)WebRequest.Create(uRl);
                request.Method = "Post";
                request.ContentType = "application/json";
                request.MaximumAutomaticRedirections = 1;
                request.Headers.Add("Authorization", Tokken.Mytokken);
                request.AllowAutoRedirect = true;
                request.Timeout = -1;
                byte[] bs = Encoding.GetEncoding("UTF-8").GetBytes(json1);

                Stream reqStream = request.GetRequestStream();
                reqStream.Write(bs, 0, bs.Length);
                reqStream.Close();

                var response1 = (HttpWebResponse)request.GetResponse();
                var stream1 = response1.GetResponseStream();
                var sr = new StreamReader(stream1, Encoding.UTF8);
                string strs = sr.ReadToEnd();

                reqStream.Close();
                response1.Close();
            }
            catch (WebException ex)
            {

                ex.ToString();
            }
            return;
        }
        #endregion

        #region 获取群用户信息
        public static ProjectTalkUserModel GetMemberInfo(string userid)
        {
            ProjectTalkUserModel listitem = new ProjectTalkUserModel();
            try
            {
                // userid is the only query parameter; no group id is sent.
                var request2 = (HttpWebRequest)WebRequest.Create(GlobalVariable.serviceadress + "/api/ProjectTalkGroup/GetMemberInfo?userId="+userid);
                request2.Method = "Get";
                request2.ContentType = "application/json";//其他选项为默认
                request2.MaximumAutomaticRedirections = 1;
                request2.AllowAutoRedirect = true;
                request2.Timeout = -1;
                request2.Headers.Add("Authorization", Tokken.Mytokken);
                var response2 = (HttpWebResponse)request2.GetResponse();
                var stream2 = response2.GetResponseStream();
                var sr2 = new StreamReader(stream2, Encoding.UTF8);
                string str2 = sr2.ReadToEnd();
                // On success the fresh model is replaced by the parsed one. On a WebException the
                // empty model from the start is returned.
                listitem = JsonConvert.DeserializeObject<ProjectTalkUserModel>(str2);
                sr2.Close();
                response2.Close();
            }
            catch (WebException ex)
            {
                ex.ToString();
            }
            return listitem;
        }
        #endregion

        #endregion
    }
}
