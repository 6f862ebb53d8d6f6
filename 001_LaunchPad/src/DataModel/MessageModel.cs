using LaunchPad.Model;
using System;
using System.Collections.Generic;

namespace LaunchPad.DataModel
{
    /// <summary>
    /// 消息
    /// </summary>
    public class MessageModel
    {
        /// <summary>
        /// 数字字符串，越新越大
        /// </summary>
        public string Id { get; set; }
        public string GroupId { get; set; }
        public string Content { get; set; }
        public DateTime CreationTime { get; set; }
        public UserDataModel Creator { get; set; }
        public List<GroupAttachModel> FileInfos { get; set; }
        public MessageModel ReplyMessage { get; set; }
        public int ReplyCount { get; set; }
        public string ToReplyMessageId { get; set; }

        /// <summary>
        /// 本地临时 Id（"PC:"+guid），服务器原样返回
        /// </summary>
        public string MessageTempId { get; set; }
        public MessageType MessageType { get; set; }
        public bool IsDrawingPin { get; set; }
        public string PdfTagId { get; set; }
        public ErrorModel ErrorMessage { get; set; }
    }

    /// <summary>
    /// 只在本地显示的提示消息
    /// </summary>
    public class DisplayMessageModel : MessageModel
    {
        public DisplayMessageModel(string content)
        {
            Content = content;
            MessageType = MessageType.OnlyDisplay;
            CreationTime = DateTime.Now;
        }
    }

    /// <summary>
    /// 发送消息
    /// </summary>
    public class MessageCreateInModel
    {
        public string GroupId { get; set; }
        public string Content { get; set; }
        public MessageType MessageType { get; set; }
        public string ToReplyMessageId { get; set; }
        public string MessageTempId { get; set; }
        public List<GroupAttachModel> Attachs { get; set; }
    }

    /// <summary>
    /// 编辑消息
    /// </summary>
    public class MessageEditInModel
    {
        public string Id { get; set; }
        public string GroupId { get; set; }
        public MessageType MessageType { get; set; }
        public string Content { get; set; }
    }
}
