/*
 * Shows and edits the device settings window: connection, exchange service, accounting and
 * data-loading options are read from the application Settings into the controls, and written back
 * and saved from them. On construction Init checks the database connection and, if it is open and
 * a database name is set, loads the shop list into the current-shop combo box. In every path it
 * then fills the common fields from Settings. Saving goes through saveConfiguration, which the QR
 * action also calls before building an encrypted configuration string and showing it as a QR code.
 * Two input handlers restrict what the IP and numeric boxes accept.
 */
using ObleRia.Core;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Interop;
using System.Linq.Expressions;
using ObleRia;
using System.Reflection;
using System.Windows.Forms;
using SolriFen.Core;
using System.Data.SqlClient;
using SolriFen.Helpers;
using Microsoft.Win32;
using ZXing;
using ZXing.Common;
using System.Windows.Resources;
using SolriFen.Objects;
using SolriFen.Properties;

namespace ObleRia.Forms.DeviceSettings
{
    using Settings = SolriFen.Properties.Settings;
    /// <summary>
    /// Логика взаимодействия для DeviceSettingsMain.xaml
    /// </summary>
    public partial class DeviceSettingsMain : Window
    {
        /// <summary>
        /// Used only by SettingsGenerateQR, whose GetValues result is what gets encrypted into the
        /// QR code.
        /// </summary>
        private ObleRia.Core.Settings mConfiguration = new ObleRia.Core.Settings();
        /// <summary>
        /// Null until Init loads shops; the combo box keeps a placeholder at index 0, so the shop
        /// at List[k] is expected at combo index k + 1.
        /// </summary>
        SolriFen.Objects.Shops mShops;
        public DeviceSettingsMain()
        {
            InitializeComponent();
            Init();
        }

        public void Init()
        {
            // When there is no usable connection, only the placeholder is shown and the shops are
            // not queried at all.
            if (IsConnectedAndTableSelected())
            {
                try
                {
                    EvdeTec db = new EvdeTec();
                    mShops = new Shops(db.getShops().ToList());
                    fillShops();
                    setUICommonPanel();
                }
                catch (Exception e)
                {
                    Console.WriteLine(e);
                    SolriFen.Helpers.Utils.SaveError("App", MethodBase.GetCurrentMethod().Name, e.Message);
                    // The common fields come from the settings, so they are shown without the shops.
                    setUICommonPanel();
                }

            }
            else
            {
                cmbAccountingCurrentShop.Items.Clear();
                cmbAccountingCurrentShop.Items.Add("<Нет>");
                cmbAccountingCurrentShop.SelectedIndex = 0;
                setUICommonPanel();
            }
        }

        private void setUICommonPanel()
        {
            tfDBLink.Text = Settings.Default.DB_SHARED_LINK;
            tfExchangeIP.Text = Settings.Default.WEBSERVICE_IP;
            tfExchangeUser.Text = Settings.Default.WEBSERVICE_USERNAME;
            tfExchangePort.Text = Settings.Default.WEBSERVICE_PORT.ToString();
            tfExchangePassword.Password = Settings.Default.WEBSERVICE_PASSWORD;
            tfExchangeDelaySync.Text = Settings.Default.DELAY_NETWORK_SYNC.ToString();

            cbAccountingCheckRests.IsChecked = Settings.Default.CHECK_RESTS;

            // SelectedItem is non-null here because fillShops or the placeholder selects index 0
            // beforehand; it is null only when loading the shops failed.
            if (cmbAccountingCurrentShop.SelectedItem != null)
            {
                // The stored value is only applied when something is already selected, so a failed
                // shop load leaves the combo box untouched.
                if (Settings.Default.CURRENT_SHOP_SERVER_ID != null)
                {
                    cmbAccountingCurrentShop.SelectedItem = Settings.Default.CURRENT_SHOP_SERVER_ID;
                }
            }

            cbUseDataLoadService.IsChecked = Settings.Default.USE_SERVICE_LOAD_DATA;
            tfDataLoadServiceDelay.Text = Settings.Default.DELAY_NETWORK_LOAD_DATA.ToString();

            cbRequestUserDataOnCheckout.IsChecked = Settings.Default.REQUEST_USER_DATA_ON_CHECKOUT;
            cbSendUserDataToKKM.IsChecked = Settings.Default.SEND_USER_DATA_TO_KKM;
        }

