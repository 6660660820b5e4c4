/*
 * Entry point and lifetime control for the generator. Main runs the single App created by the
 * double-checked Instance getter. OnStartup sets up logging, takes a named system mutex so a
 * second copy exits at once, initializes AIOGenerator, and routes both the success shutdown and
 * the user's shutdown to OnShutdown. The window start point comes from -point_x:/-point_y:
 * arguments, and the create window opens only on Windows 7 or later, with an error window
 * otherwise. Because shutdown is explicit, closing windows does not end the process; OnShutdown
 * ends it with Environment.Exit.
 */
namespace Ixtelin.GamerAIOGenerator
{
    using System;
    using System.Drawing;
    using System.Reflection;
    using System.Threading;
    using System.Windows;
    using Ixtelin.GamerAIOGenerator.Common;
    using System.Security;
    using Ixtelin.GamerAIOGenerator.Utilities;
    using Ixtelin.GamerAIOUI;
    using Ixtelin.GamerAIOUI.Common;
    using Ixtelin.GamerAIOUI.Utilities;

    public class App : System.Windows.Application
    {
        /// <summary>
        /// volatile ensures a thread passing the unlocked check in Instance sees a fully
        /// constructed App.
        /// </summary>
        static volatile App instance;
        static object syncRoot = new Object();

        public static App Instance 
        {
            get 
            { 
                if (instance == null) 
                {
                    lock (syncRoot) 
                    {
                        // The second check inside the lock stops two threads that both passed the
                        // first check from creating two Apps.
                        if (instance == null) 
                            instance = new App();
                    }
                }
                return instance;
            }
        }
        private App() {}

        /// <summary>
        /// WPF requires its UI thread to be single-threaded apartment.
        /// </summary>
        [STAThread]
        public static void Main()
        {
            App.Instance.Run();
        }

        /// <summary>
        /// Taken in SingleInstance_SetUp on the UI thread, and released in OnShutdown or
        /// OnRestartSystem.
        /// </summary>
        protected System.Threading.Mutex SingleInstanceMutex;

        /// <summary>
        /// The logger starts before the mutex check so the already-running message is recorded. The
        /// mutex check runs before AIOGenerator is initialized, so a second copy exits before
        /// touching storage or devices.
        /// </summary>
        protected override void OnStartup(StartupEventArgs e)
        {
            // Base Event override
            base.OnStartup(e);

            // Set shutdown mode
            this.ShutdownMode = ShutdownMode.OnExplicitShutdown;

            // Start the logger
            RzLog.SetUp();



            // Check single instance only
            this.SingleInstance_SetUp();
            
            // Populate the AIOGenerator Instance
            AIOGenerator.Instance.Initialize();
            // Both successful creation and a user-requested shutdown end the process through
            // OnShutdown.
            AIOGenerator.Instance.App_Shutdown += new System.EventHandler(this.OnShutdown);

            UiManager.Instance.App_UserShutdown += new System.EventHandler(this.OnShutdown);

            var point = this.ParseCommandLine();
            // On older systems the error window opens at the same point instead of the create
            // window.
            if (RzUtils.IsWin7orabove())
            {
                AIOGenerator.Instance.ShowCreateWindow(point);
            }
            else
            {
                RzGamerAIOUI.Instance.ShowCreateError1Window(null, new ShowCreateError1WindowEventArgs(point));
            }
        }

