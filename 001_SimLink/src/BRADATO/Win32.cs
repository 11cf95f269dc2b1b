using System;
using System.Runtime.InteropServices;

namespace BRADATO
{
    /// <summary>
    /// The user32 calls and structure that carry WM_COPYDATA messages between the simulator software
    /// and this program.
    /// </summary>
    public static class Win32
    {
        public const int WM_COPYDATA = 0x004A;

        [StructLayout(LayoutKind.Sequential)]
        public struct COPYDATASTRUCT
        {
            public IntPtr dwData;
            public int cbData;
            public IntPtr lpData;
        }

        [DllImport("user32.dll")]
        public static extern int FindWindow(string lpClassName, string lpWindowName);

        [DllImport("user32.dll")]
        public static extern int SendMessage(int hWnd, int msg, int wParam, ref COPYDATASTRUCT lParam);
    }
}
