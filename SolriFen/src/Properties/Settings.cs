/*
 * Holds the per-user configuration of the program as typed properties on ApplicationSettingsBase.
 * Each property reads and writes the entry of the same name, and an entry that was never set
 * returns its DefaultSettingValue converted to the property type: an empty string for strings, 0
 * for ints and false for bools. Values live in the current Windows user's configuration and reach
 * disk only when Save is called, so changes made without it are gone when the process ends. Many
 * settings come in pairs, a string and an int named with a KEY_ prefix, and the class stores the
 * two of a pair independently, with nothing linking them.
 */
using System.Configuration;

namespace SolriFen.Properties
{
    /// <summary>
    /// User-scoped settings of the server and of the device configuration, saved by Settings.Default.Save().
    /// </summary>
    public sealed class Settings : ApplicationSettingsBase
    {
        /// <summary>
        /// The one shared instance, wrapped by Synchronized so that property reads and writes from
        /// several threads are serialized on it. Code should go through Default, because a second
        /// new Settings() would keep its own copy of the values.
        /// </summary>
        public static Settings Default { get; } = (Settings)Synchronized(new Settings());

        /// <summary>
        /// Like every property below, the key in the indexer must equal the property name exactly;
        /// the indexer finds the entry by that name and throws SettingsPropertyNotFoundException
        /// for a name it does not know.
        /// </summary>
        [UserScopedSetting, DefaultSettingValue("")]
        public string AGENTSIGN { get { return (string)this["AGENTSIGN"]; } set { this["AGENTSIGN"] = value; } }

        [UserScopedSetting, DefaultSettingValue("")]
        public string CAN2_LOGIN { get { return (string)this["CAN2_LOGIN"]; } set { this["CAN2_LOGIN"] = value; } }

        [UserScopedSetting, DefaultSettingValue("")]
        public string CAN2_PASSWORD { get { return (string)this["CAN2_PASSWORD"]; } set { this["CAN2_PASSWORD"] = value; } }

        /// <summary>
        /// For an int setting the default "0" is converted on first read, and the (int) cast
        /// unboxes the stored value. If the property type is changed, the cast in both accessors
        /// must change with it, or reading throws InvalidCastException.
        /// </summary>
        [UserScopedSetting, DefaultSettingValue("0")]
        public int CHECK_EXCHANGE_DIR_DELAY { get { return (int)this["CHECK_EXCHANGE_DIR_DELAY"]; } set { this["CHECK_EXCHANGE_DIR_DELAY"] = value; } }

        /// <summary>
        /// A bool setting reads false until something sets it true and Save stores it.
        /// </summary>
        [UserScopedSetting, DefaultSettingValue("False")]
        public bool CHECK_RESTS { get { return (bool)this["CHECK_RESTS"]; } set { this["CHECK_RESTS"] = value; } }

        /// <summary>
        /// Stored as a string, while KEY_CURRENT_SHOP_SERVER_ID holds a separate int. Setting one
        /// leaves the other as it was.
        /// </summary>
        [UserScopedSetting, DefaultSettingValue("")]
        public string CURRENT_SHOP_SERVER_ID { get { return (string)this["CURRENT_SHOP_SERVER_ID"]; } set { this["CURRENT_SHOP_SERVER_ID"] = value; } }

        [UserScopedSetting, DefaultSettingValue("")]
        public string DB_SHARED_LINK { get { return (string)this["DB_SHARED_LINK"]; } set { this["DB_SHARED_LINK"] = value; } }

        /// <summary>
        /// DELAY_DELIVERIES_UPDATE, DELAY_LOCATION_CHECK, DELAY_NETWORK_LOAD_DATA and
        /// DELAY_NETWORK_SYNC all default to 0, and this class puts no bounds on them, so a zero or
        /// negative value reaches their users unchanged.
        /// </summary>
        [UserScopedSetting, DefaultSettingValue("0")]
        public int DELAY_DELIVERIES_UPDATE { get { return (int)this["DELAY_DELIVERIES_UPDATE"]; } set { this["DELAY_DELIVERIES_UPDATE"] = value; } }

