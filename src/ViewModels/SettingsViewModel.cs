/*
 * Backs a settings screen: it holds monitoring, alert, power and crosshair options as bindable
 * properties, stores them in the application's user settings, and passes logging and graph-export
 * requests on to other objects. Non-crosshair values are read straight into fields at construction
 * and written back only when the save command runs. Every crosshair setter instead writes all five
 * crosshair values at once and asks the main window to redraw. Two setters act beyond storage: the
 * power-mode one runs powercfg and the auto-start one edits the current user's Run registry key.
 */
using HardwareVoltageUtility.Commands;
using HardwareVoltageUtility.Services;
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;

namespace HardwareVoltageUtility.ViewModels
{
    public class SettingsViewModel : INotifyPropertyChanged
    {
        private bool _highPerformanceMode;
        private bool _showGraphs = true;
        private bool _autoStart;
        /// <summary>
        /// Initial values here match those ResetDefaults assigns; the constructor then overwrites
        /// them from stored settings.
        /// </summary>
        private int _updateInterval = 1000;
        private bool _isLogging;
        /// <summary>
        /// Stays null until SetHardwareService is called.
        /// </summary>
        private IHardwareMonitorService? _hardwareService;
        private int _cpuAlertThreshold = 80;
        private int _gpuAlertThreshold = 85;
        private string _crosshairStyle = "Crosshair";
        private double _crosshairSize = 30;
        private int _crosshairColorR = 255;
        private int _crosshairColorG = 0;
        private int _crosshairColorB = 0;

        public bool HighPerformanceMode
        {
            get => _highPerformanceMode;
            set
            {
                _highPerformanceMode = value;
                OnPropertyChanged(nameof(HighPerformanceMode));
                // Runs on every assignment, including from ResetDefaults and with an unchanged
                // value, so each set launches powercfg and shows a message box.
                ApplyHighPerformanceMode(value);
            }
        }

        public bool ShowGraphs
        {
            get => _showGraphs;
            set
            {
                _showGraphs = value;
                OnPropertyChanged(nameof(ShowGraphs));
            }
        }

        public bool AutoStart
        {
            get => _autoStart;
            set
            {
                _autoStart = value;
                OnPropertyChanged(nameof(AutoStart));
                // The registry changes immediately, but the flag itself reaches stored settings
                // only through SaveSettings.
                SetAutoStart(value);
            }
        }

        public int UpdateInterval
        {
            get => _updateInterval;
            set
            {
                _updateInterval = value;
                OnPropertyChanged(nameof(UpdateInterval));
            }
        }

        public bool IsLogging
        {
            get => _isLogging;
            set
            {
                _isLogging = value;
                OnPropertyChanged(nameof(IsLogging));
            }
        }

        public int CpuAlertThreshold
        {
            get => _cpuAlertThreshold;
            set
            {
                _cpuAlertThreshold = value;
                OnPropertyChanged(nameof(CpuAlertThreshold));
            }
        }

        public int GpuAlertThreshold
        {
            get => _gpuAlertThreshold;
            set
            {
                _gpuAlertThreshold = value;
                OnPropertyChanged(nameof(GpuAlertThreshold));
            }
        }

        public string CrosshairStyle
        {
            get => _crosshairStyle;
            set
            {
                _crosshairStyle = value;
                OnPropertyChanged(nameof(CrosshairStyle));
                // Each crosshair change is stored and redrawn at once, without waiting for the
                // save command.
                SaveCrosshairSettings();
            }
        }

        public double CrosshairSize
        {
            get => _crosshairSize;
            set
            {
                _crosshairSize = value;
                OnPropertyChanged(nameof(CrosshairSize));
                SaveCrosshairSettings();
            }
        }

        public int CrosshairColorR
        {
            get => _crosshairColorR;
            set
            {
                _crosshairColorR = value;
                OnPropertyChanged(nameof(CrosshairColorR));
                // Preview and hex are computed, setter-less properties, so they must be announced
                // here for bindings to re-read them.
                UpdateColorPreview();
                SaveCrosshairSettings();
            }
        }

        public int CrosshairColorG
        {
            get => _crosshairColorG;
            set
            {
                _crosshairColorG = value;
                OnPropertyChanged(nameof(CrosshairColorG));
                UpdateColorPreview();
                SaveCrosshairSettings();
            }
        }

        public int CrosshairColorB
        {
            get => _crosshairColorB;
            set
            {
                _crosshairColorB = value;
                OnPropertyChanged(nameof(CrosshairColorB));
                UpdateColorPreview();
                SaveCrosshairSettings();
            }
        }

