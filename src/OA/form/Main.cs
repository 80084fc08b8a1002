using System;
using System.Drawing;
using System.Web;
using System.Windows.Forms;
using IMClient.OA.layout;
using IMClient.OA.tools;
using Newtonsoft.Json.Linq;

namespace IMClient.OA.form
{
    /// <summary>
    /// 登录窗口：服务器地址、用户名、密码
    /// </summary>
    public class Main : Form
    {
        /// <summary>
        /// These are set on a successful login and read by every later request and window.
        /// </summary>
        public static String address;
        public static String cookies;
        public static String userId;

        public TextBox addressBox = new TextBox();
        public TextBox userNameBox = new TextBox();
        public TextBox passwordBox = new TextBox { UseSystemPasswordChar = true };
        public Label msgLabel = new Label { ForeColor = Color.Red, AutoSize = true };
        public Button loginBtn = new Button { Text = "登录" };

        public Main()
        {
            Text = "登录";
            ClientSize = new Size(320, 190);
            StartPosition = FormStartPosition.CenterScreen;
            AcceptButton = loginBtn;
            String[] labels = { "服务器地址", "用户名", "密码" };
            TextBox[] boxes = { addressBox, userNameBox, passwordBox };
            for (int i = 0; i < boxes.Length; i++)
            {
                Controls.Add(new Label { Text = labels[i], Location = new Point(20, 23 + i * 35), AutoSize = true });
                boxes[i].SetBounds(100, 20 + i * 35, 200, 23);
                Controls.Add(boxes[i]);
            }
            loginBtn.SetBounds(100, 125, 90, 28);
            loginBtn.Click += loginBtn_Click;
            msgLabel.Location = new Point(20, 162);
            Controls.AddRange(new Control[] { loginBtn, msgLabel });

            SysProps.init();
            addressBox.Text = SysProps.get("ADDR");
            userNameBox.Text = SysProps.get("USERNAME");
        }

        private void loginBtn_Click(object sender, EventArgs e)
        {
            address = addressBox.Text.Trim().TrimEnd('/');
            JObject result;
            try
            {
                // The login goes through the shared context, so the session cookie it sets is sent
                // with every later request.
                HttpClient httpClient = new HttpClient(address + "/login", HttpClient.getHttpClientContext());
                result = JObject.Parse(httpClient.Post("application/x-www-form-urlencoded", "userId="
                    + HttpUtility.UrlEncode(userNameBox.Text.Trim()) + "&password=" + HttpUtility.UrlEncode(passwordBox.Text)));
            }
            catch (Exception ex)
            {
                msgLabel.Text = "无法连接服务器：" + ex.Message;
                return;
            }
            if (!(bool)result["success"])
            {
                msgLabel.Text = result["msg"] + "";
                return;
            }
            userId = result["userId"] + "";
            // The session cookies are turned into one header string for the embedded browser,
            // which does not share the CookieContainer.
            cookies = HttpClient.getHttpClientContext().Cookies.GetCookieHeader(new Uri(address));
            // The address and user name are kept for the next start; the password never is.
            SysProps.put("ADDR", address);
            SysProps.put("USERNAME", userNameBox.Text.Trim());
            SysProps.save();

            Mainframe mainframe = new Mainframe();
            // Closing the main window also closes this hidden login form.
            mainframe.FormClosed += (s, args) => Close();
            mainframe.Show();
            Hide();
        }

        /// <summary>
        /// 截屏到剪贴板，可粘贴到输入框
        /// </summary>
        public static void StartCapture()
        {
            // Only the primary screen is captured; other monitors are left out.
            Rectangle bounds = Screen.PrimaryScreen.Bounds;
            // 剪贴板持有这张图片，不释放
            Bitmap bitmap = new Bitmap(bounds.Width, bounds.Height);
            using (Graphics graphics = Graphics.FromImage(bitmap))
            {
                graphics.CopyFromScreen(bounds.Location, Point.Empty, bounds.Size);
            }
            Clipboard.SetImage(bitmap);
        }
    }
}
