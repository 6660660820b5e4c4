/*
 * Code-behind for the main window, which only loads its XAML content.
 */
namespace Ixtelin.GamerAIOGenerator
{
    using System.Xml.Serialization;
    using Microsoft.Win32;
    using Ixtelin.Emily.Common;
    using Ixtelin.GamerAIOGenerator.Common;
    using Ixtelin.GamerAIOGenerator.Utilities;
    using Ixtelin.GamerAIOUI;
    using Ixtelin.GamerAIOUI.Common;
    using Ixtelin.GamerAIOUI.Utilities;
    using Ixtelin.Storage;
    using System.Windows;


    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        public MainWindow()
        {
            // Loads the window layout defined in the matching XAML file.
            InitializeComponent();
        }
    }
}
