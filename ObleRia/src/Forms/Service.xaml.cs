/*
 * A WPF user control for editing web-service connection settings (address, port, user, password)
 * and options for an external exchange directory. It can publish or unpublish an in-process WCF
 * host, and it can install, start, stop or remove a Windows service named "FenroRia". On
 * construction, Init loads stored settings into bindable properties and text boxes and sets the
 * service buttons from the service controller state. If the service is not running, it may publish
 * again when the stored publish-on-open flag is set. saveWSSettings copies UI values into a
 * LocalSettings instance and the application settings store, and the publish, install and save
 * handlers call it first. Service actions launch elevated cmd processes, and the publish button's
 * caption is the state its click handler branches on.
 */
using System;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.ServiceProcess;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.ComponentModel;
using SolriFen.Core;
using System.Diagnostics;
using System.IO;
using ObleRia.Core;
using ObleRia.Helpers;
using ZXing;
using ZXing.Common;
using SolriFen.Helpers;

namespace ObleRia.Forms
{
    /// <summary>
    /// Логика взаимодействия для Service.xaml
    /// </summary>
    public partial class Service : UserControl, INotifyPropertyChanged
    {
        private string serviceName = "CalsaTix Trade";
        
        /// <summary>
        /// Holds the most recently launched cmd process. BtnInstallService_Click waits on it right
        /// after setupInstaller, so setupInstaller must leave its InstallUtil process in this
        /// field.
        /// </summary>
        Process process;
        string installUtilPath;
        string currentDir;
        /// <summary>
        /// Backing fields for the bound properties below. Each setter raises PropertyChanged only
        /// when the new value differs from the stored one.
        /// </summary>
        private string _tfServiceUserValue;
        private string _tfServicePortValue;
        private string _tfServiceAddressValue;
        private int _spnrExchangeDirDelayValue;
        private string _tfExchangeDirValue;

        /// <summary>
        /// Created in Init. checkPublishState and saveWSSettings dereference it, so Init must run
        /// before either of them.
        /// </summary>
        private LocalSettings settings;

        public Service()
        {
            // Init writes to named XAML controls, so it must run after InitializeComponent has
            // created them.
            InitializeComponent();
            Init();
        }

        /// <summary>
        /// Loaded from SERVICE_PUBLISH_ON_OPEN at startup. It becomes true after a successful
        /// StartWCF and false after a failed one or after StopWCF. saveWSSettings writes it back to
        /// that flag.
        /// </summary>
        private bool isPublishSuccess { get; set; }

        public string tfServiceUserValue
        {
            get
            {
                return _tfServiceUserValue;
            }
            set
            {
                if (value != _tfServiceUserValue)
                {
                    _tfServiceUserValue = value;
                    OnPropertyChanged("tfServiceUserValue");
                }
            }
        }

        public string tfServicePortValue
        {
            get
            {
                return _tfServicePortValue;
            }
            set
            {
                if (value != _tfServicePortValue)
                {
                    _tfServicePortValue = value;
                    OnPropertyChanged("tfServicePortValue");
                }
            }
        }

        public string tfServiceAddressValue
        {
            get
            {
                return _tfServiceAddressValue;
            }
            set
            {
                if (value != _tfServiceAddressValue)
                {
                    _tfServiceAddressValue = value;
                    OnPropertyChanged("tfServiceAddressValue");
                }
            }
        }

        /// <summary>
        /// The value comes from CHECK_EXCHANGE_DIR_DELAY, with a stored 0 shown as 1 by
        /// setUIExchangeSettings.
        /// </summary>
        public int spnrExchangeDirDelayValue
        {
            get
            {
                return _spnrExchangeDirDelayValue;
            }
            set
            {
                if (value != _spnrExchangeDirDelayValue)
                {
                    _spnrExchangeDirDelayValue = value;
                    OnPropertyChanged("spnrExchangeDirDelayValue");
                }
            }
        }

