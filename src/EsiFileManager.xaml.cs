/*
 * Window that lists imported ESI files and lets the user import, remove or purge them. The list
 * comes from DatabaseHandler and is held in the static EsiFileList, and each change reloads it
 * through LoadFileList. Import and removal also rebuild the main window's tree. Import reads the
 * chosen XML file with XmlSerializer into an EtherCATInfo object and stores it under the file's
 * name.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Xml.Serialization;
using System.Xml;
using Ec_Link.Helpers;
using Microsoft.Win32;

namespace Ec_Link
{
  /// <summary>
  /// Interaction logic for EsiFileManager.xaml
  /// </summary>
  public partial class EsiFileManager : Window
  {

    //public properties
    public static List<ImportedDbModel> EsiFileList = new List<ImportedDbModel>();
    public static bool IsOpen { get; private set; }

    public EsiFileManager()
    {
      InitializeComponent();
      Loaded += new RoutedEventHandler(Window_Loaded);
      Closed += new EventHandler(Window_Closed);


      // The existing static list is bound first; LoadFileList then replaces it with a fresh copy
      // from the database, and Loaded loads it once more.
      FileLv.ItemsSource = EsiFileList;
      LoadFileList();
    }

    // Footer                                                                    
    public void RemoveImportedXml_Click(object sender, RoutedEventArgs e)
    {
      Button button = sender as Button;
      // The button's DataContext is the list row it sits in. If that is not an ImportedDbModel,
      // null goes to the delete call and reading FileName throws.
      ImportedDbModel ContextItemData = button.DataContext as ImportedDbModel;

      DatabaseHandler.DeleteImportedFileData(ContextItemData);
      LoadFileList();
      ViewModel.MainWinVM.PopulateTreeValues();
      MessageBox.Show(string.Format("{0} Was successfully removed!", ContextItemData.FileName));
    }

    private void LoadFileList()
    {
      // A new list is built and bound each time; List<T> raises no change notifications, so
      // Items.Refresh makes the view redraw from it.
      EsiFileList = new List<ImportedDbModel>(DatabaseHandler.GetAllVendorList<ImportedDbModel>());
      FileLv.ItemsSource = EsiFileList;
      FileLv.Items.Refresh();
    }

    private void Window_Closed(object sender, EventArgs e)
    {
      IsOpen = false;
    }

    private void Window_Loaded(object sender, EventArgs e)
    {
      LoadFileList();
      IsOpen = true;
    }

    //Buttons
    private void LoadXML_Click(object sender, RoutedEventArgs e)
    {
      try
      {


        OpenFileDialog dialog = new OpenFileDialog();
        dialog.Title = "Open ESI File";
        dialog.Filter = "XML files|*.xml";
        dialog.Multiselect = false;

        // Call the ShowDialog method to show the dialog box.
        bool? userClickedOK = dialog.ShowDialog();

        // Process input if the user clicked OK.
        if (userClickedOK == true)
        {
          string filepath = dialog.FileName;

          XmlSerializer serializer = new XmlSerializer(typeof(EtherCATInfo));
          XmlReaderSettings settings = new XmlReaderSettings();
          // Comment nodes are skipped while reading.
          settings.IgnoreComments = true;

          // XmlReader.Create throws for a missing or unreadable file, and the catch below shows
          // the exception text.
          using (XmlReader reader = XmlReader.Create(filepath, settings))
          {

            // CanDeserialize checks that the root element is one the serializer can read as
            // EtherCATInfo; if not, the import stops without touching the database.
            if (!serializer.CanDeserialize(reader))
            {
              MessageBox.Show("ESI File Import Fail XML file is corrupt!");
              return;
            }

            var ecInfo = (EtherCATInfo)serializer.Deserialize(reader);

            // SafeFileName is the file name without its folder, and it becomes the stored name for
            // this import.
            DatabaseHandler.SaveEtherCatInfo(ecInfo, dialog.SafeFileName);

            LoadFileList();
            ViewModel.MainWinVM.PopulateTreeValues();
            Misc.PlaySound("success");
          }

        }
      }
      catch (Exception ex)
      {
        // Any failure while opening, parsing or saving ends up here, and the list and tree are
        // then not reloaded.
        MessageBox.Show(ex.ToString());
      }
    }

    private void PurgeESI_Click(object sender, RoutedEventArgs e)
    {
      var ret = MessageBox.Show("WARNING: This operation will DELETE all imported ESI files. Do you want to proceed? ", "Purge All ESI", MessageBoxButton.YesNo);

      // Only an explicit Yes deletes; choosing No or closing the box leaves the data as it is.
      if (ret == MessageBoxResult.Yes)
      {
        DatabaseHandler.PurgeAllDatabaseFiles();
        LoadFileList();
        Misc.PlaySound("confirm");
      }

    }
  }
}
