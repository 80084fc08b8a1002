/*
 * Runs a borderless group chat window: a WebBrowser shows a local HTML chat page, and through
 * ObjectForScripting that page can call back into the form's public methods. Outgoing text and
 * pasted images are read from the RichTextBox, drawn in the local view at once, and passed to
 * Mainframe.sendMsg. Images, files and recorded MP3 voice clips are first uploaded on background
 * threads. Messages travel as plain text carrying [#FILE:…], [#VOICE:…] and [#IMG:…] tags, which
 * renderMsgContent expands into HTML for display. Helpers such as ShowPic, ChangeVoice and
 * ChangeFileUploadProgress move script calls back to the UI thread. Font choices and the Enter-key
 * mode persist in SysProps, and one cache folder holds attachments named by their server
 * attachment name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using IMClient.OA.model;
using IMClient.OA.tools;
using Istrib.Sound.Formats;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using System.Runtime.InteropServices;
using Istrib.Sound;
using IMClient.Properties;
using System.IO;
using System.Drawing;
using System.Drawing.Imaging;
using IMClient.OA.form;
using IMClient.OA.layout;

namespace IMClient.OA.controls
{
    [ComVisible(true)]
    public partial class GChatForm : Form
    {
        /// <summary>
        /// Declares the winmm MCI string interface; IM_PlaySound uses it to close, open and play an
        /// audio file under one fixed alias.
        /// </summary>
        [DllImport("winmm.dll")]
        public static extern uint mciSendString(
            string lpstrCommand,
            string lpstrReturnString,
            uint uReturnLength,
            uint hWndCallback);

        public static uint SND_ASYNC = 0x0001;
        public static uint SND_FILENAME = 0x00020000;

        /// <summary>
        /// 播放语音
        /// </summary>
        /// <param name="sid"></param>
        /// <param name="voiceName"></param>
        public void IM_PlaySound(string sid, string voiceName)
        {
            // Quotes are stripped and only the file name part is kept, so the cache path is always
            // recordSoundFileFolder plus a bare name; for example "\"dir/a.mp3\"" becomes "a.mp3".
            voiceName = Path.GetFileName(voiceName.Replace("\"", ""));
            // A clip is fetched only when it is not already cached; voiceUpload_UploadFinishEvent
            // copies the sender's own recording here under its server name, so that case plays
            // without a download. The download runs on the calling thread and finishes before
            // playback starts.
            if (!File.Exists(recordSoundFileFolder + voiceName))
            {
                HttpClient httpClient = new HttpClient(Main.address
                        + "/attachmentController/downFile.action?id=" + sid,
                        HttpClient.getHttpClientContext());
                httpClient.SaveAsFile(recordSoundFileFolder + voiceName);
            }
            // Closing the alias first releases whichever clip was opened last, so the same alias
            // can be reused for the new file; MCI return codes are not checked.
            mciSendString("close temp_alias", null, 0, 0);
            // The path is quoted inside the MCI command so folders with spaces still open.
            mciSendString("open \"" + recordSoundFileFolder + voiceName + "\" alias temp_alias", null, 0, 0);
            mciSendString("play temp_alias", null, 0, 0);
        }

        /// <summary>
        /// These delegates let ChangeFileUploadProgress, ChangeVoice and ShowPic re-invoke
        /// themselves on the browser's UI thread with the same arguments.
        /// </summary>
        private delegate void ChangeFileUploadProgressDelegate(string id, string content);

        private delegate void ChangeVoiceDelegate(string id, string sec, string attachName);

        private delegate void ShowPicDelegate(string sid, string attachName);

        /// <summary>
        /// Style flags are "0" or "1" strings, matching how they are saved to and read from
        /// SysProps; setFont treats any value other than "0" as on.
        /// </summary>
        private string isBold = "0";

        private string isItalic = "0";

        private string isUnderline = "0";

        /// <summary>
        /// Text colour as the decimal string of a Color.ToArgb value, e.g. "-65536" for red; "0"
        /// yields black once setFont forces the alpha to 255.
        /// </summary>
        private string color = "0";

        /// <summary>
        /// Font size in points as text; setFont passes it to int.Parse, so it must hold a whole
        /// number such as "9".
        /// </summary>
        private string fs = "9";

        private string ff = "宋体";

        /// <summary>
        /// Shared cache folder for downloaded voice clips and images, pasted images awaiting
        /// upload, and the recording file; paths are joined by plain concatenation, so the trailing
        /// slash matters.
        /// </summary>
        private string recordSoundFileFolder = AppDomain.CurrentDomain.BaseDirectory + "content/cache/";

        private string recordSoundFile = AppDomain.CurrentDomain.BaseDirectory + "content/cache/record_tmp.mp3";

        /// <summary>
        /// Key under which this window sits in Mainframe.formRegisterCollection; it is set on load
        /// and removed on close.
        /// </summary>
        private string guid;

        /// <summary>
        /// groupId keys the group's pending messages in Mainframe.gmessages and is stamped as grp
        /// on every outgoing message.
        /// </summary>
        public string groupId;

        public string groupName;

        /// <summary>
        /// 1 while the custom maximise button has stretched the window over the work area, 0
        /// otherwise; width and height hold the size captured at load, which is used to restore it.
        /// </summary>
        private int windowState = 0;

        private int width;

        private int height;

        private Font font;

        private ContextMenu contextMenu;

        public GChatForm()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Closing tells Mainframe the group dialog is gone, drops the registration made in
        /// GChatForm_Load, then disposes the form; dmButton1 routes here as well.
        /// </summary>
        private void pictureBox4_Click(object sender, EventArgs e)
        {
            Mainframe.CloseGDlg(groupId);
            Mainframe.formRegisterCollection.Remove(guid);
            Dispose();
        }

        public void ShowPic(string sid, string attachName)
        {
            // Download threads call this, so the script call is re-posted to the UI thread when
            // needed.
            if (browser.InvokeRequired)
            {
                ShowPicDelegate cd = new ShowPicDelegate(ShowPic);
                browser.BeginInvoke(cd, new object[] { sid, attachName });
            }
            else
            {
                // Hands the page the attachment id and the cached file name once the file is
                // already in the cache.
                browser.Document.InvokeScript("ShowPic", new object[] { sid, attachName });
            }
        }

        /// <summary>
        /// 下载图片
        /// </summary>
        /// <param name="sid"></param>
        public void IM_DownloadImage(string sid, string attachName)
        {
            // Only the file name part is kept, so the image is stored directly in the cache
            // folder.
            attachName = Path.GetFileName(attachName);
            // 下载
            if (!File.Exists(recordSoundFileFolder + attachName))
            {
                // A missing image is downloaded on a new thread so the window stays responsive;
                // ShowPic then marshals back to the UI thread.
                System.Threading.Thread thread = new System.Threading.Thread(() =>
                {
                    HttpClient httpClient = new HttpClient(Main.address
                        + "/attachmentController/downFile.action?id=" + sid,
                        HttpClient.getHttpClientContext());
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
        /// Saved style preferences are loaded first; an empty string from SysProps counts as unset
        /// and is replaced by the same defaults as the field initialisers.
        /// </summary>
        private void GChatForm_Load(object sender, EventArgs e)
        {
            isBold = SysProps.get("isBold");
            isItalic = SysProps.get("isItalic");
            isUnderline = SysProps.get("isUnderline");
            color = SysProps.get("color");
            fs = SysProps.get("fs");
            ff = SysProps.get("ff");
            if ("".Equals(isBold))
            {
                isBold = "0";
            }
            if ("".Equals(isItalic))
            {
                isItalic = "0";
            }
            if ("".Equals(isUnderline))
            {
                isUnderline = "0";
            }
            if ("".Equals(color))
            {
                color = "0";
            }
            if ("".Equals(fs))
            {
                fs = "9";
            }
            if ("".Equals(ff))
            {
                ff = "宋体";
            }
            // The combo boxes are updated to match, then setFont applies the style to the input
            // box and writes all values back.
            fontFamily.Text = ff;
            fontSize.Text = fs;
            setFont();
            // The menu opened by dmButton3 chooses the send key; the choice is stored under
            // "enter" and read on every key press in textarea_KeyDown.
            contextMenu = new ContextMenu();
            MenuItem enter1 = new MenuItem();
            MenuItem enter2 = new MenuItem();
            enter1.Text = "按Enter键发送消息";
            enter2.Text = "按Ctrl+Enter键发送消息";
            enter1.Click += enter1_Click;
            enter2.Click += enter2_Click;
            contextMenu.MenuItems.AddRange(new MenuItem[] { enter1, enter2 });


            // Each opened window gets a fresh GUID as its registration key.
            guid = Guid.NewGuid().ToString();
            Mainframe.formRegisterCollection.Add(guid, this);
            // Session cookies are copied into the WinINet cookie store for this URL before
            // navigating, so the embedded browser sends them with the request; the same is done
            // for the upload page below.
            Win32.InternetSetCookie(Main.address + "/system/frame/im/group_extinfo.jsp", null, Main.cookies);
            extBrowser.Navigate(Main.address + "/system/frame/im/group_extinfo.jsp?id=" + groupId);
            // Setting ObjectForScripting to this, with the class marked ComVisible, lets page
            // scripts in both browsers call public methods such as IM_PlaySound, IM_DownloadImage
            // and IM_Record.
            extBrowser.ObjectForScripting = this;
            extBrowser.IsWebBrowserContextMenuEnabled = false;
            // The chat view is a local HTML file; messages queued before it finishes loading are
            // drawn by browser_DocumentCompleted through RenderMsg.
            browser.Navigate("file:///" + AppDomain.CurrentDomain.BaseDirectory + "content/chat/chat.html");
            browser.IsWebBrowserContextMenuEnabled = false;
            browser.ObjectForScripting = this;
            browser.DocumentCompleted += new WebBrowserDocumentCompletedEventHandler(browser_DocumentCompleted);
            label2.Text = groupName;
            this.Text = "群组 " + groupName;
            textarea.KeyDown += textarea_KeyDown;
            Win32.InternetSetCookie(Main.address + "/system/frame/im/upload.jsp", null, Main.cookies);

            ToolTip toolTip = new ToolTip();
            toolTip.SetToolTip(fontBold, "粗体");
            toolTip.SetToolTip(fontItalic, "倾斜");
            toolTip.SetToolTip(fontUnderline, "下划线");
            toolTip.SetToolTip(fontColor, "字体颜色");
            toolTip.SetToolTip(face, "表情");
            toolTip.SetToolTip(cutBtn, "截屏(Ctrl+Shift+A)");

            // The size at load is kept as the restore size for pictureBox1_Click.
            width = this.Width;
            height = this.Height;
        }

        private void enter1_Click(object sender, EventArgs e)
        {
            SysProps.put("enter", "1");
            SysProps.save();
        }

        /// <summary>
        /// Ctrl+Enter mode; any stored value other than "1", including none at all, behaves this
        /// way.
        /// </summary>
        private void enter2_Click(object sender, EventArgs e)
        {
            SysProps.put("enter", "2");
            SysProps.save();
        }

        private void textarea_KeyDown(object sender, KeyEventArgs e)
        {
            // The mode is read from SysProps on every key press, so a change made from the menu
            // applies at once.
            string enter = SysProps.get("enter");
            if ("1".Equals(enter))
            {
                // In mode "1", Enter sends unless the modifiers are exactly Control, so
                // Shift+Enter also sends; blank or whitespace-only text is not sent, and Enter
                // then inserts a newline as usual.
                if (e.KeyCode == Keys.Enter && e.Modifiers.CompareTo(Keys.Control) != 0 && !"".Equals(textarea.Text.Trim()))
                {
                    e.Handled = true;//关键代码，避免回车时出现换行
                    sendMsg();
                    textarea.Text = "";
                }
                // Ctrl+Enter is left unhandled in this mode, so the box inserts a line break.
                if (e.Modifiers.CompareTo(Keys.Control) == 0 && e.KeyCode == Keys.Enter)
                {
                    return;
                }
            }
            else
            {
                // In the other mode only Ctrl+Enter with non-blank text sends; plain Enter types a
                // newline.
                if (e.Modifiers.CompareTo(Keys.Control) == 0 && e.KeyCode == Keys.Enter && !"".Equals(textarea.Text.Trim()))
                {
                    e.Handled = true;//关键代码，避免回车时出现换行
                    sendMsg();
                    textarea.Text = "";
                }
            }
        }

        public void IM_OpenDialog(string userId, string userName)
        {
            Mainframe.OpenDlg(userId, userName);
        }

        /// <summary>
        /// Builds one outgoing message from the RichTextBox, draws it in the local view at once and
        /// sends it, uploading any embedded images first.
        /// </summary>
        private void sendMsg()
        {
            // 解决线程无法访问问题
            if (browser.InvokeRequired)
            {
                // Re-posts itself to the UI thread because it reads and clears the RichTextBox and
                // calls page script.
                browser.BeginInvoke(new MethodInvoker(sendMsg));
            }
            else
            {
                MessageModel msg = new MessageModel();
                // Type "14" is set on the group messages built here, on voice messages and on
                // file-finish messages; IM_SEND_FILE_MSG sets no type.
                msg.t = "14";
                msg.fs = fs;
                msg.ff = ff;
                msg.grp = groupId;

                // The clone is taken before any content is set; it later carries the text with
                // uploaded image tags, while msg carries text only.
                MessageModel msgClone = (MessageModel)msg.Clone();

                List<string> imageList = new List<string>();
                // sb builds HTML for the sender's own view, sbText keeps plain text with images
                // dropped, and sbClone keeps text with [#IMG:guid] placeholders; for example, "hi"
                // followed by an image gives "hi", "hi" and "hi[#IMG:g]".
                StringBuilder sb = new StringBuilder();
                StringBuilder sbText = new StringBuilder();
                StringBuilder sbClone = new StringBuilder();
                // This local guid hides the field of the same name, so the window's registration
                // key is not touched.
                string guid = Guid.NewGuid().ToString();
                //解析图片
                for (int i = 0, l = textarea.TextLength; i < l; ++i)
                {
                    // Each character position is selected in turn; an embedded object takes one
                    // position and is read back through the clipboard.
                    textarea.Select(i, 1);
                    if (textarea.SelectionType == RichTextBoxSelectionTypes.Object)
                    {
                        // Copy replaces the user's clipboard contents with the object; objects
                        // that are not images give null from GetImage and are skipped.
                        textarea.Copy();
                        Image img = Clipboard.GetImage();
                        if (img != null)
                        {
                            guid = Guid.NewGuid().ToString();
                            // Each image is saved as a JPEG under a new GUID in the cache, so the
                            // upload thread can read it back by that id.
                            img.Save(recordSoundFileFolder + guid + ".jpg", ImageFormat.Jpeg);
                            sb.Append("<img src='" + System.Net.WebUtility.HtmlEncode(recordSoundFileFolder + guid + ".jpg") + "' />");
                            sbClone.Append("[#IMG:" + guid + "]");
                            img.Dispose();
                            imageList.Add(guid);
                        }
                    }
                    else
                    {
                        // Text is HTML-encoded for the local view but kept raw in the message
                        // content.
                        sb.Append(System.Net.WebUtility.HtmlEncode(textarea.SelectedText));
                        sbText.Append(textarea.SelectedText);
                        sbClone.Append(textarea.SelectedText);
                    }
                }
                // The box is emptied here, before the key handler also resets Text.
                textarea.Clear();
                msg.c = sbText.ToString();
                // Both copies share one timestamp, so the local render and the sent copy agree.
                msg.time = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                msgClone.time = msg.time;

                // 渲染自己的消息
                browser.Document.InvokeScript("renderMyMsg", new object[] { renderMsgContent(sb.ToString()), msg.time });

                // 图片上传并发送消息
                if (imageList.Count != 0)
                {
                    // 启动一个线程上传完所有图片后发送消息
                    System.Threading.Thread thread = new System.Threading.Thread(() =>
                    {
                        // Images are uploaded one by one, and each reply's attachName and sid
                        // replace the placeholder; for example, [#IMG:g] becomes [#IMG:a.jpg:42],
                        // the shape renderMsgContent expects.
                        try
                        {
                            foreach (string imgId in imageList)
                            {
                                FileUpload fileUpload = new FileUpload();
                                string response = fileUpload.Upload_Request(Main.address
                                    + "/messageAttachServlet/upload.action", recordSoundFileFolder + imgId + ".jpg", imgId + ".jpg");
                                JObject data = (JObject)JsonConvert.DeserializeObject(response);
                                sbClone.Replace("[#IMG:" + imgId + "]", "[#IMG:" + data["attachName"] + ":" + data["sid"] + "]");
                                //把文件复制到缓存
                                System.IO.File.Copy(recordSoundFileFolder
                                   + imgId + ".jpg", recordSoundFileFolder + data["attachName"]);
                                // The temporary GUID file is removed after the copy, which leaves
                                // the image cached under its server name for later display.
                                System.IO.File.Delete(recordSoundFileFolder + imgId + ".jpg");
                            }
                            // The message is sent only after every upload succeeds; an exception
                            // stops the loop and shows a message box from this worker thread, and
                            // the message, already drawn locally, is not sent.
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
                    // Without images, the plain-text msg is sent directly.
                    Mainframe.sendMsg(msg);
                }
            }
        }

        /// <summary>
        /// Draws the messages that arrived before the page was ready.
        /// </summary>
        private void browser_DocumentCompleted(object sender, WebBrowserDocumentCompletedEventArgs e)
        {
            try
            {
                RenderMsg();
            }
            /* 解决IE9以下会抛出的异常：
             * Domain=mscorlib
             * StackTrace:
               在 System.Runtime.InteropServices.Marshal.ThrowExceptionForHR(Int32 errorCode, IntPtr errorInfo)
               在 SHDocVw.DWebBrowserEvents2_Event.DocumentComplete(Object pDisp, Object& URL)
             * Source=System
             * 
             */
            catch (Exception) { }
        }

        /// <summary>
        /// Applies the style, size, family and colour fields to the input box and saves them all to
        /// SysProps; every toolbar handler and GChatForm_Load call it after changing a field.
        /// </summary>
        private void setFont()
        {
            // Starting from the current style keeps any bits other than bold, italic and
            // underline; each flag then sets or clears its own bit.
            FontStyle style = textarea.Font.Style;
            if ("0".Equals(isBold))
            {
                style = style & ~FontStyle.Bold;
            }
            else
            {
                style = style | FontStyle.Bold;
            }

            if ("0".Equals(isItalic))
            {
                style = style & ~FontStyle.Italic;
            }
            else
            {
                style = style | FontStyle.Italic;
            }

            if ("0".Equals(isUnderline))
            {
                style = style & ~FontStyle.Underline;
            }
            else
            {
                style = style | FontStyle.Underline;
            }

            // fs must parse as a whole number here.
            textarea.Font = new Font(ff, int.Parse(fs), style);

            // A colour that does not parse as an int is reset to "0" instead of failing the call.
            try
            {
                int.Parse(color);
            }
            catch (Exception)
            {
                color = "0";
            }

            // FromArgb(255, ...) forces full opacity, so a stored "0", which is transparent black,
            // still displays as black.
            textarea.ForeColor = Color.FromArgb(255, Color.FromArgb(int.Parse(color)));

            // All six values are written and saved on every call, even when nothing changed.
            SysProps.put("isBold", isBold);
            SysProps.put("isItalic", isItalic);
            SysProps.put("isUnderline", isUnderline);
            SysProps.put("ff", ff);
            SysProps.put("fs", fs);
            SysProps.put("color", color);
            SysProps.save();


        }
        /// <summary>
        /// 渲染缓存中消息
        /// </summary>
        public void RenderMsg()
        {
            // 解决线程无法访问问题
            if (browser.InvokeRequired)
            {
                // Marshals to the UI thread before reading the queue and calling page script.
                browser.BeginInvoke(new MethodInvoker(RenderMsg));
            }
            else
            {
                // Messages received before the page was ready wait in Mainframe.gmessages under
                // groupId; each is shown with the sender's name from Mainframe.personInfo, its
                // time and its device, then the whole queue is removed so nothing is drawn twice.
                List<MessageModel> gmsgs = Mainframe.gmessages[groupId];
                JObject userInfo = null;
                foreach (MessageModel msg in gmsgs)
                {
                    userInfo = Mainframe.personInfo[msg.from];
                    // Name and time are HTML-encoded before being joined with &nbsp;.
                    browser.Document.InvokeScript("renderCommingMsg", new object[] {
                        receivedMsgContentFilter(msg),
                        System.Net.WebUtility.HtmlEncode(userInfo["userName"] + "")+"&nbsp;"+ System.Net.WebUtility.HtmlEncode(msg.time)+"&nbsp;来自&nbsp;" + getDevice(msg.dvc)
                    });
                }
                Mainframe.gmessages.Remove(groupId);
            }

        }

        /// <summary>
        /// Maps a device code to a label: "1" web, "2" PC, "3" Android, "4" iOS; anything else,
        /// including null, gives the unknown-device text.
        /// </summary>
        public static string getDevice(string dvc)
        {
            if ("1".Equals(dvc))
            {
                return "Web网页在线";
            }
            else if ("2".Equals(dvc))
            {
                return "PC在线";
            }
            else if ("3".Equals(dvc))
            {
                return "Android在线";
            }
            else if ("4".Equals(dvc))
            {
                return "IOS在线";
            }
            else
            {
                return "未知设备";
            }
        }

        /// <summary>
        /// Incoming content is HTML-encoded before tags are expanded; the tag characters [, #, :, ]
        /// and digits pass through the encoding unchanged, so the tag patterns still match.
        /// </summary>
        private string receivedMsgContentFilter(MessageModel msg)
        {
            return renderMsgContent(System.Net.WebUtility.HtmlEncode(msg.c));
        }

        /// <summary>
        /// Prepares a value for a single-quoted JavaScript string inside an HTML attribute: the
        /// value is decoded, backslashes and single quotes are escaped, then it is encoded again.
        /// For example, "a'b" becomes "a\'b" and then "a\&amp;#39;b", which the browser turns back
        /// into a\'b before running the script.
        /// </summary>
        private static string jsArg(string htmlText)
        {
            string text = System.Net.WebUtility.HtmlDecode(htmlText);
            return System.Net.WebUtility.HtmlEncode(text.Replace("\\", "\\\\").Replace("'", "\\'"));
        }

        private string renderMsgContent(string ret)
        {
            // Each \n and each \r becomes its own break, so a Windows \r\n line ending gives two
            // <br/>.
            ret = ret.Replace("\n", "<br/>");
            ret = ret.Replace("\r", "<br/>");
            // File tags look like [#FILE:name:id]; Split(':') takes values[1] as the name and
            // values[2] as the id with its closing bracket removed, so the name must not contain a
            // colon.
            Regex reg = new Regex(@"\[#FILE:[^\]]+:[0-9]+\]");
            MatchCollection matches = reg.Matches(ret);
            foreach (Match m in matches)
            {
                string[] values = m.Value.Split(':');
                // Replace swaps every identical occurrence at once, so repeated tags are all
                // expanded in one pass.
                ret = ret.Replace(m.Value,
                 "<span style=\"cursor:pointer;color:red\" onclick=\"downloadFile('" + values[2].Replace("]", "") + "')\">" + values[1] + "</span>");
                // values[1] is already HTML-encoded text
            }
            //解析语音
            reg = new Regex(@"\[#VOICE:[^\]]+:[0-9]+:[0-9]+\]");
            // Voice tags look like [#VOICE:name:seconds:sid]; the click handler passes sid and
            // name to the page's PlaySound, and the seconds become the label, so
            // [#VOICE:v.mp3:5:77] shows "5s".
            matches = reg.Matches(ret);
            foreach (Match m in matches)
            {
                string[] values = m.Value.Split(':');
                ret = ret.Replace(m.Value, "<div class='voice_bg' onclick=\"PlaySound('"
                    + values[3].Substring(0, values[3].Length - 1) + "','" + jsArg(values[1]) + "')\"><a>" + values[2] + "s</a></div>");
            }

            //解析图片
            reg = new Regex(@"\[#IMG:[^\]]+:[0-9]+\]");
            // Image tags look like [#IMG:name:sid]; placeholders without a numeric sid, such as
            // the sender's [#IMG:guid], do not match.
            matches = reg.Matches(ret);
            foreach (Match m in matches)
            {
                string[] values = m.Value.Split(':');
                string sid = values[2].Substring(0, values[2].Length - 1);
                // The image first shows loading.gif, and its onload calls the page's LoadPic with
                // the sid and name; the element id "pic"+sid marks which picture belongs to which
                // attachment.
                ret = ret.Replace(m.Value, "<img id='pic" + sid + "' src='../images/loading.gif' onload=\"LoadPic('" + sid + "','" + jsArg(values[1]) + "')\" />");
            }
            // All content is wrapped in a fixed 12px 宋体 span, whatever the sender's fs and ff.
            return "<span style='font-size:12px;font-family:宋体'>" + ret + "</span>";
        }

        /// <summary>
        /// Flashes the window on each tick once flashWindow has started the timer.
        /// </summary>
        private void timer1_Tick(object sender, EventArgs e)
        {
            Win32.FlashWindow(this.Handle, true);
        }

        /// <summary>
        /// Posts itself to the UI thread when needed, so the Windows Forms timer is started on the
        /// thread that owns the form.
        /// </summary>
        public void flashWindow()
        {
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new MethodInvoker(flashWindow));
            }
            else
            {
                timer1.Start();
            }
        }


        private void dmButton2_Click(object sender, EventArgs e)
        {
            // Only a completely empty box is ignored here; whitespace-only text is still sent,
            // unlike with the key handler.
            if (textarea.TextLength == 0)
            {
                return;
            }
            sendMsg();
            textarea.Focus();
        }

        /// <summary>
        /// Announces a file already uploaded; the content carries a [#FILE:name:id] tag that
        /// receivers expand through renderMsgContent.
        /// </summary>
        public void IM_SEND_FILE_MSG(string attachName, string attachId)
        {
            Mainframe.sendMsg(new MessageModel()
            {
                grp = groupId,
                fs = "12px",
                ff = "宋体",
                c = "向您发送文件[#FILE:" + attachName + ":" + attachId + "]"
            });
        }

        //使用webbrowser下载文件
        public void IM_DOWNLOAD_FILE(string attachId)
        {
            // Sets the session cookie, then navigates the hidden browser to the download URL and
            // leaves the response to the browser's own handling.
            Win32.InternetSetCookie(Main.address + "/attachmentController/downFile.action", null, Main.cookies);
            downloadBrowser.Navigate(Main.address + "/attachmentController/downFile.action?id=" + attachId);
        }

        /// <summary>
        /// Hit-test values that WndProc returns to make the borderless form resizable from its
        /// edges and corners.
        /// </summary>
        private const int WM_NCHITTEST = 0x84;
        private const int HTLEFT = 10;
        private const int HTRIGHT = 11;
        private const int HTTOP = 12;
        private const int HTTOPLEFT = 13;
        private const int HTTOPRIGHT = 14;
        private const int HTBOTTOM = 15;
        private const int HTBOTTOMLEFT = 16;
        private const int HTBOTTOMRIGHT = 17;

        protected override void WndProc(ref Message m)
        {
            // The base call runs first, so normal results stand and only points within 5 pixels of
            // an edge are overridden.
            base.WndProc(ref m);
            if (m.Msg == WM_NCHITTEST)
            {
                // LParam packs screen X in the low word and Y in the high word; the short casts
                // keep negative coordinates on monitors left of or above the primary one.
                Point mpoint = new Point((short)((int)m.LParam & 0xffff), (short)((int)m.LParam >> 16 & 0xffff));
                mpoint = this.PointToClient(mpoint);
                // No resize borders are offered while the window is maximized.
                if (WindowState != FormWindowState.Maximized)
                {
                    // With an 800x650 client area, a point at (797, 3) falls in the right column
                    // with Y at most 5, which gives HTTOPRIGHT.
                    if (mpoint.X <= 5)
                    {
                        if (mpoint.Y <= 5)
                            m.Result = (IntPtr)HTTOPLEFT;
                        else
                   if (mpoint.Y >= this.ClientSize.Height - 5)
                            m.Result = (IntPtr)HTBOTTOMLEFT;
                        else
                            m.Result = (IntPtr)HTLEFT;
                    }
                    else if (mpoint.X >= this.ClientSize.Width - 5)
                    {
                        if (mpoint.Y <= 5)
                            m.Result = (IntPtr)HTTOPRIGHT;
                        else if (mpoint.Y >= this.ClientSize.Height - 5)
                            m.Result = (IntPtr)HTBOTTOMRIGHT;
                        else
                            m.Result = (IntPtr)HTRIGHT;
                    }
                    else
                    {
                        // Away from the side edges, only the top and bottom bands change the
                        // result; elsewhere the base result stays.
                        if (mpoint.Y <= 5)
                            m.Result = (IntPtr)HTTOP;
                        else if (mpoint.Y >= this.ClientSize.Height - 5)
                            m.Result = (IntPtr)HTBOTTOM;
                    }
                }
            }
        }

        /// <summary>
        /// Cancelling keeps the old colour, but setFont still runs and saves.
        /// </summary>
        private void fontColor_Click(object sender, EventArgs e)
        {
            DialogResult colorResult = colorDialog.ShowDialog();
            if (colorResult == DialogResult.OK)
            {
                // Stored as the decimal ARGB integer so setFont can parse it back.
                color = colorDialog.Color.ToArgb() + "";
            }
            setFont();
        }

        private void fontBold_Click(object sender, EventArgs e)
        {
            // Each toggle flips between "0" and "1"; any other stored value counts as on and is
            // switched to "0".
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

        private void fontSize_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Reads the combo text, which setFont then parses as an int.
            fs = fontSize.Text;
            setFont();
        }

        private void fontFamily_SelectedIndexChanged(object sender, EventArgs e)
        {
            ff = fontFamily.Text;
            setFont();
        }

        private void dmButton1_Click(object sender, EventArgs e)
        {
            pictureBox4_Click(sender, e);
        }

        /// <summary>
        /// Clicking the form's background drags the borderless window: capture is released, and
        /// WM_SYSCOMMAND (0x112) with 0xF012 starts the system move loop as if the caption were
        /// being dragged.
        /// </summary>
        private void GChatForm_MouseDown(object sender, MouseEventArgs e)
        {
            Win32.ReleaseCapture();
            Win32.SendMessage(this.Handle, 0x112, 0xF012, 0);
        }

        /// <summary>
        /// Toggles between filling the primary screen's work area and the load-time size centred in
        /// it; with a 1920x1040 work area and an 800x650 window, restoring places the window at
        /// (560, 195).
        /// </summary>
        private void pictureBox1_Click(object sender, EventArgs e)
        {
            if (windowState == 1)
            {
                this.SetBounds((Screen.PrimaryScreen.WorkingArea.Width - width) / 2,
                   (Screen.PrimaryScreen.WorkingArea.Height - height) / 2, width, height);
                pictureBox1.Image = Resources.max;
                windowState = 0;
            }
            else
            {
                this.SetBounds(0, 0, Screen.PrimaryScreen.WorkingArea.Width, Screen.PrimaryScreen.WorkingArea.Height);
                pictureBox1.Image = Resources._return;
                windowState = 1;
            }
            // The page's resizeFunc is called after each change so the chat view can lay itself
            // out again.
            browser.Document.InvokeScript("resizeFunc");
        }

        private void pictureBox5_Click(object sender, EventArgs e)
        {
            WindowState = FormWindowState.Minimized;
        }

        /// <summary>
        /// Records the default input device into recordSoundFile as 32 kbps MP3 from 44.1 kHz
        /// 16-bit stereo PCM, with volume normalisation on.
        /// </summary>
        public void IM_Record()
        {
            try
            {
                mp3SoundCapture.CaptureDevice = SoundCaptureDevice.Default;
                mp3SoundCapture.NormalizeVolume = true;
                mp3SoundCapture.OutputType = Mp3SoundCapture.Outputs.File;
                mp3SoundCapture.WaveFormat = PcmSoundFormat.Pcm44kHz16bitStereo;
                mp3SoundCapture.Mp3BitRate = Mp3BitRate.BitRate32;
                //录制完成后才会触发stopped，否则会出问题
                mp3SoundCapture.WaitOnStop = true;
                mp3SoundCapture.Start(recordSoundFile);
            }
            catch (Exception e)
            {
                MessageBox.Show("录制音频错误：" + e.StackTrace);
            }
        }

        /// <summary>
        /// Takes the recorded length in seconds; it stops capture, shows a progress line and
        /// uploads the file on a new thread.
        /// </summary>
        public void IM_Finish(int sec)
        {
            try
            {
                mp3SoundCapture.Stop();
                string guid = Guid.NewGuid().ToString();
                // The placeholder ids "pgdiv"+guid and "pg"+guid are what ChangeVoice and
                // ChangeFileUploadProgress later target, with guid passed along through the upload
                // parameters.
                browser.Document.InvokeScript("renderMyMsg", new object[] { "<div id='pgdiv" + guid + "'>发送语音：<span class='fup' id='pg" + guid + "'>0%</span></div>", "" });

                // 上传录音文件

                System.Threading.Thread thread = new System.Threading.Thread(() =>
                {
                    try
                    {
                        FileInfo fileInfo = new FileInfo(recordSoundFile);
                        FileUpload voiceUpload = new FileUpload();
                        voiceUpload.UploadEvent += new EventHandler<UploadEventArgs>(voiceUpload_UploadEvent);
                        // id and sec travel with the upload so the finish handler can update the
                        // right placeholder and build the voice tag.
                        voiceUpload.Params.Add("id", guid);
                        voiceUpload.Params.Add("sec", sec + "");
                        voiceUpload.UploadFinishEvent += new EventHandler<UploadFinishEventArgs>(voiceUpload_UploadFinishEvent);
                        voiceUpload.Upload_Request(Main.address + "/messageAttachServlet/upload.action",
                        recordSoundFile, "record_tmp.mp3");
                    }
                    catch (Exception)
                    {
                        // Any upload failure replaces the progress text with the failure message
                        // through the UI-thread helper.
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

        private void voiceUpload_UploadEvent(object sender, UploadEventArgs args)
        {
            // The percentage is the sent fraction rounded to two places, times 100; 40960 of
            // 102400 bytes gives 0.4, shown as "40".
            string progress = (Math.Round((double)args.BytesSend / args.BytesTotal, 2) * 100) + "";
            string id = args.Params["id"];
            //用户可以根据传递大小之间的比值，计算出百分比
            if (args.BytesSend % (10 * 1024 * 4) == 0)
            {
                // The page is updated only when BytesSend is an exact multiple of 40960 bytes,
                // which limits how often script is called.
                ChangeFileUploadProgress(id, progress + "%");
            }
        }

        /// <summary>
        /// Runs when the upload finishes; the reply's attachName and sid build
        /// [#VOICE:name:sec:sid], the shape renderMsgContent parses.
        /// </summary>
        private void voiceUpload_UploadFinishEvent(object sender, UploadFinishEventArgs args)
        {
            string id = args.Params["id"];
            string sec = args.Params["sec"];
            JObject data = (JObject)JsonConvert.DeserializeObject(args.Result);
            // Turns the sender's progress placeholder into a playable voice item.
            ChangeVoice(id, sec, data["attachName"] + "");
            //发送消息
            Mainframe.sendMsg(new MessageModel()
            {
                c = "[#VOICE:" + data["attachName"] + ":" + sec + ":" + data["sid"] + "]",
                grp = groupId,
                fs = fs,
                ff = ff,
                t = "14"
            });
            //把文件复制到缓存
            System.IO.File.Copy(recordSoundFile, recordSoundFileFolder + data["attachName"]);
        }


        /// <summary>
        /// Re-posts to the UI thread when needed, then calls the page's ChangeToVoice with the
        /// placeholder id, the length and the cached name.
        /// </summary>
        private void ChangeVoice(string id, string sec, string attachName)
        {
            if (browser.InvokeRequired)
            {
                ChangeVoiceDelegate cd = new ChangeVoiceDelegate(ChangeVoice);
                browser.BeginInvoke(cd, new object[] { id, sec, attachName });
            }
            else
            {
                browser.Document.InvokeScript("ChangeToVoice", new object[] { id, sec, attachName });
            }
        }
        /// <summary>
        /// Stops capture without uploading, unlike IM_Finish.
        /// </summary>
        public void IM_Stop()
        {
            try
            {
                mp3SoundCapture.Stop();
            }
            catch (Exception e)
            {
                MessageBox.Show("录制音频错误：" + e.StackTrace);
            }
        }

        /// <summary>
        /// Uses the same progress rule as the voice upload, for files chosen through dmLabel1.
        /// </summary>
        private void fileUpload_UploadEvent(object sender, UploadEventArgs args)
        {
            string progress = (Math.Round((double)args.BytesSend / args.BytesTotal, 2) * 100) + "";
            string id = args.Params["id"];
            //用户可以根据传递大小之间的比值，计算出百分比
            if (args.BytesSend % (10 * 1024 * 4) == 0)
            {
                ChangeFileUploadProgress(id, progress + "%");
            }
        }

        /// <summary>
        /// After a file upload, the progress span is set to the finished text and a
        /// [#FILE:fileName:sid] message built from the server reply is sent.
        /// </summary>
        private void fileUpload_UploadFinishEvent(object sender, UploadFinishEventArgs args)
        {
            string id = args.Params["id"];
            string name = args.Params["name"];
            string length = args.Params["length"];
            ChangeFileUploadProgress(id, "发送完毕");
            JObject data = (JObject)JsonConvert.DeserializeObject(args.Result);
            Mainframe.sendMsg(new MessageModel()
            {
                c = "向您发送文件：" + "[#FILE:" + data["fileName"] + ":" + data["sid"] + "]",
                grp = groupId,
                fs = fs,
                ff = ff,
                t = "14"
            });
        }

        /// <summary>
        /// Every progress span was created with the id "pg" plus the upload GUID, so the prefix is
        /// added here.
        /// </summary>
        private void ChangeFileUploadProgress(string id, string content)
        {
            if (browser.InvokeRequired)
            {
                ChangeFileUploadProgressDelegate cd = new ChangeFileUploadProgressDelegate(ChangeFileUploadProgress);
                browser.BeginInvoke(cd, new object[] { id, content });
            }
            else
            {
                browser.Document.InvokeScript("updateProgress", new object[] { "pg" + id, content });
            }
        }

        /// <summary>
        /// Stops any capture still running when the window handle is destroyed.
        /// </summary>
        private void GChatForm_HandleDestroyed(object sender, EventArgs e)
        {
            mp3SoundCapture.Stop();
        }

        /// <summary>
        /// Picks a file, shows a local line with its name, size and a progress span, then uploads
        /// it on a new thread; the finish handler sends the file message.
        /// </summary>
        private void dmLabel1_Click(object sender, EventArgs e)
        {
            DialogResult result = openFileDialog.ShowDialog();
            if (result == DialogResult.OK)
            {
                // The name is the last backslash-separated part of the chosen path.
                string[] saveName = openFileDialog.FileName.Split('\\');
                FileInfo fileInfo = new FileInfo(openFileDialog.FileName);
                string guid = Guid.NewGuid().ToString();
                browser.Document.InvokeScript("renderMyMsg", new object[] { "文件：[" + saveName[saveName.Length - 1]
                    + "]&nbsp;&nbsp;大小：" +  FileUtility.CountSize(fileInfo.Length)
                    +"&nbsp;&nbsp;进度：<span class='fup' id='pg"+guid+"'>0%</span>", "" });
                // 上传文件
                System.Threading.Thread thread = new System.Threading.Thread(() =>
                {
                    try
                    {
                        FileUpload fileUpload = new FileUpload();
                        fileUpload.UploadEvent += new EventHandler<UploadEventArgs>(fileUpload_UploadEvent);
                        fileUpload.Params.Add("id", guid);
                        fileUpload.Params.Add("name", saveName[saveName.Length - 1]);
                        fileUpload.Params.Add("length", FileUtility.CountSize(fileInfo.Length));
                        fileUpload.UploadFinishEvent += new EventHandler<UploadFinishEventArgs>(fileUpload_UploadFinishEvent);
                        fileUpload.Upload_Request(Main.address + "/messageAttachServlet/upload.action",
                        openFileDialog.FileName, saveName[saveName.Length - 1]);
                    }
                    catch (Exception)
                    {
                        ChangeFileUploadProgress(guid, "发送失败");
                    }
                });
                thread.Start();
            }
        }

        /// <summary>
        /// Opens the Enter-mode menu built in GChatForm_Load at the button's top-left corner.
        /// </summary>
        private void dmButton3_Click(object sender, EventArgs e)
        {
            Point p = new Point(0, 0);
            contextMenu.Show(dmButton3, p);
        }

        /// <summary>
        /// Starts screen capture through Main.StartCapture.
        /// </summary>
        private void cutBtn_Click(object sender, EventArgs e)
        {
            Main.StartCapture();
        }
    }
}
