/*
 * Brings the database schema up to the version fixed in DataBase.dbVersion by running .sql scripts
 * from numbered folders under Constants.DB_DIR/Updates. The current version is the Value of the
 * 'db_version' row in DMSys, read by getDBVersion and written by SetDBVersion.
 * UpdateDBToCurrentVersion lists every script, getSortedUpdateList keeps and orders the pending
 * ones by folder number, then each script is split into batches run one by one. Only after all
 * batches succeed is the stored version raised to the target.
 */
using SolriFen.Core;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;

namespace SolriFen.Helpers
{
    public static class DataBaseUpdateManager
    {     
        /// <summary>
        /// Compile-time target version; DataBase.dbVersion must itself be a constant for this to
        /// build.
        /// </summary>
        private const int DB_MAX_VERSION = DataBase.dbVersion;
        

        public static bool IsNeedUpdateDB()
        {
            return getDBVersion() < DB_MAX_VERSION;
        }

        /// <summary>
        /// Returns the Value of the last row read for 'db_version', or 0 when the row is missing,
        /// so a fresh database counts as needing every update.
        /// </summary>
        public static int getDBVersion()
        {
            int result = 0;

            SqlCommand command = new SqlCommand("SELECT Value FROM DMSys WHERE Property = 'db_version'", DataBase.GetConnection());

            SqlDataReader myReader = command.ExecuteReader();
            
            while (myReader.Read())
            {
                result = Convert.ToInt32(myReader["Value"]);
            }
            myReader.Close();

            return result;
        }

        /// <summary>
        /// Returns false on any failure; batches run before a failing one stay applied and the
        /// stored version is left unchanged, so the next run starts again from the first pending
        /// script.
        /// </summary>
        public static bool UpdateDBToCurrentVersion()
        {
            string[] updateFiles = GetUpdateFilesForDB();
            
            if (updateFiles == null)
                return false;

            updateFiles = getSortedUpdateList(updateFiles);

            if (updateFiles == null)
                return false;
            
            foreach (var file in updateFiles)
            {
                // Splits on lines holding only GO, matched case-sensitively, because GO separates
                // batches for SQL tools and is not a statement the server accepts.
                string[] commands = System.Text.RegularExpressions.Regex.Split(File.ReadAllText(file, Encoding.UTF8), @"^\s*GO\s*$", System.Text.RegularExpressions.RegexOptions.Multiline);

                foreach (var command in commands)
                {
                    // Skips batches that are empty or the literal text null; whitespace-only
                    // batches are not skipped.
                    if (Utils.nullOrEmpty(command))
                    {
                        continue;
                    }

                    try
                    {
                        SqlCommand updateCommand = new SqlCommand(command, DataBase.GetConnection());
                        SqlDataReader readerU = updateCommand.ExecuteReader();
                        readerU.Close();
                    }
                    catch (Exception e)
                    {
                        Utils.SaveError("DbUpdate", MethodBase.GetCurrentMethod().Name, e.Message);
                        Console.WriteLine(e);
                        return false;
                    }
                }
            }

            // Runs even when no script was pending, so an empty range still records the target
            // version.
            SetDBVersion(DB_MAX_VERSION);

            return true;
        }

        /// <summary>
        /// Takes the first folder name after the Updates prefix as the script's version, e.g.
        /// DB_DIR/Updates/12/a.sql gives 12, kept only if current &lt; 12 &lt;= target. A script
        /// lying directly in Updates or in a non-numeric folder makes the parse throw, and the
        /// whole result becomes null.
        /// </summary>
        private static string[] getSortedUpdateList(string[] files)
        {
            try
            {
                int currentDBVersionMax = DB_MAX_VERSION;
                int currentDBVersion = getDBVersion();
                DuplicateKeyComparer<int> comp = new DuplicateKeyComparer<int>();
                SortedList<int, string> myList = new SortedList<int, string>(comp);

                foreach (var file in files)
                {
                    string path = file.Remove(0, (Constants.DB_DIR + "/Updates/").Length);
                    string fileVersionStr = path.Substring(0, path.IndexOfAny(new[] { '\\', '/' }));
                    if (Convert.ToInt32(fileVersionStr) <= currentDBVersionMax && Convert.ToInt32(fileVersionStr) > currentDBVersion)
                        myList.Add(Convert.ToInt32(fileVersionStr), file);
                }

                string[] sorted = new List<string>(myList.Values).ToArray();

                return sorted;
            }
            catch (Exception e)
            {
                Utils.SaveError("DbUpdate", MethodBase.GetCurrentMethod().Name, e.Message);
                Console.WriteLine(e);
                return null;
            }
        }

        /// <summary>
        /// Never reports two keys as equal, so SortedList.Add accepts several scripts with one
        /// version number; in return, key lookups and removals on such a list can never find a
        /// match, so use it only for ordered enumeration.
        /// </summary>
        public class DuplicateKeyComparer<TKey> : IComparer<TKey> where TKey : IComparable
        {
            public int Compare(TKey x, TKey y)
            {
                int result = x.CompareTo(y);

                if (result == 0)
                    return 1;
                else
                    return result;
            }
        }

        public static void SetDBVersion(int version)
        {
            if (isDBVersionExist())
            {
                SqlCommand command = new SqlCommand("UPDATE DMSys SET Value = @version WHERE Property = 'db_version'", DataBase.GetConnection());
                command.Parameters.AddWithValue("@version", version);
                SqlDataReader myReader = command.ExecuteReader();
            }
            else
            {
                SqlCommand command = new SqlCommand("INSERT INTO DMSys (Property, Value) VALUES ('db_version', @version)", DataBase.GetConnection());
                command.Parameters.AddWithValue("@version", version);
                SqlDataReader myReader = command.ExecuteReader();
            }
        }

        public static bool isDBVersionExist()
        {
            int result = 0;

            SqlCommand command = new SqlCommand("SELECT COUNT(*) AS Qty FROM DMSys WHERE Property = 'db_version'", DataBase.GetConnection());

            SqlDataReader myReader = command.ExecuteReader();

            while (myReader.Read())
            {
                result = Convert.ToInt32(myReader["Qty"]);
            }
            myReader.Close();

            return result > 0;
        }

        public static string[] GetUpdateFilesForDB()
        {
            return Directory.GetFiles((Constants.DB_DIR + "/Updates/"), "*.sql", System.IO.SearchOption.AllDirectories);
        }
    }
}
