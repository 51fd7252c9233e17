/*
 * A WPF settings panel for the scanner and payment devices that copies the application's saved
 * settings into its controls and bound properties, and writes them back. Init fills the vendor and
 * payment lists only when a database connection is open and a database name is set; otherwise each
 * list holds a single "<Нет>" placeholder. It then loads the saved values into the panel. Saving
 * happens from the Save button, when the tab is unselected, or just before a QR code is built. The
 * QR code is made from an encrypted string of mConfiguration's values.
 */
using ObleRia.Core;
using System;
using System.Windows;
using System.Windows.Controls;

namespace ObleRia.Forms.DeviceSettings
{
    /// <summary>
    /// Логика взаимодействия для DeviceSettings.xaml
    /// </summary>
    public partial class DeviceSettings : UserControl, System.ComponentModel.INotifyPropertyChanged
    {

        /// <summary>
        /// Created once per control; SettingsGenerateQR reads the QR text from it only after a
        /// successful save.
        /// </summary>
        private Core.Settings mConfiguration = new Core.Settings();

        /// <summary>
        /// Set when Init filled the vendor and payment lists; the "&lt;Нет&gt;" placeholders do not
        /// show the saved choices, so they are not saved over them.
        /// </summary>
        private bool isFilled;

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Does nothing when no handler is attached, so setting a property before any binding
        /// exists is harmless.
        /// </summary>
        protected void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null) PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
        }

        private string _tfPayDeviceNameValue;
        /// <summary>
        /// Each setter raises PropertyChanged only when the value really differs, so writing the
        /// same string again sends no update to the bound text field.
        /// </summary>
        public string tfPayDeviceNameValue
        { 
            get { return _tfPayDeviceNameValue; } 
            set
            {
                if (value != this._tfPayDeviceNameValue)
                {
                    this._tfPayDeviceNameValue = value;
                    this.OnPropertyChanged("tfPayDeviceNameValue");
                }
            } 
        }

        private string _tfPayDeviceMACValue;
        public string tfPayDeviceMACValue
        {
            get { return _tfPayDeviceMACValue; }
            set
            {
                if (value != this._tfPayDeviceMACValue)
                {
                    this._tfPayDeviceMACValue = value;
                    this.OnPropertyChanged("tfPayDeviceMACValue");
                }
            }
        }

        private string _tfDeviceBtnScanValue;

        /// <summary>
        /// Holds the scan key as text. setUIDevicesPanel turns the stored number into a string (13
        /// becomes "13"), and the save converts it back with stringToInt.
        /// </summary>
        public string tfDeviceBtnScanValue
        {
            get { return _tfDeviceBtnScanValue; }
            set
            {
                if (value != this._tfDeviceBtnScanValue)
                {
                    this._tfDeviceBtnScanValue = value;
                    this.OnPropertyChanged("tfDeviceBtnScanValue");
                }
            }
        }

        public DeviceSettings()
        {
            InitializeComponent();
            // Runs in the constructor, after InitializeComponent has created the combo boxes that
            // Init fills.
            Init();
        }

        public void Init()
        {
            if (IsConnectedAndTableSelected())
            {
                // Both lists must be filled before setUIDevicesPanel runs, because it restores a
                // saved choice only when an item is already selected.
                fillDeviceVendor();
                fillPayDevice();
                isFilled = true;
            }
            else
            {
                cbCurrentPayDevice.Items.Add("<Нет>");
                cbCurrentPayDevice.SelectedIndex = 0;

                cbDeviceVendor.Items.Add("<Нет>");
                cbDeviceVendor.SelectedIndex = 0;
            }

            setUIDevicesPanel();
        }

        /// <summary>
        /// The lists of SolriFen.Helpers.Enums are added without "&lt;Нет&gt;", so an item's index is its
        /// number in that list, which is what the QR code carries.
        /// </summary>
        public void fillDeviceVendor()
        {
            // Clearing first means that calling Init again rebuilds the list instead of adding the
            // vendors a second time.
            cbDeviceVendor.Items.Clear();
            foreach (String vendor in new SolriFen.Helpers.Enums.DeviceVendor().DEVICE_DEFAULT)
                cbDeviceVendor.Items.Add(vendor);

            // An empty saved vendor selects the first list entry. Any other value is matched
            // against the list items as a string.
            if (SolriFen.Properties.Settings.Default.SCANNER_DEVICE != "")
                cbDeviceVendor.SelectedItem = SolriFen.Properties.Settings.Default.SCANNER_DEVICE;
            else
                cbDeviceVendor.SelectedIndex = 0;
        }

        public void fillPayDevice()
        {
            // Works the same way as fillDeviceVendor, using the payment device list and the
            // PAY_DEVICE setting.
            cbCurrentPayDevice.Items.Clear();
            foreach (String payDevice in new SolriFen.Helpers.Enums.DevicePay().DEVICE_DEFAULT)
                cbCurrentPayDevice.Items.Add(payDevice);

            if (SolriFen.Properties.Settings.Default.PAY_DEVICE != "")
                cbCurrentPayDevice.SelectedItem = SolriFen.Properties.Settings.Default.PAY_DEVICE;
            else
                cbCurrentPayDevice.SelectedIndex = 0;
        }

        private void setUIDevicesPanel()
        {
            //DeviceSettings Конфигурация Устройства->
            cbOtherUseCameraAsScanner.IsChecked = SolriFen.Properties.Settings.Default.USE_CAMERA_AS_SCANNER;
            cbOtherUseNoSleepMode.IsChecked = SolriFen.Properties.Settings.Default.USE_NO_SLEEP_MODE;

            // Skipped when nothing is selected. When the saved vendor is null, the placeholder is
            // selected instead.
            if (cbDeviceVendor.SelectedItem != null)
            {
                cbDeviceVendor.SelectedItem = SolriFen.Properties.Settings.Default.SCANNER_DEVICE != null ? SolriFen.Properties.Settings.Default.SCANNER_DEVICE : "<Нет>";
            }
            tfDeviceBtnScanValue = SolriFen.Properties.Settings.Default.SCANKEY.ToString();

            if (cbCurrentPayDevice.SelectedItem != null)
            {
                cbCurrentPayDevice.SelectedItem = SolriFen.Properties.Settings.Default.PAY_DEVICE != null ? SolriFen.Properties.Settings.Default.PAY_DEVICE : "<Нет>";
            }
            tfPayDeviceNameValue = SolriFen.Properties.Settings.Default.PAY_DEVICE_NAME;
            tfPayDeviceMACValue = SolriFen.Properties.Settings.Default.PAY_DEVICE_MAC;
            //DeviceSettings <-Конфигурация Устройства
        }

        /// <summary>
        /// All values are written to Settings.Default first and saved once at the end. If a step
        /// throws, the values already assigned stay changed in memory but are not saved.
        /// </summary>
        public void saveConfigFromDevicesPanel()
        {
            // Nullable Value throws if the checkbox is indeterminate. saveConfiguration catches
            // the exception and reports it.
            SolriFen.Properties.Settings.Default.USE_CAMERA_AS_SCANNER = cbOtherUseCameraAsScanner.IsChecked.Value;
            // An empty string is stored when no vendor is selected. The stored vendor and payment
            // device are kept while the lists hold only the placeholder.
            if (isFilled)
            {
                SolriFen.Properties.Settings.Default.SCANNER_DEVICE = cbDeviceVendor.SelectedItem != null ? cbDeviceVendor.SelectedItem.ToString() : "";
                // SelectedIndex is -1 when nothing is selected, and that is what gets stored.
                SolriFen.Properties.Settings.Default.KEY_SCANNER_DEVICE = cbDeviceVendor.SelectedIndex;
            }
            SolriFen.Properties.Settings.Default.SCANKEY = SolriFen.Helpers.Utils.stringToInt(tfDeviceBtnScanValue);

            SolriFen.Properties.Settings.Default.USE_NO_SLEEP_MODE = cbOtherUseNoSleepMode.IsChecked.Value;

            if (isFilled)
            {
                SolriFen.Properties.Settings.Default.PAY_DEVICE = cbCurrentPayDevice.SelectedItem != null ? cbCurrentPayDevice.SelectedItem.ToString() : "";
                SolriFen.Properties.Settings.Default.KEY_PAY_DEVICE = cbCurrentPayDevice.SelectedIndex;
            }

            SolriFen.Properties.Settings.Default.PAY_DEVICE_MAC = tfPayDeviceMACValue;
            SolriFen.Properties.Settings.Default.PAY_DEVICE_NAME = tfPayDeviceNameValue;

            SolriFen.Properties.Settings.Default.Save();
        }

        public void SettingsGenerateQR()
        {
            try
            {
                // The QR code is built only after the panel's values have been saved; a failed
                // save has already shown its own error.
                if (saveConfiguration())
                {
                    String text = mConfiguration.GetValues();
                    // The text is encrypted with the QR configuration key before it is passed to
                    // the QR form.
                    DialogManager.openQRForm(SolriFen.Helpers.Encryptor.Encrypt(SolriFen.Helpers.Encryptor.keyQRConfiguration, text));
                }
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
                DialogManager.ShowError("Не удалось сгенерировать штрихкод", e.Message);
                SolriFen.Helpers.Utils.SaveError("App", System.Reflection.MethodBase.GetCurrentMethod().Name, e.Message);
            }
        }

        /// <summary>
        /// Returns true only when GetConnection gives a connection, its state is Open, and a
        /// database name is stored.
        /// </summary>
        public static bool IsConnectedAndTableSelected()
        {
            if (SolriFen.Core.DataBase.GetConnection() != null)
            {
                // GetConnection is called a second time here rather than reusing the first result.
                if (SolriFen.Core.DataBase.GetConnection().State == System.Data.ConnectionState.Open && SolriFen.Properties.Settings.Default.KEY_DB_DBNAME != "")
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            else
            {
                // When there is no connection, a new unopened SqlConnection is stored in
                // CurrentConnection, so this check has a side effect beyond returning false.
                SolriFen.Core.DataBase.CurrentConnection = new System.Data.SqlClient.SqlConnection();
                return false;
            }

        }

        /// <summary>
        /// Reports any save error in a dialog and the error log, and returns false instead of
        /// throwing. Callers use the result to decide whether to continue.
        /// </summary>
        private bool saveConfiguration()
        {
            try
            {
                this.saveConfigFromDevicesPanel();
                return true;
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
                DialogManager.ShowError("Не удалось сохранить настройки", e.Message);
                SolriFen.Helpers.Utils.SaveError("App", System.Reflection.MethodBase.GetCurrentMethod().Name, e.Message);
                return false;
            }
        }

        //Сохраняем настройки при клике на Сохранить
        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            this.saveConfiguration();
        }

        //Генерируем QR для настроек
        private void btnDeviceSettingsGenerateQR_Click(object sender, RoutedEventArgs e)
        {
            this.SettingsGenerateQR();
        }

        //Сохраняем настройки при переключении вкладки
        private void Devices_Unselected(object sender, RoutedEventArgs e)
        {
            // Leaving the tab saves without asking, so changes are kept even if Save was never
            // pressed.
            this.saveConfiguration();
        }


    }
}
