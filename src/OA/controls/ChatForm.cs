/*
 * Runs a borderless one-to-one chat window that hosts three WebBrowser pages: the conversation,
 * the contact profile and the message history. It exposes its public IM_* methods to their scripts
 * through ObjectForScripting. Outgoing text and pasted images are read out of the RichTextBox,
 * shown locally at once, and passed to Mainframe.sendMsg; images, files and voice recordings are
 * first uploaded on worker threads whose results come back to the UI thread through BeginInvoke.
 * Incoming messages queued in Mainframe.messages are rendered once the chat page loads, after
 * their [#FILE], [#VOICE] and [#IMG] tokens are turned into clickable HTML. Text style choices
 * persist in SysProps, and the form registers itself in Mainframe.formRegisterCollection under a
 * GUID that the close buttons remove.
 */
using DMSkin;
using IMClient.OA.form;
using IMClient.OA.layout;
using IMClient.OA.model;
using IMClient.OA.tools;
using Istrib.Sound;
using Istrib.Sound.Formats;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Web;
using System.Windows.Forms;

namespace IMClient.OA.controls
{
    [System.Runtime.InteropServices.ComVisible(true)]
    public partial class ChatForm : Form
    {
        /// <summary>
        /// Win32 hit-test codes that WndProc returns for WM_NCHITTEST, so the borderless form can
        /// be resized from its edges and corners like a framed window.
        /// </summary>
        private const int WM_NCHITTEST = 0x0084;
        private const int HTLEFT = 10;
        private const int HTRIGHT = 11;
        private const int HTTOP = 12;
        private const int HTTOPLEFT = 13;
        private const int HTTOPRIGHT = 14;
        private const int HTBOTTOM = 15;
        private const int HTBOTTOMLEFT = 16;
        private const int HTBOTTOMRIGHT = 17;

        /// <summary>
        /// Sends MCI command strings from winmm; IM_PlaySound uses it to open and play a cached
        /// audio file under one fixed alias.
        /// </summary>
        [DllImport("winmm.dll", EntryPoint = "mciSendString")]
        public static extern uint mciSendString(
        string lpstrCommand,
        string lpstrReturnString,
        uint uReturnLength,
        uint hWndCallback
        );

        //SND_ASYNC=True，启动一个线程播放音箱，播放完成则结束该线程
        public static uint SND_ASYNC = 0x0001;
        public static uint SND_FILENAME = 0x00020000;

        /// <summary>
        /// Called from the chat page script when a voice bubble is clicked. It downloads the file
        /// on first use, then plays it from the local cache.
        /// </summary>
        public void IM_PlaySound(string sid, string voiceName)
        {
            // Quotes are stripped and only the file name part is kept, so the cache path always
            // points inside recordSoundFileFolder whatever the script passes in.
            voiceName = Path.GetFileName(voiceName.Replace("\"", ""));
            // The cache is keyed by file name alone, so a file already copied there after an
            // upload (see voiceUpload_UploadFinishEvent) is played without a download. The
            // download itself runs synchronously on the calling thread.
            if (!File.Exists(recordSoundFileFolder + voiceName))
            {
                HttpClient httpClient = new HttpClient(Main.address + "/attachmentController/downFile.action?id=" + sid, HttpClient.getHttpClientContext());
                httpClient.SaveAsFile(recordSoundFileFolder + voiceName);
            }

            //播放音频文件
            mciSendString("close temp_alias", null, 0, 0);
            // The previous alias is closed first, because opening the same alias again would fail
            // while it is still open. Quoting the path keeps folders with spaces working.
            mciSendString("open \"" + recordSoundFileFolder + voiceName + "\" alias temp_alias", null, 0, 0);
            mciSendString("play temp_alias", null, 0, 0);
        }

        //2016-4-12 新增属性
        string guid;
        /// <summary>
        /// Set by the code that creates the form, before it is shown: ChatForm_Load uses userId as
        /// the key into Mainframe.personInfo and Mainframe.messages.
        /// </summary>
        public string userId;
        public string userName;
        public string userUuid;
        object photoId;
        /// <summary>
        /// Number of pixels by which the history pane widens the window when dmLabel5_Click shows
        /// it, and by which it shrinks again when hidden.
        /// </summary>
        public int delta = 200;

        //记录一些属性的状态
        string isBold = "0";
        string isItalic = "0";
        string isUnderline = "0";
        string color = "0";
        string fs = "9";
        string ff = "宋体";

        //1-全屏，0-非全屏
        int windowState = 0;

        /// <summary>
        /// Size captured at the end of ChatForm_Load; pictureBox1_Click uses it to restore and
        /// re-centre the window when leaving full-screen mode.
        /// </summary>
        int width = 0;
        int height = 0;

        //临时音频文件储存文件夹
        string recordSoundFileFolder = AppDomain.CurrentDomain.BaseDirectory + "content/cache/";
        /// <summary>
        /// Fixed target of every recording. A new recording overwrites the last one, so it is
        /// copied into the cache under its server name once uploaded.
        /// </summary>
        string recordSoundFile = AppDomain.CurrentDomain.BaseDirectory + "content/cache/record_tmp.mp3";

        public ChatForm()
        {
            InitializeComponent();
        }

        Font font;
        ContextMenu contextMenu;

