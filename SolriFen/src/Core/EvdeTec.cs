using System;
using System.Data;
using System.Data.SqlClient;

using SolriFen.Helpers;
using SolriFen.Objects;

namespace SolriFen.Core
{
    /// <summary>
    /// Класс для работы с БД (хранимые процедуры, запросы, подключения)
    /// Обёртка.
    /// </summary>
    public partial class EvdeTec
    {
        /// <summary>
        /// Every instance method calls DataBase.GetConnection, so the constructor makes sure the
        /// shared connection exists first. If no connection is open it connects; otherwise it just
        /// fetches the current one.
        /// </summary>
        public EvdeTec()
        {
            if (!DataBase.IsConnected())
            {
                DataBase.Connect();
            }
            else
            {
                DataBase.GetConnection();
            }
        }

        /// <summary>
        /// Открывает рэдэр sql, для запросов sql, с возвратом таблицы
        /// Внимание необходимо закрывать рэадэр после использования
        /// </summary>
        /// <param name="commandText">SQL-запрос</param>
        /// <returns>SqlDataReader</returns>
        public static SqlDataReader ExecuteReader(string commandText)
        {
            // The reader outlives this using block, because disposing the command does not close a
            // reader it has returned. The caller must close the reader, or the shared connection
            // stays busy.
            using (SqlCommand command = new SqlCommand(commandText, DataBase.GetConnection()))
            {
                return command.ExecuteReader();
            }
        }

        /// <summary>
        /// Открывает рэдэр sql, для запросов sql
        /// </summary>
        /// <param name="commandText">SQL-запрос</param>
        /// <returns>object</returns>
        public static object ExecuteScalar(string commandText)
        {
            // Returns the first column of the first row. It is null when the query yields no rows
            // and DBNull when that value is SQL NULL.
            using (SqlCommand command = new SqlCommand(commandText, DataBase.GetConnection()))
            {
                return command.ExecuteScalar();
            }
        }

        /// <summary>
        /// Выполняет sql запрос без возвратов данных, для запросов sql
        /// </summary>
        /// <param name="commandText">SQL-запрос</param>
        public static void ExecuteNonQuery(string commandText)
        {
            using (SqlCommand command = new SqlCommand(commandText, DataBase.GetConnection()))
            {
                command.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Создает комманду SqlCommand используемую, для хранимых процедур,
        /// с установленным типом комманды, как CommandType.StoredProcedure и установленным текстом комманды
        /// </summary>
        /// <param name="commandText">SQL-запрос</param>
        /// <returns>SqlCommand</returns>
        public static SqlCommand GetSPCommand(string commandText)
        {
            // The command runs on the shared connection and has no parameters; callers add any
            // they need. CommandType.StoredProcedure makes CommandText be read as a procedure name
            // only.
            SqlCommand comm = new SqlCommand();
            comm.Connection = DataBase.GetConnection();
            comm.CommandType = CommandType.StoredProcedure;
            comm.CommandText = commandText;
            return comm;
        }

        /// <summary>
        /// Выполняет sql запрос на основе переданой строки SQLзапроса,
        /// с возвратом таблицы 
        /// </summary>
        /// <param name="commandText">SQL-запрос</param>
        /// <returns>DataTable</returns>
        public static DataTable ExecuteReaderDataTable(string commandText)
        {
            DataTable result = null;
            // DataTable.Load reads the reader to the end. The using block closes the reader even
            // if Load throws.
            using (SqlDataReader reader = EvdeTec.ExecuteReader(commandText))
            {
                result = new DataTable();
                result.Load(reader);
                reader.Close();
            }
            return result;
        }

        /// <summary>
        /// Добавляет в комманду текстовый параметр, null передаётся как пустая строка
        /// </summary>
        /// <param name="command">Комманда</param>
        /// <param name="name">Имя параметра</param>
        /// <param name="value">Значение параметра</param>
        private static void AddTextParameter(SqlCommand command, string name, object value)
        {
            // Convert.ToString turns null into an empty string, so a null argument reaches the
            // procedure as '' and never as SQL NULL. Numbers are sent as text too, formatted in
            // the current culture.
            command.Parameters.AddWithValue(name, Convert.ToString(value));
        }
    }
}
