/*
 * Sits between the UI library's windows and the rest of the program. Its constructor hooks events
 * on Wnd_Create and Wnd_Create_Error1 and hands itself to RzGamerAIOUI.Instance.Initialize as the
 * IGamerAIOUI. Create, cancel and shutdown requests from the windows are re-raised as
 * AIOGenerator_CreateInstaller, AIOGenerator_CancelCreation and App_UserShutdown. Progress, error
 * and progress-bar calls from AIOGenerator are re-raised as their matching events.
 */
namespace Ixtelin.GamerAIOGenerator
{
    using System;
    using Ixtelin.GamerAIOGenerator.Utilities;
    using Ixtelin.GamerAIOUI;
    using Ixtelin.GamerAIOUI.Common;

    class UiManager : RzSingleton<UiManager>, IGamerAIOUI
    {
        private UiManager()
        {
            // Window events are subscribed before the UI library receives this instance.
            InitializeGamerUi();
        }

        private void InitializeGamerUi()
        {
            this.SetupGamerAIOUiEventHandlers();
            RzGamerAIOUI.Instance.Initialize(this);
        }

        private void SetupGamerAIOUiEventHandlers()
        {
            Wnd_Create.ShutdownAppEventHandler += new EventHandler(this.UserShutdownApp);
            Wnd_Create_Error1.ShutdownAppEventHandler += new EventHandler(this.UserShutdownApp);

            Wnd_Create.CreateGamerInstallerEventHandler += new EventHandler<CreateInstallerEventArgs>(this.CreateGamerInstaller);
            Wnd_Create.CancelCreationEventHandler += new EventHandler(this.CancelCreation);
        }

        public event EventHandler<CreationStatusEventArgs> AIOInstallerCreateEventHandler;
        /// <summary>
        /// Each raiser copies the handler to a local first, so an unsubscribe between the null
        /// check and the call cannot leave a null delegate to invoke.
        /// </summary>
        public virtual void UpdateCreationProgressUi(object sender, CreationStatusEventArgs e)
        {
            var handler = this.AIOInstallerCreateEventHandler;
            if (handler != null)
            {
                handler(sender, e);
            }
        }

        public event EventHandler<CreationErrorEventArgs> UpdateCreationErrorUiEventHandler;
        public void UpdateCreationErrorUi(object sender, CreationErrorEventArgs e)
        {
            var handler = this.UpdateCreationErrorUiEventHandler;
            if (handler != null)
            {
                handler(sender, e);
            }
        }

        public event EventHandler ShowCreationProgressbarEventHandler;
        public void ShowCreationProgressbar(object sender, System.EventArgs e)
        {
            var handler = this.ShowCreationProgressbarEventHandler;
            if (handler != null)
            {
                handler(sender, e);
            }
        }

        public event EventHandler App_UserShutdown;

        public event EventHandler<CreateInstallerEventArgs> AIOGenerator_CreateInstaller;
        /// <summary>
        /// Forwards the create window's request, with its device selection and macro flag, to
        /// AIOGenerator.GenerateAIOPackage.
        /// </summary>
        private void CreateGamerInstaller(object sender, CreateInstallerEventArgs e)
        {
            var handler = this.AIOGenerator_CreateInstaller;
            if (handler != null)
            {
                handler(sender, e);
            }
        }
        public event EventHandler AIOGenerator_CancelCreation;

        private void CancelCreation(object sender, System.EventArgs e)
        {
            var handler = this.AIOGenerator_CancelCreation;
            if (handler != null)
            {
                handler(sender, e);
            }
        }

        /// <summary>
        /// Both the create window and the error window end the application through this one event.
        /// </summary>
        private void UserShutdownApp(object sender, System.EventArgs e)
        {
            var handler = this.App_UserShutdown;
            if (handler != null)
            {
                handler(sender, e);
            }    
        }
    }
}
