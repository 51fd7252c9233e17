/*
 * Holds process-wide configuration in static fields. ReadSettings copies them from
 * SolriFen.Properties.Settings.Default and has to run before code that reads them; for example,
 * ExternalDirLoader.checkDir reads EXTERNAL_EXCHANGE_DIR_IN. GetValues builds one
 * semicolon-separated string directly from the stored settings, a different set from the static
 * fields. ReadSettings does not assign FOLDER_IN, FOLDER_OUT or the DIR_ fields.
 */
using System;
using SolriFen.Helpers;

namespace ObleRia.Core
{
    public class Settings
    {

        /// <summary>
        /// Until ReadSettings runs, the string fields without initializers are null and the int and
        /// bool fields are 0 and false.
        /// </summary>
        public static string WEBSERVICE_USERNAME;
        public static string WEBSERVICE_PASSWORD;
        public static string WEBSERVICE_ADDRESS;
        public static String DB_USERNAME;
        public static String DB_PASSWORD;
        public static String DB_TYPE_AUTH;
        public static String DB_ADDRESS;
        public static String DB_DBNAME;
        public static int DB_PORT;
   
        
        public static int CHECK_EXCHANGE_DIR_DELAY;
                
            /// <summary>
            /// FOLDER_IN is the folder LoadData.LoadFiles lists. ReadSettings leaves it unassigned.
            /// </summary>
            public static string FOLDER_IN;
            public static string FOLDER_OUT;

            public static string EXTERNAL_EXCHANGE_DIR;
            public static string EXTERNAL_EXCHANGE_DIR_IN;
            public static string EXTERNAL_EXCHANGE_DIR_OUT;

            public static string USER_ADMIN_LOGIN = "USER_ADMIN_LOGIN";
            public static string USER_ADMIN_PASS = "USER_ADMIN_PASS";
            public static string USER_ADMIN_BARCODE = "USER_ADMIN_BARCODE";

            public static string DIR_TEMPLATES = "";
            public static string DIR_FILES = "";
            public static string DIR_ERRORS = "";
            public static string FOLDER_IMAGES;

            public static bool USE_EXTERNAL_EXCHANGE;
            public static bool SERVICE_PUBLISH_ON_OPEN;
            public static bool UNLOAD_ART_WITH_DELIVERY_ORDER;


        

        /// <summary>
        /// The fields are copies taken when this method runs. A later change to the stored settings
        /// is not seen until the method is called again.
        /// </summary>
        public static void ReadSettings()
        {
            // A stored null is not equal to "", so the stored value is kept, null included.
            WEBSERVICE_USERNAME = SolriFen.Properties.Settings.Default.KEY_WEBSERVICE_USERNAME == "" ?
              "" : SolriFen.Properties.Settings.Default.KEY_WEBSERVICE_USERNAME;
            WEBSERVICE_PASSWORD = SolriFen.Properties.Settings.Default.KEY_WEBSERVICE_PASSWORD == "" ?
              "" :SolriFen.Properties.Settings.Default.KEY_WEBSERVICE_PASSWORD;
            WEBSERVICE_ADDRESS = SolriFen.Properties.Settings.Default.KEY_WEBSERVICE_ADDRESS == "" ?
           "" :SolriFen.Properties.Settings.Default.KEY_WEBSERVICE_ADDRESS;
            // When this setting is empty, checkDir returns without scanning anything.
            EXTERNAL_EXCHANGE_DIR = SolriFen.Properties.Settings.Default.EXTERNAL_EXCHANGE_DIR;

           
            // The inbound and outbound exchange folders are both taken from this one stored folder
            // setting.
            EXTERNAL_EXCHANGE_DIR_IN = EXTERNAL_EXCHANGE_DIR;
            EXTERNAL_EXCHANGE_DIR_OUT = EXTERNAL_EXCHANGE_DIR;

            USER_ADMIN_LOGIN = SolriFen.Properties.Settings.Default.KEY_USER_ADMIN_LOGIN == "" ?
             "" :SolriFen.Properties.Settings.Default.KEY_USER_ADMIN_LOGIN;
            USER_ADMIN_PASS = SolriFen.Properties.Settings.Default.KEY_USER_ADMIN_PASS == "" ?
             "" :SolriFen.Properties.Settings.Default.KEY_USER_ADMIN_PASS;
            USER_ADMIN_BARCODE = SolriFen.Properties.Settings.Default.KEY_USER_ADMIN_BARCODE == "" ?
            "" :SolriFen.Properties.Settings.Default.KEY_USER_ADMIN_BARCODE;

            // These bool and int settings are copied as stored, with no check on their range.
            USE_EXTERNAL_EXCHANGE = SolriFen.Properties.Settings.Default.USE_EXTERNAL_EXCHANGE;
            SERVICE_PUBLISH_ON_OPEN = SolriFen.Properties.Settings.Default.SERVICE_PUBLISH_ON_OPEN;
            CHECK_EXCHANGE_DIR_DELAY = SolriFen.Properties.Settings.Default.CHECK_EXCHANGE_DIR_DELAY;
            FOLDER_IMAGES = SolriFen.Properties.Settings.Default.KEY_FOLDER_IMAGES;

            // The database connection values are copied one to one; DB_PORT keeps the stored int.
            DB_USERNAME = SolriFen.Properties.Settings.Default.KEY_DB_USERNAME;
            DB_PASSWORD = SolriFen.Properties.Settings.Default.KEY_DB_PASSWORD;
            DB_TYPE_AUTH = SolriFen.Properties.Settings.Default.KEY_DB_TYPE_AUTH;
            DB_ADDRESS = SolriFen.Properties.Settings.Default.KEY_DB_ADDRESS;
            DB_PORT = SolriFen.Properties.Settings.Default.KEY_DB_PORT;
            DB_DBNAME = SolriFen.Properties.Settings.Default.KEY_DB_DBNAME;
        }

