/*
 * Keeps the registered devices in one static list and stores them as an encrypted text file, one
 * device per line of ";"-separated key=value pairs. readDevicesFromFile decrypts the file and
 * parseDevicesText rebuilds the list from it, while saveDevicesToFile serializes the list through
 * getDevicesText and encrypts the text with the same key. Lookups, updates and counts all work on
 * that shared list by serial number, and checkDevicesOnDemo switches modules off when the licensed
 * device limits are exceeded.
 */
using SolriFen.Helpers;
using SolriFen.Objects;
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text;

namespace SolriFen.Core
{
   public class Devices
   {
      #region Global variables
      /// <summary>
      /// Shared by all callers and by every Devices instance; reading the file clears and refills
      /// this same list object.
      /// </summary>
      private static List<Device> devicesList = new List<Device>();
      #endregion

      #region Non-Static Functions

      /// <summary>
      /// Each construction reloads the shared list from disk, which replaces any unsaved changes.
      /// </summary>
      public Devices()
      {
         readDevicesFromFile();
      }

      public static List<Device> getDevicesList()
      {
         return devicesList;
      }

      public static void setDevicesList(List<Device> list)
      {
         devicesList = list;
      }

      /// <summary>
      /// A device whose serial already exists is neither added nor updated; the method returns true
      /// either way.
      /// </summary>
      public static bool addNewDevice(Device mDevice)
      {
         if (getDeviceBySN(mDevice.getSN()) == null)
         {
            devicesList.Add(mDevice);
         }
         return true;
      }


      /// <summary>
      /// Scans the list in order and returns the first device whose serial matches by
      /// case-sensitive ordinal comparison, or null.
      /// </summary>
      public static Device getDeviceBySN(String sn)
      {
         foreach (Device device in getDevicesList())
         {
            if (device.getSN().Equals(sn))
            {
               return device;
            }
         }
         return null;
      }

      /// <summary>
      /// When the list holds no non-null devices, getDevicesText returns null and an encrypted
      /// empty string is written, so the file still exists. Saving also fills in missing delivery
      /// and seller GUIDs on the device objects themselves. Any write or encryption failure is
      /// logged and reported as false.
      /// </summary>
      public static bool saveDevicesToFile()
      {
         try
         {
            String text = getDevicesText();
            if (text != null)
            {
               File.WriteAllText(Constants.DEVICES_FILE, Encryptor.Encrypt(Encryptor.keyDev, text));
            }
            else
            {
               File.WriteAllText(Constants.DEVICES_FILE, Encryptor.Encrypt(Encryptor.keyDev, ""));
            }
            return true;
         }
         catch (Exception e)
         {
            Utils.SaveError("App", MethodBase.GetCurrentMethod().Name, e.Message);
            return false;
         }
      }

      /// <summary>
      /// The position is a list index, such as one from getDevicePosition; an index out of range
      /// makes RemoveAt throw.
      /// </summary>
      public static void deleteDevice(int position)
      {
         devicesList.RemoveAt(position);
      }

      /// <summary>
      /// Replaces the whole stored object that has the matching serial, so the new device must
      /// carry every field that should be kept.
      /// </summary>
      public static bool updateDevice(Device mNewDevice)
      {
         int pos = getDevicePosition(mNewDevice.getSN());
         if (pos != -1)
         {
            devicesList[pos] = mNewDevice;
            return true;
         }
         else
         {
            return false;
         }
      }

      /// <summary>
      /// Returns the zero-based index of the first matching serial, or -1; for example, the second
      /// device gives 1.
      /// </summary>
      public static int getDevicePosition(String sn)
      {
         int count = 0;
         foreach (Device device in getDevicesList())
         {
            if (device.getSN().Equals(sn))
            {
               return count;
            }
            count++;
         }
         return -1;
      }

