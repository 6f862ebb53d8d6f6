using System;
using System.Collections.Generic;

namespace LaunchPad.Model
{
    /// <summary>
    /// 表情
    /// </summary>
    public class EmojiInfo
    {
        /// <summary>
        /// 表情代码，如 [微笑]
        /// </summary>
        public string Code { get; set; }
        public string Name { get; set; }
    }

    /// <summary>
    /// emoji.json 的内容
    /// </summary>
    public class AllEmojiList
    {
        public List<EmojiInfo> Emojis { get; set; }
    }

    /// <summary>
    /// GZH.json 的内容：上次提示关注公众号的时间
    /// </summary>
    public class GzhInfo
    {
        public DateTime Time { get; set; }
    }
}
