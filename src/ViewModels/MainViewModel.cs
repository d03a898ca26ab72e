using HardwareVoltageUtility.Services;
using System;

namespace HardwareVoltageUtility.ViewModels
{
    /// <summary>
    /// Owns the one hardware service of the program and the view models of the four screens.
    /// </summary>
    public class MainViewModel : IDisposable
    {
        private readonly HardwareMonitorService _hardwareService = new HardwareMonitorService();

        public DashboardViewModel DashboardVM { get; }
        public SettingsViewModel SettingsVM { get; }
        public AboutViewModel AboutVM { get; } = new AboutViewModel();

        public MainViewModel()
        {
            SettingsVM = new SettingsViewModel();
            SettingsVM.SetHardwareService(_hardwareService);
            DashboardVM = new DashboardViewModel(_hardwareService, SettingsVM);
            _hardwareService.StartMonitoring(Properties.Settings.Default.UpdateInterval);
        }

        public void Dispose()
        {
            _hardwareService.Dispose();
        }
    }
}