        /// <summary>
        /// A new brush is built on every read from the three channel values cast to byte.
        /// </summary>
        public SolidColorBrush CrosshairColorPreview => 
            new SolidColorBrush(Color.FromRgb((byte)CrosshairColorR, (byte)CrosshairColorG, (byte)CrosshairColorB));

        /// <summary>
        /// X2 gives two uppercase hex digits per channel, so R=255, G=0, B=0 yields "#FF0000" and
        /// R=10 gives "0A".
        /// </summary>
        public string CrosshairColorHex => $"#{CrosshairColorR:X2}{CrosshairColorG:X2}{CrosshairColorB:X2}";

        public ICommand SaveSettingsCommand { get; }
        public ICommand ResetDefaultsCommand { get; }
        public ICommand StartLoggingCommand { get; }
        public ICommand StopLoggingCommand { get; }
        public ICommand ExportCPUVoltageCommand { get; }
        public ICommand ExportGPUTempCommand { get; }

        public SettingsViewModel()
        {
            // Each command ignores its parameter and calls the matching private method.
            SaveSettingsCommand = new RelayCommand(_ => SaveSettings());
            ResetDefaultsCommand = new RelayCommand(_ => ResetDefaults());
            StartLoggingCommand = new RelayCommand(_ => StartLogging());
            StopLoggingCommand = new RelayCommand(_ => StopLogging());
            ExportCPUVoltageCommand = new RelayCommand(_ => ExportCPUVoltageGraph());
            ExportGPUTempCommand = new RelayCommand(_ => ExportGPUTempGraph());
            // Read into the fields: the setters would switch the power plan and touch the registry.
            _highPerformanceMode = Properties.Settings.Default.HighPerformanceMode;
            _showGraphs = Properties.Settings.Default.ShowGraphs;
            _autoStart = Properties.Settings.Default.AutoStart;
            _updateInterval = Properties.Settings.Default.UpdateInterval;
            _cpuAlertThreshold = Properties.Settings.Default.CpuAlertThreshold;
            _gpuAlertThreshold = Properties.Settings.Default.GpuAlertThreshold;
            // The crosshair values go through their setters, so loading also saves them and tries
            // to refresh the crosshair.
            LoadCrosshairSettings();
        }

        public void SetHardwareService(IHardwareMonitorService service)
        {
            // Until this is called, both logging commands return without doing anything.
            _hardwareService = service;
        }

        private void UpdateColorPreview()
        {
            OnPropertyChanged(nameof(CrosshairColorPreview));
            OnPropertyChanged(nameof(CrosshairColorHex));
        }

        /// <summary>
        /// Writes all five crosshair values together, whichever one changed, then calls Save.
        /// </summary>
        private void SaveCrosshairSettings()
        {
            Properties.Settings.Default.CrosshairStyle = CrosshairStyle;
            Properties.Settings.Default.CrosshairSize = CrosshairSize;
            Properties.Settings.Default.CrosshairColorR = CrosshairColorR;
            Properties.Settings.Default.CrosshairColorG = CrosshairColorG;
            Properties.Settings.Default.CrosshairColorB = CrosshairColorB;
            Properties.Settings.Default.Save();

            // The pattern test is false when there is no main window yet or it is of another type,
            // so the values are still saved but nothing is redrawn.
            if (Application.Current.MainWindow is MainWindow mainWindow)
            {
                mainWindow.RefreshCrosshair();
            }
        }

        private void LoadCrosshairSettings()
        {
            // Values are read into locals first because each setter below saves all five
            // properties; the style setter would otherwise store the field defaults (size 30,
            // colour 255,0,0) over the saved size and colour before they were read.
            var style = Properties.Settings.Default.CrosshairStyle;
            var size = Properties.Settings.Default.CrosshairSize;
            var colorR = Properties.Settings.Default.CrosshairColorR;
            var colorG = Properties.Settings.Default.CrosshairColorG;
            var colorB = Properties.Settings.Default.CrosshairColorB;

            // Five setter calls mean five saves and five refresh attempts in a row.
            CrosshairStyle = style;
            CrosshairSize = size;
            CrosshairColorR = colorR;
            CrosshairColorG = colorG;
            CrosshairColorB = colorB;
        }

        private void StartLogging()
        {
            if (_hardwareService == null) return;

            // The suggested file name stamps the current local time in yyyyMMdd_HHmmss form.
            var saveFileDialog = new Microsoft.Win32.SaveFileDialog
            {
                Filter = "CSV File|*.csv",
                Title = "Save Session Log",
                FileName = $"HardwareLog_{DateTime.Now:yyyyMMdd_HHmmss}.csv"
            };

            // ShowDialog returns a nullable bool, and only true continues, so cancelling leaves
            // logging as it was.
            if (saveFileDialog.ShowDialog() == true)
            {
                _hardwareService.StartLogging(saveFileDialog.FileName);
                // The flag is read back from the service instead of set to true, so a start that
                // failed leaves the toggle off and picks the warning icon.
                IsLogging = _hardwareService.IsLogging;
                MessageBox.Show($"{(IsLogging ? "Logging started!" : "Logging could not start.")}\nFile: {saveFileDialog.FileName}", "Session Logging", 
                    MessageBoxButton.OK, IsLogging ? MessageBoxImage.Information : MessageBoxImage.Warning);
            }
        }

