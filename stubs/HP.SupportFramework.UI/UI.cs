// Stand-in for the vendor's Support Framework (not the vendor's code): view-model base, command,
// navigation events, the two button kinds and the message box that the program uses.
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;

namespace IXVEVO.SupportFramework.UI.ViewModel
{
    public class ViewModelBase : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        public void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }

    public class RelayCommand : ICommand
    {
        private readonly Action<object> execute;

        public RelayCommand(Action<object> execute)
        {
            this.execute = execute;
        }

        public event EventHandler CanExecuteChanged { add { } remove { } }

        public bool CanExecute(object parameter)
        {
            return true;
        }

        public void Execute(object parameter)
        {
            execute(parameter);
        }
    }
}

namespace IXVEVO.SupportFramework.UI.Navigation
{
    /// <summary> Screen changes: the main window listens to these events. </summary>
    public static class Navigator
    {
        public static event EventHandler NavigationUpdated;
        public static event EventHandler OverlayVisibilityChanged;
        public static event EventHandler OverlayContentChanged;

        public static UserControl LastUserControl { get; set; }

        public static void NavigateToUserControl(UserControl control)
        {
            NavigationUpdated?.Invoke(control, EventArgs.Empty);
        }

        public static void SetOverlayVisibility(bool visible)
        {
            OverlayVisibilityChanged?.Invoke(visible, EventArgs.Empty);
        }

        public static void SetOverlayContent(UserControl control)
        {
            OverlayContentChanged?.Invoke(control, EventArgs.Empty);
        }
    }
}

namespace IXVEVO.SupportFramework.UI.Controls
{
    /// <summary> A button that looks like a link. </summary>
    public class LinkButton : Button
    {
        public LinkButton()
        {
            FrameworkElementFactory text = new FrameworkElementFactory(typeof(TextBlock));
            text.SetBinding(TextBlock.TextProperty, new Binding("Content") { RelativeSource = RelativeSource.TemplatedParent });
            text.SetValue(TextBlock.TextDecorationsProperty, TextDecorations.Underline);
            Template = new ControlTemplate(typeof(Button)) { VisualTree = text };
            Foreground = Brushes.RoyalBlue;
            Cursor = Cursors.Hand;
        }
    }

    /// <summary> A button with nothing drawn: only its area can be clicked. </summary>
    public class ButtonTransparent : Button
    {
        public ButtonTransparent()
        {
            FrameworkElementFactory area = new FrameworkElementFactory(typeof(Border));
            area.SetValue(Border.BackgroundProperty, Brushes.Transparent);
            Template = new ControlTemplate(typeof(Button)) { VisualTree = area };
        }
    }
}

namespace IXVEVO.SupportFramework.UI.Utilities
{
    public static class MessageBox
    {
        /// <summary> Shows the message and calls the callback of the button chosen. </summary>
        public static void Show(string text, string caption, MessageBoxButton button, MessageBoxImage icon,
            Action<object> ok, Action<object> yes, Action<object> no, Action<object> cancel,
            string okText, string yesText, string noText, string cancelText)
        {
            MessageBoxResult result = System.Windows.MessageBox.Show(text, caption, button, icon);
            Action<object> chosen = result == MessageBoxResult.OK ? ok
                : result == MessageBoxResult.Yes ? yes
                : result == MessageBoxResult.No ? no : cancel;
            chosen?.Invoke(result);
        }
    }
}
