/*
 * Settings panel for the seller options. It fills five combo boxes from database status lists and
 * Enums lists, restores the stored choices, check boxes and text values, and writes them back to
 * the application settings. Init runs from the constructor and loads pay and doc statuses through
 * EvdeTec only when the connection is open and a database name is set; otherwise each combo box
 * gets just the "<Нет>" placeholder. The fill methods must run before setUISellerPanel, which
 * selects stored values among the items they added. saveConfiguration wraps
 * saveConfigFromSellerPanel and turns any exception into a dialog and a log entry. It is used by
 * the Save button, the QR button and, once the panel is filled, by leaving the panel.
 */
using System;
using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows;
using System.Data;
using System.Windows.Markup;
using SolriFen.Core;
using SolriFen.Objects;

namespace ObleRia.Forms.DeviceSettings
{
    /// <summary>
    /// Логика взаимодействия для Trade.xaml
    /// </summary>
    public partial class Trade : UserControl
    {

        /// <summary>
        /// Source of the QR code text; it is read only in SettingsGenerateQR.
        /// </summary>
        Core.Settings mConfiguration = new Core.Settings();

        /// <summary>
        /// Loaded in Init and left null when the connection check fails; fillPayStatuses then
        /// offers only the placeholder.
        /// </summary>
        PayStatuses mPayStatuses;

        /// <summary>
        /// Loaded in Init; fillDocStatuses stops after adding the placeholder when this or its List
        /// is null.
        /// </summary>
        DocStatuses mDocStatuses;

        /// <summary>
        /// Set once Init has filled the panel from the database and the settings; a panel left
        /// unfilled or half-filled is not saved when it is left.
        /// </summary>
        bool isFilled;

        /// <summary>
        /// Not read or written anywhere.
        /// </summary>
        public String DefaultTypePay { get; set; }

        public Trade()
        {
            InitializeComponent();
            Init();
        }

        public void Init()
        {
            if (IsConnectedAndTableSelected())
            {
                try
                {
                    EvdeTec mDB = new EvdeTec();
                    // The returned statuses are copied into new List instances before being
                    // wrapped.
                    mPayStatuses = new PayStatuses(new List<PayStatus>(mDB.getPayStatuses()));
                    mDocStatuses = new DocStatuses(new List<DocStatus>(mDB.getDocStatuses()));
                    // Order matters: the fill methods add the items first, and setUISellerPanel
                    // then selects the stored values among them. isFilled is set only if every
                    // step completed.
                    fillPayStatuses();
                    fillDocStatuses();
                    fillTypeCreatedDocWithFiscalTags();
                    fillDefaultPayType();
                    setUISellerPanel();
                    isFilled = true;
                }
                catch(Exception e)
                {
                    // A failure while loading is only logged; the combo boxes stay in whatever
                    // partial state they had reached, with no dialog shown, and leaving the panel
                    // does not save them.
                    SolriFen.Helpers.Utils.SaveError("App", System.Reflection.MethodBase.GetCurrentMethod().Name, e.Message);
                }
            }
            else
            {
                // Without a database each combo box offers only the placeholder at index 0, and
                // isFilled stays false, so leaving the panel writes nothing. The Save button still
                // saves these placeholders.
                cmbSellerPayStatusAfterPay.Items.Add("<Нет>");
                cmbSellerPayStatusWithoutPay.Items.Add("<Нет>");
                cmbSellerDocStatusAfterFinish.Items.Add("<Нет>");
                cmbSellerTypeCreatedDocWithFiscalTags.Items.Add("<Нет>");
                cmbSellerTypePayDefault.Items.Add("<Нет>");
                cmbSellerPayStatusAfterPay.SelectedIndex = 0;
                cmbSellerPayStatusWithoutPay.SelectedIndex = 0;
                cmbSellerDocStatusAfterFinish.SelectedIndex = 0;
                cmbSellerTypeCreatedDocWithFiscalTags.SelectedIndex = 0;
                cmbSellerTypePayDefault.SelectedIndex = 0;
            }
        }

