/*
 * Overlay control whose bindings come from a new DisclaimerVM created at construction.
 */
using System.Windows;
using System.Windows.Controls;

namespace PRITEVEL.View.Overlays
{
    public partial class Disclaimer : UserControl
    {
        #region Constructor
        public Disclaimer(){ InitializeComponent(); DataContext = new ViewModel.DisclaimerVM(); }             
        #endregion
    }
}
