using System.Drawing;
using System.Windows.Forms;
using IMClient.OA.controls;
using IMClient.OA.layout;
using IMClient.OA.tools;
using Xunit;

namespace IMClient.Tests
{
    /// <summary>
    /// xUnit gives every class in the "ui" collection the same fixture instance and does not run
    /// them in parallel with each other.
    /// </summary>
    [Collection("ui")]
    public class ChatWindowTests : System.IDisposable
    {
        private readonly UiFixture ui;

        public ChatWindowTests(UiFixture ui)
        {
            this.ui = ui;
        }

        public void Dispose()
        {
            ui.CloseAll();
        }

        private string Element(ChatForm chat, string id)
        {
            // Reads the text of one element of the chat's "extBrowser" page on the UI thread; an
            // id the page lacks makes GetElementById return null and this line throw.
            return ui.On(() => UiFixture.Get<WebBrowser>(chat, "extBrowser").Document.GetElementById(id).InnerText);
        }

        [Fact]
        public void DoubleClickOpensChatWithContactDetails()
        {
            string avatar = System.AppDomain.CurrentDomain.BaseDirectory + "content/cache/avatar_1.png";
            // Removes any avatar cached by an earlier run, so the window starts from an empty
            // cache for user 1.
            System.IO.File.Delete(avatar);
            Mainframe mainframe = ui.LoginToMainframe("zhangsan");
            ChatForm chat = ui.DoubleClick<ChatForm>(mainframe, "李四");

            Assert.Equal("与 李四 对话中", ui.On(() => chat.Text));
            ui.WaitFor(() => UiFixture.Get<PictureBox>(chat, "photo").ImageLocation == avatar);
            // Besides the PictureBox, the page is expected to get the same path as a file URL
            // through a printed "set avatar.src" line.
            Assert.Contains("set avatar.src = file:///" + avatar, ui.Output.ToString());
            ui.WaitFor(() => Element(chat, "userName") == "李四");
            Assert.Equal("办公室", Element(chat, "deptName"));
            Assert.Equal("普通用户", Element(chat, "roleName"));
            Assert.Equal("13800000002", Element(chat, "mobilNo"));
            Assert.Contains("setOtherAvatar", ui.Output.ToString());

            // A second double-click on the same contact must give back the same ChatForm instance,
            // not a new window.
            Assert.Same(chat, ui.DoubleClick<ChatForm>(mainframe, "李四"));
            GChatForm group = ui.DoubleClick<GChatForm>(mainframe, "全体同事");
            Assert.Equal("群组 全体同事", ui.On(() => group.Text));
        }

        [Fact]
        public void FontSettingsAreKeptForTheNextWindow()
        {
            Mainframe mainframe = ui.LoginToMainframe("zhangsan");
            ChatForm chat = ui.DoubleClick<ChatForm>(mainframe, "李四");
            // The starting bold state is recorded, so the check below holds whatever font was
            // saved before this test.
            bool wasBold = ui.On(() => UiFixture.Get<RichTextBox>(chat, "textarea").Font.Bold);
            ui.Call(chat, "fontBold_Click", null, null);
            ui.On(() => UiFixture.Get<ComboBox>(chat, "fontSize").Text = "14");
            ui.Call(chat, "fontSize_SelectedIndexChanged", null, null);
            ui.Call(chat, "dmButton1_Click", null, null);

            // SysProps.init is called again before the group window opens, and the assertions
            // below then read the values after that call.
            SysProps.init();
            GChatForm group = ui.DoubleClick<GChatForm>(mainframe, "全体同事");
            Font font = ui.On(() => UiFixture.Get<RichTextBox>(group, "textarea").Font);
            Assert.Equal(!wasBold, font.Bold);
            Assert.Equal(14, font.Size);
            Assert.Equal("14", ui.On(() => UiFixture.Get<ComboBox>(group, "fontSize").Text));
            // An alpha of 255 means the text colour in the new window is fully opaque.
            Assert.Equal(255, ui.On(() => UiFixture.Get<RichTextBox>(group, "textarea").ForeColor.A));
            // The size is also expected under the current user's registry key, in the value named
            // fs.
            Assert.Equal("14", Microsoft.Win32.Registry.CurrentUser.OpenSubKey(@"SOFTWARE\JALRIREX").GetValue("fs"));
        }

