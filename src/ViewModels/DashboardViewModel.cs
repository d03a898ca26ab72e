/*
 * Holds the dashboard state for one hardware service: the OS and CPU strings, read once at
 * construction, the latest snapshot, and two plots with one data logger each. Snapshots from the
 * service are passed to the dispatcher of the constructing thread. There each one replaces
 * CurrentData, raises its change notice along with those of both alert flags, and adds one point
 * to each logger before both plots are redrawn. Graph and overlay colours come from the
 * application's theme brushes, so the theme must be applied before construction; UpdateGraphColors
 * repaints from those brushes when it is called.
 */
using HardwareVoltageUtility.Models;
using HardwareVoltageUtility.Services;
using HardwareVoltageUtility.Views;
using ScottPlot.Plottables;
using ScottPlot.WPF;
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using System.Windows.Threading;

namespace HardwareVoltageUtility.ViewModels
{
    /// <summary>
    /// Shows the latest snapshot of the hardware service, graphs CPU voltage and GPU temperature,
    /// and raises the temperature alerts against the thresholds of the settings.
    /// </summary>
    public class DashboardViewModel : INotifyPropertyChanged
    {
        /// <summary>
        /// Each logger keeps every value added to it, and nothing in this class trims them, so the
        /// plotted series grows for as long as the session runs.
        /// </summary>
        private readonly DataLogger _cpuVoltageLogger;
        private readonly DataLogger _gpuTempLogger;
        private HardwareData _currentData = new HardwareData();

        public SettingsViewModel SettingsVM { get; }
        public string OSVersion { get; }
        public string CPUModel { get; }
        public WpfPlot CPUVoltagePlot { get; } = new WpfPlot();
        public WpfPlot GPUTempPlot { get; } = new WpfPlot();

        public HardwareData CurrentData
        {
            get => _currentData;
            private set
            {
                // The alert flags depend on CurrentData, so this setter is where their change
                // notices come from, once per snapshot.
                _currentData = value;
                OnPropertyChanged(nameof(CurrentData));
                OnPropertyChanged(nameof(IsCpuAlert));
                OnPropertyChanged(nameof(IsGpuAlert));
            }
        }

        /// <summary>
        /// A reading equal to the threshold counts: with a threshold of 80, a reading of 80.0
        /// raises the alert and 79.9 does not.
        /// </summary>
        public bool IsCpuAlert => CurrentData.CPUTemperature >= SettingsVM.CpuAlertThreshold;
        public bool IsGpuAlert => CurrentData.GPUTemperature >= SettingsVM.GpuAlertThreshold;

        public DashboardViewModel(IHardwareMonitorService hardwareService, SettingsViewModel settingsVM)
        {
            SettingsVM = settingsVM;
            OSVersion = hardwareService.GetOSVersion();
            CPUModel = hardwareService.GetCPUModel();

            CPUVoltagePlot.Plot.Title("CPU Voltage (V)");
            GPUTempPlot.Plot.Title("GPU Temperature (°C)");
            // Both loggers must exist before UpdateGraphColors runs, because it sets their
            // colours.
            _cpuVoltageLogger = CPUVoltagePlot.Plot.Add.DataLogger();
            _gpuTempLogger = GPUTempPlot.Plot.Add.DataLogger();
            UpdateGraphColors();

            // The service raises DataUpdated on thread-pool threads, so each snapshot is handed to
            // the UI thread, which owns the plots and the bindings.
            var dispatcher = Dispatcher.CurrentDispatcher;
            // Dispatcher.CurrentDispatcher belongs to the thread that runs this constructor, so
            // the constructor must run on the UI thread, as it does when MainWindow's constructor
            // builds it.
            hardwareService.DataUpdated += data => dispatcher.BeginInvoke(() => OnDataUpdated(data));
        }

        private void OnDataUpdated(HardwareData data)
        {
            CurrentData = data;
            _cpuVoltageLogger.Add(data.CPUVoltage);
            _gpuTempLogger.Add(data.GPUTemperature);
            CPUVoltagePlot.Refresh();
            GPUTempPlot.Refresh();
        }

        /// <summary>
        /// Repaints both graphs from the current theme brushes and has an open overlay re-read them.
        /// </summary>
        public void UpdateGraphColors()
        {
            foreach (var plot in new[] { CPUVoltagePlot, GPUTempPlot })
            {
                plot.Plot.FigureBackground.Color = ThemeColor("BackgroundCard");
                plot.Plot.DataBackground.Color = ThemeColor("BackgroundSecondary");
                plot.Plot.Axes.Color(ThemeColor("TextPrimary"));
                plot.Plot.Grid.LineColor = ThemeColor("BorderColor");
                plot.Refresh();
            }
            _cpuVoltageLogger.Color = ThemeColor("AccentPrimary");
            _gpuTempLogger.Color = ThemeColor("AccentPrimary");

            // Open overlays are found among the application's windows, so this view model needs no
            // reference to the overlay that MainWindow holds.
            foreach (var overlay in Application.Current.Windows.OfType<OverlayWindow>())
            {
                overlay.RefreshThemeColors();
            }
        }

        private static ScottPlot.Color ThemeColor(string key)
        {
            // A missing key, or a brush that is not a SolidColorBrush, makes this throw. The
            // brush's alpha is not carried over.
            var color = ((SolidColorBrush)Application.Current.Resources[key]).Color;
            return new ScottPlot.Color(color.R, color.G, color.B);
        }

        public void ExportGraphAsPng(WpfPlot plot, string name)
        {
            var saveFileDialog = new Microsoft.Win32.SaveFileDialog
            {
                Filter = "PNG Image|*.png",
                Title = "Export Graph",
                FileName = $"{name}_{DateTime.Now:yyyyMMdd_HHmmss}.png"
            };

            // ShowDialog returns a nullable bool, and the graph is saved only when it is true,
            // which means a file name was confirmed.
            if (saveFileDialog.ShowDialog() == true)
            {
                // The image is always 800 by 400 pixels, whatever size the plot has on screen.
                plot.Plot.SavePng(saveFileDialog.FileName, 800, 400);
                MessageBox.Show($"Graph exported!\nFile: {saveFileDialog.FileName}", "Graph Export",
                    MessageBoxButton.OK, MessageBoxImage.Information);
            }
        }

        public event PropertyChangedEventHandler? PropertyChanged;
        protected void OnPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string? name = null)
            => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
    }
}
