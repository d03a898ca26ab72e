/*
 * Supplies fixed publisher, version and website text for an about page, plus a command that opens
 * that website through the operating system shell.
 */
using System;
using System.Diagnostics;
using System.Windows.Input;
using HardwareVoltageUtility.Commands;

namespace HardwareVoltageUtility.ViewModels
{
    /// <summary>
    /// 关于页面ViewModel
    /// </summary>
    public class AboutViewModel
    {
        public string PublisherName => "Contoso Power Systems";
        public string Version => "1.0.0";
        public string WebsiteUrl => "https://www.contoso-power.example";
        public ICommand OpenWebsiteCommand { get; }

        public AboutViewModel()
        {
            // The null second argument is passed to RelayCommand alongside the execute action, and
            // the parameter the command receives is ignored.
            OpenWebsiteCommand = new RelayCommand(_ => OpenWebsite(), null);
        }

        private void OpenWebsite()
        {
            try
            {
                // UseShellExecute lets the shell hand the web address to its default handler
                // instead of starting it as an executable, and any launch failure is swallowed
                // here.
                Process.Start(new ProcessStartInfo(WebsiteUrl) { UseShellExecute = true });
            }
            catch { }
        }
    }
}
