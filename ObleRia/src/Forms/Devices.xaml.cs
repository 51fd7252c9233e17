/*
 * Hosts the device grid and keeps per-role activation counters in line with licence limits.
 * FillDeviceTable reads the licence maxima, counts the devices active for delivery and for mobile
 * trade, clears any flag beyond the limit, and rebinds the grid. The handlers for checking,
 * adding, editing, deleting and the upload mark write changes through SolriFen.Core.Devices and
 * its file, then rebuild the grid. The grid's row index is used directly as an index into
 * SolriFen.Core.Devices.getDevicesList(), so the rows must stay in the same order as that list.
 * Every title refresh depends on the counters that the last FillDeviceTable computed.
 */
using ObleRia.Core;
using SolriFen.Core;
using SolriFen.Helpers;
using SolriFen.Objects;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace ObleRia.Forms
{
    /// <summary>
    /// Логика взаимодействия для Devices.xaml
    /// </summary>
    public partial class Devices : UserControl, INotifyPropertyChanged
    {
        /// <summary>
        /// Backing fields for the bound properties below. Each setter raises PropertyChanged only
        /// when the value actually differs.
        /// </summary>
        private string _DeliveryDevicesHeader;
        private string _titleMaxSellerDevices;
        private string _titleMaxDeliveryDevices;
        private int _currentSellerDevices;
        private int _currentDeliveryDevices;
        private int _downloadButtonImage;

        public string mSN { get; set; }
        public string mName { get; set; }
        public bool isDeliveryActive { get; set; }
        public bool isSellerActive { get; set; }
        public string imageType { get; set; }
        public Device SelectedDevice { get; set; }
        public Device CurrentDevice { get; set; }

        public string DeliveryDevicesHeader
        {
            get { return _DeliveryDevicesHeader; }
            set
            {
                if (_DeliveryDevicesHeader != value)
                {
                    _DeliveryDevicesHeader = value;
                    OnPropertyChanged("DeliveryDevicesHeader");
                }
            }
        }

        /// <summary>
        /// Licence limits, loaded in FillDeviceTable. These are plain auto-properties, so changing
        /// them alone does not update the bindings; the title strings carry them to the UI.
        /// </summary>
        public int maxSellerDevices { get; set; }
        public int maxDeliveryDevices { get; set; }

        public string titleMaxSellerDevices
        {
            get { return _titleMaxSellerDevices; }
            set
            {
                if (_titleMaxSellerDevices != value)
                {
                    _titleMaxSellerDevices = value;
                    OnPropertyChanged("titleMaxSellerDevices");
                }
            }
        }

        public string titleMaxDeliveryDevices
        {
            get { return _titleMaxDeliveryDevices; }
            set
            {
                if (_titleMaxDeliveryDevices != value)
                {
                    _titleMaxDeliveryDevices = value;
                    OnPropertyChanged("titleMaxDeliveryDevices");
                }
            }
        }

        /// <summary>
        /// Number of devices currently counted as active for mobile trade. FillDeviceTable resets
        /// it and recounts it, never going above maxSellerDevices. The delete handlers decrement it
        /// directly.
        /// </summary>
        public int currentSellerDevices
        {
            get { return _currentSellerDevices; }
            set
            {
                if (_currentSellerDevices != value)
                {
                    _currentSellerDevices = value;
                    OnPropertyChanged("currentSellerDevices");
                }
            }
        }

        public int currentDeliveryDevices
        {
            get { return _currentDeliveryDevices; }
            set
            {
                if (_currentDeliveryDevices != value)
                {
                    _currentDeliveryDevices = value;
                    OnPropertyChanged("currentDeliveryDevices");
                }
            }
        }

        public int downloadButtonImage
        {
            get { return _downloadButtonImage; }
            set
            {
                if (_downloadButtonImage != value)
                {
                    _downloadButtonImage = value;
                    OnPropertyChanged("downloadButtonImage");
                }
            }
        }

        /// <summary>
        /// Init must run after InitializeComponent because FillDeviceTable writes to
        /// DevicesDataGrid.
        /// </summary>
        public Devices()
        {
            InitializeComponent();
            Init();
        }

        public void Init()
        {
            // FillDeviceTable runs before SetDevicesUI so the titles are built from freshly
            // computed counters and limits.
            SolriFen.Core.Devices.readDevicesFromFile();
            FillDeviceTable();
            SetDevicesUI();
        }

        private void SetDevicesUI()
        {
            // Builds the titles from this control's own counters, for example "Доставка 2/5".
            // PropertyChanged is raised again below so bindings refresh even when the text has not
            // changed, since the setters skip unchanged values.
            titleMaxDeliveryDevices = "Доставка " + currentDeliveryDevices + "/" + maxDeliveryDevices;
            titleMaxSellerDevices = "Моб. торговля " + currentSellerDevices + "/" + maxSellerDevices;
            OnPropertyChanged("titleMaxDeliveryDevices");
            OnPropertyChanged("titleMaxSellerDevices");
        }

        private void SetDevicesUIFromDevices()
        {
            // Unlike SetDevicesUI, this takes the active counts from SolriFen.Core.Devices rather
            // than from this control's counters. It therefore reflects the stored list right after
            // a save.
            titleMaxDeliveryDevices = "Доставка " + SolriFen.Core.Devices.getCountDeliveryActivatedDevices() + "/" + maxDeliveryDevices;
            titleMaxSellerDevices = "Моб. торговля " + SolriFen.Core.Devices.getCountSellerActivatedDevices() + "/" + maxSellerDevices;
            OnPropertyChanged("titleMaxDeliveryDevices");
            OnPropertyChanged("titleMaxSellerDevices");
        }

        /// <summary>
        /// The check compares the counter from the last FillDeviceTable with the limit; the counter
        /// is not incremented here. If it is over the limit, only a message is shown and nothing is
        /// saved.
        /// </summary>
        private void OnCheckedDelivery(object sender, RoutedEventArgs e)
        {
            if (currentDeliveryDevices <= maxDeliveryDevices)
            {
                // This title is replaced almost at once by SetDevicesUIFromDevices, which rewrites
                // both titles from the stored counts.
                titleMaxDeliveryDevices = $"Доставка {currentDeliveryDevices}/{maxDeliveryDevices}";
                SaveDevices();
                SetDevicesUIFromDevices();
                return;
            }
            DialogManager.ShowMessage("Превышено допустимое количество устройств",
                $"Максимальное количество устройств для доставки: {maxDeliveryDevices}");
        }

        /// <summary>
        /// Unchecking needs no limit check. It saves, then rebuilds both titles from the stored
        /// counts.
        /// </summary>
        private void OnUnCheckedDelivery(object sender, RoutedEventArgs e)
        {
            titleMaxDeliveryDevices = $"Доставка {currentDeliveryDevices}/{maxDeliveryDevices}";
            SaveDevices();
            SetDevicesUIFromDevices();
        }

        /// <summary>
        /// Same flow as OnCheckedDelivery, but against the mobile-trade counter and limit.
        /// </summary>
        private void OnCheckedSeller(object sender, RoutedEventArgs e)
        {
            if (currentSellerDevices <= maxSellerDevices)
            {
                titleMaxSellerDevices = $"Моб. торговля {currentSellerDevices}/{maxSellerDevices}";
                SaveDevices();
                SetDevicesUIFromDevices();
                return;
            }
            DialogManager.ShowMessage("Превышено допустимое количество устройств",
                "Максимальное количество устройств для мобильной торговли: " + maxSellerDevices);
        }

        private void OnUnCheckedSeller(object sender, RoutedEventArgs e)
        {
            titleMaxSellerDevices = $"Моб. торговля {currentSellerDevices}/{maxSellerDevices}";
            SaveDevices();
            SetDevicesUIFromDevices();
        }

        private void ClearListDevices()
        {
            DevicesDataGrid.ItemsSource = null;
        }

        /// <summary>
        /// Save failures are shown and logged but not rethrown, so the check, uncheck and upload
        /// handlers carry on and refresh their titles even if the write failed.
        /// </summary>
        private void SaveDevices()
        {
            try
            {
                SolriFen.Core.Devices.saveDevicesToFile();
            }
            catch (Exception ex)
            {
                DialogManager.ShowError(ex.Message);
                Utils.SaveError("App", MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        /// <summary>
        /// A null device opens an empty form for adding; otherwise the form is opened for editing
        /// that device. The result is applied only when the returned device has both a serial
        /// number and a name, and the local list changes only after the EvdeTec call returns true.
        /// </summary>
        public void ShowDeviceForm(Device mDevice)
        {
            try
            {
                DeviceForm deviceForm;
                if (mDevice == null)
                    deviceForm = new DeviceForm();
                else
                    deviceForm = new DeviceForm(mDevice);

                Device device = deviceForm.getDevice();
                if (device.getSN() != null && device.getName() != null)
                {
                    if (deviceForm.getDialogResult() == Enums.DeviceDialogResult.ADD)
                    {
                        // The wait cursor is shown during the remote call. The finally block puts
                        // the arrow cursor back even when the form or the remote call throws.
                        using (Mouse.OverrideCursor = Cursors.Wait)
                        {
                            Device newDevice = deviceForm.getDevice();
                            if (new EvdeTec().AddDevice(newDevice.getSN(), newDevice.getName()))
                                SolriFen.Core.Devices.addNewDevice(newDevice);
                        }
                        Mouse.OverrideCursor = Cursors.Arrow;
                    }
                    else if (deviceForm.getDialogResult() == Enums.DeviceDialogResult.UPDATE)
                    {
                        using (Mouse.OverrideCursor = Cursors.Wait)
                        {
                            device = deviceForm.getDevice();
                            if (new EvdeTec().UpdateDevice(device.getSN(), device.getName()))
                                SolriFen.Core.Devices.updateDevice(device);
                        }
                    }
                    // The grid is refreshed before saving, and the save here goes straight to
                    // saveDevicesToFile instead of SaveDevices. A write failure is therefore
                    // reported through this method's own catch block.
                    UpdateListDevices();
                    SolriFen.Core.Devices.saveDevicesToFile();
                }
                Mouse.OverrideCursor = Cursors.Arrow;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
                DialogManager.ShowError("Ошибка при работе с устройствами", ex.Message ?? "");
                Utils.SaveError("App", MethodBase.GetCurrentMethod().Name, ex.Message);
            }
            finally
            {
                Mouse.OverrideCursor = Cursors.Arrow;
            }
        }

        private void UpdateListDevices()
        {
            FillDeviceTable();
        }

        /// <summary>
        /// Rebuilds counters and grid rows from the shared device list. It takes the computer ID
        /// and reads the licence first, because the maximum counts are then read from License.
        /// </summary>
        public void FillDeviceTable()
        {
            SolriFen.Core.Core.SetUniqueComputerID();
            SolriFen.Core.License.ReadLicenseFile(SolriFen.Core.Constants.LICENSE_FILE);

            List<Device> devices = SolriFen.Core.Devices.getDevicesList();
            if (devices == null || devices.Count == 0)
                SolriFen.Core.Devices.readDevicesFromFile();

            maxSellerDevices = SolriFen.Core.License.getMaxCountSellerDevices();
            maxDeliveryDevices = SolriFen.Core.License.getMaxCountDeliveryDevices();
            currentSellerDevices = 0;
            currentDeliveryDevices = 0;

            // Drops entries that lack a serial number or a name. Walking backward keeps RemoveAt
            // from shifting the indices that are still to be visited.
            for (int i = devices.Count - 1; i >= 0; i--)
            {
                if (devices[i].getSN() == null || devices[i].getName() == null)
                    devices.RemoveAt(i);
            }

            ObservableCollection<Device> items = new ObservableCollection<Device>();
            foreach (Device device in devices)
            {
                // Caps activation in list order. With maxSellerDevices = 2 and three seller-active
                // devices, the first two are counted and the third has isSellerActive set to
                // false. That change sits on the Device object, so the next save keeps it.
                if (device.isSellerActive && currentSellerDevices < maxSellerDevices)
                    currentSellerDevices++;
                else
                    device.isSellerActive = false;

                if (device.isDeliveryActive && currentDeliveryDevices < maxDeliveryDevices)
                    currentDeliveryDevices++;
                else
                    device.isDeliveryActive = false;

                // Devices marked for a database upload get the highlight colour; all others stay
                // white.
                device.BgBrush = device.isNeedUploadDB ? "#f55c25" : "#ffffff";
                items.Add(device);
            }

            // Clearing ItemsSource first makes the grid rebind completely to the new collection.
            DevicesDataGrid.ItemsSource = null;
            DevicesDataGrid.ItemsSource = items;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// CallerMemberName lets a property setter call this without naming itself.
        /// </summary>
        public void OnPropertyChanged([CallerMemberName] string prop = "")
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(prop));
        }

        /// <summary>
        /// Passing a null property name tells WPF bindings that every property of this object has
        /// changed.
        /// </summary>
        private void NotifyAllPropertiesHaveChanged()
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(null));
        }

        /// <summary>
        /// Rereads the devices and the licence, updates the titles from the current counters, then
        /// rebuilds the grid. FillDeviceTable recomputes those counters without redrawing the
        /// titles.
        /// </summary>
        private void btnUpdateDeviceList_Click(object sender, RoutedEventArgs e)
        {
            using (Mouse.OverrideCursor = Cursors.Wait)
            {
                SolriFen.Core.Devices.readDevicesFromFile();
                SolriFen.Core.License.ReadLicenseFile(SolriFen.Core.Constants.LICENSE_FILE);
                SetDevicesUI();
                ClearListDevices();
                UpdateListDevices();
            }
            Mouse.OverrideCursor = Cursors.Arrow;
        }

        /// <summary>
        /// Deletes the selected device. For a device with a serial number, the remote delete must
        /// succeed first; a device with an empty serial number is removed only locally. Either way,
        /// the list is reloaded and the grid rebuilt afterwards.
        /// </summary>
        private void btnMainDeleteDevice_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (DevicesDataGrid.SelectedItem == null)
                    return;

                using (Mouse.OverrideCursor = Cursors.Wait)
                {
                    SolriFen.Core.Devices.readDevicesFromFile();
                    List<Device> devices = SolriFen.Core.Devices.getDevicesList();
                    // The grid's SelectedIndex is used to index the freshly read list, which
                    // relies on the grid rows being in list order.
                    int index = DevicesDataGrid.SelectedIndex;
                    string sn = devices[index].getSN();

                    if (sn != null && sn != "")
                    {
                        if (new EvdeTec().DeleteDevice(sn))
                        {
                            // If the deleted device was active in a role, that role's counter is
                            // lowered so the title drops by one before the list is rebuilt.
                            if (devices[index].isDeliveryActive)
                            {
                                currentDeliveryDevices--;
                                SetDevicesUI();
                            }
                            if (devices[index].isSellerActive)
                            {
                                currentSellerDevices--;
                                SetDevicesUI();
                            }
                            SolriFen.Core.Devices.deleteDevice(index);
                            SetDevicesUI();
                            SolriFen.Core.Devices.saveDevicesToFile();
                            UpdateListDevices();
                        }
                    }
                    else
                    {
                        SolriFen.Core.Devices.deleteDevice(index);
                        UpdateListDevices();
                        SolriFen.Core.Devices.saveDevicesToFile();
                    }
                }

                SolriFen.Core.Devices.readDevicesFromFile();
                ClearListDevices();
                UpdateListDevices();
            }
            catch (Exception ex)
            {
                DialogManager.ShowError("Ошибка при работе с устройствами", ex.Message ?? "");
                Utils.SaveError("App", MethodBase.GetCurrentMethod().Name, ex.Message);
            }
            finally
            {
                Mouse.OverrideCursor = Cursors.Arrow;
            }
        }

        /// <summary>
        /// Handles the Delete key with the same steps as btnMainDeleteDevice_Click, but without the
        /// wait cursor or a finally block.
        /// </summary>
        private void DataGrid_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                if (DevicesDataGrid.SelectedItem == null)
                    return;

                if (e.Key == Key.Delete)
                {
                    SolriFen.Core.Devices.readDevicesFromFile();
                    List<Device> devices = SolriFen.Core.Devices.getDevicesList();
                    int index = DevicesDataGrid.SelectedIndex;
                    string sn = devices[index].getSN();

                    if (sn != null && sn != "")
                    {
                        if (new EvdeTec().DeleteDevice(sn))
                        {
                            if (devices[index].isDeliveryActive)
                            {
                                currentDeliveryDevices--;
                                SetDevicesUI();
                            }
                            if (devices[index].isSellerActive)
                            {
                                currentSellerDevices--;
                                SetDevicesUI();
                            }
                            SolriFen.Core.Devices.deleteDevice(index);
                            SetDevicesUI();
                            SolriFen.Core.Devices.saveDevicesToFile();
                            UpdateListDevices();
                        }
                    }
                    else
                    {
                        SolriFen.Core.Devices.deleteDevice(index);
                        UpdateListDevices();
                        SolriFen.Core.Devices.saveDevicesToFile();
                    }

                    SolriFen.Core.Devices.readDevicesFromFile();
                    ClearListDevices();
                    UpdateListDevices();
                }
            }
            catch (Exception ex)
            {
                DialogManager.ShowError("Ошибка при работе с устройствами", ex.Message ?? "");
                Utils.SaveError("App", MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        /// <summary>
        /// The device is looked up by the grid's selected index in the shared list. After the form
        /// closes, the list is reloaded from the file and the grid rebuilt.
        /// </summary>
        private void btnMainChangeDevice_Click(object sender, RoutedEventArgs e)
        {
            if (DevicesDataGrid.SelectedItem == null)
                return;

            ShowDeviceForm(SolriFen.Core.Devices.getDevicesList()[DevicesDataGrid.SelectedIndex]);
            SolriFen.Core.Devices.readDevicesFromFile();
            ClearListDevices();
            UpdateListDevices();
        }

        /// <summary>
        /// Opens the form in add mode, then reloads the list and rebuilds the grid.
        /// </summary>
        private void btnMainAddDevice_Click(object sender, RoutedEventArgs e)
        {
            ShowDeviceForm(null);
            SolriFen.Core.Devices.readDevicesFromFile();
            ClearListDevices();
            UpdateListDevices();
        }

        /// <summary>
        /// A cell selection in the "Доставка" or "Моб. торговля" column is cleared and focus moves
        /// to the add button, so clicks on those columns leave no selected cells.
        /// </summary>
        private void DevicesDataGrid_SelectedCellsChanged(object sender, SelectedCellsChangedEventArgs e)
        {
            if (DevicesDataGrid.CurrentColumn != null)
            {
                if (DevicesDataGrid.CurrentColumn.Header.ToString() == "Доставка" ||
                    DevicesDataGrid.CurrentColumn.Header.ToString() == "Моб. торговля")
                {
                    DevicesDataGrid.UnselectAllCells();
                    btnMainAddDevice.Focus();
                }
            }
        }

        /// <summary>
        /// IndexOf returns -1 when there is no current item, and then no form is opened.
        /// </summary>
        private void Row_DoubleClick(object sender, MouseButtonEventArgs e)
        {
            int index = DevicesDataGrid.Items.IndexOf(DevicesDataGrid.CurrentItem);
            if (index == -1)
                return;

            ShowDeviceForm(SolriFen.Core.Devices.getDevicesList()[index]);
            SolriFen.Core.Devices.readDevicesFromFile();
            ClearListDevices();
            UpdateListDevices();
        }

        /// <summary>
        /// The clicked image's DataContext is the row's Device. Clearing the upload mark needs a
        /// yes in the confirmation dialog, while setting it needs none. Either way, the list is
        /// saved and the grid rebuilt so the row colour changes.
        /// </summary>
        private void UploadDb_Click(object sender, MouseEventArgs e)
        {
            object context = ((System.Windows.Controls.Image)sender).DataContext;
            if (context == null)
                return;

            Device device = (Device)context;
            if (device.isNeedUploadDB)
            {
                if (DialogManager.showYesNoDialog("Внимание", "Не выгружать базу данных с терминала " + device.getName() + "?"))
                {
                    device.isNeedUploadDB = false;
                    SaveDevices();
                    FillDeviceTable();
                }
            }
            else
            {
                device.isNeedUploadDB = true;
                SaveDevices();
                FillDeviceTable();
                DialogManager.ShowMessage("Внимание",
                    "База данных будет выгружена с терминала " + device.getName() + " при первой синхронизации с сервером.", 10);
            }
        }
    }
}
