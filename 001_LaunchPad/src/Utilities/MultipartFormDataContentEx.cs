using System.Net.Http;

namespace LaunchPad.Utilities
{
    /// <summary>
    /// 群文件上传的表单内容
    /// </summary>
    public class MultipartFormDataContentEx : MultipartFormDataContent
    {
    }

    /// <summary>
    /// 群文件上传的文件内容
    /// </summary>
    public class ByteArrayContentEx : ByteArrayContent
    {
        public ByteArrayContentEx(byte[] content) : base(content)
        {
        }
    }
}