        public string tfExchangeDirValue
        {
            get
            {
                return _tfExchangeDirValue;
            }
            set
            {
                if (value != _tfExchangeDirValue)
                {
                    _tfExchangeDirValue = value;
                    OnPropertyChanged("tfExchangeDirValue");
                }
            }
        }

        public string LocationString
        {
            get
            {
                return @"C:/Users/devuser/Desktop/dd/download_button_disable.png";
            }
        }

        /// <summary>
        /// Order matters here. The settings object must exist before checkPublishState, and the UI
        /// is filled before the button states are computed. Auto-publishing is tried only when the
        /// Windows service is not running, which is also the only case where CheckServiceState
        /// leaves the share button enabled.
        /// </summary>
        public void Init()
        {
            settings = new LocalSettings(LocalSettings.SERVICE_SETTINGS);
            Core.Settings.ReadSettings();
            setUIExchangeSettings();
            // isServiceRunning calls isServiceSetuped itself, so the installed services are listed
            // twice on this line and again for the test below.
            CheckServiceState(isServiceSetuped(), isServiceRunning());
            if(!isServiceRunning())
                checkPublishState();
        }

         /// <summary>
         /// Returns false when the service is not installed, so Status is never read for a missing
         /// service (ServiceController throws InvalidOperationException there). Any status other
         /// than Running, such as StartPending or Paused, counts as not running.
         /// </summary>
         private bool isServiceRunning()
         {
            if (isServiceSetuped())
            {
                using (ServiceController sc = new ServiceController("FenroRia"))
                    if (sc.Status != ServiceControllerStatus.Running)
                    {
                        return false;
                    }
                    else
                        return true;
            }
            return false;
        }

        /// <summary>
        /// Проверяет был ли выполнен запуск сервера при закрытии программы
        /// </summary>
        public void checkPublishState()
        {
            settings.Load();

            // Each empty field falls back to its stored setting. User name and password then fall
            // back to literal defaults only when the stored value is null. The port box takes the
            // stored number as is, so a stored 0 shows as "0" here, whereas setUIExchangeSettings
            // maps it to 9000.
            if (this.tfServiceAddressValue == null || this.tfServiceAddressValue == "")
            {
                this.tfServiceAddressValue = SolriFen.Properties.Settings.Default.WEBSERVICE_IP;
            }

            if (this.tfServicePort.Text == null || this.tfServicePort.Text == "")
            {
                this.tfServicePort.Text = SolriFen.Properties.Settings.Default.WEBSERVICE_PORT.ToString();
            }
            if (this.tfServiceUserValue == null || this.tfServiceUserValue == "")
            {
                this.tfServiceUserValue = SolriFen.Properties.Settings.Default.WEBSERVICE_USERNAME ?? "admin";
            }
            if (this.tfServicePassword.Text == null || this.tfServicePassword.Text == "")
            {
                this.tfServicePassword.Text = SolriFen.Properties.Settings.Default.WEBSERVICE_PASSWORD ?? "123321";
            }

            // The port test passes for any numeric value, including 0. Publishing therefore
            // depends on the flag being set and the stored address being non-empty.
            if (SolriFen.Properties.Settings.Default.SERVICE_PUBLISH_ON_OPEN == true && SolriFen.Properties.Settings.Default.WEBSERVICE_IP  != "")
            {
                if(SolriFen.Properties.Settings.Default.WEBSERVICE_PORT.ToString() != "")
                {
                    StartWCF();
                    // On success, the four service buttons are disabled while the WCF host is
                    // published. The share button stays enabled so the host can be unpublished.
                    if (isPublishSuccess)
                        SetWcfServiceRunning();
                }
                    
            }
        }

