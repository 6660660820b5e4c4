// Stand-in for the maker's window library (Ixtelin.GamerAIOUI): the events that the program raises
// toward its windows. See the README.
namespace Ixtelin.GamerAIOUI
{
    using System;
    using Ixtelin.GamerAIOUI.Common;

    public interface IGamerAIOUI
    {
        event EventHandler<CreationStatusEventArgs> AIOInstallerCreateEventHandler;
        event EventHandler<CreationErrorEventArgs> UpdateCreationErrorUiEventHandler;
        event EventHandler ShowCreationProgressbarEventHandler;
    }
}
