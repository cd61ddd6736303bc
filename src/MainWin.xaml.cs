/*
 * Drives the main window by turning tree, list, menu and toolbar events into calls on the shared
 * main view model, which holds the project data. The selected tree node decides what the lists
 * show: a master clears them and locks the editing buttons, while a slave fills them using its
 * 1-based position from GetTreeSlaveIndex. Project files are created, opened and copied here, and
 * the loaded path is kept in ViewModel.WorkingProjectPath. Long controller jobs (download, erase)
 * run on background workers with the main grid disabled. A thread-pool timer polls the controller
 * state every 200 ms and sets the status LED and text through the Dispatcher.
 */
using Ec_Link_DB;
using Ec_Link.Helpers;
using Ec_Link.Views;
using Microsoft.Win32;
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace Ec_Link
{
    /// <summary>
    /// Interaction logic for MainWin.xaml
    /// </summary>
    public partial class MainWin : Window
    {
        /// <summary>
        /// One shared instance per auxiliary window; the Show* methods below focus an open instance
        /// or swap in a fresh one, so these first objects are only replaced, never reused once
        /// closed.
        /// </summary>
        public static DebugConsole DebugWin = new DebugConsole();
        public static ConnectDeviceWin DeviceManagerWin = new ConnectDeviceWin();
        public static OnlineWin OnlineDevicesWin = new OnlineWin();
        public static ProgressBarWin ProgressBarWin = new ProgressBarWin();
        public static AddMasterWin AddMasterWin = new AddMasterWin();
        public static AddSlaveWin AddSlaveWin = new AddSlaveWin();
        /// <summary>
        /// Built once when the class is initialised with an empty slave model; ShowEditPdoWin
        /// replaces it with one built for the real selection before it is ever shown.
        /// </summary>
        public static EditPdoWin EditPdoWin = new EditPdoWin(true, true, false, null, 0, new EcSlaveModel(), 0);
        public static EsiFileManager EsiFileManager = new EsiFileManager();
        public static EditSdoWin SdoAddWin = new EditSdoWin(new SdoObjUIModel(),false, 0);

        /// <summary>
        /// Created in the constructor and disposed on Closing, so no poll touches the window after
        /// it starts closing.
        /// </summary>
        private System.Threading.Timer PollingTimer;

        public MainWin()
        {

            InitializeComponent();
            // The window and the static accessor share one view model, so code here can go through
            // either DataContext or ViewModel.MainWinVM.
            DataContext = ViewModel.MainWinVM;
            // Lets the view model clear both PDO list selections when its data changes.
            ViewModel.MainWinVM.DeselectPdoIdLvEvent += Vm_DeselectPdoViewsEvent;

            // Fills the tree from whatever project is already loaded before any selection events
            // are wired.
            ViewModel.MainWinVM.PopulateTreeValues();


            //Events
            TreeView.SelectedItemChanged += TreeView_SelectionChanged;
            TreeView.ContextMenuOpening += TreeView_ContextMenuOpening;
            URxPdoIdLv.SelectionChanged += URxPdoIdLv_SelectionChanged;
            UTxPdoIdLv.SelectionChanged += UTxPdoIdLv_SelectionChanged;
            URxPdoIdLv.MouseDown += URxPdoIdLv_MouseDown;
            UTxPdoIdLv.MouseDown += UTxPdoIdLv_MouseDown;
            Closing += MainWin_Closing;

            // With no project loaded the tree and the project buttons are disabled and dimmed;
            // OpenProject_Click and NewProject_Click restore them.
            if (ViewModel.WorkingProjectPath == string.Empty)
            {
                ResetProjectBtn.IsEnabled = false;
                SaveAsProjectBtn.IsEnabled = false;
                TreeView.IsEnabled = false;

                ResetProjectBtn.Opacity = 0.6;
                SaveAsProjectBtn.Opacity = 0.6;
                TreeView.Opacity = 0.6;
            }



                Assembly assembly = Assembly.GetExecutingAssembly();
            FileVersionInfo fileVersionInfo = FileVersionInfo.GetVersionInfo(assembly.Location);
            // Shows the file version of the running assembly, prefixed with "v".
            VersionTxt.Text = "v" + fileVersionInfo.FileVersion;


            // First poll after 5 s, then every 200 ms; callbacks run on thread-pool threads, which
            // is why OnCallback_PollEcStatus marshals all UI work through Dispatcher.Invoke.
            PollingTimer = new System.Threading.Timer(OnCallback_PollEcStatus, null, TimeSpan.FromSeconds(5), TimeSpan.FromMilliseconds(200));
        }



        /// <summary>
        /// Setting SelectedIndex to -1 raises SelectionChanged with an empty selection, which sets
        /// the button captions back to "New PDO".
        /// </summary>
        private void Vm_DeselectPdoViewsEvent()
        {
            URxPdoIdLv.SelectedIndex = -1;
            UTxPdoIdLv.SelectedIndex = -1;
        }

        protected override void OnClosed(EventArgs e)
        {
            base.OnClosed(e);
            // Ends the whole application, so modeless windows opened without an owner, such as the
            // device manager or online view, do not keep the process running.
            System.Windows.Application.Current.Shutdown();
        }


        /// <summary>
        /// Keeps the tree to a single master: the root menu's "Add Master Device" entry is disabled
        /// once the tree has any item.
        /// </summary>
        private void TreeView_ContextMenuOpening(object sender, ContextMenuEventArgs e)
        {
            FrameworkElement frameworkElement = e.Source as FrameworkElement;
            // The menu is read from the element that raised the event, so node menus from the data
            // templates also pass through this handler.
            ContextMenu cm = frameworkElement.ContextMenu;

           

            // Only the root menu has that header as its first item; for node menus the else branch
            // just leaves their first item enabled.
            if ((string)((MenuItem)cm.Items[0]).Header == "Add Master Device" && TreeView.HasItems)
            {
                ((MenuItem)frameworkElement.ContextMenu.Items[0]).IsEnabled = false;
            }
            else
            {
                ((MenuItem)frameworkElement.ContextMenu.Items[0]).IsEnabled = true;
            }
        }

        /// <summary>
        /// A click that does not land directly on a ListBoxItem clears the Rx PDO selection; the
        /// object list under it is cleared on every click either way.
        /// </summary>
        private void URxPdoIdLv_MouseDown(object sender, MouseButtonEventArgs e)
        {
            HitTestResult r = VisualTreeHelper.HitTest(this, e.GetPosition(this));
            if (r.VisualHit.GetType() != typeof(ListBoxItem))
                URxPdoIdLv.UnselectAll();

            // true selects the Rx side here; the Tx handler passes false.
            ViewModel.MainWinVM.ClearObjLv(true);
        }

        private void UTxPdoIdLv_MouseDown(object sender, MouseButtonEventArgs e)
        {
            HitTestResult r = VisualTreeHelper.HitTest(this, e.GetPosition(this));
            if (r.VisualHit.GetType() != typeof(ListBoxItem))
                UTxPdoIdLv.UnselectAll();

            ViewModel.MainWinVM.ClearObjLv(false);
        }

        /// <summary>
        /// Stops the status timer before the window goes away so no Dispatcher.Invoke targets a
        /// closing window.
        /// </summary>
        private void MainWin_Closing(object sender, CancelEventArgs e)
        {
            PollingTimer.Dispose();
        }

        /// <summary>
        /// Loads the mapped objects of the chosen Rx PDO into the lower list and stores the choice
        /// in the view model for later edits.
        /// </summary>
        private void URxPdoIdLv_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // GetTreeMasterIndex always returns 1, so that test always passes; the real guards are
            // that a slave is selected and that a row is selected.
            if (TreeView.SelectedItem is EcSlaveModel &&
                TreeView.SelectedValue != null && 
                GetTreeMasterIndex() > 0 && 
                URxPdoIdLv.SelectedValue != null)
            {
                ViewModel.MainWinVM.URxPdoIdSelected = (RxPdoMapUIModel)URxPdoIdLv.SelectedItem;
                ViewModel.MainWinVM.PopulateRxPdoObjects(URxPdoIdLv.SelectedIndex);
                RxPdoNewBtnTxt.Text = "Copy PDO";
            }
            // An empty selection, e.g. after Vm_DeselectPdoViewsEvent, puts the caption back; the
            // button always opens a new PDO editor whatever its caption.
            if(URxPdoIdLv.SelectedItems.Count == 0)
            {
                RxPdoNewBtnTxt.Text = "New PDO";
            }
        }

        /// <summary>
        /// Tx mirror of URxPdoIdLv_SelectionChanged, using the Tx collections and caption.
        /// </summary>
        private void UTxPdoIdLv_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (TreeView.SelectedItem is EcSlaveModel &&
                TreeView.SelectedValue != null && 
                GetTreeMasterIndex() > 0 && 
                UTxPdoIdLv.SelectedValue != null)
            {
                ViewModel.MainWinVM.UTxPdoIdSelected = (TxPdoMapUIModel)UTxPdoIdLv.SelectedItem;
                ViewModel.MainWinVM.PopulateTxPdoObjects(UTxPdoIdLv.SelectedIndex);
                TxPdoNewBtnTxt.Text = "Copy PDO";
            }
            if (UTxPdoIdLv.SelectedItems.Count == 0)
            {
                TxPdoNewBtnTxt.Text = "New PDO";
            }
        }


        /// <summary>
        /// Switches the detail panes between master and slave: a master has no PDO/SDO data, so
        /// editing is locked and the values cleared; a slave's data is loaded by its 1-based index.
        /// </summary>
        private void TreeView_SelectionChanged(object sender, RoutedEventArgs e)
        {
            // SelectedValue is null when the selection goes away, such as after a node is deleted,
            // and then nothing is changed.
            if (GetTreeMasterIndex() > 0 &&
                TreeView.SelectedValue != null)
            {
                if (TreeView.SelectedItem is EcMasterModel)
                {
                    RxPdoEditBtn.IsEnabled = false;
                    TxPdoEditBtn.IsEnabled = false;
                    BuildSdoBtn.IsEnabled = false;
                    ViewModel.MainWinVM.SetSelectedMaster((EcMasterModel)TreeView.SelectedItem);

                    ViewModel.MainWinVM.ClearValues();
                }
                else
                {
                    RxPdoEditBtn.IsEnabled = true;
                    TxPdoEditBtn.IsEnabled = true;
                    BuildSdoBtn.IsEnabled = true;
                    // The view model is told about the selected slave before PopulateValues loads
                    // that slave's lists.
                    ViewModel.MainWinVM.SetSelectedSlave((EcSlaveModel)TreeView.SelectedItem);
                    ViewModel.MainWinVM.PopulateValues((EcSlaveModel)TreeView.SelectedItem, GetTreeSlaveIndex());
                }
            }

        }



        /// <summary>
        /// Slaves can only be added under a master node; any other selection gets a message box.
        /// </summary>
        private void AddSlave_Click(object sender, RoutedEventArgs e)
        {
            if (TreeView.SelectedItem != null && TreeView.SelectedItem is EcMasterModel)
            {
                ShowAddSlaveWin();
            }
            else
            {
                System.Windows.MessageBox.Show("Please Select a Master first!");
            }
        }

        private void SaveProjectBtn_Click(object sender, RoutedEventArgs e)
        {
            // Saves only while a slave is selected, passing its 1-based index and model; nothing
            // happens otherwise.
            if (TreeView.SelectedItem is EcSlaveModel &&
                TreeView.SelectedValue != null &&
                GetTreeMasterIndex() > 0)
            {
                ViewModel.MainWinVM.SaveValues(GetTreeSlaveIndex(), (EcSlaveModel)TreeView.SelectedItem);
                Misc.PlaySound("success");

            }
        }

        private void ResetProjectBtn_Click(object sender, RoutedEventArgs e)
        {
            // Asks for confirmation first, since the reset cannot be undone; any answer other than
            // Yes does nothing.
            if (System.Windows.MessageBox.Show("This operation will DELETE all saved values! Are you sure you want to proceed? (Cannot be undone)", "Reset Project", MessageBoxButton.YesNo) == MessageBoxResult.Yes)
            {
                ViewModel.MainWinVM.ResetProject();
                Misc.PlaySound("confirm");
            }

        }

        /// <summary>
        /// Seeds the SDO editor from the object picked in the upper SDO list, or from an empty
        /// object if none is picked.
        /// </summary>
        private void BuildSdoBtn_Click(object sender, RoutedEventArgs e)
        {
            // 0 means no slave is selected, so there is nothing to attach an SDO to.
            if (GetTreeSlaveIndex() == 0)
                return;
            SdoObjects selectedObj = (SdoObjects)SdoObjLv.SelectedItem ?? new SdoObjects();
            // Null strings become empty strings so the editor always gets text values.
            SdoObjUIModel sdoObj = new SdoObjUIModel
            {
                DeviceID = selectedObj.DeviceID,
                ProfileID = selectedObj.ProfileID,
                Name = selectedObj.Name ?? "",
                IndexValue = selectedObj.IndexValue ?? "",
                Type = selectedObj.Type ?? "",
                BitSize = selectedObj.BitSize
            };

            // isEdit false with index 0 opens the editor in add mode.
            ShowEditSdoWin(sdoObj, false, 0);
        }

        private void AddMaster_Click(object sender, RoutedEventArgs e)
        {
            // Adds a master only when none exists, matching the one-master limit kept by
            // TreeView_ContextMenuOpening.
            if(ViewModel.MainWinVM.EcMasterDeviceCollection.Count == 0)
            {
                ViewModel.MainWinVM.AddMaster("GarvoVia Ec-Master");
            }
        }

        private void DeleteNode_Click(object sender, RoutedEventArgs e)
        {
            // Used from both master and slave menus; the view model works out what kind of node it
            // got.
            ViewModel.MainWinVM.DeleteNode(TreeView.SelectedItem);
            Misc.PlaySound("success");
        }

        /// <summary>
        /// SoemID is the slave's 1-based bus position, so the first slave (1) cannot move up and
        /// just plays the error sound.
        /// </summary>
        private void MoveNodeUp_Click(object sender, RoutedEventArgs e)
        {
            int currentId = ((EcSlaveModel)TreeView.SelectedItem).SoemID;
            if (currentId <= 1)
            {
                Misc.PlaySound("error");
            }
            else
            {
                ViewModel.MainWinVM.ShiftNodeUp(currentId);
                Misc.PlaySound("success");
            }
        }

        private void MoveNodeDown_Click(object sender, RoutedEventArgs e)
        {
            int currentId = ((EcSlaveModel)TreeView.SelectedItem).SoemID;
            // Compares with the slave count under the only master; with 4 slaves, SoemID 4 is the
            // last one and plays the error sound.
            if (currentId >= ((EcMasterModel)TreeView.Items[0]).SubItems.Count)
            {
                Misc.PlaySound("error");
            }
            else
            {
                ViewModel.MainWinVM.ShiftNodeDown(currentId);
                Misc.PlaySound("success");
            }
        }


        private void SubMenuESI_Click(object sender, RoutedEventArgs e)
        {
            ShowEsiFileManager();
        }

        private void SubMenuDevice_Click(object sender, RoutedEventArgs e)
        {
            ShowConnectDeviceWin();
        }

        private void SubMenuOnline_Click(object sender, RoutedEventArgs e)
        {
            ShowOnlineDevices();
        }

        /// <summary>
        /// Disables the whole main grid and shows the progress window, then downloads on a
        /// background worker so the UI keeps painting.
        /// </summary>
        private void DnldConfigBtn_Click(object sender, RoutedEventArgs e)
        {
            ParentGrid.IsEnabled = false;
            ShowProgressBar();

            BackgroundWorker worker = new BackgroundWorker();
            worker.DoWork += BackgroundWorker_DoWork;
            worker.RunWorkerAsync();
            // Gives focus back to the main window after the progress window took it in
            // ShowProgressBar.
            Focus();
        }

        /// <summary>
        /// Runs on a thread-pool thread: the download blocks here, then the progress window and
        /// grid are reset on the UI thread.
        /// </summary>
        private void BackgroundWorker_DoWork(object sender, DoWorkEventArgs e)
        {

            ViewModel.MainWinVM.DownloadConfigToController();

            Dispatcher.Invoke(() =>
            {
                // Closing the progress window also lets the status poll query the controller
                // again, since it skips queries while the window is open.
                MainWin.ProgressBarWin.CloseProgressBar();
                ParentGrid.IsEnabled = true;
            });

            Misc.PlaySound("success");
        }

        /// <summary>
        /// Polls the controller's network state and shows it as text plus a coloured LED; nothing
        /// is polled or updated unless the view model says a controller is connected.
        /// </summary>
        private void OnCallback_PollEcStatus(object state)
        {
            // -1 stays the value when no query is made, for example while the progress window is
            // open during a download.
            int ecstate = -1;
            bool ledState = false;
            if(ViewModel.MainWinVM.IsControllerConnected == true)
            {
                if (ProgressBarWin.IsOpen == false)
                {
                    // Skipped during a download so the poll does not talk to the controller at the
                    // same time.
                    ecstate = ViewModel.EcComms.GetEcStatus();
                }

                // Invoke is synchronous, so the timer thread waits until the UI has been updated.
                Dispatcher.Invoke(() =>
                {
                    // Blinks the LED off the wall clock: in each 250 ms slice the first 125 ms
                    // show GhostWhite and the rest allow a state colour. At Millisecond 130, 130 %
                    // 250 = 130 so the colour is shown; at 600, 600 % 250 = 100 so it stays white.
                    if (DateTime.Now.Millisecond % 250 < 125)
                    {
                        StatusLed.Fill = Brushes.GhostWhite;
                    }
                    else
                    {
                        ledState = true;
                    }

                    // Any answer other than -2 restarts the grace period, so only an unbroken run
                    // of -2 replies counts toward a disconnect.
                    if(ecstate != -2)
                    {
                        ViewModel.MainWinVM.CntrlDisconElapsedWatch.Reset();
                        ViewModel.MainWinVM.IsCntrlDisconElapsedWatchStarted = false;
                    }

                    string status;
                    // The download state wins over any reply and keeps the LED steady blue.
                    if (ProgressBarWin.IsOpen == true)
                    {
                        status = "Downloading";
                        StatusLed.Fill = Brushes.Blue;
                    }                        
                    else if (ecstate == -2)
                    {
                        // The first -2 reply starts the stopwatch; later ones keep it running.
                        if(ViewModel.MainWinVM.IsCntrlDisconElapsedWatchStarted == false)
                        {
                            ViewModel.MainWinVM.CntrlDisconElapsedWatch.Start();
                            ViewModel.MainWinVM.IsCntrlDisconElapsedWatchStarted = true;
                        }
                        // After more than 5 s of -2 replies (about 25 polls at 200 ms), the
                        // controller is marked disconnected, which stops polling until it is
                        // connected again; before that the status reads "Searching...".
                        if(ViewModel.MainWinVM.CntrlDisconElapsedWatch.Elapsed > TimeSpan.FromSeconds(5) || ViewModel.MainWinVM.IsControllerConnected == false)
                        {
                            ViewModel.MainWinVM.CntrlDisconElapsedWatch.Reset();
                            ViewModel.MainWinVM.IsCntrlDisconElapsedWatchStarted = false;
                            status = "Disconnected";
                            if (ledState == true)
                            {
                                StatusLed.Fill = Brushes.GhostWhite;
                                ledState = false;
                            }
                            ViewModel.MainWinVM.IsControllerConnected = false;
                        }
                        else
                        {
                            status = "Searching...";
                            if (ledState)
                            {
                                StatusLed.Fill = Brushes.IndianRed;
                                ledState = false;
                            }
                        }
                    }
                    else if (ecstate == -1)
                    {
                        // Reached when GetEcStatus itself returns -1.
                        status = "Unknown";
                        if (ledState)
                        {
                            StatusLed.Fill = Brushes.Red;
                            ledState = false;
                        }
                    }
                    else if (ecstate == (int)EcComms.EcState.EC_STATE_NONE)
                    {
                        // 1, 2, 3, 4 and 8 are shown as Init, Pre-Op, Boot, Safe Op and
                        // Operational, each blinking in its own colour; 0 shows as
                        // "None/PDO-Error".
                        status = "None/PDO-Error";
                        if (ledState)
                        {
                            StatusLed.Fill = Brushes.Orange;
                            ledState = false;
                        }
                    }
                    else if (ecstate == (int)EcComms.EcState.EC_STATE_INIT)
                    {
                        status = "Init";
                        if (ledState)
                        {
                            StatusLed.Fill = Brushes.Yellow;
                            ledState = false;
                        }
                    }

                    else if (ecstate == (int)EcComms.EcState.EC_STATE_PRE_OP)
                    {
                        status = "Pre-Op";
                        if (ledState)
                        {
                            StatusLed.Fill = Brushes.GreenYellow;
                            ledState = false;
                        }
                    }
                    else if (ecstate == (int)EcComms.EcState.EC_STATE_BOOT)
                    {
                        status = "Boot";
                        if (ledState)
                        {
                            StatusLed.Fill = Brushes.Goldenrod;
                            ledState = false;
                        }
                    }
                    else if (ecstate == (int)EcComms.EcState.EC_STATE_SAFE_OP)
                    {
                        status = "Safe Op";
                        if (ledState)
                        {
                            StatusLed.Fill = Brushes.LimeGreen;
                            ledState = false;
                        }
                    }
                    else if (ecstate == (int)EcComms.EcState.EC_STATE_OPERATIONAL)
                    {
                        status = "Operational";
                        if (ledState)
                        {
                            StatusLed.Fill = Brushes.LawnGreen;
                            ledState = false;
                        }
                    }
                    else if (ecstate == (int)EcComms.EcState.EC_STATE_ERROR)
                    {
                        // Error and unplugged states use a steady colour rather than the blink.
                        status = "Error";
                        StatusLed.Fill = Brushes.Red;
                    }
                    else if (ecstate == 32)
                    {
                        status = "ECAT Unplugged";
                        StatusLed.Fill = Brushes.GhostWhite;
                    }
                    else
                    {
                        // Any other code counts as a communication failure and marks the
                        // controller disconnected, which ends polling.
                        status = "Comms Error";
                        StatusLed.Fill = Brushes.Black;
                        ViewModel.MainWinVM.IsControllerConnected = false;
                    }

                    // The same text goes to the status bar and to the online devices window, and
                    // the raw code is stored for the view model.
                    StatusTxt.Text = status;
                    MainWin.OnlineDevicesWin.SetCurrentStateTxt(status);
                    ViewModel.MainWinVM.CurrentMasterState = ecstate;
                });
            }
        }


        /// <summary>
        /// Copies the loaded project file as a whole to a new path; the loaded path itself stays
        /// the working project.
        /// </summary>
        private void SaveAs_Click(object sender, RoutedEventArgs e)
        {
            SaveFileDialog saveFileDialog = new SaveFileDialog()
            {
                Filter = "(Ec-Link Project|*.ECL",
                Title = "Save Ec-Link Project to folder",
                FileName = "GarvoVia-Ec-Link-Project",
                InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Desktop),
            };

            Nullable<bool> result = saveFileDialog.ShowDialog();

            if (result == true)
            {
                // Choosing the loaded file's own path is refused with a message and nothing is
                // copied.
                if (ViewModel.WorkingProjectPath == saveFileDialog.FileName)
                {
                    System.Windows.MessageBox.Show("Cannot overwrite currently loaded project.");
                }
                else
                {
                    try
                    {
                        // Overwrites an existing target file; any failure is shown as a generic
                        // message.
                        File.Copy(ViewModel.WorkingProjectPath, saveFileDialog.FileName, true);

                    }
                    catch (Exception)
                    {
                        System.Windows.MessageBox.Show("Failed to save project to selected path.");
                    }
                }
            }
        }

        /// <summary>
        /// Opens a chosen project file and unlocks the UI; the tree is then rebuilt, and if that
        /// fails the UI goes back to the no-project state.
        /// </summary>
        private void OpenProject_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                OpenFileDialog openFileDialog = new OpenFileDialog();
                openFileDialog.Title = "Open ECL Project File";
                openFileDialog.Filter = "Ec-Link Project|*.ECL";
                openFileDialog.Multiselect = false;
                Nullable<bool> result = openFileDialog.ShowDialog();

                if (result == true)
                {
                    string openPath = openFileDialog.FileName;
                    // The working path is set before OpenProject so the view model reads the new
                    // file.
                    ViewModel.WorkingProjectPath = openPath;
                    ViewModel.MainWinVM.OpenProject(openPath);
                    // SafeFileName holds only the file name, without the folder.
                    ViewModel.MainWinVM.MainWindowTitle = "GarvoVia Ec-Link - " + Path.GetFileName(openFileDialog.SafeFileName);
                    ResetProjectBtn.IsEnabled = true;
                    SaveAsProjectBtn.IsEnabled = true;
                    TreeView.IsEnabled = true;

                    ResetProjectBtn.Opacity = 1;
                    SaveAsProjectBtn.Opacity = 1;
                    TreeView.Opacity = 1;

                    // Editing stays locked until a slave is picked in the new tree.
                    RxPdoEditBtn.IsEnabled = false;
                    TxPdoEditBtn.IsEnabled = false;
                    BuildSdoBtn.IsEnabled = false;
                    ViewModel.MainWinVM.ClearValues();
                }
                // Runs even when the dialog is cancelled, so the tree is refreshed from the
                // current working project either way.
                if (ViewModel.MainWinVM.PopulateTreeValues() == false)
                {
                    ViewModel.MainWinVM.MainWindowTitle = "GarvoVia Ec-Link";
                    ResetProjectBtn.IsEnabled = false;
                    SaveAsProjectBtn.IsEnabled = false;
                    TreeView.IsEnabled = false;

                    ResetProjectBtn.Opacity = 0.6;
                    SaveAsProjectBtn.Opacity = 0.6;
                    TreeView.Opacity = 0.6;

                    RxPdoEditBtn.IsEnabled = false;
                    TxPdoEditBtn.IsEnabled = false;
                    BuildSdoBtn.IsEnabled = false;
                    ViewModel.MainWinVM.ClearValues();
                }
            }
            catch (Exception ex)
            {
                // Any failure during opening is shown as the full exception text.
                System.Windows.MessageBox.Show(ex.ToString());
            }
        }



        /// <summary>
        /// Creates a new project database at a chosen path and makes it the working project.
        /// </summary>
        private void NewProject_Click(object sender, RoutedEventArgs e)
        {
            SaveFileDialog saveFileDialog = new SaveFileDialog();
            saveFileDialog.Title = "Create New EC-Link Project";
            saveFileDialog.Filter = "Ec-Link Project|*.ECL";
            saveFileDialog.FileName = "EcProject";
            saveFileDialog.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
            Nullable<bool> result = saveFileDialog.ShowDialog();

            if (result == true)
            {
                try
                {
                    // Any file already at that path is removed first so the database starts empty;
                    // File.Delete does not throw if the file is absent, so a throw here means the
                    // file is locked.
                    File.Delete(saveFileDialog.FileName);
                }
                catch (Exception)
                {
                    System.Windows.MessageBox.Show("File is open in another program. Please close and try agian");
                    return;
                }
                ViewModel.WorkingProjectPath = saveFileDialog.FileName;
                // The working path is set before the database file is created.
                UDatabaseHandler.CreateDatabase(saveFileDialog.FileName);
                ViewModel.MainWinVM.MainWindowTitle = "GarvoVia Ec-Link - " + Path.GetFileName(saveFileDialog.SafeFileName);
                ResetProjectBtn.IsEnabled = true;
                SaveAsProjectBtn.IsEnabled = true;
                TreeView.IsEnabled = true;

                ResetProjectBtn.Opacity = 1;
                SaveAsProjectBtn.Opacity = 1;
                TreeView.Opacity = 1;

                RxPdoEditBtn.IsEnabled = false;
                TxPdoEditBtn.IsEnabled = false;
                BuildSdoBtn.IsEnabled = false;
                ViewModel.MainWinVM.ClearValues();

            }
            // Runs whether or not a project was created, refreshing the tree from the working
            // project.
            ViewModel.MainWinVM.PopulateTreeValues();

        }

        private void UploadProjectBtn_Click(object sender, RoutedEventArgs e)
        {
            ViewModel.MainWinVM.UploadProject();
        }

        /// <summary>
        /// The two branches differ only in isXml, which is taken from the selected row.
        /// </summary>
        private void Lv_EditRxPdo_Click(object sender, RoutedEventArgs e)
        {
            if (((RxPdoMapUIModel)URxPdoIdLv.SelectedItem).IsXml)
            {
                ShowEditPdoWin(isRx:true, isNew:false, isXml:true, selectedPdoItem: URxPdoIdLv.SelectedItem, selectedIndex: URxPdoIdLv.SelectedIndex);
            }
            else
            {
                ShowEditPdoWin(isRx: true, isNew: false, isXml: false, selectedPdoItem: URxPdoIdLv.SelectedItem, selectedIndex: URxPdoIdLv.SelectedIndex);
            }

        }

        /// <summary>
        /// The second menu item's header is set by PdoResetMenuStyle: "Reset" for rows from the
        /// device's XML description, "Delete" otherwise; this handler branches on that text, so it
        /// must match the style's values.
        /// </summary>
        private void Lv_ResetRxPdo_Click(object sender, RoutedEventArgs e)
        {
            if (((MenuItem)sender).Header.ToString().Equals("Delete", StringComparison.InvariantCultureIgnoreCase))
            { 
                if (System.Windows.MessageBox.Show("Are you sure you want to Delete this Pdo?", "Delete Pdo?", MessageBoxButton.YesNo) == MessageBoxResult.Yes )
                {
                    // Removes the PDO from the UI collections, then saves so the project file
                    // matches.
                    ViewModel.MainWinVM.DeletePdoFromUI(URxPdoIdLv.SelectedItem, URxPdoIdLv.SelectedIndex);
                    ViewModel.MainWinVM.SaveValues(GetTreeSlaveIndex(), (EcSlaveModel)TreeView.SelectedItem);
                }
            }
            else if (((MenuItem)sender).Header.ToString().Equals("Reset", StringComparison.InvariantCultureIgnoreCase))
            {
                // Saves only when ResetPdoToXml reports success.
                if (System.Windows.MessageBox.Show("Are you sure you want to Reset this Pdo to Xml objects?", "Reset Pdo Objects", MessageBoxButton.YesNo) == MessageBoxResult.Yes)
                    if(ViewModel.MainWinVM.ResetPdoToXml(URxPdoIdLv.SelectedItem,URxPdoIdLv.SelectedIndex))
                        ViewModel.MainWinVM.SaveValues(GetTreeSlaveIndex(), (EcSlaveModel)TreeView.SelectedItem);
            }

        }

        /// <summary>
        /// Tx mirror of Lv_EditRxPdo_Click.
        /// </summary>
        private void Lv_EditTxPdo_Click(object sender, RoutedEventArgs e)
        {
            if (((TxPdoMapUIModel)UTxPdoIdLv.SelectedItem).IsXml)
            {
                ShowEditPdoWin(isRx:false, isNew:false, isXml: true, selectedPdoItem: UTxPdoIdLv.SelectedItem, selectedIndex: UTxPdoIdLv.SelectedIndex);
            }
            else
            {
                ShowEditPdoWin(isRx: false, isNew: false, isXml: false, selectedPdoItem: UTxPdoIdLv.SelectedItem, selectedIndex: UTxPdoIdLv.SelectedIndex);
            }


        }

        /// <summary>
        /// Tx mirror of Lv_ResetRxPdo_Click, except that a confirmed reset always saves, whatever
        /// ResetPdoToXml returns.
        /// </summary>
        private void Lv_ResetTxPdo_Click(object sender, RoutedEventArgs e)
        {
            if (((MenuItem)sender).Header.ToString().Equals("Delete", StringComparison.InvariantCultureIgnoreCase))
            {
                if (System.Windows.MessageBox.Show("Are you sure you want to Delete this Pdo?", "Delete Pdo?", MessageBoxButton.YesNo) == MessageBoxResult.Yes)
                {
                    ViewModel.MainWinVM.DeletePdoFromUI(UTxPdoIdLv.SelectedItem, UTxPdoIdLv.SelectedIndex);
                    ViewModel.MainWinVM.SaveValues(GetTreeSlaveIndex(), (EcSlaveModel)TreeView.SelectedItem);
                }
            }
            else if (((MenuItem)sender).Header.ToString().Equals("Reset", StringComparison.InvariantCultureIgnoreCase))
            {
                if (System.Windows.MessageBox.Show("Are you sure you want to Reset this Pdo to Xml objects?", "Reset Pdo Objects", MessageBoxButton.YesNo) == MessageBoxResult.Yes)
                {
                    ViewModel.MainWinVM.ResetPdoToXml(UTxPdoIdLv.SelectedItem, UTxPdoIdLv.SelectedIndex);
                    ViewModel.MainWinVM.SaveValues(GetTreeSlaveIndex(), (EcSlaveModel)TreeView.SelectedItem);
                }

            }
        }

        /// <summary>
        /// Opens the SDO editor in edit mode with the row index, so the editor knows which user
        /// entry it edits.
        /// </summary>
        private void Lv_EditSdo_Click(object sender, RoutedEventArgs e)
        {
            SdoObjUIModel sdoObj = USdoObjLv.SelectedItem as SdoObjUIModel;
            ShowEditSdoWin(sdoObj,true, USdoObjLv.SelectedIndex);
        }

        /// <summary>
        /// Removes the user SDO at the selected index and saves the slave at once.
        /// </summary>
        private void Lv_DeleteSdo_Click(object sender, RoutedEventArgs e)
        {
            ViewModel.MainWinVM.RemoveSdoFromUI(USdoObjLv.SelectedIndex);
            ViewModel.MainWinVM.SaveValues(GetTreeSlaveIndex(), (EcSlaveModel)TreeView.SelectedItem);
        }

        /// <summary>
        /// Opens the editor with a new custom, non-XML Rx PDO; ShowEditPdoWin changes the index to
        /// the end of the list.
        /// </summary>
        private void MakeNewRxPdo_Click(object sender, RoutedEventArgs e)
        {
            if (GetTreeSlaveIndex() == 0)
                return;
            ShowEditPdoWin(isRx: true, isNew: true, isXml: false, selectedPdoItem: new RxPdoMapUIModel{ IsCustom = true,IsXml = false}, selectedIndex: 0);
        }

        /// <summary>
        /// Tx mirror of MakeNewRxPdo_Click.
        /// </summary>
        private void MakeNewTxPdo_Click(object sender, RoutedEventArgs e)
        {
            if (GetTreeSlaveIndex() == 0)
                return;
            ShowEditPdoWin(isRx: false, isNew: true, isXml: false, selectedPdoItem: new TxPdoMapUIModel{ IsCustom = true,IsXml = false}, selectedIndex: 0);
        }

        /// <summary>
        /// Toggling a PDO's "Use" box saves the slave at once, with no separate save step.
        /// </summary>
        private void CheckBox_Toggled(object sender, RoutedEventArgs e)
        {
            ViewModel.MainWinVM.SaveValues(GetTreeSlaveIndex(), (EcSlaveModel)TreeView.SelectedItem);
        }

        /// <summary>
        /// Returns the selected slave's 1-based position under the master, or 0 when no slave is
        /// selected. With a third slave selected, IndexOf gives 2, so 3 is returned; a slave not
        /// found gives -1 + 1 = 0.
        /// </summary>
        private int GetTreeSlaveIndex()
        {
            if (TreeView.SelectedItem is EcSlaveModel == false)
            {
                return 0;
            }
            else
            {
                EcSlaveModel resultItem = (EcSlaveModel)TreeView.SelectedItem;
                if (resultItem == null)
                    return 0;
                else
                    return ((EcMasterModel)TreeView.Items?[0]).SubItems.IndexOf((EcSlaveModel)TreeView.SelectedItem) + 1;
            }
        }

        /// <summary>
        /// Every master-index test in this window uses this value, so those tests always pass.
        /// </summary>
        private int GetTreeMasterIndex()
        {
            return 1; // Always Returns 1 Cause theres only 1 master
        }

        /// <summary>
        /// Handler of the collapsed Test toolbar button.
        /// </summary>
        private void DoTest(object sender, RoutedEventArgs e)
        {
            ViewModel.MainWinVM.TestMethod();

        }
        

        /// <summary>
        /// Focuses the add-slave window if it is already open; otherwise builds a new one owned by
        /// this window and shows it modally.
        /// </summary>
        private void ShowAddSlaveWin()
        {
            if (AddSlaveWin != null)
            {
                if (AddSlaveWin.IsOpen == true)
                {
                    AddSlaveWin.Focus();
                    return;
                }
            }

            // A fresh window is built each time because a closed WPF window cannot be shown again.
            AddSlaveWin = new AddSlaveWin();
            AddSlaveWin.Owner = this;
            // ShowDialog blocks until the window closes, so the Focus call after it runs on a
            // closed window.
            AddSlaveWin.ShowDialog();
            AddSlaveWin.Focus();

        }

        /// <summary>
        /// The device manager is modeless and has no owner, so it can sit beside or behind the main
        /// window.
        /// </summary>
        private void ShowConnectDeviceWin()
        {
            if (DeviceManagerWin != null)
            {
                if (ConnectDeviceWin.IsOpen == true)
                {
                    DeviceManagerWin.Focus();
                    return;
                }
            }
            DeviceManagerWin = new ConnectDeviceWin();
            DeviceManagerWin.Show();
            DeviceManagerWin.Focus();
        }

        /// <summary>
        /// Same open-or-focus pattern as ShowConnectDeviceWin, for the online devices window.
        /// </summary>
        private void ShowOnlineDevices()
        {
            if (OnlineDevicesWin != null)
            {
                if (OnlineWin.IsOpen == true)
                {
                    OnlineDevicesWin.Focus();
                    return;
                }
            }
            OnlineDevicesWin = new OnlineWin();
            OnlineDevicesWin.Show();
            OnlineDevicesWin.Focus();
        }

        /// <summary>
        /// Modeless but owned by this window, so it stays above it; its IsOpen flag is what the
        /// status poll checks to show "Downloading".
        /// </summary>
        private void ShowProgressBar()
        {
            if (ProgressBarWin != null)
            {
                if (ProgressBarWin.IsOpen == true)
                {
                    ProgressBarWin.Focus();
                    return;
                }
            }
            ProgressBarWin = new ProgressBarWin();
            ProgressBarWin.Owner = this;

            ProgressBarWin.Show();
            ProgressBarWin.Focus();
        }

        /// <summary>
        /// Modal; same open-or-focus pattern as the other Show* methods.
        /// </summary>
        private void ShowEsiFileManager()
        {
            if (EsiFileManager != null)
            {
                if (EsiFileManager.IsOpen == true)
                {
                    EsiFileManager.Focus();
                    return;
                }
            }
            EsiFileManager = new EsiFileManager();
            EsiFileManager.ShowDialog();
            EsiFileManager.Focus();
        }

        /// <summary>
        /// Prepares the view model's SDO sub-items for the selected slave and SDO list row, then
        /// opens the editor modally.
        /// </summary>
        private void ShowEditSdoWin(SdoObjUIModel SdoObj, bool isEdit,int editItemIndex)
        {
            if (SdoAddWin != null)
            {
                if (EditSdoWin.IsOpen == true)
                {
                    SdoAddWin.Focus();
                    return;
                }
            }
            // Uses the upper list's current selection, not the SdoObj argument; on edit the
            // argument comes from the lower user list.
            ViewModel.MainWinVM.PopulateSdoSubItems((EcSlaveModel)TreeView.SelectedItem,(SdoObjects)SdoObjLv.SelectedItem, isEdit);
            SdoAddWin = new EditSdoWin(SdoObj, isEdit, editItemIndex);
            SdoAddWin.ShowDialog();
            SdoAddWin.Focus();
        }

        /// <summary>
        /// Opens the PDO editor modally for the selected slave, unless one is already open.
        /// </summary>
        private void ShowEditPdoWin(bool isRx, bool isNew, bool isXml, object selectedPdoItem, int selectedIndex)
        {
            if (EditPdoWin != null)
            {
                if (EditPdoWin.IsOpen == true)
                {
                    EditPdoWin.Focus();
                    return;
                }
            }

            // A new PDO goes at the end of its list: with 3 Rx PDOs its index becomes 3.
            if (isNew)
            {
                if (isRx)
                    selectedIndex = URxPdoIdLv.Items.Count;
                else
                    selectedIndex = UTxPdoIdLv.Items.Count;
            }


            EditPdoWin = new EditPdoWin(isRx, isNew, isXml, selectedPdoItem, GetTreeSlaveIndex(), (EcSlaveModel)TreeView.SelectedItem, selectedIndex);
            EditPdoWin.ShowDialog();
            EditPdoWin.Focus();
        }

        /// <summary>
        /// Opens the link through the shell in the default handler; Handled stops WPF from also
        /// trying to navigate.
        /// </summary>
        private void Hyperlink_RequestNavigate(object sender, System.Windows.Navigation.RequestNavigateEventArgs e)
        {
            System.Diagnostics.Process.Start(new ProcessStartInfo(e.Uri.AbsoluteUri));
            e.Handled = true;
        }

        /// <summary>
        /// Selects the row under a right-click before the context menu opens, so Edit, Delete and
        /// Reset act on that row.
        /// </summary>
        private void RxListViewItem_PreviewMouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            ListViewItem item = sender as ListViewItem;
            item.IsSelected = true;
        }

        private void TxListViewItem_PreviewMouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            ListViewItem item = sender as ListViewItem;
            item.IsSelected = true;
        }

        /// <summary>
        /// Attached to every tree item through the item style.
        /// </summary>
        private void TreeViewItem_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {

        }

        /// <summary>
        /// The combo's SelectedItem binding is OneWay, so a changed output type reaches the view
        /// model only here, as the enum's int value keyed by the row ID.
        /// </summary>
        private void RxIoTypeCombo_DropDownClosed(object sender, EventArgs e)
        {
            ComboBox cmb = sender as ComboBox;
            RxIoTypeModelUI rxIo = (RxIoTypeModelUI)cmb.DataContext;
            // as gives null when nothing is selected, and then nothing is written.
            OutputType? sel = cmb.SelectedItem as OutputType?;
            if(sel.HasValue)
                ViewModel.MainWinVM.UpdateIoTypeValue(true,rxIo.ID,(int)sel.Value);
        }

        /// <summary>
        /// Tx mirror of RxIoTypeCombo_DropDownClosed, using InputType and false for the Tx side.
        /// </summary>
        private void TxIoTypeCombo_DropDownClosed(object sender, EventArgs e)
        {
            ComboBox cmb = sender as ComboBox;
            TxIoTypeModelUI txIo = (TxIoTypeModelUI)cmb.DataContext;
            InputType? sel = cmb.SelectedItem as InputType?;
            if (sel.HasValue)
                ViewModel.MainWinVM.UpdateIoTypeValue(false,txIo.ID, (int)sel.Value);

        }

        /// <summary>
        /// After auto-selecting I/O types, reloads the selected slave's values so the combo boxes
        /// show the new choices.
        /// </summary>
        private void IOTypeAutoBtn_Click(object sender, RoutedEventArgs e)
        {
            ViewModel.MainWinVM.AutoSelectIoType();
            ViewModel.MainWinVM.PopulateValues((EcSlaveModel)TreeView.SelectedItem, GetTreeSlaveIndex());
        }

        /// <summary>
        /// Opens the user manual through the shell.
        /// </summary>
        private void HelpBtn_Click(object sender, RoutedEventArgs e)
        {
            Process.Start("https://docs.vendor.example/manuals/EcLink_Manual.pdf");
        }

        /// <summary>
        /// Disables the main grid and runs the erase on a background worker; the worker re-enables
        /// the grid on every path.
        /// </summary>
        private void EraseProjectBtn_Click(object sender, RoutedEventArgs e)
        {

            ParentGrid.IsEnabled = false;
            BackgroundWorker worker = new BackgroundWorker();
            worker.DoWork += BackgroundWorker_EraseProject;
            worker.RunWorkerAsync();
            Focus();
        }

        /// <summary>
        /// Runs on a thread-pool thread, so the grid is re-enabled through the Dispatcher.
        /// </summary>
        private void BackgroundWorker_EraseProject(object sender, DoWorkEventArgs e)
        {
            IPAddress selectedIp = ViewModel.EcComms.SelectedControllerIP;

            // With no controller IP selected nothing is erased and only the grid is re-enabled.
            if (selectedIp != null)
            {
                // Answering No re-enables the grid and returns before anything is erased.
                if (MessageBox.Show("Do you really want to erase the project on the connected device?", "Erase?", MessageBoxButton.YesNo) == MessageBoxResult.No)
                {
                    Dispatcher.Invoke(() =>
                    {
                        ParentGrid.IsEnabled = true;
                    });
                    return;
                }

                // Clears the project stored on the device; 0 means success and any other value
                // counts as failure.
                int result = ViewModel.EcComms.EraseECFlashCFG(selectedIp);
                if(result == 0) // 0 = success
                {
                    Misc.PlaySound("success");
                    MessageBox.Show("Project on device erased successfully!");
                }
                else
                {
                    MessageBox.Show("Failed to erase project on device.");
                }
            }
            Dispatcher.Invoke(() =>
            {
                ParentGrid.IsEnabled = true;
            });

        }
    }
}