        [UserScopedSetting, DefaultSettingValue("0")]
        public int DELAY_LOCATION_CHECK { get { return (int)this["DELAY_LOCATION_CHECK"]; } set { this["DELAY_LOCATION_CHECK"] = value; } }

        [UserScopedSetting, DefaultSettingValue("0")]
        public int DELAY_NETWORK_LOAD_DATA { get { return (int)this["DELAY_NETWORK_LOAD_DATA"]; } set { this["DELAY_NETWORK_LOAD_DATA"] = value; } }

        [UserScopedSetting, DefaultSettingValue("0")]
        public int DELAY_NETWORK_SYNC { get { return (int)this["DELAY_NETWORK_SYNC"]; } set { this["DELAY_NETWORK_SYNC"] = value; } }

        [UserScopedSetting, DefaultSettingValue("False")]
        public bool DELIVERY_CAN_CANCEL_POSITIONS { get { return (bool)this["DELIVERY_CAN_CANCEL_POSITIONS"]; } set { this["DELIVERY_CAN_CANCEL_POSITIONS"] = value; } }

        [UserScopedSetting, DefaultSettingValue("False")]
        public bool DELIVERY_CAN_CHANGE_OWNER_DOC { get { return (bool)this["DELIVERY_CAN_CHANGE_OWNER_DOC"]; } set { this["DELIVERY_CAN_CHANGE_OWNER_DOC"] = value; } }

        [UserScopedSetting, DefaultSettingValue("False")]
        public bool DELIVERY_CAN_OPEN_ART_CARD_FROM_DOC { get { return (bool)this["DELIVERY_CAN_OPEN_ART_CARD_FROM_DOC"]; } set { this["DELIVERY_CAN_OPEN_ART_CARD_FROM_DOC"] = value; } }

        /// <summary>
        /// The string half of a pair whose int half is
        /// KEY_DELIVERY_DOC_STATUS_AFTER_FINISH_SERVER_ID; the two are saved independently.
        /// </summary>
        [UserScopedSetting, DefaultSettingValue("")]
        public string DELIVERY_DOC_STATUS_AFTER_FINISH_SERVER_ID { get { return (string)this["DELIVERY_DOC_STATUS_AFTER_FINISH_SERVER_ID"]; } set { this["DELIVERY_DOC_STATUS_AFTER_FINISH_SERVER_ID"] = value; } }

        /// <summary>
        /// Pairs with the int KEY_DELIVERY_NAVIGATION_SERVICE, just as DELIVERY_ORDER_SORTING pairs
        /// with KEY_DELIVERY_ORDER_SORTING; each half keeps its own value.
        /// </summary>
        [UserScopedSetting, DefaultSettingValue("")]
        public string DELIVERY_NAVIGATION_SERVICE { get { return (string)this["DELIVERY_NAVIGATION_SERVICE"]; } set { this["DELIVERY_NAVIGATION_SERVICE"] = value; } }

        [UserScopedSetting, DefaultSettingValue("")]
        public string DELIVERY_ORDER_SORTING { get { return (string)this["DELIVERY_ORDER_SORTING"]; } set { this["DELIVERY_ORDER_SORTING"] = value; } }

        /// <summary>
        /// Both DELIVERY_PAY_STATUS strings have int counterparts with the KEY_ prefix, and neither
        /// half is derived from the other here.
        /// </summary>
        [UserScopedSetting, DefaultSettingValue("")]
        public string DELIVERY_PAY_STATUS_AFTER_SUCCESS_PAY_SERVER_ID { get { return (string)this["DELIVERY_PAY_STATUS_AFTER_SUCCESS_PAY_SERVER_ID"]; } set { this["DELIVERY_PAY_STATUS_AFTER_SUCCESS_PAY_SERVER_ID"] = value; } }