        /// <summary>
        /// Order matters here: the style fields are loaded before the combo box texts are assigned,
        /// because assigning the text can raise SelectedIndexChanged. Its handler calls setFont,
        /// which writes every field back to SysProps.
        /// </summary>
        private void ChatForm_Load(object sender, EventArgs e)
        {
            historyBrowser.Visible = false;
            isBold = SysProps.get("isBold");
            isItalic = SysProps.get("isItalic");
            isUnderline = SysProps.get("isUnderline");
            color = SysProps.get("color");
            fs = SysProps.get("fs");
            ff = SysProps.get("ff");

            // Empty stored values fall back to the same defaults the field initializers use: no
            // bold, italic or underline, colour 0, size 9, and the 宋体 family.
            if ("".Equals(isBold)) isBold = "0";
            if ("".Equals(isItalic)) isItalic = "0";
            if ("".Equals(isUnderline)) isUnderline = "0";
            if ("".Equals(color)) color = "0";
            if ("".Equals(fs)) fs = "9";
            if ("".Equals(ff)) ff = "宋体";

            fontFamily.Text = ff;
            fontSize.Text = fs;
            setFont();

            // Menu opened by dmButton3 to choose the send key; each item stores its mode under the
            // "enter" key in SysProps, which textarea_KeyDown reads on every key press.
            contextMenu = new ContextMenu();

            MenuItem item1 = new MenuItem();
            MenuItem item2 = new MenuItem();
            item1.Text = "按Enter键发送消息";
            item2.Text = "按Ctrl+Enter键发送消息";
            item1.Click += new EventHandler(enter1_Click);
            item2.Click += new EventHandler(enter2_Click);

            contextMenu.MenuItems.AddRange(new MenuItem[] { item1, item2 });

            //2016-4-12
            guid = Guid.NewGuid().ToString();
            // Registers this window under a fresh GUID. The close handlers and the failed lookup
            // below remove the same key, so the collection does not keep a disposed form.
            Mainframe.formRegisterCollection.Add(guid, this);

            extBrowser.Navigate("file:///" + AppDomain.CurrentDomain.BaseDirectory + "content/chat/extInfo.html");
            // Lets script in the profile page call this form's public methods; the class-level
            // ComVisible attribute is what lets WebBrowser expose the form to script.
            extBrowser.ObjectForScripting = this;
            extBrowser.DocumentCompleted += new WebBrowserDocumentCompletedEventHandler(extBrowser_DocumentCompleted);
            extBrowser.IsWebBrowserContextMenuEnabled = false;

            browser.Navigate("file:///" + AppDomain.CurrentDomain.BaseDirectory + "content/chat/chat.html");
            browser.IsWebBrowserContextMenuEnabled = false;
            browser.ObjectForScripting = this;
            browser.DocumentCompleted += new WebBrowserDocumentCompletedEventHandler(browser_DocumentCompleted);


            JObject userInfoItem;

            try
            {
                // If no profile is known for userId the lookup throws. The window then unregisters
                // and disposes itself before it is shown, even though the pages have already
                // started navigating.
                userInfoItem = Mainframe.personInfo[userId];
            }
            catch (Exception ex)
            {
                Mainframe.formRegisterCollection.Remove(guid);
                Dispose();
                return;
            }

            userUuid = userInfoItem["uuid"].ToString();
            photoId = userInfoItem["photoId"];
            label1.Text = "与 " + userName + " 对话中";
            this.Text = "与 " + userName + " 对话中";
            textarea.KeyDown += new KeyEventHandler(textarea_KeyDown);

            // The timer (1000 ms interval) flashes the taskbar button on each tick from the moment
            // the window loads; ChatForm_Activated stops it once the user focuses the window.
            timer1.Tick += new EventHandler(timer1_Tick);
            timer1.Start();

            // Puts the session cookies into the WinINet store for the upload page, so requests the
            // WebBrowser controls make there carry the logged-in session.
            Win32.InternetSetCookie(Main.address + "/system/frame/im/upload.jsp", null, Main.cookies);

            ToolTip tips = new ToolTip();

            tips.SetToolTip(fontBold, "粗体");
            tips.SetToolTip(fontItalic, "倾斜");
            tips.SetToolTip(fontUnderline, "下划线");
            tips.SetToolTip(fontColor, "字体颜色");
            tips.SetToolTip(face, "表情");
            tips.SetToolTip(cutBtn, "截屏(Ctrl+Shift+A)");

            width = Width;
            height = Height;
        }

        /// <summary>
        /// Mode "1": plain Enter sends and Ctrl+Enter inserts a line break.
        /// </summary>
        private void enter1_Click(object sender, EventArgs e)
        {
            //设置Enter为发送信息 按下ctrl+Enter为换行
            SysProps.put("enter", "1");
            SysProps.save();

        }

        /// <summary>
        /// Mode "2": Ctrl+Enter sends. Any value other than "1", including an unset key, behaves
        /// this way in textarea_KeyDown.
        /// </summary>
        private void enter2_Click(object sender, EventArgs e)
        {
            //设置按下ctrl+Enter为发送信息 Enter为换行
            SysProps.put("enter", "2");
            SysProps.save();

        }

        /// <summary>
        /// Rebuilds the input box font from the style fields and persists all six values. Every
        /// style handler and the combo box handlers end here.
        /// </summary>
        private void setFont()
        {

            // Starts from the current style and sets or clears one flag at a time, so a flag that
            // is not handled here survives the rebuild.
            FontStyle fontStyle = textarea.Font.Style;

            if ("0".Equals(isBold))
            {
                fontStyle &= ~FontStyle.Bold;

            }
            else
            {
                fontStyle |= FontStyle.Bold;
            }
            if ("0".Equals(isItalic))
            {
                fontStyle &= ~FontStyle.Italic;

            }
            else
            {
                fontStyle |= FontStyle.Italic;
            }
            if ("0".Equals(isUnderline))
            {
                fontStyle &= ~FontStyle.Underline;

            }
            else
            {
                fontStyle |= FontStyle.Underline;
            }

            // The size string is parsed as a whole point size, so values such as "9" or "14" from
            // the combo list become 9 pt or 14 pt.
            textarea.Font = new Font(ff, int.Parse(fs),
                fontStyle);
            // A colour that does not parse as an integer is reset to "0" before it is used and
            // saved, so a bad stored value does not come back on the next load.
            try
            {

                int.Parse(color);
            }
            catch (Exception e)
            {
                color = "0";
            }
            // Alpha is forced to 255 so the text is always opaque. For example, "0" gives black,
            // and "-16776961" (0xFF0000FF) gives blue.
            textarea.ForeColor = Color.FromArgb(255, Color.FromArgb(int.Parse(color)));

            SysProps.put("isBold", isBold);
            SysProps.put("isItalic", isItalic);
            SysProps.put("isUnderline", isUnderline);
            SysProps.put("ff", ff);
            SysProps.put("fs", fs);
            SysProps.put("color", color);

            SysProps.save();

        }

