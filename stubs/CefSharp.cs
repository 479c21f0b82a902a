// Stand-in for CefSharp and CefSharp.WinForms, which NuGet does not serve here. Chromium is a
// renderer and is not rebuilt: this browser fetches and draws nothing. It raises the load events,
// writes the scripts it is given to standard output, hands its keys to its KeyboardHandler, and
// runs the page's calls, typed on standard input, on the objects bound to it.
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;

namespace CefSharp
{
    public class CefSettings
    {
        public string CachePath { get; set; }
        public string Locale { get; set; }
        public IDictionary<string, string> CefCommandLineArgs { get; } = new Dictionary<string, string>();
    }

    public static class Cef
    {
        public static bool Initialize(CefSettings settings)
        {
            return true;
        }
    }

    public interface IWebBrowser
    {
    }

    public interface IBrowser
    {
    }

    public interface IFrame
    {
        void ExecuteJavaScriptAsync(string code);
    }

    public interface IKeyboardHandler
    {
        bool OnPreKeyEvent(IWebBrowser chromiumWebBrowser, IBrowser browser, KeyType type, int windowsKeyCode, int nativeKeyCode, CefEventFlags modifiers, bool isSystemKey, ref bool isKeyboardShortcut);
        bool OnKeyEvent(IWebBrowser chromiumWebBrowser, IBrowser browser, KeyType type, int windowsKeyCode, int nativeKeyCode, CefEventFlags modifiers, bool isSystemKey);
    }

    public enum KeyType
    {
        RawKeyDown,
        KeyUp,
        Char
    }

    [Flags]
    public enum CefEventFlags
    {
        None = 0,
        ShiftDown = 2
    }

    public class LoadingStateChangedEventArgs : EventArgs
    {
        public LoadingStateChangedEventArgs(bool isLoading)
        {
            IsLoading = isLoading;
        }

        public bool IsLoading { get; }
    }

    public class FrameLoadEndEventArgs : EventArgs
    {
        public FrameLoadEndEventArgs(IFrame frame)
        {
            Frame = frame;
        }

        public IFrame Frame { get; }
    }

    public class BindingOptions
    {
    }

    public class JavascriptBindingSettings
    {
        public bool LegacyBindingEnabled { get; set; }
    }

    public class JavascriptObjectRepository
    {
        private readonly Dictionary<string, object> boundObjects = new Dictionary<string, object>();

        public JavascriptBindingSettings Settings { get; } = new JavascriptBindingSettings();

        public void Register(string name, object objectToBind, bool isAsync, BindingOptions options)
        {
            boundObjects[name] = objectToBind;
        }

        /// <summary>
        /// Reads the page's calls, one a line, until the end of standard input:
        /// "cefAsyncJS.toggleOrientation 2" calls toggleOrientation("2") on the object bound as
        /// cefAsyncJS. Each call runs on a worker thread, and what it returns is written as JSON.
        /// </summary>
        internal void ReadCalls()
        {
            string line;
            while ((line = Console.In.ReadLine()) != null)
            {
                string[] call = line.Split(new[] { ' ' }, 2);
                int dot = call[0].IndexOf('.');
                object bound = null;
                MethodInfo method = null;
                if (dot > 0 && boundObjects.TryGetValue(call[0].Substring(0, dot), out bound))
                {
                    method = bound.GetType().GetMethod(call[0].Substring(dot + 1));
                }
                if (method == null)
                {
                    Console.Error.WriteLine("No bound method: " + call[0]);
                    continue;
                }
                object[] args = method.GetParameters().Length == 0 ? null : new object[] { call.Length > 1 ? call[1] : "" };
                new Thread(() =>
                {
                    try
                    {
                        object result = method.Invoke(bound, args);
                        if (method.ReturnType != typeof(void))
                        {
                            Console.WriteLine(JsonConvert.SerializeObject(result));
                        }
                    }
                    catch (TargetInvocationException e)
                    {
                        Console.Error.WriteLine(e.InnerException);
                    }
                }) { IsBackground = true }.Start();
            }
        }
    }

    public static class WebBrowserExtensions
    {
        public static IFrame GetMainFrame(this IWebBrowser browser)
        {
            return ((WinForms.ChromiumWebBrowser)browser).mainFrame;
        }

        public static void Reload(this IWebBrowser browser)
        {
            Reload(browser, false);
        }

        public static void Reload(this IWebBrowser browser, bool ignoreCache)
        {
            Console.WriteLine(ignoreCache ? "Browser: reload, ignoring the cache" : "Browser: reload");
            ((WinForms.ChromiumWebBrowser)browser).LoadAddress();
        }

        public static void ShowDevTools(this IWebBrowser browser)
        {
            Console.WriteLine("Browser: show the developer tools (there are none in this stand-in)");
        }
    }

    internal class ConsoleFrame : IFrame
    {
        public void ExecuteJavaScriptAsync(string code)
        {
            // There is no page to run the script.
            Console.WriteLine(code);
        }
    }
}

namespace CefSharp.WinForms
{
    public class ChromiumWebBrowser : Control, IWebBrowser
    {
        internal readonly IFrame mainFrame = new ConsoleFrame();
        private bool started = false;

        /// <summary>
        /// The address is not fetched: there is no renderer.
        /// </summary>
        public ChromiumWebBrowser(string address)
        {
        }

        public IKeyboardHandler KeyboardHandler { get; set; }
        public JavascriptObjectRepository JavascriptObjectRepository { get; } = new JavascriptObjectRepository();

        public event EventHandler<LoadingStateChangedEventArgs> LoadingStateChanged;
        public event EventHandler<FrameLoadEndEventArgs> FrameLoadEnd;

        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);
            // The handle is created again when the form's border changes; the page stays loaded.
            if (!started)
            {
                started = true;
                LoadAddress();
                // The page calls once the window is up and its message loop runs.
                BeginInvoke(new Action(() => new Thread(JavascriptObjectRepository.ReadCalls) { IsBackground = true }.Start()));
            }
        }

        /// <summary>
        /// Raises the load events of the address off the UI thread, as CEF does.
        /// </summary>
        internal void LoadAddress()
        {
            new Thread(() =>
            {
                LoadingStateChanged?.Invoke(this, new LoadingStateChangedEventArgs(true));
                FrameLoadEnd?.Invoke(this, new FrameLoadEndEventArgs(mainFrame));
                LoadingStateChanged?.Invoke(this, new LoadingStateChangedEventArgs(false));
            }) { IsBackground = true }.Start();
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            PreKeyEvent(KeyType.RawKeyDown, (int)e.KeyCode);
        }

        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            base.OnKeyPress(e);
            PreKeyEvent(KeyType.Char, e.KeyChar);
        }

        protected override void OnKeyUp(KeyEventArgs e)
        {
            base.OnKeyUp(e);
            PreKeyEvent(KeyType.KeyUp, (int)e.KeyCode);
        }

        private void PreKeyEvent(KeyType type, int windowsKeyCode)
        {
            if (KeyboardHandler != null)
            {
                bool isKeyboardShortcut = false;
                KeyboardHandler.OnPreKeyEvent(this, null, type, windowsKeyCode, 0, ModifierKeys.HasFlag(Keys.Shift) ? CefEventFlags.ShiftDown : CefEventFlags.None, false, ref isKeyboardShortcut);
            }
        }
    }
}
