/*
 * Code-behind for the about view; it only loads its XAML-defined content.
 */
using System.Windows.Controls;

namespace HardwareVoltageUtility.Views;

public partial class AboutView : UserControl
{
    public AboutView()
    {
        InitializeComponent();
    }
}