        /// <summary>
        /// Maps stored values to defaults for display. An empty user name becomes "admin", an empty
        /// password a literal default, port 0 becomes "9000", an empty IP the first IPv4 address of
        /// this host, and a delay of 0 becomes 1. Only the empty string is tested for user name,
        /// password and IP, so a null value passes through unchanged.
        /// </summary>
        private void setUIExchangeSettings()
        {
            this.tfServiceUserValue = SolriFen.Properties.Settings.Default.WEBSERVICE_USERNAME == "" ? "admin" : SolriFen.Properties.Settings.Default.WEBSERVICE_USERNAME;
            this.tfServicePassword.Text = SolriFen.Properties.Settings.Default.WEBSERVICE_PASSWORD == "" ? "123321" : SolriFen.Properties.Settings.Default.WEBSERVICE_PASSWORD;
            this.tfServicePort.Text = SolriFen.Properties.Settings.Default.WEBSERVICE_PORT.ToString() == "0" ? "9000" : SolriFen.Properties.Settings.Default.WEBSERVICE_PORT.ToString();
            this.tfServiceAddressValue = SolriFen.Properties.Settings.Default.WEBSERVICE_IP == "" ? GetLocalIPAddress() : SolriFen.Properties.Settings.Default.WEBSERVICE_IP;
            this.tfExchangeDirValue = SolriFen.Properties.Settings.Default.EXTERNAL_EXCHANGE_DIR ?? "";
            this.spnrExchangeDirDelayValue = SolriFen.Properties.Settings.Default.CHECK_EXCHANGE_DIR_DELAY == 0 ? 1 : SolriFen.Properties.Settings.Default.CHECK_EXCHANGE_DIR_DELAY;
            this.cbUseExternalExchange.IsChecked = SolriFen.Properties.Settings.Default.USE_EXTERNAL_EXCHANGE;
            // isPublishSuccess is set from the stored flag so that a later saveWSSettings call
            // preserves the flag until a publish or unpublish changes it.
            this.isPublishSuccess = SolriFen.Properties.Settings.Default.SERVICE_PUBLISH_ON_OPEN;
            checkUIPublishState();
        }

        /// <summary>
        /// Проверяет был ли выполнен запуск сервера при закрытии программы. Отображает правильную кнопку
        /// </summary>
        public void checkUIPublishState()
        {
            // When App.host is null, the caption is left as defined in XAML. The Opening state
            // counts as published, so a click in that state unpublishes. Both captions must match
            // the strings compared in btnServerShare_Click exactly.
            if (App.host != null)
            {
                if(App.host.State == System.ServiceModel.CommunicationState.Opened || App.host.State == System.ServiceModel.CommunicationState.Opening)
                {
                    btnServerShare.Content = "Отменить публикацию";
                }
                else
                {
                    btnServerShare.Content = "Опубликовать";
                }
            }
        }

