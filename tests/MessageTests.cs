/*
 * Exercises messaging between the client, logged in as zhangsan, and Peer objects acting as other
 * users on the same server. The tests cover text, group chat, file upload with progress, voice,
 * received pictures and screen capture. Sent messages are checked through the peer's Receive and
 * Download. What the client shows is checked in the scripts printed to ui.Output. Downloaded
 * attachments land in the cache folder, and tests delete files there to force another download.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using IMClient.OA.controls;
using IMClient.OA.form;
using IMClient.OA.layout;
using IMClient.OA.tools;
using Newtonsoft.Json.Linq;
using Xunit;

namespace IMClient.Tests
{
    [Collection("ui")]
    public class MessageTests : IDisposable
    {
        private readonly UiFixture ui;
        private readonly string cache = AppDomain.CurrentDomain.BaseDirectory + "content/cache/";

        public MessageTests(UiFixture ui)
        {
            this.ui = ui;
        }

        public void Dispose()
        {
            ui.CloseAll();
        }

        private ChatForm OpenChat(string name)
        {
            return ui.DoubleClick<ChatForm>(ui.LoginToMainframe("zhangsan"), name);
        }

        /// <summary>
        /// Polls until the peer gets at least one message and returns the first; any others in the
        /// same batch are not returned.
        /// </summary>
        private JObject ReceiveOne(Peer peer)
        {
            JArray received = null;
            ui.WaitFor(() => (received = peer.Receive()).Count > 0);
            return (JObject)received[0];
        }

        /// <summary>A voice finished while the server answers uploads with an error: its bubble says it failed.</summary>
        private void VoiceUploadFails(object form, Action record)
        {
            int failed = Regex.Matches(ui.Output.ToString(), "\",\"发送失败\"\\)").Count;
            Main.address = ui.Address + "/offline";
            record();
            ui.Call(form, "IM_Finish", 1);
            ui.WaitFor(() => Regex.Matches(ui.Output.ToString(), "\",\"发送失败\"\\)").Count > failed);
            Main.address = ui.Address;
        }

        [Fact]
        public void TextReachesTheOtherSideAndIncomingTextIsRendered()
        {
            ChatForm chat = OpenChat("李四");
            Peer lisi = new Peer(ui.Address, "lisi");
            RichTextBox textarea = UiFixture.Get<RichTextBox>(chat, "textarea");

            ui.Call(chat, "dmButton2_Click", null, null);
            // With an empty text box, the send button must send nothing.
            Assert.Empty(lisi.Receive());

            ui.On(() => textarea.Text = "你好李四");
            ui.Call(chat, "dmButton2_Click", null, null);
            JObject sent = ReceiveOne(lisi);
            Assert.Equal("你好李四", sent["c"].ToString());
            Assert.Equal("zhangsan", sent["from"].ToString());
            Assert.Contains("renderMyMsg(\"<span style='font-size:12px;font-family:宋体'>你好李四</span>\"", ui.Output.ToString());

            // The client must turn an incoming "[#FILE:a.txt:7]" into a clickable span that calls
            // downloadFile('7') and shows a.txt.
            lisi.Send(new JObject { ["to"] = "zhangsan", ["c"] = "收到 [#FILE:a.txt:7]" });
            ui.WaitFor(() => ui.Output.ToString().Contains("收到 <span style=\"cursor:pointer;color:red\" onclick=\"downloadFile('7')\">a.txt</span>"));

            new Peer(ui.Address, "wangwu").Send(new JObject { ["to"] = "zhangsan", ["c"] = "王五来信" });
            // A message from a user with no open window must open a ChatForm for that user.
            ui.WaitFor(() => Application.OpenForms.OfType<ChatForm>().Any(f => f.Text == "与 王五 对话中"));
            ui.WaitFor(() => ui.Output.ToString().Contains("王五来信"));
        }

        [Fact]
        public void GroupMessagesReachEveryMemberWithTheSendersName()
        {
            GChatForm group = ui.DoubleClick<GChatForm>(ui.LoginToMainframe("zhangsan"), "全体同事");
            Peer lisi = new Peer(ui.Address, "lisi");
            Peer wangwu = new Peer(ui.Address, "wangwu");

            ui.On(() => UiFixture.Get<RichTextBox>(group, "textarea").Text = "群里好");
            ui.Call(group, "dmButton2_Click", null, null);
            Assert.Equal("1", ReceiveOne(lisi)["grp"].ToString());
            Assert.Equal("群里好", ReceiveOne(wangwu)["c"].ToString());

            lisi.Send(new JObject { ["grp"] = "1", ["c"] = "李四在群里" });
            // An incoming group message is rendered as its HTML-encoded text, followed by the
            // HTML-encoded sender name.
            ui.WaitFor(() => ui.Output.ToString().Contains(WebUtility.HtmlEncode("李四在群里") + "</span>\",\"" + WebUtility.HtmlEncode("李四") + "&nbsp;"));

            ui.Call(group, "IM_Record");
            ui.Call(group, "IM_Finish", 2);
            JObject voice = ReceiveOne(lisi);
            Assert.Equal("1", voice["grp"].ToString());
            // The number given to IM_Finish reappears as the middle field. IM_Finish 2 gives
            // "[#VOICE:<n>_record_tmp.mp3:2:<sid>]", where group 1 is the file name and group 2
            // the attachment id.
            Match sound = Regex.Match(voice["c"].ToString(), @"^\[#VOICE:(\d+_record_tmp.mp3):2:(\d+)\]$");
            Assert.True(sound.Success);
            string cached = cache + sound.Groups[1].Value;
            ui.WaitFor(() => File.Exists(cached));
            // The cached copy is deleted so that IM_PlaySound has to fetch the file again, here
            // with a "语音/" prefix that still lands under the bare name.
            File.Delete(cached);
            ui.Call(group, "IM_PlaySound", sound.Groups[2].Value, "语音/" + sound.Groups[1].Value);
            Assert.Equal(lisi.Download(sound.Groups[2].Value), File.ReadAllBytes(cached));
            VoiceUploadFails(group, () => ui.Call(group, "IM_Record"));

            string seed = AppDomain.CurrentDomain.BaseDirectory + "seed.json";
            // seed.json serves as any file content uploaded as pic.png. The server names it sid +
            // "_" + fileName, so sid 6 gives "6_pic.png".
            JObject picture = JObject.Parse(new FileUpload().Upload_Request(ui.Address + "/messageAttachServlet/upload.action", seed, "pic.png"));
            ui.Call(group, "IM_DownloadImage", picture["sid"].ToString(), "图/" + picture["attachName"]);
            ui.WaitFor(() => ui.Output.ToString().Contains("ShowPic(\"" + picture["sid"] + "\",\"" + picture["attachName"] + "\")"));
            Assert.Equal(File.ReadAllBytes(seed), File.ReadAllBytes(cache + picture["attachName"]));

            ui.Call(group, "enter1_Click", null, null);
            ui.On(() => UiFixture.Get<RichTextBox>(group, "textarea").Text = "换行");
            // In enter1 mode, Ctrl+Enter sends nothing from a group window either.
            ui.Call(group, "textarea_KeyDown", null, new KeyEventArgs(Keys.Enter | Keys.Control));
            Assert.Empty(lisi.Receive());

            ui.Call(group, "IM_OpenDialog", "wangwu", "王五");
            Assert.Equal("与 王五 对话中", ui.Open<ChatForm>().Text);
        }

        [Fact]
        public void ChosenFileIsUploadedWithProgressAndSentAsLink()
        {
            ChatForm chat = OpenChat("李四");
            Peer lisi = new Peer(ui.Address, "lisi");
            string folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName())).FullName;
            string path = Path.Combine(folder, "报告.bin");
            // 102400 bytes counting 0 to 255 over and over, so a reordered or truncated download
            // would not compare equal.
            byte[] data = Enumerable.Range(0, 102400).Select(i => (byte)i).ToArray();
            File.WriteAllBytes(path, data);

            OpenFileDialog dialog = UiFixture.Get<OpenFileDialog>(chat, "openFileDialog");
            ui.On(() => dialog.InitialDirectory = folder);
            // The file dialog is modal and would block ui.Call, so the click is posted and the
            // test drives the dialog afterwards.
            ui.Post(() => ui.Call(chat, "dmLabel1_Click", null, null));
            Button open = UiFixture.Get<Button>(dialog, "openSaveButton");
            ui.WaitFor(() => open.Visible);
            ui.On(() =>
            {
                UiFixture.Get<ComboBox>(dialog, "fileNameComboBox").Text = path;
                open.PerformClick();
            });

            Match link = Regex.Match(ReceiveOne(lisi)["c"].ToString(), @"\[#FILE:(.+):(\d+)\]$");
            // The file name part of the link carries the full local path.
            Assert.Equal(path, link.Groups[1].Value);
            Assert.Equal(data, lisi.Download(link.Groups[2].Value));
            // A "40%" progress step and the "发送完毕" status must both have been printed.
            ui.WaitFor(() => ui.Output.ToString().Contains("\",\"40%\")"));
            Assert.Contains("\",\"发送完毕\")", ui.Output.ToString());

            ui.Call(chat, "IM_DOWNLOAD_FILE", link.Groups[2].Value);
            // Downloading a file link must navigate the browser to downFile.action with the
            // attachment id.
            Assert.Contains("navigate: " + ui.Address + "/attachmentController/downFile.action?id=" + link.Groups[2].Value, ui.Output.ToString());
        }

        [Fact]
        public void VoiceIsRecordedSentCancelledAndPlayed()
        {
            ChatForm chat = OpenChat("李四");
            Peer lisi = new Peer(ui.Address, "lisi");

            ui.Call(chat, "dmLabel4_Click", null, null);
            ui.Call(chat, "IM_Stop");
            // The first recording is cancelled by IM_Stop, so only this second one, finished with
            // length 3, may reach lisi; the Empty check below confirms it.
            ui.Call(chat, "dmLabel4_Click", null, null);
            ui.Call(chat, "IM_Finish", 3);
            Match voice = Regex.Match(ReceiveOne(lisi)["c"].ToString(), @"^\[#VOICE:(\d+_record_tmp.mp3):3:(\d+)\]$");
            Assert.True(voice.Success);
            Assert.Empty(lisi.Receive());
            ui.WaitFor(() => ui.Output.ToString().Contains("ChangeToVoice") && ui.Output.ToString().Contains(voice.Groups[1].Value));
            Assert.Contains("script: eval ('Record()');", ui.Output.ToString());

            string cached = cache + voice.Groups[1].Value;
            ui.WaitFor(() => File.Exists(cached));
            File.Delete(cached);
            // The sound is played twice, each time from an empty cache: once by the bare name and
            // once with the "语音/" prefix, and both times the cached bytes must match the server's.
            ui.Call(chat, "IM_PlaySound", voice.Groups[2].Value, voice.Groups[1].Value);
            Assert.Equal(lisi.Download(voice.Groups[2].Value), File.ReadAllBytes(cached));
            File.Delete(cached);
            ui.Call(chat, "IM_PlaySound", voice.Groups[2].Value, "语音/" + voice.Groups[1].Value);
            Assert.Equal(lisi.Download(voice.Groups[2].Value), File.ReadAllBytes(cached));
            VoiceUploadFails(chat, () => ui.Call(chat, "dmLabel4_Click", null, null));
        }

        [Fact]
        public void ReceivedPictureIsDownloadedIntoTheCacheAndShown()
        {
            ChatForm chat = OpenChat("李四");
            string picture = Path.Combine(Path.GetTempPath(), "pic.png");
            File.WriteAllBytes(picture, new byte[] { 137, 80, 78, 71, 1, 2, 3 });
            JObject uploaded = JObject.Parse(new FileUpload().Upload_Request(ui.Address + "/messageAttachServlet/upload.action", picture, "pic.png"));
            string sid = uploaded["sid"].ToString(), name = uploaded["attachName"].ToString();

            new Peer(ui.Address, "lisi").Send(new JObject { ["to"] = "zhangsan", ["c"] = "[#IMG:" + name + ":" + sid + "]" });
            // An incoming IMG link first renders a loading image whose onload calls LoadPic with
            // the same sid and name.
            ui.WaitFor(() => ui.Output.ToString().Contains("<img id='pic" + sid + "' src='../images/loading.gif' onload=\"LoadPic('" + sid + "','" + name + "')\" />"));

            ui.Call(chat, "IM_DownloadImage", sid, name);
            ui.WaitFor(() => ui.Output.ToString().Contains("ShowPic(\"" + sid + "\",\"" + name + "\")"));
            Assert.Equal(File.ReadAllBytes(picture), File.ReadAllBytes(cache + name));
            File.Delete(cache + name);
            ui.Call(chat, "IM_DownloadImage", sid, "图/" + name);
            // The first ShowPic line is still in the output, so a second download is confirmed by
            // a count of two.
            ui.WaitFor(() => Regex.Matches(ui.Output.ToString(), Regex.Escape("ShowPic(\"" + sid + "\",\"" + name + "\")")).Count == 2);
            Assert.Equal(File.ReadAllBytes(picture), File.ReadAllBytes(cache + name));
        }

        [Fact]
        public void CutButtonPutsTheScreenIntoTheClipboard()
        {
            ChatForm chat = OpenChat("李四");
            // The clipboard is cleared first, so the image found afterwards comes from the cut
            // button.
            ui.On(() => Clipboard.Clear());

            ui.Call(chat, "cutBtn_Click", null, null);
            Assert.True(ui.On(() => Clipboard.ContainsImage()));
        }
    }
}