        /// <summary>
        /// Runs when chat.html has loaded, the earliest point at which its script functions can be
        /// invoked. It sets both avatars and renders the queued messages.
        /// </summary>
        private void browser_DocumentCompleted(object sender, WebBrowserDocumentCompletedEventArgs e)
        {
            try
            {
                JObject receive = Mainframe.personInfo[userId];
                JObject sender1 = Mainframe.personInfo[Main.userId];

                // The avatar image is picked by the sex field, so a value of 1 gives
                // "../images/avatar1.png". Any failure here, including a missing message queue, is
                // swallowed and leaves the page unfilled.
                browser.Document.InvokeScript("setMyAvatar", new object[] { "../images/avatar" + sender1["sex"] + ".png" });
                browser.Document.InvokeScript("setOtherAvatar", new object[] { "../images/avatar" + receive["sex"] + ".png" });
                RenderMsg();
                
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Fills the profile page from Mainframe.personInfo once extInfo.html has loaded, then
        /// fetches the real photo in the background.
        /// </summary>
        private void extBrowser_DocumentCompleted(object sender, WebBrowserDocumentCompletedEventArgs e)
        {
            JObject receive = Mainframe.personInfo[userId];
            extBrowser.Document.GetElementById("userName").InnerText = receive["userName"].ToString();
            // Department and role lookups may fail for an unknown id; the field is then left as
            // the page shows it instead of aborting the rest of the profile.
            JObject deptInfoItem = null;
            try
            {
                deptInfoItem = Mainframe.deptInfo[receive["deptId"].ToString()];
            }
            catch (Exception ex)
            {
            }

            JObject roleInfoItem = null;
            try
            {
                roleInfoItem = Mainframe.roleInfo[receive["roleId"].ToString()];
            }
            catch (Exception ex)
            {
            }
            if (deptInfoItem != null)
                extBrowser.Document.GetElementById("deptName").InnerText = deptInfoItem["deptName"].ToString();
            if (roleInfoItem != null)
                extBrowser.Document.GetElementById("roleName").InnerText = roleInfoItem["roleName"].ToString();

            // Concatenating with "" turns a missing or null JSON value into an empty string rather
            // than throwing.
            extBrowser.Document.GetElementById("mobilNo").InnerText = receive["mobilNo"] + "";
            extBrowser.Document.GetElementById("telNoDept").InnerText = receive["telNoDept"] + "";
            extBrowser.Document.GetElementById("email").InnerText = receive["email"] + "";
            extBrowser.Document.GetElementById("oicqNo").InnerText = receive["oicqNo"] + "";

            // The photo is fetched on a worker thread so a slow server does not block the window;
            // ChangePhoto marshals the result back.
            Thread thread = new Thread(new ThreadStart(downloadUserAvatar));
            thread.Start();
        }

        /// <summary>
        /// Downloads the contact photo into the cache as avatar_&lt;photoId&gt;.png unless it is
        /// already there, or photoId is null. It then asks the UI thread to show it.
        /// </summary>
        private void downloadUserAvatar()
        {
            HttpClient httpClient = new HttpClient(Main.address + "/attachmentController/downFile.action?id=" + photoId, HttpClient.getHttpClientContext());
            String avatarPath = AppDomain.CurrentDomain.BaseDirectory + "content/cache/avatar_" + photoId + ".png";
            if (photoId != null && !File.Exists(avatarPath))
            {
                httpClient.SaveAsFile(avatarPath);
            }
            ChangePhoto();
        }

        private delegate void ChangePhotoDelegate();

        /// <summary>
        /// Runs on a worker thread first, then re-enters itself on the UI thread through
        /// BeginInvoke, because controls and the page DOM may only be touched there.
        /// </summary>
        private void ChangePhoto()
        {
            if (this.InvokeRequired)
            {
                ChangePhotoDelegate d = new ChangePhotoDelegate(ChangePhoto);
                this.BeginInvoke(d);
                return;
            }

            String avatarPath = AppDomain.CurrentDomain.BaseDirectory + "content/cache/avatar_" + photoId + ".png";
            // A failed or skipped download leaves no file, and the default avatar from the
            // designer stays in place.
            if (File.Exists(avatarPath))
            {
                photo.ImageLocation = avatarPath;
                extBrowser.Document.GetElementById("avatar").SetAttribute("src", "file:///" + avatarPath);
            }
        }

        /// <summary>
        /// Handles the send key chosen through the dmButton3 menu. Text that is empty or only
        /// whitespace is never sent.
        /// </summary>
        private void textarea_KeyDown(object sender, KeyEventArgs e)
        {
            String enter = SysProps.get("enter");

            if ("1".Equals(enter))
            {
                // CompareTo(Keys.Control) != 0 means the modifiers are anything but exactly
                // Control, so Enter and Shift+Enter both send in mode "1". Setting Handled stops
                // the Enter from also adding a line break.
                if (e.KeyCode == Keys.Enter && e.Modifiers.CompareTo(Keys.Control) != 0 && !"".Equals(textarea.Text.Trim()))
                {
                    e.Handled = true;
                    sendMsg();
                    textarea.Text = "";
                }
                // Ctrl+Enter is left to the RichTextBox default, which inserts the line break.
                if (e.Modifiers.CompareTo(Keys.Control) == 0)
                {
                    if (e.KeyCode == Keys.Enter)
                    {
                        return;
                    }
                }
            }
            else
            {
                if (e.Modifiers.CompareTo(Keys.Control) == 0 && e.KeyCode == Keys.Enter && !"".Equals(textarea.Text.Trim()))
                {
                    e.Handled = true;
                    sendMsg();
                    textarea.Text = "";
                }
            }


        }

        /// <summary>
        /// Releases the mouse capture and sends WM_SYSCOMMAND with SC_MOVE plus HTCAPTION, so
        /// dragging the header panel moves the borderless window as a title bar would.
        /// </summary>
        private void panel1_MouseDown(object sender, MouseEventArgs e)
        {
            Win32.ReleaseCapture();
            Win32.SendMessage(this.Handle, 0x0112, 0xF012, 0);
        }

        /// <summary>
        /// Renders every message queued for this contact as an incoming message. The queue entry is
        /// then removed, so a later call does not show the same messages twice.
        /// </summary>
        public void RenderMsg()
        {
            if (browser.InvokeRequired)
            {
                browser.BeginInvoke(new MethodInvoker(RenderMsg));
                return;
            }

            List<MessageModel> msgList = Mainframe.messages[userId];
            for (int i = 0; i < msgList.Count; i++)
            {
                MessageModel msgModel = msgList[i];
                JObject sender = Mainframe.personInfo[msgModel.from];
                // The time is HTML-encoded because the page inserts it as markup next to the
                // device label from getDevice.
                browser.Document.InvokeScript("renderCommingMsg", new object[] { receivedMsgContentFilter(msgModel), HttpUtility.HtmlEncode(msgModel.time) + "&nbsp;来自&nbsp;" + getDevice(msgModel.dvc) });
            }
            Mainframe.messages.Remove(userId);
        }

        private delegate void ChangeVoiceDelegate(string id, string sec, string attachName);

        /// <summary>
        /// Tells the chat page that an image is in the cache so it can replace its loading
        /// placeholder; calls from worker threads are marshalled to the UI thread.
        /// </summary>
        public void ShowPic(string sid, string attachName)
        {
            if (browser.InvokeRequired)
            {
                ShowPicDelegate d = new ShowPicDelegate(ShowPic);
                browser.BeginInvoke(d, sid, attachName);
                return;
            }
            browser.Document.InvokeScript("ShowPic", new object[] { sid, attachName });

        }
        private delegate void ShowPicDelegate(string sid, string attachName);

        /// <summary>
        /// Called from page script for each received image. A cached file is shown at once, and a
        /// missing one is downloaded on a worker thread before ShowPic is called.
        /// </summary>
        public void IM_DownloadImage(string sid, string attachName)
        {
            attachName = Path.GetFileName(attachName);
            if (!File.Exists(recordSoundFileFolder + attachName))
            {
                Thread thread = new Thread(() =>
                    {
                        HttpClient httpClient = new HttpClient(Main.address + "/attachmentController/downFile.action?id=" + sid, HttpClient.getHttpClientContext());
                        httpClient.SaveAsFile(recordSoundFileFolder + attachName);
                        ShowPic(sid, attachName);

                    });
                thread.Start();
            }
            else
            {
                ShowPic(sid, attachName);
            }
        }
        /// <summary>
        /// HTML-encodes the raw text first, so markup in a received message shows as text. Only the
        /// recognised tokens become HTML in formatMsgContent.
        /// </summary>
        private string receivedMsgContentFilter(MessageModel msg)
        {
            return formatMsgContent(HttpUtility.HtmlEncode(msg.c));
        }

        /// <summary>
        /// Builds a value that can sit inside a single-quoted JavaScript string within a
        /// double-quoted onclick attribute. It undoes the earlier HTML encoding, escapes for
        /// JavaScript, and then encodes for the attribute.
        /// </summary>
        private static string scriptArg(string htmlText)
        {
            return HttpUtility.HtmlAttributeEncode(HttpUtility.JavaScriptStringEncode(HttpUtility.HtmlDecode(htmlText)));
        }

        /// <summary>
        /// Turns message text into chat HTML. Each line break character becomes &lt;br/&gt;, so
        /// "\r\n" gives two breaks, and each token becomes a clickable element.
        /// </summary>
        private string formatMsgContent(string content)
        {
            content = content.Replace("\n", "<br/>");
            content = content.Replace("\r", "<br/>");
            Regex r = new Regex(@"\[#FILE:[^\]]+:[0-9]+\]");
            MatchCollection mc = r.Matches(content);
            foreach (Match m in mc)
            {
                // Splitting "[#FILE:a.doc:42]" on ':' gives "[#FILE", "a.doc" and "42]". The ']'
                // is stripped to get the id, which gives a link labelled a.doc that calls
                // downloadFile('42').
                string[] parts = m.Value.Split(':');
                // string.Replace replaces every copy of the token at once, so a repeated token is
                // handled on its first match and later matches find nothing left to replace.
                content = content.Replace(m.Value, "<span style=\"cursor:pointer;color:red\" onclick=\"downloadFile('" + parts[2].Replace("]", "") + "')\">" + parts[1] + "</span>");
            }
            r = new Regex(@"\[#VOICE:[^\]]+:[0-9]+:[0-9]+\]");
            mc = r.Matches(content);
            foreach (Match m in mc)
            {
                // "[#VOICE:x.mp3:5:77]" gives parts x.mp3, 5 and "77]". The last character is cut
                // to get the id, which gives a bubble labelled "5s" that calls PlaySound('77',
                // 'x.mp3').
                string[] parts = m.Value.Split(':');
                content = content.Replace(m.Value, "<div class='voice_bg' onclick=\"PlaySound('" + parts[3].Substring(0, parts[3].Length - 1) + "','" + scriptArg(parts[1]) + "')\"><a>" + parts[2] + "s</a></div>");
            }
            r = new Regex(@"\[#IMG:[^\]]+:[0-9]+\]");
            mc = r.Matches(content);
            foreach (Match m in mc)
            {
                // "[#IMG:p.jpg:9]" renders a loading gif with the id pic9 whose onload calls
                // LoadPic('9', 'p.jpg'). The local [#IMG:guid] placeholders have too few colons to
                // match here.
                string[] parts = m.Value.Split(':');
                string attachId = parts[2].Substring(0, parts[2].Length - 1);
                content = content.Replace(m.Value, "<img id='pic" + attachId + "' src='../images/loading.gif' onload=\"LoadPic('" + attachId + "','" + scriptArg(parts[1]) + "')\" />");
            }

            return "<span style='font-size:12px;font-family:宋体'>" + content + "</span>";
        }

        /// <summary>
        /// Builds three versions of the input while walking it one character at a time. sb holds
        /// the raw text with local image paths, sbView holds the encoded HTML for the sender's own
        /// view, and sbClone holds the wire text with image tokens.
        /// </summary>
        private void sendMsg()
        {
            if (browser.InvokeRequired)
            {
                browser.BeginInvoke(new MethodInvoker(sendMsg));
                return;
            }

            MessageModel msgModel = new MessageModel();
            msgModel.to = userId;
            msgModel.fs = fs;
            msgModel.ff = ff;
            // Cloned before content and time are set, so the copy carries only to, fs and ff; its
            // time is copied below and its content is filled once the uploads finish.
            MessageModel msgClone = (MessageModel)msgModel.Clone();
            List<string> imageList = new List<string>();

            StringBuilder sb = new StringBuilder();
            StringBuilder sbClone = new StringBuilder();
            StringBuilder sbView = new StringBuilder();
            String guid = System.Guid.NewGuid().ToString();

            for (int i = 0; i < textarea.TextLength; i++)
            {
                // Selecting one position at a time lets SelectionType tell text from an embedded
                // object, because each pasted picture takes up a single character position.
                textarea.Select(i, 1);

                if (textarea.SelectionType == RichTextBoxSelectionTypes.Object)
                {
                    // An embedded picture is read back through the clipboard, so sending a message
                    // with images replaces whatever the user had copied.
                    textarea.Copy();
                    Image img = Clipboard.GetImage();
                    if (img != null)
                    {
                        // Each image gets its own GUID, which names the temporary JPEG and fills
                        // the placeholder [#IMG:guid] that is swapped for the server's name and id
                        // after upload.
                        guid = System.Guid.NewGuid().ToString();
                        img.Save(recordSoundFileFolder + guid + ".jpg", ImageFormat.Jpeg);
                        sb.Append("<img src='" + recordSoundFileFolder + guid + ".jpg' />");
                        sbView.Append("<img src='" + recordSoundFileFolder + guid + ".jpg' />");
                        sbClone.Append("[#IMG:" + guid + "]");
                        img.Dispose();
                        imageList.Add(guid);
                    }
                }
                else
                {
                    sb.Append(textarea.SelectedText);
                    sbClone.Append(textarea.SelectedText);
                    sbView.Append(HttpUtility.HtmlEncode(textarea.SelectedText));
                }
            }

            textarea.Clear();

            msgModel.c = sb.ToString();
            msgModel.time = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            msgClone.time = msgModel.time;

            // The sender sees the message at once, before any upload finishes, with images shown
            // from their local temporary files.
            browser.Document.InvokeScript("renderMyMsg", new object[] { formatMsgContent(sbView.ToString()), msgModel.time });
            if (imageList.Count != 0)
            {
                // Images are uploaded one by one on a worker thread. The message is sent only
                // after every placeholder has been replaced, so the receiver never gets a local
                // GUID token.
                Thread thread = new Thread(() =>
                          {
                              try
                              {
                                  foreach (string inGuid in imageList)
                                  {
                                      FileUpload fileUpload = new FileUpload();
                                      String response = fileUpload.Upload_Request(Main.address + @"/messageAttachServlet/upload.action", recordSoundFileFolder + inGuid + ".jpg", inGuid + ".jpg");
                                      JObject o = (JObject)JsonConvert.DeserializeObject(response);
                                      // Example: "hi[#IMG:<guid>]" becomes
                                      // "hi[#IMG:photo.jpg:123]" when the server answers with
                                      // attachName photo.jpg and sid 123.
                                      sbClone.Replace("[#IMG:" + inGuid + "]", "[#IMG:" + o["attachName"] + ":" + o["sid"] + "]");
                                      // Keeping a copy under the server name lets IM_DownloadImage
                                      // find the picture in the cache without downloading it
                                      // again.
                                      File.Copy(recordSoundFileFolder + inGuid + ".jpg", recordSoundFileFolder + o["attachName"]);
                                      File.Delete(recordSoundFileFolder + inGuid + ".jpg");
                                  }
                                  msgClone.c = sbClone.ToString();
                                  Mainframe.sendMsg(msgClone);
                              }
                              catch (Exception ex)
                              {
                                  MessageBox.Show("发送图片错误：" + ex.Message);
                              }
                          });
                thread.Start();
            }
            else
            {
                // Without images sb equals the plain text, so the original model is sent directly.
                Mainframe.sendMsg(msgModel);
            }
        }

        /// <summary>
        /// Maps the sender's device code to the label shown after each received message; codes
        /// other than 1 to 4 give the unknown-device label.
        /// </summary>
        public static string getDevice(string dvc)
        {
            if ("1".Equals(dvc))
                return "Web网页在线";
            else if ("2".Equals(dvc))
                return "PC在线";
            else if ("3".Equals(dvc))
                return "Android在线";
            else if ("4".Equals(dvc))
                return "IOS在线";
            else
                return "未知设备";
        }
        
        /// <summary>
        /// Closes the conversation: Mainframe is told this contact's dialog is gone, the
        /// registration from ChatForm_Load is removed, and the form is disposed.
        /// </summary>
        private void pictureBox4_Click(object sender, EventArgs e)
        {
            Mainframe.CloseDlg(userId);
            Mainframe.formRegisterCollection.Remove(guid);
            Dispose();
        }

        private void pictureBox3_Click(object sender, EventArgs e)
        {
            BrowserForm emailForm = new BrowserForm("发送邮件", "/system/core/email/send.jsp?toUsers=" + userUuid, 1024, 600);
            emailForm.Show();
        }

        /// <summary>
        /// A message made of one pasted image has TextLength 1, so it is still sent. Only a fully
        /// empty box is ignored.
        /// </summary>
        private void dmButton2_Click(object sender, EventArgs e)
        {
            if (textarea.TextLength == 0) return;

            sendMsg();
            textarea.Focus();
        }

        private void button2_Click(object sender, EventArgs e)
        {
            pictureBox4_Click(sender, e);
        }

        private void pictureBox5_Click(object sender, EventArgs e)
        {
            WindowState = FormWindowState.Minimized;
        }

        /// <summary>
        /// Can be called from any thread. It restarts the flashing timer so the taskbar button
        /// blinks until the window is activated.
        /// </summary>
        public void flashWindow()
        {
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new MethodInvoker(flashWindow));
                return;
            }
            timer1.Start();
        }


