using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Ec_Link.Helpers;

namespace Ec_Link
{
    /// <summary>
    /// Creates a form that allows the user to add and save custom SDO objects that would 
    /// permanently be available for that connection. 
    /// </summary>
    /// <seealso cref="System.Windows.Window" />
    /// <seealso cref="System.Windows.Markup.IComponentConnector" />
    public partial class UserSdoObjWin : Window
    {
        /// <summary>
        /// The selected object
        /// </summary>
        USdoObjListModel _selectedObj;

        /// <summary>
        /// Gets whether the view is open or not. 
        /// </summary>
        public static bool IsOpen { get; private set; }
        /// <summary>
        /// Initializes a new instance of the <see cref="UserSdoObjWin"/> class.
        /// </summary>
        public UserSdoObjWin(USdoObjListModel selectedObj)
        {
            InitializeComponent();
            Loaded += Window_Loaded;
            Closed += Window_Closed;

            SdoTypeCombo.ItemsSource = VendorDefs.OmronDataTypes.Keys;
            SdoSubTypeCombo.ItemsSource = VendorDefs.OmronDataTypes.Keys;

            _selectedObj = selectedObj;

            if (selectedObj.ID != 0)
            {
                SdoNameTxt.Text = selectedObj.Name;
                SdoIndexTxt.Text = System.Convert.ToString(selectedObj.Index, 16);
                SdoTypeCombo.SelectedIndex = selectedObj.ParamType - 1;
                SdoBitSizeTxt.Text = selectedObj.ParamSize.ToString();
                SdoSubNameTxt.Text = selectedObj.SubName;

                SdoSubInTxt.Text = selectedObj.SubIndex.ToString();
                if (selectedObj.SubParamType == 0)
                {
                    SdoSubTypeCombo.SelectedIndex = -1;

                }
                else
                {
                    SdoSubTypeCombo.SelectedIndex = selectedObj.SubParamType - 1;
                }


                SdoSubBitSizeTxt.Text = selectedObj.SubParamSize.ToString();
            }
        }
        /// <summary>
        /// Handles the Closed event of the Window control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        private void Window_Closed(object sender, EventArgs e)
        {
            IsOpen = false;
        }
        /// <summary>
        /// Handles the Loaded event of the Window control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        private void Window_Loaded(object sender, EventArgs e)
        {
            IsOpen = true;
        }
        /// <summary>
        /// Handles the Click event of the CancelBtn control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="RoutedEventArgs"/> instance containing the event data.</param>
        private void CancelBtn_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
        /// <summary>
        /// Handles the Click event of the SaveToConfigBtn control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="RoutedEventArgs"/> instance containing the event data.</param>
        private void SaveToConfigBtn_Click(object sender, RoutedEventArgs e)
        {
            USdoObjListModel tmpModel = new USdoObjListModel();

            tmpModel.Name = SdoNameTxt.Text;
            tmpModel.Index = int.Parse(SdoIndexTxt.Text, System.Globalization.NumberStyles.HexNumber);
            tmpModel.ParamType = SdoTypeCombo.SelectedItem != null && VendorDefs.OmronDataTypes.TryGetValue((string)SdoTypeCombo.SelectedItem, out int typeVal) ? typeVal : 0;
            tmpModel.ParamSize = int.Parse(SdoBitSizeTxt.Text);

            tmpModel.SubName = SdoSubNameTxt.Text;
            tmpModel.SubIndex = int.TryParse(SdoSubInTxt.Text, out int subIndex) ? subIndex : 0;

            if (SdoSubTypeCombo.SelectedItem != null)
            {
                tmpModel.SubParamType = VendorDefs.OmronDataTypes.TryGetValue((string)SdoSubTypeCombo.SelectedItem, out int subTypeVal) ? subTypeVal : 0;
            }
            else
            {
                tmpModel.SubParamType = 0;
            }
            tmpModel.SubParamSize = int.TryParse(SdoSubBitSizeTxt.Text, out int subParamSize) ? subParamSize : 0;


            tmpModel.ID = _selectedObj.ID;

            ViewModel.MainWinVM.SaveUserSdoObj(tmpModel);
            Misc.PlaySound("success");
            this.Close();

        }
    }
}
