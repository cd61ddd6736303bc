/*
 * The download progress window records in a static IsOpen whether it is open, setting it on Loaded
 * and clearing it on Closed, which CloseProgressBar also raises.
 */
using System;
using System.Windows;

namespace Ec_Link.Views
{
    /// <summary>
    /// Shown while the configuration is downloaded to the controller
    /// </summary>
    public partial class ProgressBarWin : Window
    {
        /// <summary>
        /// Static, so it follows the last instance to load or close: with two windows open, closing
        /// one clears it.
        /// </summary>
        public static bool IsOpen { get; private set; }

        public ProgressBarWin()
        {
            InitializeComponent();
            Loaded += Window_Loaded;
            Closed += Window_Closed;
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            IsOpen = true;
        }

        private void Window_Closed(object sender, EventArgs e)
        {
            IsOpen = false;
        }

        public void CloseProgressBar()
        {
            Close();
        }
    }
}