        private void timer1_Tick(object sender, EventArgs e)
        {
            Win32.FlashWindow(Handle, true);

        }

        private void ChatForm_Enter(object sender, EventArgs e)
        {

        }

        private void ChatForm_Activated(object sender, EventArgs e)
        {
            timer1.Stop();
        }


        private void pictureBox2_Click(object sender, EventArgs e)
        {
            extBrowser.Visible = false;
        }

        /// <summary>
        /// Called from page script after an upload made through the page. It sends a file token
        /// that formatMsgContent on the receiving side turns into a download link.
        /// </summary>
        public void IM_SEND_FILE_MSG(string attachName, string attachId)
        {
            Mainframe.sendMsg(new MessageModel { to = userId, fs = "12px", ff = "宋体", c = "向您发送文件[#FILE:" + attachName + ":" + attachId + "]" });
        }

        /// <summary>
        /// The hidden downloadBrowser is sent to the download URL after the session cookie is set,
        /// so the browser's own download handling fetches the file for the logged-in user.
        /// </summary>
        public void IM_DOWNLOAD_FILE(string attachId)
        {
            Win32.InternetSetCookie(Main.address + "/attachmentController/downFile.action", null, Main.cookies);

            downloadBrowser.Navigate(Main.address + "/attachmentController/downFile.action?id=" + attachId);

        }

