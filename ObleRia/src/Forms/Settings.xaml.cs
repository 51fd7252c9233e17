/*
 * Holds the common settings screen, with one checkbox for unloading articles with delivery orders,
 * and a button that opens the device settings window. The checkbox is filled from the application
 * settings on construction. Saving writes its value both to the LocalSettings store named by
 * DATABASE_SETTINGS and to the application settings. Opening device settings first checks the
 * database connection and reports a failure in an error dialog, but the window opens either way.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using ObleRia.Forms.DeviceSettings;
using ZXing;
using ZXing.Common;
using SolriFen.Helpers;
using SolriFen.Properties;

namespace ObleRia.Forms
{
    /// <summary>
    /// Логика взаимодействия для Settings.xaml
    /// </summary>
    public partial class Settings : UserControl
    {
        private ObleRia.Forms.DeviceSettings.DeviceSettingsMain deviceSettingsMain;

        public Settings()
        {
            InitializeComponent();
            Init();
        }
        public void Init()
        {
            setUIConfigFromSettings();
        }

        private Window GetTopParent()
        {
            // Walks up the logical tree until it meets an object whose direct base type is Window
            // and returns that object.
            DependencyObject ReferenceObject = this.Parent;
            do
            {
                ReferenceObject = System.Windows.LogicalTreeHelper.GetParent(ReferenceObject);
            } while (ReferenceObject.GetType().BaseType != typeof(Window));
            return ReferenceObject as Window;
        }
        public void CheckConnection()
        {
            try
            {
                new SolriFen.Core.EvdeTec();
                // A null connection and any exception lead to the same error dialog; the caller is
                // not told, so the work continues.
                if (SolriFen.Core.DataBase.GetConnection() == null)
                {
                    ObleRia.Core.DialogManager.ShowError("Ошибка подключения к базе данных", "Ошибка");
                }
            }
            catch (Exception ex)
            {
                ObleRia.Core.DialogManager.ShowError("Ошибка подключения к базе данных", "Ошибка");
                Utils.SaveError("App", System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
            }

        }
        public void setUIConfigFromSettings()
        {
            cbSettingsDeliveryUnloadArtsWithOrder.IsChecked = SolriFen.Properties.Settings.Default.UNLOAD_ART_WITH_DELIVERY_ORDER;
        }
        public void saveConfigFromSettings()
        {
            // The store is loaded before this field is set and saved.
            var localSetting = new SolriFen.Core.LocalSettings(SolriFen.Core.LocalSettings.DATABASE_SETTINGS);
            localSetting.Load();
            localSetting.UnloadArtWithDeliveryOrder = cbSettingsDeliveryUnloadArtsWithOrder.IsChecked.Value;
            localSetting.Save();

            // The same value also goes to the application settings, which is where
            // setUIConfigFromSettings reads it on the next start.
            SolriFen.Properties.Settings.Default.UNLOAD_ART_WITH_DELIVERY_ORDER = cbSettingsDeliveryUnloadArtsWithOrder.IsChecked.Value;
            SolriFen.Properties.Settings.Default.Save();
        }
        private void btnOpenDeviceSettings_Click(object sender, RoutedEventArgs e)
        {
            CheckConnection();
            deviceSettingsMain = new ObleRia.Forms.DeviceSettings.DeviceSettingsMain();
            deviceSettingsMain.WindowStartupLocation = System.Windows.WindowStartupLocation.CenterScreen;
            // ShowDialog blocks until the device settings window closes, so Focus runs only
            // afterwards.
            deviceSettingsMain.ShowDialog();
            deviceSettingsMain.Focus();

        }

        private void btnSaveSettingsCommon_Click(object sender, RoutedEventArgs e)
        {
            saveConfigFromSettings();
        }

        private void CbSettingsDeliveryUnloadArtsWithOrder_Checked(object sender, RoutedEventArgs e)
        {
        }
    }
}
