/*
 * Code-behind for the sensors view; it only loads its XAML-defined content.
 */
using System.Windows.Controls;

namespace HardwareVoltageUtility.Views;

public partial class SensorsView : UserControl
{
    public SensorsView()
    {
        InitializeComponent();
    }
}
