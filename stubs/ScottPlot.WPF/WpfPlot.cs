// Stand-in for the WpfPlot control of ScottPlot.WPF, which no package registry here serves
// (ScottPlot itself is served and does the plotting): a WPF control that holds a ScottPlot Plot
// and shows it, rendered by ScottPlot as a PNG image at the control's size.
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace ScottPlot.WPF
{
    public class WpfPlot : Control
    {
        public Plot Plot { get; } = new Plot();

        /// <summary>
        /// Draws the plot again with its current data and style.
        /// </summary>
        public void Refresh() => InvalidateVisual();

        protected override void OnRender(DrawingContext drawingContext)
        {
            int width = (int)ActualWidth, height = (int)ActualHeight;
            if (width < 1 || height < 1) return;

            var bitmap = new BitmapImage();
            bitmap.BeginInit();
            bitmap.CacheOption = BitmapCacheOption.OnLoad;
            bitmap.StreamSource = new MemoryStream(Plot.GetImageBytes(width, height, ImageFormat.Png));
            bitmap.EndInit();
            drawingContext.DrawImage(bitmap, new Rect(0, 0, width, height));
        }
    }
}
