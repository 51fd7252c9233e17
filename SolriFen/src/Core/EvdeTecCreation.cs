 using System;
 using System.Data.SqlClient;

 using SolriFen.Helpers;
 using SolriFen.Objects;
 using SolriFen.Properties;
 namespace SolriFen.Core
 {
     /// <summary>
     /// Part of EvdeTec.
     /// Класс для работы с БД (хранимые процедуры, запросы, подключения)
     /// Обёртка.
     /// </summary>
     public partial class EvdeTec
     {
        /// <summary>
        /// Попытка подключиться к текущей БД
        /// </summary>
        /// <returns>bool</returns>
        public static bool tryConnectToDB()
        {
            try
            {
                // GetConnection may throw when the server cannot be reached. Any exception becomes
                // false and is only written to the console.
                SqlConnection conn = DataBase.GetConnection(); // пытаемся подключиться
                return (conn != null);
            }
            catch (Exception exception) // если не получилось подключиться
            {
                Console.WriteLine(exception);
                return false;
            }
        }

        /// <summary>
        /// Создание новой БД
        /// </summary>
        /// <param name="name">Имя БД</param>
        /// <param name="script">Скрипт создания БД</param>
        /// <returns>bool</returns>
        public static Boolean createNewDB(string name, string script)
        {
            // Connects to the server without a database, because the database named here does not
            // exist yet.
            if (!DataBase.IsConnected())
            {
                DataBase.ConnectWithoutDB();
            }

            SqlConnection conn = DataBase.GetConnection();
            // Each closing bracket is doubled so the name stays one bracketed identifier: a]b
            // becomes [a]]b].
            SqlCommand cmdCreate = new SqlCommand("CREATE DATABASE [" + name.Replace("]", "]]") + "]", conn);
            SqlDataReader reader = cmdCreate.ExecuteReader();
            // The new name is stored in both settings stores before reconnecting, so the following
            // Connect opens the new database rather than the old one.
            LocalSettings settings = new LocalSettings(LocalSettings.DATABASE_SETTINGS);
            settings.Load();
            settings.DataBaseSource = name;
            settings.Save();           
            Settings.Default.KEY_DB_DBNAME = name;
            Settings.Default.Save();
            DataBase.Disconnect();
            // Clearing CurrentConnection makes Connect build a fresh connection that uses the new
            // database name.
            DataBase.CurrentConnection = null;
            DataBase.Connect();
            conn = DataBase.GetConnection();
            // The script is split on lines that hold only GO, because GO is a batch separator for
            // client tools, not a T-SQL statement. The split is case-sensitive.
            string[] sqlCommands = System.Text.RegularExpressions.Regex.Split(script, @"^\s*GO\s*$", System.Text.RegularExpressions.RegexOptions.Multiline);
            foreach (string tSQL in sqlCommands)
            {
                // Empty pieces, such as those between two separators in a row, are skipped.
                if (!Utils.nullOrEmpty(tSQL))
                {
                    SqlCommand cmd = new SqlCommand(tSQL, conn);
                    reader = cmd.ExecuteReader();
                    reader.Close();
                }
            }
            reader.Close();
            return true;
        }
     }
 }