        public void fillPayStatuses()
        {
            // Both pay status boxes share one source and are rebuilt together, each starting with
            // the placeholder at index 0. A database status therefore sits one index above its
            // list position; for example, List[1] is item 2.
            cmbSellerPayStatusAfterPay.Items.Clear();
            cmbSellerPayStatusWithoutPay.Items.Clear();
            cmbSellerPayStatusAfterPay.Items.Add("<Нет>");
            cmbSellerPayStatusWithoutPay.Items.Add("<Нет>");
            // An absent or empty list leaves just the placeholder selected.
            if (mPayStatuses == null || mPayStatuses.List == null || mPayStatuses.List.Count == 0)
            {
                cmbSellerPayStatusAfterPay.SelectedIndex = 0;
                cmbSellerPayStatusWithoutPay.SelectedIndex = 0;
                return;
            }

            for (int i = 0; i < mPayStatuses.List.Count; i++)
            {
                PayStatus payStatus = mPayStatuses.List[i];
                cmbSellerPayStatusAfterPay.Items.Add(payStatus.Value);
                cmbSellerPayStatusWithoutPay.Items.Add(payStatus.Value);

                // The stored selections are reapplied on every pass, so a stored value becomes
                // selected on the pass that adds it and stays selected afterwards; an empty stored
                // value selects the placeholder.
                if (SolriFen.Properties.Settings.Default.SELLER_PAY_STATUS_WITHOUT_PAY_SERVER_ID != "")
                    cmbSellerPayStatusWithoutPay.SelectedItem = SolriFen.Properties.Settings.Default.SELLER_PAY_STATUS_WITHOUT_PAY_SERVER_ID;
                else
                    cmbSellerPayStatusWithoutPay.SelectedIndex = 0;

                if (SolriFen.Properties.Settings.Default.SELLER_PAY_STATUS_AFTER_SUCCESS_PAY_SERVER_ID != "")
                    cmbSellerPayStatusAfterPay.SelectedItem = SolriFen.Properties.Settings.Default.SELLER_PAY_STATUS_AFTER_SUCCESS_PAY_SERVER_ID;
                else
                    cmbSellerPayStatusAfterPay.SelectedIndex = 0;
            }
        }

        public void fillDocStatuses()
        {
            cmbSellerDocStatusAfterFinish.Items.Clear();
            cmbSellerDocStatusAfterFinish.Items.Add("<Нет>");
            // Returns with only the placeholder and no selection made here; setUISellerPanel runs
            // afterwards and selects the stored value if it is among the items.
            if (mDocStatuses == null || mDocStatuses.List == null)
                return;

            for (int i = 0; i < mDocStatuses.List.Count; i++)
            {
                DocStatus docStatus = mDocStatuses.List[i];
                // Each status is shown, and later saved, by its Value.
                cmbSellerDocStatusAfterFinish.Items.Add(docStatus.Value);

                if (SolriFen.Properties.Settings.Default.SELLER_DOC_STATUS_AFTER_FINISH_SERVER_ID != "")
                {
                    cmbSellerDocStatusAfterFinish.SelectedItem = SolriFen.Properties.Settings.Default.SELLER_DOC_STATUS_AFTER_FINISH_SERVER_ID;
                    cmbSellerDocStatusAfterFinish.SelectedIndex = 0;
                }
                else
                    cmbSellerDocStatusAfterFinish.SelectedIndex = 0;
            }
        }

        /// <summary>
        /// Added without "&lt;Нет&gt;", so an item's index is its number in the Enums list, which is
        /// what the QR code carries.
        /// </summary>
        public void fillTypeCreatedDocWithFiscalTags()
        {
            cmbSellerTypeCreatedDocWithFiscalTags.Items.Clear();
            foreach (String docType in new SolriFen.Helpers.Enums.DocWithFiscalTags().FISCAL_DOCS)
                cmbSellerTypeCreatedDocWithFiscalTags.Items.Add(docType);
            // The first entry is a default until setUISellerPanel applies the stored one.
            cmbSellerTypeCreatedDocWithFiscalTags.SelectedIndex = 0;
        }