        [UserScopedSetting, DefaultSettingValue("")]
        public string DELIVERY_PAY_STATUS_WITHOUT_PAY_SERVER_ID { get { return (string)this["DELIVERY_PAY_STATUS_WITHOUT_PAY_SERVER_ID"]; } set { this["DELIVERY_PAY_STATUS_WITHOUT_PAY_SERVER_ID"] = value; } }

        /// <summary>
        /// Empty by default, and nothing here checks that the folder exists. USE_EXTERNAL_EXCHANGE
        /// is a separate flag, so a path can be stored while the flag is off, and the flag can be
        /// on with no path.
        /// </summary>
        [UserScopedSetting, DefaultSettingValue("")]
        public string EXTERNAL_EXCHANGE_DIR { get { return (string)this["EXTERNAL_EXCHANGE_DIR"]; } set { this["EXTERNAL_EXCHANGE_DIR"] = value; } }

        /// <summary>
        /// An unset KEY_ int reads 0, the same as a stored 0, so a caller cannot tell "never
        /// chosen" from a saved choice of 0.
        /// </summary>
        [UserScopedSetting, DefaultSettingValue("0")]
        public int KEY_CURRENT_SHOP_SERVER_ID { get { return (int)this["KEY_CURRENT_SHOP_SERVER_ID"]; } set { this["KEY_CURRENT_SHOP_SERVER_ID"] = value; } }

        /// <summary>
        /// The database connection is spread over the KEY_DB_ entries, each saved on its own.
        /// KEY_DB_PORT defaults to 0, which is not a port a server listens on, so it holds nothing
        /// usable until it is set.
        /// </summary>
        [UserScopedSetting, DefaultSettingValue("")]
        public string KEY_DB_ADDRESS { get { return (string)this["KEY_DB_ADDRESS"]; } set { this["KEY_DB_ADDRESS"] = value; } }

        [UserScopedSetting, DefaultSettingValue("")]
        public string KEY_DB_DBNAME { get { return (string)this["KEY_DB_DBNAME"]; } set { this["KEY_DB_DBNAME"] = value; } }

        [UserScopedSetting, DefaultSettingValue("")]
        public string KEY_DB_PASSWORD { get { return (string)this["KEY_DB_PASSWORD"]; } set { this["KEY_DB_PASSWORD"] = value; } }

        [UserScopedSetting, DefaultSettingValue("0")]
        public int KEY_DB_PORT { get { return (int)this["KEY_DB_PORT"]; } set { this["KEY_DB_PORT"] = value; } }

        [UserScopedSetting, DefaultSettingValue("")]
        public string KEY_DB_TYPE_AUTH { get { return (string)this["KEY_DB_TYPE_AUTH"]; } set { this["KEY_DB_TYPE_AUTH"] = value; } }

        [UserScopedSetting, DefaultSettingValue("")]
        public string KEY_DB_USERNAME { get { return (string)this["KEY_DB_USERNAME"]; } set { this["KEY_DB_USERNAME"] = value; } }

        /// <summary>
        /// Int counterpart of DELIVERY_DOC_STATUS_AFTER_FINISH_SERVER_ID, with the same default-0
        /// rule as the other KEY_ ints.
        /// </summary>
        [UserScopedSetting, DefaultSettingValue("0")]
        public int KEY_DELIVERY_DOC_STATUS_AFTER_FINISH_SERVER_ID { get { return (int)this["KEY_DELIVERY_DOC_STATUS_AFTER_FINISH_SERVER_ID"]; } set { this["KEY_DELIVERY_DOC_STATUS_AFTER_FINISH_SERVER_ID"] = value; } }

        [UserScopedSetting, DefaultSettingValue("0")]
        public int KEY_DELIVERY_NAVIGATION_SERVICE { get { return (int)this["KEY_DELIVERY_NAVIGATION_SERVICE"]; } set { this["KEY_DELIVERY_NAVIGATION_SERVICE"] = value; } }