        [Fact]
        public void SendKeyChoiceSwitchesBetweenEnterAndCtrlEnter()
        {
            Mainframe mainframe = ui.LoginToMainframe("zhangsan");
            ChatForm chat = ui.DoubleClick<ChatForm>(mainframe, "李四");
            Peer lisi = new Peer(ui.Address, "lisi");
            RichTextBox textarea = UiFixture.Get<RichTextBox>(chat, "textarea");

            // With enter2 chosen, plain Enter must not send and Ctrl+Enter must.
            ui.Call(chat, "enter2_Click", null, null);
            ui.On(() => textarea.Text = "第一条");
            ui.Call(chat, "textarea_KeyDown", textarea, new KeyEventArgs(Keys.Enter));
            Assert.Empty(lisi.Receive());
            ui.Call(chat, "textarea_KeyDown", textarea, new KeyEventArgs(Keys.Enter | Keys.Control));
            Assert.Equal("第一条", lisi.Receive()[0]["c"].ToString());

            ui.Call(chat, "enter1_Click", null, null);
            // After enter1_Click, the saved "enter" property reads "1" once the properties are
            // loaded again.
            SysProps.init();
            Assert.Equal("1", SysProps.get("enter"));
            ui.On(() => textarea.Text = "第二条");
            ui.Call(chat, "textarea_KeyDown", textarea, new KeyEventArgs(Keys.Enter));
            Assert.Equal("第二条", lisi.Receive()[0]["c"].ToString());
            // A repeated Enter with no new text typed must send nothing.
            ui.Call(chat, "textarea_KeyDown", textarea, new KeyEventArgs(Keys.Enter));
            Assert.Empty(lisi.Receive());
            ui.On(() => textarea.Text = "第三条");
            // In enter1 mode, Ctrl+Enter must not send "第三条".
            ui.Call(chat, "textarea_KeyDown", textarea, new KeyEventArgs(Keys.Enter | Keys.Control));
            Assert.Empty(lisi.Receive());
        }

        [Fact]
        public void WindowMaximisesRestoresFlashesAndCloses()
        {
            Mainframe mainframe = ui.LoginToMainframe("zhangsan");
            ChatForm chat = ui.DoubleClick<ChatForm>(mainframe, "李四");
            Size normal = ui.On(() => chat.Size);
            Timer flash = UiFixture.Get<Timer>(chat, "timer1");

            // The first click maximises the window to the primary screen's working area, and the
            // second click brings back the size recorded above.
            ui.Call(chat, "pictureBox1_Click", null, null);
            Assert.Equal(Screen.PrimaryScreen.WorkingArea.Size, ui.On(() => chat.Size));
            ui.Call(chat, "pictureBox1_Click", null, null);
            Assert.Equal(normal, ui.On(() => chat.Size));
            Assert.Contains("script: eval ('resizeFunc()');", ui.Output.ToString());

            // Activating the window stops timer1, and flashWindow starts it again.
            ui.Call(chat, "ChatForm_Activated", null, null);
            Assert.False(ui.On(() => flash.Enabled));
            ui.On(() => chat.flashWindow());
            Assert.True(ui.On(() => flash.Enabled));

            ui.Call(chat, "pictureBox4_Click", null, null);
            Assert.True(ui.On(() => chat.IsDisposed));
            // After pictureBox4_Click disposes the window, double-clicking the contact must create
            // a new ChatForm.
            Assert.NotSame(chat, ui.DoubleClick<ChatForm>(mainframe, "李四"));
        }

        [Fact]
        public void HistoryLabelOpensAndClosesHistoryPanel()
        {
            Mainframe mainframe = ui.LoginToMainframe("zhangsan");
            ChatForm chat = ui.DoubleClick<ChatForm>(mainframe, "李四");
            WebBrowser history = UiFixture.Get<WebBrowser>(chat, "historyBrowser");
            int width = ui.On(() => chat.Width);

            ui.Call(chat, "dmLabel5_Click", null, null);
            Assert.True(ui.On(() => history.Visible));
            Assert.Equal(width + chat.delta, ui.On(() => chat.Width));
            // Opening the panel must navigate the history browser to the dialogue page for
            // personId 1002; the wait is on printed output because navigation finishes later on
            // the UI thread.
            ui.WaitFor(() => ui.Output.ToString().Contains("/system/core/base/message/manager/personDialogue.jsp?personId=1002"));

            // The same label toggles the panel, so a second click hides it and gives back the
            // width without chat.delta.
            ui.Call(chat, "dmLabel5_Click", null, null);
            Assert.False(ui.On(() => history.Visible));
            Assert.Equal(width, ui.On(() => chat.Width));
        }
    }
}
