/*
 * Modal WPF dialog that either adds a new device or edits an existing one. Both constructors end
 * in Init, which opens the window with ShowDialog, so construction blocks until the dialog closes.
 * The save handler copies the two text fields and a local timestamp into the device and sets
 * DialogResult to true. Any other close makes Init record CANCEL. Callers read getDialogResult and
 * getDevice after the constructor returns.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using static SolriFen.Helpers.Enums;
using SolriFen.Objects;

namespace ObleRia.Forms
{
    public partial class DeviceForm : Window
    {
        private DateTime dateTime = DateTime.UtcNow.Date; // today's date
        private Device mCurrentDevice;
        DeviceDialogResult mResult;

        /// <summary>
        /// Add mode: mCurrentDevice is still null when Init runs, so Init creates a blank Device.
        /// </summary>
        public DeviceForm()
        {
            InitializeComponent();
            Init();
        }
        public DeviceForm(Device mCurrentDevice)
        {
            InitializeComponent();
            // Keeps the caller's Device, so saving changes that same object in place rather than a
            // copy.
            this.mCurrentDevice = mCurrentDevice;
            // The serial field is disabled, so saving writes back the loaded serial and only the
            // name can change.
            this.tfDeviceID.IsEnabled = false;
            this.tfDeviceID.Text = mCurrentDevice.getSN();
            this.tfDeviceName.Text = mCurrentDevice.getName();
            this.btnDeviceSave.Content = "Изменить";
            // Init must come last because it blocks in ShowDialog; the fields and caption must be
            // set before the window appears.
            Init();
        }
        /// <summary>
        /// Records the mode from whether a device exists, limits the window to 500 by 200, sets the
        /// main window as owner, then waits in ShowDialog.
        /// </summary>
        public void Init()
        {
            if (this.mCurrentDevice == null)
            {
                mCurrentDevice = new Device();
                // The result is fixed here before the dialog opens; closing the window without
                // saving reports CANCEL instead, with an empty Device.
                setDialogResult(DeviceDialogResult.ADD);
                this.MaxHeight = 200;
                this.MaxWidth = 500;
                this.Owner = Application.Current.MainWindow;
                // ShowDialog returns a nullable bool; false or null, including a title-bar close,
                // counts as cancel.
                if (this.ShowDialog() != true)
                    setDialogResult(DeviceDialogResult.CANCEL);
            }
            else
            {
                // Closing without saving reports CANCEL, with the device left unchanged.
                setDialogResult(DeviceDialogResult.UPDATE);
                this.MaxHeight = 200;
                this.MaxWidth = 500;
                this.Owner = Application.Current.MainWindow;
                if (this.ShowDialog() != true)
                    setDialogResult(DeviceDialogResult.CANCEL);
            }
        }
        private void btnDeviceSave_Click(object sender, RoutedEventArgs e)
        {
            if (getDialogResult() == DeviceDialogResult.ADD)
            {
                mCurrentDevice.setSN(this.tfDeviceID.Text);
                mCurrentDevice.setName(this.tfDeviceName.Text);
                // The timestamp is local time as text, ordered year-month-day then
                // hour:minute:second.
                mCurrentDevice.setDateLastConnection(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
            }
            else if(getDialogResult() == DeviceDialogResult.UPDATE)
            {
                mCurrentDevice.setSN(this.tfDeviceID.Text);
                mCurrentDevice.setName(this.tfDeviceName.Text);
                mCurrentDevice.setDateLastConnection(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
            }
            // A true DialogResult closes the dialog and tells Init that the device was saved.
            this.DialogResult = true;
        }

        //Проверка редактирования
        void CheckCurrentDevice()
        {
            // Picks the mode from whether a device exists, fills it from the fields, then closes
            // the dialog with a true result.
            if (mCurrentDevice == null)
            {
                mCurrentDevice = new Device();
                mCurrentDevice.setSN(this.tfDeviceID.Text);
                mCurrentDevice.setName(this.tfDeviceName.Text);
                mCurrentDevice.setDateLastConnection(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
                setDialogResult(DeviceDialogResult.ADD);
            }
            else
            {
                mCurrentDevice.setSN(this.tfDeviceID.Text);
                mCurrentDevice.setName(this.tfDeviceName.Text);
                mCurrentDevice.setDateLastConnection(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
                setDialogResult(DeviceDialogResult.UPDATE);
            }
            this.DialogResult = true;
        }

        void setDialogResult(DeviceDialogResult mResult)
        {
            this.mResult = mResult;
        }
        /// <summary>
        /// Meaningful only after the constructor returns, once Init has settled the mode.
        /// </summary>
        public DeviceDialogResult getDialogResult()
        {
            return this.mResult;
        }

        /// <summary>
        /// Not null once Init has run; check getDialogResult first before using it.
        /// </summary>
        public Device getDevice()
        {
            return this.mCurrentDevice;
        }
    }

}