        /// <summary>
        /// Сохранение настроек модуля
        /// </summary>
        public void saveWSSettings()
        {
            // settings.Save runs before Int32.Parse. An empty port box throws FormatException, and
            // a value such as "99999999999" throws OverflowException. Either way LocalSettings
            // holds the new values, the application settings stay unsaved, and the error dialog is
            // shown.
            try
            {
                settings.WebServiceAddress = this.tfServiceAddressValue;
                settings.WebServicePort = this.tfServicePort.Text;
                settings.WebServiceUsername = this.tfServiceUserValue;
                settings.WebServicePassword = this.tfServicePassword.Text;
                settings.Save();

                SolriFen.Properties.Settings.Default.WEBSERVICE_USERNAME = this.tfServiceUserValue;
                SolriFen.Properties.Settings.Default.WEBSERVICE_PASSWORD = this.tfServicePassword.Text;
                SolriFen.Properties.Settings.Default.WEBSERVICE_PORT = Int32.Parse(this.tfServicePort.Text);
                SolriFen.Properties.Settings.Default.WEBSERVICE_IP = this.tfServiceAddressValue;
                SolriFen.Properties.Settings.Default.EXTERNAL_EXCHANGE_DIR = this.tfExchangeDir.Text;
                // IsChecked.Value throws InvalidOperationException if the checkbox is in its
                // indeterminate (null) state. That jumps to the outer catch before the application
                // settings are saved.
                SolriFen.Properties.Settings.Default.USE_EXTERNAL_EXCHANGE = cbUseExternalExchange.IsChecked.Value;
                SolriFen.Properties.Settings.Default.SERVICE_PUBLISH_ON_OPEN = isPublishSuccess;
                SolriFen.Properties.Settings.Default.CHECK_EXCHANGE_DIR_DELAY = this.spnrExchangeDirDelayValue;
                SolriFen.Properties.Settings.Default.EXTERNAL_EXCHANGE_DIR = this.tfExchangeDir.Text;
                SolriFen.Properties.Settings.Default.USE_EXTERNAL_EXCHANGE = this.cbUseExternalExchange.IsChecked ?? false;
                SolriFen.Properties.Settings.Default.CHECK_EXCHANGE_DIR_DELAY = this.spnrExchangeDirDelayValue;
                SolriFen.Properties.Settings.Default.SERVICE_PUBLISH_ON_OPEN = isPublishSuccess;
                SolriFen.Properties.Settings.Default.Save();

                // This has its own try so that a failure to update the delay in Core.Settings is
                // only logged. The application settings were already saved by then, so no error
                // dialog is shown.
                try
                {
                    Core.Settings.CHECK_EXCHANGE_DIR_DELAY = this.spnrExchangeDirDelayValue;
                }
                catch (Exception ex)
                {
                    Utils.SaveError("App", MethodBase.GetCurrentMethod().Name, ex.Message);
                    Console.WriteLine(ex);
                }
            }
            catch(Exception ex)
            {
                DialogManager.ShowError("Не удалось сохранить настройки", ex.Message);
                Utils.SaveError("App", MethodBase.GetCurrentMethod().Name, ex.Message);
                Console.WriteLine(ex);
            }
        }

