using System;
using System.Runtime.InteropServices;

namespace IMClient.OA.tools
{
    class Win32
    {
        [DllImport("user32.dll")]
        public static extern bool ReleaseCapture();

        [DllImport("user32.dll")]
        public static extern int SendMessage(IntPtr hWnd, int msg, int wParam, int lParam);

        [DllImport("user32.dll")]
        public static extern bool FlashWindow(IntPtr hWnd, bool bInvert);

        /// <summary>
        /// This writes to the WinINet cookie store, which the WebBrowser control reads; it is
        /// separate from our CookieContainer.
        /// </summary>
        [DllImport("wininet.dll")]
        public static extern bool InternetSetCookie(string lpszUrlName, string lbszCookieName, string lpszCookieData);
    }
}
