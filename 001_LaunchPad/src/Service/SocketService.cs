/*
 * Owns one static SignalR connection to the chat hub at GlobalVariable.serviceadress and binds
 * server event names to typed callbacks. BuildConnection must complete before any On method runs,
 * because each one registers on hubConnection and a null connection throws NullReferenceException.
 * Each handler receives its payload as object, turns it into JSON text with ToString and
 * deserializes it with Newtonsoft into the callback's model type.
 */
using Microsoft.AspNetCore.SignalR.Client;
using Newtonsoft.Json;
using LaunchPad.DataModel;
using LaunchPad.Model;
using LocalUpdater.Model;
using System;
using System.Threading.Tasks;

namespace LaunchPad.Service
{
    public class SocketService
    {
        /// <summary>
        /// websocket连接路径
        /// </summary>
        private static readonly string connectUrl = GlobalVariable.serviceadress + "/main/signalr-hubs/chat";

        /// <summary>
        /// Hubconection对象
        /// </summary>
        public static Microsoft.AspNetCore.SignalR.Client.HubConnection hubConnection { get; private set; }

        /// <summary>
        /// 创建websocket链接，默认断线重连
        /// </summary>
        public static async Task<HubConnection> BuildConnection()
        {
            // A connection built before is stopped and started again, so the handlers registered
            // on it stay and the new token is read on the reconnect.
            if (hubConnection != null)
            {
                await hubConnection.StopAsync();
                await hubConnection.StartAsync();
                return hubConnection;
            }           
            // connectUrl is fixed when the class is first used, so a later change to serviceadress
            // doesn't move this connection.
            hubConnection = new HubConnectionBuilder().WithUrl(connectUrl, options =>
            {
               // Runs on each connect and reconnect, and strips the scheme prefix, so "Bearer abc"
               // is sent as "abc".
               options.AccessTokenProvider = () => Task.FromResult<string>(Tokken.Mytokken.Replace("Bearer ", ""));
                     
            }).WithAutomaticReconnect().Build();//默认断线重连

            // WithAutomaticReconnect only retries after an established connection drops; if this
            // first StartAsync fails, it throws to the caller.
            await hubConnection.StartAsync();  //建立连接
            return hubConnection;
        }

        #region 事件监听
        /// <summary>
        /// 注册监听的方法
        /// </summary>
        /// <param name="action"></param>
        public static void OnGroupCreated(Action<GroupModel> action)
        {
            // Each call adds another handler, so registering the same event twice runs the action
            // twice for each message.
            hubConnection.On<object>("GroupCreated", payload => action.Invoke(DeserializeObject<GroupModel>(payload)));
        }
        public static void OnGroupUpdated(Action<GroupModel> action)
        {
            hubConnection.On<object>("GroupUpdated", payload => action.Invoke(DeserializeObject<GroupModel>(payload)));
        }
        public static void OnGroupClosed(Action<GroupModel> action)
        {
            hubConnection.On<object>("GroupClosed", payload => action.Invoke(DeserializeObject<GroupModel>(payload)));
        }
        public static void OnGroupDeleted(Action<GroupModel> action)
        {
            hubConnection.On<object>("GroupDeleted", payload => action.Invoke(DeserializeObject<GroupModel>(payload)));
        }
        public static void OnGroupJoined(Action<GroupUserJoinModel> action)
        {
            hubConnection.On<object>("GroupJoined", payload => action.Invoke(DeserializeObject<GroupUserJoinModel>(payload)));
        }
        public static void OnGroupQuited(Action<UserQuitModel> action)
        {
            hubConnection.On<object>("GroupQuited", payload => action.Invoke(DeserializeObject<UserQuitModel>(payload)));
        }
        public static void OnGroupUserRemoved(Action<UserRemoveModel> action)
        {
            hubConnection.On<object>("GroupUserRemoved", payload => action.Invoke(DeserializeObject<UserRemoveModel>(payload)));
        }
        public static void OnMessageCreated(Action<MessageModel> action)
        {
            hubConnection.On<object>("MessageCreated", payload => action.Invoke(DeserializeObject<MessageModel>(payload)));
        }
        public static void OnMessageUpdated(Action<MessageModel> action)
        {
            hubConnection.On<object>("MessageUpdated", payload => action.Invoke(DeserializeObject<MessageModel>(payload)));
        }
        public static void OnMessageRovoked(Action<MessageModel> action)
        {
            hubConnection.On<object>("MessageRevoked", payload => action.Invoke(DeserializeObject<MessageModel>(payload)));
        }
        public static void OnGroupFileTransformed(Action<GroupTransformFileModel> action)
        {
            hubConnection.On<object>("GroupFileTransformed", payload => action.Invoke(DeserializeObject<GroupTransformFileModel>(payload)));
        }
        public static void OnMessageFileTransformed(Action<MessageTransformFileModel> action)
        {
            hubConnection.On<object>("MessageFileTransformed", payload => action.Invoke(DeserializeObject<MessageTransformFileModel>(payload)));
        }
        #endregion

        /// <summary>
        /// Json反序列化（Object类型）
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="obj"></param>
        /// <returns></returns>
        public static T DeserializeObject<T>(object obj)
        {
            // Relies on the payload's ToString giving its JSON text; a null payload throws, and a
            // JSON null gives default(T).
            return JsonConvert.DeserializeObject<T>(obj.ToString());
        }
    }
}