        /// <summary>
        /// Joins the stored values in a fixed order, with a ';' after every value including the
        /// last. A reader has to split by position, so inserting or reordering a value shifts every
        /// later index.
        /// </summary>
        public string GetValues()
        {

            // Non-string values are written with their ToString text: a bool appended directly
            // gives True or False, while the ones wrapped in ? 1 : 0 give 1 or 0.
            return

                getFormattedStringProperty(SolriFen.Properties.Settings.Default.DB_SHARED_LINK) + ";" +
                getFormattedStringProperty(SolriFen.Properties.Settings.Default.WEBSERVICE_USERNAME) + ";" +
                getFormattedStringProperty(SolriFen.Properties.Settings.Default.WEBSERVICE_PASSWORD) + ";" +
                getFormattedStringProperty(SolriFen.Properties.Settings.Default.WEBSERVICE_IP) + ";" +
                SolriFen.Properties.Settings.Default.KEY_SCANNER_DEVICE + ";" +
                SolriFen.Properties.Settings.Default.WEBSERVICE_PORT + ";" +
                SolriFen.Properties.Settings.Default.DELAY_DELIVERIES_UPDATE + ";" +
                SolriFen.Properties.Settings.Default.DELAY_NETWORK_SYNC + ";" +
                SolriFen.Properties.Settings.Default.DELAY_LOCATION_CHECK + ";" +
                SolriFen.Properties.Settings.Default.KEY_SELLER_DOC_STATUS_AFTER_FINISH_SERVER_ID + ";" +
                SolriFen.Properties.Settings.Default.KEY_DELIVERY_DOC_STATUS_AFTER_FINISH_SERVER_ID + ";" +
                SolriFen.Properties.Settings.Default.KEY_SELLER_PAY_STATUS_WITHOUT_PAY_SERVER_ID + ";" +
                SolriFen.Properties.Settings.Default.KEY_DELIVERY_PAY_STATUS_WITHOUT_PAY_SERVER_ID + ";" +
                SolriFen.Properties.Settings.Default.KEY_SELLER_PAY_STATUS_AFTER_SUCCESS_PAY_SERVER_ID + ";" +
                SolriFen.Properties.Settings.Default.KEY_DELIVERY_PAY_STATUS_AFTER_SUCCESS_PAY_SERVER_ID + ";" +
                SolriFen.Properties.Settings.Default.KKM_NUMBER_OF_CARD_PAY + ";" +
                SolriFen.Properties.Settings.Default.KEY_CURRENT_SHOP_SERVER_ID + ";" +
                SolriFen.Properties.Settings.Default.SCANKEY + ";" +
                SolriFen.Properties.Settings.Default.KEY_DELIVERY_NAVIGATION_SERVICE + ";" +
                SolriFen.Properties.Settings.Default.KEY_DELIVERY_ORDER_SORTING + ";" +
                SolriFen.Properties.Settings.Default.USE_NO_SLEEP_MODE + ";" +
                SolriFen.Properties.Settings.Default.USE_CAMERA_AS_SCANNER + ";" +
                SolriFen.Properties.Settings.Default.SELLER_NEED_PAYMENT + ";" +
                SolriFen.Properties.Settings.Default.SELLER_USE_SALE_BUYER_CARD_ON_ART_SALE + ";" +
                SolriFen.Properties.Settings.Default.CHECK_RESTS + ";" +
                SolriFen.Properties.Settings.Default.USE_GPS_TRACKER + ";" +
                SolriFen.Properties.Settings.Default.USE_SERVICE_LOAD_DATA + ";" +
                SolriFen.Properties.Settings.Default.DELAY_NETWORK_LOAD_DATA + ";" +
                SolriFen.Properties.Settings.Default.KEY_PAY_DEVICE + ";" +
                SolriFen.Properties.Settings.Default.PAY_DEVICE_MAC + ";" +
                SolriFen.Properties.Settings.Default.PAY_DEVICE_NAME + ";" +
                SolriFen.Properties.Settings.Default.PAY_ME_LOGIN + ";" +
                SolriFen.Properties.Settings.Default.PAY_ME_PASSWORD + ";" +
                SolriFen.Properties.Settings.Default.MPOS_MERCHANT_ID + ";" +
                SolriFen.Properties.Settings.Default.SEND_USER_DATA_TO_KKM + ";" +
                SolriFen.Properties.Settings.Default.REQUEST_USER_DATA_ON_CHECKOUT + ";" +
                SolriFen.Properties.Settings.Default.DELIVERY_CAN_OPEN_ART_CARD_FROM_DOC + ";" +
                SolriFen.Properties.Settings.Default.KKM_DEVICE + ";" +
                SolriFen.Properties.Settings.Default.KKM_DEVICE_MAC + ";" +
                SolriFen.Properties.Settings.Default.KEY_KKM_TYPE_DEVICE + ";" +
                SolriFen.Properties.Settings.Default.CAN2_LOGIN + ";" +
                SolriFen.Properties.Settings.Default.CAN2_PASSWORD + ";" +
                SolriFen.Properties.Settings.Default.KKM_NUMBER_OF_PREPAY + ";" +
                SolriFen.Properties.Settings.Default.KKM_NUMBER_OF_POSTPAY + ";" +
                SolriFen.Properties.Settings.Default.KKM_NUMBER_OF_OTHER_FORM_PAY + ";" +
                (SolriFen.Properties.Settings.Default.NEED_PRINT_COPY_CHEQUE ? 1 : 0) + ";" +
                (SolriFen.Properties.Settings.Default.NEED_WRITE_PLACE_OF_BILLING ? 1 : 0) + ";" +
                SolriFen.Properties.Settings.Default.KEY_TYPE_CREATE_ORDER_WITH_FISCAL_TAGS + ";" +
                SolriFen.Properties.Settings.Default.ORDER_DEFAULT_TAG_1057 + ";" +
                SolriFen.Properties.Settings.Default.ORDER_DEFAULT_TAG_1171 + ";" +
                (SolriFen.Properties.Settings.Default.DELIVERY_CAN_CHANGE_OWNER_DOC ? 1 : 0) + ";" +
                (SolriFen.Properties.Settings.Default.DELIVERY_CAN_CANCEL_POSITIONS ? 1 : 0) + ";" +
                SolriFen.Properties.Settings.Default.KKM_SLIP_QTY + ";" +
                SolriFen.Properties.Settings.Default.KKM_SLIP_INTERVAL + ";" +
                SolriFen.Properties.Settings.Default.KEY_ORDER_DEFAULT_TYPE_PAY + ";" +
                (SolriFen.Properties.Settings.Default.ORDER_REQUEST_COMMENT ? 1 : 0) + ";" +
                SolriFen.Properties.Settings.Default.KEY_PAY_DEVICE + ";" +
                SolriFen.Properties.Settings.Default.KEY_KKM_TYPE_DEVICE + ";";
        }

        /// <summary>
        /// Returns "" for any input Utils.nullOrEmpty rejects and the input unchanged otherwise;
        /// for example, null gives "" and "abc" gives "abc".
        /// </summary>
        public string getFormattedStringProperty(string mValue)
        {
            if (Utils.nullOrEmpty(mValue))
            {
                return "";
            }
            else
            {
                return mValue;
            }

        }

    }
}
