/*
 * Each button passes a fixed controller-type string to ViewModel.MainWinVM.AddMaster and then
 * closes the dialog, so one opening of the dialog adds at most one controller.
 */
using System;
using System.Windows.Controls;

namespace Ec_Link
{
    /// <summary>
    /// Interaction logic for AddMasterWin.xaml
    /// </summary>
    public partial class AddMasterWin : System.Windows.Window
    {
        /// <summary>
        /// Static, so one flag is shared by every instance of the dialog; Window_Loaded sets it and
        /// Window_Closed clears it.
        /// </summary>
        public static bool IsOpen { get; private set; } = false;

        public AddMasterWin()
        {
            InitializeComponent();
        }

        private void SwiftyBtn_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            ViewModel.MainWinVM.AddMaster("HiCON Ec-Master");
            this.Close();
        }

        private void HiconBtn_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            ViewModel.MainWinVM.AddMaster("Ec-Master 7866");
            this.Close();
        }

        private void Window_Closed(object sender, EventArgs e)
        {
            IsOpen = false;
        }

        private void Window_Loaded(object sender, EventArgs e)
        {
            IsOpen = true;
        }
    }
}
