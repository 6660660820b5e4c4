/*
 * Builds an installer package from the devices the user picks in the create window. Initialize
 * connects storage progress reports and the UI's create and cancel requests to this singleton.
 * GenerateAIOPackage asks for a target .exe path, then does the login check, device matching and
 * the asynchronous storage call on a worker thread. OnAIOCreationCompletion turns the final status
 * into an error screen or an application shutdown, and AIOInstallerCreate maps storage progress
 * onto the UI's coarser progress stages. Initialize must run before any create or cancel request
 * can reach this class, because that is when the handlers are attached.
 */
namespace Ixtelin.GamerAIOGenerator
{
    using System;
    using System.Collections.Generic;
    using System.Reflection;
    using System.Windows;
    using Microsoft.Win32;
    using Ixtelin.Emily.Common;
    using Ixtelin.GamerAIOGenerator.Common;
    using Ixtelin.GamerAIOGenerator.Utilities;
    using Ixtelin.GamerAIOUI;
    using Ixtelin.GamerAIOUI.Common;
    using Ixtelin.GamerAIOUI.Utilities;
    using Ixtelin.Storage;
    using Point = System.Drawing.Point;

    /// <summary>
    /// The constructor is private, so the only instance is the one reached through
    /// AIOGenerator.Instance.
    /// </summary>
    class AIOGenerator : RzSingleton<AIOGenerator>
    {
        private AIOGenerator()
        {
        }

        public void Initialize()
        {
            // Storage is set up for this project before its AIOInstallCreate event is subscribed
            // and before any create request can arrive.
            MainStorage.Instance.Initialize(Storage_Project.RzGamerAIO);
            MainStorage.Instance.AIOInstallCreate += this.AIOInstallerCreate;
            
            // Reading UiManager.Instance here is what subscribes this class to the create and
            // cancel requests UiManager forwards from the windows.
            UiManager.Instance.AIOGenerator_CreateInstaller += this.GenerateAIOPackage;
            UiManager.Instance.AIOGenerator_CancelCreation += this.CancelCreateAIOPackage;         
        }

        /// <summary>
        /// Raised only from ShutdownApp, which OnAIOCreationCompletion calls only on Success; App
        /// subscribes OnShutdown to it.
        /// </summary>
        public event System.EventHandler App_Shutdown;
        private void ShutdownApp()
        {
            if (App_Shutdown != null)
            {
                App_Shutdown(this, EventArgs.Empty);
            }
        }

        public void ShowCreateWindow(Point p)
        {
            // Passes the start point and one unselected entry per connected device to the create
            // window; the sender is null.
            RzGamerAIOUI.Instance.ShowCreateWindow(null, new ShowCreateWindowEventArgs(p, DeviceManager.Instance.GetConnectedDeviceNames()));
        }