        [UserScopedSetting, DefaultSettingValue("0")]
        public int KEY_DELIVERY_ORDER_SORTING { get { return (int)this["KEY_DELIVERY_ORDER_SORTING"]; } set { this["KEY_DELIVERY_ORDER_SORTING"] = value; } }

        [UserScopedSetting, DefaultSettingValue("0")]
        public int KEY_DELIVERY_PAY_STATUS_AFTER_SUCCESS_PAY_SERVER_ID { get { return (int)this["KEY_DELIVERY_PAY_STATUS_AFTER_SUCCESS_PAY_SERVER_ID"]; } set { this["KEY_DELIVERY_PAY_STATUS_AFTER_SUCCESS_PAY_SERVER_ID"] = value; } }

        [UserScopedSetting, DefaultSettingValue("0")]
        public int KEY_DELIVERY_PAY_STATUS_WITHOUT_PAY_SERVER_ID { get { return (int)this["KEY_DELIVERY_PAY_STATUS_WITHOUT_PAY_SERVER_ID"]; } set { this["KEY_DELIVERY_PAY_STATUS_WITHOUT_PAY_SERVER_ID"] = value; } }

        [UserScopedSetting, DefaultSettingValue("")]
        public string KEY_FOLDER_IMAGES { get { return (string)this["KEY_FOLDER_IMAGES"]; } set { this["KEY_FOLDER_IMAGES"] = value; } }

        /// <summary>
        /// The int KEY_KKM_TYPE_DEVICE and the string KKM_TYPE_DEVICE are stored separately; the
        /// same holds for KEY_PAY_DEVICE with PAY_DEVICE and KEY_SCANNER_DEVICE with
        /// SCANNER_DEVICE.
        /// </summary>
        [UserScopedSetting, DefaultSettingValue("0")]
        public int KEY_KKM_TYPE_DEVICE { get { return (int)this["KEY_KKM_TYPE_DEVICE"]; } set { this["KEY_KKM_TYPE_DEVICE"] = value; } }

        /// <summary>
        /// Int counterpart of ORDER_DEFAULT_TYPE_PAY.
        /// </summary>
        [UserScopedSetting, DefaultSettingValue("0")]
        public int KEY_ORDER_DEFAULT_TYPE_PAY { get { return (int)this["KEY_ORDER_DEFAULT_TYPE_PAY"]; } set { this["KEY_ORDER_DEFAULT_TYPE_PAY"] = value; } }

        [UserScopedSetting, DefaultSettingValue("0")]
        public int KEY_PAY_DEVICE { get { return (int)this["KEY_PAY_DEVICE"]; } set { this["KEY_PAY_DEVICE"] = value; } }

        [UserScopedSetting, DefaultSettingValue("0")]
        public int KEY_SCANNER_DEVICE { get { return (int)this["KEY_SCANNER_DEVICE"]; } set { this["KEY_SCANNER_DEVICE"] = value; } }

        /// <summary>
        /// The three KEY_SELLER_ ints pair with the SELLER_ strings below and are kept
        /// independently of them.
        /// </summary>
        [UserScopedSetting, DefaultSettingValue("0")]
        public int KEY_SELLER_DOC_STATUS_AFTER_FINISH_SERVER_ID { get { return (int)this["KEY_SELLER_DOC_STATUS_AFTER_FINISH_SERVER_ID"]; } set { this["KEY_SELLER_DOC_STATUS_AFTER_FINISH_SERVER_ID"] = value; } }

        [UserScopedSetting, DefaultSettingValue("0")]
        public int KEY_SELLER_PAY_STATUS_AFTER_SUCCESS_PAY_SERVER_ID { get { return (int)this["KEY_SELLER_PAY_STATUS_AFTER_SUCCESS_PAY_SERVER_ID"]; } set { this["KEY_SELLER_PAY_STATUS_AFTER_SUCCESS_PAY_SERVER_ID"] = value; } }