      /// <summary>
      /// If active seller or delivery devices exceed the license maximum, that module is switched
      /// off on every device, not only on the extra ones, and false is returned; a count equal to
      /// the maximum is allowed. For example, three active sellers with a maximum of two leave no
      /// seller active. Buyer activation is not checked, and the changes stay in memory until
      /// saved.
      /// </summary>
      public static bool checkDevicesOnDemo()
      {
         // isBuyersOver is set from the delivery count.
         bool isBuyersOver = false;
         bool isSellersOver = false;

         if (Devices.getCountSellerActivatedDevices() > License.getMaxCountSellerDevices())
         {
            isSellersOver = true;
         }
         if (Devices.getCountDeliveryActivatedDevices() > License.getMaxCountDeliveryDevices())
         {
            isBuyersOver = true;
         }
         
         if(isBuyersOver || isSellersOver)
         {
            foreach (Device device in getDevicesList())
            {
               if (isBuyersOver)
               {
                  device.isDeliveryActive = false;
               }
               if (isSellersOver)
               {
                  device.isSellerActive = false;
               }
            }
            return false;
         }
         else
         {
            return true;
         }        
      }

      /// <summary>
      /// Each count returns 0 when the list is null and otherwise counts the devices that have the
      /// matching flag set.
      /// </summary>
      public static int getCountBuyerActivatedDevices()
      {
         if (Devices.getDevicesList() == null)
         {
            return 0;
         }
         int count = 0;
         foreach (Device device in Devices.getDevicesList())
         {
            if (device.isBuyerActive)
            {
               count++;
            }
         }
         return count;
      }

      public static int getCountSellerActivatedDevices()
      {
         if (Devices.getDevicesList() == null)
         {
            return 0;
         }
         int count = 0;
         foreach (Device device in Devices.getDevicesList())
         {
            if (device.isSellerActive)
            {
               count++;
            }
         }
         return count;
      }

      public static int getCountDeliveryActivatedDevices()
      {
         if (Devices.getDevicesList() == null)
         {
            return 0;
         }
         int count = 0;
         foreach (Device device in Devices.getDevicesList())
         {
            if (device.isDeliveryActive)
            {
               count++;
            }
         }
         return count;
      }

      /// <summary>
      /// Returns null when no non-null device is present, otherwise one line per device ending in
      /// ";\n". IsDelivery, IsSeller and IsBuyer are written with bool.ToString, while
      /// ReportWasSended and IsNeedUploadDB are written as 1 or 0, and a null last-connection date
      /// becomes empty.
      /// </summary>
      private static String getDevicesText() {
         String result = null;
         foreach (Device device in getDevicesList()) {
            if (device == null)
               continue;
            if (result == null) {
               result = "";
            }
            // На этом этапе еще нет установленных гуид
            if (device.isDeliveryActive)
            {
               // An active module without a GUID takes the serial number as its GUID, so serial
               // "A1" is saved with GUIDDelivery=A1; this changes the device object itself.
               if (device.getGUIDDelivery() == null || device.getGUIDDelivery() == "")
               {
                  device.mGUIDDelivery = device.getSN();
               }
            }
            if (device.isSellerActive)
            {
               if (device.getGUIDSeller() == null || device.getGUIDSeller() == "")
               {
                  device.setGUIDSeller(device.getSN());
               }
            }
            // Values are written unescaped, so they must not contain ";" or a newline, because
            // parseDevicesText splits on those characters.
            result += "SN=" + device.getSN() + ";Name=" + device.getName()
               + ";GUIDDelivery=" + device.getGUIDDelivery() + ";GUIDSeller=" + device.getGUIDSeller() + ";GUIDBuyer=" + device.getGUIDBuyer() + ";IsDelivery=" + device.isDeliveryActive
               + ";IsSeller=" + device.isSellerActive + ";IsBuyer=" + device.isBuyerActive + ";ReportWasSended=" + (device.isReportWasSended() ? 1 : 0)
               + ";DateLastConnection=" + (device.getDateLastConnection()==null ? "" : device.getDateLastConnection()) + ";IsNeedUploadDB=" + (device.isNeedUploadDB ? 1 : 0) + ";UsingDb=" + device.getUsingDb() + ";"
               + "\n";
         }
         return result;
      }

