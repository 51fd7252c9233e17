/*
 * Keeps one shared SqlConnection in a static field and opens it with connection strings built from
 * the application settings, or from the local database settings file when those settings are
 * incomplete. The Connect variants record the outcome in isConnectionSuccess instead of throwing,
 * while CheckConnectionToDB tests a given string asynchronously on the same shared connection.
 * Constructing a DataBase connects only when the shared connection is not already open.
 */
using SolriFen.Helpers;
using SolriFen.Properties;
using System;
using System.Data;
using System.Data.SqlClient;
using System.Reflection;
using System.Threading.Tasks;

namespace SolriFen.Core
{
   public class DataBase
   {

      #region Global variables
      /// <summary>
      /// Shared by every caller; GetConnection creates it on first use, so it is not null after
      /// that call.
      /// </summary>
      public static SqlConnection CurrentConnection;
      public static bool isConnectionSuccess = false;
      /// <summary>
      /// Also names the versioned folder in Constants.DB_CURRENT_VERSION_DIR.
      /// </summary>
      public const int dbVersion = 20;

      public LocalSettings settings;

      /// <summary>
      /// The settings field is created here but not loaded; GetConnectionstring loads its own copy.
      /// </summary>
      public DataBase()
      {
         settings = new LocalSettings(LocalSettings.DATABASE_SETTINGS);
         if (!IsConnected())
         {
            CurrentConnection = new SqlConnection();
            Connect();
         }
      }
      #endregion

      #region Static Functions
      public static string GetCurrentConnectionString()
      {
         return GetConnection().ConnectionString;
      }

      public static SqlConnection GetConnection()
      {
         if (CurrentConnection == null)
         {
            CurrentConnection = new SqlConnection();
         }
         return CurrentConnection;
      }

      /// <summary>
      /// Disconnect comes first because a SqlConnection's ConnectionString cannot be changed while
      /// it is open. On success the shared connection stays open with the new string. On failure
      /// the error is logged and false is returned, but the shared connection keeps the new string.
      /// </summary>
      public static async Task<bool> CheckConnectionToDB(String connectionString)
      {
         try
         {
            if (connectionString == "")
            {
               return false;
            }
            Disconnect();
            if (GetConnection() == null)
            {
               CurrentConnection = new SqlConnection();
            }
            GetConnection().ConnectionString = connectionString;
            await GetConnection().OpenAsync();
            if (IsConnected())
            {
               return true;
            }
            else
            {
               return false;
            }
         }
         catch (Exception e)
         {
            Utils.SaveError("App", MethodBase.GetCurrentMethod().Name, e.Message);
            return false;
         }
      }

      /// <summary>
      /// Only ConnectionState.Open counts as connected; Closed, Connecting or Broken all return
      /// false.
      /// </summary>
      public static bool IsConnected()
      {
         if (GetConnection() != null)
         {
            if (GetConnection().State == ConnectionState.Open)
            {
               return true;
            }
            else
            {
               return false;
            }
         }
         else
         {
            CurrentConnection = new SqlConnection();
            return false;
         }
      }