        [UserScopedSetting, DefaultSettingValue("0")]
        public int KEY_SELLER_PAY_STATUS_WITHOUT_PAY_SERVER_ID { get { return (int)this["KEY_SELLER_PAY_STATUS_WITHOUT_PAY_SERVER_ID"]; } set { this["KEY_SELLER_PAY_STATUS_WITHOUT_PAY_SERVER_ID"] = value; } }

        /// <summary>
        /// Int counterpart of TYPE_CREATE_ORDER_WITH_FISCAL_TAGS.
        /// </summary>
        [UserScopedSetting, DefaultSettingValue("0")]
        public int KEY_TYPE_CREATE_ORDER_WITH_FISCAL_TAGS { get { return (int)this["KEY_TYPE_CREATE_ORDER_WITH_FISCAL_TAGS"]; } set { this["KEY_TYPE_CREATE_ORDER_WITH_FISCAL_TAGS"] = value; } }

        [UserScopedSetting, DefaultSettingValue("")]
        public string KEY_USER_ADMIN_BARCODE { get { return (string)this["KEY_USER_ADMIN_BARCODE"]; } set { this["KEY_USER_ADMIN_BARCODE"] = value; } }

        [UserScopedSetting, DefaultSettingValue("")]
        public string KEY_USER_ADMIN_LOGIN { get { return (string)this["KEY_USER_ADMIN_LOGIN"]; } set { this["KEY_USER_ADMIN_LOGIN"] = value; } }

        [UserScopedSetting, DefaultSettingValue("")]
        public string KEY_USER_ADMIN_PASS { get { return (string)this["KEY_USER_ADMIN_PASS"]; } set { this["KEY_USER_ADMIN_PASS"] = value; } }

        /// <summary>
        /// One of two groups describing the web service: KEY_WEBSERVICE_ADDRESS, PORT, USERNAME and
        /// PASSWORD here, and WEBSERVICE_IP, PORT, USERNAME and PASSWORD further down. They are
        /// stored independently, and both ports default to 0.
        /// </summary>
        [UserScopedSetting, DefaultSettingValue("")]
        public string KEY_WEBSERVICE_ADDRESS { get { return (string)this["KEY_WEBSERVICE_ADDRESS"]; } set { this["KEY_WEBSERVICE_ADDRESS"] = value; } }

        [UserScopedSetting, DefaultSettingValue("")]
        public string KEY_WEBSERVICE_PASSWORD { get { return (string)this["KEY_WEBSERVICE_PASSWORD"]; } set { this["KEY_WEBSERVICE_PASSWORD"] = value; } }

        [UserScopedSetting, DefaultSettingValue("0")]
        public int KEY_WEBSERVICE_PORT { get { return (int)this["KEY_WEBSERVICE_PORT"]; } set { this["KEY_WEBSERVICE_PORT"] = value; } }

        [UserScopedSetting, DefaultSettingValue("")]
        public string KEY_WEBSERVICE_USERNAME { get { return (string)this["KEY_WEBSERVICE_USERNAME"]; } set { this["KEY_WEBSERVICE_USERNAME"] = value; } }

        /// <summary>
        /// KKM_DEVICE and KKM_DEVICE_MAC are two separate strings, and the class does not check
        /// that they belong together; the same holds for PAY_DEVICE, PAY_DEVICE_MAC and
        /// PAY_DEVICE_NAME.
        /// </summary>
        [UserScopedSetting, DefaultSettingValue("")]
        public string KKM_DEVICE { get { return (string)this["KKM_DEVICE"]; } set { this["KKM_DEVICE"] = value; } }

        [UserScopedSetting, DefaultSettingValue("")]
        public string KKM_DEVICE_MAC { get { return (string)this["KKM_DEVICE_MAC"]; } set { this["KKM_DEVICE_MAC"] = value; } }

        /// <summary>
        /// The four KKM_NUMBER_OF_ ints all default to 0, so before they are set they share one
        /// value.
        /// </summary>
        [UserScopedSetting, DefaultSettingValue("0")]
        public int KKM_NUMBER_OF_CARD_PAY { get { return (int)this["KKM_NUMBER_OF_CARD_PAY"]; } set { this["KKM_NUMBER_OF_CARD_PAY"] = value; } }

