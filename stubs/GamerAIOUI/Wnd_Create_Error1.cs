// Stand-in for the maker's window library (Ixtelin.GamerAIOUI): the error window shown before
// Windows 7, as a plain WPF window. See the README.
namespace Ixtelin.GamerAIOUI
{
    using System;
    using System.Windows;
    using System.Windows.Controls;

    public class Wnd_Create_Error1 : Window
    {
        public static event EventHandler ShutdownAppEventHandler;

        public Wnd_Create_Error1()
        {
            this.Title = "Gamer AIO Generator";
            this.SizeToContent = SizeToContent.WidthAndHeight;

            var closeButton = new Button { Content = "Close", Width = 80, HorizontalAlignment = HorizontalAlignment.Right };
            closeButton.Click += (sender, e) => this.Close();
            var panel = new StackPanel { Margin = new Thickness(12) };
            panel.Children.Add(new TextBlock { Text = "This program needs Windows 7 or later.", Margin = new Thickness(0, 0, 0, 8) });
            panel.Children.Add(closeButton);
            this.Content = panel;
        }

        protected override void OnClosed(EventArgs e)
        {
            base.OnClosed(e);
            var handler = ShutdownAppEventHandler;
            if (handler != null)
            {
                handler(this, e);
            }
        }
    }
}
