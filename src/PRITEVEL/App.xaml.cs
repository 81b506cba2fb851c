using System.IO;
using System.Reflection;
using System.Windows;

namespace PRITEVEL
{
    public partial class App : Application
    {
        /// <summary> Started as PRITEVEL.exe [results-file]: a results file given is read instead of running the test. </summary>
        protected override void OnStartup(StartupEventArgs e)
        {
            csSettings settings = new csSettings();
            string modeFlag = settings.getProgDataPath() + "modeFlag.txt";
            bool advancedMode;
            Properties["advancedMode"] = File.Exists(modeFlag) && bool.TryParse(File.ReadAllText(modeFlag).Trim(), out advancedMode) && advancedMode;
            Properties["serviceMode"] = false;
            Properties["serviceModeUI"] = false;
            Properties["stopped"] = false;
            Properties["testModeUIFile"] = e.Args.Length > 0 ? e.Args[0] : "";
            Properties["LightHouseLang"] = "false";
            Properties["LaunchPoint"] = "";
            Properties["version"] = Assembly.GetExecutingAssembly().GetName().Version.ToString();
            settings.setTranslationFiles();
            base.OnStartup(e);
        }
    }
}