        [UserScopedSetting, DefaultSettingValue("0")]
        public int KKM_NUMBER_OF_OTHER_FORM_PAY { get { return (int)this["KKM_NUMBER_OF_OTHER_FORM_PAY"]; } set { this["KKM_NUMBER_OF_OTHER_FORM_PAY"] = value; } }

        [UserScopedSetting, DefaultSettingValue("0")]
        public int KKM_NUMBER_OF_POSTPAY { get { return (int)this["KKM_NUMBER_OF_POSTPAY"]; } set { this["KKM_NUMBER_OF_POSTPAY"] = value; } }

        [UserScopedSetting, DefaultSettingValue("0")]
        public int KKM_NUMBER_OF_PREPAY { get { return (int)this["KKM_NUMBER_OF_PREPAY"]; } set { this["KKM_NUMBER_OF_PREPAY"] = value; } }

        /// <summary>
        /// KKM_SLIP_INTERVAL and KKM_SLIP_QTY default to 0, with no range check here.
        /// </summary>
        [UserScopedSetting, DefaultSettingValue("0")]
        public int KKM_SLIP_INTERVAL { get { return (int)this["KKM_SLIP_INTERVAL"]; } set { this["KKM_SLIP_INTERVAL"] = value; } }

        [UserScopedSetting, DefaultSettingValue("0")]
        public int KKM_SLIP_QTY { get { return (int)this["KKM_SLIP_QTY"]; } set { this["KKM_SLIP_QTY"] = value; } }

        [UserScopedSetting, DefaultSettingValue("")]
        public string KKM_TYPE_DEVICE { get { return (string)this["KKM_TYPE_DEVICE"]; } set { this["KKM_TYPE_DEVICE"] = value; } }

        [UserScopedSetting, DefaultSettingValue("")]
        public string MPOS_MERCHANT_ID { get { return (string)this["MPOS_MERCHANT_ID"]; } set { this["MPOS_MERCHANT_ID"] = value; } }

        [UserScopedSetting, DefaultSettingValue("False")]
        public bool NEED_PRINT_COPY_CHEQUE { get { return (bool)this["NEED_PRINT_COPY_CHEQUE"]; } set { this["NEED_PRINT_COPY_CHEQUE"] = value; } }

        [UserScopedSetting, DefaultSettingValue("False")]
        public bool NEED_WRITE_PLACE_OF_BILLING { get { return (bool)this["NEED_WRITE_PLACE_OF_BILLING"]; } set { this["NEED_WRITE_PLACE_OF_BILLING"] = value; } }

        /// <summary>
        /// The number in each ORDER_DEFAULT_TAG_ name is part of its key, so it must be the same in
        /// the property name and in both indexer strings.
        /// </summary>
        [UserScopedSetting, DefaultSettingValue("")]
        public string ORDER_DEFAULT_TAG_1057 { get { return (string)this["ORDER_DEFAULT_TAG_1057"]; } set { this["ORDER_DEFAULT_TAG_1057"] = value; } }

        [UserScopedSetting, DefaultSettingValue("")]
        public string ORDER_DEFAULT_TAG_1171 { get { return (string)this["ORDER_DEFAULT_TAG_1171"]; } set { this["ORDER_DEFAULT_TAG_1171"] = value; } }

        [UserScopedSetting, DefaultSettingValue("")]
        public string ORDER_DEFAULT_TYPE_PAY { get { return (string)this["ORDER_DEFAULT_TYPE_PAY"]; } set { this["ORDER_DEFAULT_TYPE_PAY"] = value; } }

        [UserScopedSetting, DefaultSettingValue("False")]
        public bool ORDER_REQUEST_COMMENT { get { return (bool)this["ORDER_REQUEST_COMMENT"]; } set { this["ORDER_REQUEST_COMMENT"] = value; } }