        private void button1_Click_1(object sender, EventArgs e)
        {
            sendMsg();
        }

        private void pictureBox2_Click_1(object sender, EventArgs e)
        {
            extBrowser.Visible = true;
        }

        public void IM_RESET()
        {
            extBrowser.Visible = true;
        }

        /// <summary>
        /// Toggles between the saved size and the full working area. Restoring centres the window;
        /// for example, a 1920x1040 working area and an 800x650 window give (560, 195).
        /// </summary>
        private void pictureBox1_Click(object sender, EventArgs e)
        {
            if (windowState == 1)
            {
                SetBounds((Screen.PrimaryScreen.WorkingArea.Width - width) / 2, (Screen.PrimaryScreen.WorkingArea.Height - height) / 2, width, height);
                pictureBox1.Image = Properties.Resources.max;
                windowState = 0;
            }
            else
            {
                SetBounds(0, 0, Screen.PrimaryScreen.WorkingArea.Width, Screen.PrimaryScreen.WorkingArea.Height);
                pictureBox1.Image = Properties.Resources._return;
                windowState = 1;
            }
            // The chat page is told to re-lay itself out after the size change.
            browser.Document.InvokeScript("resizeFunc");
        }

        private void ChatForm_Paint(object sender, PaintEventArgs e)
        {

        }