      /// <summary>
      /// Leaves the list untouched when the devices file is not available. Otherwise the whole file
      /// is read as bytes, decoded with the system default encoding and decrypted with keyDev
      /// before parsing; errors are logged.
      /// </summary>
      public static void readDevicesFromFile() {
         try {
            if (!File.Exists(Constants.COMMON_DIR)) {
               Directory.CreateDirectory(Constants.COMMON_DIR);
            }
            if (!Utils.fileIsAviable(Constants.DEVICES_FILE)) {
               return;
            }
            using (FileStream fstream = File.OpenRead(Constants.DEVICES_FILE)) {
               byte[] array = new byte[fstream.Length];
               fstream.Read(array, 0, array.Length);
               String textFromFile = System.Text.Encoding.Default.GetString(array);
               //открываем файл
               parseDevicesText(Encryptor.Decrypt(Encryptor.keyDev, textFromFile));
            }
         }
         catch (Exception e) {
            Utils.SaveError("App", MethodBase.GetCurrentMethod().Name, e.Message);
            Console.WriteLine(e);
         }
      }

      private static void parseDevicesText(String mText) {
         try
         {
            String[] items = mText.Split('\n');
            if (items == null)
            {
               return;
            }
            if (getDevicesList() == null)
            {
               setDevicesList(new List<Device>());
            }
            else
            {
               getDevicesList().Clear();
            }
            foreach (String item in items)
            {
               String[] variables = item.Split(';');
               if (variables != null)
               {
                  Device newDevice = new Device();
                  for (int i = 0; i < variables.Length; i++)
                  {
                     // The split happens at the first "=" only, so values may contain "=", while
                     // segments without "=", such as the empty one after the final ";", are
                     // skipped along with unknown keys.
                     String[] pair = variables[i].Split(new[] { '=' }, 2);
                     if (pair != null && pair.Length >= 2)
                     {
                        String key = pair[0];
                        String value = pair[1];
                        if (key.Equals("SN"))
                        {
                           newDevice.setSN(value);
                        }
                        else if (key.Equals("Name"))
                        {
                           newDevice.setName(value);
                        }
                        else if (key.Equals("GUIDDelivery"))
                        {
                           newDevice.setGUIDDelivery(value);
                        }
                        else if (key.Equals("GUIDSeller"))
                        {
                           newDevice.setGUIDSeller(value);
                        }
                        else if (key.Equals("GUIDBuyer"))
                        {
                           newDevice.setGUIDBuyer(value);
                        }
                        else if (key.Equals("IsDelivery"))
                        {
                           newDevice.isDeliveryActive = Utils.stringToBool(value);
                        }
                        else if (key.Equals("IsSeller"))
                        {
                           newDevice.isSellerActive = Utils.stringToBool(value);
                        }
                        else if (key.Equals("IsBuyer"))
                        {
                           newDevice.isBuyerActive = Utils.stringToBool(value);
                        }
                        else if (key.Equals("ReportWasSended"))
                        {
                           newDevice.setReportWasSended(Utils.stringToBool(value));
                        }
                        else if (key.Equals("DateLastConnection"))
                        {
                           newDevice.setDateLastConnection(value);
                        }
                        else if (key.Equals("IsNeedUploadDB")) {
                           newDevice.setIsNeedUploadDB(Utils.stringToBool(value));
                        }
                        else if (key.Equals("UsingDb")) {
                           newDevice.setUsingDb(value);
                        }
                     }
                  }
                  // A line is kept only when it has a non-empty SN and Name, which drops the empty
                  // line after the last newline; duplicate serials are not filtered here.
                  if (newDevice.mSN != null && newDevice.mName != null && !newDevice.mSN.Equals("")
                     && !newDevice.mName.Equals(""))
                  {
                     getDevicesList().Add(newDevice);
                  }
               }
            }
         }
         catch (Exception e) {
            // A failure partway through parsing leaves the devices read so far in the list.
            Utils.SaveError("App", MethodBase.GetCurrentMethod().Name, e.Message);
         }

      }
      #endregion

   }
}
