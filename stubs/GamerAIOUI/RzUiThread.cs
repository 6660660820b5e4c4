// Stand-in for the maker's window library (Ixtelin.GamerAIOUI.Utilities). See the README.
namespace Ixtelin.GamerAIOUI.Utilities
{
    using System;
    using System.Windows.Threading;

    public static class RzUiThread
    {
        /// <summary>
        /// Runs the action on the thread that owns the window (or other WPF object).
        /// </summary>
        public static void Run(DispatcherObject owner, Action action)
        {
            owner.Dispatcher.BeginInvoke(action);
        }
    }
}