        private void dmButton1_Click(object sender, EventArgs e)
        {
            Mainframe.CloseDlg(userId);
            Mainframe.formRegisterCollection.Remove(guid);
            Dispose();
        }


        /// <summary>
        /// The default hit test runs first; its result is replaced only when the cursor is within 5
        /// pixels of an edge, which makes that strip a resize border.
        /// </summary>
        protected override void WndProc(ref Message m)
        {
            base.WndProc(ref m);

            if (m.Msg == WM_NCHITTEST)
            {
                //产生了鼠标移动消息  
                Point vPoint = new Point((short)((int)m.LParam & 0xFFFF), (short)((int)m.LParam >> 16 & 0xFFFF));
                vPoint = PointToClient(vPoint);

                if (this.WindowState != FormWindowState.Maximized)
                {
                    //四角处理  
                    //左上角  
                    if (vPoint.X <= 5 && vPoint.Y <= 5)
                    {
                        m.Result = (IntPtr)HTTOPLEFT;
                    }

                    //左下角  
                    else if (vPoint.X <= 5 && vPoint.Y >= ClientSize.Height - 5)
                    {
                        m.Result = (IntPtr)HTBOTTOMLEFT;
                    }
                    else if (vPoint.X >= ClientSize.Width - 5 && vPoint.Y <= 5)
                    {
                        m.Result = (IntPtr)HTTOPRIGHT;
                    }

                    //右下角  
                    else if (vPoint.X >= ClientSize.Width - 5 && vPoint.Y >= ClientSize.Height - 5)
                    {
                        m.Result = (IntPtr)HTBOTTOMRIGHT;
                    }

                    //四边处理  
                    else if (vPoint.X <= 5)
                    {
                        m.Result = (IntPtr)HTLEFT;
                    }
                    else if (vPoint.X >= ClientSize.Width - 5)
                    {
                        m.Result = (IntPtr)HTRIGHT;
                    }
                    else if (vPoint.Y <= 5)
                    {
                        m.Result = (IntPtr)HTTOP;
                    }
                    else if (vPoint.Y >= ClientSize.Height - 5)
                    {
                        m.Result = (IntPtr)HTBOTTOM;
                    }
                }
            }
        }

        /// <summary>
        /// A cancelled dialog keeps the old colour; setFont still runs and saves the unchanged
        /// values.
        /// </summary>
        private void fontColor_Click(object sender, EventArgs e)
        {
            DialogResult result = colorDialog.ShowDialog();

            if (result == DialogResult.OK)
            {
                color = colorDialog.Color.ToArgb() + "";
            }
            setFont();
        }

        private void fontBold_Click(object sender, EventArgs e)
        {
            if ("0".Equals(isBold))
            {
                isBold = "1";
            }
            else
            {
                isBold = "0";
            }
            setFont();
        }

        private void fontItalic_Click(object sender, EventArgs e)
        {
            if ("0".Equals(isItalic))
            {
                isItalic = "1";
            }
            else
            {
                isItalic = "0";
            }
            setFont();
        }

        private void fontUnderline_Click(object sender, EventArgs e)
        {
            if ("0".Equals(isUnderline))
            {
                isUnderline = "1";
            }
            else
            {
                isUnderline = "0";
            }
            setFont();
        }


        /// <summary>
        /// Fires when the list selection changes; the text is stored and parsed as a whole point
        /// size in setFont.
        /// </summary>
        private void fontSize_SelectedIndexChanged(object sender, EventArgs e)
        {
            fs = fontSize.Text;
            setFont();
        }

        private void fontFamily_SelectedIndexChanged(object sender, EventArgs e)
        {
            ff = fontFamily.Text;
            setFont();
        }

