/*
 * Answers device checks for the web service and sets a machine identifier. Devices are looked up
 * by serial number in the shared Devices list; the delivery check reloads that list from the
 * encrypted devices file first, while the seller check uses whatever is already loaded. Each check
 * compares the stored module GUID with the one sent and returns a CheckDeliverySellerDevice state,
 * and delivery answers also carry the database name. SetUniqueComputerID fills the static
 * DEVICE_ID according to the operating-system type.
 */
using SolriFen.Entities;
using SolriFen.Helpers;
using SolriFen.Objects;
using SolriFen.Properties;
using System;
using System.Runtime.Remoting.Contexts;
using System.Data.SqlClient;
using System.Runtime.InteropServices;
using System.Security.Policy;
using System.Reflection;

namespace SolriFen.Core
{
   public class Core
   {
      #region Global variables

      /// <summary>
      /// Holds "DEFAULT_ID" until SetUniqueComputerID overwrites it.
      /// </summary>
      public static string DEVICE_ID = "DEFAULT_ID";

      #endregion
      #region Static Functions

      /// <summary>
      /// WORK_DIR is checked before the folders nested under it.
      /// </summary>
      public static void CheckDirs()
      {
         Utils.checkDirectory(Constants.WORK_DIR);
         Utils.checkDirectory(Constants.COMMON_DIR);
         Utils.checkDirectory(Constants.LICENSE_DIR);
         Utils.checkDirectory(Constants.ERRORS_DIR);
         Utils.checkDirectory(Constants.DB_DIR);
         Utils.checkDirectory(Constants.DEVICE_DB_DIR);
      }

      /// <summary>
      /// Works as a two-step handshake: a call with an empty GUID returns the stored delivery GUID,
      /// and a later call carrying that GUID is accepted when it matches exactly. An unknown serial
      /// throws before the try block, so the caller gets the exception itself rather than a
      /// STATE_ERROR result.
      /// </summary>
      public static CheckDeliverySellerDevice CheckWSDeliveryDevice(String mDeviceSN, String mDeviceGUID)
      {
         Devices.readDevicesFromFile();
         Device device = Devices.getDeviceBySN(mDeviceSN);
         if (device == null)
         {
            throw new Exception("Устройство не зарегистрировано!");
         }
         try
         {
            // A device that is not activated for delivery, or has no delivery GUID yet, is refused
            // before any GUID comparison.
            if (!device.isDeliveryActive || Utils.nullOrEmpty(device.getGUIDDelivery()))
            {
               return new CheckDeliverySellerDevice
               {
                  State = Device.STATE_ERROR_MODULE_NOT_ACTIVATED,
                  Message = "Устройство не зарегистрировано на модуль доставки!",
                  Guid = null
               };
            }
            if (Utils.nullOrEmpty(mDeviceGUID))
            {
               // ОТПРАВКА GUID
               string selected_db = Settings.Default.KEY_DB_DBNAME;
               // The database name comes from the application settings and falls back to the
               // locally saved database settings file when that setting is empty.
               if (Settings.Default.KEY_DB_DBNAME == "")
               {
                  LocalSettings settings = new LocalSettings(LocalSettings.DATABASE_SETTINGS);
                  settings.Load();
                  selected_db = settings.DataBaseSource;
               }
               return new CheckDeliverySellerDevice
               {
                  State = Device.STATE_OK_GUID_SENDED,
                  Message = "OK",
                  Guid = device.getGUIDDelivery(),
                  DataBase = selected_db
               };
            }
            else
            {
               // The comparison is ordinal and case-sensitive, so a GUID that differs only in
               // letter case is rejected.
               if (!device.getGUIDDelivery().Equals(mDeviceGUID))
               {
                  return new CheckDeliverySellerDevice
                  {
                     State = Device.STATE_ERROR_GUID_NOT_VALID,
                     Message = "ERROR",
                     Guid = null
                  };
               }
               else
               {
                  // ВОЗВРАТ БД
                  string selected_db = Settings.Default.KEY_DB_DBNAME;
                  if (Settings.Default.KEY_DB_DBNAME == "")
                  {
                     LocalSettings settings = new LocalSettings(LocalSettings.DATABASE_SETTINGS);
                     settings.Load();
                     selected_db = settings.DataBaseSource;
                  }
                  // When the GUID matches, the answer carries no GUID, only the confirmed state
                  // and the database name.
                  return new CheckDeliverySellerDevice
                  {
                     State = Device.STATE_OK_GUID_CORRECT,
                     Message = "OK",
                     Guid = null,
                     DataBase = selected_db
                  };
               }
            }
         }
         catch (Exception e)
         {
            // Any failure inside the checks is logged and reported as STATE_ERROR with Guid set to
            // "ERROR" instead of propagating.
            Utils.SaveWSError(MethodBase.GetCurrentMethod().Name, e.Message);
            return new CheckDeliverySellerDevice()
            {
               State = Device.STATE_ERROR,
               Message = "ERROR",
               Guid = "ERROR"
            };
         }
      }

