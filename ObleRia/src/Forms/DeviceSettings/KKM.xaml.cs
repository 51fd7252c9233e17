/*
 * Settings panel for the KKM fields: it loads its controls from the application settings, writes
 * them back, and can show the configuration as a QR code. Init runs from the constructor. When the
 * database connection is open and a database name is set, Init fills the type list from
 * Enums.KKTType; otherwise the list holds only the "<Нет>" placeholder. saveConfiguration wraps
 * the write-back and reports any exception in a dialog and the error log. It is called by the Save
 * button, by leaving the panel, and before each QR generation.
 */
using SolriFen.Core;
using SolriFen.Helpers;
using System;
using System.Windows.Controls;
using System.Windows;
using System.Data;

namespace ObleRia.Forms.DeviceSettings
{
    /// <summary>
    /// Логика взаимодействия для KKM.xaml
    /// </summary>
    public partial class KKM : UserControl
    {
        /// <summary>
        /// Source of the QR code text; it is read only in SettingsGenerateQR.
        /// </summary>
        Core.Settings mConfiguration = new Core.Settings();

        /// <summary>
        /// Set when Init filled the type list; the "&lt;Нет&gt;" placeholder does not show the saved
        /// type, so it is not saved over it.
        /// </summary>
        bool isFilled;

        public KKM()
        {
            InitializeComponent();
            Init();
        }

        public void Init()
        {
            if (IsConnectedAndTableSelected())
            {
                FillKKTType();
                isFilled = true;
            }
            else
            {
                cbKKTType.Items.Add("<Нет>");
                cbKKTType.SelectedIndex = 0;
            }
            // Runs in both branches, so the text fields and check boxes show the stored settings
            // even without a database connection.
            SetUIKKMPanel();
        }

        /// <summary>
        /// Added without "&lt;Нет&gt;", so an item's index is its number in Enums.KKTType, which is
        /// what the QR code carries.
        /// </summary>
        public void FillKKTType()
        {
            // Clearing first means a second call replaces the list instead of appending to it.
            cbKKTType.Items.Clear();
            foreach (String kktType in new Enums.KKTType().KKT_DEFAULT)
                cbKKTType.Items.Add(kktType);
            // The first type is a default until SetUIKKMPanel selects the stored type, if that
            // type is among the items.
            cbKKTType.SelectedIndex = 0;
        }

        private void SetUIKKMPanel()
        {
            tfKKTName.Text = SolriFen.Properties.Settings.Default.KKM_DEVICE;
            tfKKTMac.Text = SolriFen.Properties.Settings.Default.KKM_DEVICE_MAC;
            // Numbers are shown as decimal text and parsed back with Utils.stringToInt on save.
            tfKKTNumberPayCard.Text = SolriFen.Properties.Settings.Default.KKM_NUMBER_OF_CARD_PAY.ToString();
            tfKKTNumberOtherFormPay.Text = SolriFen.Properties.Settings.Default.KKM_NUMBER_OF_OTHER_FORM_PAY.ToString();
            tfKKTNumberPostpay.Text = SolriFen.Properties.Settings.Default.KKM_NUMBER_OF_POSTPAY.ToString();
            tfKKTNumberPrepay.Text = SolriFen.Properties.Settings.Default.KKM_NUMBER_OF_PREPAY.ToString();
            tfKKTSlipQty.Text = SolriFen.Properties.Settings.Default.KKM_SLIP_QTY.ToString();
            tfKKTSlipInterval.Text = SolriFen.Properties.Settings.Default.KKM_SLIP_INTERVAL.ToString();
            cbKKTType.SelectedItem = SolriFen.Properties.Settings.Default.KKM_TYPE_DEVICE;
            cbKKMNeedWritePlaceOfBilling.IsChecked = SolriFen.Properties.Settings.Default.NEED_WRITE_PLACE_OF_BILLING;
            cbKKMNeedPrintCopyCheque.IsChecked = SolriFen.Properties.Settings.Default.NEED_PRINT_COPY_CHEQUE;
        }

