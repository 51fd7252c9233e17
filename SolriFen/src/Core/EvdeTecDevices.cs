/*
 * Registers, updates, deletes and lists devices through stored procedures, and tells the server
 * which data sets to load onto or clear from a device. Each call builds an EXECUTE text on the
 * connection from DataBase.GetConnection, reads the result rows to the end and closes the reader
 * before returning, so on the normal path the next command starts with no reader open. The add,
 * update and delete calls report success only when the last row's IsSuccess equals 1, while the
 * two Stack calls report whether the procedure ran without an exception.
 */
using System;
using System.Data.SqlClient;
using System.Collections.Generic;

using SolriFen.Helpers;
using SolriFen.Objects;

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
        /// Добавляет устройство в БД
        /// </summary>
        /// <param name="deviceSN">Серийный номер устройства</param>
        /// <param name="deviceName">Наименование устройства</param>
        /// <returns>Успешно ли добавлено устройство</returns>
        public bool AddDevice(string deviceSN, string deviceName)
        {
            // Stays 0 when the procedure returns no rows, so an empty result is reported as
            // failure rather than as success.
            int is_success = 0;
            // The EXECUTE text names the procedure's @SN and @Name arguments and fills them from
            // bound parameters of the same names, so the serial number and name never become part
            // of the SQL text.
            SqlCommand command = new SqlCommand("EXECUTE AddDevice\r\n@SN = @SN,@Name = @Name", DataBase.GetConnection());
            AddTextParameter(command, "@SN", deviceSN);
            AddTextParameter(command, "@Name", deviceName);
            // AddTextParameter passes values through Convert.ToString, so a null serial number or
            // name arrives at the procedure as empty text, not as NULL.
            SqlDataReader reader = command.ExecuteReader();
            while (reader.Read())
            {
                // Each row overwrites the flag, so with several rows only the last IsSuccess
                // counts; a NULL there makes Convert.ToInt32 throw InvalidCastException and the
                // method ends with that exception.
                is_success = Convert.ToInt32(reader["IsSuccess"]);                
            }
            reader.Close();
            return is_success == 1;
        }

        /// <summary>
        /// Обновляет данные устройства в БД
        /// </summary>
        /// <param name="deviceSN">Серийный номер устройства</param>
        /// <param name="deviceName">Наименование устройства</param>
        /// <returns>Успешно ли обновлено устройство</returns>
        public bool UpdateDevice(string deviceSN, string deviceName)
        {
            int is_success = 0;            
            SqlCommand command = new SqlCommand("EXECUTE UpdateDevice\r\n@SN = @SN,@Name = @Name", DataBase.GetConnection());
            AddTextParameter(command, "@SN", deviceSN);
            AddTextParameter(command, "@Name", deviceName);
            // Same pattern as AddDevice: the bound @SN and @Name values go to UpdateDevice, and
            // only an IsSuccess of exactly 1 in the last row gives true.
            SqlDataReader reader = command.ExecuteReader();
            while (reader.Read())
            {
                is_success = Convert.ToInt32(reader["IsSuccess"]);           
            }
            reader.Close();
            return is_success == 1;
        }

        /// <summary>
        /// Удаляет устройство в БД
        /// </summary>
        /// <param name="deviceSN">Серийный номер устройства</param>
        /// <returns>Успешно ли удалено устройство</returns>
        public bool DeleteDevice(string deviceSN)
        {
            int is_success = 0;            
            SqlCommand command = new SqlCommand("EXECUTE DeleteDevice\r\n@SN = @SN", DataBase.GetConnection());
            AddTextParameter(command, "@SN", deviceSN);
            // Only the serial number is sent; a device that the procedure does not report as
            // removed, or no result row at all, yields false.
            SqlDataReader reader = command.ExecuteReader();
            while (reader.Read())
            {
                is_success = Convert.ToInt32(reader["IsSuccess"]);            
            }
            reader.Close();
            return is_success == 1;
        }

        /// <summary>
        /// Получение списка устройств, добавленных в БД
        /// </summary>
        /// <returns>Array of Devices</returns>
        public Device[] GetDevices()
        {
            // The list starts empty, so the method returns an empty array, never null, when no
            // devices are registered.
            List<Device> result = new List<Device>();                        
             SqlCommand command = new SqlCommand("EXECUTE GetDevices\r\n", DataBase.GetConnection());
             SqlDataReader reader = command.ExecuteReader();
 
             while (reader.Read())
             {
                 Device device = new Device();
                 // A NULL SN or Name comes back as an empty string, because DBNull.ToString
                 // returns an empty string.
                 device.mSN = reader["SN"].ToString();
                 // The Name column is stored in the device's mGUIDDelivery field.
                 device.mGUIDDelivery = reader["Name"].ToString();
                 result.Add(device);
             }
             reader.Close();
             return result.ToArray();
        }

        /// <summary>
        /// Указывает, какие данные необходимо выгрузить на устройство
        /// </summary>
        /// <param name="stack">Стэк информации, устройства</param>
        /// <returns>True если успешно выгружено во временную таблицу</returns>
        public bool setLoadDataForDevice(Stack stack)
        {
            try
            {
                // The fourteen load flags are concatenated into the text through their ToString
                // form, and only the serial number goes as a bound parameter; the argument names
                // written here must match the procedure's own names exactly, including their
                // spelling.
                SqlCommand command = new SqlCommand("EXECUTE SetLoadDataForDevice\r\n" +
                    "@DeviceSN = @DeviceSN," +
                    "@LoadArts = " + stack.GetArts + "," +
                    "@LoadBarcodes = " + stack.GetBarcodes + "," +
                    "@LoadCategories = " + stack.GetCategories + "," +
                    "@LoadDocStasuses = " + stack.GetDocStatuses + "," +
                    "@LoadPayStasuses = " + stack.GetPayStatuses + "," +
                    "@LoadPrices = " + stack.GetPrices + "," +
                    "@LoadProperties = " + stack.GetProperties + "," +
                    "@LoadPropertyValues = " + stack.GetPropertyValues + "," +
                    "@LoadShops = " + stack.GetShops + "," +
                    "@LoadPartners = " + stack.GetPartners + "," +
                    "@LoadUsers = " + stack.GetUsers + "," +
                    "@LoadDeliveryReasonsCancel = " + stack.GetDeliveryReasonsCancel + "," +
                    "@LoadImages = " + stack.GetImages + "," +
                    "@LaodComplexArtChars = " + stack.GetComplexArtChars, DataBase.GetConnection());
                AddTextParameter(command, "@DeviceSN", stack.DeviceSN);
                SqlDataReader reader = command.ExecuteReader();
                // No result row is read; closing the reader frees the connection for the next
                // command.
                reader.Close();
                return true;
            }
            catch(Exception exception)
            {
                // Any exception from building or running the command is logged with this method's
                // name through Utils.SaveError, printed, and turned into false.
                Utils.SaveError("App", System.Reflection.MethodBase.GetCurrentMethod().Name, exception.Message);
                Console.WriteLine(exception);
                return false;
            }
        }

        /// <summary>
        /// Указывает, какие данные необходимо очиста для устройства
        /// </summary>
        /// <param name="stack">Стэк информации, устройства</param>
        /// <returns>True если успешно удалены все данные для устройства.</returns>
        public bool setClearDataForDevice(Stack stack)
        {
            try
            {
                // Mirrors setLoadDataForDevice: fourteen clear flags go into the text through
                // their ToString form and the serial number is bound as @DeviceSN.
                SqlCommand command = new SqlCommand("EXECUTE SetClearDataForDevice\r\n" +
                "@DeviceSN = @DeviceSN," +
                    "@ClearArts = " + stack.ClearArts + "," +
                    "@ClearBarcodes = " + stack.ClearBarcodes + "," +
                    "@ClearCategories = " + stack.ClearCategories + "," +
                    "@ClearDocStasuses = " + stack.ClearDocStatuses + "," +
                    "@ClearPayStasuses = " + stack.ClearPayStatuses + "," +
                    "@ClearPrices = " + stack.ClearPrices + "," +
                    "@ClearProperties = " + stack.ClearProperties + "," +
                    "@ClearPropertyValues = " + stack.ClearPropertyValues + "," +
                    "@ClearShops = " + stack.ClearShops + "," +
                    "@ClearPartners = " + stack.ClearPartners + "," +
                    "@ClearUsers = " + stack.ClearUsers + "," +
                    "@ClearDeliveryReasonsCancel = " + stack.ClearDeliveryReasonsCancel + "," +
                    "@ClearImages = " + stack.ClearImages + "," +
                    "@ClearComplexArtChars = " + stack.ClearComplexArtChars, DataBase.GetConnection());
                AddTextParameter(command, "@DeviceSN", stack.DeviceSN);
                SqlDataReader reader = command.ExecuteReader();
                reader.Close();
                return true;
            }
            catch (Exception exception)
            {
                // The error is only written to the console here, without the Utils.SaveError call
                // made by the load variant.
                Console.WriteLine(exception);
                return false;
            }
        }
    }
}
