/*
 * Template control for an advanced result entry. It only loads its markup and, after Loaded,
 * switches to right-to-left flow when the language is bidirectional; its data comes from whatever
 * context the host supplies.
 */
using System.Windows;
using System.Windows.Controls;
using PRITEVEL.Model;
using System.Management;
using IXVEVO.SupportFramework.Common.AppProperties;

namespace PRITEVEL.View.Templates
{
    public partial class AdvanceResultTemplate : System.Windows.Controls.UserControl
    {
        #region Constructor
       
        public AdvanceResultTemplate()
        {
            InitializeComponent();
            this.Loaded += new System.Windows.RoutedEventHandler(AdvanceResultTemplate_Loaded);
        }
        void AdvanceResultTemplate_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {
            if (SupportAssistantCommon.IsBidirectionalLanguage == true)
            {
                this.FlowDirection = System.Windows.FlowDirection.RightToLeft;
            }
        }
        #endregion
    }
}