        public void saveConfigFromKKMPanel()
        {
            SolriFen.Properties.Settings.Default.KKM_DEVICE_MAC = tfKKTMac.Text;
            SolriFen.Properties.Settings.Default.KKM_DEVICE = tfKKTName.Text;
            // With nothing selected the type is stored as an empty string and the index as -1. The
            // stored type is kept while the list holds only the placeholder.
            if (isFilled)
            {
                SolriFen.Properties.Settings.Default.KKM_TYPE_DEVICE = cbKKTType.SelectedItem != null ? cbKKTType.SelectedItem.ToString() : "";
                SolriFen.Properties.Settings.Default.KEY_KKM_TYPE_DEVICE = cbKKTType.SelectedIndex;
            }
            SolriFen.Properties.Settings.Default.KKM_NUMBER_OF_CARD_PAY = SolriFen.Helpers.Utils.stringToInt(tfKKTNumberPayCard.Text);
            SolriFen.Properties.Settings.Default.KKM_NUMBER_OF_OTHER_FORM_PAY = SolriFen.Helpers.Utils.stringToInt(tfKKTNumberOtherFormPay.Text);
            SolriFen.Properties.Settings.Default.KKM_NUMBER_OF_POSTPAY = SolriFen.Helpers.Utils.stringToInt(tfKKTNumberPostpay.Text);
            SolriFen.Properties.Settings.Default.KKM_NUMBER_OF_PREPAY = SolriFen.Helpers.Utils.stringToInt(tfKKTNumberPrepay.Text);
            SolriFen.Properties.Settings.Default.KKM_SLIP_QTY = SolriFen.Helpers.Utils.stringToInt(tfKKTSlipQty.Text);
            SolriFen.Properties.Settings.Default.KKM_SLIP_INTERVAL = SolriFen.Helpers.Utils.stringToInt(tfKKTSlipInterval.Text);
            // IsChecked.Value throws InvalidOperationException for a box in the null
            // (indeterminate) state. saveConfiguration catches it before Save runs, so the values
            // assigned above stay only in memory.
            SolriFen.Properties.Settings.Default.NEED_PRINT_COPY_CHEQUE = cbKKMNeedPrintCopyCheque.IsChecked.Value;
            SolriFen.Properties.Settings.Default.NEED_WRITE_PLACE_OF_BILLING = cbKKMNeedWritePlaceOfBilling.IsChecked.Value;

            // Save persists all values assigned above in one step.
            SolriFen.Properties.Settings.Default.Save();
        }

        public void SettingsGenerateQR()
        {
            try
            {
                // A failed save has already shown its own error dialog and returns false here, so
                // no QR code is built.
                if (saveConfiguration())
                {
                    var text = mConfiguration.GetValues();
                    // The GetValues text goes through Encryptor.Encrypt with keyQRConfiguration,
                    // and the result is drawn as a 320 by 320 QR code in a modal form.
                    ObleRia.Core.DialogManager.openQRForm(Encryptor.Encrypt(Encryptor.keyQRConfiguration, text));
                }
            }
            catch (Exception e)
            {
                // Exceptions from GetValues, Encrypt or the QR form are printed and shown with "Не
                // удалось сгенерировать штрихкод" as caption and the exception message as body.
                // They are then logged under this method's name.
                Console.WriteLine(e);
                ObleRia.Core.DialogManager.ShowError("Не удалось сгенерировать штрихкод", e.Message);
                SolriFen.Helpers.Utils.SaveError("App", System.Reflection.MethodBase.GetCurrentMethod().Name, e.Message);
            }
        }

        private bool saveConfiguration()
        {
            try
            {
                saveConfigFromKKMPanel();
                return true;
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
                ObleRia.Core.DialogManager.ShowError("Не удалось сохранить настройки", e.Message);
                SolriFen.Helpers.Utils.SaveError("App", System.Reflection.MethodBase.GetCurrentMethod().Name, e.Message);
            }
            return false;
        }

        /// <summary>
        /// Returns true only when a connection exists, it is open, and the KEY_DB_DBNAME setting is
        /// not empty.
        /// </summary>
        public static bool IsConnectedAndTableSelected()
        {
            if (DataBase.GetConnection() != null)
            {
                if (DataBase.GetConnection().State == ConnectionState.Open && SolriFen.Properties.Settings.Default.KEY_DB_DBNAME != "")
                    return true;
                else
                    return false;
            }
            else
            {
                // A null connection is replaced with a new, unopened SqlConnection before false is
                // returned.
                DataBase.CurrentConnection = new System.Data.SqlClient.SqlConnection();
                return false;
            }
        }

        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            // Failures are shown and logged by saveConfiguration.
            saveConfiguration();
        }

        private void btnDeviceSettingsGenerateQR_Click(object sender, RoutedEventArgs e)
        {
            SettingsGenerateQR();
        }

        private void KKM_Unselected(object sender, RoutedEventArgs e)
        {
            // Unlike the Trade panel, this saves on every unselect, filled or not; the stored type
            // is still protected by isFilled.
            saveConfiguration();
        }
    }
}
