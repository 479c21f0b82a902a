/*
 * Hosts a Chromium browser that loads a fixed page, keeps the window at a 720:1560 aspect ratio,
 * and exposes a C# object to page script. The constructor picks a per-process cache folder, reads
 * a saved size and screen mode from config.json there, initializes CEF with that cache, and
 * registers _Event as cefAsyncJS. Page script calls _Event for login, payment, orientation
 * switching and audio file access, and the results go back by running script in the main frame.
 * The static fields chromeBrowser, screenMode and payData are shared between the form and _Event.
 * Resize events recompute one side from the ratio and write size and mode back to config.json.
 */
using AutoUpdaterDotNET;
using CefSharp;
using CefSharp.WinForms;
using GamePlatform;
using MainGameClient.Properties;
using Microsoft.Win32;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using System.Windows.Forms;

namespace MainGameClient
{
    [ComVisible(true)]
    public partial class MainForm : Form
    {
        /// <summary>
        /// Base window title; the constructor adds a process number when processCount is above 1,
        /// then the F11 hint.
        /// </summary>
        public static string zoneName = "龙之起源";
        /// <summary>
        /// Values above 1 select a numbered cache folder and title suffix: 3 gives appCache(2) and
        /// the suffix (2); 0 and 1 both use the plain folder and title.
        /// </summary>
        public static int processCount = 0;
        /// <summary>
        /// Page loaded by the browser created in the constructor.
        /// </summary>
        public static string openUrl = "https://www.game-portal.example/s.htm";
        public static string roomCode = "";
        public static string windowsPos = "";
        public static string ipc = "";
        public static string ext = "";
        public static bool kcr = false;
        /// <summary>
        /// 0 is portrait (width derived from height) and 1 is landscape (height derived from
        /// width), as sizeChangeSave applies them; _Event reads and changes it through
        /// MainForm.screenMode.
        /// </summary>
        private static int screenMode = 0;

        /// <summary>
        /// Win32 message id that WndProc handles; the hotkey id arrives in WParam.
        /// </summary>
        private const int WM_HOTKEY = 0x0312;

        /// <summary>
        /// Static so that _Event, ThreadLogin, ThreadPayment and callJavaScriptFunc can run script
        /// without a form reference.
        /// </summary>
        public static ChromiumWebBrowser chromeBrowser;
        private System.ComponentModel.IContainer components = null;
        private NotifyIcon notifyIcon1;
        private Button btnTest;
        /// <summary>
        /// Subtracted from the hotkey id in WndProc; at 0, ids 100 to 103 select the cases
        /// directly.
        /// </summary>
        private int uniqueId = 0; // 全局唯一
        /// <summary>
        /// Milliseconds since the Unix epoch; together with lastKeyUpCode it gives Browser_KeyUp a
        /// 200 ms debounce per key.
        /// </summary>
        private long lastKeyUpTime = 0; // 上次触发快捷键的时间，用于防抖动
        private int lastKeyUpCode = -1;
        Button buttonLogin;
        Button buttonPay;

        PictureBox pictureBox1;

[DllImport("user32.dll", EntryPoint = "GetForegroundWindow")]
public static extern IntPtr GetForegroundWindow();

