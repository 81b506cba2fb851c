using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media;
using System.Windows.Media.Animation;

namespace PRITEVEL.Controls
{
    public partial class Animation_Battery
    {
        public Storyboard sb;
        public static readonly DependencyProperty Status_Property = DependencyProperty.Register("Status", typeof(string), typeof(Animation_Battery));

        public string Status
        {
            get
            {
                return (string)GetValue(Status_Property);
            }
            set
            {
                SetValue(Status_Property, value);
            }
        }

        public Animation_Battery()
        {
            this.InitializeComponent();
            sb = this.FindResource("gathering_data") as Storyboard;
        }

        /// <summary> Calls the Modify_appearance function onLoad </summary>
        private void Modify_appearance_onLoad(object sender, RoutedEventArgs e)
        {
            Modify_appearance();
        }

        /// <summary> Creates animation for health check </summary>
        public void Modify_appearance()
        {
            SolidColorBrush Charge_Fill_Color = new SolidColorBrush();
            switch (Status)
            {
                case "scan":
                    sb.Begin();
                    break;
                case "ok":
                    sb.Remove();
                    Charge_Fill_Color.Color = (Color)FindResource("Font_color_green");
                    Charge.Fill = Charge_Fill_Color;
                    break;
                case "fail":
                    sb.Remove();
                    Charge_Fill_Color.Color = (Color)FindResource("Font_color_important");
                    Charge.Fill = Charge_Fill_Color;
                    break;
                case "unknown":
                    sb.Remove();
                    Charge_Fill_Color.Color = (Color)FindResource("Font_color_grey");
                    Charge.Fill = Charge_Fill_Color;
                    break;
                case "poor":
                    sb.Remove();
                    Charge_Fill_Color.Color = (Color)FindResource("Font_color_yellow");
                    Charge.Fill = Charge_Fill_Color;
                    break;
            }
        }
    }
}
