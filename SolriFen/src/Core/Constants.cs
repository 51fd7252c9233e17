/*
 * Holds the application's version numbers and its folder and file layout as static fields, all
 * rooted at the application's base directory, so that other classes can locate their data,
 * license, database and device files.
 */
using SolriFen.Helpers;
using System;

namespace SolriFen.Core
{
   public class Constants
   {

      public static string CurrentProgramVersion = "3.0.8";
      public static int mCurrentWSVersion = 14;

      public static int GetCurrentWSVersion()
      {
         return mCurrentWSVersion;
      }

      public static string GetCurrentProgramVersion()
      {
         return CurrentProgramVersion;
      }

      /// <summary>
      /// Static initializers run in declaration order, so each path must be declared after the one
      /// it builds on; moved above CURRENT_DIR, WORK_DIR would become just "/Data".
      /// </summary>
      public static string CURRENT_DIR = AppDomain.CurrentDomain.BaseDirectory;
      public static string WORK_DIR = CURRENT_DIR + "/Data";
      public static string ERRORS_DIR = CURRENT_DIR + "/Errors";


      public static string LICENSE_DIR = WORK_DIR + "/License";
      public static string COMMON_DIR = WORK_DIR + "/Common";

      public static string DB_DIR = WORK_DIR + "/DBHelper";
      /// <summary>
      /// With dbVersion at 20 this path ends in "/DBHelper/20", so each schema version gets its own
      /// folder.
      /// </summary>
      public static string DB_CURRENT_VERSION_DIR = DB_DIR + "/" + DataBase.dbVersion;
      public static string DEVICE_DB_DIR = WORK_DIR + "/DeviceDBs";

      // LICENSE
      public static string LICENSE_FILE_NAME = "evmetro.lic";
      public static string LICENSE_FILE = LICENSE_DIR + "/" + LICENSE_FILE_NAME;

      //DEVICES
      public static string DEVICES_FILE = COMMON_DIR + "/devices.dm";
      public static string DEVICES_CONFIGURATIONS_FILE = COMMON_DIR + "/devices_configuration.dm";

      // CREATE DB
      public static string CREATE_DB_FILE = COMMON_DIR + "/createDB.sql";

      //Some temporary files
      public static string TEMP_DEVICE_FILE = COMMON_DIR + "/temp";
      public static string DEFAULT_IP_ADDRESS = "192.168.1.1";
   }
}
