/*
 * Starts an OfficeServer on a free loopback port, seeded from seed.json, and captures console
 * output. It also runs a WinForms message loop on its own STA background thread, anchored by a
 * hidden Control whose Invoke and BeginInvoke move test actions onto that thread. Tests drive
 * forms through On, Post and WaitFor; Login, LoginToMainframe and DoubleClick act and then wait
 * for the resulting form. Peer plays a second user over HTTP, with a cookie container that keeps
 * its session across requests.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using IMClient.OA.form;
using IMClient.OA.layout;
using Newtonsoft.Json.Linq;
using Xunit;

namespace IMClient.Tests
{
    /// <summary>
    /// The server stand-in on a free port, and one UI thread with a message loop, as the program has.
    /// Standard output (where the browser stand-in prints) is captured in Output.
    /// </summary>
    public class UiFixture : IDisposable
    {
        public readonly string Address;
        public readonly StringWriter Output = new StringWriter();
        private readonly OfficeServer.Server server;
        private Control ui;

        public UiFixture()
        {
            // Set before any form is created, so the value is already in place when later code in
            // this process reads the environment.
            Environment.SetEnvironmentVariable("MONO_BROWSER_ENGINE", "webkit");
            // The program's folder ends in a separator, as when it runs on its own; xunit's domain leaves it off.
            AppDomainSetup setup = (AppDomainSetup)typeof(AppDomain).GetProperty("SetupInformationNoCopy", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(AppDomain.CurrentDomain);
            // Trimming and then appending leaves exactly one trailing slash: both "/app/bin" and
            // "/app/bin/" become "/app/bin/".
            setup.ApplicationBase = setup.ApplicationBase.TrimEnd('/') + "/";
            // The writer is synchronized because console writes can come from the UI thread,
            // server threads and the test thread at once.
            Console.SetOut(TextWriter.Synchronized(Output));
            // Port 0 lets the OS pick an unused port; the listener is stopped at once so the
            // server can bind that port.
            TcpListener free = new TcpListener(IPAddress.Loopback, 0);
            free.Start();
            Address = "http://127.0.0.1:" + ((IPEndPoint)free.LocalEndpoint).Port;
            free.Stop();
            server = new OfficeServer.Server(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "seed.json"));
            server.Start(Address + "/");

            ManualResetEvent ready = new ManualResetEvent(false);
            Thread thread = new Thread(() =>
            {
                ui = new Control();
                // CreateControl creates the handle on this thread, and Invoke needs a handle, so
                // ready is signalled only afterwards.
                ui.CreateControl();
                ready.Set();
                // Run without a form keeps the loop pumping for the life of the process.
                Application.Run();
            });
            thread.SetApartmentState(ApartmentState.STA);
            // As a background thread, the loop never keeps the test process alive.
            thread.IsBackground = true;
            thread.Start();
            ready.WaitOne();
        }

        public T On<T>(Func<T> func)
        {
            // Invoke blocks until func returns on the UI thread, and exceptions thrown there
            // surface in the caller.
            return (T)ui.Invoke(func);
        }

        public void On(Action action)
        {
            ui.Invoke(action);
        }

        /// <summary>Runs on the UI thread without waiting, for a handler that opens a modal dialog.</summary>
        public void Post(Action action)
        {
            // Invoke would block here until a modal ShowDialog closed; BeginInvoke returns at
            // once, so the test can then find and drive the dialog.
            ui.BeginInvoke(action);
        }

        public void WaitFor(Func<bool> condition)
        {
            // The condition is checked on the UI thread every 100 ms; after 15 seconds of false
            // results the timeout includes everything printed so far.
            for (DateTime end = DateTime.Now.AddSeconds(15); !On(condition); Thread.Sleep(100))
                if (DateTime.Now > end) throw new TimeoutException("condition not met; output:\n" + Output);
        }

        public TForm Open<TForm>() where TForm : Form
        {
            // LastOrDefault picks the most recently opened form of that type, or null if none is
            // open.
            return On(() => Application.OpenForms.OfType<TForm>().LastOrDefault());
        }

        /// <summary>The login window as the user fills it in; the button clicked.</summary>
        public Main Login(string userId, string password)
        {
            return On(() =>
            {
                Main main = new Main();
                main.Show();
                main.addressBox.Text = Address;
                main.userNameBox.Text = userId;
                main.passwordBox.Text = password;
                main.loginBtn.PerformClick();
                return main;
            });
        }

        public Mainframe LoginToMainframe(string userId)
        {
            Login(userId, "123456");
            WaitFor(() => Open<Mainframe>() != null);
            return Open<Mainframe>();
        }

        /// <summary>A private member of a form (or of a class it derives from), as its own code reaches it.</summary>
        public static T Get<T>(object target, string field)
        {
            Type type = target.GetType();
            while (type.GetField(field, BindingFlags.NonPublic | BindingFlags.Instance) == null) type = type.BaseType;
            return (T)type.GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(target);
        }

        public object Call(object target, string method, params object[] args)
        {
            // GetMethod throws if the name is overloaded, and Invoke wraps any exception from the
            // method itself.
            return On(() => target.GetType().GetMethod(method, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance).Invoke(target, args));
        }

        /// <summary>A double click on a contact or a group in the main window.</summary>
        public TForm DoubleClick<TForm>(Mainframe mainframe, string name) where TForm : Form
        {
            On(() =>
            {
                // Only nodes one level below the roots are searched; First throws if no text
                // matches exactly.
                TreeNode node = mainframe.contacts.Nodes.Cast<TreeNode>().SelectMany(n => n.Nodes.Cast<TreeNode>()).First(n => n.Text == name);
                // Calls the handler directly with a click count of 2, as a real double click
                // would.
                Call(mainframe, "contacts_NodeMouseDoubleClick", mainframe.contacts, new TreeNodeMouseClickEventArgs(node, MouseButtons.Left, 2, 0, 0));
            });
            WaitFor(() => Open<TForm>() != null);
            return Open<TForm>();
        }

        public void CloseAll()
        {
            On(() =>
            {
                // The list is copied first because disposing a form removes it from OpenForms
                // during the loop.
                foreach (Form form in Application.OpenForms.Cast<Form>().ToList()) form.Dispose();
            });
        }

        public void Dispose()
        {
            CloseAll();
            server.Stop();
        }
    }

    [CollectionDefinition("ui")]
    public class UiCollection : ICollectionFixture<UiFixture> { }

    /// <summary>Another user of the server, over plain HTTP: the other side of a conversation.</summary>
    public class Peer
    {
        private readonly string address;
        private readonly CookieContainer cookies = new CookieContainer();

        public Peer(string address, string userId)
        {
            this.address = address;
            // The cookie container keeps the login session for every later Request, since each one
            // uses the same container.
            Request("/login", "application/x-www-form-urlencoded", "userId=" + userId + "&password=123456");
            Receive();
        }

        public string Request(string path, string contentType = null, string body = null)
        {
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(address + path);
            request.CookieContainer = cookies;
            // A request without a body is a GET; any non-null body, even an empty one, makes it a
            // POST.
            if (body != null)
            {
                request.Method = "POST";
                request.ContentType = contentType;
                using (StreamWriter writer = new StreamWriter(request.GetRequestStream())) writer.Write(body);
            }
            using (WebResponse response = request.GetResponse())
            using (StreamReader reader = new StreamReader(response.GetResponseStream()))
                return reader.ReadToEnd();
        }

        public byte[] Download(string sid)
        {
            WebClient client = new WebClient();
            // WebClient has no cookie container, so the session cookie is copied into the header
            // by hand.
            client.Headers.Add("Cookie", cookies.GetCookieHeader(new Uri(address)));
            return client.DownloadData(address + "/attachmentController/downFile.action?id=" + sid);
        }

        public void Send(JObject msg)
        {
            Request("/im/send", "application/json", msg.ToString());
        }

        public JArray Receive()
        {
            return JArray.Parse(Request("/im/receive"));
        }
    }
}