        /// <summary>
        /// Opens the mail page addressed to this contact in a window 200 pixels smaller than the
        /// working area each way.
        /// </summary>
        private void dmLabel2_Click(object sender, EventArgs e)
        {
            string title = "邮件";
            string url = "/system/core/email/send.jsp?toUsers=" + userUuid;
            int width = Screen.PrimaryScreen.WorkingArea.Width - 200;
            int height = Screen.PrimaryScreen.WorkingArea.Height - 200;
            IM_OpenNavigation(title, url, width, height);
        }

        /// <summary>
        /// Public so page scripts can also open server pages in a BrowserForm; location is passed
        /// to BrowserForm as given.
        /// </summary>
        public void IM_OpenNavigation(string title, string location, int width, int height)
        {
            BrowserForm emailForm = new BrowserForm(title, location, width, height);
            emailForm.Show();
        }

        private void dmLabel3_Click(object sender, EventArgs e)
        {
            string url = "/system/core/base/message/group/addUpdate.jsp?to=" + userUuid;
            IM_OpenNavigation("管理群组", url, 800, 600);
        }

        /// <summary>
        /// Starts recording from the default device into recordSoundFile as 32 kbit/s MP3, then
        /// tells the page to show its recording UI. That page later calls IM_Finish or IM_Stop.
        /// </summary>
        private void dmLabel4_Click(object sender, EventArgs e)
        {
            try
            {
                this.mp3SoundCapture.CaptureDevice = Istrib.Sound.SoundCaptureDevice.Default;
                this.mp3SoundCapture.NormalizeVolume = true;
                this.mp3SoundCapture.OutputType = Mp3SoundCapture.Outputs.Mp3;
                this.mp3SoundCapture.WaveFormat = Istrib.Sound.Formats.PcmSoundFormat.Pcm44kHz16bitStereo;
                this.mp3SoundCapture.Mp3BitRate = Istrib.Sound.Formats.Mp3BitRate.BitRate32;
                this.mp3SoundCapture.WaitOnStop = true;
                this.mp3SoundCapture.Start(recordSoundFile);
                browser.Document.InvokeScript("Record");
                
            }
            catch (Exception ex)
            {
                MessageBox.Show("录制音频错误，请尝试打开系统麦克风");
            }
        }

        public void IM_Record()
        {
        }

        /// <summary>
        /// Called from page script with the recording length in seconds. It stops the capture,
        /// shows a progress placeholder keyed by a new GUID, and uploads the MP3 on a worker
        /// thread.
        /// </summary>
        public void IM_Finish(int sec)
        {
            try
            {
                this.mp3SoundCapture.Stop();
                String guid = System.Guid.NewGuid().ToString();

                browser.Document.InvokeScript("renderMyMsg", new object[] { "<div id='pgdiv" + guid + "'>发送语音：<span class='fup' id='pg" + guid + "'>0%</span></div>", "" });
               

                Thread thread = new Thread(() =>
                {
                    try
                    {
                        FileInfo fileInfo = new FileInfo(recordSoundFile);
                        FileUpload fileUpload = new FileUpload();
                        fileUpload.UploadEvent += new EventHandler<UploadEventArgs>(voiceUpload_UploadEvent);
                        // The GUID and length travel as upload parameters so the event handlers,
                        // which get only the event arguments, can find the placeholder and build
                        // the voice token.
                        fileUpload.Params.Add("id", guid);
                        fileUpload.Params.Add("sec", sec + "");
                        fileUpload.UploadFinishEvent += new EventHandler<UploadFinishEventArgs>(voiceUpload_UploadFinishEvent);
                        fileUpload.Upload_Request(Main.address + @"/messageAttachServlet/upload.action", recordSoundFile, "record_tmp.mp3");
                    }
                    catch (Exception)
                    {
                        ChangeFileUploadProgress(guid, "发送失败");
                    }
                });

                thread.Start();

            }
            catch (Exception e)
            {
                MessageBox.Show("录制音频错误：" + e.StackTrace);
            }
        }

        /// <summary>
        /// Reports progress only when the bytes sent are a multiple of 40960, to limit updates; for
        /// example, 40960 of 102400 bytes gives "40%".
        /// </summary>
        private void voiceUpload_UploadEvent(object sender, UploadEventArgs args)
        {
            String prog = (Math.Round((double)args.BytesSend / args.BytesTotal, 2) * 100) + "";
            String id = args.Params["id"];
            if (args.BytesSend % (4096 * 10) == 0)
            {
                ChangeFileUploadProgress(id, prog + "%");
            }
        }

        /// <summary>
        /// Replaces the progress placeholder with a playable bubble, then sends a
        /// [#VOICE:name:seconds:sid] token built from the server's JSON answer.
        /// </summary>
        private void voiceUpload_UploadFinishEvent(object sender, UploadFinishEventArgs args)
        {
            String id = args.Params["id"];
            String sec = args.Params["sec"];
            JObject o = (JObject)JsonConvert.DeserializeObject(args.Result);
            ChangeVoice(id, sec, o["attachName"] + "");
            Mainframe.sendMsg(new MessageModel { c = "[#VOICE:" + o["attachName"] + ":" + sec + ":" + o["sid"] + "]", to = userId, fs = fs, ff = ff, t = "2" });
            // The recording is cached under its server name so IM_PlaySound finds it locally; the
            // next recording overwrites record_tmp.mp3.
            File.Copy(recordSoundFile, recordSoundFileFolder + o["attachName"]);

        }

        /// <summary>
        /// Upload events can fire off the UI thread, so the call is marshalled before the page is
        /// touched.
        /// </summary>
        private void ChangeVoice(string id, string sec, string attachName)
        {
            if (browser.InvokeRequired)
            {
                ChangeVoiceDelegate d = new ChangeVoiceDelegate(ChangeVoice);
                browser.BeginInvoke(d, id, sec, attachName);
                return;
            }
            browser.Document.InvokeScript("ChangeToVoice", new object[] { id, sec, attachName });
        }

        /// <summary>
        /// Called from page script to stop the capture without uploading anything.
        /// </summary>
        public void IM_Stop()
        {
            try
            {
                this.mp3SoundCapture.Stop();
            }
            catch (Exception e)
            {
                MessageBox.Show("录制音频错误：" + e.StackTrace);
            }
        }

