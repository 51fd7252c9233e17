/*
 * Settings page for courier deliveries. On construction it looks for an open database connection
 * with a stored database name. If there is one, it loads payment and document statuses from the
 * database, fills the combo boxes with them and with the fixed sort and navigation lists, and
 * copies the stored application settings into the controls. Without a connection it shows only a
 * placeholder delay and "<Нет>" entries, and isFilled stays false. Saving reads the controls back
 * into SolriFen.Properties.Settings.Default and persists them; it runs from the Save button, when
 * a filled page is unselected, and before the QR code is built.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using ObleRia.Core;
using SolriFen.Core;
using SolriFen.Helpers;
using SolriFen.Objects;
using System.Data.SqlClient;
using System.Reflection;


namespace ObleRia.Forms.DeviceSettings
{
    public partial class Delivery : UserControl
    {
        /// <summary>
        /// This class never writes to this object; SettingsGenerateQR only reads its GetValues
        /// text, after the panel has been saved.
        /// </summary>
        private ObleRia.Core.Settings mConfiguration = new ObleRia.Core.Settings();

        /// <summary>
        /// Both lists are filled by Init from the database and stay null without a connection,
        /// which the Fill methods treat the same as an empty list.
        /// </summary>
        private PayStatuses PayStatuses;
        private DocStatuses DocStatuses;
        /// <summary>
        /// Set once Init has filled the page from the database and the settings; the placeholders
        /// shown without a database are not saved when the page is left.
        /// </summary>
        private bool isFilled;
        /// <summary>
        /// InitializeComponent must run first so the named controls exist before Init writes to
        /// them.
        /// </summary>
        public Delivery()
        {
            InitializeComponent();
            Init();
        }

        /// <summary>
        /// Проверяет выбрана ли БД
        /// </summary>
        /// <returns></returns>
        public static bool IsConnectedAndTableSelected()
        {
            // Returns true only when the shared connection exists, is open and a database name is
            // stored. A null connection makes it store a new, unopened SqlConnection in
            // DataBase.CurrentConnection and return false.
            if (DataBase.GetConnection() != null)
            {
                // Closed, connecting or broken connections count as not connected, and so does an
                // empty KEY_DB_DBNAME.
                if (DataBase.GetConnection().State == System.Data.ConnectionState.Open &&
                    SolriFen.Properties.Settings.Default.KEY_DB_DBNAME != "")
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
                DataBase.CurrentConnection = new SqlConnection();
                return false;
            }
        }

        /// <summary>
        /// The Fill and Set methods clear their combo boxes before adding, so running the connected
        /// branch again reloads the lists without duplicating entries.
        /// </summary>
        public void Init()
        {
            if (IsConnectedAndTableSelected())
            {
                // Each status sequence is copied into a new List before being wrapped, so the
                // wrappers hold their own lists.
                EvdeTec dmbase = new EvdeTec();
                this.PayStatuses = new PayStatuses(new List<PayStatus>(dmbase.getPayStatuses()));
                this.DocStatuses = new DocStatuses(new List<DocStatus>(dmbase.getDocStatuses()));

                // The status combos are filled before SetUIDeliveryPanel, because its SelectedItem
                // assignments can only match a saved text that is already among the items.
                // SetDeliveryOrders and SetNavigationService run after it and reselect their own
                // saved values.
                this.FillDeliveryPayStatuses();
                this.FillDeliveryDocStatuses();
                this.SetUIDeliveryPanel();
                this.SetDeliveryOrders();
                this.SetNavigationService();
                this.isFilled = true;
            }
            else
            {
                // Without a database the page shows a delay of 20 and a single selected "<Нет>"
                // choice in each status combo. The sort and navigation combos are left untouched.
                this.tfDelayDeliveriesUpdate.Text = "20";
                this.cmbDeliveryDocStatusAfterFinish.Items.Add("<Нет>");
                this.cmbDeliveryPayStatusAfterPay.Items.Add("<Нет>");
                this.cmbDeliveryPayStatusWithoutPay.Items.Add("<Нет>");
                this.cmbDeliveryPayStatusWithoutPay.SelectedIndex = 0;
                this.cmbDeliveryDocStatusAfterFinish.SelectedIndex = 0;
                this.cmbDeliveryPayStatusAfterPay.SelectedIndex = 0;
            }
        }

        public void SetUIUnconnected()
        {
        }

        /// <summary>
        /// Устанавливает UI в соотвествии с Config.xml
        /// </summary>
        private void SetUIDeliveryPanel()
        {
            // Период опроса БД
            this.tfDelayDeliveriesUpdate.Text = (SolriFen.Properties.Settings.Default.DELAY_DELIVERIES_UPDATE).ToString();

            // Использовать GPS трекер
            this.cbDeliveryUseGPSTrack.IsChecked = SolriFen.Properties.Settings.Default.USE_GPS_TRACKER;

            // INFO: 03.03.2017 По распоряжению заказчика курьер раз в 1 секунду должен фиксировать свою геопозицию. Если 0 то установим 1
            tfDeliveryGPSTrackDelay.Text = (SolriFen.Properties.Settings.Default.DELAY_LOCATION_CHECK <= 0) ? "1" : (SolriFen.Properties.Settings.Default.DELAY_LOCATION_CHECK).ToString();

            // Сервис навигации
            this.cmbDeliveryTypeNavigation.SelectedItem = SolriFen.Properties.Settings.Default.DELIVERY_NAVIGATION_SERVICE;

            // Сортировка адресов доставки
            this.cmbDeliveryOrdersSorting.SelectedItem = SolriFen.Properties.Settings.Default.DELIVERY_ORDER_SORTING;

            // Статус документа после завершения
            this.cmbDeliveryDocStatusAfterFinish.SelectedItem = SolriFen.Properties.Settings.Default.DELIVERY_DOC_STATUS_AFTER_FINISH_SERVER_ID;
            
            // Статус Оплаты после оплаты
            this.cmbDeliveryPayStatusAfterPay.SelectedItem = SolriFen.Properties.Settings.Default.DELIVERY_PAY_STATUS_AFTER_SUCCESS_PAY_SERVER_ID;

            // Статус Оплаты без оплаты
            this.cmbDeliveryPayStatusWithoutPay.SelectedItem = SolriFen.Properties.Settings.Default.DELIVERY_PAY_STATUS_WITHOUT_PAY_SERVER_ID;

            this.cbDeliveryCanOpenArtCard.IsChecked = SolriFen.Properties.Settings.Default.DELIVERY_CAN_OPEN_ART_CARD_FROM_DOC;
            this.cbDeliveryCanChangeOwner.IsChecked = SolriFen.Properties.Settings.Default.DELIVERY_CAN_CHANGE_OWNER_DOC;
            this.cbDeliveryCanCancelPositions.IsChecked = SolriFen.Properties.Settings.Default.DELIVERY_CAN_CANCEL_POSITIONS;
        }

        /// <summary>
        /// Сохраняет файл конфигурации из состояния 
        /// </summary>
        public void saveConfigFromDeliveryPanel()
        {
            //Период опроса БД
            SolriFen.Properties.Settings.Default.DELAY_DELIVERIES_UPDATE = (Utils.stringToInt(tfDelayDeliveriesUpdate.Text) <= 0) ? 5 : Utils.stringToInt(tfDelayDeliveriesUpdate.Text);

            // IsChecked is a nullable bool, so this cast throws for an indeterminate box.
            // saveConfiguration catches that, which leaves the settings assigned so far changed in
            // memory but not saved.
            SolriFen.Properties.Settings.Default.USE_GPS_TRACKER = (bool)cbDeliveryUseGPSTrack.IsChecked;
            // Values at or below zero become 1, matching the display rule in SetUIDeliveryPanel.
            // For example, "0" or "-3" is stored as 1 and "15" as 15. The polling delay above
            // falls back to 5 instead.
            SolriFen.Properties.Settings.Default.DELAY_LOCATION_CHECK = (Utils.stringToInt(tfDeliveryGPSTrackDelay.Text) <= 0) ? 1 : Utils.stringToInt(tfDeliveryGPSTrackDelay.Text);

            // Each combo is stored twice: its text, which the Fill and Set methods use to reselect
            // it, and its index in the matching KEY_ setting. With no selection, "" and -1 are
            // stored.
            SolriFen.Properties.Settings.Default.DELIVERY_NAVIGATION_SERVICE = (this.cmbDeliveryTypeNavigation.SelectedItem == null) ? "" : this.cmbDeliveryTypeNavigation.SelectedItem.ToString();
            SolriFen.Properties.Settings.Default.KEY_DELIVERY_NAVIGATION_SERVICE = this.cmbDeliveryTypeNavigation.SelectedIndex;

            // Статус документа после доставки
            SolriFen.Properties.Settings.Default.DELIVERY_DOC_STATUS_AFTER_FINISH_SERVER_ID = (this.cmbDeliveryDocStatusAfterFinish.SelectedItem == null) ? "" : this.cmbDeliveryDocStatusAfterFinish.SelectedItem.ToString();
            // Item 0 here is "<Нет>", so a status's index is one more than its position in
            // DocStatuses.List.
            SolriFen.Properties.Settings.Default.KEY_DELIVERY_DOC_STATUS_AFTER_FINISH_SERVER_ID = this.cmbDeliveryDocStatusAfterFinish.SelectedIndex;

            // Статус Оплаты после успешной транзакции
            SolriFen.Properties.Settings.Default.DELIVERY_PAY_STATUS_AFTER_SUCCESS_PAY_SERVER_ID = (this.cmbDeliveryPayStatusAfterPay.SelectedItem == null) ? "" : this.cmbDeliveryPayStatusAfterPay.SelectedItem.ToString();
            SolriFen.Properties.Settings.Default.KEY_DELIVERY_PAY_STATUS_AFTER_SUCCESS_PAY_SERVER_ID = this.cmbDeliveryPayStatusAfterPay.SelectedIndex;

            // Статус Оплаты без оплаты
            SolriFen.Properties.Settings.Default.DELIVERY_PAY_STATUS_WITHOUT_PAY_SERVER_ID = (this.cmbDeliveryPayStatusWithoutPay.SelectedItem == null) ? "" : this.cmbDeliveryPayStatusWithoutPay.SelectedItem.ToString();
            SolriFen.Properties.Settings.Default.KEY_DELIVERY_PAY_STATUS_WITHOUT_PAY_SERVER_ID = this.cmbDeliveryPayStatusWithoutPay.SelectedIndex;

            // Сортировка заказов
            SolriFen.Properties.Settings.Default.DELIVERY_ORDER_SORTING = (this.cmbDeliveryOrdersSorting.SelectedItem == null) ? "" : this.cmbDeliveryOrdersSorting.SelectedItem.ToString();
            SolriFen.Properties.Settings.Default.KEY_DELIVERY_ORDER_SORTING = this.cmbDeliveryOrdersSorting.SelectedIndex;

            SolriFen.Properties.Settings.Default.DELIVERY_CAN_OPEN_ART_CARD_FROM_DOC = (bool)this.cbDeliveryCanOpenArtCard.IsChecked;
            SolriFen.Properties.Settings.Default.DELIVERY_CAN_CANCEL_POSITIONS = (bool)this.cbDeliveryCanCancelPositions.IsChecked;
            SolriFen.Properties.Settings.Default.DELIVERY_CAN_CHANGE_OWNER_DOC = (bool)this.cbDeliveryCanChangeOwner.IsChecked;
            

            //Сохраняем настройки
            SolriFen.Properties.Settings.Default.Save();
        }

        /// <summary>
        /// Заполняет список статусов документов
        /// </summary>
        public void FillDeliveryDocStatuses()
        {
            // After clearing, "<Нет>" is item 0, so it is what an empty saved value or a missing
            // list selects.
            this.cmbDeliveryDocStatusAfterFinish.Items.Clear();
            this.cmbDeliveryDocStatusAfterFinish.Items.Add("<Нет>");

            // A null wrapper, a null list or zero statuses all leave only "<Нет>" in the list,
            // selected.
            if (this.DocStatuses == null || this.DocStatuses.List == null || this.DocStatuses.List.Count == 0)
            {
                this.cmbDeliveryDocStatusAfterFinish.SelectedIndex = 0;
                return;
            }
            for (int index = 0; index < this.DocStatuses.List.Count; index++)
            {
                DocStatus docStatus = this.DocStatuses.List[index];
                this.cmbDeliveryDocStatusAfterFinish.Items.Add(docStatus.Value);
                // The saved text is reapplied after each added status, so it matches once the
                // status with that text is in the list.
                if (SolriFen.Properties.Settings.Default.DELIVERY_DOC_STATUS_AFTER_FINISH_SERVER_ID != "")
                {
                    this.cmbDeliveryDocStatusAfterFinish.SelectedItem = SolriFen.Properties.Settings.Default.DELIVERY_DOC_STATUS_AFTER_FINISH_SERVER_ID;
                }
                else
                {
                    this.cmbDeliveryDocStatusAfterFinish.SelectedIndex = 0;
                }
            }
        }

        /// <summary>
        /// Сгенерировать в QR код конфигурации
        /// </summary>
        public void SettingsGenerateQR()
        {
            // Saving comes first. A false result means saveConfiguration has already shown its
            // error, and no QR form opens.
            try
            {
                if (saveConfiguration())
                {
                    // The configuration text is encrypted with Encryptor.keyQRConfiguration, and
                    // the encrypted result is what the QR form receives.
                    string text = mConfiguration.GetValues();
                    DialogManager.openQRForm(Encryptor.Encrypt(Encryptor.keyQRConfiguration, text));
                }
            }
            catch (Exception error)
            {
                // A failure in GetValues, in encryption or in the form is written to the console,
                // shown in a dialog, and logged under "App" with this method's name.
                Console.WriteLine(error);
                DialogManager.ShowError("Не удалось сгенерировать штрихкод", error.Message);
                Utils.SaveError("App", MethodBase.GetCurrentMethod().Name, error.Message);
            }
        }

        /// <summary>
        /// Сохранить настройки в файл
        /// </summary>
        /// <returns></returns>
        private bool saveConfiguration()
        {
            // Any exception from saveConfigFromDeliveryPanel is reported in the same three ways
            // and turned into a false return, so callers only branch on the result.
            try
            {
                this.saveConfigFromDeliveryPanel();
                return true;
            }
            catch (Exception error)
            {
                Console.WriteLine(error);
                DialogManager.ShowError("Не удалось сохранить настройки", error.Message);
                Utils.SaveError("App", MethodBase.GetCurrentMethod().Name, error.Message);
                return false;
            }
        }

        /// <summary>
        /// Заполняет cmbDeliveryPayStatusAfterPay и cmbDeliveryPayStatusWithoutPay статусами оплаты на выбор
        /// </summary>
        public void FillDeliveryPayStatuses()
        {
            // Both pay-status combos get the same items with "<Нет>" first, so in either one the
            // index is the position in PayStatuses.List plus one. For example, the third status
            // (list index 2) has index 3.
            this.cmbDeliveryPayStatusAfterPay.Items.Clear();
            this.cmbDeliveryPayStatusWithoutPay.Items.Clear();
            this.cmbDeliveryPayStatusAfterPay.Items.Add("<Нет>");
            this.cmbDeliveryPayStatusWithoutPay.Items.Add("<Нет>");

            if (this.PayStatuses == null || this.PayStatuses.List == null || this.PayStatuses.List.Count == 0)
            {
                this.cmbDeliveryPayStatusAfterPay.SelectedIndex = 0;
                this.cmbDeliveryPayStatusWithoutPay.SelectedIndex = 0;
                return;
            }

            for (int index = 0; index < this.PayStatuses.List.Count; index++)
            {
                PayStatus payStatus = this.PayStatuses.List[index];
                this.cmbDeliveryPayStatusAfterPay.Items.Add(payStatus.Value);
                this.cmbDeliveryPayStatusWithoutPay.Items.Add(payStatus.Value);
                // Each combo reselects its own saved text independently; an empty saved text
                // selects "<Нет>".
                if (SolriFen.Properties.Settings.Default.DELIVERY_PAY_STATUS_WITHOUT_PAY_SERVER_ID != "")
                {
                    this.cmbDeliveryPayStatusWithoutPay.SelectedItem = SolriFen.Properties.Settings.Default.DELIVERY_PAY_STATUS_WITHOUT_PAY_SERVER_ID;
                }
                else
                {
                    this.cmbDeliveryPayStatusWithoutPay.SelectedIndex = 0;
                }

                if (SolriFen.Properties.Settings.Default.DELIVERY_PAY_STATUS_AFTER_SUCCESS_PAY_SERVER_ID != "")
                {
                    this.cmbDeliveryPayStatusAfterPay.SelectedItem = SolriFen.Properties.Settings.Default.DELIVERY_PAY_STATUS_AFTER_SUCCESS_PAY_SERVER_ID;
                }
                else
                {
                    this.cmbDeliveryPayStatusAfterPay.SelectedIndex = 0;
                }

            }
        }


        /// <summary>
        /// Runs after SetUIDeliveryPanel, so it selects the saved text itself. Added without
        /// "&lt;Нет&gt;", so an item's index is its number in Enums.DeliveriesOrderBy, which is what
        /// the QR code carries.
        /// </summary>
        public void SetDeliveryOrders()
        {
            // Clearing first keeps repeated calls from duplicating the fixed list.
            this.cmbDeliveryOrdersSorting.Items.Clear();
            foreach (String orderBy in new Enums.DeliveriesOrderBy().DELIVERY_ORDERS)
                this.cmbDeliveryOrdersSorting.Items.Add(orderBy);

            // An empty saved text falls back to the first sort option, because this list has no
            // "<Нет>" entry.
            if (SolriFen.Properties.Settings.Default.DELIVERY_ORDER_SORTING != "")
                this.cmbDeliveryOrdersSorting.SelectedItem = SolriFen.Properties.Settings.Default.DELIVERY_ORDER_SORTING;
            else
                this.cmbDeliveryOrdersSorting.SelectedIndex = 0;
        }

        /// <summary>
        /// Same as SetDeliveryOrders, for Enums.TypeNavigationService.
        /// </summary>
        public void SetNavigationService()
        {
            this.cmbDeliveryTypeNavigation.Items.Clear();
            foreach (String service in new Enums.TypeNavigationService().NAVIGATION_SERVICE)
                this.cmbDeliveryTypeNavigation.Items.Add(service);

            if (SolriFen.Properties.Settings.Default.DELIVERY_NAVIGATION_SERVICE != "")
                this.cmbDeliveryTypeNavigation.SelectedItem = SolriFen.Properties.Settings.Default.DELIVERY_NAVIGATION_SERVICE;
            else
                this.cmbDeliveryTypeNavigation.SelectedIndex = 0;
        }

        #region События UI

        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            // Like Delivery_Unselected, a failure shows a dialog.
            this.saveConfiguration();
        }

        private void btnDeviceSettingsGenerateQR_Click(object sender, RoutedEventArgs e)
        {
            // This also saves the page before building the code, so pressing it changes the stored
            // settings just as Save does.
            SettingsGenerateQR();
        }
        #endregion

        private void Delivery_Unselected(object sender, RoutedEventArgs e)
        {
            // Switching away from a filled page saves silently. Errors still show a dialog.
            if (this.isFilled)
                this.saveConfiguration();
        }
    }
}