      /// <summary>
      /// If any of the four application settings is empty, every value comes from the local
      /// settings file instead, and there the password and database parts are added only when
      /// non-empty. For example, user "sa", address "host", port 1433, database "Shop" and no
      /// password give "UID=sa;Data Source=host,1433;MultipleActiveResultSets =
      /// true;Database=Shop".
      /// </summary>
      private static String GetConnectionstring()
      {
         if (Settings.Default.KEY_DB_USERNAME == "" || Settings.Default.KEY_DB_PASSWORD == "" || Settings.Default.KEY_DB_ADDRESS == "" || Settings.Default.KEY_DB_DBNAME == "")
         {
            LocalSettings settings = new LocalSettings(LocalSettings.DATABASE_SETTINGS);
            settings.Load();
            string sqlConnectionString = "";
            sqlConnectionString = "UID=" + settings.DataBaseUsername + ";Data Source=" + settings.DataBaseAddress + "," + settings.DataBasePort + ";MultipleActiveResultSets = true";
            if (settings.DataBasePassword != "")
            {
               sqlConnectionString = sqlConnectionString + ";PWD=" + settings.DataBasePassword;
            }
            if (settings.DataBaseSource != "")
            {
               sqlConnectionString = sqlConnectionString + ";Database=" + settings.DataBaseSource;
            }
            return sqlConnectionString;
         }
         else
         {
            if (Settings.Default.KEY_DB_DBNAME != "")
            {
               return "UID=" + Settings.Default.KEY_DB_USERNAME + ";PWD=" + Settings.Default.KEY_DB_PASSWORD + ";Data Source=" + Settings.Default.KEY_DB_ADDRESS + "," + Settings.Default.KEY_DB_PORT + ";Database=" + Settings.Default.KEY_DB_DBNAME + ";MultipleActiveResultSets=true";
            }
            else
            {
               return "UID=" + Settings.Default.KEY_DB_USERNAME + ";PWD=" + Settings.Default.KEY_DB_PASSWORD + ";Data Source=" + Settings.Default.KEY_DB_ADDRESS + "," + Settings.Default.KEY_DB_PORT + ";MultipleActiveResultSets=true";
            }
         }

      }

      /// <summary>
      /// Follows the same fallback rules but never adds a Database part, so the login's default
      /// database is used; the fallback test here does not look at the username.
      /// </summary>
      public static String GetConnectionstringWithoutDB()
      {
         if (Settings.Default.KEY_DB_PASSWORD == "" || Settings.Default.KEY_DB_ADDRESS == "" || Settings.Default.KEY_DB_DBNAME == "")
         {
            LocalSettings settings = new LocalSettings(LocalSettings.DATABASE_SETTINGS);
            settings.Load();
            string sqlConnectionString = "";
            sqlConnectionString = "UID=" + settings.DataBaseUsername + ";Data Source=" + settings.DataBaseAddress + "," + settings.DataBasePort + ";MultipleActiveResultSets = true";
            if (settings.DataBasePassword != "")
            {
               sqlConnectionString = sqlConnectionString + ";PWD=" + settings.DataBasePassword;
            }
            return sqlConnectionString;
        
         }
         else
         {
            return "UID=" + Settings.Default.KEY_DB_USERNAME + ";PWD=" + Settings.Default.KEY_DB_PASSWORD + ";Data Source=" + Settings.Default.KEY_DB_ADDRESS + "," + Settings.Default.KEY_DB_PORT + ";MultipleActiveResultSets=true";
         }
      }

     /// <summary>
     /// Failures are caught and recorded only in isConnectionSuccess, so callers must check that
     /// flag or IsConnected.
     /// </summary>
     public static void Connect()
      {
         GetConnection().ConnectionString = GetConnectionstring();
         try
         {
            GetConnection().Open();
            isConnectionSuccess = true;
         }
         catch (Exception e)
         {
            isConnectionSuccess = false;
            Console.WriteLine(e);
            return;
         }
      }

      /// <summary>
      /// Works like Connect but with a string supplied by the caller; the exception is discarded.
      /// </summary>
      public static void Connect(string connectionString)
      {
         GetConnection().ConnectionString = connectionString;
         try
         {
            GetConnection().Open();
            isConnectionSuccess = true;
         }
         catch
         {
            isConnectionSuccess = false;
            return;
         }
      }

      public static void ConnectWithoutDB()
      {
         GetConnection().ConnectionString = GetConnectionstringWithoutDB();
         try
         {
            GetConnection().Open();
            isConnectionSuccess = true;
         }
         catch
         {
            isConnectionSuccess = false;
            return;
         }
      }


      /// <summary>
      /// Close on an already closed SqlConnection does nothing, so this can be called without
      /// checking the state.
      /// </summary>
      public static void Disconnect()
      {
         GetConnection().Close();
      }
      public static void setConnectionSuccess(bool connectionCorrect)
      {
         DataBase.isConnectionSuccess = connectionCorrect;
      }
      #endregion
   }
}
