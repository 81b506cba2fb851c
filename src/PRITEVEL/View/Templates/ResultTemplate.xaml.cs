/*
 * Template control for a basic result entry. It sets no DataContext of its own, so bindings use
 * the host's context, and on Loaded it switches to right-to-left flow for bidirectional languages.
 */
using System.Windows;
using System.Windows.Controls;
using PRITEVEL.Model;
using System.Management;

using IXVEVO.SupportFramework.Common.AppProperties;

namespace PRITEVEL.View.Templates
{
    public partial class ResultTemplate : System.Windows.Controls.UserControl
    {
        #region Constructor
       
        public ResultTemplate()
        {
            InitializeComponent();
            this.Loaded += new System.Windows.RoutedEventHandler(ResultTemplate_Loaded);
        }

        void ResultTemplate_Loaded(object sender, RoutedEventArgs e)
        {
            if (SupportAssistantCommon.IsBidirectionalLanguage == true)
            {
                this.FlowDirection = System.Windows.FlowDirection.RightToLeft;
            }
        }
        #endregion
    }
}