        public void saveConfigFromCommonPanel()
        {
            Settings.Default.DB_SHARED_LINK = tfDBLink.Text;
            Settings.Default.WEBSERVICE_IP = tfExchangeIP.Text;
            Settings.Default.WEBSERVICE_USERNAME = tfExchangeUser.Text;

            // An empty box saves port 0; any other non-numeric text makes Int32.Parse throw, which
            // saveConfiguration catches, so Save below is skipped, while the settings already
            // assigned above stay changed in memory.
            Settings.Default.KEY_WEBSERVICE_PORT = tfExchangePort.Text == "" ? 0 : Int32.Parse(tfExchangePort.Text);
            Settings.Default.WEBSERVICE_PORT = tfExchangePort.Text == "" ? 0 : Int32.Parse(tfExchangePort.Text);

            Settings.Default.WEBSERVICE_PASSWORD = tfExchangePassword.Password;
            Settings.Default.DELAY_NETWORK_SYNC = SolriFen.Helpers.Utils.stringToInt(tfExchangeDelaySync.Text);
            Settings.Default.CHECK_RESTS = (bool)cbAccountingCheckRests.IsChecked;
            // The displayed text of the selected item, such as a shop name or the placeholder, is
            // stored, and its index is stored separately on the next line.
            Settings.Default.CURRENT_SHOP_SERVER_ID = cmbAccountingCurrentShop.SelectedItem == null ? "" : cmbAccountingCurrentShop.SelectedItem.ToString();
            Settings.Default.KEY_CURRENT_SHOP_SERVER_ID = cmbAccountingCurrentShop.SelectedIndex;
            Settings.Default.USE_SERVICE_LOAD_DATA = (bool)cbUseDataLoadService.IsChecked;
            Settings.Default.DELAY_NETWORK_LOAD_DATA = SolriFen.Helpers.Utils.stringToInt(tfDataLoadServiceDelay.Text);

            Settings.Default.SEND_USER_DATA_TO_KKM = (bool)cbSendUserDataToKKM.IsChecked;
            Settings.Default.REQUEST_USER_DATA_ON_CHECKOUT = (bool)cbRequestUserDataOnCheckout.IsChecked;

            Settings.Default.Save();
        }

        public void fillShops()
        {
            // The placeholder is re-added after clearing so that index 0 always means "no shop".
            cmbAccountingCurrentShop.Items.Clear();
            cmbAccountingCurrentShop.Items.Add("<Нет>");

            // A null or empty list leaves only the placeholder, selected.
            if (mShops == null || mShops.List == null || mShops.List.Count == 0)
            {
                cmbAccountingCurrentShop.SelectedIndex = 0;
                return;
            }

            for (int i = 0; i < mShops.List.Count; i++)
            {
                Shop shop = mShops.List[i];
                // Shops with a null Name get no entry, so later entries then sit one index lower
                // than the List + 1 rule assumes.
                if (shop.Name != null)
                    cmbAccountingCurrentShop.Items.Add((shop.Name) ?? "");

                // Both branches end by setting SelectedIndex to 0, so after the loop the
                // placeholder is selected whatever the stored value is.
                if (SolriFen.Properties.Settings.Default.CURRENT_SHOP_SERVER_ID != "")
                {
                    cmbAccountingCurrentShop.SelectedItem = SolriFen.Properties.Settings.Default.CURRENT_SHOP_SERVER_ID;
                    cmbAccountingCurrentShop.SelectedIndex = 0;
                }
                else
                {

                    cmbAccountingCurrentShop.SelectedIndex = 0;
                }
            }
        }

