// A plain stand-in for the browser engine, which Mono lacks here.
//
// Mono's System.Windows.Forms.WebBrowser asks Mono.WebBrowser.Manager for an
// engine; with MONO_BROWSER_ENGINE=webkit it loads the assembly "mono-webkit"
// (by partial name, from the program's folder) and creates
// Mono.WebKit.WebBrowser. This one renders nothing: a navigation prints its
// URL, which the new document keeps, and then reports the load as finished, so DocumentCompleted
// fires; the document (Dom.cs) keeps element text and attributes and prints
// scripts it is asked to run.
using System;
using System.Windows.Forms;
using Mono.WebBrowser;
using Mono.WebBrowser.DOM;

namespace Mono.WebKit
{
    public class WebBrowser : IWebBrowser, INavigation
    {
        Control control;   // the WinForms WebBrowser this engine draws into
        Document document;
        bool shutDown;

        internal static void Print(string line)
        {
            Console.Out.WriteLine(line);
            Console.Out.Flush();
        }

        // Navigation: print, then finish the load on the control's UI
        // thread, after Navigate has returned, as a real engine would.
        public void Go(string url)
        {
            Print("navigate: " + url);
            if (control != null)
                control.BeginInvoke((Action)(() => Finish(url)));
            else
                Finish(url);
        }

        public void Go(string url, LoadFlags flags) { Go(url); }

        void Finish(string url)
        {
            document = new Document(url);
            Complete(url);
        }

        void Complete(string url)
        {
            if (shutDown)
                return;
            LoadStarted?.Invoke(this, new LoadStartedEventArgs(url, ""));
            LoadCommited?.Invoke(this, new LoadCommitedEventArgs(url));
            LoadFinished?.Invoke(this, new LoadFinishedEventArgs(url));
        }

        public IDocument Document { get { return document; } }
        public INavigation Navigation { get { return this; } }

        // Control life cycle: nothing to draw, so nothing to do.
        public bool Load(IntPtr handle, int width, int height)
        {
            control = Control.FromHandle(handle);
            return true;
        }
        public void Shutdown() { shutDown = true; }
        public void FocusIn(FocusOption focus) { }
        public void FocusOut() { }
        public void Activate() { }
        public void Deactivate() { }
        public void Resize(int width, int height) { }
        public bool Initialized { get { return true; } }
        public bool ScrollbarsEnabled { get; set; }
        public bool Offline { get; set; }

        public void Render(byte[] data) { throw new NotSupportedException(); }
        public void Render(string html) { throw new NotSupportedException(); }
        public void Render(string html, string uri, string contentType) { throw new NotSupportedException(); }
        public void ExecuteScript(string script) { throw new NotSupportedException(); }
        public IWindow Window { get { throw new NotSupportedException(); } }

        // The rest of INavigation.
        public bool CanGoBack { get { return false; } }
        public bool CanGoForward { get { return false; } }
        public int HistoryCount { get { return 0; } }
        public bool Back() { throw new NotSupportedException(); }
        public bool Forward() { throw new NotSupportedException(); }
        public void Home() { throw new NotSupportedException(); }
        public void Reload() { throw new NotSupportedException(); }
        // Mono's WinForms reloads a WebBrowser whenever it is shown, and drops its document until the
        // load completes: finish at once, keeping the page as it is (nothing is fetched again).
        public void Reload(ReloadOption option)
        {
            if (document != null)
                Complete(document.Url);
        }
        public void Stop() { }
        public void Go(int index) { throw new NotSupportedException(); }
        public void Go(int index, bool relative) { throw new NotSupportedException(); }

#pragma warning disable 67 // events this engine never raises
        public event LoadStartedEventHandler LoadStarted;
        public event LoadCommitedEventHandler LoadCommited;
        public event LoadFinishedEventHandler LoadFinished;
        public event ProgressChangedEventHandler ProgressChanged;
        public event StatusChangedEventHandler StatusChanged;
        public event SecurityChangedEventHandler SecurityChanged;
        public event ContextMenuEventHandler ContextMenuShown;
        public event AlertEventHandler Alert;
        public event CreateNewWindowEventHandler CreateNewWindow;
        public event NavigationRequestedEventHandler NavigationRequested;
        public event EventHandler Focus;
        public event NodeEventHandler KeyDown, KeyPress, KeyUp, MouseClick, MouseDoubleClick,
            MouseDown, MouseEnter, MouseLeave, MouseMove, MouseUp;
#pragma warning restore 67
    }
}
