/*
 * Declares the Win32 FlashWindowEx function from user32 with its FLASHW flag constants, for
 * flashing a window's caption or taskbar button, plus a static WindowState field shared by
 * callers.
 */
namespace LaunchPad.UIUtils
{
    using System;
    using System.Runtime.InteropServices;
    using System.Windows;

    public class PInvoke
    {
        public const UInt32 FLASHW_STOP = 0;

        public const UInt32 FLASHW_CAPTION = 0x00000001;

        public const UInt32 FLASHW_TRAY = 0x00000002;

        public const UInt32 FLASHW_ALL = 3;

        public const UInt32 FLASHW_TIMER = 4;

        public const UInt32 FLASHW_TIMERNOFG = 12;

        public static WindowState State;

        [DllImport("user32.dll")]
        public static extern Int16 FlashWindowEx(ref FLASHWINFO pwfi);
    }
}
