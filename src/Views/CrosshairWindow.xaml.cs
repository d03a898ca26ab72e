/*
 * Draws a topmost reticle whose style, size and colour come from the application settings.
 * CreateReticle rebuilds the shapes from scratch on every call, both from the constructor and
 * through RefreshCrosshair. So a settings change shows only after RefreshCrosshair is called.
 */
using System.Windows;
using System.Windows.Media;

namespace HardwareVoltageUtility.Views
{
    public partial class CrosshairWindow : Window
    {
        public CrosshairWindow()
        {
            InitializeComponent();
            CreateReticle();
            this.Topmost = true;
        }

        public void RefreshCrosshair()
        {
            CreateReticle();
        }

        private void CreateReticle()
        {
            // Invoke runs the drawing on the window's dispatcher thread and waits for it to
            // finish, so RefreshCrosshair can be called from another thread.
            Dispatcher.Invoke(() =>
            {
                // Clearing first stops repeated refreshes from stacking old shapes under the new
                // ones.
                ReticleGrid.Children.Clear();

                var style = "Crosshair";
                var size = 30.0;
                var r = 255;
                var g = 0;
                var b = 0;

                // If reading a setting throws, the values read before it are kept and the rest
                // keep the defaults set above.
                try
                {
                    style = Properties.Settings.Default.CrosshairStyle;
                    size = Properties.Settings.Default.CrosshairSize;
                    r = Properties.Settings.Default.CrosshairColorR;
                    g = Properties.Settings.Default.CrosshairColorG;
                    b = Properties.Settings.Default.CrosshairColorB;
                }
                catch { }

                // In an unchecked context the byte casts keep only the low 8 bits, so a stored 300
                // becomes 44. The 0.9 opacity leaves the reticle slightly see-through.
                var brush = new SolidColorBrush(Color.FromRgb((byte)r, (byte)g, (byte)b)) { Opacity = 0.9 };

                ReticleContainer.Width = size;
                ReticleContainer.Height = size;

                // A style string that matches no case leaves the grid empty, so no reticle is
                // drawn, though the container is still resized.
                switch (style)
                {
                    // Two 2-pixel bars, each as long as the full size, plus a dot 15% of the size;
                    // at size 30 the dot is 4.5 across.
                    case "Crosshair":
                        // 横线
                        var hLine = new System.Windows.Controls.Border
                        {
                            Width = size,
                            Height = 2,
                            Background = brush
                        };
                        // 竖线
                        var vLine = new System.Windows.Controls.Border
                        {
                            Width = 2,
                            Height = size,
                            Background = brush
                        };
                        // 中心点
                        var centerDot = new System.Windows.Shapes.Ellipse
                        {
                            Width = size * 0.15,
                            Height = size * 0.15,
                            Fill = brush
                        };
                        ReticleGrid.Children.Add(hLine);
                        ReticleGrid.Children.Add(vLine);
                        ReticleGrid.Children.Add(centerDot);
                        break;

                    // A single filled dot 30% of the size, 9 across at size 30.
                    case "Dot":
                        var dot = new System.Windows.Shapes.Ellipse
                        {
                            Width = size * 0.3,
                            Height = size * 0.3,
                            Fill = brush
                        };
                        ReticleGrid.Children.Add(dot);
                        break;

                    // An unfilled ring 70% of the size with a 2-pixel stroke, plus the same 15%
                    // centre dot; at size 30 the ring is 21 across.
                    case "Circle":
                        var outerCircle = new System.Windows.Shapes.Ellipse
                        {
                            Width = size * 0.7,
                            Height = size * 0.7,
                            Stroke = brush,
                            StrokeThickness = 2
                        };
                        var innerDot = new System.Windows.Shapes.Ellipse
                        {
                            Width = size * 0.15,
                            Height = size * 0.15,
                            Fill = brush
                        };
                        ReticleGrid.Children.Add(outerCircle);
                        ReticleGrid.Children.Add(innerDot);
                        break;
                }
            });
        }
    }
}
