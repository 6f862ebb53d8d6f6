namespace LaunchPad.UIUtils
{
    using System;
    using System.Runtime.InteropServices;

    /// <summary>
    /// FlashWindowEx 的参数
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct FLASHWINFO
    {
        public uint cbSize;
        public IntPtr hwnd;
        public uint dwFlags;
        public uint uCount;
        public uint dwTimeout;
    }
}
