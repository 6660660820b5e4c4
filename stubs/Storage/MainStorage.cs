// Stand-in for the maker's storage library (Ixtelin.Storage.MainStorage), which sits in front of
// the sign-in service and the cloud download. It contacts nothing: the sign-in check reads a
// LastLogin record in the storage folder, and the installer package is a plain text file that
// records what the real package would hold. See the README.
namespace Ixtelin.Storage
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Text;
    using System.Threading;
    using Ixtelin.Emily.Common;

    public enum Storage_Project
    {
        RzGamerAIO
    }

    public enum LoginStatus
    {
        eNoError,
        eNotLoggedIn
    }

    public enum AIOCreationFeedback
    {
        GettingInfoFromPlugins,
        GatheringInformation,
        DownloadingDeviceInfo,
        AIOCreationInProgress,
        DownloadingGameScanner,
        EdMagSoftwareInfo
    }

    public enum AIOCreationStatus
    {
        Success,
        Failed_Download,
        Failed_SaveSetting,
        Failed_SaveCredential,
        Failed_NotLoginedInOnline,
        Failed_Cancel,
        Failed_Unknown
    }

    public class AIOCreationFeedbackStatus
    {
        public AIOCreationFeedback feedback;
        public int percentage;

        public AIOCreationFeedbackStatus(AIOCreationFeedback feedback, int percentage)
        {
            this.feedback = feedback;
            this.percentage = percentage;
        }
    }

    public class MainStorage
    {
        private static readonly MainStorage instance = new MainStorage();
        public static MainStorage Instance
        {
            get { return instance; }
        }

        private string storageFolder;
        private volatile bool cancelRequested;

        public event Action<AIOCreationFeedbackStatus> AIOInstallCreate;

        /// <summary>
        /// The storage folder is &lt;local application data&gt;/Ixtelin/&lt;project&gt;.
        /// </summary>
        public void Initialize(Storage_Project project)
        {
            this.storageFolder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Ixtelin", project.ToString());
            Directory.CreateDirectory(this.storageFolder);
        }

        /// <summary>
        /// Signed in when the storage folder holds a LastLogin record with an account name in it.
        /// </summary>
        public LoginStatus TryLastLogin()
        {
            var record = Path.Combine(this.storageFolder, "LastLogin");
            if (File.Exists(record) && File.ReadAllText(record).Trim().Length > 0)
            {
                return LoginStatus.eNoError;
            }
            return LoginStatus.eNotLoggedIn;
        }

        /// <summary>
        /// Returns at once; the package is built on its own thread, and onCompleted is called once
        /// with the result.
        /// </summary>
        public void CreateAIOInstallerAsync(string folder, string fileName, List<RzDevice> devices, bool includeMacros, List<string> ignoreList, Action<AIOCreationStatus> onCompleted)
        {
            this.cancelRequested = false;
            new Thread(() => onCompleted(this.CreateAIOInstaller(Path.Combine(folder, fileName), devices, includeMacros, ignoreList))).Start();
        }

        public void CancelAIOCreation()
        {
            this.cancelRequested = true;
        }

        private AIOCreationStatus CreateAIOInstaller(string path, List<RzDevice> devices, bool includeMacros, List<string> ignoreList)
        {
            // Gathering, one step a device, then writing.
            int steps = devices.Count + 2;
            this.Report(AIOCreationFeedback.GatheringInformation, 0);
            var package = new StringBuilder();
            package.AppendLine("IncludeMacros=" + includeMacros);
            for (int i = 0; i < devices.Count; i++)
            {
                if (this.cancelRequested)
                {
                    return AIOCreationStatus.Failed_Cancel;
                }
                this.Report(AIOCreationFeedback.DownloadingDeviceInfo, (i + 1) * 100 / steps);
                package.AppendFormat("Device PID={0} Edition={1} EditionPID={2}", devices[i].PID, devices[i].Edition, devices[i].EditionPID).AppendLine();
            }
            foreach (var component in ignoreList)
            {
                package.AppendLine("LeftOut=" + component);
            }
            if (this.cancelRequested)
            {
                return AIOCreationStatus.Failed_Cancel;
            }
            this.Report(AIOCreationFeedback.AIOCreationInProgress, (steps - 1) * 100 / steps);
            try
            {
                File.WriteAllText(path, package.ToString());
            }
            catch (Exception)
            {
                return AIOCreationStatus.Failed_SaveSetting;
            }
            if (this.cancelRequested)
            {
                File.Delete(path);
                return AIOCreationStatus.Failed_Cancel;
            }
            this.Report(AIOCreationFeedback.AIOCreationInProgress, 100);
            return AIOCreationStatus.Success;
        }

        private void Report(AIOCreationFeedback feedback, int percentage)
        {
            var handler = this.AIOInstallCreate;
            if (handler != null)
            {
                handler(new AIOCreationFeedbackStatus(feedback, percentage));
            }
        }
    }
}