        /// <summary>
        /// Marks typed input as handled, which rejects it, when it contains any character outside
        /// 0-9. For example, "7" is accepted and "-" or "." are rejected.
        /// </summary>
        private void NumberValidationTextBox(object sender, TextCompositionEventArgs e)
        {
            Regex regex = new Regex("[^0-9]+"); //regex that matches disallowed text
            e.Handled = regex.IsMatch(e.Text);
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        #region WCF

        /// <summary>
        /// isPublishSuccess is set to true before saveWSSettings runs, because saveWSSettings
        /// writes that field into SERVICE_PUBLISH_ON_OPEN and would otherwise reset the flag. A
        /// UriFormatException gets a dialog asking the user to check the entered data, while any
        /// other exception is logged. Both failure paths clear the flag, so the next start of the
        /// control does not try to publish again.
        /// </summary>
        public void StartWCF()
        {   
            try
            {
                WCFServiceProvider.StartWCFServer();
                DialogManager.ShowMessage("Внимание", "Публикация прошла успешно!");
                SolriFen.Properties.Settings.Default.SERVICE_PUBLISH_ON_OPEN = true;
                SolriFen.Properties.Settings.Default.Save();
                isPublishSuccess = true;
                saveWSSettings();
                checkUIPublishState();
            }
            catch (UriFormatException)
            {
                isPublishSuccess = false;
                SolriFen.Properties.Settings.Default.SERVICE_PUBLISH_ON_OPEN = false;
                SolriFen.Properties.Settings.Default.Save();
                DialogManager.ShowError("Внимание", "Не удалось опубликовать доступ для устройства!\r\nПроверьте правильность заполнения данных");
            }
            catch (Exception ex)
            {
                Utils.SaveError("App", MethodBase.GetCurrentMethod().Name, ex.Message);
                isPublishSuccess = false;
                SolriFen.Properties.Settings.Default.SERVICE_PUBLISH_ON_OPEN = false;
                SolriFen.Properties.Settings.Default.Save();
                DialogManager.ShowError("Внимание", "Не удалось опубликовать доступ для устройства!");
            }
        }

        /// <summary>
        /// There is no try block here, so exceptions from StopWCFServer reach the caller.
        /// setupInstaller calls this method, so installing or removing the service also unpublishes
        /// the WCF host.
        /// </summary>
        public void StopWCF()
        {
            WCFServiceProvider.StopWCFServer();
            // Unpublishing clears the publish-on-open flag, so the next open does not publish again.
            isPublishSuccess = false;
            SolriFen.Properties.Settings.Default.SERVICE_PUBLISH_ON_OPEN = false;
            SolriFen.Properties.Settings.Default.Save();
            checkUIPublishState();
        }

        /// <summary>
        /// Resolves this machine's host name through DNS and returns the first IPv4 address in the
        /// list, skipping IPv6 entries. If there is none, it returns Constants.DEFAULT_IP_ADDRESS.
        /// Dns.GetHostEntry can throw SocketException, and nothing here catches it.
        /// </summary>
        public string GetLocalIPAddress()
        {
            var host = Dns.GetHostEntry(Dns.GetHostName());
            foreach (var ip in host.AddressList)
            {
                if (ip.AddressFamily == AddressFamily.InterNetwork)
                {
                    return ip.ToString();
                }
            }
            return Constants.DEFAULT_IP_ADDRESS;
        }
        #endregion

        /// <summary>
        /// Keeps only digits and dots, in their original order. For example, "192.168.a1" becomes
        /// "192.168.1". Host names and IPv6 addresses therefore cannot be entered in this box.
        /// </summary>
        private void TfServiceAddress_TextChanged(object sender, TextChangedEventArgs e)
        {
            string newText = "";
            char[] allowed = { '0', '1', '2', '3', '4', '5', '6', '7', '8', '9', '.' };
            string text = tfServiceAddress.Text;
            for (int i = 0; i < text.Length; i++)
            {
                var ch = text[i];
                if (Array.IndexOf(allowed, ch) != -1)
                {
                    newText += ch;
                }
            }
            tfServiceAddress.Text = newText;
        }

        #region Service
        /// <summary>
        /// The argument " " installs the service, and " /u " removes it. Parsing the port throws on
        /// an empty box before anything is launched. Under the .NET Framework, UseShellExecute
        /// defaults to true, so the runas verb triggers an elevation prompt, and declining it makes
        /// process.Start throw.
        /// </summary>
        private void setupInstaller(string argument)
        {
            SolriFen.Properties.Settings.Default.WEBSERVICE_USERNAME = this.tfServiceUserValue;
            SolriFen.Properties.Settings.Default.WEBSERVICE_PASSWORD = this.tfServicePassword.Text;
            SolriFen.Properties.Settings.Default.WEBSERVICE_PORT = Int32.Parse(this.tfServicePort.Text);
            SolriFen.Properties.Settings.Default.WEBSERVICE_IP = this.tfServiceAddressValue;
            SolriFen.Properties.Settings.Default.Save();
            StopWCF();
            process = new Process();
            process.StartInfo.FileName = "cmd";
            process.StartInfo.Verb = "runas";
            process.EnableRaisingEvents = true;
            // The 64-bit InstallUtil is used only when both the OS and this process are 64-bit. A
            // 32-bit process on a 64-bit OS uses the 32-bit InstallUtil.
            if (Environment.Is64BitOperatingSystem && Environment.Is64BitProcess)
            {
                installUtilPath = @"C:\Windows\Microsoft.NET\Framework64\v4.0.30319\InstallUtil.exe";
            }
            else
            {
                installUtilPath = @"C:\Windows\Microsoft.NET\Framework\v4.0.30319\InstallUtil.exe";
            }
            // The service executable is taken from the application folder, whatever the current
            // working directory is.
            currentDir = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
            // From here on, serviceName holds the executable file name. Service lookups use the
            // literal "FenroRia" instead.
            serviceName = "FenroRia_Service.exe";
            // The pieces are joined with no separators, so the argument must begin and end with a
            // space. With " /u " this yields "/c <InstallUtil path> /u
            // "<dir>"\FenroRia_Service.exe". Only the directory is quoted.
            process.StartInfo.Arguments = "/c " + installUtilPath + argument + "\"" + currentDir + "\"\\" + serviceName;
            SolriFen.Properties.Settings.Default.SERVICE_PUBLISH_ON_OPEN = false;
            SolriFen.Properties.Settings.Default.Save();
            process.Start();
        }

        /// <summary>
        /// Configures the service's recovery through sc. reset= 30 clears the failure count after
        /// 30 seconds without failures, and actions= restart/5000 restarts the service 5000 ms
        /// after a failure. sc requires the space after each "=".
        /// </summary>
        private void SetFailureSettings()
        {
            process = new Process();
            process.StartInfo.FileName = "cmd";
            process.StartInfo.Verb = "runas";
            process.EnableRaisingEvents = true;
            process.StartInfo.Arguments = "/c sc failure FenroRia reset= 30 actions= restart/5000";
            process.Start();
        }


        /// <summary>
        /// Reports whether any installed service has the exact name "FenroRia". Every controller is
        /// disposed, including the one found, because only the null test on the reference is needed
        /// afterwards.
        /// </summary>
        private bool isServiceSetuped()
        {
            ServiceController[] services = ServiceController.GetServices();
            var fenroRiaService = services.FirstOrDefault(s => s.ServiceName == "FenroRia");
            foreach (ServiceController service in services)
                service.Dispose();

            if(fenroRiaService == null)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// The Set* helpers below each fix one button state. This one disables all four service
        /// buttons while the WCF host is published and does not touch the share button.
        /// </summary>
        private void SetWcfServiceRunning()
        {
            btnStartService.IsEnabled = false;
            btnDeleteService.IsEnabled = false;
            btnStopService.IsEnabled = false;
            btnInstallService.IsEnabled = false;
        }

        private void SetServiceInstalled()
        {
            btnStartService.IsEnabled = true;
            btnDeleteService.IsEnabled = true;
            btnStopService.IsEnabled = false;
            btnInstallService.IsEnabled = false;
        }

        private void SetServiceDeleted()
        {
            btnStartService.IsEnabled = false;
            btnDeleteService.IsEnabled = false;
            btnStopService.IsEnabled = false;
            btnInstallService.IsEnabled = true;
        }

        /// <summary>
        /// The share button is disabled while the service runs, which matches the rule in
        /// CheckServiceState that publishing needs a stopped service.
        /// </summary>
        private void SetServiceStarted()
        {
            btnStartService.IsEnabled = false;
            btnDeleteService.IsEnabled = false;
            btnStopService.IsEnabled = true;
            btnInstallService.IsEnabled = false;
            btnServerShare.IsEnabled = false;
        }

        private void SetServiceStopped()
        {
            btnStartService.IsEnabled = true;
            btnDeleteService.IsEnabled = true;
            btnStopService.IsEnabled = false;
            btnInstallService.IsEnabled = false;
            btnServerShare.IsEnabled = true;
        }

        /// <summary>
        /// Button states follow from the two flags. Not installed: only Install and share are
        /// enabled. Installed and stopped: Start, Delete and share. Installed and running: only
        /// Stop. The case not installed but running does not occur, because isServiceRunning
        /// returns false when the service is missing.
        /// </summary>
        private void CheckServiceState(bool isSetuped, bool isRunning)
        {
            btnStartService.IsEnabled = isSetuped && !isRunning;
            btnDeleteService.IsEnabled = isSetuped && !isRunning;
            btnStopService.IsEnabled = isSetuped && isRunning;
            btnInstallService.IsEnabled = !isSetuped && !isRunning;
            btnServerShare.IsEnabled = !isRunning;
        }

        private void BtnStartService_Click(object sender, RoutedEventArgs e)
        { 
            try
            {
                process = new Process();
                process.StartInfo.FileName = "cmd";
                process.StartInfo.Verb = "runas";
                process.StartInfo.Arguments = "/c net start FenroRia";
                process.Start();
                // The buttons switch as soon as cmd is launched, not when net start finishes. They
                // change even if the start fails; a declined elevation throws and is shown instead.
                SetServiceStarted();
            }
            catch (Exception ex)
            {
                DialogManager.ShowError("Ошибка при работе со службой", ex.Message);
                Utils.SaveError("App", MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        /// <summary>
        /// Like the start handler, the buttons switch as soon as cmd launches. Here that means
        /// Start, Delete and share are re-enabled without waiting for net stop to finish.
        /// </summary>
        private void BtnStopService_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                process = new Process();
                process.StartInfo.FileName = "cmd";
                process.StartInfo.Verb = "runas";
                process.StartInfo.Arguments = "/c net stop FenroRia";
                process.Start();
                SetServiceStopped();
            }
            catch (Exception ex)
            {
                DialogManager.ShowError("Ошибка при работе со службой", ex.Message);
                Utils.SaveError("App", MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        /// <summary>
        /// If saveWSSettings fails, it shows its own error and this handler continues.
        /// setupInstaller then parses the port again, and that exception lands in the catch below.
        /// </summary>
        private void BtnInstallService_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                saveWSSettings();
                setupInstaller(" ");
                // process.Start does not wait for InstallUtil, so the service is waited for before
                // sc failure runs, because sc failure only applies to an existing service. The UI
                // thread is blocked while it waits.
                process.WaitForExit();
                SetFailureSettings();
                SetServiceInstalled();
            }
            catch (Exception ex)
            {
                DialogManager.ShowError("Ошибка при работе со службой", ex.Message);
                Utils.SaveError("App", MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        /// <summary>
        /// Unlike install, this does not wait on the InstallUtil process. It sleeps a fixed 3000 ms
        /// on the UI thread and then shows the deleted state whatever InstallUtil's outcome.
        /// </summary>
        private void BtnDeleteService_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                setupInstaller(" /u ");
                Thread.Sleep(3000);
                SetServiceDeleted();
            }
            catch (Exception ex)
            {
                DialogManager.ShowError("Ошибка при работе со службой", ex.Message);
                Utils.SaveError("App", MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        #endregion

        /// <summary>
        /// On OK, the chosen path goes straight to the bound property and Core.Settings. The
        /// application settings get it only on the next saveWSSettings, which reads
        /// tfExchangeDir.Text.
        /// </summary>
        private void btnSelectExchangeInDir_Click(object sender, RoutedEventArgs e)
        {
            System.Windows.Forms.FolderBrowserDialog folderDialog = new System.Windows.Forms.FolderBrowserDialog();

            System.Windows.Forms.DialogResult result = folderDialog.ShowDialog();

            if (result == System.Windows.Forms.DialogResult.OK)
            {
                this.tfExchangeDirValue = folderDialog.SelectedPath;
                Core.Settings.EXTERNAL_EXCHANGE_DIR = folderDialog.SelectedPath;
            }
        }

        private void btnOpenExchangeDir_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Process.Start with a folder path opens that folder through the shell. An empty
                // or missing path throws, and the message is logged and shown.
                Process.Start(this.tfExchangeDirValue);
            }
            catch (Exception ex)
            {
                Utils.SaveError("App", MethodBase.GetCurrentMethod().Name, ex.Message);
                System.Windows.Forms.MessageBox.Show(ex.Message ?? "");
            }
        }

        private void btnSaveService_Click(object sender, RoutedEventArgs e)
        {
            saveWSSettings();
        }

        /// <summary>
        /// Settings are saved first so a publish uses the values currently on screen. The caption
        /// decides between publishing and unpublishing. After unpublishing, CheckServiceState
        /// restores the service buttons that SetWcfServiceRunning had disabled.
        /// </summary>
        private void btnServerShare_Click(object sender, RoutedEventArgs e)
        {
            saveWSSettings();
            if (btnServerShare.Content.ToString() == "Опубликовать")
            {
                StartWCF();
                if (isPublishSuccess)
                    SetWcfServiceRunning();
            }
            else if (btnServerShare.Content.ToString() == "Отменить публикацию")
            {
                StopWCF();
                CheckServiceState(isServiceSetuped(), isServiceRunning());
            }
        }
    }
}
