/*
 * Startup window that runs the initialisation steps when it loads and shows each stage in
 * lblInitState. The steps are: computer ID, licence, settings and the exchange-folder timer, the
 * device list, the demo-licence device check, folders, and an optional database connection. Any
 * exception is logged and swallowed. Whatever happens, the window closes afterwards, and its
 * Closed handler opens the main window.
 */
using ObleRia.Core;
using SolriFen.Core;
using SolriFen.Helpers;
using System;
using System.Windows;
using System.Windows.Forms;
using System.Reflection;
using System.Windows.Interop;
using System.Windows.Controls;

namespace ObleRia.Forms
{
    /// <summary>
    /// Логика взаимодействия для Initialization.xaml
    /// </summary>
    public partial class Initialization : Window
    {
        public Initialization()
        {
            InitializeComponent();
        }

        public void TryEnter()
        {
            try
            {
                lblInitState.Content = "Получение ID";
                SolriFen.Core.Core.SetUniqueComputerID();

                lblInitState.Content = "Чтение лицензии";
                License.ReadLicenseFile(Constants.LICENSE_FILE);

                lblInitState.Content = "Чтение настроек";
                Core.Settings.ReadSettings();
                // While the external exchange is on, the exchange folder is checked every
                // CHECK_EXCHANGE_DIR_DELAY minutes (at least one).
                int exchangeDelay = Math.Max(1, Core.Settings.CHECK_EXCHANGE_DIR_DELAY) * 60000;
                // System.Threading.Timer runs the callback on a thread-pool thread. The callback
                // checks USE_EXTERNAL_EXCHANGE on every tick, so turning the setting on or off
                // takes effect without recreating the timer.
                App.exchangeTimer = new System.Threading.Timer(t => { if (Core.Settings.USE_EXTERNAL_EXCHANGE) new ExternalDirLoader().checkDir(); }, null, exchangeDelay, exchangeDelay);

                lblInitState.Content = "Чтение подключенных устройств";
                SolriFen.Core.Devices.readDevicesFromFile();


                // Under a demo licence, if checkDevicesOnDemo reports a mismatch, the user is
                // asked to confirm before the device list is saved. Answering No returns early and
                // skips the folder check and the database connection, but the main window still
                // opens.
                if (License.getCurrentLicense() == Enums.Licenses.DEMO &&
                    !SolriFen.Core.Devices.checkDevicesOnDemo())
                {
                    if (System.Windows.Forms.MessageBox.Show(
                            "Из-за неподходящей лицензии устройства будут отключены!",
                            "Внимание",
                            MessageBoxButtons.YesNo) == System.Windows.Forms.DialogResult.No)
                        return;

                    SolriFen.Core.Devices.saveDevicesToFile();
                }

                lblInitState.Content = "Проверка папок";
                SolriFen.Core.Core.CheckDirs();

                if (Core.Settings.SERVICE_PUBLISH_ON_OPEN)
                {
                    lblInitState.Content = "Публикация доступа для устройств";
                }

                // A connection is attempted only when the address, user name and database name are
                // all set. The outcome is stored through setConnectionSuccess and then read back
                // from isConnectionSuccess.
                if (!Utils.nullOrEmpty(Core.Settings.DB_ADDRESS) &&
                    !Utils.nullOrEmpty(Core.Settings.DB_USERNAME) &&
                    !Utils.nullOrEmpty(Core.Settings.DB_DBNAME))
                {
                    lblInitState.Content = "Попытка подключения к БД";
                    SolriFen.Core.DataBase.setConnectionSuccess(EvdeTec.tryConnectToDB());

                    if (SolriFen.Core.DataBase.isConnectionSuccess)
                    {
                        lblInitState.Content = "Успешно!";
                    }
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
                Utils.SaveError("App", MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        /// <summary>
        /// Close runs even if TryEnter stopped early or failed, so startup always moves on to the
        /// main window.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            TryEnter();
            Close();
        }

        private void Window_Closed(object sender, EventArgs e)
        {
            // ShowDialog blocks inside this Closed handler until the main window is closed.
            MainWindow mainWindow = new MainWindow();
            mainWindow.ShowDialog();
        }
    }
}
