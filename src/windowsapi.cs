using System;
using System.Runtime.InteropServices;
using System.Text;

namespace KTOI
{
    /// <summary>
    /// The user32 calls that send input and read the window in front.
    /// </summary>
    class windowsapi
    {
        /// <summary>
        /// cbSize must be the marshalled size of one INPUT. The return is the count of events
        /// inserted, and 0 when input was blocked.
        /// </summary>
        [DllImport("user32.dll")]
        public static extern uint SendInput(uint nInputs, INPUT[] pInputs, int cbSize);

        [DllImport("user32.dll")]
        public static extern IntPtr GetForegroundWindow();

        [DllImport("user32.dll")]
        public static extern uint GetWindowThreadProcessId(IntPtr hWnd, out uint lpdwProcessId);

        [DllImport("user32.dll")]
        public static extern int GetWindowText(IntPtr hWnd, StringBuilder lpString, int nMaxCount);

        [DllImport("user32.dll")]
        public static extern bool MessageBeep(uint uType);
    }
}
