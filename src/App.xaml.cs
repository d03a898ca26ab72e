using System.Windows;
using HardwareVoltageUtility.Services;

namespace HardwareVoltageUtility
{
    public partial class App : Application
    {
        /// <summary>
        /// The theme brushes are in place before MainWindow, opened from StartupUri, looks them up.
        /// </summary>
        protected override void OnStartup(StartupEventArgs e)
        {
            ThemeManager.ApplyDarkTheme();
            base.OnStartup(e);
        }
    }
}
