/*
 * Switches the app between three color schemes by replacing six brush entries in the
 * application-wide resource dictionary. Each method writes the same six keys, so the last one
 * called decides the colors. Elements that use these keys through DynamicResource pick up the
 * change, while StaticResource lookups keep the brush they first resolved.
 */
using System.Windows;
using System.Windows.Media;

namespace HardwareVoltageUtility.Services
{
    public static class ThemeManager
    {
        /// <summary>
        /// Needs Application.Current, so it can only run once the WPF application object exists;
        /// new brushes are created on every call.
        /// </summary>
        public static void ApplyDarkTheme()
        {
            var resources = Application.Current.Resources;
            resources["BackgroundCard"] = new SolidColorBrush(Color.FromRgb(30, 36, 44));
            resources["BackgroundSecondary"] = new SolidColorBrush(Color.FromRgb(22, 27, 34));
            resources["TextPrimary"] = new SolidColorBrush(Color.FromRgb(255, 255, 255));
            resources["TextSecondary"] = new SolidColorBrush(Color.FromRgb(139, 148, 158));
            resources["AccentPrimary"] = new SolidColorBrush(Color.FromRgb(0, 217, 255));
            resources["BorderColor"] = new SolidColorBrush(Color.FromRgb(48, 54, 61));
        }

        /// <summary>
        /// Dark text on white cards with a blue accent.
        /// </summary>
        public static void ApplyLightTheme()
        {
            var resources = Application.Current.Resources;
            resources["BackgroundCard"] = new SolidColorBrush(Color.FromRgb(255, 255, 255));
            resources["BackgroundSecondary"] = new SolidColorBrush(Color.FromRgb(241, 243, 245));
            resources["TextPrimary"] = new SolidColorBrush(Color.FromRgb(33, 37, 41));
            resources["TextSecondary"] = new SolidColorBrush(Color.FromRgb(108, 117, 125));
            resources["AccentPrimary"] = new SolidColorBrush(Color.FromRgb(0, 123, 255));
            resources["BorderColor"] = new SolidColorBrush(Color.FromRgb(222, 226, 230));
        }

        /// <summary>
        /// Primary text, accent and border all use cyan, secondary text is magenta, and the
        /// backgrounds are dark purple.
        /// </summary>
        public static void ApplyCyberpunkTheme()
        {
            var resources = Application.Current.Resources;
            resources["BackgroundCard"] = new SolidColorBrush(Color.FromRgb(30, 10, 50));
            resources["BackgroundSecondary"] = new SolidColorBrush(Color.FromRgb(20, 5, 35));
            resources["TextPrimary"] = new SolidColorBrush(Color.FromRgb(0, 255, 255));
            resources["TextSecondary"] = new SolidColorBrush(Color.FromRgb(255, 0, 255));
            resources["AccentPrimary"] = new SolidColorBrush(Color.FromRgb(0, 255, 255));
            resources["BorderColor"] = new SolidColorBrush(Color.FromRgb(0, 255, 255));
        }
    }
}