        /// <summary>
        /// Handles the UI's create request. The save dialog runs on the calling thread, and all
        /// later work runs on a new thread. If the dialog is dismissed, nothing happens and no
        /// status is reported.
        /// </summary>
        void GenerateAIOPackage(object sender, CreateInstallerEventArgs e)
        {
            var fileDialog = new SaveFileDialog();
            fileDialog.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
            fileDialog.Filter = "Exe File|*.exe";
            fileDialog.FilterIndex = 1;
            // The default file name comes from the timestamp helper, so each run suggests a new
            // name.
            fileDialog.FileName = RzUtils.GetDatetimeFilename();

            // ShowDialog returns bool?, so both false and null count as cancelled.
            if (fileDialog.ShowDialog() == true)
            {
                // The lambda ignores its argument and captures fileDialog and e. The thread is a
                // foreground thread, so it keeps the process alive until it returns.
                var oThread = new System.Threading.Thread(new System.Threading.ParameterizedThreadStart((object o) =>
                {
                    // Update UI to progress bar
                    UiManager.Instance.ShowCreationProgressbar(this, new EventArgs());

                    // Any exception from the login check, device matching or starting the storage
                    // call is logged and reported as Failed_Unknown.
                    try
                    {
                        // Try Login
                        if (MainStorage.Instance.TryLastLogin() != LoginStatus.eNoError)
                        {
                            // Without a working online login no devices are gathered. The
                            // not-logged-in error screen is shown from this worker thread.
                            OnAIOCreationCompletion(AIOCreationStatus.Failed_NotLoginedInOnline);
                            RzLog.Instance.Debug("[{0}] - {1} : TryLastLogin failed", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name);
                            return;
                        }

                        // For each selected entry, every connected device with the same EditionPID
                        // is added. Example: entries [A pid 5 selected, B pid 7 unselected] with
                        // connected [d1 pid 5, d2 pid 5] give [d1, d2]. Two selected entries with
                        // the same pid add each match twice. A selected entry with no connected
                        // match adds nothing.
                        var devices = new List<Emily.Common.RzDevice>();
                        foreach (var item in e.AioCreationInfoList)
                        {
                            if (item.bSelected)
                            {
                                foreach (var d in DeviceManager.Instance.ConnectedRzDevices)
                                {
                                    if (item.EditionPID == d.EditionPid)
                                    {
                                        devices.Add(d.rzDevice);
                                        RzLog.Instance.Debug("[{0}] - {1} : Add {2} for creating RzAIOInstaller", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, d.Name);
                                    }
                                }
                            }
                        }

                        // The chosen path is split into folder and file name.
                        // OnAIOCreationCompletion is passed as the callback for the final status,
                        // and progress arrives separately through AIOInstallerCreate.
                        MainStorage.Instance.CreateAIOInstallerAsync(
                            System.IO.Path.GetDirectoryName(fileDialog.FileName),
                            System.IO.Path.GetFileName(fileDialog.FileName), 
                            devices,
                            e.bIncludeMacros,
                            GetIgnoreList(),
                            OnAIOCreationCompletion);

                        RzLog.Instance.Debug("[{0}] - {1} : CreateAIOInstallerAsync started with parameters: FileName: {2}, bIncludeMacros: {3}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, fileDialog.FileName, e.bIncludeMacros);
                    }
                    catch (System.Exception ex)
                    {
                        RzLog.Instance.Debug("[{0}] - {1} : {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, ex);
                        OnAIOCreationCompletion(AIOCreationStatus.Failed_Unknown);
                    }

                }));
                oThread.Start();
            }
        }

        /// <summary>
        /// Handles the UI's cancel request by asking storage to stop. Any exception is only logged,
        /// so the UI gets no error from this path.
        /// </summary>
        void CancelCreateAIOPackage(object sender, EventArgs e)
        {
            try
            {
                MainStorage.Instance.CancelAIOCreation();
                RzLog.Instance.Debug("[{0}] - {1} : User cancelled creating RzAIOInstaller", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name);
            }
            catch (System.Exception ex)
            {
                RzLog.Instance.Debug("[{0}] - {1} : {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, ex);
            }
        }

        /// <summary>
        /// Gets callback from Storage on aio creation successful or otherwise.
        /// Updates the UIs accordingly.
        /// Updates the UIManager accordingly. (whether to display in-progress or error windows)
        /// </summary>
        /// <param name="status"></param>
        private void OnAIOCreationCompletion(AIOCreationStatus status)
        {
            // In the login-failure and exception cases this runs on the worker thread, so the
            // UiManager events it raises fire on that thread too.
            switch (status)
            {
                // Success shows no result screen and ends the application through App_Shutdown.
                case AIOCreationStatus.Success:

                    RzLog.Instance.Debug("[{0}] - {1} : Success", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name);
                    this.ShutdownApp();
                    break;

                case AIOCreationStatus.Failed_Download:
                    RzLog.Instance.Debug("[{0}] - {1} : Failed_Download", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name);

                    UiManager.Instance.UpdateCreationErrorUi(this, 
                        new CreationErrorEventArgs(AIOCreationError.CannotDownloadFile));
                    break;

                case AIOCreationStatus.Failed_SaveSetting:
                    RzLog.Instance.Debug("[{0}] - {1} : Failed_SaveSetting", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name);

                    UiManager.Instance.UpdateCreationErrorUi(this, 
                        new CreationErrorEventArgs(AIOCreationError.SettingsFileFail));
                    break;

                case AIOCreationStatus.Failed_SaveCredential:
                    RzLog.Instance.Debug("[{0}] - {1} : Failed_SaveCredential", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name);

                    UiManager.Instance.UpdateCreationErrorUi(this, 
                        new CreationErrorEventArgs(AIOCreationError.CredentialFileFail));
                    break;

                case AIOCreationStatus.Failed_NotLoginedInOnline:
                    RzLog.Instance.Debug("[{0}] - {1} : Failed_NotLoginedInOnline", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name);

                    UiManager.Instance.UpdateCreationErrorUi(this, 
                        new CreationErrorEventArgs(AIOCreationError.NotLoginedInOnline));
                    break;

                // A cancelled creation is only logged; no error screen is raised.
                case AIOCreationStatus.Failed_Cancel:
                    RzLog.Instance.Debug("[{0}] - {1} : Failed_Cancel", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name);
                    break;

                // Status values not listed here fall through to Failed_Unknown and show the
                // unknown-error screen.
                default:
                case AIOCreationStatus.Failed_Unknown:
                    RzLog.Instance.Debug("[{0}] - {1} : Failed_Unknown", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name);

                    UiManager.Instance.UpdateCreationErrorUi(this, 
                        new CreationErrorEventArgs(AIOCreationError.UnknownError));
                    break;
            }
        }

        /// <summary>
        /// Maps six storage feedback stages onto two UI stages and passes the percentage through
        /// unchanged. The first two stages become GettingInfoFromPlugins and the other four become
        /// DownloadDevicesSettings. Example: DownloadingGameScanner at 40 is shown as
        /// DownloadDevicesSettings at 40. Unlisted feedback values update nothing.
        /// </summary>
        private void AIOInstallerCreate(AIOCreationFeedbackStatus status)
        {
            switch (status.feedback)
            {
                case AIOCreationFeedback.GettingInfoFromPlugins:
                    UiManager.Instance.UpdateCreationProgressUi(this, 
                        new CreationStatusEventArgs(AIOCreationProgressStatus.GettingInfoFromPlugins, status.percentage));
                    break;

                case AIOCreationFeedback.GatheringInformation:
                    UiManager.Instance.UpdateCreationProgressUi(this, 
                        new CreationStatusEventArgs(AIOCreationProgressStatus.GettingInfoFromPlugins, status.percentage));
                    break;

                case AIOCreationFeedback.DownloadingDeviceInfo:
                    UiManager.Instance.UpdateCreationProgressUi(this, 
                        new CreationStatusEventArgs(AIOCreationProgressStatus.DownloadDevicesSettings, status.percentage));
                    break;

                case AIOCreationFeedback.AIOCreationInProgress:
                    UiManager.Instance.UpdateCreationProgressUi(this, 
                        new CreationStatusEventArgs(AIOCreationProgressStatus.DownloadDevicesSettings, status.percentage));
                    break;

                case AIOCreationFeedback.DownloadingGameScanner:
                    UiManager.Instance.UpdateCreationProgressUi(this, 
                        new CreationStatusEventArgs(AIOCreationProgressStatus.DownloadDevicesSettings, status.percentage));
                    break;

                case AIOCreationFeedback.EdMagSoftwareInfo:
                    UiManager.Instance.UpdateCreationProgressUi(this, 
                        new CreationStatusEventArgs(AIOCreationProgressStatus.DownloadDevicesSettings, status.percentage));
                    break;

                default:
                    break;
            }

        }

        /// <summary>
        /// Builds a new list on each call, which is passed to storage as the ignore list for the
        /// package.
        /// </summary>
        private List<string> GetIgnoreList()
        {
            return new List<String> { "Ixtelin Stats and Heatmap", "Ixtelin In-game", "Ixtelin Game Scanner Service" };
        }
    }
}
