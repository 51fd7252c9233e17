/*
 * Shows and installs the licence for this computer. Construction runs Init, which makes sure the
 * licence folder and licence file exist, sets the computer identifier, reads the stored licence
 * and then fills the identifier, licence state and device-count labels. The install button lets
 * the user pick a .lic file, copies its text over the stored licence file and reads the picked
 * file; the labels are refreshed only when that succeeds. The copy button puts the identifier on
 * the clipboard.
 */
using System;
using System.IO;
using System.Reflection;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using ObleRia.Core;
using SolriFen.Helpers;
using SolriFen.Properties;

using ObleRia.Forms;
using SolriFen.Core;

namespace ObleRia.Forms
{
    /// <summary>
    /// Логика взаимодействия для Licences.xaml
    /// </summary>
    public partial class Licences : UserControl
    {
        public Licences()
        {
            InitializeComponent();
            Init();
        }
        public void Init()
        {
            // Runs first so the stored licence path has a folder and a file, possibly empty, to be
            // read now and overwritten on install.
            CreateLicenseDirectory();

            // Set before the labels are filled, since the identifier box shows DEVICE_ID; a null
            // identifier shows as empty text.
            SolriFen.Core.Core.SetUniqueComputerID();
            if (File.Exists(SolriFen.Core.Constants.LICENSE_FILE))
            {
                SolriFen.Core.License.ReadLicenseFile(SolriFen.Core.Constants.LICENSE_FILE);
            }
            SetUILicenseInfo();
        }
        private void SetUILicenseInfo()
        {
            tfDeviceID.Text = SolriFen.Core.Core.DEVICE_ID ?? "";
            // The error text is added in brackets only when it is non-empty, so state S with error
            // E reads "S (E)" and with no error just "S".
            lblCurrentLicense.Content = SolriFen.Core.License.getLicenseStateText() + (!Utils.nullOrEmpty(SolriFen.Core.License.getErrorText()) ? " (" + SolriFen.Core.License.getErrorText() + ")" : "");
            lblCountDeliveryDevices.Content = SolriFen.Core.License.getMaxCountDeliveryDevices() + "" ?? "";
            lblCountSellerDevices.Content = SolriFen.Core.License.getMaxCountSellerDevices() + "" ?? "";
        }
        private void CreateLicenseDirectory()
        {
            if (!File.Exists(SolriFen.Core.Constants.LICENSE_DIR))
            {
                Directory.CreateDirectory(SolriFen.Core.Constants.LICENSE_DIR);
            }
            if (!File.Exists(SolriFen.Core.Constants.LICENSE_FILE))
            {
                File.Create(SolriFen.Core.Constants.LICENSE_FILE).Dispose();
            }
        }
        public void btnInstallLicense_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            if (installLicense())
            {
                SetUILicenseInfo();
            }
        }
        /// <summary>
        /// Static, so it can be called outside this control. Returns true only when a file was
        /// chosen, copied and read, and false on cancel. On any exception it shows an error dialog,
        /// logs the message and returns false.
        /// </summary>
        public static bool installLicense()
        {
            try
            {
                string selectedFilename = SolriFen.Core.Constants.LICENSE_FILE_NAME;
                using (System.Windows.Forms.OpenFileDialog Dlg1 = new System.Windows.Forms.OpenFileDialog())
                {
                    Dlg1.InitialDirectory = SolriFen.Core.Constants.CURRENT_DIR;
                    Dlg1.FileName = SolriFen.Core.Constants.LICENSE_FILE_NAME;
                    Dlg1.Filter = "Licence file (*.lic)|*.lic";
                    Dlg1.FilterIndex = 2;
                    Dlg1.RestoreDirectory = true;
                    Dlg1.Multiselect = false;
                    Dlg1.Title = "Выберите лицензию";

                    if (Dlg1.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                    {
                        selectedFilename = Dlg1.FileName;
                        if (selectedFilename != null)
                        {
                            using (var fileReader = File.OpenRead(selectedFilename))
                            {
                                byte[] data = new byte[fileReader.Length];
                                fileReader.Read(data, 0, data.Length);
                                string fileContent = Encoding.Default.GetString(data);
                                fileReader.Close();
                                // The copy at the stored licence path is what Init reads on the
                                // next start; the licence in memory is read from the picked file
                                // itself just below.
                                File.WriteAllText(SolriFen.Core.Constants.LICENSE_FILE, fileContent);
                            }
                            SolriFen.Core.License.ReadLicenseFile(selectedFilename);

                            return true;
                        }
                        return false;

                    }
                    return false;
                }
            }
            catch (Exception xP)
            {
                ObleRia.Core.DialogManager.ShowError("Ошибка установки лицензии " + xP);
                Utils.SaveError("App", MethodInfo.GetCurrentMethod().Name, xP.Message);
                Console.WriteLine(xP);
                return false;
            }
        }
        private void btnCopyID_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // WinForms Clipboard.SetText throws for null or empty text, so an empty identifier
                // ends in the catch below, as does a failure to reach the clipboard.
                System.Windows.Forms.Clipboard.SetText(tfDeviceID.Text);
            }
            catch (Exception xP)
            {
                Console.WriteLine(xP);
                ObleRia.Core.DialogManager.ShowError("Не удалось скопировать идентификатор", xP.Message);
                Utils.SaveError("App", MethodInfo.GetCurrentMethod().Name, xP.Message);
            }

        }
    }
}
