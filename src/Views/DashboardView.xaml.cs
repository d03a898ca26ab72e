/*
 * Code-behind for the dashboard view; it only loads its XAML-defined content.
 */
using System.Windows.Controls;

namespace HardwareVoltageUtility.Views;

public partial class DashboardView : UserControl
{
    public DashboardView()
    {
        InitializeComponent();
    }
}
