using System;
using System.Collections.Generic;
using System.Threading;
using System.Windows.Forms;
using IMClient.OA.controls;
using IMClient.OA.form;
using IMClient.OA.model;
using IMClient.OA.tools;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace IMClient.OA.layout
{
    /// <summary>
    /// 主窗口：联系人和群组，收发消息，每个联系人或群组只开一个对话窗口
    /// </summary>
    public class Mainframe : Form
    {
        /// <summary>
        /// These are filled once on load and keyed by id as text. Route looks names up here, so an
        /// id that arrives in a message must be present.
        /// </summary>
        public static Dictionary<string, JObject> personInfo = new Dictionary<string, JObject>();
        public static Dictionary<string, JObject> deptInfo = new Dictionary<string, JObject>();
        public static Dictionary<string, JObject> roleInfo = new Dictionary<string, JObject>();
        public static Dictionary<string, JObject> groupInfo = new Dictionary<string, JObject>();
        /// <summary>
        /// messages is keyed by sender id and gmessages by group id. A key gets its list on its
        /// first message, and no key is removed here.
        /// </summary>
        public static Dictionary<string, List<MessageModel>> messages = new Dictionary<string, List<MessageModel>>();
        public static Dictionary<string, List<MessageModel>> gmessages = new Dictionary<string, List<MessageModel>>();
        public static Dictionary<string, Form> formRegisterCollection = new Dictionary<string, Form>();

        /// <summary>
        /// There is at most one window per id. An entry can still hold a disposed form after the
        /// window closes, so lookups also test IsDisposed.
        /// </summary>
        private static Dictionary<string, ChatForm> dialogs = new Dictionary<string, ChatForm>();
        private static Dictionary<string, GChatForm> gdialogs = new Dictionary<string, GChatForm>();

        public TreeView contacts = new TreeView { Dock = DockStyle.Fill };
        private TreeNode personNode;
        private TreeNode groupNode;

        public Mainframe()
        {
            Size = new System.Drawing.Size(260, 520);
            Controls.Add(contacts);
            contacts.NodeMouseDoubleClick += contacts_NodeMouseDoubleClick;
            Load += Mainframe_Load;
        }

        private void Mainframe_Load(object sender, EventArgs e)
        {
            // This runs on the UI thread before the window shows. The receive thread starts only
            // after the tables are filled, because route reads them.
            JObject data = JObject.Parse(new HttpClient(Main.address + "/im/contacts", HttpClient.getHttpClientContext()).Get());
            personNode = contacts.Nodes.Add("联系人");
            groupNode = contacts.Nodes.Add("群组");
            foreach (JObject person in data["persons"])
            {
                personInfo[person["userId"] + ""] = person;
                // The signed-in user stays in personInfo for the title but is not listed as a
                // contact.
                if (!Main.userId.Equals(person["userId"] + ""))
                    personNode.Nodes.Add(person["userId"] + "", person["userName"] + "");
            }
            foreach (JObject dept in data["depts"]) deptInfo[dept["deptId"] + ""] = dept;
            foreach (JObject role in data["roles"]) roleInfo[role["roleId"] + ""] = role;
            foreach (JObject group in data["groups"])
            {
                groupInfo[group["groupId"] + ""] = group;
                groupNode.Nodes.Add(group["groupId"] + "", group["groupName"] + "");
            }
            contacts.ExpandAll();
            // The contact list must include the signed-in user, or this lookup throws.
            Text = personInfo[Main.userId]["userName"] + " - 在线";

            // It is a background thread so that it does not keep the process alive once the
            // windows close.
            Thread receiver = new Thread(receive) { IsBackground = true };
            receiver.Start();
        }

        private void contacts_NodeMouseDoubleClick(object sender, TreeNodeMouseClickEventArgs e)
        {
            // Node.Name holds the user or group id and Node.Text the shown name.
            if (e.Node.Parent == personNode) OpenDlg(e.Node.Name, e.Node.Text);
            if (e.Node.Parent == groupNode) OpenGDlg(e.Node.Name, e.Node.Text);
        }

        public static void sendMsg(MessageModel msg)
        {
            new HttpClient(Main.address + "/im/send", HttpClient.getHttpClientContext()).Post("application/json", JsonConvert.SerializeObject(msg));
        }

        public static void OpenDlg(string userId, string userName)
        {
            Open(dialogs, userId, () => new ChatForm { userId = userId, userName = userName });
        }

        public static void CloseDlg(string userId)
        {
            dialogs.Remove(userId);
        }

        public static void OpenGDlg(string groupId, string groupName)
        {
            Open(gdialogs, groupId, () => new GChatForm { groupId = groupId, groupName = groupName });
        }

        public static void CloseGDlg(string groupId)
        {
            gdialogs.Remove(groupId);
        }

        /// <summary>
        /// 每个联系人或群组只开一个窗口：已打开的激活，否则新建
        /// </summary>
        private static void Open<T>(Dictionary<string, T> open, string id, Func<T> create) where T : Form
        {
            T form;
            // A disposed form left in the table counts as closed and is replaced by a new one.
            if (!open.TryGetValue(id, out form) || form.IsDisposed)
            {
                open[id] = form = create();
                form.Show();
            }
            form.Activate();
        }

        private void receive()
        {
            while (!IsDisposed)
            {
                try
                {
                    String json = new HttpClient(Main.address + "/im/receive", HttpClient.getHttpClientContext()).Get();
                    List<MessageModel> received = JsonConvert.DeserializeObject<List<MessageModel>>(json);
                    // Forms may only be touched on the UI thread, so the batch is posted there
                    // without waiting.
                    if (received.Count > 0) BeginInvoke(new Action<List<MessageModel>>(route), received);
                }
                catch (Exception)
                {
                    // 服务器暂时不可达：下次轮询再试
                }
                // The server is polled once a second, also after a failure.
                Thread.Sleep(1000);
            }
        }

        /// <summary>
        /// 群组消息（grp）放入gmessages，其他放入messages；已打开的窗口渲染并闪烁，未打开的打开后渲染
        /// </summary>
        private void route(List<MessageModel> received)
        {
            // A window is opened or refreshed only when a key first gets its list; later messages
            // for that key are only appended.
            List<MessageModel> firsts = new List<MessageModel>();
            foreach (MessageModel msg in received)
            {
                Dictionary<string, List<MessageModel>> queue = msg.grp != null ? gmessages : messages;
                // A message with grp set is keyed by its group; any other message is keyed by its
                // sender.
                string key = msg.grp ?? msg.from;
                if (!queue.ContainsKey(key))
                {
                    queue.Add(key, new List<MessageModel>());
                    firsts.Add(msg);
                }
                queue[key].Add(msg);
            }
            foreach (MessageModel msg in firsts)
            {
                if (msg.grp != null)
                {
                    GChatForm form;
                    if (gdialogs.TryGetValue(msg.grp, out form) && !form.IsDisposed)
                    {
                        form.RenderMsg();
                        form.flashWindow();
                    }
                    else OpenGDlg(msg.grp, groupInfo[msg.grp]["groupName"] + "");
                }
                else
                {
                    ChatForm form;
                    if (dialogs.TryGetValue(msg.from, out form) && !form.IsDisposed)
                    {
                        form.RenderMsg();
                        form.flashWindow();
                    }
                    else OpenDlg(msg.from, personInfo[msg.from]["userName"] + "");
                }
            }
        }
    }
}