        /// <summary>
        /// Like the fiscal doc list, this list has no placeholder, so its saved index is the
        /// position in PAY_DEFAULT.
        /// </summary>
        public void fillDefaultPayType()
        {
            cmbSellerTypePayDefault.Items.Clear();
            foreach (String payType in new SolriFen.Helpers.Enums.TypePayDefault().PAY_DEFAULT)
                cmbSellerTypePayDefault.Items.Add(payType);
            cmbSellerTypePayDefault.SelectedIndex = 0;
        }

        private void setUISellerPanel()
        {
            // Selection uses the stored text, not the KEY_ index saved beside it; the KEY_ values
            // are written in saveConfigFromSellerPanel but never read in this panel.
            cmbSellerPayStatusWithoutPay.SelectedItem = SolriFen.Properties.Settings.Default.SELLER_PAY_STATUS_WITHOUT_PAY_SERVER_ID;
            cmbSellerPayStatusAfterPay.SelectedItem = SolriFen.Properties.Settings.Default.SELLER_PAY_STATUS_AFTER_SUCCESS_PAY_SERVER_ID;
            cmbSellerDocStatusAfterFinish.SelectedItem = SolriFen.Properties.Settings.Default.SELLER_DOC_STATUS_AFTER_FINISH_SERVER_ID;
            cmbSellerTypePayDefault.SelectedItem = SolriFen.Properties.Settings.Default.ORDER_DEFAULT_TYPE_PAY;
            cmbSellerTypeCreatedDocWithFiscalTags.SelectedItem = SolriFen.Properties.Settings.Default.TYPE_CREATE_ORDER_WITH_FISCAL_TAGS;
            // Check boxes and text fields are set from the settings whatever the combo boxes
            // matched.
            cbSellerRequestComment.IsChecked = SolriFen.Properties.Settings.Default.ORDER_REQUEST_COMMENT;
            cbSellerNeedPay.IsChecked = SolriFen.Properties.Settings.Default.SELLER_NEED_PAYMENT;
            cbSellerSaleOnSale.IsChecked = SolriFen.Properties.Settings.Default.SELLER_USE_SALE_BUYER_CARD_ON_ART_SALE;
            tbAgentSign.Text = SolriFen.Properties.Settings.Default.AGENTSIGN;
            tbPhoneProvider.Text = SolriFen.Properties.Settings.Default.PHONEPROVIDER;

        }

