/*
 * Shows CPU and GPU temperature and CPU load in a small window that can be dragged or locked in
 * place. A pin flag controls the dragging: the mouse handlers on MainBorder move the window only
 * while it is false. The pin button flips the flag and restyles the border to match. UpdateData
 * and RefreshThemeColors are called from outside to push new readings and re-apply theme brushes.
 */
using System.Windows;
using System.Windows.Input;
using HardwareVoltageUtility.ViewModels;

namespace HardwareVoltageUtility.Views
{
    /// <summary>
    /// 悬浮窗 - 显示CPU温度/GPU温度/CPU占用率，支持拖动、🔒锁定固定位置
    /// </summary>
    public partial class OverlayWindow : Window
    {
        /// <summary>
        /// Set only by a left press while unpinned, and cleared on release.
        /// </summary>
        private bool _isDragging;
        /// <summary>
        /// Cursor position relative to the window at the moment of the press.
        /// </summary>
        private Point _dragStartPoint;
        private bool _isPinned = false; // true=锁定固定位置，不可拖动

        public OverlayWindow()
        {
            InitializeComponent();
            // Starts 260 units left of the primary screen's right edge; on a 1920-wide screen Left
            // is 1660.
            this.Left = SystemParameters.PrimaryScreenWidth - 260;
            this.Top = 50;
            // 初始化锁定按钮显示
            PinButton.Click += PinButton_Click;
            // Applies the unpinned look before the first click. The resource keys must resolve
            // here, or FindResource throws during construction.
            UpdatePinAppearance();
            MainBorder.MouseLeftButtonDown += MainBorder_MouseLeftButtonDown;
            MainBorder.MouseLeftButtonUp += MainBorder_MouseLeftButtonUp;
            MainBorder.MouseMove += MainBorder_MouseMove;
        }

        /// <summary>
        /// 🔒锁定按钮点击 - 切换固定位置模式
        /// 锁定状态：窗口不可拖动，固定在当前位置
        /// 未锁定状态：窗口可拖动
        /// </summary>
        private void PinButton_Click(object sender, RoutedEventArgs e)
        {
            _isPinned = !_isPinned;
            UpdatePinAppearance();
        }

        /// <summary>
        /// 根据锁定状态更新UI外观
        /// </summary>
        private void UpdatePinAppearance()
        {
            if (_isPinned)
            {
                // 锁定状态：低调显示
                PinIcon.Text = "📌";
                PinButton.ToolTip = "Unpin to move";
                // Each resource must be a SolidColorBrush, or the cast throws.
                PinIcon.Foreground = (System.Windows.Media.SolidColorBrush)FindResource("TextSecondary");
                MainBorder.BorderBrush = (System.Windows.Media.SolidColorBrush)FindResource("BorderColor");
                MainBorder.Background = (System.Windows.Media.SolidColorBrush)FindResource("BackgroundCard");
                MainBorder.Opacity = 0.85;
                MainBorder.Cursor = Cursors.Arrow;
            }
            else
            {
                // 可移动状态：高亮强调色边框
                PinIcon.Text = "📍";
                PinButton.ToolTip = "Pin to lock position";
                PinIcon.Foreground = (System.Windows.Media.SolidColorBrush)FindResource("AccentPrimary");
                MainBorder.BorderBrush = (System.Windows.Media.SolidColorBrush)FindResource("AccentPrimary");
                MainBorder.Background = (System.Windows.Media.SolidColorBrush)FindResource("BackgroundCard");
                MainBorder.Opacity = 1.0;
                MainBorder.Cursor = Cursors.SizeAll;
            }
        }

        private void MainBorder_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (!_isPinned) // 锁定时禁止拖动
            {
                _isDragging = true;
                _dragStartPoint = e.GetPosition(this);
                // Capturing keeps MouseMove and the button release coming to the border even if
                // the pointer outruns the window.
                MainBorder.CaptureMouse();
            }
        }

        private void MainBorder_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Runs on every release, so it also resets state when no drag was in progress.
            _isDragging = false;
            MainBorder.ReleaseMouseCapture();
        }

        private void MainBorder_MouseMove(object sender, MouseEventArgs e)
        {
            // Checking the pin again means that pinning during a drag stops the movement at once.
            if (_isDragging && !_isPinned)
            {
                var currentPoint = e.GetPosition(this);
                // The window moves with the cursor, so each move shifts it only by the pointer's
                // new offset from the press point. For example, press at (10,10) and move to
                // (15,12), and the window moves 5 right and 2 down.
                this.Left += currentPoint.X - _dragStartPoint.X;
                this.Top += currentPoint.Y - _dragStartPoint.Y;
            }
        }

        /// <summary>
        /// Re-reads the theme brushes for the current pin state, but leaves Opacity, cursor and
        /// icon as they are.
        /// </summary>
        public void RefreshThemeColors()
        {
            if (_isPinned)
            {
                MainBorder.BorderBrush = (System.Windows.Media.SolidColorBrush)FindResource("BorderColor");
                PinIcon.Foreground = (System.Windows.Media.SolidColorBrush)FindResource("TextSecondary");
            }
            else
            {
                MainBorder.BorderBrush = (System.Windows.Media.SolidColorBrush)FindResource("AccentPrimary");
                PinIcon.Foreground = (System.Windows.Media.SolidColorBrush)FindResource("AccentPrimary");
            }
            MainBorder.Background = (System.Windows.Media.SolidColorBrush)FindResource("BackgroundCard");
        }

        public void UpdateData(DashboardViewModel vm)
        {
            // Marshals to the UI thread so readings can be pushed from a background thread.
            Dispatcher.Invoke(() =>
            {
                // A null view model or null data leaves the previous text on screen.
                if (vm?.CurrentData != null)
                {
                    // F1 shows one decimal (45.67 gives "45.7") and F0 rounds the load to a whole
                    // number (37.6 gives "38"), with the current culture's decimal separator.
                    CpuTempText.Text = $"CPU: {vm.CurrentData.CPUTemperature:F1}°C";
                    GpuTempText.Text = $"GPU: {vm.CurrentData.GPUTemperature:F1}°C";
                    CpuLoadText.Text = $"Load: {vm.CurrentData.CPULoad:F0}%";
                }
            });
        }
    }
}
