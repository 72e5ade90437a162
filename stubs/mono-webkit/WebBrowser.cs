// Stand-in for the WebKit engine Mono's WinForms WebBrowser loads (assembly mono-webkit, type
// Mono.WebKit.WebBrowser, picked by MONO_BROWSER_ENGINE=webkit; not served): written from the members
// the WebBrowser control calls. It draws nothing and runs no script: a navigation loads the page and
// reports it loaded on the control's window, as an engine does once the call has returned, so the
// control has a document.
using System;
using System.Windows.Forms;
using Mono.WebBrowser;
using Mono.WebBrowser.DOM;

namespace Mono.WebKit
{
    public class WebBrowser : IWebBrowser, INavigation
    {
        private Control view;
        private Page page;
        private int width, height;

        public bool Load(IntPtr handle, int width, int height)
        {
            view = Control.FromHandle(handle);
            Resize(width, height);
            return true;
        }

        public void Resize(int width, int height)
        {
            this.width = width;
            this.height = height;
        }

        public IDocument Document => page;
        public IWindow Window => page;
        public INavigation Navigation => this;
        public bool Initialized => true;

        public void Go(string url)
        {
            var uri = new Uri(url).AbsoluteUri;
            view.BeginInvoke(new Action(() =>
            {
                var started = new LoadStartedEventArgs(uri, null);
                LoadStarted?.Invoke(this, started);
                if (started.Cancel)
                    return;
                page = new Page(this, uri);
                LoadCommited?.Invoke(this, new LoadCommitedEventArgs(uri));
                LoadFinished?.Invoke(this, new LoadFinishedEventArgs(uri));
            }));
        }

        // Nothing is laid out: the page is as large as the view.
        internal int Width => width;
        internal int Height => height;

        public void Activate() { }
        public void Deactivate() { }
        public void FocusIn(FocusOption focus) { }
        public void FocusOut() { }
        public void Shutdown() { }

        public event AlertEventHandler Alert;
        public event ContextMenuEventHandler ContextMenuShown;
        public event CreateNewWindowEventHandler CreateNewWindow;
        public event EventHandler Focus;
        public event NodeEventHandler KeyDown;
        public event NodeEventHandler KeyPress;
        public event NodeEventHandler KeyUp;
        public event LoadCommitedEventHandler LoadCommited;
        public event LoadFinishedEventHandler LoadFinished;
        public event LoadStartedEventHandler LoadStarted;
        public event NodeEventHandler MouseClick;
        public event NodeEventHandler MouseDoubleClick;
        public event NodeEventHandler MouseDown;
        public event NodeEventHandler MouseEnter;
        public event NodeEventHandler MouseLeave;
        public event NodeEventHandler MouseMove;
        public event NodeEventHandler MouseUp;
        public event NavigationRequestedEventHandler NavigationRequested;
        public event ProgressChangedEventHandler ProgressChanged;
        public event SecurityChangedEventHandler SecurityChanged;
        public event StatusChangedEventHandler StatusChanged;

        public void ExecuteScript(string script) => throw new NotSupportedException();
        public void Render(byte[] data) => throw new NotSupportedException();
        public void Render(string html) => throw new NotSupportedException();
        public void Render(string html, string uri, string contentType) => throw new NotSupportedException();
        public bool Offline { get => throw new NotSupportedException(); set => throw new NotSupportedException(); }

        public bool Back() => throw new NotSupportedException();
        public bool Forward() => throw new NotSupportedException();
        public void Go(int index) => throw new NotSupportedException();
        public void Go(int index, bool relative) => throw new NotSupportedException();
        public void Go(string url, LoadFlags flags) => throw new NotSupportedException();
        public void Home() => throw new NotSupportedException();
        public void Reload() => throw new NotSupportedException();
        public void Reload(ReloadOption option) => throw new NotSupportedException();
        public void Stop() => throw new NotSupportedException();
        public bool CanGoBack => throw new NotSupportedException();
        public bool CanGoForward => throw new NotSupportedException();
        public int HistoryCount => throw new NotSupportedException();
    }
}
