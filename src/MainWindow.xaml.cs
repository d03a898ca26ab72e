/*
 * Builds the main view model and binds the window to it, then passes each change of the
 * dashboard's current snapshot to the overlay window while one is open. The toggle handlers create
 * a new overlay or crosshair window on Checked, and close and forget it on Unchecked. The
 * crosshair is centred on the primary screen again each time its size changes. Closing the main
 * window closes both tool windows and disposes the view model, which disposes the hardware
 * service.
 */
using System;
using System.ComponentModel;
using System.Windows;
using HardwareVoltageUtility.ViewModels;
using HardwareVoltageUtility.Views;

namespace HardwareVoltageUtility
{
    public partial class MainWindow : Window
    {
        private readonly MainViewModel _viewModel;
        private OverlayWindow? _overlayWindow;
        private CrosshairWindow? _crosshairWindow;

        public MainWindow()
        {
            InitializeComponent();
            _viewModel = new MainViewModel();
            DataContext = _viewModel;
            _viewModel.DashboardVM.PropertyChanged += DashboardVM_PropertyChanged;
        }

        /// <summary>
        /// Hands each new snapshot on to the overlay while it is open.
        /// </summary>
        private void DashboardVM_PropertyChanged(object? sender, PropertyChangedEventArgs e)
        {
            // IsCpuAlert and IsGpuAlert are raised together with CurrentData for every snapshot,
            // so filtering on this one name updates the overlay once per snapshot rather than
            // three times.
            if (e.PropertyName == nameof(DashboardViewModel.CurrentData))
            {
                _overlayWindow?.UpdateData(_viewModel.DashboardVM);
            }
        }

        private void OverlayToggle_Checked(object sender, RoutedEventArgs e)
        {
            _overlayWindow = new OverlayWindow();
            _overlayWindow.Show();
            // The overlay is fed at once so it shows the current snapshot instead of staying empty
            // until the next one arrives.
            _overlayWindow.UpdateData(_viewModel.DashboardVM);
        }

        private void OverlayToggle_Unchecked(object sender, RoutedEventArgs e)
        {
            _overlayWindow?.Close();
            _overlayWindow = null;
        }

        private void CrosshairToggle_Checked(object sender, RoutedEventArgs e)
        {
            _crosshairWindow = new CrosshairWindow();
            // The window sizes itself to the reticle, so it is centred again whenever the reticle
            // is redrawn at another size.
            _crosshairWindow.SizeChanged += (_, _) => CenterCrosshair();
            _crosshairWindow.Show();
        }

        private void CrosshairToggle_Unchecked(object sender, RoutedEventArgs e)
        {
            _crosshairWindow?.Close();
            _crosshairWindow = null;
        }

        private void CenterCrosshair()
        {
            if (_crosshairWindow == null) return;
            // Each offset is half of the spare screen space: a 1920-wide screen and a 60-wide
            // window give Left = 930.
            _crosshairWindow.Left = (SystemParameters.PrimaryScreenWidth - _crosshairWindow.ActualWidth) / 2;
            _crosshairWindow.Top = (SystemParameters.PrimaryScreenHeight - _crosshairWindow.ActualHeight) / 2;
        }

        /// <summary>
        /// Redraws an open crosshair from the saved crosshair settings.
        /// </summary>
        public void RefreshCrosshair()
        {
            _crosshairWindow?.RefreshCrosshair();
        }

        protected override void OnClosed(EventArgs e)
        {
            _overlayWindow?.Close();
            _crosshairWindow?.Close();
            _viewModel.Dispose();
            base.OnClosed(e);
        }
    }
}