        /// <summary>
        /// Release and exit are queued to the dispatcher thread, which acquired the mutex in
        /// OnStartup. This matters because ReleaseMutex throws on a thread that does not own the
        /// mutex, and the success event can arrive from another thread.
        /// </summary>
        void OnShutdown(object sender, System.EventArgs e)
        {
            try
            {
                this.Dispatcher.BeginInvoke(new System.Action(() =>
                {
                    if (this.SingleInstanceMutex != null)
                    {
                        this.SingleInstanceMutex.ReleaseMutex();
                    }

                    RzLog.Instance.Debug("[{0}] - {1} : App shutting down.", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name);
                    System.Environment.Exit(0);
                }));
            }
            catch (System.Exception ex)
            {
                RzLog.Instance.Debug("[{0}] - {1} : {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, ex);
                // If queuing to the dispatcher fails, the process exits at once without releasing
                // the mutex.
                System.Environment.Exit(0);
            }
        }

        /// <summary>
        /// Order matters: the mutex is released first, the process then gains the shutdown
        /// privilege, asks Windows to reboot, and finally exits. Nothing in this program calls
        /// this method.
        /// </summary>
        void OnRestartSystem()
        {
            try
            {
                IntPtr hToken = IntPtr.Zero;
                TokPriv1Luid tp;

                if (this.SingleInstanceMutex != null)
                {
                    this.SingleInstanceMutex.ReleaseMutex();
                } 
            
                RzInterop.OpenProcessToken(RzInterop.GetCurrentProcess(), 40, ref hToken);
                tp.Count = 1;
                tp.Luid = 0;
                tp.Attr = 2;
                // Writes the shutdown privilege's LUID into tp.Luid, the single entry that is then
                // applied to the token.
                RzInterop.LookupPrivilegeValue(null, "SeShutdownPrivilege", ref tp.Luid);
                RzInterop.AdjustTokenPrivileges(hToken, false, ref tp, 0, IntPtr.Zero, IntPtr.Zero);
                // The return values of these interop calls are not checked, so the log line and
                // shutdown below run whether or not the reboot request succeeded.
                RzInterop.ExitWindowsEx(2, 0);

                RzLog.Instance.Debug("[{0}] - {1} : App restarting system.", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name);
                this.OnShutdown(null, new System.EventArgs());
            }
            catch (System.Exception ex)
            {
                RzLog.Instance.Debug("[{0}] - {1} : {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, ex);
            }
        }

        /// <summary>
        /// Reads arguments of the form name:value. The name is compared ignoring case, and the text
        /// after the first colon is converted. Example: "-point_x:120 -point_y:40" gives (120, 40).
        /// A repeated name keeps the last value, and a missing one stays 0. A non-numeric value
        /// throws, which skips the remaining arguments but keeps what was already parsed.
        /// </summary>
        private System.Drawing.Point ParseCommandLine()
        {
            var pt = new System.Drawing.Point();
            try
            {
                var parameters = Environment.GetCommandLineArgs();
                RzLog.Instance.Debug("[{0}] - {1} : Common config calling parameters: {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, RzUtils.ConvertStringArrayToString(parameters));
                foreach (string parameter in parameters)
                {
                    string compareParaType = parameter.Trim();
                    // Arguments without a colon are skipped. The executable path, which is
                    // returned as the first argument, has a drive-letter colon, but its name part
                    // matches neither option.
                    int index = compareParaType.IndexOf(":");
                    if (index < 0)
                    {
                        continue;
                    }
                    var command = compareParaType.Substring(0, index);
                    if (String.Compare(command, "-point_x", true) == 0)
                    {
                        string paraValue = compareParaType.Substring(index + 1);
                        pt.X = Convert.ToInt32(paraValue);
                    }
                    if (String.Compare(command, "-point_y", true) == 0)
                    {
                        string paraValue = compareParaType.Substring(index + 1);
                        pt.Y = Convert.ToInt32(paraValue);
                    }
                }
            }
            catch (System.Exception e)
            {
                RzLog.Instance.Debug("[{0}] - {1} : {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, e);
            }
            return pt;
        }

        /// <summary>
        /// The named mutex is visible across processes. It is requested with initial ownership and
        /// then probed with a zero-timeout WaitOne. False means another process holds it, and this
        /// copy exits immediately.
        /// </summary>
        private void SingleInstance_SetUp()
        {
            bool isCreatedNew;
            this.SingleInstanceMutex =  new Mutex(true, "4FCBE70C-4A05-4996-A87F-AE61C6FD3A9B", out isCreatedNew);
            if (!this.SingleInstanceMutex.WaitOne(TimeSpan.Zero, true)) // RzGamerAIO already run
            {
                RzLog.Instance.Debug("[{0}] - {1} : {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, "TalriVan already run");
                Environment.Exit(0);
            }
            RzLog.Instance.Debug("[{0}] - {1} : {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, "Only one TalriVan instance run");
        }
    }
}