        /// <summary>
        /// Same test as the KKM panel: true only for an existing, open connection with a non-empty
        /// KEY_DB_DBNAME. A null connection is replaced with a new, unopened SqlConnection before
        /// false is returned.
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
                DataBase.CurrentConnection = new System.Data.SqlClient.SqlConnection();
                return false;
            }
        }

        public void SettingsGenerateQR()
        {
            try
            {
                // A failed save reports itself and returns false, so no QR code is built and no
                // second dialog appears.
                if (saveConfiguration())
                {
                    var text = mConfiguration.GetValues();
                    // The text goes through Encryptor.Encrypt with the same keyQRConfiguration as
                    // the KKM panel, and the result is drawn as a 320 by 320 QR code in a modal
                    // form.
                    ObleRia.Core.DialogManager.openQRForm(SolriFen.Helpers.Encryptor.Encrypt(SolriFen.Helpers.Encryptor.keyQRConfiguration, text));
                }
            }
            catch (Exception e)
            {
                // Errors after the save are printed and shown with "Не удалось сгенерировать
                // штрихкод" as caption and the message as body. They are then logged under this
                // method's name.
                Console.WriteLine(e);
                ObleRia.Core.DialogManager.ShowError("Не удалось сгенерировать штрихкод", e.Message);
                SolriFen.Helpers.Utils.SaveError("App", System.Reflection.MethodBase.GetCurrentMethod().Name, e.Message);
            }
        }

        private bool saveConfiguration()
        {
            try
            {
                saveConfigFromSellerPanel();
                return true;
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
                // The caption comes from the first argument, and the exception message is the
                // body.
                ObleRia.Core.DialogManager.ShowError("Не удалось сохранить настройки", e.Message);
                SolriFen.Helpers.Utils.SaveError("App", System.Reflection.MethodBase.GetCurrentMethod().Name, e.Message);
            }
            return false;
        }

        public void saveConfigFromSellerPanel()
        {
            // Each combo box is saved twice: its selected text, or an empty string when nothing is
            // selected, and its SelectedIndex, which is -1 in that case. For example, choosing the
            // second database pay status stores its Value and index 2, because the placeholder
            // holds index 0.
            SolriFen.Properties.Settings.Default.SELLER_DOC_STATUS_AFTER_FINISH_SERVER_ID = cmbSellerDocStatusAfterFinish.SelectedItem != null ? cmbSellerDocStatusAfterFinish.SelectedItem.ToString() : "";
            SolriFen.Properties.Settings.Default.KEY_SELLER_DOC_STATUS_AFTER_FINISH_SERVER_ID = cmbSellerDocStatusAfterFinish.SelectedIndex;
            SolriFen.Properties.Settings.Default.SELLER_PAY_STATUS_AFTER_SUCCESS_PAY_SERVER_ID = cmbSellerPayStatusAfterPay.SelectedItem != null ? cmbSellerPayStatusAfterPay.SelectedItem.ToString() : "";
            SolriFen.Properties.Settings.Default.KEY_SELLER_PAY_STATUS_AFTER_SUCCESS_PAY_SERVER_ID = cmbSellerPayStatusAfterPay.SelectedIndex;
            SolriFen.Properties.Settings.Default.SELLER_PAY_STATUS_WITHOUT_PAY_SERVER_ID = cmbSellerPayStatusWithoutPay.SelectedItem != null ? cmbSellerPayStatusWithoutPay.SelectedItem.ToString() : "";
            SolriFen.Properties.Settings.Default.KEY_SELLER_PAY_STATUS_WITHOUT_PAY_SERVER_ID = cmbSellerPayStatusWithoutPay.SelectedIndex;
            SolriFen.Properties.Settings.Default.ORDER_DEFAULT_TYPE_PAY = cmbSellerTypePayDefault.SelectedItem != null ? cmbSellerTypePayDefault.SelectedItem.ToString() : "";
            SolriFen.Properties.Settings.Default.KEY_ORDER_DEFAULT_TYPE_PAY = cmbSellerTypePayDefault.SelectedIndex;
            SolriFen.Properties.Settings.Default.TYPE_CREATE_ORDER_WITH_FISCAL_TAGS = cmbSellerTypeCreatedDocWithFiscalTags.SelectedItem != null ? cmbSellerTypeCreatedDocWithFiscalTags.SelectedItem.ToString() : "";
            SolriFen.Properties.Settings.Default.KEY_TYPE_CREATE_ORDER_WITH_FISCAL_TAGS = cmbSellerTypeCreatedDocWithFiscalTags.SelectedIndex;
            // IsChecked.Value throws for a null (indeterminate) box. The exception reaches
            // saveConfiguration before Save, so the values assigned above are not persisted.
            SolriFen.Properties.Settings.Default.ORDER_REQUEST_COMMENT = cbSellerRequestComment.IsChecked.Value;
            SolriFen.Properties.Settings.Default.SELLER_NEED_PAYMENT = cbSellerNeedPay.IsChecked.Value;
            SolriFen.Properties.Settings.Default.SELLER_USE_SALE_BUYER_CARD_ON_ART_SALE = cbSellerSaleOnSale.IsChecked.Value;
            SolriFen.Properties.Settings.Default.PHONEPROVIDER = tbPhoneProvider.Text;
            SolriFen.Properties.Settings.Default.AGENTSIGN = tbAgentSign.Text;
            // Save persists every value assigned above at once.
            SolriFen.Properties.Settings.Default.Save();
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

        /// <summary>
        /// Leaving a filled panel saves without asking; errors still appear as a dialog.
        /// </summary>
        private void Trade_Unselected(object sender, RoutedEventArgs e)
        {
            if (isFilled)
                saveConfiguration();
        }
    }
}