        /// <summary>
        /// The order matters: cache folder and config come first because CEF is initialized with
        /// that folder, and Cef.Initialize has to run before the ChromiumWebBrowser is created.
        /// </summary>
        public MainForm()
        {
            InitializeComponent();
  
            string cachePath = Application.StartupPath + "/appCache";
            if(processCount > 1)
            {
                // Each extra instance gets its own folder, because separate processes cannot share
                // one CEF cache directory.
                cachePath = Application.StartupPath + "/appCache(" + (processCount-1) + ")";
            }
            if (!Directory.Exists(cachePath)) { Directory.CreateDirectory(cachePath); }
            // Field initializers run before the constructor body, so jsonConfig still holds only
            // the file name here; after this line it points into the cache folder, and
            // sizeChangeSave writes to the same path.
            jsonConfig = cachePath + "/" + jsonConfig;
            Dictionary<string, object> jsonObject = null;

            // Default client size used when no config file exists.
            Size clientSize = new Size(720,1560);

            if (File.Exists(jsonConfig))
            {
                string jsonData = File.ReadAllText(jsonConfig, Encoding.UTF8);
                jsonObject = Newtonsoft.Json.JsonConvert.DeserializeObject<Dictionary<string, object>>(jsonData);
                
            }

            if(jsonObject != null)
            {
                object widthValue =  720;
                object heightValue = 1560;
                object screenModeValue = 0;
                // A key missing from the file keeps its default above.
                object value;
                if (jsonObject.TryGetValue("width", out value)) { widthValue = value; }
                if (jsonObject.TryGetValue("height", out value)) { heightValue = value; }
                if (jsonObject.TryGetValue("screenMode", out value)) { screenModeValue = value; }
                clientSize = new Size(int.Parse(widthValue.ToString()), int.Parse(heightValue.ToString()));
                screenMode = int.Parse(screenModeValue.ToString());
                
            }


            if (processCount > 1)
            {
                this.Text = zoneName + "(" + (processCount - 1) + ")";
            }
            else
            {
                this.Text = zoneName;
            }

            // F11 is handled in Browser_KeyUp and toggles the border.
            this.Text += "-(F11 隐藏标题栏)";
           

            // The form stays hidden until the Load handler added further down shows it.
            this.Visible = false;
            this.BackColor = System.Drawing.Color.Black;

            // A saved height is used only if the primary screen is taller. Otherwise the height
            // becomes the screen height minus 70 and the width keeps 720:1560: a 1080-pixel screen
            // gives 1010 high and round(1010 × 0.4615) = 466 wide.
            if (Screen.PrimaryScreen.Bounds.Height > clientSize.Height)
            {
                ClientSize = clientSize;
            }else
            {
                double aspectRatio = 720.0 / 1560.0;
                int targetHeight = Screen.PrimaryScreen.Bounds.Height-30-40;
                
                ClientSize = new Size((int)Math.Round(targetHeight * aspectRatio), targetHeight);
            }
            
            this.Icon = global::MainGameClient.Properties.Resources.Lzqy20250408;

            var settings = new CefSettings();

            // This is the same folder that holds config.json, so each instance keeps its own
            // browser data.
            settings.CachePath = cachePath;

            settings.Locale = "zh-CN";
            //命令行接收参数，进行改代码不能满足的动态调整
            settings.CefCommandLineArgs.Add(
                    "enable-media-stream", "1" //解决麦克风兼容问题
                    );
            // Chromium treats the listed http origins as secure contexts, so APIs limited to
            // secure pages, such as media capture, work on them.
            settings.CefCommandLineArgs.Add(
                    "unsafely-treat-insecure-origin-as-secure", "http://192.168.5.31:8900,http://localhost,http://127.0.0.1,http://192.168.1.101,http://192.168.1.112,http://192.168.21.105"
                    );
            // CEF can be initialized only once per process.
            Cef.Initialize(settings);

            chromeBrowser = new ChromiumWebBrowser(openUrl);

            // Both handlers restyle the page once loading ends; FrameLoadEnd also injects the
            // resize hook and the screenMode value.
            chromeBrowser.LoadingStateChanged += Browser_LoadingStateChanged;
            chromeBrowser.FrameLoadEnd += Browser_FrameLoadEnd;


            // 同步设置按键事件
            chromeBrowser.KeyboardHandler = new MyKeyboardHandler();



            chromeBrowser.Dock = DockStyle.Fill;
            this.Controls.Add(chromeBrowser);

            // 启用传统的JavaScript绑定
            chromeBrowser.JavascriptObjectRepository.Settings.LegacyBindingEnabled = true;

            // Async binding makes the _Event methods return promises to page script. The calls can
            // arrive off the form's UI thread, which is why SetWindowSize checks InvokeRequired.
            chromeBrowser.JavascriptObjectRepository.Register("cefAsyncJS", new _Event(), isAsync: true, options: null);

            // Pairs with Visible = false above, so the window appears only when the form loads.
            this.Load += (sender, e) => {
                this.Visible = true;
            };

            // keyUp holds Browser_KeyUp; the BrowserKeyUp signature matches it, including the ref
            // shortcut flag.
            keyUp = Browser_KeyUp;

        }
        public delegate bool BrowserKeyUp(IWebBrowser chromiumWebBrowser, IBrowser browser, KeyType type, int windowsKeyCode, int nativeKeyCode, CefEventFlags modifiers, bool isSystemKey, ref bool isKeyboardShortcut);
        public BrowserKeyUp keyUp = null;
        /// <summary>
        /// Runs when a load starts and again when it finishes; only the finished call acts. The
        /// style script is marshalled to the UI thread only when the call comes from another
        /// thread, and any exception from Invoke is caught and dropped.
        /// </summary>
        public void Browser_LoadingStateChanged(object sender, LoadingStateChangedEventArgs e)
        {
            // Check to see if loading is complete - this event is called twice, one when loading starts
            // second time when it's finished
            if (!e.IsLoading)
            {
                if (pictureBox1.InvokeRequired)
                {
                    try
                    {
                        pictureBox1.Invoke(new DoVisibleDelegate(DoVisible), sender);
                    }
                    catch (Exception ex)
                    {

                    }
                   
                }
                
            }
        }
        /// <summary>
        /// Runs for every frame that finishes loading. It installs a resize listener that calls
        /// back into cefAsyncJS.OnPageResized, sets a page flag, publishes the current screenMode,
        /// and hides scrollbars on a black background.
        /// </summary>
        public void Browser_FrameLoadEnd(object sender, FrameLoadEndEventArgs e)
        {
            if (e != null)
            {
                try
                {
                    string script = @"(function() {
                            window.addEventListener('resize', function() {
                                // 当窗口大小改变时，执行此函数
                                // 可以在此处调用C#方法，如果你们之间建立了通讯机制
                                cefAsyncJS.OnPageResized();
                            });
                        })();
                        window['ElbeVio_PC'] = true;";

                    // 执行JavaScript脚本
                    e.Frame.ExecuteJavaScriptAsync(script);

                    // 设置横竖屏
                    e.Frame.ExecuteJavaScriptAsync($"window['screenMode'] = '{screenMode}';");
                    
                    // js样式状态
                    e.Frame.ExecuteJavaScriptAsync(@"document.body.style.overflow = 'hidden';document.body.style.backgroundColor = 'black';");


                }
                catch (Exception ex)
                {


                }
            }
        }

        delegate void DoVisibleDelegate(object sender);
        /// <summary>
        /// Reapplies the hidden-overflow black style to the main frame after a load completes.
        /// </summary>
        private void DoVisible(object sender)
        {
            chromeBrowser.GetMainFrame().ExecuteJavaScriptAsync(@"document.body.style.overflow = 'hidden';document.body.style.backgroundColor = 'black';");

        }

        private void MainForm_Load(object sender, EventArgs e)
        {

        }
        /// <summary>
        /// Public methods of this class can be called from page script as cefAsyncJS.
        /// </summary>
        public class _Event
        {
            /// <summary>
            /// Case-insensitive set of full paths picked in openFileList; getFileData reads only
            /// paths in this set. It is static and guarded by the lock because binding calls can
            /// run concurrently.
            /// </summary>
            private static readonly HashSet<string> selectedFilePaths = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            private static readonly object selectedFilePathsLock = new object();

            /// <summary>
            /// Returns as soon as the STA thread starts, so page script is told the result only
            /// later, when ThreadLogin calls MG_CallBack.
            /// </summary>
            public void login(string _data)
            {
                System.Windows.Forms.MessageBox.Show(_data);

                Thread t = new Thread(ThreadLogin);
                t.SetApartmentState(ApartmentState.STA);//设置线程为STA THREAD
                t.Start();
            }

            /// <summary>
            /// The data goes through the static payData field, so a second call made before the
            /// first thread reads it replaces it.
            /// </summary>
            public void payment(string _data)
            {
                System.Windows.Forms.MessageBox.Show("这是C#的MessageBox窗口，收到了JS的调用，参数：" + _data);
            
                MainForm.payData = _data;

                Thread t = new Thread(ThreadPayment);
                t.SetApartmentState(ApartmentState.STA);//设置线程为STA THREAD
                t.Start();
            }

            /// <summary>
            /// Called by the resize listener injected in Browser_FrameLoadEnd; it reapplies the
            /// body style after each page resize.
            /// </summary>
            public void OnPageResized()
            {
                // 在这里处理窗口大小改变的逻辑
                Console.WriteLine("Page resized");
                MainForm.chromeBrowser.GetMainFrame().ExecuteJavaScriptAsync(@"document.body.style.overflow = 'hidden';document.body.style.backgroundColor = 'black';");
            }

            /// <summary>
            /// "1" selects mode 0 and "2" selects mode 1; any other number toggles the current
            /// mode. Non-numeric input makes int.Parse throw, and the error is logged. Example: "2"
            /// gives dirN 1, which is landscape.
            /// </summary>
            public void toggleOrientation(string dir)
            {
                try
                {

                    int dirN = int.Parse(dir);
                    if (dirN == 1 || dirN == 2)
                    {
                        dirN--;
                        setRequestedOrientation(dirN);
                    }
                    else
                    {
                        if (MainForm.screenMode == 0)
                        {
                            setRequestedOrientation(1);
                        }
                        else
                        {
                            setRequestedOrientation(0);
                        }
                    }
                    // 设置横竖屏
                    MainForm.chromeBrowser.GetMainFrame().ExecuteJavaScriptAsync($"window['screenMode'] = '{MainForm.screenMode}';");
                }
                catch (Exception e)
                {
                    Console.Error.WriteLine(e);
                }
            }

            /// <summary>
            /// OpenFileDialog needs an STA thread, so the dialog runs on a new one. Join blocks
            /// this call until the dialog closes, and the list captured by the lambda is read only
            /// after that. Returns a JSON array of paths, or an empty string when the dialog is
            /// cancelled or nothing is picked.
            /// </summary>
            public String openFileList()
            {
                List<string> selectedFiles = new List<string>();

                // 使用 STA 线程创建文件选择对话框
                Thread staThread = new Thread(() =>
                {
                    using (OpenFileDialog openFileDialog = new OpenFileDialog())
                    {
                        openFileDialog.Multiselect = true; // 允许多选
                        openFileDialog.Filter = "音乐文件(*.mp3;*.wav;*.flac)|*.mp3;*.wav;*.flac";

                        if (openFileDialog.ShowDialog() == DialogResult.OK)
                        {
                            selectedFiles.AddRange(openFileDialog.FileNames);
                            
                        }
                    }
                });

                staThread.SetApartmentState(ApartmentState.STA);
                staThread.Start();
                staThread.Join();

                if (selectedFiles.Count > 0)
                {
                    lock (selectedFilePathsLock)
                    {
                        foreach (string file in selectedFiles)
                        {
                            // Stored normalized so that getFileData, which also calls GetFullPath,
                            // matches the same file even when it is given another spelling of the
                            // path.
                            selectedFilePaths.Add(Path.GetFullPath(file));
                        }
                    }

                    return Newtonsoft.Json.JsonConvert.SerializeObject(selectedFiles);
                }
                return "";
            }

            /// <summary>
            /// Returns the file's bytes only for a path picked earlier in openFileList that still
            /// exists. Empty input, an unpicked path, a missing file or a read error all give null.
            /// </summary>
            public byte[] getFileData(string filePath)
            {
                try
                {
                    // 只读取通过文件选择对话框选中的文件
                    if (string.IsNullOrEmpty(filePath))
                    {
                        return null;
                    }
                    // A relative path or one with ".." resolves here to the same form stored by
                    // openFileList.
                    string fullPath = Path.GetFullPath(filePath);
                    bool selected;
                    lock (selectedFilePathsLock)
                    {
                        selected = selectedFilePaths.Contains(fullPath);
                    }
                    if (!selected)
                    {
                        return null;
                    }

                    // 检查文件是否存在
                    if (File.Exists(filePath))
                    {
                        // 读取文件内容并返回 byte[]
                        return File.ReadAllBytes(filePath);
                    }
                    else
                    {
                        // 如果文件不存在，返回 null
                        return null;
                    }
                }
                catch (Exception ex)
                {
                    // 打印错误信息到控制台
                    Console.Error.WriteLine(ex);
                    // 返回 null，表示读取失败
                    return null;
                }
            }

        }

        /// <summary>
        /// A null map is sent as {}. The JSON becomes the second argument of
        /// JSBridge.Ins.cefCallFunc, wrapped in single quotes.
        /// </summary>
        public static void callJavaScriptFunc(BaseEventArgs baseEvent, Dictionary<string,object> paramMap)
        {
            if(paramMap == null)
            {
                paramMap = new Dictionary<string, object>();
            }

            String jsonData = JsonConvert.SerializeObject(paramMap);
            // Backslashes are doubled before quotes are escaped; in the other order, the backslash
            // added before each quote would be doubled too. Example: it's becomes it\'s.
            jsonData = jsonData.Replace("\\", "\\\\").Replace("'", "\\'");

            String methodBody = string.Format("JSBridge.Ins.cefCallFunc('{0}', '{1}');", baseEvent.eventType, jsonData);

            chromeBrowser.GetMainFrame().ExecuteJavaScriptAsync(methodBody);
        }

        /// <summary>
        /// Works on Application.OpenForms[0] only when that form is a MainForm. It computes a
        /// client size for the requested mode, records the current size in oldw/oldh, updates
        /// screenMode, then resizes and centers the window.
        /// </summary>
        static void setRequestedOrientation(int screenMode)
        {
            Form firstForm = Application.OpenForms[0];

            if (firstForm is MainForm activity)
            {
                
                if (activity != null)
                {
                    int w = activity.ClientSize.Height;
                    int h = activity.ClientSize.Width;

                    if (screenMode == 0)
                    {
                        if (Screen.PrimaryScreen.Bounds.Height > (activity.oldh != -1 ? activity.oldh : 1560))
                        {
                            // oldw/oldh hold the size from before the last switch, so switching
                            // back restores it where the screen holds it. -1 means no switch yet,
                            // and the defaults apply.
                            w = activity.oldw != -1 ? activity.oldw : 720;
                            h = activity.oldh != -1 ? activity.oldh : 1560;

                        }
                        else
                        {
                            double aspectRatio = 720.0 / 1560.0;
                            h = Screen.PrimaryScreen.Bounds.Height - 30 - 40;

                            w = (int)Math.Round(h * aspectRatio);

                        }

                    }
                    else
                    {
                        // Landscape restores the saved size, or 1560×720, when the screen is wide
                        // enough. Otherwise the width is the screen width capped at 1920, and the
                        // height keeps the ratio: 1366 wide gives round(1366 × 0.4615) = 630.
                        if (Screen.PrimaryScreen.Bounds.Width > (activity.oldw != -1 ? activity.oldw : 1560))
                        {
                            w = activity.oldw != -1 ? activity.oldw : 1560;
                            h = activity.oldh != -1 ? activity.oldh : 720;
                        }
                        else
                        {
                            double aspectRatio = 720.0 / 1560.0;
                            w = Screen.PrimaryScreen.Bounds.Width;
                            w = w > 1920 ? 1920 : w;

                            h = (int)Math.Round(w * aspectRatio);

                        }

                    }

                    // Recorded before the resize, so the next switch can return to this size.
                    activity.oldw = activity.ClientSize.Width;
                    activity.oldh = activity.ClientSize.Height;
                    MainForm.screenMode = screenMode;

                    activity.SetWindowSize(activity, w, h);
                }
            }
        }

        /// <summary>
        /// When called off the UI thread, it re-runs itself through Invoke, which blocks the caller
        /// until the resize and recentering finish.
        /// </summary>
        public void SetWindowSize(Form mainForm, int width, int height)
        {
            // 确保在正确的线程上更新窗体
            if (mainForm.InvokeRequired)
            {
                Console.WriteLine("Current thread is not the UI thread. Invoking.");
                mainForm.Invoke(new Action(() => SetWindowSize(mainForm, width, height)));
            }
            else
            {
                Console.WriteLine("Current thread is the UI thread.");
                mainForm.ClientSize = new Size(width, height);

                // 计算窗体的新位置以使其保持居中
                Point newCenterPoint = CalculateCenterPoint(mainForm);
                // Centering uses the new outer size, so it has to follow the ClientSize change.
                mainForm.Location = newCenterPoint;
            }
        }

        // 计算窗体的新位置使其居中
        private Point CalculateCenterPoint(Form form)
        {
            // 获取窗体所在屏幕的工作区域（排除任务栏等）
            Screen currentScreen = Screen.FromControl(form);

            // 计算窗体相对于屏幕工作区域的中心位置
            Point centerPoint = new Point(
                (currentScreen.WorkingArea.Width - form.Width) / 2 + currentScreen.WorkingArea.X,
                (currentScreen.WorkingArea.Height - form.Height) / 2 + currentScreen.WorkingArea.Y);

            // Example: a working area 1920 wide at X 0 and a form 500 wide give X (1920 − 500) / 2
            // = 710; a form taller than the area gets a negative offset.
            return centerPoint;
        }

        /// <summary>
        /// SignInService.Login runs on the STA thread started by _Event.login; the three returned
        /// fields are then passed to MG_CallBack as quoted strings.
        /// </summary>
        private static void ThreadLogin()
        {
            SignInResult user = SignInService.Login();
            //将token传到js中
            chromeBrowser.GetMainFrame().ExecuteJavaScriptAsync("MG_CallBack('" + user.account + "', '" + user.userId + "', '" + user.token + "')");
        }

        /// <summary>
        /// Handoff from _Event.payment to ThreadPayment.
        /// </summary>
        private static String payData = "";

        private static void ThreadPayment()
        {
            // Unpaid, the page is told nothing.
            if (PaymentService.Pay(payData))
            {
                // payData has to be a JSON object with orderKey, goodsKey, goodsNum, comment and
                // goodsTag; the indexer throws if any of them is missing.
                Dictionary<string, object> order = JsonConvert.DeserializeObject<Dictionary<string, object>>(payData);
                chromeBrowser.GetMainFrame().ExecuteJavaScriptAsync("MG_PayBack('" + order["orderKey"] + "', '" + order["goodsKey"] + "', '" + order["goodsNum"] + "', '" + order["comment"] + "', '" + order["goodsTag"] + "')");
            }
        }

        /// <summary>
        /// Minimizing shows the tray icon. Returning to normal reapplies the aspect ratio and saves
        /// it; maximized does nothing.
        /// </summary>
        private void MainForm_SizeChanged(object sender, EventArgs e)
        {
            if (this.WindowState == FormWindowState.Minimized)
            {
                notifyIcon1.Visible = true;  // 将托盘图标显示出来
            }
            else if (this.WindowState == FormWindowState.Normal)
            {
                sizeChangeSave();
            }
        }
        // 双击托盘，窗口再次出现
        private void notifyIcon1_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            // Acts only on a minimized window and restores it from the tray, then hides the icon
            // again.
            if (this.WindowState == FormWindowState.Minimized)
            {
                this.Show();  // 重新显示窗体
                this.WindowState = FormWindowState.Normal;  // 窗口状态改成正常
                this.Activate();  //激活窗体并给予它焦点
                this.notifyIcon1.Visible = false;  // 将托盘图标隐藏
            }
        }


        private void MainForm_Activated(object sender, EventArgs e)
        {
        }

        private void MainForm_Leave(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Hotkeys are handled only while this form is the active form. 100 minimizes, 101 reloads,
        /// 102 reloads ignoring the cache, and 103 opens dev tools. Every message, handled or not,
        /// still goes to base.WndProc.
        /// </summary>
        protected override void WndProc(ref Message m)
        {
            // 检查当前窗体是否处于激活状态
            if (Form.ActiveForm == this)
            {
                if (m.Msg == WM_HOTKEY)
                {
                    // 处理快捷键给出的消息  
                    switch (m.WParam.ToInt32() - uniqueId)
                    {
                        case 100:
                            this.WindowState = FormWindowState.Minimized;
                            break;
                        case 101:
                            if (chromeBrowser != null) chromeBrowser.Reload();
                            break;
                        case 102:
                            if (chromeBrowser != null) chromeBrowser.Reload(true);
                            break;
                        case 103:
                            if (chromeBrowser != null) chromeBrowser.ShowDevTools();
                            break;
                    }
                }
            }
            base.WndProc(ref m);
        }


        /// <summary>
        /// Sends the literal parameter names as account, userId and token to MG_CallBack, so the
        /// page's callback runs without a sign-in; the designer hides this button.
        /// </summary>
        private void buttonLogin_Click(object sender, EventArgs e)
        {
            //将token传到js中
            string accountPara = "account";
            string userIdPara = "userId";
            string tokenPara = "token";
            chromeBrowser.GetMainFrame().ExecuteJavaScriptAsync("MG_CallBack('" + accountPara + "', '" + userIdPara + "', '" + tokenPara + "')");
        }

        /// <summary>
        /// Sends MG_PayBack the literal names of the order fields as their values; the designer
        /// hides this button.
        /// </summary>
        private void buttonPay_Click(object sender, EventArgs e)
        {
            var orderKey = "orderKey";
            var goodsKey = "goodsKey";
            var goodsNum = "goodsNum";
            var comment = "comment";
            var goodsTag = "goodsTag";
            chromeBrowser.GetMainFrame().ExecuteJavaScriptAsync("MG_PayBack('" + orderKey + "', '" + goodsKey + "', '" + goodsNum + "', '" + comment + "', '" + goodsTag + "')");
        }

        private void btnTest_Click(object sender, EventArgs e)
        {
        }

        private void frmMain_FormClosed(object sender, FormClosedEventArgs e)
        {
        }

        /// <summary>
        /// Hides the window but does not cancel the close, so closing goes on.
        /// </summary>
        private void frmMain_FormClosing(object sender, FormClosingEventArgs e)
        {
            this.Hide();
        }


        /// <summary>
        /// Char events are ignored. F5 reloads, and Shift+F5 ignores the cache only when Shift is
        /// the sole modifier, because the flags are compared for equality. F11 toggles the title
        /// bar, and F12 opens dev tools. It always returns false, so the key still reaches the
        /// page.
        /// </summary>
        private bool Browser_KeyUp(IWebBrowser chromiumWebBrowser, IBrowser browser, KeyType type, int windowsKeyCode, int nativeKeyCode, CefEventFlags modifiers, bool isSystemKey, ref bool isKeyboardShortcut)
        {
            if (!(type == KeyType.Char)) {
                long now = (long)(DateTime.UtcNow - new DateTime(1970, 1, 1)).TotalMilliseconds;
                // The same key again within 200 ms is skipped: pressed at t and t+150 it runs
                // once; at t+250 it runs twice. Skipped presses do not move lastKeyUpTime.
                if (windowsKeyCode == lastKeyUpCode && lastKeyUpTime + 200 > now)
                {
                    // 避免重复处理，短时间内重复执行快捷键（防抖）
                    return false;
                }
                lastKeyUpCode = windowsKeyCode;
                lastKeyUpTime = now;
                switch (windowsKeyCode)
                {
                    case (int)Keys.F5:
                        // F5刷新
                        // 判断shift键是否按下
                        if (modifiers == CefEventFlags.ShiftDown)
                        {
                            if (chromeBrowser != null) chromeBrowser.Reload(true);
                        }
                        else
                        {
                            if (chromeBrowser != null) chromeBrowser.Reload();
                        }

                        break;
                    // Toggles between no border and a sizable border, which shows or hides the
                    // title bar as the F11 hint in the title says.
                    case (int)Keys.F11:
                        // F11切换标题栏显示
                        FormBorderStyle = this.FormBorderStyle == FormBorderStyle.None ? FormBorderStyle.Sizable : FormBorderStyle.None;
                        break;
                    case (int)Keys.F12:
                        // F12打开控制台
                        if (chromeBrowser != null) chromeBrowser.ShowDevTools();
                        break;

                }
            }
            return false;
        }

       
        /// <summary>
        /// Only the file name; the constructor prefixes the cache folder before first use.
        /// </summary>
        string jsonConfig = @".\config.json";
        /// <summary>
        /// -1 means no orientation switch has happened yet, so setRequestedOrientation uses
        /// 720×1560 or 1560×720 in its place.
        /// </summary>
        private int oldw = -1;
        private int oldh = -1;
        private void MainForm_ResizeEnd(object sender, EventArgs e)
        {
            sizeChangeSave();
        }

        /// <summary>
        /// Keeps the 720:1560 ratio: portrait derives the width from the height, so 1000 high gives
        /// 462 wide; landscape derives the height from the width. Setting ClientSize raises
        /// SizeChanged, which calls this method once more; that pass computes the same size, so the
        /// nesting stops and the file is written twice.
        /// </summary>
        private void sizeChangeSave()
        {
            int width = ClientSize.Width;
            int height = ClientSize.Height;


            if (screenMode == 1)
            {
                // 横屏1560 x 720，按宽度计算高度
                double aspectRatio = 720.0 / 1560.0;
                height = (int)Math.Round(width * aspectRatio);

                ClientSize = new Size(width, height);
            }
            else
            {
                // 竖屏720 x 1560，按高度计算宽度
                double aspectRatio = 720.0 / 1560.0;
                width = (int)Math.Round(height * aspectRatio);

                ClientSize = new Size(width, height);
            }

            // 数据保存

            Dictionary<string, object> jsonObject = new Dictionary<string, object>();

            jsonObject.Add("width", width);
            jsonObject.Add("height", height);
            jsonObject.Add("screenMode", screenMode);

            string jsonData = Newtonsoft.Json.JsonConvert.SerializeObject(jsonObject);

            // Overwrites the file that the constructor reads at the next start of an instance
            // using the same cache folder.
            File.WriteAllText(jsonConfig, jsonData, Encoding.UTF8);
        }
    }
}