      /// <summary>
      /// Runs the same handshake for the seller module, but it does not reload the devices file and
      /// returns no database name.
      /// </summary>
      public static CheckDeliverySellerDevice CheckWSSellerDevice(String mDeviceSN, String mDeviceGUID)
      {
         Device device = Devices.getDeviceBySN(mDeviceSN);
         if (device == null)
         {
            throw new Exception("Устройство не зарегистрировано!");
         }
         try
         {
            if (!device.isSellerActive || Utils.nullOrEmpty(device.getGUIDSeller()))
            {
               return new CheckDeliverySellerDevice()
               {
                  State = Device.STATE_ERROR_MODULE_NOT_ACTIVATED,
                  Message = "Устройство не зарегистрировано на модуль мобильной торговли!",
                  Guid = null
               };
            }
            if (Utils.nullOrEmpty(mDeviceGUID))
            {
               // ОТПРАВКА GUID
               return new CheckDeliverySellerDevice
               {
                  State = Device.STATE_OK_GUID_SENDED,
                  Message = "OK",
                  Guid = device.getGUIDSeller(),
               };
            }
            else
            {
               if (!device.getGUIDSeller().Equals(mDeviceGUID))
               {
                  return new CheckDeliverySellerDevice
                  {
                     State = Device.STATE_ERROR_GUID_NOT_VALID,
                     Message = "ERROR",
                     Guid = null
                  };
               }
               else
               {
                  return new CheckDeliverySellerDevice
                  {
                     State = Device.STATE_OK_GUID_CORRECT,
                     Message = "OK",
                     Guid = null
                  };
               }
            }
         }
         catch (Exception e)
         {
            // The exception goes to the console as well as to the web-service error log.
            Console.WriteLine(e);
            Utils.SaveWSError(MethodBase.GetCurrentMethod().Name, e.Message);
            return new CheckDeliverySellerDevice
            {
               State = Device.STATE_ERROR,
               Message = "ERROR",
               Guid = "ERROR"
            };
         }
      }

      public static CheckDeliverySellerDevice IsVersionSupportRest(String mDeviceSN, String version)
      {
         Device device = Devices.getDeviceBySN(mDeviceSN);
         return new CheckDeliverySellerDevice
         {
            State = Device.STATE_OK_GUID_CORRECT,
            Message = "OK",
            Guid = null
         };
      }

      /// <summary>
      /// DEVICE_ID is reset first, so on macOS, or when the Windows lookup throws, it stays
      /// "DEFAULT_ID"; Linux and other systems get their own marker values.
      /// </summary>
      public static void SetUniqueComputerID() {
         DEVICE_ID = "DEFAULT_ID";
         try
         {
            Enums.OSType osType = PCInfo.getOperatingSystemType();
            switch (osType) {
               case Enums.OSType.Windows:
                  DEVICE_ID = PCInfo.getUniqueComputerID_Windows();
                  break;
               case Enums.OSType.MacOS:
                  break;
               case Enums.OSType.Linux:
                  DEVICE_ID = "DEFAULT_ID_IS_LINUX_NOT_SUPPORTED_OS";
                  break;
               default:
                  DEVICE_ID = "DEFAULT_ID_NOT_SUPPORTED_OS";
                  break;
            }
            // Two specific identifiers, matched ignoring case, are replaced with "LOCKED_ID".
            if (DEVICE_ID.Equals("WINE7B66308B627451E7CDD2516A839CD74", StringComparison.InvariantCultureIgnoreCase) || DEVICE_ID.Equals("WINFB026E9A486B24C3F04D5040151EE222", StringComparison.InvariantCultureIgnoreCase))
            {
               DEVICE_ID = "LOCKED_ID";
            }
         }
         catch (Exception e) {
            Utils.SaveError("App", MethodBase.GetCurrentMethod().Name, e.Message);
            Console.WriteLine(e);
         }
      }

      /// <summary>
      /// Builds flat key=value text; for example state "1", message "OK" and guid "abc" give
      /// "STATE=1;MESSAGE=OK;GUID=abc", and a null part becomes empty.
      /// </summary>
      private static string GetDeviceStateMessage(string mState, string mMessage, string mGuid)
      {
         return "STATE=" + mState + ";MESSAGE=" + mMessage + ";GUID=" + mGuid;
      }

      #endregion


   }


}