        /// <summary>
        /// Maps the combo selection back to a shop ID by undoing the placeholder offset: with
        /// SelectedIndex 3 it returns List[2].ID. Index 0 (placeholder), -1 (nothing selected) or
        /// no loaded shops give -1.
        /// </summary>
        public int getSelectedShopServerID()
        {
            int idx = cmbAccountingCurrentShop.SelectedIndex;
            if (idx <= 0 || mShops == null || mShops.List == null)
                return -1;
            return mShops.List[idx - 1].ID;
        }


        /// <summary>
        /// Returns false and shows the error to the user when any field fails to convert or the
        /// save throws; callers use the result to decide whether to continue.
        /// </summary>
        bool saveConfiguration()
        {
            try
            {
                saveConfigFromCommonPanel();
                return true;
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
                ObleRia.Core.DialogManager.ShowError("Не удалось сохранить настройки", e.Message);
                SolriFen.Helpers.Utils.SaveError("App", MethodBase.GetCurrentMethod().Name, e.Message);
                return false;
            }

        }

        public static bool IsConnectedAndTableSelected()
        {
            if (DataBase.GetConnection() != null)
            {
                // A connection object that exists but is not open, or an empty database name, both
                // count as not ready.
                if (DataBase.GetConnection().State != System.Data.ConnectionState.Open || Settings.Default.KEY_DB_DBNAME == "")
                    return false;

                return true;
            }
            else
            {
                // When there is no connection at all, a fresh unopened SqlConnection is assigned
                // so CurrentConnection is not left null.
                DataBase.CurrentConnection = new SqlConnection();
                return false;
            }

        }

        public void SettingsGenerateQR()
        {
            try
            {
                // The QR code is only built after the settings were saved without error, so a bad
                // port value stops it here.
                if (saveConfiguration())
                {
                    string qrConfigurationString = mConfiguration.GetValues();
                    // The configuration string is encrypted with the QR key before being passed to
                    // the QR form.
                    ObleRia.Core.DialogManager.openQRForm(Encryptor.Encrypt(Encryptor.keyQRConfiguration, qrConfigurationString));
                }
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
                ObleRia.Core.DialogManager.ShowError("Не удалось сгенерировать штрихкод", e.Message);
                SolriFen.Helpers.Utils.SaveError("App", MethodBase.GetCurrentMethod().Name, e.Message);
            }

        }

        private void btnDeviceSettingsGenerateQR_Click(object sender, RoutedEventArgs e)
        {
            SettingsGenerateQR();
        }

        private void btnSaveSettings_Click(object sender, RoutedEventArgs e)
        {
            saveConfiguration();
        }

        private void CloseButton_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void MinimizeButton_Click(object sender, RoutedEventArgs e)
        {
            WindowState = WindowState.Minimized;
        }

        private void MaximizeButton_Click(object sender, RoutedEventArgs e)
        {
            WindowState = WindowState.Maximized;
        }


        /// <summary>
        /// Rebuilds the text keeping only digits and dots, so "192.168.a1" becomes "192.168.1".
        /// Letters, spaces and ':' are dropped, whether typed or pasted.
        /// </summary>
        private void TfExchangeIP_TextChanged(object sender, TextChangedEventArgs e)
        {
            string result = "";
            char[] allowed = new char[] { '0', '1', '2', '3', '4', '5', '6', '7', '8', '9', '.' };
            string text = tfExchangeIP.Text;
            foreach (char c in text)
            {
                if (Array.IndexOf(allowed, c) != -1)
                    result += c.ToString();
            }
            tfExchangeIP.Text = result;
        }

        private void NumberValidationTextBox(object sender, TextCompositionEventArgs e)
        {
            // Meant for typed text input: setting Handled to true rejects the input when it
            // contains any non-digit, so "7" is accepted and "7a" or "-" is not.
            System.Text.RegularExpressions.Regex regex = new System.Text.RegularExpressions.Regex("[^0-9]+");
            e.Handled = regex.IsMatch(e.Text);
        }

    }
}
