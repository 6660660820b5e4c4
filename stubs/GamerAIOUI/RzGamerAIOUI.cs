// Stand-in for the maker's window library (Ixtelin.GamerAIOUI): opens the windows and passes the
// program's events on to the open create window. See the README.
namespace Ixtelin.GamerAIOUI
{
    using System;
    using Ixtelin.GamerAIOUI.Common;
    using Ixtelin.GamerAIOUI.Utilities;

    public class RzGamerAIOUI
    {
        private static readonly RzGamerAIOUI instance = new RzGamerAIOUI();
        public static RzGamerAIOUI Instance
        {
            get { return instance; }
        }

        private Wnd_Create createWindow;

        /// <summary>
        /// The events come from a worker thread, so each is passed on on the window's own thread.
        /// </summary>
        public void Initialize(IGamerAIOUI ui)
        {
            ui.AIOInstallerCreateEventHandler += (sender, e) => this.OnCreateWindow(window => window.UpdateProgress(e));
            ui.UpdateCreationErrorUiEventHandler += (sender, e) => this.OnCreateWindow(window => window.ShowError(e));
            ui.ShowCreationProgressbarEventHandler += (sender, e) => this.OnCreateWindow(window => window.ShowProgress());
        }

        private void OnCreateWindow(Action<Wnd_Create> action)
        {
            var window = this.createWindow;
            if (window != null)
            {
                RzUiThread.Run(window, () => action(window));
            }
        }

        public void ShowCreateWindow(object sender, ShowCreateWindowEventArgs e)
        {
            this.createWindow = new Wnd_Create(e.AioCreationInfoList);
            this.createWindow.Left = e.Point.X;
            this.createWindow.Top = e.Point.Y;
            this.createWindow.Show();
        }

        public void ShowCreateError1Window(object sender, ShowCreateError1WindowEventArgs e)
        {
            var window = new Wnd_Create_Error1();
            window.Left = e.Point.X;
            window.Top = e.Point.Y;
            window.Show();
        }
    }
}
