/*
 * Switches the application's color theme at run time from eight click handlers. Each handler
 * overwrites the same six brush keys in the application-wide resource dictionary with new
 * SolidColorBrush objects. It then asks the main window's dashboard view model to refresh its
 * graph colors, if that window's data context is a MainViewModel. The handlers share no state
 * except that dictionary, so the theme clicked last wins and clicks may come in any order.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace HardwareVoltageUtility.Views;

public partial class SettingsView : UserControl
{
    /// <summary>
    /// Only the XAML is loaded here and no theme is applied, so the starting colors are whatever
    /// the resource dictionary already holds.
    /// </summary>
    public SettingsView()
    {
        InitializeComponent();
    }

    /// <summary>
    /// A replaced key reaches only elements that look it up as a DynamicResource; a StaticResource
    /// lookup that has already resolved keeps the old brush. Any key set in one handler but not in
    /// the others keeps the value left by the theme that ran before, so the key set must stay
    /// identical across all eight handlers.
    /// </summary>
    private void DarkTheme_Click(object sender, RoutedEventArgs e)
    {
        // Assigning a new brush replaces the dictionary entry instead of changing the previous
        // brush, so an element still holding that old object is left as it was.
        Application.Current.Resources["BackgroundPrimary"] = new SolidColorBrush(Color.FromRgb(13, 17, 23));
        Application.Current.Resources["BackgroundSecondary"] = new SolidColorBrush(Color.FromRgb(22, 27, 34));
        Application.Current.Resources["BackgroundCard"] = new SolidColorBrush(Color.FromRgb(30, 36, 44));
        Application.Current.Resources["TextPrimary"] = new SolidColorBrush(Color.FromRgb(255, 255, 255));
        Application.Current.Resources["TextSecondary"] = new SolidColorBrush(Color.FromRgb(139, 148, 158));
        Application.Current.Resources["AccentPrimary"] = new SolidColorBrush(Color.FromRgb(0, 217, 255));

        // The type pattern checks and casts in one step. When the data context is anything else,
        // including null, the graph refresh is skipped and only the resource-bound colors change.
        if (Application.Current.MainWindow.DataContext is ViewModels.MainViewModel vm)
        {
            // This call comes after all six keys are replaced, so any of these resources it reads
            // already belong to the new theme rather than a mix of old and new.
            vm.DashboardVM.UpdateGraphColors();
        }
    }

    /// <summary>
    /// Same six keys and the same refresh step as the dark handler; only the RGB components differ.
    /// </summary>
    private void LightTheme_Click(object sender, RoutedEventArgs e)
    {
        Application.Current.Resources["BackgroundPrimary"] = new SolidColorBrush(Color.FromRgb(248, 249, 250));
        Application.Current.Resources["BackgroundSecondary"] = new SolidColorBrush(Color.FromRgb(241, 243, 245));
        Application.Current.Resources["BackgroundCard"] = new SolidColorBrush(Color.FromRgb(255, 255, 255));
        Application.Current.Resources["TextPrimary"] = new SolidColorBrush(Color.FromRgb(33, 37, 41));
        Application.Current.Resources["TextSecondary"] = new SolidColorBrush(Color.FromRgb(108, 117, 125));
        Application.Current.Resources["AccentPrimary"] = new SolidColorBrush(Color.FromRgb(0, 123, 255));

        if (Application.Current.MainWindow.DataContext is ViewModels.MainViewModel vm)
        {
            vm.DashboardVM.UpdateGraphColors();
        }
    }

    /// <summary>
    /// Follows the shared sequence: six brush replacements, then the guarded dashboard graph
    /// refresh.
    /// </summary>
    private void CyberpunkTheme_Click(object sender, RoutedEventArgs e)
    {
        Application.Current.Resources["BackgroundPrimary"] = new SolidColorBrush(Color.FromRgb(10, 0, 20));
        Application.Current.Resources["BackgroundSecondary"] = new SolidColorBrush(Color.FromRgb(20, 5, 35));
        Application.Current.Resources["BackgroundCard"] = new SolidColorBrush(Color.FromRgb(30, 10, 50));
        Application.Current.Resources["TextPrimary"] = new SolidColorBrush(Color.FromRgb(0, 255, 255));
        Application.Current.Resources["TextSecondary"] = new SolidColorBrush(Color.FromRgb(255, 0, 255));
        Application.Current.Resources["AccentPrimary"] = new SolidColorBrush(Color.FromRgb(0, 255, 255));

        if (Application.Current.MainWindow.DataContext is ViewModels.MainViewModel vm)
        {
            vm.DashboardVM.UpdateGraphColors();
        }
    }

    /// <summary>
    /// Same key set and order as the other handlers, so switching from any theme fully overwrites
    /// this one.
    /// </summary>
    private void ForestTheme_Click(object sender, RoutedEventArgs e)
    {
        Application.Current.Resources["BackgroundPrimary"] = new SolidColorBrush(Color.FromRgb(10, 20, 5));
        Application.Current.Resources["BackgroundSecondary"] = new SolidColorBrush(Color.FromRgb(15, 30, 8));
        Application.Current.Resources["BackgroundCard"] = new SolidColorBrush(Color.FromRgb(25, 45, 15));
        Application.Current.Resources["TextPrimary"] = new SolidColorBrush(Color.FromRgb(180, 230, 150));
        Application.Current.Resources["TextSecondary"] = new SolidColorBrush(Color.FromRgb(120, 170, 90));
        Application.Current.Resources["AccentPrimary"] = new SolidColorBrush(Color.FromRgb(80, 255, 80));

        if (Application.Current.MainWindow.DataContext is ViewModels.MainViewModel vm)
        {
            vm.DashboardVM.UpdateGraphColors();
        }
    }

    /// <summary>
    /// Uses the same six keys; a key added here must be added to every other handler too.
    /// </summary>
    private void SunsetTheme_Click(object sender, RoutedEventArgs e)
    {
        Application.Current.Resources["BackgroundPrimary"] = new SolidColorBrush(Color.FromRgb(40, 15, 25));
        Application.Current.Resources["BackgroundSecondary"] = new SolidColorBrush(Color.FromRgb(55, 25, 35));
        Application.Current.Resources["BackgroundCard"] = new SolidColorBrush(Color.FromRgb(75, 40, 50));
        Application.Current.Resources["TextPrimary"] = new SolidColorBrush(Color.FromRgb(255, 200, 150));
        Application.Current.Resources["TextSecondary"] = new SolidColorBrush(Color.FromRgb(255, 160, 100));
        Application.Current.Resources["AccentPrimary"] = new SolidColorBrush(Color.FromRgb(255, 100, 50));

        if (Application.Current.MainWindow.DataContext is ViewModels.MainViewModel vm)
        {
            vm.DashboardVM.UpdateGraphColors();
        }
    }

    /// <summary>
    /// Same replace-then-refresh order as the others, with its own RGB components.
    /// </summary>
    private void MidnightTheme_Click(object sender, RoutedEventArgs e)
    {
        Application.Current.Resources["BackgroundPrimary"] = new SolidColorBrush(Color.FromRgb(5, 5, 25));
        Application.Current.Resources["BackgroundSecondary"] = new SolidColorBrush(Color.FromRgb(10, 10, 40));
        Application.Current.Resources["BackgroundCard"] = new SolidColorBrush(Color.FromRgb(15, 15, 55));
        Application.Current.Resources["TextPrimary"] = new SolidColorBrush(Color.FromRgb(150, 180, 255));
        Application.Current.Resources["TextSecondary"] = new SolidColorBrush(Color.FromRgb(100, 130, 200));
        Application.Current.Resources["AccentPrimary"] = new SolidColorBrush(Color.FromRgb(100, 100, 255));

        if (Application.Current.MainWindow.DataContext is ViewModels.MainViewModel vm)
        {
            vm.DashboardVM.UpdateGraphColors();
        }
    }

    /// <summary>
    /// Same six keys, then the same guarded call to the dashboard view model.
    /// </summary>
    private void CoffeeTheme_Click(object sender, RoutedEventArgs e)
    {
        Application.Current.Resources["BackgroundPrimary"] = new SolidColorBrush(Color.FromRgb(35, 25, 15));
        Application.Current.Resources["BackgroundSecondary"] = new SolidColorBrush(Color.FromRgb(50, 35, 20));
        Application.Current.Resources["BackgroundCard"] = new SolidColorBrush(Color.FromRgb(70, 50, 30));
        Application.Current.Resources["TextPrimary"] = new SolidColorBrush(Color.FromRgb(220, 190, 140));
        Application.Current.Resources["TextSecondary"] = new SolidColorBrush(Color.FromRgb(180, 140, 90));
        Application.Current.Resources["AccentPrimary"] = new SolidColorBrush(Color.FromRgb(200, 140, 60));

        if (Application.Current.MainWindow.DataContext is ViewModels.MainViewModel vm)
        {
            vm.DashboardVM.UpdateGraphColors();
        }
    }

    /// <summary>
    /// Replaces the same six keys as every other handler and ends with the same conditional graph
    /// refresh.
    /// </summary>
    private void IceTheme_Click(object sender, RoutedEventArgs e)
    {
        Application.Current.Resources["BackgroundPrimary"] = new SolidColorBrush(Color.FromRgb(10, 30, 45));
        Application.Current.Resources["BackgroundSecondary"] = new SolidColorBrush(Color.FromRgb(15, 45, 60));
        Application.Current.Resources["BackgroundCard"] = new SolidColorBrush(Color.FromRgb(25, 60, 80));
        Application.Current.Resources["TextPrimary"] = new SolidColorBrush(Color.FromRgb(180, 230, 255));
        Application.Current.Resources["TextSecondary"] = new SolidColorBrush(Color.FromRgb(130, 190, 220));
        Application.Current.Resources["AccentPrimary"] = new SolidColorBrush(Color.FromRgb(0, 200, 255));

        if (Application.Current.MainWindow.DataContext is ViewModels.MainViewModel vm)
        {
            vm.DashboardVM.UpdateGraphColors();
        }
    }
}
