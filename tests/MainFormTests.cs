/*
 * Starts the main form against a fake console, with a fixed process count and saved config, and
 * checks its title, window sizes, saved config and the scripts it writes for the page. Console
 * output and errors go to one synchronized writer, so scripts from the load thread, results from
 * page calls and exceptions all land in one text. The tests wait on that text and on pumped UI
 * messages. Page calls run on worker threads. Static form state (screenMode, processCount,
 * chromeBrowser) is reset or set before each start.
 */
using CefSharp;
using GamePlatform;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Forms;
using Xunit;

// The form keeps its browser and orientation in static fields, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace MainGameClient.Tests
{
    /// <summary>
    /// Each test starts the main form as Program.Main does and reads what the browser stand-in
    /// writes to standard output. Sizes are those of the 1920x1080 screen that tests/run sets.
    /// </summary>
    public class MainFormTests : IDisposable
    {
        /// <summary>
        /// The process's own writers, kept so Dispose can put them back after the test has
        /// redirected both.
        /// </summary>
        private readonly TextWriter console = Console.Out;
        private readonly TextWriter consoleError = Console.Error;
        private readonly StringWriter written = new StringWriter();
        private readonly TextWriter output;
        private MainForm form;

        public MainFormTests()
        {
            // Output is written from the UI thread, load threads and page-call threads at once, so
            // the buffer is only reached through a synchronized wrapper.
            output = TextWriter.Synchronized(written);
            // Portrait, as in a new process.
            typeof(MainForm).GetField("screenMode", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, 0);
            // Errors share the same writer, so an exception from a page call shows up in a failed
            // assertion's message.
            Console.SetOut(output);
            Console.SetError(output);
        }

        public void Dispose()
        {
            if (form != null)
            {
                // Closing runs the form's own close handling; Dispose then frees its window and
                // browser control before the next test builds another form.
                form.Close();
                form.Dispose();
            }
            Console.SetOut(console);
            Console.SetError(consoleError);
        }

        private string Output()
        {
            // TextWriter.Synchronized locks on the wrapper itself, so locking it here keeps a
            // write from running while the buffer is read.
            lock (output)
            {
                return written.ToString();
            }
        }

        private static string ConfigPath(string cacheFolder)
        {
            return Path.Combine(Application.StartupPath, cacheFolder, "config.json");
        }

        /// <summary>
        /// Writes the instance's saved config, or deletes its cache for null, then starts the form and
        /// waits for the page to load.
        /// </summary>
        private void Start(int processCount, string config)
        {
            MainForm.processCount = processCount;
            // Mirrors the expected folder naming: count 1 uses appCache, count 2 uses appCache(1),
            // count 3 uses appCache(2).
            string cacheFolder = Path.Combine(Application.StartupPath, processCount > 1 ? "appCache(" + (processCount - 1) + ")" : "appCache");
            if (config == null)
            {
                if (Directory.Exists(cacheFolder))
                {
                    // Deleting the whole folder, not just config.json, makes the form start as on
                    // first run.
                    Directory.Delete(cacheFolder, true);
                }
            }
            else
            {
                Directory.CreateDirectory(cacheFolder);
                File.WriteAllText(Path.Combine(cacheFolder, "config.json"), config);
            }
            form = new MainForm();
            form.Show();
            // The body-style script is written when FrameLoadEnd reaches the form, so its first
            // appearance means the page counts as loaded.
            WaitFor(@"document.body.style.overflow = 'hidden';document.body.style.backgroundColor = 'black';", 1);
        }

        private void WaitFor(string text, int times)
        {
            bool written = SpinWait.SpinUntil(() =>
            {
                Application.DoEvents();
                // Splitting on the text gives one piece more than its count of occurrences: two
                // pieces mean it was written once.
                return Output().Split(new[] { text }, StringSplitOptions.None).Length > times;
            }, 5000);
            Assert.True(written, "Not written " + times + " times: " + text + "\n" + Output());
        }

        /// <summary>
        /// Runs a call of the page on a worker thread, as CEF's async binding does, while this
        /// thread goes on as the UI thread. A message box that the call shows is closed, as by
        /// its OK button.
        /// </summary>
        private static void CallFromPage(ThreadStart call)
        {
            Thread page = new Thread(call);
            page.Start();
            // The worker's call may Invoke onto the UI thread, so this thread must keep pumping
            // messages or both would wait forever.
            while (page.IsAlive)
            {
                Application.DoEvents();
                foreach (Form box in Application.OpenForms)
                {
                    if (!(box is MainForm))
                    {
                        // Close is posted to the box's own thread rather than called here, since
                        // the box may belong to the thread it blocks.
                        box.BeginInvoke(new Action(box.Close));
                    }
                }
                Thread.Sleep(10);
            }
        }

        private static void Key(KeyType type, int windowsKeyCode, CefEventFlags modifiers = CefEventFlags.None)
        {
            bool isKeyboardShortcut = false;
            // Calls the handler directly with no IBrowser and no native key code, the way the
            // browser control passes its keys.
            MainForm.chromeBrowser.KeyboardHandler.OnPreKeyEvent(MainForm.chromeBrowser, null, type, windowsKeyCode, 0, modifiers, false, ref isKeyboardShortcut);
        }

        [Fact]
        public void SecondInstanceHasItsOwnCacheConfigAndTitle()
        {
            Start(2, null);

            // A second instance adds "(1)" to the title, matching its appCache(1) folder.
            Assert.Equal(MainForm.zoneName + "(1)-(F11 隐藏标题栏)", form.Text);
            form.ClientSize = new Size(600, 1000);
            // Width follows the portrait ratio at the new height: 1000 * 462 / 1000 = 462, so 600
            // is cut back to 462. Trim drops a byte-order mark in case the file was written with
            // one.
            Assert.Equal("{\"width\":462,\"height\":1000,\"screenMode\":0}", File.ReadAllText(ConfigPath("appCache(1)")).Trim('\uFEFF'));
        }

        [Fact]
        public void RestoresTheSavedSizeAndOrientationAndTellsThePage()
        {
            Start(1, "{\"width\":1400,\"height\":646,\"screenMode\":1}");

            Assert.Equal(MainForm.zoneName + "-(F11 隐藏标题栏)", form.Text);
            Assert.Equal(new Size(1400, 646), form.ClientSize);
            Assert.Contains("window['ElbeVio_PC'] = true;", Output());
            Assert.Contains("window['screenMode'] = '1';", Output());
            form.Close();
            form.Dispose();

            // A key missing from the file keeps its default.
            Start(1, "{\"width\":462,\"height\":1000}");
            Assert.Equal(new Size(462, 1000), form.ClientSize);
            // Output still holds the first form's '1', so this waits for a '0' written by the
            // second form.
            WaitFor("window['screenMode'] = '0';", 1);
        }

        [Fact]
        public void WithoutConfigFitsThePortraitWindowToTheScreen()
        {
            Start(1, null);

            // With no config, the portrait window is fitted to the 1920x1080 screen.
            Assert.Equal(new Size(466, 1010), form.ClientSize);
        }

        [Fact]
        public void SavingKeepsTheRatioByHeightInPortraitAndByWidthInLandscape()
        {
            Start(1, "{\"width\":462,\"height\":1000,\"screenMode\":0}");
            form.ClientSize = new Size(700, 900);
            // Portrait keeps the height and derives the width: 900 * 462 / 1000 = 415.8, truncated
            // to 415.
            Assert.Equal(new Size(415, 900), form.ClientSize);
            Assert.Equal("{\"width\":415,\"height\":900,\"screenMode\":0}", File.ReadAllText(ConfigPath("appCache")).Trim('\uFEFF'));
            form.Close();
            form.Dispose();

            Start(1, "{\"width\":1560,\"height\":720,\"screenMode\":1}");
            form.ClientSize = new Size(1400, 900);
            // Landscape keeps the width and derives the height: 1400 * 720 / 1560 = 646.15,
            // truncated to 646.
            Assert.Equal(new Size(1400, 646), form.ClientSize);
            Assert.Equal("{\"width\":1400,\"height\":646,\"screenMode\":1}", File.ReadAllText(ConfigPath("appCache")).Trim('\uFEFF'));
        }

        [Fact]
        public void ToggleOrientationTurnsTheWindowAndTellsThePage()
        {
            Start(1, "{\"width\":462,\"height\":1000,\"screenMode\":0}");
            MainForm._Event page = new MainForm._Event();

            CallFromPage(() => page.toggleOrientation("2"));
            // "2" from portrait turns the window to the landscape default, and the page's last
            // script reports screenMode 1.
            Assert.Equal(new Size(1560, 720), form.ClientSize);
            Assert.EndsWith("window['screenMode'] = '1';" + Environment.NewLine, Output());
            Assert.Contains("\"screenMode\":1", File.ReadAllText(ConfigPath("appCache")));

            // Text that is not a number changes nothing.
            CallFromPage(() => page.toggleOrientation("x"));
            Assert.Equal(new Size(1560, 720), form.ClientSize);

            // Another number toggles, and the portrait size from before is restored.
            CallFromPage(() => page.toggleOrientation("7"));
            Assert.Equal(new Size(462, 1000), form.ClientSize);
            Assert.EndsWith("window['screenMode'] = '0';" + Environment.NewLine, Output());
            form.Close();
            form.Dispose();

            // A size that the screen does not hold is fitted to it: portrait by height,
            // landscape by width.
            Start(1, "{\"width\":900,\"height\":415,\"screenMode\":1}");
            CallFromPage(() => page.toggleOrientation("1"));
            // Landscape 900x415 turned to portrait 415x900 fits the screen; the result equals the
            // no-config fit of 466x1010.
            Assert.Equal(new Size(466, 1010), form.ClientSize);
            form.Close();
            form.Dispose();
            Start(1, "{\"width\":2000,\"height\":923,\"screenMode\":1}");
            CallFromPage(() => page.toggleOrientation("1"));
            CallFromPage(() => page.toggleOrientation("2"));
            // Landscape 2000x923 is wider than the 1920 screen, so it is fitted by width: 923 *
            // 1920 / 2000 = 886.08, giving 886.
            Assert.Equal(new Size(1920, 886), form.ClientSize);
        }

        [Fact]
        public void GetFileDataRefusesEmptyPathsAndFilesThatWereNotPicked()
        {
            // No form is started, since this call reads only the given path.
            MainForm._Event page = new MainForm._Event();
            string notPicked = Path.GetTempFileName();

            Assert.Null(page.getFileData(""));
            // The file exists, but no dialog picked it, so its content is not returned.
            Assert.Null(page.getFileData(notPicked));
            File.Delete(notPicked);
        }

        [Fact]
        public void KeysReloadToggleTheTitleBarAndOpenTheDevTools()
        {
            Start(1, null);

            // 0x7A is F11: it hides the title bar by turning the border off.
            Key(KeyType.RawKeyDown, 0x7A);
            Assert.Equal(FormBorderStyle.None, form.FormBorderStyle);
            // 0x74 is F5, a plain reload. The reload raises the load events again, so the page
            // gets screenMode a second time.
            Key(KeyType.RawKeyDown, 0x74);
            Assert.Contains("Browser: reload" + Environment.NewLine, Output());
            WaitFor("window['screenMode']", 2);
            Key(KeyType.RawKeyDown, 0x7B);
            Assert.Contains("Browser: show the developer tools", Output());
            // Waits past the 200 ms window in which a repeated key is dropped, so Shift+F5 is not
            // swallowed.
            Thread.Sleep(250);
            Key(KeyType.RawKeyDown, 0x74, CefEventFlags.ShiftDown);
            Assert.Contains("Browser: reload, ignoring the cache", Output());
            // A second F11 turns the border back on.
            Key(KeyType.RawKeyDown, 0x7A);
            Assert.Equal(FormBorderStyle.Sizable, form.FormBorderStyle);
        }

        [Fact]
        public void KeysSkipCharEventsAndRepeatsWithin200ms()
        {
            Start(1, null);

            Key(KeyType.RawKeyDown, 0x7A);
            // The KeyUp of the same key changes nothing; only RawKeyDown toggles.
            Key(KeyType.KeyUp, 0x7A);
            Assert.Equal(FormBorderStyle.None, form.FormBorderStyle);
            // Waits past the repeat window, so only the Char event type can explain why 'z' is
            // then ignored.
            Thread.Sleep(250);
            // 'z' has F11's code.
            Key(KeyType.Char, 'z');
            Assert.Equal(FormBorderStyle.None, form.FormBorderStyle);
        }

        [Fact]
        public void LoginPassesTheSignedInUserToThePage()
        {
            Start(1, null);

            CallFromPage(() => new MainForm._Event().login("abc"));
            string user = Regex.Escape(Environment.UserName);
            WaitFor("MG_CallBack(", 1);
            // The token is a GUID in "N" form: 32 lowercase hex digits with no dashes.
            Assert.Matches("MG_CallBack\\('" + user + "', '" + user + "', '[0-9a-f]{32}'\\)", Output());
        }

        [Fact]
        public void PaymentTellsThePageOnlyWhenPaid()
        {
            Start(1, null);
            MainForm._Event page = new MainForm._Event();

            CallFromPage(() => page.payment("{\"orderKey\":\"unpaid\",\"goodsKey\":\"g\",\"goodsNum\":\"1\",\"comment\":\"c\",\"goodsTag\":\"t\"}"));
            // Gives a callback from the unpaid order time to be written before payments start
            // answering paid.
            Thread.Sleep(200);
            PaymentService.AnswerPaidForTests(true);
            try
            {
                CallFromPage(() => page.payment("{\"orderKey\":\"o1\",\"goodsKey\":\"g1\",\"goodsNum\":\"2\",\"comment\":\"c\",\"goodsTag\":\"t\"}"));
                WaitFor("MG_PayBack(", 1);
            }
            finally
            {
                // PaymentService keeps its answer in a static field, so it is reset even when the
                // wait fails.
                PaymentService.AnswerPaidForTests(false);
            }
            Assert.Contains("MG_PayBack('o1', 'g1', '2', 'c', 't')", Output());
            // The unpaid order never reaches the page, so only the paid order's callback is
            // written.
            Assert.DoesNotContain("MG_PayBack('unpaid'", Output());
        }

        [Fact]
        public void MinimizingShowsTheTrayIcon()
        {
            Start(1, null);
            // The tray icon is a private field, read by reflection to see its state.
            NotifyIcon tray = (NotifyIcon)typeof(MainForm).GetField("notifyIcon1", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);
            // Hidden, as after a double-click on it restored the window.
            tray.Visible = false;

            form.WindowState = FormWindowState.Minimized;
            Assert.True(SpinWait.SpinUntil(() => { Application.DoEvents(); return tray.Visible; }, 5000));
            Assert.NotNull(tray.Icon);
        }

        [Fact]
        public void CallJavaScriptFuncQuotesTheParametersForTheScript()
        {
            Start(1, null);

            MainForm.callJavaScriptFunc(new BaseEventArgs { eventType = "onPay" }, new Dictionary<string, object> { { "a", @"it's \ ok" } });
            // JSON doubles the backslash, then quoting for the single-quoted script doubles it
            // again and escapes the apostrophe: \ becomes \\\\, and ' becomes \'.
            Assert.Contains(@"JSBridge.Ins.cefCallFunc('onPay', '{""a"":""it\'s \\\\ ok""}');", Output());
            MainForm.callJavaScriptFunc(new BaseEventArgs { eventType = "onLoad" }, null);
            // With null parameters the page still gets an empty JSON object.
            Assert.Contains("JSBridge.Ins.cefCallFunc('onLoad', '{}');", Output());
        }
    }
}