        [UserScopedSetting, DefaultSettingValue("")]
        public string PAY_DEVICE { get { return (string)this["PAY_DEVICE"]; } set { this["PAY_DEVICE"] = value; } }

        [UserScopedSetting, DefaultSettingValue("")]
        public string PAY_DEVICE_MAC { get { return (string)this["PAY_DEVICE_MAC"]; } set { this["PAY_DEVICE_MAC"] = value; } }

        [UserScopedSetting, DefaultSettingValue("")]
        public string PAY_DEVICE_NAME { get { return (string)this["PAY_DEVICE_NAME"]; } set { this["PAY_DEVICE_NAME"] = value; } }

        [UserScopedSetting, DefaultSettingValue("")]
        public string PAY_ME_LOGIN { get { return (string)this["PAY_ME_LOGIN"]; } set { this["PAY_ME_LOGIN"] = value; } }

        [UserScopedSetting, DefaultSettingValue("")]
        public string PAY_ME_PASSWORD { get { return (string)this["PAY_ME_PASSWORD"]; } set { this["PAY_ME_PASSWORD"] = value; } }

        [UserScopedSetting, DefaultSettingValue("")]
        public string PHONEPROVIDER { get { return (string)this["PHONEPROVIDER"]; } set { this["PHONEPROVIDER"] = value; } }

        [UserScopedSetting, DefaultSettingValue("False")]
        public bool REQUEST_USER_DATA_ON_CHECKOUT { get { return (bool)this["REQUEST_USER_DATA_ON_CHECKOUT"]; } set { this["REQUEST_USER_DATA_ON_CHECKOUT"] = value; } }

        [UserScopedSetting, DefaultSettingValue("0")]
        public int SCANKEY { get { return (int)this["SCANKEY"]; } set { this["SCANKEY"] = value; } }

        [UserScopedSetting, DefaultSettingValue("")]
        public string SCANNER_DEVICE { get { return (string)this["SCANNER_DEVICE"]; } set { this["SCANNER_DEVICE"] = value; } }

        /// <summary>
        /// The three SELLER_ strings pair with the KEY_SELLER_ ints above, and each half keeps its
        /// own value.
        /// </summary>
        [UserScopedSetting, DefaultSettingValue("")]
        public string SELLER_DOC_STATUS_AFTER_FINISH_SERVER_ID { get { return (string)this["SELLER_DOC_STATUS_AFTER_FINISH_SERVER_ID"]; } set { this["SELLER_DOC_STATUS_AFTER_FINISH_SERVER_ID"] = value; } }

        [UserScopedSetting, DefaultSettingValue("False")]
        public bool SELLER_NEED_PAYMENT { get { return (bool)this["SELLER_NEED_PAYMENT"]; } set { this["SELLER_NEED_PAYMENT"] = value; } }

        [UserScopedSetting, DefaultSettingValue("")]
        public string SELLER_PAY_STATUS_AFTER_SUCCESS_PAY_SERVER_ID { get { return (string)this["SELLER_PAY_STATUS_AFTER_SUCCESS_PAY_SERVER_ID"]; } set { this["SELLER_PAY_STATUS_AFTER_SUCCESS_PAY_SERVER_ID"] = value; } }

        [UserScopedSetting, DefaultSettingValue("")]
        public string SELLER_PAY_STATUS_WITHOUT_PAY_SERVER_ID { get { return (string)this["SELLER_PAY_STATUS_WITHOUT_PAY_SERVER_ID"]; } set { this["SELLER_PAY_STATUS_WITHOUT_PAY_SERVER_ID"] = value; } }

        [UserScopedSetting, DefaultSettingValue("False")]
        public bool SELLER_USE_SALE_BUYER_CARD_ON_ART_SALE { get { return (bool)this["SELLER_USE_SALE_BUYER_CARD_ON_ART_SALE"]; } set { this["SELLER_USE_SALE_BUYER_CARD_ON_ART_SALE"] = value; } }

