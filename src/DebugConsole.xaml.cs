/*
 * Diagnostics window that writes text lines into a rich text box and, on request, lists the
 * EtherCAT slave identities reported by the connected controller. The request goes to
 * SelectedControllerIP, and the reply is read from EcComms after a fixed pause. IsOpen tracks
 * whether the window is loaded and not yet closed.
 */
using System;
using System.Linq;
using System.Threading;
using System.Windows;

namespace Ec_Link
{
    /// <summary>
    /// Interaction logic for DebugConsole.xaml
    /// </summary>
    /// 
    public partial class DebugConsole : Window
    {
        public static bool IsOpen { get; private set; }

        public DebugConsole()
        {
            InitializeComponent();

            Loaded += Window_Loaded;
            Closed += Window_Closed;
        }


        /// <summary>
        /// This adds lines to the console textbox displayed in this window
        /// </summary>
        /// <param name="str"></param>
        public void AddLine(String str)
        {
            // Each line is prefixed with a newline rather than followed by one, so the text never
            // ends in an empty line, and the view scrolls to keep the newest line visible.
            console_richTextBox.AppendText("\n"+ str);
            console_richTextBox.ScrollToEnd();
        }


        private void GetSlaveInfoBtn_Click(object sender, RoutedEventArgs e)
        {

            getSlaveInfoBtn.IsEnabled = false;
            ViewModel.EcComms.GetECSlaveInfo(ViewModel.EcComms.SelectedControllerIP);

            // Blocks the UI thread for 250 ms to give the reply time to arrive; the lines below
            // print whatever EcxSlaveInfo holds at that moment.
            Thread.Sleep(250);
            AddLine("---------------------------------------------------------");
            AddLine("EtherCat Slave Info");
            AddLine("Message Type:" + ViewModel.EcComms.EcxSlaveInfo.MsgType.ToString());
            AddLine("");

            EcComms.SlaveIdentity_t[] identity = ViewModel.EcComms.EcxSlaveInfo.SlaveIdentity;
            
            if (identity != null && identity.Length > 0)
            {
                // Loops over slaveCount entries rather than identity.Length, and the X format
                // prints the numeric fields in hexadecimal.
                for (long i = 0; i < ViewModel.EcComms.EcxSlaveInfo.slaveCount; i++)
                {
                    // We don't want empty strings because it is the default value
                    // Linq takes the 1st 26 chars from the string, and then checks to see if they are default value
                    if ((identity[i].name.Take(26).All(item=>item=='\0')))
                    {
                        continue;
                    }
                        AddLine(String.Format("DType: {0:X}", identity[i].Dtype));
                        AddLine(String.Format("EEP ID: {0:X}", identity[i].eep_id));
                        AddLine(String.Format("EEP Man: {0:X}", identity[i].eep_man));
                        AddLine(String.Format("EEP Rev: {0:X}", identity[i].eep_rev));
                        AddLine(String.Format("Name: {0}", Helper.TrimName(identity[i].name)));
                        AddLine(String.Format("Soem ID: {0:X}", identity[i].SoemID));

                        AddLine("");
                }
                AddLine("---------------------------------------------------------");
            }
            getSlaveInfoBtn.IsEnabled = true;
        }

        private void Window_Closed(object sender, EventArgs e)
        {
            IsOpen = false;
        }

        private void Window_Loaded(object sender, EventArgs e)
        {
            IsOpen = true;
        }

        private void ClearBtn_Click(object sender, RoutedEventArgs e)
        {

            // Clearing Blocks empties the whole document, and the title line is written back so
            // the console is never left blank.
            console_richTextBox.Document.Blocks.Clear();
            AddLine("EtherCAT Diagnostics Console");
        }
    }
}
