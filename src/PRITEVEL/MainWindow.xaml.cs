using System.Windows;
using PRITEVEL.ViewModel;

namespace PRITEVEL
{
    public partial class MainWindow : Window
    {
        public MainWindow()
        {
            InitializeComponent();
            // Closing the window does the same exit work as the Close button.
            Closing += (sender, e) => ((MainWindowVM)DataContext).CloseApp.Execute(null);
        }
    }
}
