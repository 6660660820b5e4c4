// Stand-in for the maker's window library (Ixtelin.GamerAIOUI.Common): the data that the program
// and its windows pass to each other. See the README.
namespace Ixtelin.GamerAIOUI.Common
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;

    public enum AIOCreationProgressStatus
    {
        GettingInfoFromPlugins,
        DownloadDevicesSettings
    }

    public enum AIOCreationError
    {
        CannotDownloadFile,
        SettingsFileFail,
        CredentialFileFail,
        NotLoginedInOnline,
        UnknownError
    }

    public class AIOCreationInfo
    {
        public uint EditionPID;
        public bool bSelected;
        public string DeviceName;
    }

    public class ShowCreateWindowEventArgs : EventArgs
    {
        public Point Point { get; private set; }
        public List<AIOCreationInfo> AioCreationInfoList { get; private set; }

        public ShowCreateWindowEventArgs(Point point, List<AIOCreationInfo> aioCreationInfoList)
        {
            this.Point = point;
            this.AioCreationInfoList = aioCreationInfoList;
        }
    }

    public class ShowCreateError1WindowEventArgs : EventArgs
    {
        public Point Point { get; private set; }

        public ShowCreateError1WindowEventArgs(Point point)
        {
            this.Point = point;
        }
    }

    public class CreateInstallerEventArgs : EventArgs
    {
        public List<AIOCreationInfo> AioCreationInfoList { get; private set; }
        public bool bIncludeMacros { get; private set; }

        public CreateInstallerEventArgs(List<AIOCreationInfo> aioCreationInfoList, bool includeMacros)
        {
            this.AioCreationInfoList = aioCreationInfoList;
            this.bIncludeMacros = includeMacros;
        }
    }

    public class CreationStatusEventArgs : EventArgs
    {
        public AIOCreationProgressStatus AIOCreationProgressStatus { get; private set; }
        public int percentage { get; private set; }

        public CreationStatusEventArgs(AIOCreationProgressStatus status, int percentage)
        {
            this.AIOCreationProgressStatus = status;
            this.percentage = percentage;
        }
    }

    public class CreationErrorEventArgs : EventArgs
    {
        public AIOCreationError AIOCreationError { get; private set; }

        public CreationErrorEventArgs(AIOCreationError error)
        {
            this.AIOCreationError = error;
        }
    }
}