        private void StopLogging()
        {
            if (_hardwareService == null) return;

            _hardwareService.StopLogging();
            // The flag is cleared without asking the service.
            IsLogging = false;
            MessageBox.Show("Logging stopped and file saved.", "Session Logging", 
                MessageBoxButton.OK, MessageBoxImage.Information);
        }

        private void ExportCPUVoltageGraph()
        {
            var mainWindow = Application.Current.MainWindow;
            // The export runs only when the main window's DataContext is a MainViewModel;
            // otherwise the command does nothing.
            if (mainWindow.DataContext is MainViewModel mainVm)
            {
                mainVm.DashboardVM.ExportGraphAsPng(mainVm.DashboardVM.CPUVoltagePlot, "CPU_Voltage");
            }
        }

        private void ExportGPUTempGraph()
        {
            var mainWindow = Application.Current.MainWindow;
            if (mainWindow.DataContext is MainViewModel mainVm)
            {
                mainVm.DashboardVM.ExportGraphAsPng(mainVm.DashboardVM.GPUTempPlot, "GPU_Temperature");
            }
        }

        private void ApplyHighPerformanceMode(bool enable)
        {
            try
            {
                // powercfg's SCHEME_MIN alias is the minimum-power-saving (high performance) plan
                // and SCHEME_BALANCED the balanced one; the process runs without a window and is
                // not waited on.
                Process.Start(new ProcessStartInfo("powercfg", enable ? "/setactive SCHEME_MIN" : "/setactive SCHEME_BALANCED")
                    { CreateNoWindow = true, UseShellExecute = false });
            }
            catch { }
            // The empty catch swallows a failure to launch powercfg, and this message appears
            // either way.
            MessageBox.Show(enable ? "High Performance Mode enabled." : "High Performance Mode disabled.", 
                "Power Plan", MessageBoxButton.OK, MessageBoxImage.Information);
        }

        private void SetAutoStart(bool enable)
        {
            try
            {
                // The key is opened writable, and ?. skips both branches when it does not exist.
                // The path is quoted so a path with spaces survives as one command, and
                // DeleteValue with false does not throw when the value is absent.
                using var runKey = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(@"Software\Microsoft\Windows\CurrentVersion\Run", true);
                if (enable)
                    runKey?.SetValue("HardwareVoltageUtility", $"\"{Environment.ProcessPath}\"");
                else
                    runKey?.DeleteValue("HardwareVoltageUtility", false);
            }
            catch { }
        }

        /// <summary>
        /// Crosshair values are not written here, because their setters have already stored them.
        /// </summary>
        private void SaveSettings()
        {
            Properties.Settings.Default.HighPerformanceMode = HighPerformanceMode;
            Properties.Settings.Default.ShowGraphs = ShowGraphs;
            Properties.Settings.Default.AutoStart = AutoStart;
            Properties.Settings.Default.UpdateInterval = UpdateInterval;
            Properties.Settings.Default.CpuAlertThreshold = CpuAlertThreshold;
            Properties.Settings.Default.GpuAlertThreshold = GpuAlertThreshold;
            Properties.Settings.Default.Save();
            
            MessageBox.Show("Settings saved successfully!", "Success", 
                MessageBoxButton.OK, MessageBoxImage.Information);
        }

        private void ResetDefaults()
        {
            // Going through the setters fires their side effects: a powercfg launch with its
            // message, removal of the Run entry, and five crosshair saves. The six non-crosshair
            // values are stored only if SaveSettings runs afterwards.
            HighPerformanceMode = false;
            ShowGraphs = true;
            AutoStart = false;
            UpdateInterval = 1000;
            CpuAlertThreshold = 80;
            GpuAlertThreshold = 85;
            CrosshairStyle = "Crosshair";
            CrosshairSize = 30;
            CrosshairColorR = 255;
            CrosshairColorG = 0;
            CrosshairColorB = 0;
            MessageBox.Show("Settings reset to defaults.", "Reset", MessageBoxButton.OK, MessageBoxImage.Information);
        }

        public event PropertyChangedEventHandler? PropertyChanged;
        /// <summary>
        /// Every caller here passes nameof explicitly, so the CallerMemberName default is not
        /// relied on.
        /// </summary>
        protected void OnPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string? name = null)
            => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
    }
}