        private void face_Click(object sender, EventArgs e)
        {
            MessageBox.Show("功能优化中，敬请期待……");
        }

        /// <summary>
        /// Uploads a chosen file on a worker thread while the page shows its name, size and a
        /// progress span whose id is "pg" plus a new GUID.
        /// </summary>
        private void dmLabel1_Click(object sender, EventArgs e)
        {
            DialogResult result = openFileDialog.ShowDialog();

            if (result == DialogResult.OK)
            {
                // The last segment after the final backslash is the bare file name, used both for
                // display and as the upload name.
                string[] saveName = openFileDialog.FileName.Split('\\');
                FileInfo fileInfo = new FileInfo(openFileDialog.FileName);

                String guid = System.Guid.NewGuid().ToString();
                browser.Document.InvokeScript("renderMyMsg", new object[] { "文件：[" + saveName[saveName.Length - 1] + "]&nbsp;&nbsp;大小：" + FileUtility.CountSize(fileInfo.Length) + "&nbsp;&nbsp;进度：<span class='fup' id='pg" + guid + "'>0%</span>", "" });
               
                Thread thread = new Thread(() =>
                {
                    try
                    {
                        FileUpload fileUpload = new FileUpload();
                        fileUpload.UploadEvent += new EventHandler<UploadEventArgs>(fileUpload_UploadEvent);
                        fileUpload.Params.Add("id", guid);
                        fileUpload.Params.Add("name", saveName[saveName.Length - 1]);
                        fileUpload.Params.Add("length", FileUtility.CountSize(fileInfo.Length));
                        fileUpload.UploadFinishEvent += new EventHandler<UploadFinishEventArgs>(fileUpload_UploadFinishEvent);

                        fileUpload.Upload_Request(Main.address + @"/messageAttachServlet/upload.action", openFileDialog.FileName, saveName[saveName.Length - 1]);
                    }
                    catch (Exception)
                    {
                        ChangeFileUploadProgress(guid, "发送失败");
                    }
                });

                thread.Start();
            }
        }

        private void fileUpload_UploadEvent(object sender, UploadEventArgs args)
        {
            String prog = (Math.Round((double)args.BytesSend / args.BytesTotal, 2) * 100) + "";
            String id = args.Params["id"];
            if (args.BytesSend % (4096 * 10) == 0)
            {
                ChangeFileUploadProgress(id, prog + "%");
            }
        }

        /// <summary>
        /// Marks the upload complete, then sends a file token built from the server's fileName and
        /// sid, which the receiver's formatMsgContent turns into a download link.
        /// </summary>
        private void fileUpload_UploadFinishEvent(object sender, UploadFinishEventArgs args)
        {
            String id = args.Params["id"];
            String name = args.Params["name"];
            String length = args.Params["length"];
            ChangeFileUploadProgress(id, "发送完毕");
            JObject o = (JObject)JsonConvert.DeserializeObject(args.Result);
            Mainframe.sendMsg(new MessageModel { c = "向您发送文件：[#FILE:" + o["fileName"] + ":" + o["sid"] + "]", to = userId, fs = fs, ff = ff, t = "2" });

        }

        private delegate void ChangeFileUploadProgressDelegate(string id, string content);
        /// <summary>
        /// Updates the progress span with the id "pg" + id created by the upload and recording
        /// handlers; calls from upload threads are marshalled first.
        /// </summary>
        private void ChangeFileUploadProgress(string id, string content)
        {
            if (browser.InvokeRequired)
            {
                ChangeFileUploadProgressDelegate d = new ChangeFileUploadProgressDelegate(ChangeFileUploadProgress);
                browser.BeginInvoke(d, id, content);
                return;
            }

            browser.Document.InvokeScript("updateProgress", new object[] { "pg" + id, content });
        }

        private void ChatForm_HandleDestroyed(object sender, EventArgs e)
        {
            this.mp3SoundCapture.Stop();
        }

        /// <summary>
        /// Toggles the history pane with the profile pane. The form grows or shrinks by delta, and
        /// anchoring moves the right-anchored controls along with it. The explicit changes cancel
        /// the stretch of the left-right anchored parts, so the chat column keeps its width while
        /// the history pane gains delta.
        /// </summary>
        private void dmLabel5_Click(object sender, EventArgs e)
        {
            // Name and id are URL-encoded as UTF-8 so non-ASCII names survive in the query string;
            // the session cookie is set for that URL before navigating.
            String url = Main.address + "/system/core/base/message/manager/personDialogue.jsp?personId=" + userUuid + "&personName=" + HttpUtility.UrlEncode(userName, Encoding.UTF8) + "&userId=" + HttpUtility.UrlEncode(userId, Encoding.UTF8);
            if (!historyBrowser.Visible)
            {
                Win32.InternetSetCookie(url, null, Main.cookies);
                historyBrowser.Navigate(url);
                extBrowser.Visible = false;
                historyBrowser.Visible = true;
                historyBrowser.Left -= delta;
                historyBrowser.Width += delta;
                Width += delta;
                browser.Width -= delta;
                panel5.Width -= delta;
                panel2.Width -= delta;
                panel3.Left -= delta;
            }
            else
            {
                extBrowser.Visible = true;
                historyBrowser.Visible = false;
                historyBrowser.Left += delta;
                historyBrowser.Width -= delta;
                Width -= delta;
                browser.Width += delta;
                panel5.Width += delta;
                panel2.Width += delta;
                panel3.Left += delta;
            }
        }

        private void textarea_KeyDown_1(object sender, KeyEventArgs e)
        {
            if (e.Control)
            {
                Keys key = e.KeyCode;
            }

        }

        private void panel1_Paint(object sender, PaintEventArgs e)
        {

        }

        /// <summary>
        /// Opens the send-key menu at the top-left corner of the small arrow button.
        /// </summary>
        private void dmButton3_Click(object sender, EventArgs e)
        {
            Point show = new Point(0, 0);

            contextMenu.Show(dmButton3, show);
        }

        private void cutBtn_Click(object sender, EventArgs e)
        {
            Main.StartCapture();
        }
    }
}
