using CefSharp;
using System.Windows.Forms;

namespace MainGameClient
{
    /// <summary>
    /// The browser's keys go to the main form's keyUp, which handles F5, Shift+F5, F11 and F12.
    /// </summary>
    public class MyKeyboardHandler : IKeyboardHandler
    {
        public bool OnPreKeyEvent(IWebBrowser chromiumWebBrowser, IBrowser browser, KeyType type, int windowsKeyCode, int nativeKeyCode, CefEventFlags modifiers, bool isSystemKey, ref bool isKeyboardShortcut)
        {
            // 主窗体处理快捷键, found as setRequestedOrientation finds it
            if (Application.OpenForms[0] is MainForm activity)
            {
                return activity.keyUp(chromiumWebBrowser, browser, type, windowsKeyCode, nativeKeyCode, modifiers, isSystemKey, ref isKeyboardShortcut);
            }
            return false;
        }

        public bool OnKeyEvent(IWebBrowser chromiumWebBrowser, IBrowser browser, KeyType type, int windowsKeyCode, int nativeKeyCode, CefEventFlags modifiers, bool isSystemKey)
        {
            return false;
        }
    }
}
