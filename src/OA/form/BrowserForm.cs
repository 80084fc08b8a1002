using System;
using System.Windows.Forms;
using IMClient.OA.tools;

namespace IMClient.OA.form
{
    /// <summary>
    /// 在窗口中打开服务器的页面，带上会话cookie
    /// </summary>
    public class BrowserForm : Form
    {
        private WebBrowser browser = new WebBrowser { Dock = DockStyle.Fill };

        public BrowserForm(String title, String location, int width, int height)
        {
            Text = title;
            Size = new System.Drawing.Size(width, height);
            StartPosition = FormStartPosition.CenterScreen;
            Controls.Add(browser);
            Load += (sender, e) =>
            {
                // The WebBrowser control reads cookies from the WinINet store, not from our
                // CookieContainer, so the session cookie is copied there before navigating.
                Win32.InternetSetCookie(Main.address + location, null, Main.cookies);
                browser.Navigate(Main.address + location);
            };
        }
    }
}
