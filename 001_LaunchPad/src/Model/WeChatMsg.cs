/*
 * Holds one chat message: sender, receiver, time, a read flag, text and a numeric type. Each
 * property only passes its value to and from a private field with no checks, so any value, null
 * included, is stored as given. Until set, Time is DateTime.MinValue, Readed is false and Type is
 * 0.
 */
using System;

namespace LaunchPad.Model
{
    public class WeChatMsg
    {
        /// <summary>
        /// 发送者
        /// </summary>
        private string _from;

        /// <summary>
        /// 接收者（群聊）
        /// </summary>
        private string _to;

        /// <summary>
        /// 时间
        /// </summary>
        private DateTime _time;

        private bool _readed;

        private string _msg;

        /// <summary>
        /// Type is a plain int; no meaning for its values is fixed in this class.
        /// </summary>
        private int _type;

        public string From
        {
            get => _from;
            set => _from = value;
        }

        public string To
        {
            get => _to;
            set => _to = value;
        }

        public DateTime Time
        {
            get => _time;
            set => _time = value;
        }

        public bool Readed
        {
            get => _readed;
            set => _readed = value;
        }

        public string Msg
        {
            get => _msg;
            set => _msg = value;
        }

        public int Type
        {
            get => _type;
            set => _type = value;
        }

    }
}