        [UserScopedSetting, DefaultSettingValue("False")]
        public bool SEND_USER_DATA_TO_KKM { get { return (bool)this["SEND_USER_DATA_TO_KKM"]; } set { this["SEND_USER_DATA_TO_KKM"] = value; } }

        /// <summary>
        /// False by default, so nothing publishes on open until a user turns this on and saves.
        /// </summary>
        [UserScopedSetting, DefaultSettingValue("False")]
        public bool SERVICE_PUBLISH_ON_OPEN { get { return (bool)this["SERVICE_PUBLISH_ON_OPEN"]; } set { this["SERVICE_PUBLISH_ON_OPEN"] = value; } }

        [UserScopedSetting, DefaultSettingValue("")]
        public string TYPE_CREATE_ORDER_WITH_FISCAL_TAGS { get { return (string)this["TYPE_CREATE_ORDER_WITH_FISCAL_TAGS"]; } set { this["TYPE_CREATE_ORDER_WITH_FISCAL_TAGS"] = value; } }

        [UserScopedSetting, DefaultSettingValue("False")]
        public bool UNLOAD_ART_WITH_DELIVERY_ORDER { get { return (bool)this["UNLOAD_ART_WITH_DELIVERY_ORDER"]; } set { this["UNLOAD_ART_WITH_DELIVERY_ORDER"] = value; } }

        [UserScopedSetting, DefaultSettingValue("False")]
        public bool USE_CAMERA_AS_SCANNER { get { return (bool)this["USE_CAMERA_AS_SCANNER"]; } set { this["USE_CAMERA_AS_SCANNER"] = value; } }

        /// <summary>
        /// Independent of EXTERNAL_EXCHANGE_DIR; see that setting.
        /// </summary>
        [UserScopedSetting, DefaultSettingValue("False")]
        public bool USE_EXTERNAL_EXCHANGE { get { return (bool)this["USE_EXTERNAL_EXCHANGE"]; } set { this["USE_EXTERNAL_EXCHANGE"] = value; } }

        [UserScopedSetting, DefaultSettingValue("False")]
        public bool USE_GPS_TRACKER { get { return (bool)this["USE_GPS_TRACKER"]; } set { this["USE_GPS_TRACKER"] = value; } }

        [UserScopedSetting, DefaultSettingValue("False")]
        public bool USE_NO_SLEEP_MODE { get { return (bool)this["USE_NO_SLEEP_MODE"]; } set { this["USE_NO_SLEEP_MODE"] = value; } }

        [UserScopedSetting, DefaultSettingValue("False")]
        public bool USE_SERVICE_LOAD_DATA { get { return (bool)this["USE_SERVICE_LOAD_DATA"]; } set { this["USE_SERVICE_LOAD_DATA"] = value; } }

        /// <summary>
        /// FenroRiaService takes its web service address, port and credentials from LocalSettings
        /// rather than from these. Running as LocalSystem, it would see that account's user-scoped
        /// values here, not the ones a desktop user saved.
        /// </summary>
        [UserScopedSetting, DefaultSettingValue("")]
        public string WEBSERVICE_IP { get { return (string)this["WEBSERVICE_IP"]; } set { this["WEBSERVICE_IP"] = value; } }

        [UserScopedSetting, DefaultSettingValue("")]
        public string WEBSERVICE_PASSWORD { get { return (string)this["WEBSERVICE_PASSWORD"]; } set { this["WEBSERVICE_PASSWORD"] = value; } }

        /// <summary>
        /// Defaults to 0, like KEY_WEBSERVICE_PORT.
        /// </summary>
        [UserScopedSetting, DefaultSettingValue("0")]
        public int WEBSERVICE_PORT { get { return (int)this["WEBSERVICE_PORT"]; } set { this["WEBSERVICE_PORT"] = value; } }

        [UserScopedSetting, DefaultSettingValue("")]
        public string WEBSERVICE_USERNAME { get { return (string)this["WEBSERVICE_USERNAME"]; } set { this["WEBSERVICE_USERNAME"] = value; } }
    }
}
