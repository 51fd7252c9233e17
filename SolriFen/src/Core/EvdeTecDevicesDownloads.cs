/*
 * Serves a device's data exchange with the server database: reading reference data and documents
 * queued for a device, creating and updating orders, deliveries and refunds, recording reports,
 * GPS points and Z reports, and importing XML from devices. Nearly every method builds an EXECUTE
 * text for one stored procedure on the connection from DataBase.GetConnection, binds free text
 * through AddTextParameter, maps each row to an object or reads an IsSuccess flag, and closes the
 * reader. Delivery and refund readers call detail, payment and art readers while their own reader
 * is open. A DEMO license prefixes names and replaces prices.
 */
using System;
using System.Data.SqlClient;
using System.Collections.Generic;

using SolriFen.Helpers;
using SolriFen.Objects;
using System.IO;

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
        /// Получает Арт. для устройства
        /// </summary>
        /// <param name="deviceSN">Серийный номер устройства</param>
        /// <returns>Массив из Art'ов</returns>
        public Art[] DeviceGetArts(string deviceSN)
        {
            // Collected in a list and turned into an array at the end, so a device with nothing
            // queued gets an empty array.
            List<Art> result = new List<Art>();
            SqlCommand command = new SqlCommand("EXECUTE DeviceGetArts\r\n" +
                "@DeviceSN = @DeviceSN", DataBase.GetConnection());
            // Only the serial number is bound; which arts come back, and in what order, is decided
            // by DeviceGetArts on the server.
            AddTextParameter(command, "@DeviceSN", deviceSN);
            SqlDataReader reader = command.ExecuteReader();

            // The license is read once before the loop, so every name in this result gets the same
            // prefix or none at all.
            String demo = "";
            if (License.getCurrentLicense() == Enums.Licenses.DEMO)
            {
                demo = "[ДЕМО] ";
            }

            while (reader.Read())
            {
                Art art = new Art();
                // ServerID has to be a non-null integer value; Convert.ToInt32 throws
                // InvalidCastException on NULL, which ends the whole read.
                art.ID = Convert.ToInt32(reader["ServerID"]);
                art.Name = reader["Name"].ToString();
                // With a DEMO license a row named Milk becomes "[ДЕМО] Milk"; otherwise demo is
                // empty and the name stays as read.
                art.Name = demo + art.Name;
                // CategoryID is kept as text, so an art without a category arrives with an empty
                // string rather than a number.
                art.CategoryID = reader["CategoryID"].ToString();
                art.Description = reader["Description"].ToString();
                // Both flags are read through their text form, so how a bit value of 1 or 0
                // becomes true or false is decided by Utils.stringToBool.
                art.IsUpdated = Utils.stringToBool(reader["IsUpdated"].ToString());
                art.IsDeleted = Utils.stringToBool(reader["IsDeleted"].ToString());
                result.Add(art);
            }
            reader.Close();
            // The reader is closed before the array is built, so the connection is free again when
            // the caller continues.
            return result.ToArray();
        }

        /// <summary>
        /// Получает ComplexArtChars для устройства
        /// </summary>
        /// <param name="deviceSN">Серийный номер устройства</param>
        /// <returns>Массив из ArtCharов</returns>
        public ComplexArtChar[] DeviceGetComplexArtChars(string deviceSN)
        {
            // Complex art chars link one art char to a parent; the result holds only IDs and a
            // deletion flag, with no names.
            List<ComplexArtChar> result = new List<ComplexArtChar>();
            SqlCommand command = new SqlCommand("EXECUTE DeviceGetComplexArtChars\r\n" +
                "@DeviceSN = @DeviceSN", DataBase.GetConnection());
            // The serial number is the only bound value; DeviceGetComplexArtChars decides which
            // links are queued for this device.
            AddTextParameter(command, "@DeviceSN", deviceSN);
            SqlDataReader reader = command.ExecuteReader();
            while (reader.Read())
            {
                ComplexArtChar complexArtChar = new ComplexArtChar();
                // All three ID columns go through Convert.ToInt32, so a NULL in ServerID,
                // ArtChar_ServerID or Parent_ServerID throws instead of turning into 0.
                complexArtChar.ID = Convert.ToInt32(reader["ServerID"]);
                complexArtChar.ArtChar_ID = Convert.ToInt32(reader["ArtChar_ServerID"]);
                complexArtChar.Parent_ID = Convert.ToInt32(reader["Parent_ServerID"]);
                // Only IsDeleted is read here; there is no IsUpdated column for complex art chars
                // in this mapping.
                complexArtChar.IsDeleted = Utils.stringToBool(reader["IsDeleted"].ToString());
                result.Add(complexArtChar);
            }

            reader.Close();
            // Returns an empty array when nothing is queued, never null.
            return result.ToArray();
        }

        /// <summary>
        /// Получает арт чары для устройства
        /// </summary>
        /// <param name="deviceSN">Серийный номер устройства</param>
        /// <returns>Массив из ArtCharов</returns>
        public ArtChar[] DeviceGetArtChars(string deviceSN)
        {
            // Art chars are read with their tax rate, subject type and fiscal tags, and their
            // names get the same DEMO prefix rule as arts.
            List<ArtChar> result = new List<ArtChar>();
            SqlCommand command = new SqlCommand("EXECUTE DeviceGetArtChars\r\n" +
                "@DeviceSN = @DeviceSN", DataBase.GetConnection());
            // Bound as text through AddTextParameter, so a null serial number reaches the
            // procedure as an empty string.
            AddTextParameter(command, "@DeviceSN", deviceSN);
            SqlDataReader reader = command.ExecuteReader();

            // Checked once before the loop, so all rows of one call share the same prefix
            // decision.
            String demo = "";
            if (License.getCurrentLicense() == Enums.Licenses.DEMO)
            {
                demo = "[ДЕМО] ";
            }

            while (reader.Read())
            {
                ArtChar artChar = new ArtChar();
                artChar.ID = Convert.ToInt32(reader["ServerID"]);
                artChar.Name = reader["Name"].ToString();
                // Example: a name "500 ml" becomes "[ДЕМО] 500 ml" under a DEMO license and stays
                // "500 ml" otherwise.
                artChar.Name = demo + artChar.Name;
                // NDS is taken through its text form and converted by Utils.stringToDouble, so the
                // decimal separator in the column's text decides how it parses.
                artChar.NDS = Utils.stringToDouble(reader["NDS"].ToString());
                // ArtID and SubjectType must be non-null integers; a NULL in either throws
                // InvalidCastException.
                artChar.ArtID = Convert.ToInt32(reader["ArtID"]);
                artChar.SubjectType = Convert.ToInt32(reader["SubjectType"]);
                // Fiscal tags are passed through as text exactly as the column holds them, empty
                // when NULL.
                artChar.FiscalTags = reader["FiscalTags"].ToString();
                artChar.IsUpdated = Utils.stringToBool(reader["IsUpdated"].ToString());
                artChar.IsDeleted = Utils.stringToBool(reader["IsDeleted"].ToString());
                result.Add(artChar);
            }
            reader.Close();
            return result.ToArray();
        }

        /// <summary>
        /// Получает категории для устройства
        /// </summary>
        /// <param name="deviceSN">Серийный номер устройства</param>
        /// <returns>Массив из Category</returns>
        public Category[] GetCategories(string deviceSN)
        {
            // Categories are mapped with their parent link, which lets the device rebuild the
            // category tree from the flat array.
            List<Category> result = new List<Category>();
            SqlCommand command = new SqlCommand("EXECUTE DeviceGetCategories\r\n" +
                "@DeviceSN = @DeviceSN", DataBase.GetConnection());
            // Only the serial number is bound; DeviceGetCategories chooses the categories queued
            // for this device.
            AddTextParameter(command, "@DeviceSN", deviceSN);
            SqlDataReader reader = command.ExecuteReader();
            while (reader.Read())
            {
                Category category = new Category();
                // ServerID is the category's own ID; a NULL here throws InvalidCastException.
                category.ID = Convert.ToInt32(reader["ServerID"]);
                category.Name = reader["Name"].ToString();
                // ParentID is kept as text, so a root category whose ParentID is NULL gets an
                // empty string instead of failing the conversion.
                category.Parent_ID = reader["ParentID"].ToString();
                category.IsUpdated = Utils.stringToBool(reader["IsUpdated"].ToString());
                // IsUpdated and IsDeleted tell the device whether to replace or remove its local
                // copy of this category.
                category.IsDeleted = Utils.stringToBool(reader["IsDeleted"].ToString());
                result.Add(category);
            }
            reader.Close();
            return result.ToArray();
        }

        /// <summary>
        /// Получает значения свойств арт. для устройства
        /// </summary>
        /// <param name="deviceSN">Серийный номер устройства</param>
        /// <returns>Массив из PropertyValue</returns>
        public PropertyValue[] GetPropertyValues(string deviceSN)
        {
            // Property values tie one art char to one property and carry the value as text.
            List<PropertyValue> result = new List<PropertyValue>();
            SqlCommand command = new SqlCommand("EXECUTE DeviceGetPropertyValues\r\n@DeviceSN = @DeviceSN", DataBase.GetConnection());
            // The serial number is the only bound parameter; the command text itself is fixed.
            AddTextParameter(command, "@DeviceSN", deviceSN);
            SqlDataReader reader = command.ExecuteReader();
            while (reader.Read())
            {
                PropertyValue propertyValue = new PropertyValue();
                propertyValue.ID = Convert.ToInt32(reader["ServerID"]);
                // Value stays text for every property type, so numeric values arrive as their
                // string form.
                propertyValue.Value = reader["Value"].ToString();
                // Both links are converted with Convert.ToInt32, so a row missing either ArtCharID
                // or PropertyID throws rather than being skipped.
                propertyValue.ArtChar_ID = Convert.ToInt32(reader["ArtCharID"]);
                propertyValue.Property_ID = Convert.ToInt32(reader["PropertyID"]);
                propertyValue.IsUpdated = Utils.stringToBool(reader["IsUpdated"].ToString());
                propertyValue.IsDeleted = Utils.stringToBool(reader["IsDeleted"].ToString());
                // Deleted values are still included, flagged with IsDeleted, so the device can
                // remove them locally.
                result.Add(propertyValue);
            }
            reader.Close();
            return result.ToArray();
        }

        /// <summary>
        /// Получает список свойств арт. для устройства
        /// </summary>
        /// <param name="deviceSN">Серийный номер устройства</param>
        /// <returns>Массив из Property</returns>
        public Property[] GetProperties(string deviceSN)
        {
            // Properties form a tree through Parent_ID and carry two display flags, IsSelectable
            // and IsTitle.
            List<Property> result = new List<Property>();
            SqlCommand command = new SqlCommand("EXECUTE DeviceGetProperties\r\n" +
                "@DeviceSN = @DeviceSN", DataBase.GetConnection());
            // Bound as text, so an empty or null serial number is still sent and the procedure
            // decides what it returns for it.
            AddTextParameter(command, "@DeviceSN", deviceSN);
            SqlDataReader reader = command.ExecuteReader();
            while (reader.Read())
            {
                Property property = new Property();
                property.ID = Convert.ToInt32(reader["ServerID"]);
                property.Name = reader["Name"].ToString();
                // Both display flags are parsed from text through Utils.stringToBool like the
                // other flags.
                property.IsSelectable = Utils.stringToBool(reader["IsSelectable"].ToString());
                property.IsTitle = Utils.stringToBool(reader["IsTitle"].ToString());
                // Unlike the category mapping, Parent_ID is an integer here, so a NULL ParentID
                // throws InvalidCastException instead of becoming empty.
                property.Parent_ID = Convert.ToInt32(reader["ParentID"]);
                property.IsUpdated = Utils.stringToBool(reader["IsUpdated"].ToString());
                property.IsDeleted = Utils.stringToBool(reader["IsDeleted"].ToString());
                result.Add(property);
            }
            reader.Close();
            // Returns an empty array when no properties are queued.
            return result.ToArray();
        }

        /// <summary>
        /// Получает цены арт для устройства
        /// </summary>
        /// <param name="deviceSN">Серийный номер устройства</param>
        /// <returns>Массив из Price</returns>
        public Price[] GetPrices(string deviceSN)
        {
            // Prices are read per art char; under a DEMO license every price is replaced and any
            // positive sale is reduced, so real prices never reach a demo device.
            List<Price> result = new List<Price>();
            SqlCommand command = new SqlCommand("EXECUTE DeviceGetPrices\r\n" +
                "@DeviceSN = @DeviceSN", DataBase.GetConnection());
            // Only the serial number is bound to DeviceGetPrices.
            AddTextParameter(command, "@DeviceSN", deviceSN);
            SqlDataReader reader = command.ExecuteReader();
            while (reader.Read())
            {
                Price price = new Price();
                price.ID = Convert.ToInt32(reader["ServerID"]);
                // The sale is read first so the DEMO branch below can inspect it before deciding
                // what to keep.
                price.Sale = Utils.stringToDouble(reader["PriceSale"].ToString());
                // The license is checked for every row, not once before the loop as in the art
                // readers.
                if (License.getCurrentLicense() == Enums.Licenses.DEMO)
                {
                    // Under DEMO the Price column is not read at all and every row gets the value
                    // 15.
                    price.Value = 15;
                    // Example under DEMO: a sale of 30 becomes 1, a sale of 0 stays 0, and a
                    // negative sale is kept as it is.
                    if (price.Sale > 0)
                        price.Sale = 1;
                }
                else
                {
                    // On any other license the real Price column is used, parsed from text by
                    // Utils.stringToDouble.
                    price.Value = Utils.stringToDouble(reader["Price"].ToString());
                }
                // ArtCharID is kept as text, so a price without an art char arrives with an empty
                // string.
                price.ArtChar_ID = reader["ArtCharID"].ToString();
                price.IsUpdated = Utils.stringToBool(reader["IsUpdated"].ToString());
                price.IsDeleted = Utils.stringToBool(reader["IsDeleted"].ToString());
                result.Add(price);
            }
            // Closing here frees the shared connection before the caller issues its next command.
            reader.Close();
            return result.ToArray();
        }

        /// <summary>
        /// Получает магазины для устройства
        /// </summary>
        /// <param name="deviceSN">Серийный номер устройства</param>
        /// <returns>Массив из Shop</returns>
        public Shop[] DeviceGetShops(string deviceSN)
        {
            // Shops are mapped with name, address and information text plus the two sync flags.
            List<Shop> result = new List<Shop>();
            SqlCommand command = new SqlCommand("EXECUTE DeviceGetShops\r\n" +
                "@DeviceSN = @DeviceSN", DataBase.GetConnection());
            // Bound as text; the command text contains no other values.
            AddTextParameter(command, "@DeviceSN", deviceSN);
            SqlDataReader reader = command.ExecuteReader();
            while (reader.Read())
            {
                Shop shop = new Shop();
                shop.ID = Convert.ToInt32(reader["ServerID"]);
                shop.Name = reader["Name"].ToString();
                // Address and Information become empty strings when the columns are NULL, since
                // DBNull.ToString returns an empty string.
                shop.Address = reader["Address"].ToString();
                shop.Information = reader["Information"].ToString();
                shop.IsUpdated = Utils.stringToBool(reader["IsUpdated"].ToString());
                // IsDeleted shops are still returned, so the device can drop them locally.
                shop.IsDeleted = Utils.stringToBool(reader["IsDeleted"].ToString());
                result.Add(shop);
            }
            reader.Close();
            return result.ToArray();
        }

        /// <summary>
        /// Получает партнёров для устройства
        /// </summary>
        /// <param name="deviceSN">Серийный номер устройства</param>
        /// <returns>Массив из Partner</returns>
        public Partner[] DeviceGetPartners(string deviceSN)
        {
            // Partners carry only a name and an information text besides their ID and sync flags.
            List<Partner> result = new List<Partner>();
            SqlCommand command = new SqlCommand("EXECUTE DeviceGetPartners\r\n" +
                "@DeviceSN = @DeviceSN", DataBase.GetConnection());
            // Only the serial number is bound to DeviceGetPartners.
            AddTextParameter(command, "@DeviceSN", deviceSN);
            SqlDataReader reader = command.ExecuteReader();
            while (reader.Read())
            {
                Partner partner = new Partner();
                // ServerID must be a non-null integer; Convert.ToInt32 throws on NULL.
                partner.ID = Convert.ToInt32(reader["ServerID"]);
                partner.Name = reader["Name"].ToString();
                partner.Information = reader["Information"].ToString();
                partner.IsUpdated = Utils.stringToBool(reader["IsUpdated"].ToString());
                partner.IsDeleted = Utils.stringToBool(reader["IsDeleted"].ToString());
                result.Add(partner);
            }

            reader.Close();
            // Returns an empty array when nothing is queued for the device.
            return result.ToArray();
        }

        /// <summary>
        /// Получает users для устройства
        /// </summary>
        /// <param name="deviceSN">Серийный номер устройства</param>
        /// <returns>Массив из User</returns>
        public User[] GetUsers(string deviceSN)
        {
            // Every result starts with one administrator entry built from local settings, followed
            // by the users the server returns for the device.
            List<User> result = new List<User>();
            SqlCommand command = new SqlCommand("EXECUTE DeviceGetUsers\r\n" +
                "@DeviceSN = @DeviceSN", DataBase.GetConnection());
            // The serial number is bound before the local settings are read, so the reader is
            // already open while the settings file is loaded.
            AddTextParameter(command, "@DeviceSN", deviceSN);
            SqlDataReader reader = command.ExecuteReader();

            // The administrator's login, barcode and password come from the database settings
            // file, not from the server's user table.
            LocalSettings settings = new LocalSettings(LocalSettings.DATABASE_SETTINGS);
            settings.Load();

            User userAdmin = new User();
            // ID -1 marks the administrator entry as having no server row; server users carry
            // their ServerID instead.
            userAdmin.ID = -1;
            userAdmin.IsDelivery = false;
            userAdmin.IsSeller = false;
            userAdmin.IsAdmin = true;
            // IsUpdated is always true for this entry, so the device refreshes its administrator
            // on every download; IsDeleted is not set here.
            userAdmin.IsUpdated = true;
            // The administrator is the only entry whose rights are fixed in code: admin and price
            // changes on, seller and delivery off.
            userAdmin.CanChangePrice = true;
            userAdmin.Name = settings.UserAdminLogin;
            userAdmin.Barcode = settings.UserAdminBarcode;
            userAdmin.Password = settings.UserAdminPassword;

            // Added before the loop, so the array has at least one element and the administrator
            // is always its first one.
            result.Add(userAdmin);

            while (reader.Read())
            {
                User user = new User();
                user.ID = Convert.ToInt32(reader["ServerID"]);
                user.Name = reader["Name"].ToString();
                // Passwords and barcodes are copied as the server stores them, empty when NULL.
                user.Password = reader["Password"].ToString();
                user.Barcode = reader["Barcode"].ToString();
                // Every server user gets IsAdmin false, so only the local settings entry has
                // administrator rights.
                user.IsAdmin = false;
                user.IsSeller = Utils.stringToBool(reader["IsSeller"].ToString());
                user.IsDelivery = Utils.stringToBool(reader["IsDelivery"].ToString());
                // CanChangePrice, like the other flags, is parsed from text through
                // Utils.stringToBool.
                user.CanChangePrice = Utils.stringToBool(reader["CanChangePrice"].ToString());
                user.IsUpdated = Utils.stringToBool(reader["IsUpdated"].ToString());
                user.IsDeleted = Utils.stringToBool(reader["IsDeleted"].ToString());
                result.Add(user);
            }

            reader.Close();
            // Example: two users on the server give an array of three, the administrator first,
            // then both server rows in the order the procedure returns them.
            return result.ToArray();
        }

        /// <summary>
        /// Получает Stack, для устройства (его данные, которые необходимо скачать на устройство)
        /// </summary>
        /// <param name="deviceSN">Серийный номер устройства</param>
        /// <returns>Stack - данные для выгрузки на устройство ( +очистка данных для выгрузки )</returns>
        public Stack GetStackData(string deviceSN)
        {
            // Stays null when the procedure returns no row, so callers must handle a null Stack.
            Stack result = null;
            SqlCommand command = new SqlCommand("EXECUTE DeviceGetStackData\r\n" +
                "@DeviceSN = @DeviceSN", DataBase.GetConnection());
            // The serial number is bound and also copied into the result, so the Stack knows which
            // device it belongs to.
            AddTextParameter(command, "@DeviceSN", deviceSN);
            SqlDataReader reader = command.ExecuteReader();
            while (reader.Read())
            {
                // Each row replaces the previous Stack, so with several rows only the last one is
                // returned.
                result = new Stack();
                // DeviceSN is taken from the argument, not from a column of the result.
                result.DeviceSN = deviceSN;
                // Each load flag is parsed from its column's text; a column missing from the
                // result makes the indexer throw IndexOutOfRangeException.
                result.GetArts = Utils.stringToBool(reader["GetArts"].ToString());
                result.GetComplexArtChars = Utils.stringToBool(reader["GetComplexArtChars"].ToString());
                result.GetBarcodes = Utils.stringToBool(reader["GetBarcodes"].ToString());
                result.GetCategories = Utils.stringToBool(reader["GetCategories"].ToString());
                result.GetDocStatuses = Utils.stringToBool(reader["GetDocStatuses"].ToString());
                result.GetPayStatuses = Utils.stringToBool(reader["GetPayStatuses"].ToString());
                result.GetPrices = Utils.stringToBool(reader["GetPrices"].ToString());
                result.GetProperties = Utils.stringToBool(reader["GetProperties"].ToString());
                result.GetPropertyValues = Utils.stringToBool(reader["GetPropertyValues"].ToString());
                result.GetShops = Utils.stringToBool(reader["GetShops"].ToString());
                result.GetPartners = Utils.stringToBool(reader["GetPartners"].ToString());
                result.GetUsers = Utils.stringToBool(reader["GetUsers"].ToString());
                result.GetDeliveryReasonsCancel = Utils.stringToBool(reader["GetDeliveryReasonsCancel"].ToString());
                result.GetImages = Utils.stringToBool(reader["GetImages"].ToString());
                // The clear flags follow the load flags; fields not read here keep the values a
                // new Stack gives them.
                result.ClearArts = Utils.stringToBool(reader["ClearArts"].ToString());
                result.ClearComplexArtChars = Utils.stringToBool(reader["ClearComplexArtChars"].ToString());
                result.ClearBarcodes = Utils.stringToBool(reader["ClearBarcodes"].ToString());
                result.ClearCategories = Utils.stringToBool(reader["ClearCategories"].ToString());
                result.ClearDocStatuses = Utils.stringToBool(reader["ClearDocStatuses"].ToString());
                result.ClearPayStatuses = Utils.stringToBool(reader["ClearPayStatuses"].ToString());
                result.ClearPrices = Utils.stringToBool(reader["ClearPrices"].ToString());
                result.ClearProperties = Utils.stringToBool(reader["ClearProperties"].ToString());
                result.ClearPropertyValues = Utils.stringToBool(reader["ClearPropertyValues"].ToString());
                result.ClearShops = Utils.stringToBool(reader["ClearShops"].ToString());
                result.ClearUsers = Utils.stringToBool(reader["ClearUsers"].ToString());
                result.ClearDeliveryReasonsCancel = Utils.stringToBool(reader["ClearDeliveryReasonsCancel"].ToString());
                result.ClearImages = Utils.stringToBool(reader["ClearImages"].ToString());
            }

            reader.Close();
            // Returns the Stack built from the last row, or null when there was none.
            return result;
        }

        /// <summary>
        /// Получает картинки артикулов для устройства
        /// </summary>
        /// <returns>Массив из Image</returns>
        public Image[] GetArtImages()
        {
            // Images are collected from the local images folder, not from the database, and only
            // files whose parent folder maps to a known art char are kept.
            List<Image> result = new List<Image>();

            // The folder path comes from the database settings file on every call, so a changed
            // setting takes effect on the next download.
            LocalSettings settings = new LocalSettings(LocalSettings.DATABASE_SETTINGS);
            settings.Load();
            string folder = settings.ImagesFolder;
            // A missing or empty folder setting ends the call with an empty array before any file
            // is enumerated or any query runs.
            if (!System.IO.Directory.Exists(folder))
            { // Если указанная папка не существует выходим
                // Returns an empty array rather than null, so callers can iterate the result
                // without a null check.
                return new Image[] { }; ;
            }

            // Статические пути указаны для того чтобы видеть как формируется строка пути до картинки
            foreach (string pathFile in System.IO.Directory.EnumerateFiles(folder, "*.*", System.IO.SearchOption.AllDirectories))
            {
                // Files are enumerated through all subfolders, and each candidate's extension
                // comes from Utils.getFileExtension.
                string extention = Utils.getFileExtension(pathFile);
                // Extensions are compared with string.Equals against five fixed lowercase strings
                // including the dot, which is an exact ordinal match; whether an uppercase
                // extension passes depends on what Utils.getFileExtension returns.
                if (!Utils.nullOrEmpty(extention) &&
                    (extention.Equals(".jpeg") || extention.Equals(".jpg")
                    || extention.Equals(".png") || extention.Equals(".jfif")
                    || extention.Equals(".jpe"))) // Расширение картинки должно подходить под маску
                {
                    // Папка
                    // E:\Картинки\БЕЕЕЕЕЕЕЕЕЕЕЕЕЕЕЕЕЕЕЕЕЕЕЕЕЕЕЕЕЕЕЕЕЕЕЕЕЕ 
                    DirectoryInfo innerDirInfo = new DirectoryInfo(Path.GetDirectoryName(pathFile));
                    // БЕЕЕЕЕЕЕЕЕЕЕЕЕЕЕЕЕЕЕЕЕЕЕЕЕЕЕЕЕЕЕЕЕЕЕЕЕЕЕЕ
                    string outFolder = innerDirInfo.Name;
                    // SQL запросом получаем внутренний ID по наружнему
                    int innerID = this.GetInnerCharID(outFolder);
                    // Имя файла
                    // E:\Картинки\БЕЕЕЕЕЕЕЕЕЕЕЕЕЕЕЕЕЕЕЕЕЕЕЕЕЕЕЕЕЕЕЕЕЕЕЕЕ.jpg
                    FileInfo fileInfo = new FileInfo(Path.GetFileName(pathFile));
                    // File.jpg
                    string fileName = fileInfo.Name;
                    // The immediate parent folder's name is looked up as an outer ID: a file in a
                    // folder named A12 queries A12, and a result of 0 means no art char was found,
                    // so the file is skipped. Each image file costs one query.
                    if (innerID != 0)
                    { // Сохранить картинку для устройства
                        Image image = new Image();
                        // Only the bare file name is stored, so two files with the same name in
                        // different folders give two entries with equal names but different
                        // ArtChar_IDs.
                        image.Name = fileName;
                        image.ArtChar_ID = innerID;
                        image.Extension = extention;
                        // The whole file is read into memory and Base64 encoded; every 3 bytes
                        // become 4 characters, so a 300 KB picture travels as about 400 KB of
                        // text.
                        image.ImageBase64 = Convert.ToBase64String(File.ReadAllBytes(pathFile));

                        result.Add(image);
                    }
                }
            }
            // The order of the array follows the order in which Directory.EnumerateFiles returns
            // the files.
            return result.ToArray();
        }

        /// <summary>
        /// Translates an outer identifier, here a folder name, into the server ID of an art char
        /// through GetArtCharInnerIDByOutID; it returns 0 when no row comes back and the ID of the
        /// last row when several do.
        /// </summary>
        private int GetInnerCharID(string outID)
        {
            int result = 0;
            SqlCommand command = new SqlCommand("EXECUTE GetArtCharInnerIDByOutID\r\n" +
                "@outID = @outID", DataBase.GetConnection());
            // The outer ID is bound as text, so folder names with quotes or spaces reach the
            // procedure unchanged.
            AddTextParameter(command, "@outID", outID);
            SqlDataReader reader = command.ExecuteReader();
            while (reader.Read())
            {
                // A NULL ID in the result throws InvalidCastException, which propagates out of
                // GetArtImages as well.
                result = Convert.ToInt32(reader["ID"]);
            }
            reader.Close();
            return result;
        }

        /// <summary>
        /// Получает штрихкоды для устройства
        /// </summary>
        /// <param name="deviceSN">Серийный номер устройства, для которого скачиваются штрихкоды</param>
        /// <returns>Массив из Barcode</returns>
        public Barcode[] GetBarcodes(string deviceSN)
        {
            // Barcodes are mapped without a ServerID of their own; each one is identified by its
            // value and the art char it belongs to.
            List<Barcode> result = new List<Barcode>();
            SqlCommand command = new SqlCommand("EXECUTE DeviceGetBarcodes\r\n" +
                "@DeviceSN = @DeviceSN", DataBase.GetConnection());
            // Only the serial number is bound to DeviceGetBarcodes.
            AddTextParameter(command, "@DeviceSN", deviceSN);
            SqlDataReader reader = command.ExecuteReader();
            while (reader.Read())
            {
                Barcode barcode = new Barcode();
                // The barcode text comes from the Barcode column and is kept as text, so leading
                // zeros are preserved.
                barcode.Value = reader["Barcode"].ToString();
                // A barcode row without an ArtCharID throws InvalidCastException instead of being
                // skipped.
                barcode.ArtChar_ID = Convert.ToInt32(reader["ArtCharID"]);
                barcode.IsUpdated = Utils.stringToBool(reader["IsUpdated"].ToString());
                barcode.IsDeleted = Utils.stringToBool(reader["IsDeleted"].ToString());
                result.Add(barcode);
            }
            reader.Close();
            // Returns an empty array when no barcodes are queued.
            return result.ToArray();
        }

        /// <summary>
        /// Получает причины отказа для устройства
        /// </summary>
        /// <param name="deviceSN">Серийный номер устройства, для которого скачиваются причини отказов</param>
        /// <returns>Массив из DeliveryReasonCancel</returns>
        public DeliveryReasonCancel[] GetDeliveryReasonsCancel(string deviceSN)
        {
            // Cancel reasons carry a text and a flag telling whether a comment is required when
            // the reason is chosen.
            List<DeliveryReasonCancel> result = new List<DeliveryReasonCancel>();
            SqlCommand command = new SqlCommand("EXECUTE DeviceGetDeliveryReasonsCancel\r\n" +
                "@DeviceSN = @DeviceSN", DataBase.GetConnection());
            // The serial number is the only bound value.
            AddTextParameter(command, "@DeviceSN", deviceSN);
            SqlDataReader reader = command.ExecuteReader();
            while (reader.Read())
            {
                DeliveryReasonCancel reasonCancel = new DeliveryReasonCancel();
                reasonCancel.ID = Convert.ToInt32(reader["ServerID"]);
                reasonCancel.Value = reader["Value"].ToString();
                // WithComment is parsed from text like the sync flags.
                reasonCancel.WithComment = Utils.stringToBool(reader["WithComment"].ToString());
                reasonCancel.IsUpdated = Utils.stringToBool(reader["IsUpdated"].ToString());
                reasonCancel.IsDeleted = Utils.stringToBool(reader["IsDeleted"].ToString());
                result.Add(reasonCancel);
            }
            reader.Close();
            // Returns an empty array when nothing is queued for the device.
            return result.ToArray();
        }

        /// <summary>
        /// Возвращает статусы оплат для устройства
        /// </summary>
        /// <param name="deviceSN">Серийный номер устройства</param>
        /// <returns>Массив из PayStatus</returns>
        public PayStatus[] DeviceGetPayStatuses(string deviceSN)
        {
            // Pay statuses are mapped as ID, text and the two sync flags.
            List<PayStatus> result = new List<PayStatus>();
            SqlCommand command = new SqlCommand("EXECUTE DeviceGetPayStatuses\r\n" +
                "@DeviceSN = @DeviceSN", DataBase.GetConnection());
            // Only the serial number is bound to DeviceGetPayStatuses.
            AddTextParameter(command, "@DeviceSN", deviceSN);
            SqlDataReader reader = command.ExecuteReader();
            while (reader.Read())
            {
                PayStatus payStatus = new PayStatus();
                payStatus.ID = Convert.ToInt32(reader["ServerID"]);
                // Value holds the status text as stored, empty when NULL.
                payStatus.Value = reader["Value"].ToString();
                payStatus.IsUpdated = Utils.stringToBool(reader["IsUpdated"].ToString());
                payStatus.IsDeleted = Utils.stringToBool(reader["IsDeleted"].ToString());
                result.Add(payStatus);
            }
            reader.Close();
            // An empty result gives an empty array, not null.
            return result.ToArray();
        }

        /// <summary>
        /// Получает статусы документов для устройства
        /// </summary>
        /// <param name="deviceSN">Серийный номер устройства</param>
        /// <returns>Массив из DocStatus</returns>
        public DocStatus[] DeviceGetDocStatuses(string deviceSN)
        {
            // Document statuses use the same shape as pay statuses: ID, text and the two sync
            // flags.
            List<DocStatus> result = new List<DocStatus>();
            SqlCommand command = new SqlCommand("EXECUTE DeviceGetDocStatuses\r\n" +
                "@DeviceSN = @DeviceSN", DataBase.GetConnection());
            // Only the serial number is bound to DeviceGetDocStatuses.
            AddTextParameter(command, "@DeviceSN", deviceSN);
            SqlDataReader reader = command.ExecuteReader();
            while (reader.Read())
            {
                DocStatus docStatus = new DocStatus();
                docStatus.ID = Convert.ToInt32(reader["ServerID"]);
                // Value holds the status text as stored, empty when NULL.
                docStatus.Value = reader["Value"].ToString();
                docStatus.IsUpdated = Utils.stringToBool(reader["IsUpdated"].ToString());
                docStatus.IsDeleted = Utils.stringToBool(reader["IsDeleted"].ToString());
                result.Add(docStatus);
            }
            reader.Close();
            // An empty result gives an empty array, not null.
            return result.ToArray();
        }

        #region DeliveryDocs

        /// <summary>
        ///  Метод для получения количества документов для устройства( DEPRECATED )
        /// </summary>
        /// <param name="deviceSN">Серийный номер документа</param>
        /// <returns>Количество документов</returns>
        public int GetQtyStackDocs(string deviceSN)
        {
            // Stays 0 if no row is read, although a COUNT query always returns exactly one row.
            int qtyDocs = 0;

            // A plain query rather than a procedure: an unknown serial number makes the subquery
            // NULL, no StackDocs row matches and the count is 0; two devices with the same serial
            // number make the subquery return more than one value and SQL Server raises an error.
            SqlCommand command = new SqlCommand("SELECT COUNT(*) AS Qty " +
                "\nFROM StackDocs " +
                "\nWHERE Device_ID = (SELECT ID " +
                "\n                   FROM Devices " +
                "\n                   WHERE SN = @DeviceSN)", DataBase.GetConnection());
            AddTextParameter(command, "@DeviceSN", deviceSN);
            SqlDataReader reader = command.ExecuteReader();
            while (reader.Read())
            {
                // Example: three StackDocs rows for the device give 3.
                qtyDocs = Convert.ToInt32(reader["Qty"]);
            }
            reader.Close();
            return qtyDocs;
        }

        /// <summary>
        /// Получает доставки доставки для устройства
        /// </summary>
        /// <param name="deviceSN">Серийный номер устройства</param>
        /// <param name="user_ID">ID пользователя</param>
        /// <returns>массив Delivery</returns>
        public Delivery[] GetDeviceDeliveries(string deviceSN, int user_ID)
        {
            // Deliveries are read with their header fields, and for each one that is not deleted
            // the details, payments and, when the setting asks for it, the arts are loaded through
            // further queries.
            List<Delivery> result = new List<Delivery>();
            // The user ID is an integer concatenated into the text, so 7 gives ",@User_ID = 7";
            // only the serial number is bound.
            SqlCommand command = new SqlCommand("EXECUTE DeviceGetDeliveries\r\n" +
                    "@DeviceSN = @DeviceSN" +
                    ",@User_ID = " + user_ID, DataBase.GetConnection());
            // Bound after the text is built; the @DeviceSN name in the text must match the
            // parameter name exactly.
            AddTextParameter(command, "@DeviceSN", deviceSN);
            SqlDataReader reader = command.ExecuteReader();
            while (reader.Read())
            {
                Delivery doc = new Delivery();
                doc.ID = Convert.ToInt32(reader["ServerID"]);
                // All date columns are kept as text in whatever form the procedure returns them,
                // empty when NULL.
                doc.Date = reader["Date"].ToString();
                doc.DateStart = reader["DateStart"].ToString();
                doc.DateFrom = reader["DateFrom"].ToString();
                doc.DateTo = reader["DateTo"].ToString();
                doc.Number = reader["Number"].ToString();
                doc.Barcode = reader["Barcode"].ToString();
                // TypePay and Priority must be non-null integers; a NULL in either throws
                // InvalidCastException.
                doc.TypePay = Convert.ToInt32(reader["TypePay"]);
                doc.IsUnloaded = Utils.stringToBool(reader["IsUnloaded"].ToString());
                doc.Comment = reader["Comment"].ToString();
                doc.Phones = reader["Phones"].ToString();
                doc.Email = reader["Email"].ToString();
                doc.Address = reader["Address"].ToString();
                doc.ClientName = reader["ClientName"].ToString();
                doc.Manager = reader["Manager"].ToString();
                doc.Priority = Convert.ToInt32(reader["Priority"]);
                doc.DeviceSN = reader["DeviceSN"].ToString();
                doc.FiscalTags = reader["FiscalTags"].ToString();
                // Only the IDs of the document status, pay status and user are filled; the other
                // fields of these objects keep their defaults and must be matched against the
                // device's own lists.
                doc.DocStatus = new DocStatus() { ID = Convert.ToInt32(reader["DocStatus_ServerID"]) };
                doc.PayStatus = new PayStatus();
                doc.PayStatus.ID = Convert.ToInt32(reader["PayStatus_ServerID"]);
                doc.User = new User() { ID = Convert.ToInt32(reader["User_ServerID"]) };
                doc.IsNeedClearDetails = Utils.stringToBool(reader["IsNeedClearDetails"].ToString());
                doc.IsUpdated = Utils.stringToBool(reader["IsUpdated"].ToString());
                doc.IsDeleted = Utils.stringToBool(reader["IsDeleted"].ToString());

                // Deleted deliveries skip all nested queries and get empty arrays, so the device
                // learns of the deletion without loading details.
                if (!doc.IsDeleted)
                {
                    // These nested calls run while this method's reader is still open on the
                    // connection from DataBase.GetConnection, so that connection has to accept a
                    // second active command; each call is one more procedure execution per
                    // delivery.
                    doc.DeliveryDetails = GetDeviceDeliveryItems(deviceSN, doc.ID);
                    doc.DeliveryPayments = GetDeliveryPayments(doc.ID);
                    // The settings file is loaded again for every delivery that is not deleted.
                    LocalSettings settings = new LocalSettings(LocalSettings.DATABASE_SETTINGS);
                    settings.Load();
                    // When UnloadArtWithDeliveryOrder is off, DeliveryArts is not assigned here
                    // and stays as the new Delivery object holds it.
                    if (settings.UnloadArtWithDeliveryOrder)
                    {
                        // Example: a delivery with three distinct arts adds one GetDeliveryArts
                        // call and three GetArtChars calls to this row.
                        doc.DeliveryArts = GetDeliveryArts(doc.ID);
                    }
                }
                else
                {
                    // Empty arrays instead of null keep the shape of a deleted delivery the same
                    // as a live one for the device.
                    doc.DeliveryDetails = new DeliveryDetail[] { };
                    doc.DeliveryPayments = new DeliveryPayment[] { };
                    doc.DeliveryArts = new Art[] { };
                }
                result.Add(doc);
            }
            reader.Close();
            // The reader is closed after all nested reads finished, so during the loop two or more
            // readers are open at once.
            return result.ToArray();
        }
        /// <summary>
        /// Получает параметры арт. и данные самих артикулов, доставки по ArtChar на сервере его ID.
        /// </summary>
        /// <param name="deliveryID">ID доставки на сервере</param>
        /// <returns>Array of Art</returns>
        public Art[] GetDeliveryArts(int deliveryID)
        {
            // Arts belonging to one delivery are read together with all their art chars, so the
            // device can show the goods without a separate download.
            List<Art> result = new List<Art>();
            // The delivery ID is concatenated into the text, so 15 gives "@Delivery_ID = 15";
            // there are no bound parameters.
            SqlCommand command = new SqlCommand("EXECUTE GetDeliveryArts\r\n" +
                    "@Delivery_ID = " + deliveryID, DataBase.GetConnection());
            SqlDataReader reader = command.ExecuteReader();
            // The DEMO decision is made once before the loop, as in DeviceGetArts.
            String demo = "";
            if (License.getCurrentLicense() == Enums.Licenses.DEMO)
            {
                demo = "[ДЕМО] ";
            }

            while (reader.Read())
            {
                Art art = new Art();
                art.ID = Convert.ToInt32(reader["ServerID"]);
                art.Name = reader["Name"].ToString();
                // Under DEMO both the art and, inside GetArtChars, each art char get the same
                // prefix.
                art.Name = demo + art.Name;
                art.CategoryID = reader["CategoryID"].ToString();
                art.Description = reader["Description"].ToString();
                // GetArtChars runs while this reader is open, one more query per art: ten arts
                // mean eleven procedure calls in total.
                art.ArtChars = GetArtChars(art.ID);
                result.Add(art);
            }
            reader.Close();
            // Returns an empty array when the delivery has no arts.
            return result.ToArray();
        }
        /// <summary>
        /// Получает данные ArtChars для Delivery
        /// </summary>
        /// <param name="artID">ID Арт в БД сервера</param>
        /// <returns>Array of ArtChar</returns>
        public ArtChar[] GetArtChars(int artID)
        {
            // Art chars of one art are read with tax, subject type and fiscal tags only, without
            // the sync flags used by DeviceGetArtChars.
            List<ArtChar> result = new List<ArtChar>();

            // The art ID is concatenated into the text; there are no bound parameters.
            SqlCommand command = new SqlCommand("EXECUTE GetArtChars\r\n" +
                    "@Art_ID = " + artID, DataBase.GetConnection());
            SqlDataReader reader = command.ExecuteReader();

            // The prefix is prepared once here, but the license is asked again for every row below
            // before it is applied.
            String demo = "";
            if (License.getCurrentLicense() == Enums.Licenses.DEMO)
            {
                demo = "[ДЕМО] ";
            }

            while (reader.Read())
            {
                ArtChar artChar = new ArtChar();
                artChar.ID = Convert.ToInt32(reader["ServerID"]);
                artChar.Name = reader["Name"].ToString();
                // Under DEMO the prefix is added exactly once per name, so "1 kg" becomes "[ДЕМО]
                // 1 kg".
                if (License.getCurrentLicense() == Enums.Licenses.DEMO)
                {
                    artChar.Name = demo + artChar.Name;
                }
                // NDS is parsed from text as a double here, while delivery details read their NDS
                // as an integer.
                artChar.NDS = Utils.stringToDouble(reader["NDS"].ToString());
                // ArtID is taken from the argument, not from a column, so every entry points to
                // the art that was asked for.
                artChar.ArtID = artID;
                // SubjectType must be a non-null integer; a NULL throws InvalidCastException.
                artChar.SubjectType = Convert.ToInt32(reader["SubjectType"]);
                artChar.FiscalTags = reader["FiscalTags"].ToString();
                result.Add(artChar);
            }
            reader.Close();
            // Returns an empty array when the art has no art chars.
            return result.ToArray();
        }

        /// <summary>
        /// Получает детали доставки по ID для устройства( кол-во, цену )
        /// </summary>
        /// <param name="deviceSN">Серийный номер устройства</param>
        /// <returns>массив DeliveryDetail</returns>
        public DeliveryDetail[] GetDeviceDeliveryItems(string deviceSN, int serverDeliveryID)
        {
            // Details of one delivery are read for a device with quantity, price, discount and
            // cancel data; under DEMO the price and discount sum are replaced.
            List<DeliveryDetail> result = new List<DeliveryDetail>();
            // The delivery ID is concatenated into the text while the serial number is bound, so
            // both identify which rows DeviceGetDeliveryDetails returns.
            SqlCommand command = new SqlCommand("EXECUTE DeviceGetDeliveryDetails\r\n" +
                    "@DeviceSN = @DeviceSN" +
                    ",@Delivery_ID = " + serverDeliveryID, DataBase.GetConnection());
            AddTextParameter(command, "@DeviceSN", deviceSN);
            SqlDataReader reader = command.ExecuteReader();
            while (reader.Read())
            {
                DeliveryDetail dd = new DeliveryDetail();
                dd.ID = Convert.ToInt32(reader["ServerID"]);
                // Quantity, price, discount sum and discount percent are parsed from text through
                // Utils.stringToDouble, so fractional quantities such as 1.5 are kept.
                dd.Qty = Utils.stringToDouble(reader["Qty"].ToString());
                dd.Price = Utils.stringToDouble(reader["Price"].ToString());
                dd.SumOfSale = Utils.stringToDouble(reader["SumOfSale"].ToString());
                dd.PercentOfSale = Utils.stringToDouble(reader["PercentOfSale"].ToString());
                // NDS is read as an integer; Convert.ToInt32 rounds a fractional column value to
                // the nearest even integer, so 18.5 becomes 18.
                dd.NDS = Convert.ToInt32(reader["NDS"]);

                dd.Delivery_ID = Convert.ToInt32(reader["Delivery_ServerID"]);
                dd.ArtChar_ID = Convert.ToInt32(reader["ArtChar_ServerID"]);
                // A detail without a cancel reason must still have a non-null value in this
                // column, because Convert.ToInt32 throws on NULL.
                dd.DeliveryReasonCancel_ID = Convert.ToInt32(reader["DeliveryReasonCancel_ServerID"]);

                dd.CommentCancel = reader["CommentCancel"].ToString();

                // IsCanceled marks a detail the courier has cancelled; the reason and comment
                // above describe why.
                dd.IsCanceled = Utils.stringToBool(reader["IsCanceled"].ToString());
                dd.IsUpdated = Utils.stringToBool(reader["IsUpdated"].ToString());
                dd.IsDeleted = Utils.stringToBool(reader["IsDeleted"].ToString());
                dd.FiscalTags = reader["FiscalTags"].ToString();
                // The DEMO override comes after all columns are read: the price becomes 15 and a
                // positive discount sum becomes 1, while quantity and discount percent are kept.
                if (License.getCurrentLicense() == Enums.Licenses.DEMO)
                {
                    dd.Price = 15;
                    // Example under DEMO: a discount sum of 250 becomes 1, a sum of 0 stays 0.
                    if (dd.SumOfSale > 0)
                        dd.SumOfSale = 1;
                }
                result.Add(dd);
            }
            reader.Close();
            // Returns an empty array when the delivery has no details.
            return result.ToArray();
        }

        /// <summary>
        /// Получает возвраты доставок для устройства
        /// </summary>
        /// <param name="deviceSN">Серийный номер устройства</param>
        /// <param name="user_ID">ID пользователя</param>
        /// <returns>массив DeliveryRefund</returns>
        public DeliveryRefund[] GetDeviceDeliveryRefunds(string deviceSN, int user_ID)
        {
            // Delivery refunds are read like deliveries, each linked to the delivery it returns
            // goods from, and refunds without a number are left out of the result.
            List<DeliveryRefund> result = new List<DeliveryRefund>();
            // The user ID is concatenated into the text and the serial number is bound.
            SqlCommand command = new SqlCommand("EXECUTE DeviceGetDeliveryRefunds\r\n" +
                    "@DeviceSN = @DeviceSN" +
                    ",@User_ID = " + user_ID, DataBase.GetConnection());
            AddTextParameter(command, "@DeviceSN", deviceSN);
            SqlDataReader reader = command.ExecuteReader();
            while (reader.Read())
            {
                DeliveryRefund doc = new DeliveryRefund();
                doc.ID = Convert.ToInt32(reader["ServerID"]);
                // Delivery_ServerID is the ID of the delivery this refund belongs to; a NULL
                // throws InvalidCastException.
                doc.Delivery_ServerID = Convert.ToInt32(reader["Delivery_ServerID"]);
                doc.Date = reader["Date"].ToString();
                doc.DateStart = reader["DateStart"].ToString();
                doc.DateFrom = reader["DateFrom"].ToString();
                doc.DateTo = reader["DateTo"].ToString();
                doc.Number = reader["Number"].ToString();
                doc.Barcode = reader["Barcode"].ToString();
                // TypePay and Priority must be non-null integers, as in the delivery reader.
                doc.TypePay = Convert.ToInt32(reader["TypePay"]);
                doc.Comment = reader["Comment"].ToString();
                doc.Phones = reader["Phones"].ToString();
                doc.Email = reader["Email"].ToString();
                doc.Address = reader["Address"].ToString();
                doc.ClientName = reader["ClientName"].ToString();
                doc.Manager = reader["Manager"].ToString();
                doc.Priority = Convert.ToInt32(reader["Priority"]);
                doc.DeviceSN = reader["DeviceSN"].ToString();
                doc.FiscalTags = reader["FiscalTags"].ToString();
                // Only the IDs of the status, pay status and user are filled; the rest of those
                // objects keeps default values.
                doc.DocStatus = new DocStatus();
                doc.DocStatus.ID = Convert.ToInt32(reader["DocStatus_ServerID"]);
                doc.PayStatus = new PayStatus() { ID = Convert.ToInt32(reader["PayStatus_ServerID"]) };
                doc.User = new User() { ID = Convert.ToInt32(reader["User_ServerID"]) };

                doc.IsNeedClearDetails = Utils.stringToBool(reader["IsNeedClearDetails"].ToString());
                doc.IsUpdated = Utils.stringToBool(reader["IsUpdated"].ToString());
                doc.IsDeleted = Utils.stringToBool(reader["IsDeleted"].ToString());

                // Deleted refunds get empty arrays and skip all nested queries.
                if (!doc.IsDeleted)
                {
                    // Nested queries run while this reader is open, so the connection has to
                    // accept a second active command, as in GetDeviceDeliveries.
                    doc.DeliveryRefundDetails = GetDeviceDeliveryRefundItems(deviceSN, doc.ID);
                    doc.DeliveryRefundPayments = GetDeliveryRefundPayments(doc.ID);
                    // The settings file is reloaded for every refund that is not deleted.
                    LocalSettings settings = new LocalSettings(LocalSettings.DATABASE_SETTINGS);
                    settings.Load();
                    if (settings.UnloadArtWithDeliveryOrder)
                    {
                        doc.DeliveryRefundArts = GetDeliveryRefundArts(doc.ID);
                    }
                    else
                    {
                        // Here the arts get an empty array when the setting is off, so
                        // DeliveryRefundArts is never left unassigned.
                        doc.DeliveryRefundArts = new Art[] { };
                    }
                }
                else
                {
                    doc.DeliveryRefundDetails = new DeliveryRefundDetail[] { };
                    doc.DeliveryRefundPayments = new DeliveryRefundPayment[] { };
                    doc.DeliveryRefundArts = new Art[] { };
                }
                // Refunds whose Number is NULL or empty are dropped; DBNull.ToString gives an
                // empty string, so a NULL number is excluded too, after its nested queries have
                // already run.
                if (doc.Number != null && doc.Number != "")
                    result.Add(doc);
            }
            reader.Close();
            // The result can be shorter than the number of rows read because of the number filter
            // above.
            return result.ToArray();
        }
        /// <summary>
        /// Получает задачи на доставку для устройства
        /// </summary>
        /// <param name="deviceSN">Серийный номер устройства</param>
        /// <param name="user_ID">ID пользователя</param>
        /// <returns>массив task</returns>
        public DeliveryTask[] GetDeviceDeliveryTasks(string deviceSN, int user_ID)
        {
            // Delivery tasks are read as headers only, with no details, payments or arts, and
            // deleted tasks are kept in the result with their flag set.
            List<DeliveryTask> result = new List<DeliveryTask>();
            // The user ID is concatenated into the text and the serial number is bound.
            SqlCommand command = new SqlCommand("EXECUTE DeviceGetDeliveryTasks\r\n" +
                    "@DeviceSN = @DeviceSN" +
                    ",@User_ID = " + user_ID, DataBase.GetConnection());
            AddTextParameter(command, "@DeviceSN", deviceSN);
            SqlDataReader reader = command.ExecuteReader();
            while (reader.Read())
            {
                DeliveryTask doc = new DeliveryTask();
                doc.ID = Convert.ToInt32(reader["ServerID"]);
                doc.Date = reader["Date"].ToString();
                doc.DateStart = reader["DateStart"].ToString();
                doc.DateFrom = reader["DateFrom"].ToString();
                doc.DateTo = reader["DateTo"].ToString();
                doc.Number = reader["Number"].ToString();
                doc.Barcode = reader["Barcode"].ToString();
                // Tasks carry a Description field that deliveries and refunds do not have, but no
                // email, pay type or fiscal tags.
                doc.Description = reader["Description"].ToString();
                doc.Comment = reader["Comment"].ToString();
                doc.Phones = reader["Phones"].ToString();
                doc.Address = reader["Address"].ToString();
                doc.Manager = reader["Manager"].ToString();
                doc.ClientName = reader["ClientName"].ToString();
                // Priority must be a non-null integer; a NULL throws InvalidCastException.
                doc.Priority = Convert.ToInt32(reader["Priority"]);
                doc.DeviceSN = reader["DeviceSN"].ToString();
                // Only the IDs of the status and user are filled; tasks have no pay status.
                doc.DocStatus = new DocStatus();
                doc.DocStatus.ID = Convert.ToInt32(reader["DocStatus_ServerID"]);
                doc.User = new User() { ID = Convert.ToInt32(reader["User_ServerID"]) };

                doc.IsUpdated = Utils.stringToBool(reader["IsUpdated"].ToString());
                doc.IsDeleted = Utils.stringToBool(reader["IsDeleted"].ToString());

                // Every row is added, whether deleted or not, and no nested query runs.
                result.Add(doc);
            }
            reader.Close();
            return result.ToArray();
        }
        /// <summary>
        /// Получает детали возвратов с ID, для устройства
        /// </summary>
        /// <param name="deviceSN">Серийный номер устройства</param>
        /// <param name="serverDeliveryRefundID">Внутренний deliveryRefund ID</param>
        /// <returns>массив DeliveryRefundDetail</returns>
        public DeliveryRefundDetail[] GetDeviceDeliveryRefundItems(string deviceSN, int serverDeliveryRefundID)
        {
            // Details of one delivery refund are read for a device; under DEMO the price and
            // positive discount sums are replaced as for delivery details.
            List<DeliveryRefundDetail> result = new List<DeliveryRefundDetail>();
            // The refund ID is concatenated into the text and the serial number is bound.
            SqlCommand command = new SqlCommand("EXECUTE DeviceGetDeliveryRefundDetails\r\n" +
                    "@DeviceSN = @DeviceSN" +
                    ",@DeliveryRefund_ID = " + serverDeliveryRefundID, DataBase.GetConnection());
            AddTextParameter(command, "@DeviceSN", deviceSN);
            SqlDataReader reader = command.ExecuteReader();
            while (reader.Read())
            {
                DeliveryRefundDetail dd = new DeliveryRefundDetail();
                dd.ID = Convert.ToInt32(reader["ServerID"]);
                // Numeric fields are parsed from text; NDS below is read as an integer, so a
                // fractional value is rounded to the nearest even integer.
                dd.Qty = Utils.stringToDouble(reader["Qty"].ToString());
                dd.Price = Utils.stringToDouble(reader["Price"].ToString());
                dd.SumOfSale = Utils.stringToDouble(reader["SumOfSale"].ToString());
                dd.PercentOfSale = Utils.stringToDouble(reader["PercentOfSale"].ToString());
                dd.NDS = Convert.ToInt32(reader["NDS"]);

                // DeliveryRefund_ServerID and ArtChar_ServerID must be non-null integers.
                dd.DeliveryRefund_ID = Convert.ToInt32(reader["DeliveryRefund_ServerID"]);
                dd.ArtChar_ID = Convert.ToInt32(reader["ArtChar_ServerID"]);

                dd.IsUpdated = Utils.stringToBool(reader["IsUpdated"].ToString());
                dd.IsDeleted = Utils.stringToBool(reader["IsDeleted"].ToString());
                // Refund details carry no cancel fields, only the sync flags and fiscal tags.
                dd.FiscalTags = reader["FiscalTags"].ToString();
                // Under DEMO the price becomes 15 and a discount sum above 0 becomes 1; a sum of 0
                // stays 0.
                if (License.getCurrentLicense() == Enums.Licenses.DEMO)
                {
                    dd.Price = 15;
                    if (dd.SumOfSale > 0)
                        dd.SumOfSale = 1;
                }
                result.Add(dd);
            }
            reader.Close();
            // Returns an empty array when the refund has no details.
            return result.ToArray();
        }
        /// <summary>
        /// Получает услуги доставки на возврат, для возвратов доставки по ID , возвратов доставки
        /// </summary>
        /// <param name="serverDeliveryRefundID">ID возврата доставки</param>
        /// <returns>массив DeliveryRefundPayment</returns>
        public DeliveryRefundPayment[] GetDeliveryRefundPayments(int serverDeliveryRefundID)
        {
            // Payments of one delivery refund are read with amount, pay type and a prepayment
            // flag.
            List<DeliveryRefundPayment> result = new List<DeliveryRefundPayment>();
            // The refund ID is concatenated into the text; there are no bound parameters.
            SqlCommand command = new SqlCommand("EXECUTE GetDeliveryRefundPayments\r\n" +
                    "@DeliveryRefundID = " + serverDeliveryRefundID, DataBase.GetConnection());
            SqlDataReader reader = command.ExecuteReader();
            while (reader.Read())
            {
                DeliveryRefundPayment dp = new DeliveryRefundPayment();
                dp.ID = Convert.ToInt32(reader["ServerID"]);
                // The amount is parsed from text through Utils.stringToDouble.
                dp.Value = Utils.stringToDouble(reader["Value"].ToString());
                dp.TypePay = Convert.ToInt32(reader["TypePay"]);
                dp.IsPrepayed = Utils.stringToBool(reader["IsPrepayed"].ToString());
                // DeliveryRefund_ID is taken from the argument, so every payment points to the
                // refund that was asked for.
                dp.DeliveryRefund_ID = serverDeliveryRefundID;
                result.Add(dp);
            }
            reader.Close();
            // Returns an empty array when the refund has no payments.
            return result.ToArray();
        }
        /// <summary>
        /// Получает арт, для возвратов доставки по ID, для возвратов доставки
        /// </summary>
        /// <param name="deliveryRefundID">ID возврата доставки</param>
        /// <returns>массив Art</returns>
        public Art[] GetDeliveryRefundArts(int deliveryRefundID)
        {
            // Arts of one delivery refund are read with all their art chars, in the same way
            // GetDeliveryArts does it for deliveries.
            List<Art> result = new List<Art>();

            // The refund ID is concatenated into the text.
            SqlCommand command = new SqlCommand("EXECUTE GetDeliveryRefundArts\r\n" +
                    "@DeliveryRefund_ID = " + deliveryRefundID, DataBase.GetConnection());
            SqlDataReader reader = command.ExecuteReader();
            String demo = "";

            // The DEMO decision is made once before the loop.
            if (License.getCurrentLicense() == Enums.Licenses.DEMO)
            {
                demo = "[ДЕМО] ";
            }

            while (reader.Read())
            {
                Art art = new Art();
                art.ID = Convert.ToInt32(reader["ServerID"]);
                art.Name = reader["Name"].ToString();
                art.Name = demo + art.Name;
                art.CategoryID = reader["CategoryID"].ToString();
                art.Description = reader["Description"].ToString();
                // One GetArtChars query per art runs while this reader is open, so five arts mean
                // six procedure calls.
                art.ArtChars = GetArtChars(art.ID);
                result.Add(art);
            }
            reader.Close();
            // Returns an empty array when the refund has no arts.
            return result.ToArray();
        }
        #endregion
        #region OrdersDocs
        /// <summary>
        /// Получает покупателя по штрих-коду
        /// </summary>
        /// <param name="barcode">Штрих-код покупателя</param>
        /// <returns>null или buyerCard</returns>
        public BuyerCard GetBuyerCardByBarcode(String barcode)
        {
            // Stays null when no card matches the barcode, so callers must check for null.
            BuyerCard result = null;
            SqlCommand command = new SqlCommand("EXECUTE DeviceGetBuyerCardByBarcode\r\n" +
                "@Barcode = @Barcode", DataBase.GetConnection());
            // The barcode is bound as text, so leading zeros and letters reach the procedure
            // unchanged.
            AddTextParameter(command, "@Barcode", barcode);
            SqlDataReader reader = command.ExecuteReader();
            while (reader.Read())
            {
                result = new BuyerCard();
                // With several matching rows, each one replaces the card, so the last row wins.
                result.ID = Convert.ToInt32(reader["ServerID"]);
                result.PercentSale = Utils.stringToDouble(reader["PercentSale"].ToString());
                // The barcode is copied from the argument, not read back from the result.
                result.Barcode = barcode;
            }

            reader.Close();
            return result;
        }
        /// <summary>
        /// Возвращает доступный для ардикула к продаже на складе магазина кол-во его товара
        /// </summary>
        /// <param name="artCharID">ID арт в Базе Данных</param>
        /// <param name="shopID">ID магазина</param>
        /// <param name="userID">ID пользователя</param>
        /// <returns></returns>
        public double GetAviableCharCountOnShop(int artCharID, int shopID, int userID)
        {
            // Stays 0 when the procedure returns no row, so a missing row and an empty stock look
            // the same to the caller.
            double result = 0;
            // All three IDs are integers concatenated into the text; there are no bound
            // parameters.
            SqlCommand command = new SqlCommand("EXECUTE GetAviableCharCountOnShop\r\n" +
                "@ArtCharID = " + artCharID + 
                ",@ShopID = " + shopID +
                ",@UserID = " + userID        
                , DataBase.GetConnection());
            SqlDataReader reader = command.ExecuteReader();

            while (reader.Read())
            {
                // The quantity is parsed from text and may be fractional; with several rows only
                // the last one counts.
                result = Utils.stringToDouble(reader["Qty"].ToString());          
            }
            reader.Close();

            return result;
        }
        /// <summary>
        /// Возвращает доступный для ардикула к продаже на складе его товара
        /// </summary>
        /// <param name="artCharID">ID арт в Базе Данных</param>
        /// <param name="userID">ID пользователя</param>
        /// <returns></returns>
        public double GetAviableCharCount(int artCharID, int userID)
        {
            // Same as GetAviableCharCountOnShop without a shop; 0 is returned when no row comes
            // back.
            double result = 0;
            // Both IDs are integers concatenated into the text, for example "@ArtCharID =
            // 12,@UserID = 3".
            SqlCommand command = new SqlCommand("EXECUTE GetAviableCharCount\r\n" +
                "@ArtCharID = " + artCharID +                
                ",@UserID = " + userID
                , DataBase.GetConnection());
            SqlDataReader reader = command.ExecuteReader();

            while (reader.Read())
            {
                // With several rows only the last quantity is kept.
                result = Utils.stringToDouble(reader["Qty"].ToString());    
            }
            reader.Close();

            return result;
        }

        /// <summary>
        /// Обновлят "электронную почту" покупателя в заказе
        /// </summary>
        /// <param name="orderID">ID заказа в БД</param>
        /// <param name="email">Почта покупателя</param>
        /// <returns></returns>
        public bool UpdateOrderEmail(int orderID, String email)
        {
            // Stays 0 if the procedure returns no row, which is reported as failure.
            int is_success = 0;
            // The order ID is concatenated and the email is bound; in "@Email = @Email" the left
            // name is the procedure's argument and the right one is the bound parameter.
            SqlCommand command = new SqlCommand("EXECUTE DeviceUpdateOrderEmail\r\n" +
                 "@OrderID = " + orderID + ",@Email =  @Email", DataBase.GetConnection());
            AddTextParameter(command, "@Email", email);
            SqlDataReader reader = command.ExecuteReader();
            while (reader.Read())
            {
                is_success = Convert.ToInt32(reader["IsSuccess"]);
            }
            reader.Close();
            // Only an IsSuccess of exactly 1 in the last row gives true; 0, 2 or no row give
            // false.
            return is_success == 1;
        }

        /// <summary>
        /// Обновляет <em>"способ оплаты"</em> в заказе
        /// </summary>
        /// <param name="orderID">ID заказа в БД</param>
        /// <param name="typePay">Способ оплаты</param>
        /// <returns></returns>
        /// <see cref="BuyWithCardOrder"/>
        /// <see cref="BuyWithCashOrder"/>
        /// <see cref="BuyWithMixedOrder"/>
        public bool UpdateOrderTypePay(int orderID, int typePay)
        {
            // Stays 0 if the procedure returns no row.
            int is_success = 0;
            // Both values are integers concatenated into the text, so there are no bound
            // parameters.
            SqlCommand command = new SqlCommand("EXECUTE DeviceUpdateOrderTypePay\r\n" +
                 "@OrderID = " + orderID + ",@TypePay =  " + typePay, DataBase.GetConnection());
            SqlDataReader reader = command.ExecuteReader();
            while (reader.Read())
            {
                is_success = Convert.ToInt32(reader["IsSuccess"]);
            }
            reader.Close();
            // Only an IsSuccess of exactly 1 gives true.
            return is_success == 1;
        }

        /// <summary>
        /// Обновляет <em>"телефон покупателя"</em> в заказе
        /// </summary>
        /// <param name="orderID">ID заказа в БД</param>
        /// <param name="phone">телефон покупателя</param>
        /// <returns></returns>
        public bool UpdateOrderPhone(int orderID, String phone)
        {
            // Stays 0 when no row comes back, so a missing result reads as failure.
            int is_success = 0;
            // The order ID is concatenated; the phone is bound as text, so a null phone arrives as
            // an empty string.
            SqlCommand command = new SqlCommand("EXECUTE DeviceUpdateOrderPhone\r\n" +
                 "@OrderID = " + orderID + ",@Phone =  @Phone", DataBase.GetConnection());
            AddTextParameter(command, "@Phone", phone);
            SqlDataReader reader = command.ExecuteReader();
            while (reader.Read())
            {
                is_success = Convert.ToInt32(reader["IsSuccess"]);
            }
            reader.Close();
            // Only an IsSuccess of exactly 1 in the last row gives true.
            return is_success == 1;
        }

        /// <summary>
        /// Обновляет <em>"комментарий"</em> к заказу в БД
        /// </summary>
        /// <param name="orderID">ID заказа в БД</param>
        /// <param name="comment">Комментарий к заказу</param>
        /// <returns></returns>
        public bool UpdateOrderComment(int orderID, String comment)
        {
            // Stays 0 when no row comes back.
            int is_success = 0;
            // The comment is bound as text, so line breaks and quotes in it do not change the
            // command text.
            SqlCommand command = new SqlCommand("EXECUTE DeviceUpdateOrderComment\r\n" +
                 "@OrderID = " + orderID + ",@Comment =  @Comment", DataBase.GetConnection());
            AddTextParameter(command, "@Comment", comment);
            SqlDataReader reader = command.ExecuteReader();
            while (reader.Read())
            {
                is_success = Convert.ToInt32(reader["IsSuccess"]);
            }
            reader.Close();
            // Only an IsSuccess of exactly 1 in the last row gives true.
            return is_success == 1;
        }

        /// <summary>
        /// Обновляет <em>"адрес покупателя"</em> в заказе по ID
        /// </summary>
        /// <param name="orderID">ID заказа в БД</param>
        /// <param name="address">адрес покупателя</param>
        /// <returns></returns>
        public bool UpdateOrderAddress(int orderID, String address)
        {
            // Stays 0 when no row comes back.
            int is_success = 0;
            // The order ID is concatenated; the address is bound, so a null address arrives as an
            // empty string.
            SqlCommand command = new SqlCommand("EXECUTE DeviceUpdateOrderAddress\r\n" +
                 "@OrderID = " + orderID + ",@Address =  @Address", DataBase.GetConnection());
            AddTextParameter(command, "@Address", address);
            SqlDataReader reader = command.ExecuteReader();
            while (reader.Read())
            {
                is_success = Convert.ToInt32(reader["IsSuccess"]);
            }
            reader.Close();
            // Only an IsSuccess of exactly 1 gives true.
            return is_success == 1;
        }



        /// <summary>
        /// Обновляет <em>"информацию о чеке"</em> в заказе по ID
        /// </summary>
        /// <param name="orderID">ID заказа в БД</param>
        /// <param name="KKMNumber">Номер кассы</param>
        /// <param name="KKMSessionNumber">Номер кассовой смены</param>
        /// <param name="chequeNumber">Номер чека</param>
        /// <param name="chequeDatePrint">Дата формирования чека</param>
        /// <param name="fiscalNumber">Номер фискального чека</param>
        /// <param name="fiscalReason">Фискальный признак (в случае с рейлвеем: код ошибок)</param>
        /// <returns></returns>
        public bool UpdateOrderChequeData(int orderID,
            String KKMNumber, int KKMSessionNumber, int chequeNumber, String chequeDatePrint, String fiscalNumber, String fiscalReason)
        {
            // Stays 0 when no row comes back.
            int is_success = 0;
            // The session number goes into the text bare, while the cheque number is wrapped in
            // quotes by String.Format, so 42 gives ",@ChequeNumber =  '42'"; the four text values
            // are bound below.
            SqlCommand command = new SqlCommand("EXECUTE DeviceUpdateOrderChequeData\r\n" +
                    "@OrderID = " + orderID +
                    ",@KKMNumber =  @KKMNumber" +
                    ",@KKMSessionNumber =  " + KKMSessionNumber +
                    String.Format(",@ChequeNumber =  '{0}'", chequeNumber) +
                    ",@ChequeDatePrint =  @ChequeDatePrint" +
                    ",@FiscalNumber =  @FiscalNumber" +
                    ",@FiscalReason =  @FiscalReason", DataBase.GetConnection());
            // The cash register number, print date, fiscal number and fiscal reason are bound as
            // text; null values arrive as empty strings.
            AddTextParameter(command, "@KKMNumber", KKMNumber);
            AddTextParameter(command, "@ChequeDatePrint", chequeDatePrint);
            AddTextParameter(command, "@FiscalNumber", fiscalNumber);
            AddTextParameter(command, "@FiscalReason", fiscalReason);
            SqlDataReader reader = command.ExecuteReader();
            while (reader.Read())
            {
                is_success = Convert.ToInt32(reader["IsSuccess"]);
            }
            reader.Close();
            // Only an IsSuccess of exactly 1 gives true.
            return is_success == 1;
        }

        /// <summary>
        /// Обновляет <em>"карту покупателя"</em> в заказе
        /// </summary>
        /// <param name="orderID">ID заказа в БД</param>
        /// <param name="buyerCardID">ID карты покупателя в БД</param>
        /// <returns></returns>
        /// <see cref="BuyerCard"/>
        public bool UpdateOrderBuyerCard(int orderID, int buyerCardID)
        {
            // Stays 0 when no row comes back.
            int is_success = 0;
            // Both IDs are integers concatenated into the text.
            SqlCommand command = new SqlCommand("EXECUTE DeviceUpdateOrderBuyerCard\r\n" +
                 "@OrderID = " + orderID + ",@BuyerCardID =  " + buyerCardID, DataBase.GetConnection());
            SqlDataReader reader = command.ExecuteReader();
            while (reader.Read())
            {
                is_success = Convert.ToInt32(reader["IsSuccess"]);
            }
            reader.Close();
            // Only an IsSuccess of exactly 1 gives true.
            return is_success == 1;
        }



        /// <summary>
        /// Обновляет <em>"статус документа"</em> в заказе
        /// </summary>
        /// <seealso cref="DocStatus"/>
        /// <param name="orderServerID">ID заказа в БД</param>
        /// <param name="docStatusServerID">ID статуса документа</param>
        /// <returns></returns>
        public bool UpdateOrderDocStatus(int orderServerID, int docStatusServerID)
        {
            // Stays 0 when no row comes back.
            int is_success = 0;
            // Both IDs are concatenated; the procedure's arguments here are @OrderID and
            // @DocStatusID.
            SqlCommand command = new SqlCommand("EXECUTE DeviceUpdateOrderDocStatus\r\n" +
                 "@OrderID = " + orderServerID + ",@DocStatusID =  " + docStatusServerID, DataBase.GetConnection());
            SqlDataReader reader = command.ExecuteReader();
            while (reader.Read())
            {
                is_success = Convert.ToInt32(reader["IsSuccess"]);
            }
            reader.Close();
            // Only an IsSuccess of exactly 1 gives true.
            return is_success == 1;
        }

        /// <summary>
        /// Обновляет <em>"статус оплаты"</em> в заказе
        /// </summary>
        /// <param name="orderServerID">ID заказа в БД</param>
        /// <param name="payStatusServerID">ID статуса оплаты</param>
        /// <returns></returns>
        public bool UpdateOrderPayStatus(int orderServerID, int payStatusServerID)
        {
            // Stays 0 when no row comes back.
            int is_success = 0;
            // This procedure takes @OrderServerID and @PayStatusServerID, names that differ from
            // the doc status call.
            SqlCommand command = new SqlCommand("EXECUTE DeviceUpdateOrderPayStatus\r\n" +
                 "@OrderServerID = " + orderServerID + ",@PayStatusServerID =  " + payStatusServerID, DataBase.GetConnection());
            SqlDataReader reader = command.ExecuteReader();
            while (reader.Read())
            {
                is_success = Convert.ToInt32(reader["IsSuccess"]);
            }
            reader.Close();
            // Only an IsSuccess of exactly 1 gives true.
            return is_success == 1;
        }

        /// <summary>
        /// Обновляет <em>"партнёра"</em> в заказе
        /// </summary>
        /// <param name="orderServerID">ID заказа в БД</param>
        /// <param name="partnerServerID">ID партнёра</param>
        /// <returns></returns>
        public bool UpdateOrderPartner(int orderServerID, int partnerServerID)
        {
            // Stays 0 when no row comes back.
            int is_success = 0;
            // Both IDs are concatenated into the text, under the procedure's @OrderServerID and
            // @PartnerServerID arguments.
            SqlCommand command = new SqlCommand("EXECUTE DeviceUpdateOrderPartner\r\n" +
                 "@OrderServerID = " + orderServerID + ",@PartnerServerID =  " + partnerServerID, DataBase.GetConnection());
            SqlDataReader reader = command.ExecuteReader();
            while (reader.Read())
            {
                is_success = Convert.ToInt32(reader["IsSuccess"]);
            }
            reader.Close();
            // Only an IsSuccess of exactly 1 gives true.
            return is_success == 1;
        }

        /// <summary>
        /// Создать заказ
        /// </summary>
        /// <param name="deviceSN">Серийный номер устройства</param>
        /// <param name="userID">ID пользователя</param>
        /// <param name="shopID">ID магазина</param>
        /// <param name="date">Дата создания</param>
        /// <param name="address">Адрес</param>
        /// <param name="fiscalTags">Фискальные данные</param>
        /// <returns></returns>
        public Order CreateOrder(String deviceSN, int userID, int shopID, String date, String address, String fiscalTags)
        {
            // Stays null when the procedure returns no row, so callers must check the result
            // before using the order.
            Order result = null;
            // The user and shop IDs are concatenated; the serial number, creation date, address
            // and fiscal tags are bound as text below.
            SqlCommand command = new SqlCommand("EXECUTE DeviceCreateOrder\r\n" +
                                                "@DeviceSN = @DeviceSN" +
                                                ",@UserID =  " + userID +
                                                ",@Shop_ID =  " + shopID +
                                                ",@DateOfCreateStr =  @DateOfCreateStr" +
                                                ",@Address =  @Address" +
                                                ",@FiscalTags =  @FiscalTags", DataBase.GetConnection());
            // The date is passed as text, so its format is whatever the caller sends and the
            // procedure has to parse it.
            AddTextParameter(command, "@DeviceSN", deviceSN);
            AddTextParameter(command, "@DateOfCreateStr", date);
            AddTextParameter(command, "@Address", address);
            AddTextParameter(command, "@FiscalTags", fiscalTags);
            SqlDataReader reader = command.ExecuteReader();
            while (reader.Read())
            {
                result = new Order();
                // The server's ID, outer ID, date and number come back from the procedure; with
                // several rows the last one is returned.
                result.ID = Convert.ToInt32(reader["ServerID"]);
                result.OutID = reader["OutID"].ToString();
                result.Date = reader["Date"].ToString();
                result.Number = reader["Number"].ToString();
                // Only the user's ID is filled, from the argument; the rest of the User object
                // keeps default values.
                result.User = new User() { ID = userID };
            }
            reader.Close();
            // The order holds only the fields set above; its details and payments are added by
            // later calls.
            return result;
        }

        /// <summary>
        /// Завершить заказ
        /// </summary>
        /// <param name="orderServerID">ID заказа в БД</param>
        /// <param name="dateFinish">Дата закрытия заказа</param>
        /// <returns></returns>
        public bool FinishOrder(int orderServerID, String dateFinish)
        {
            // Stays 0 when no row comes back.
            int is_success = 0;
            // The order ID is concatenated and the finish date is bound as text.
            SqlCommand command = new SqlCommand("EXECUTE DeviceFinishOrder\r\n" +
                 "@OrderID = " + orderServerID + ",@DateOfFinishStr =  @DateOfFinishStr", DataBase.GetConnection());
            AddTextParameter(command, "@DateOfFinishStr", dateFinish);
            SqlDataReader reader = command.ExecuteReader();
            while (reader.Read())
            {
                is_success = Convert.ToInt32(reader["IsSuccess"]);
            }
            reader.Close();
            // Only an IsSuccess of exactly 1 gives true.
            return is_success == 1;
        }

        /// <summary>
        /// Удалить заказ
        /// </summary>
        /// <param name="orderServerID">ID заказа в БД</param>
        /// <returns></returns>
        public bool DeleteOrder(int orderServerID)
        {
            // Stays 0 when no row comes back.
            int is_success = 0;
            // The order ID is sent as the procedure's @InnerID argument.
            SqlCommand command = new SqlCommand("EXECUTE DeviceDeleteOrder\r\n" +
                 "@InnerID = " + orderServerID, DataBase.GetConnection());
            SqlDataReader reader = command.ExecuteReader();
            while (reader.Read())
            {
                is_success = Convert.ToInt32(reader["IsSuccess"]);
            }
            reader.Close();
            // Only an IsSuccess of exactly 1 gives true.
            return is_success == 1;
        }

        /// <summary>
        /// Завершить доставку
        /// </summary>
        /// <param name="deliveryServerID">ID доставки в БД</param>
        /// <param name="dateFinish">дата выполнения доставки</param>
        /// <returns></returns>
        public bool FinishDelivery(int deliveryServerID, String dateFinish)
        {
            // Stays 0 when no row comes back.
            int is_success = 0;
            // The delivery ID is sent as the procedure's @OrderID argument and the finish date is
            // bound as text.
            SqlCommand command = new SqlCommand("EXECUTE DeviceFinishDelivery\r\n" +
                 "@OrderID = " + deliveryServerID + ",@DateOfFinishStr = @DateOfFinishStr", DataBase.GetConnection());
            AddTextParameter(command, "@DateOfFinishStr", dateFinish);
            SqlDataReader reader = command.ExecuteReader();
            while (reader.Read())
            {
                is_success = Convert.ToInt32(reader["IsSuccess"]);
            }
            reader.Close();
            // Only an IsSuccess of exactly 1 gives true.
            return is_success == 1;
        }

        /// <summary>
        /// Завершит возврат доставки
        /// </summary>
        /// <param name="deliveryRefundServerID">ID возврата доставки в БД</param>
        /// <param name="dateFinish">Дата выполнения</param>
        /// <returns></returns>
        public bool FinishDeliveryRefund(int deliveryRefundServerID, String dateFinish)
        {
            // Stays 0 when no row comes back.
            int is_success = 0;
            // The refund ID is sent as @RefundID and the finish date is bound as text.
            SqlCommand command = new SqlCommand("EXECUTE DeviceFinishDeliveryRefund\r\n" +
                 "@RefundID = " + deliveryRefundServerID + ",@DateOfFinishStr = @DateOfFinishStr", DataBase.GetConnection());
            AddTextParameter(command, "@DateOfFinishStr", dateFinish);
            SqlDataReader reader = command.ExecuteReader();
            while (reader.Read())
            {
                is_success = Convert.ToInt32(reader["IsSuccess"]);
            }
            reader.Close();
            // Only an IsSuccess of exactly 1 gives true.
            return is_success == 1;
        }

        /// <summary>
        /// Удаляет деталь возврата доставки
        /// </summary>
        /// <param name="deliveryRefundDetailServerID">ID детали возврата доставки</param>
        /// <returns></returns>
        /// <see cref="DeliveryRefundDetail"/>
        public bool DeleteDeliveryRefundDetail(int deliveryRefundDetailServerID)
        {
            // Stays 0 when no row comes back.
            int is_success = 0;
            // The detail ID is concatenated into the text as @Detail_ID.
            SqlCommand command = new SqlCommand("EXECUTE DeviceDeleteDeliveryRefundDetail\r\n" +
                 "@Detail_ID = " + deliveryRefundDetailServerID, DataBase.GetConnection());
            SqlDataReader reader = command.ExecuteReader();
            while (reader.Read())
            {
                is_success = Convert.ToInt32(reader["IsSuccess"]);
            }
            reader.Close();
            // Only an IsSuccess of exactly 1 gives true.
            return is_success == 1;
        }
        /// <summary>
        /// Удаляет возврат доставки
        /// </summary>
        /// <returns></returns>
        /// <see cref="DeliveryRefund"/>
        public bool DeleteDeliveryRefund(int deliveryRefundID)
        {
            // Stays 0 when no row comes back.
            int is_success = 0;
            // The refund ID is concatenated as @DeliveryRefund_ID; there are no bound parameters.
            SqlCommand command = new SqlCommand("EXECUTE DeviceDeleteDeliveryRefund\r\n" +
                 "@DeliveryRefund_ID = " + deliveryRefundID, DataBase.GetConnection());
            SqlDataReader reader = command.ExecuteReader();
            while (reader.Read())
            {
                is_success = Convert.ToInt32(reader["IsSuccess"]);
            }
            reader.Close();
            // Only an IsSuccess of exactly 1 gives true.
            return is_success == 1;
        }

        /// <summary>
        /// Добавить деталь заказа
        /// </summary>
        /// <param name="orderServerID">ID заказа в БД</param>
        /// <param name="detail">деталь информация</param>
        /// <returns></returns>
        /// <see cref="Order"/>
        /// <see cref="OrderDetail"/>
        public int AddOrderDetail(int orderServerID, OrderDetail detail)
        {
            // An order ID of 0 returns 0 at once without a query, so 0 means "not added" for both
            // a missing order and an empty result.
            if (orderServerID != 0)
            {
                // Stays 0 when the procedure returns no row.
                int detailServerID = 0;
                // Quantity and price use the invariant culture with three decimals, so 2 and 99.99
                // become "2.000" and "99.990" with a point on any system locale; if detail is
                // null, the null-conditional chains produce null and the three values are
                // concatenated as empty text.
                SqlCommand command = new SqlCommand("EXECUTE DeviceAddOrderDetail\r\n" +
                                                    "@Order_ID = " + orderServerID + 
                                                    ",@ArtChar_ID = " + detail?.ArtChar_ID + 
                                                    ",@Qty = " + detail?.Qty.ToString("0.000", System.Globalization.CultureInfo.InvariantCulture) +
                                                    ",@Price = " + detail?.Price.ToString("0.000", System.Globalization.CultureInfo.InvariantCulture) , DataBase.GetConnection());
                SqlDataReader reader = command.ExecuteReader();
                while (reader.Read())
                {
                    // With several rows the last ServerID is returned.
                    detailServerID = Convert.ToInt32(reader["ServerID"]);
                }
                reader.Close();
                // The returned ID is what later update or delete calls for this detail need.
                return detailServerID;
            }
            else
            {
                return 0;
            }
        }



        /// <summary>
        /// Добавить комплексную деталь заказа
        /// </summary>
        /// <param name="detail"></param>
        /// <returns></returns>
        public int AddOrderComplexDetail(OrderComplexDetail detail)
        {
            // Holds the IsSuccess value itself, which this method returns as an integer instead of
            // comparing it.
            int is_success = 0;
            // The detail's own ID is sent as @OrderComplexDetail_ServerID; if ComplexArtChar is
            // null, ?. yields null and that value is concatenated as empty text.
            SqlCommand command = new SqlCommand("EXECUTE DeviceAddOrderComplexDetail\r\n" +
                                                "@OrderDetail_ServerID = " + detail.OrderDetail_ID +
                                                ",@OrderComplexDetail_ServerID = " + detail.ID +
                                                ",@ComplexArtChar_ServerID = " + detail.ComplexArtChar?.ID +
                                                ",@Qty = " + detail.Qty.ToString("0.000", System.Globalization.CultureInfo.InvariantCulture), DataBase.GetConnection());
            SqlDataReader reader = command.ExecuteReader();
            while (reader.Read())
            {
                is_success = Convert.ToInt32(reader["IsSuccess"]);
            }
            reader.Close();
            // Returns the raw IsSuccess of the last row, or 0 when no row came back; callers
            // compare it themselves.
            return is_success;
        }

        /// <summary>
        /// Обновляет деталь заказа
        /// </summary>
        /// <param name="detailServerID">ID детали заказа в БД</param>
        /// <param name="qty">кол-во товара</param>
        /// <param name="price">цена товара</param>
        /// <returns></returns>
        public bool UpdateOrderDetail(int detailServerID, double qty, double price)
        {
            // Stays 0 when no row comes back.
            int is_success = 0;
            // Both numbers use the invariant culture with three decimals, so a quantity of 1.2345
            // is sent as "1.235".
            SqlCommand command = new SqlCommand("EXECUTE DeviceUpdateOrderDetail\r\n" +
                 "@DetailServerID = " + detailServerID + ",@Qty = " + qty.ToString("0.000", System.Globalization.CultureInfo.InvariantCulture) + ",@Price = " + price.ToString("0.000", System.Globalization.CultureInfo.InvariantCulture), DataBase.GetConnection());
            SqlDataReader reader = command.ExecuteReader();
            while (reader.Read())
            {
                is_success = Convert.ToInt32(reader["IsSuccess"]);
            }
            reader.Close();
            // Only an IsSuccess of exactly 1 gives true.
            return is_success == 1;
        }

        /// <summary>
        /// Добавить платёж в заказ
        /// </summary>
        /// <param name="orderServerID">ID Заказа в БД</param>
        /// <param name="payment">Платёж</param>
        /// <returns></returns>
        public bool AddOrderPayment(int orderServerID, OrderPayment payment)
        {
            // An order ID of 0 returns false without a query.
            if (orderServerID != 0)
            {
                // Stays 0 when the procedure returns no row.
                int is_success = 0;

                // The amount and pay type are concatenated; the three card fields are bound as
                // text, so an empty card value arrives as an empty string.
                String query = "EXECUTE DeviceAddOrderPayment\r\n" +
                 "@OrderID = " + orderServerID + ",@Value = " + payment.Value.ToString("0.000", System.Globalization.CultureInfo.InvariantCulture) +
                 ",@CardValue = @CardValue" +
                 ",@CardHolder = @CardHolder" +
                 ",@CardTransactionID = @CardTransactionID" +
                 ",@TypePay = " + payment.TypePay +
                 "";
                // The printed text shows the parameter names, not the bound card values.
                Console.WriteLine("QUERY" + query);
                SqlCommand command = new SqlCommand(
                     query,
                     DataBase.GetConnection());
                // Null card fields become empty strings through AddTextParameter.
                AddTextParameter(command, "@CardValue", payment.CardValue);
                AddTextParameter(command, "@CardHolder", payment.CardHolder);
                AddTextParameter(command, "@CardTransactionID", payment.CardTransactionID);

                SqlDataReader reader = command.ExecuteReader();
                while (reader.Read())
                {
                    is_success = Convert.ToInt32(reader["IsSuccess"]);
                }
                reader.Close();

                // Only an IsSuccess of exactly 1 gives true.
                return is_success == 1;
            }
            else
            {
                // Returned only for an order ID of 0.
                return false;
            }
        }

        /// <summary>
        /// Удаляет деталь заказа
        /// </summary>
        /// <param name="orderDetailServerID">ID детали заказа</param>
        /// <returns></returns>
        public bool DeleteOrderDetail(int orderDetailServerID)
        {
            // Stays 0 when no row comes back.
            int is_success = 0;
            // The detail ID is sent as @DetailServerID.
            SqlCommand command = new SqlCommand("EXECUTE DeviceDeleteOrderDetail\r\n" +
                 "@DetailServerID = " + orderDetailServerID, DataBase.GetConnection());
            SqlDataReader reader = command.ExecuteReader();
            while (reader.Read())
            {
                is_success = Convert.ToInt32(reader["IsSuccess"]);
            }
            reader.Close();
            // Only an IsSuccess of exactly 1 gives true.
            return is_success == 1;
        }

        /// <summary>
        /// Удалить комплексную деталь заказа
        /// </summary>
        /// <param name="orderComplexDetailServerID">ID детали заказа</param>
        /// <returns></returns>
        public bool DeleteOrderComplexDetail(int orderComplexDetailServerID)
        {
            // Stays 0 when no row comes back.
            int is_success = 0;
            // The complex detail ID is sent as @ComplexDetailServerID.
            SqlCommand command = new SqlCommand("EXECUTE DeviceDeleteOrderComplexDetail\r\n" +
                 "@ComplexDetailServerID = " + orderComplexDetailServerID, DataBase.GetConnection());
            SqlDataReader reader = command.ExecuteReader();
            while (reader.Read())
            {
                is_success = Convert.ToInt32(reader["IsSuccess"]);
            }
            reader.Close();
            // Only an IsSuccess of exactly 1 gives true.
            return is_success == 1;
        }
        #endregion
        #region GettingData
        /// <summary>
        /// Очищает стэк доставок на устройстве
        /// </summary>
        /// <param name="deviceSN">Серийный номер</param>
        public void RemoveDeliveriesFromStack(String deviceSN)
        {
            // The serial number is bound and nothing else is sent; the procedure decides which
            // queued deliveries are removed for this device.
            SqlCommand command = new SqlCommand("EXECUTE DeviceRemoveDeliveriesFromStack\r\n" +
                 "@DeviceSN = @DeviceSN", DataBase.GetConnection());
            AddTextParameter(command, "@DeviceSN", deviceSN);
            // The result is not read and nothing reports how many rows were removed; any SQL error
            // propagates to the caller.
            SqlDataReader reader = command.ExecuteReader();
            reader.Close();
        }

        /// <summary>
        /// Очищает стэк возвратов доставок для данного устройства
        /// </summary>
        /// <param name="deviceSN">Серийный номер</param>
        public void RemoveDeliveryRefundsFromStack(String deviceSN)
        {
            // Same pattern as RemoveDeliveriesFromStack, bound to
            // DeviceRemoveDeliveryRefundsFromStack.
            SqlCommand command = new SqlCommand("EXECUTE DeviceRemoveDeliveryRefundsFromStack\r\n" +
                 "@DeviceSN = @DeviceSN", DataBase.GetConnection());
            AddTextParameter(command, "@DeviceSN", deviceSN);
            // No result is read; an error from the procedure reaches the caller as an exception.
            SqlDataReader reader = command.ExecuteReader();
            reader.Close();
        }

        /// <summary>
        /// Очищает стэк задача на доставки для данного устройства
        /// </summary>
        /// <param name="deviceSN">Серийный номер</param>
        public void RemoveDeliveryTasksFromStack(String deviceSN)
        {
            // Only the bound serial number is sent to DeviceRemoveDeliveryTasksFromStack.
            SqlCommand command = new SqlCommand("EXECUTE DeviceRemoveDeliveryTasksFromStack\r\n" +
                 "@DeviceSN = @DeviceSN", DataBase.GetConnection());
            AddTextParameter(command, "@DeviceSN", deviceSN);
            // The reader is closed at once; the method returns nothing, so success is only the
            // absence of an exception.
            SqlDataReader reader = command.ExecuteReader();
            reader.Close();
        }
        /// <summary>
        /// Очищает стэк artов для конкретного устройства
        /// </summary>
        /// <param name="deviceSN">Серийный номер</param>
        public void RemoveArtsFromStack(String deviceSN)
        {
            // Only the bound serial number is sent to DeviceRemoveArtsFromStack.
            SqlCommand command = new SqlCommand("EXECUTE DeviceRemoveArtsFromStack\r\n" +
                 "@DeviceSN = @DeviceSN", DataBase.GetConnection());
            AddTextParameter(command, "@DeviceSN", deviceSN);
            // The reader is opened only to run the procedure and is closed without reading.
            SqlDataReader reader = command.ExecuteReader();
            reader.Close();
        }

        /// <summary>
        /// Очищает стэк artCharов для конкретного устройства
        /// </summary>
        /// <param name="deviceSN">Серийный номер</param>
        public void RemoveArtCharsFromStack(String deviceSN)
        {
            // Only the bound serial number is sent to DeviceRemoveArtCharsFromStack.
            SqlCommand command = new SqlCommand("EXECUTE DeviceRemoveArtCharsFromStack\r\n" +
                 "@DeviceSN = @DeviceSN", DataBase.GetConnection());
            AddTextParameter(command, "@DeviceSN", deviceSN);
            // Nothing is read back; errors propagate to the caller.
            SqlDataReader reader = command.ExecuteReader();
            reader.Close();
        }
        /// <summary>
        /// Очищает стэк комплексных artCharов для конкретного устройства
        /// </summary>
        /// <param name="deviceSN">Серийный номер</param>
        public void RemoveComplexArtCharsFromStack(String deviceSN)
        {
            // Only the bound serial number is sent to DeviceRemoveComplexArtCharsFromStack.
            SqlCommand command = new SqlCommand("EXECUTE DeviceRemoveComplexArtCharsFromStack\r\n" +
                 "@DeviceSN = @DeviceSN", DataBase.GetConnection());
            AddTextParameter(command, "@DeviceSN", deviceSN);
            // The reader is closed without reading any row.
            SqlDataReader reader = command.ExecuteReader();
            reader.Close();
        }
        /// <summary>
        /// Очищает стэк штрихкодов для конкретного устройства
        /// </summary>
        /// <param name="deviceSN">Серийный номер</param>
        public void RemoveBarcodesFromStack(String deviceSN)
        {
            // Only the bound serial number is sent to DeviceRemoveBarcodesFromStack.
            SqlCommand command = new SqlCommand("EXECUTE DeviceRemoveBarcodesFromStack\r\n" +
                "@DeviceSN = @DeviceSN", DataBase.GetConnection());
            AddTextParameter(command, "@DeviceSN", deviceSN);
            // No result is read; an SQL error is thrown to the caller.
            SqlDataReader reader = command.ExecuteReader();
            reader.Close();
        }

        /// <summary>
        /// Очищает стэк категорий для конкретного устройства
        /// </summary>
        /// <param name="deviceSN">Серийный номер</param>
        public void RemoveCategoriesFromStack(String deviceSN)
        {
            // Only the bound serial number is sent to DeviceRemoveCategoriesFromStack.
            SqlCommand command = new SqlCommand("EXECUTE DeviceRemoveCategoriesFromStack\r\n" +
                 "@DeviceSN = @DeviceSN", DataBase.GetConnection());
            AddTextParameter(command, "@DeviceSN", deviceSN);
            // The reader is closed at once, so the connection is free for the next command.
            SqlDataReader reader = command.ExecuteReader();
            reader.Close();
        }

        /// <summary>
        /// Очищает стек статусов документов для конкретного устройства
        /// </summary>
        /// <param name="deviceSN">Серийный номер</param>
        public void RemoveDocStatusesFromStack(String deviceSN)
        {
            // Only the bound serial number is sent to DeviceRemoveDocStatusesFromStack.
            SqlCommand command = new SqlCommand("EXECUTE DeviceRemoveDocStatusesFromStack\r\n" +
                 "@DeviceSN = @DeviceSN", DataBase.GetConnection());
            AddTextParameter(command, "@DeviceSN", deviceSN);
            // Nothing is read back from the procedure.
            SqlDataReader reader = command.ExecuteReader();
            reader.Close();
        }

        /// <summary>
        /// Очищает стэк цен арт. для конкретного устройства
        /// </summary>
        /// <param name="deviceSN">Серийный номер</param>
        public void RemovePricesFromStack(String deviceSN)
        {
            // Only the bound serial number is sent to DeviceRemovePricesFromStack.
            SqlCommand command = new SqlCommand("EXECUTE DeviceRemovePricesFromStack\r\n" +
                 "@DeviceSN = @DeviceSN", DataBase.GetConnection());
            AddTextParameter(command, "@DeviceSN", deviceSN);
            // The reader is closed without reading; errors propagate.
            SqlDataReader reader = command.ExecuteReader();
            reader.Close();
        }

        /// <summary>
        /// Очищает стэк полей арт. для конкретного устройства
        /// </summary>
        /// <param name="deviceSN">Серийный номер</param>
        public void RemovePropertiesFromStack(String deviceSN)
        {
            // Only the bound serial number is sent to DeviceRemovePropertiesFromStack.
            SqlCommand command = new SqlCommand("EXECUTE DeviceRemovePropertiesFromStack\r\n" +
                 "@DeviceSN = @DeviceSN", DataBase.GetConnection());
            AddTextParameter(command, "@DeviceSN", deviceSN);
            // Nothing is read back; success is only the absence of an exception.
            SqlDataReader reader = command.ExecuteReader();
            reader.Close();
        }
        /// <summary>
        /// Очищает стэк значений свойств арт. для конкретного устройства
        /// </summary>
        /// <param name="deviceSN">Серийный номер устройства</param>
        public void RemovePropertyValuesFromStack(String deviceSN)
        {
            // Only the bound serial number is sent to DeviceRemovePropertyValuesFromStack.
            SqlCommand command = new SqlCommand("EXECUTE DeviceRemovePropertyValuesFromStack\r\n" +
                 "@DeviceSN = @DeviceSN", DataBase.GetConnection());
            AddTextParameter(command, "@DeviceSN", deviceSN);
            // The reader is closed at once without reading.
            SqlDataReader reader = command.ExecuteReader();
            reader.Close();
        }
        /// <summary>
        /// Очищает стэк статусов оплат для конкретного устройства
        /// </summary>
        /// <param name="deviceSN">Серийный номер устройства</param>
        public void RemovePayStatusesFromStack(String deviceSN)
        {
            // Only the bound serial number is sent to DeviceRemovePayStatusesFromStack.
            SqlCommand command = new SqlCommand("EXECUTE DeviceRemovePayStatusesFromStack\r\n" +
                 "@DeviceSN = @DeviceSN", DataBase.GetConnection());
            AddTextParameter(command, "@DeviceSN", deviceSN);
            // No result is read; errors reach the caller.
            SqlDataReader reader = command.ExecuteReader();
            reader.Close();
        }

        /// <summary>
        /// Очищает стэк магазинов для конкретного устройства
        /// </summary>
        /// <param name="deviceSN">Серийный номер</param>
        public void RemoveShopsFromStack(String deviceSN)
        {
            // Only the bound serial number is sent to DeviceRemoveShopsFromStack.
            SqlCommand command = new SqlCommand("EXECUTE DeviceRemoveShopsFromStack\r\n" +
                 "@DeviceSN = @DeviceSN", DataBase.GetConnection());
            AddTextParameter(command, "@DeviceSN", deviceSN);
            // The reader is closed without reading any row.
            SqlDataReader reader = command.ExecuteReader();
            reader.Close();
        }

        /// <summary>
        /// Очищает стэк партнёры для конкретного устройства
        /// </summary>
        /// <param name="deviceSN">Серийный номер</param>
        public void RemovePartnersFromStack(String deviceSN)
        {
            // Only the bound serial number is sent to DeviceRemovePartnersFromStack.
            SqlCommand command = new SqlCommand("EXECUTE DeviceRemovePartnersFromStack\r\n" +
                 "@DeviceSN = @DeviceSN", DataBase.GetConnection());
            AddTextParameter(command, "@DeviceSN", deviceSN);
            // Nothing is read back from the procedure.
            SqlDataReader reader = command.ExecuteReader();
            reader.Close();
        }

        /// <summary>
        /// Очищает стэк пользователей для конкретного устройства
        /// </summary>
        /// <param name="deviceSN">Серийный номер устройства</param>
        public void RemoveUsersFromStack(String deviceSN)
        {
            // Only the bound serial number is sent to DeviceRemoveUsersFromStack.
            SqlCommand command = new SqlCommand("EXECUTE DeviceRemoveUsersFromStack\r\n" +
                 "@DeviceSN = @DeviceSN", DataBase.GetConnection());
            AddTextParameter(command, "@DeviceSN", deviceSN);
            // The reader is closed at once; errors propagate.
            SqlDataReader reader = command.ExecuteReader();
            reader.Close();
        }
        /// <summary>
        /// Очищает стэк картинок для конкретного устройства
        /// </summary>
        /// <param name="deviceSN">Серийный номер устройства</param>
        public void RemoveImagesFromStack(string deviceSN)
        {
            // Only the bound serial number is sent to DeviceRemoveImagesFromStack.
            SqlCommand command = new SqlCommand("EXECUTE DeviceRemoveImagesFromStack\r\n" +
                 "@DeviceSN = @DeviceSN", DataBase.GetConnection());
            AddTextParameter(command, "@DeviceSN", deviceSN);
            // No result is read; success is only the absence of an exception.
            SqlDataReader reader = command.ExecuteReader();
            reader.Close();
        }
        /// <summary>
        /// Очищает стэк причин отказа от доставки для конкретного устройства
        /// </summary>
        /// <param name="deviceSN">Серийный номер</param>
        public void RemoveDeliveryReasonsCancelFromStack(String deviceSN)
        {
            // Only the bound serial number is sent to DeviceRemoveDeliveryReasonsCancelFromStack.
            SqlCommand command = new SqlCommand("EXECUTE DeviceRemoveDeliveryReasonsCancelFromStack\r\n" +
                 "@DeviceSN = @DeviceSN", DataBase.GetConnection());
            AddTextParameter(command, "@DeviceSN", deviceSN);
            // The reader is closed without reading any row.
            SqlDataReader reader = command.ExecuteReader();
            reader.Close();
        }

        /// <summary>
        /// Удаляет записи с незагруженными доставками из стэка
        /// </summary>
        /// <param name="deviceSN">Серийный номер устройства</param>
        public void RemoveDeliveryDetailsFromStack(String deviceSN)
        {
            // Only the bound serial number is sent to DeviceRemoveDeliveryDetailsFromStack.
            SqlCommand command = new SqlCommand("EXECUTE DeviceRemoveDeliveryDetailsFromStack\r\n" +
                 "@DeviceSN = @DeviceSN", DataBase.GetConnection());
            AddTextParameter(command, "@DeviceSN", deviceSN);
            // Nothing is read back; errors reach the caller.
            SqlDataReader reader = command.ExecuteReader();
            reader.Close();
        }

        /// <summary>
        /// Удаляет записи с незагруженными возвратами доставок из стэка
        /// </summary>
        /// <param name="deviceSN">Серийный номер устройства</param>
        public void RemoveDeliveryRefundDetailsFromStack(String deviceSN)
        {
            // Only the bound serial number is sent to DeviceRemoveDeliveryRefundDetailsFromStack.
            SqlCommand command = new SqlCommand("EXECUTE DeviceRemoveDeliveryRefundDetailsFromStack\r\n" +
                                                "@DeviceSN = @DeviceSN", DataBase.GetConnection());
            AddTextParameter(command, "@DeviceSN", deviceSN);
            // The reader is closed at once without reading.
            SqlDataReader reader = command.ExecuteReader();
            reader.Close();
        }

        #endregion
        #region WorkingWithDelivery

        /// <summary>
        /// Взять доставку на выполнение
        /// </summary>
        /// <param name="deviceSN">Серийный номер</param>
        /// <param name="user_ID">Внутренний ID пользователя</param>
        /// <param name="deliveryServerID">ID доставки на сервере</param>
        /// <returns></returns>
        public bool TakeDelivery(String deviceSN, int user_ID, int deliveryServerID)
        {
            // Stays 0 when no row comes back, so a delivery the procedure does not assign reads as
            // failure.
            int is_success = 0;
            // The user and delivery IDs are concatenated as @InnerUserID and @InnerDeliveryID;
            // only the serial number is bound.
            SqlCommand command = new SqlCommand("EXECUTE DeviceTakeDelivery\r\n" +
                 "@DeviceSN = @DeviceSN,@InnerUserID = " + user_ID + ",@InnerDeliveryID = " + deliveryServerID, DataBase.GetConnection());
            AddTextParameter(command, "@DeviceSN", deviceSN);
            SqlDataReader reader = command.ExecuteReader();
            while (reader.Read())
            {
                is_success = Convert.ToInt32(reader["IsSuccess"]);
            }
            reader.Close();
            // Only an IsSuccess of exactly 1 gives true.
            return is_success == 1;
        }
        /// <summary>
        /// Взять на выполнение возврат доставки
        /// </summary>
        /// <param name="deviceSN">Серийный номер</param>
        /// <param name="user_ID">Внутренний ID пользователя</param>
        /// <param name="deliveryRefundServerID">ID возврата доставки на сервере</param>
        /// <returns>Успешно ли выполнено</returns>
        public bool TakeDeliveryRefund(String deviceSN, int user_ID, int deliveryRefundServerID)
        {
            // Stays 0 when no row comes back.
            int is_success = 0;
            // The user and refund IDs are concatenated; the serial number is bound.
            SqlCommand command = new SqlCommand("EXECUTE DeviceTakeDeliveryRefund\r\n" +
                 "@DeviceSN = @DeviceSN,@InnerUserID = " + user_ID + ",@InnerDeliveryRefundID = " + deliveryRefundServerID, DataBase.GetConnection());
            AddTextParameter(command, "@DeviceSN", deviceSN);
            SqlDataReader reader = command.ExecuteReader();
            while (reader.Read())
            {
                is_success = Convert.ToInt32(reader["IsSuccess"]);
            }
            reader.Close();
            // Only an IsSuccess of exactly 1 gives true.
            return is_success == 1;
        }

        /// <summary>
        /// Взять на выполнение предоплаты
        /// </summary>
        /// <param name="userID">ID курьера</param>
        /// <param name="value">Сумма платежа</param>
        /// <returns></returns>
        public bool AddDeliveryPrepayment(int userID, double value)
        {
            // Stays 0 when no row comes back.
            int is_success = 0;
            // The amount uses the invariant culture with three decimals, so 1500 is sent as
            // "1500.000" and 12.3456 as "12.346".
            SqlCommand command = new SqlCommand("EXECUTE DeviceAddDeliveryPrepayment\r\n" +
                 "@User_ID = " + userID + ",@SumPrepayment = " + value.ToString("0.000", System.Globalization.CultureInfo.InvariantCulture), DataBase.GetConnection());
            SqlDataReader reader = command.ExecuteReader();
            while (reader.Read())
            {
                is_success = Convert.ToInt32(reader["IsSuccess"]);
            }
            reader.Close();
            // Only an IsSuccess of exactly 1 gives true.
            return is_success == 1;
        }

        /// <summary>
        /// Получает услуги доставки для доставок по их внутреннему ID,
        /// для доставок
        /// </summary>
        /// <param name="serverDeliveryID">Внуренний ID нетипичной доставки</param>
        /// <returns>массив DeliveryPayment</returns>
        /// <see cref="DeliveryPayment"/>
        /// <see cref="Delivery"/>
        public DeliveryPayment[] GetDeliveryPayments(int serverDeliveryID)
        {
            // Payments of one delivery are read with amount, pay type and prepayment flag;
            // GetDeviceDeliveries calls this for every delivery that is not deleted.
            List<DeliveryPayment> result = new List<DeliveryPayment>();
            // The delivery ID is concatenated into the text.
            SqlCommand command = new SqlCommand("EXECUTE GetDeliveryPayments\r\n" +
                    "@DeliveryID = " + serverDeliveryID, DataBase.GetConnection());
            SqlDataReader reader = command.ExecuteReader();
            while (reader.Read())
            {
                DeliveryPayment dp = new DeliveryPayment();
                dp.ID = Convert.ToInt32(reader["ServerID"]);
                // The amount is parsed from text through Utils.stringToDouble.
                dp.Value = Utils.stringToDouble(reader["Value"].ToString());
                dp.TypePay = Convert.ToInt32(reader["TypePay"]);
                dp.IsPrepayed = Utils.stringToBool(reader["IsPrepayed"].ToString());
                // Delivery_ID comes from the argument, not from a column.
                dp.Delivery_ID = serverDeliveryID;
                result.Add(dp);
            }
            reader.Close();
            // Returns an empty array when the delivery has no payments.
            return result.ToArray();
        }

        /// <summary>
        /// Добавляет услуги доставки в доставку по ID доставки
        /// </summary>
        /// <param name="deliveryServerID">Внутренний ID нетипичной доставки на сервере</param>
        /// <param name="payment">данные услуги для нетиповой доставки</param>
        /// <returns>Успешно ли выполнено</returns>
        /// <see cref="DeliveryPayment"/>
        /// <see cref="Delivery"/>
        public bool AddDeliveryPayment(int deliveryServerID, DeliveryPayment payment)
        {
            // Stays 0 when no row comes back.
            int is_success = 0;
            // The delivery ID, amount and pay type are concatenated; the three card fields are
            // bound as text below.
            String query = "EXECUTE DeviceAddDeliveryPayment\r\n" +
                 "@DeliveryID = " + deliveryServerID + ",@Value = " + payment.Value.ToString("0.000", System.Globalization.CultureInfo.InvariantCulture) +
                 ",@CardValue = @CardValue" +
                 ",@CardHolder = @CardHolder" +
                 ",@CardTransactionID = @CardTransactionID" +
                 ",@TypePay = " + payment.TypePay + "" +
                 "";
            // The printed text shows placeholders, not the bound card values.
            Console.WriteLine("EQ" + query);
            SqlCommand command = new SqlCommand(
                 query,
                 DataBase.GetConnection());
            // Null card fields become empty strings through AddTextParameter.
            AddTextParameter(command, "@CardValue", payment.CardValue);
            AddTextParameter(command, "@CardHolder", payment.CardHolder);
            AddTextParameter(command, "@CardTransactionID", payment.CardTransactionID);

            SqlDataReader reader = command.ExecuteReader();
            while (reader.Read())
            {
                is_success = Convert.ToInt32(reader["IsSuccess"]);
            }
            reader.Close();

            // Only an IsSuccess of exactly 1 gives true.
            return is_success == 1;

        }

        /// <summary>
        /// Обновляет <em>"карту покупателя"</em> в доставке
        /// </summary>
        /// <param name="deviceSN">Серийный номер устройства</param>
        /// <param name="deliveryID">ID доставки</param>
        /// <param name="buyerCardID">ID карты покупателя</param>
        /// <returns></returns>
        /// <see cref="Delivery"/>
        /// <see cref="BuyerCard"/>
        public bool UpdateDeliveryBuyerCard(String deviceSN, int deliveryID, int buyerCardID)
        {
            // Stays 0 when no row comes back.
            int is_success = 0;
            // Only the delivery and card IDs are sent; the card ID goes in as the procedure's
            // @Value argument.
            SqlCommand command = new SqlCommand("EXECUTE DeviceUpdateDeliveryBuyerCard\r\n" +
                 "@DeliveryID = " + deliveryID + ",@Value = " + buyerCardID, DataBase.GetConnection());
            SqlDataReader reader = command.ExecuteReader();
            while (reader.Read())
            {
                is_success = Convert.ToInt32(reader["IsSuccess"]);
            }
            reader.Close();
            // Only an IsSuccess of exactly 1 gives true.
            return is_success == 1;
        }
        /// <summary>
        /// Обновляет <em>"Почту покупателя в доставке"</em>
        /// </summary>
        /// <param name="deliveryID">ID доставки(внутренний) </param>
        /// <param name="email">Почта покупателя</param>
        /// <returns></returns>
        /// <see cref="Delivery"/>
        public bool UpdateDeliveryEmail(int deliveryID, String email)
        {
            // Stays 0 when no row comes back.
            int is_success = 0;
            // The delivery ID is concatenated and the email is bound as text.
            SqlCommand command = new SqlCommand("EXECUTE DeviceUpdateDeliveryEmail\r\n" +
                "@DeliveryID = " + deliveryID + ",@Email = @Email", DataBase.GetConnection());
            AddTextParameter(command, "@Email", email);
            SqlDataReader reader = command.ExecuteReader();
            while (reader.Read())
            {
                is_success = Convert.ToInt32(reader["IsSuccess"]);
            }
            reader.Close();
            // Only an IsSuccess of exactly 1 gives true.
            return is_success == 1;
        }

        /// <summary>
        /// Обновляет <em>"способ оплаты"</em> в доставке
        /// </summary>
        /// <param name="deliveryID">ID доставки(внутренний) </param>
        /// <param name="typePay">Способ оплаты</param>
        /// <returns></returns>
        /// <see cref="BuyWithCardOrder"/>
        /// <see cref="BuyWithCashOrder"/>
        /// <see cref="BuyWithMixedOrder"/>
        public bool UpdateDeliveryTypePay(int deliveryID, int typePay)
        {
            // Stays 0 when no row comes back.
            int is_success = 0;
            // Both integers are concatenated into the text.
            SqlCommand command = new SqlCommand("EXECUTE DeviceUpdateDeliveryTypePay\r\n" +
                 "@DeliveryID = " + deliveryID + ",@TypePay = " + typePay, DataBase.GetConnection());
            SqlDataReader reader = command.ExecuteReader();
            while (reader.Read())
            {
                is_success = Convert.ToInt32(reader["IsSuccess"]);
            }
            reader.Close();
            // Only an IsSuccess of exactly 1 gives true.
            return is_success == 1;
        }

        /// <summary>
        /// Обновляет <em>"адрес покупателя"</em> в доставке по ID
        /// </summary>
        /// <param name="deliveryID">ID доставки(внутренний) </param>
        /// <param name="address">Адрес покупателя</param>
        /// <returns></returns>
        /// <see cref="Delivery"/>
        public bool UpdateDeliveryAddress(int deliveryID, string address)
        {
            // Stays 0 when no row comes back.
            int is_success = 0;
            // The delivery ID is concatenated and the address is bound as text.
            SqlCommand command = new SqlCommand("EXECUTE DeviceUpdateDeliveryAddress\r\n" +
                 "@DeliveryID = " + deliveryID + ",@Address = @Address", DataBase.GetConnection());
            AddTextParameter(command, "@Address", address);
            SqlDataReader reader = command.ExecuteReader();
            while (reader.Read())
            {
                is_success = Convert.ToInt32(reader["IsSuccess"]);
            }
            reader.Close();
            // Only an IsSuccess of exactly 1 gives true.
            return is_success == 1;
        }

        /// <summary>
        /// Обновляет <em>"информацию о чеке"</em> в доставке
        /// </summary>
        /// <param name="deliveryID">ID доставки(внутренний) </param>
        /// <param name="KKMNumber">Номер кассового аппарата</param>
        /// <param name="KKMSessionNumber">Номер смены</param>
        /// <param name="chequeNumber">Номер чека</param>
        /// <param name="chequeDatePrint">Дата печати чека</param>
        /// <param name="fiscalNumber">Номер фискального чека</param>
        /// <param name="fiscalReason">Фискальный признак (в случае с рейлвеем: код ошибок)</param>
        /// <returns></returns>
        /// <see cref="Delivery"/>
        public bool UpdateDeliveryChequeData(int deliveryID, string KKMNumber, int KKMSessionNumber, string chequeNumber, string chequeDatePrint, string fiscalNumber, string fiscalReason)
        {
            // Stays 0 when no row comes back.
            int is_success = 0;
            // Here the cheque number is a string and is bound like the other text fields; only the
            // delivery ID and session number are concatenated.
            String query = "EXECUTE DeviceUpdateDeliveryChequeData\r\n" +
                 "@DeliveryID = " + deliveryID + ",@KKMNumber = @KKMNumber,@KKMSessionNumber = " + KKMSessionNumber +
                 ",@ChequeNumber = @ChequeNumber" +
                 ",@ChequeDatePrint = @ChequeDatePrint" +
                 ",@FiscalNumber = @FiscalNumber" +
                 ",@FiscalReason = @FiscalReason";
            // The printed text shows placeholders for the five bound values.
            Console.WriteLine("UpdateDeliveryChequeData " + query);
            SqlCommand command = new SqlCommand(
                 query,
                 DataBase.GetConnection());
            // All five text values are bound, so null ones arrive as empty strings.
            AddTextParameter(command, "@KKMNumber", KKMNumber);
            AddTextParameter(command, "@ChequeNumber", chequeNumber);
            AddTextParameter(command, "@ChequeDatePrint", chequeDatePrint);
            AddTextParameter(command, "@FiscalNumber", fiscalNumber);
            AddTextParameter(command, "@FiscalReason", fiscalReason);

            SqlDataReader reader = command.ExecuteReader();
            while (reader.Read())
            {
                is_success = Convert.ToInt32(reader["IsSuccess"]);
            }
            reader.Close();

            // Only an IsSuccess of exactly 1 gives true.
            return is_success == 1;
        }

        /// <summary>
        /// Обновляет <em>"комментарий к доставке"</em> по ID
        /// </summary>
        /// <param name="deliveryID">ID доставки(внутренний) </param>
        /// <param name="comment">комментарий к доставке</param>
        /// <returns></returns>
        /// <see cref="Delivery"/>
        public bool UpdateDeliveryComment(int deliveryID, String comment)
        {
            // Stays 0 when no row comes back.
            int is_success = 0;
            // The delivery ID is concatenated and the comment is bound as text.
            SqlCommand command = new SqlCommand("EXECUTE DeviceUpdateDeliveryComment\r\n" +
                 "@DeliveryID = " + deliveryID + ",@Comment = @Comment", DataBase.GetConnection());
            AddTextParameter(command, "@Comment", comment);
            SqlDataReader reader = command.ExecuteReader();
            while (reader.Read())
            {
                is_success = Convert.ToInt32(reader["IsSuccess"]);
            }
            reader.Close();
            // Only an IsSuccess of exactly 1 gives true.
            return is_success == 1;
        }

        /// <summary>
        /// Обновляет <em>"статус документа"</em> в доставке
        /// </summary>
        /// <param name="deliveryServerID">ID доставки(внутренний) </param>
        /// <param name="docStatusServerID">Статус документа</param>
        /// <returns></returns>
        /// <see cref="DocStatus"/>
        /// <see cref="Delivery"/>
        public bool UpdateDeliveryDocStatus(int deliveryServerID, int docStatusServerID)
        {
            // Stays 0 when no row comes back.
            int is_success = 0;
            // Both IDs are concatenated as @DeliveryID and @DocStatusID.
            SqlCommand command = new SqlCommand("EXECUTE DeviceUpdateDeliveryDocStatus\r\n" +
                 "@DeliveryID = " + deliveryServerID + ",@DocStatusID = " + docStatusServerID, DataBase.GetConnection());
            SqlDataReader reader = command.ExecuteReader();

            while (reader.Read())
            {
                is_success = Convert.ToInt32(reader["IsSuccess"]);
            }
            reader.Close();
            // Only an IsSuccess of exactly 1 gives true.
            return is_success == 1;
        }

        /// <summary>
        /// Обновляет "статус оплаты" в доставке
        /// </summary>
        /// <param name="deliveryServerID">ID доставки(внутренний) </param>
        /// <param name="payStatusServerID">Статус оплаты</param>
        /// <returns></returns>
        /// <see cref="PayStatus"/>
        /// <see cref="Delivery"/>
        public bool UpdateDeliveryPayStatus(int deliveryServerID, int payStatusServerID)
        {
            // Stays 0 when no row comes back.
            int is_success = 0;
            // Both IDs are concatenated as @DeliveryID and @PayStatusID.
            SqlCommand command = new SqlCommand("EXECUTE DeviceUpdateDeliveryPayStatus\r\n" +
                 "@DeliveryID = " + deliveryServerID + ",@PayStatusID = " + payStatusServerID, DataBase.GetConnection());
            SqlDataReader reader = command.ExecuteReader();

            while (reader.Read())
            {
                is_success = Convert.ToInt32(reader["IsSuccess"]);
            }
            reader.Close();
            // Only an IsSuccess of exactly 1 gives true.
            return is_success == 1;
        }

        /// <summary>
        /// Отменяет доставку (товары) в указанном объёме, с указанной причиной отказа и комментарием
        /// </summary>
        /// <param name="deliveryDetailServerID">ID детали доставки в БД</param>
        /// <param name="qtyCancel">Кол-во отменённого товара</param>
        /// <param name="deliveryReasonCancelServerID">Причина отказа</param>
        /// <param name="commentCancel">Комментарий доставки</param>
        /// <returns></returns>
        public int CancelDeliveryDetail(int deliveryDetailServerID, double qtyCancel, int deliveryReasonCancelServerID, String commentCancel)
        {
            // Holds the ID of the detail the procedure reports back, or 0 when no row comes back.
            int canceledDetailServerID = 0;
            // The quantity uses the invariant culture with three decimals, so cancelling 1.5 units
            // sends "1.500"; the comment is bound as text.
            SqlCommand command = new SqlCommand("EXECUTE DeviceCancelDeliveryDetail\r\n" +
                 "@DeliveryDetail_InnerID = " + deliveryDetailServerID +
                 ",@QtyCanceled = " + qtyCancel.ToString("0.000", System.Globalization.CultureInfo.InvariantCulture) +
                 ",@DeliveryReasonCancel_InnerID = " + deliveryReasonCancelServerID +
                 ",@CommentCancel = @CommentCancel", DataBase.GetConnection());
            AddTextParameter(command, "@CommentCancel", commentCancel);
            SqlDataReader reader = command.ExecuteReader();
            while (reader.Read())
            {
                // With several rows the last ServerID is returned.
                canceledDetailServerID = Convert.ToInt32(reader["ServerID"]);
            }
            reader.Close();
            // A result of 0 means no detail ID was returned.
            return canceledDetailServerID;
        }
        /// <summary>
        /// Выполняет отменю доставки
        /// </summary>
        /// <param name="deliveryDetailServerID">ID детали доставки в БД</param>
        /// <returns></returns>
        public bool RecancelDeliveryDetail(int deliveryDetailServerID)
        {
            // Stays 0 when no row comes back.
            int is_success = 0;
            // Only the detail ID is sent, as @DeliveryDetail_InnerID.
            SqlCommand command = new SqlCommand("EXECUTE DeviceRecancelDeliveryDetail\r\n" +
                 "@DeliveryDetail_InnerID = " + deliveryDetailServerID, DataBase.GetConnection());
            SqlDataReader reader = command.ExecuteReader();
            while (reader.Read())
            {
                // The flag is read from the ServerID column, so true requires that column to hold
                // exactly 1 in the last row.
                is_success = Convert.ToInt32(reader["ServerID"]);
            }
            reader.Close();
            // Any other value, including a larger ID, gives false.
            return is_success == 1;
        }

        #endregion
        #region WorkingWithReport
        /// <summary>
        /// Обработает отчёт добавив его отчёт в БД
        /// </summary>
        /// <param name="reportDetails">Детали отчёта</param>
        /// <param name="report">Сам отчёт без детализации</param>
        /// <param name="deviceSN">Серийный номер устройства</param>
        /// <returns></returns>
        /// <see cref="Report"/>
        /// <see cref="ReportDetails"/>
        public bool SendReport(ReportDetails reportDetails, Report report, String deviceSN)
        {
            // Turns a comma-separated ID list into integers: "3,,5," gives 3 and 5, and an empty
            // string gives null.
            List<int> convertStringToIntList(String text)
            {
                // Only the empty string returns null early; a null string is not tested here and
                // reaches Split.
                if (text != "")
                {
                    // Split returns at least one element, so for non-empty text a list is always
                    // returned, possibly empty, as "," shows.
                    String[] iDs = text.Split(new char[] { ',' });
                    if (iDs != null && iDs.Length > 0)
                    {
                        List<int> list = new List<int>();
                        foreach (String item in iDs)
                        {
                            // Empty items from doubled or trailing commas are skipped; an item
                            // that is not a number makes Convert.ToInt32 throw FormatException.
                            if (item != "")
                                list.Add(Convert.ToInt32(item));
                        }
                        return list;
                    }
                }
                return null;
            }

            // Stays 0 when the procedure returns no row, which later stops the detail rows from
            // being written.
            int reportServerID = 0;
            // The nine sums use the invariant culture with three decimals and are wrapped in
            // quotes, so 1234.5 is sent as '1234.500'; the user ID and serial number are bound
            // below.
            SqlCommand command = new SqlCommand("EXECUTE DeviceAddReport\r\n" +
                "@DeliverySumOfCash = '" + report.DeliverySumOfCash.ToString("0.000", System.Globalization.CultureInfo.InvariantCulture) + "'" +
                ",@DeliverySumOfCard = '" + report.DeliverySumOfCard.ToString("0.000", System.Globalization.CultureInfo.InvariantCulture) + "'" +
                ",@DeliveryRefundSumOfCash = '" + report.DeliveryRefundSumOfCash.ToString("0.000", System.Globalization.CultureInfo.InvariantCulture) + "'" +
                ",@DeliveryRefundSumOfCard = '" + report.DeliveryRefundSumOfCard.ToString("0.000", System.Globalization.CultureInfo.InvariantCulture) + "'" +
                ",@OrderSumOfCash = '" + report.OrderSumOfCash.ToString("0.000", System.Globalization.CultureInfo.InvariantCulture) + "'" +
                ",@OrderSumOfCard = '" + report.OrderSumOfCard.ToString("0.000", System.Globalization.CultureInfo.InvariantCulture) + "'" +
                ",@OrderRefundSumOfCash = '" + report.OrderRefundSumOfCash.ToString("0.000", System.Globalization.CultureInfo.InvariantCulture) + "'" +
                ",@OrderRefundSumOfCard = '" + report.OrderRefundSumOfCard.ToString("0.000", System.Globalization.CultureInfo.InvariantCulture) + "'" +
                ",@SumOfPrepayment = '" + report.SumOfPrepayments.ToString("0.000", System.Globalization.CultureInfo.InvariantCulture) + "'" +
                ",@User_ID = @User_ID" +
                ",@DeviceSN = @DeviceSN", DataBase.GetConnection());
            // User_ID is bound as text through Convert.ToString, so an integer 7 is sent as "7".
            AddTextParameter(command, "@User_ID", report.User_ID);
            AddTextParameter(command, "@DeviceSN", deviceSN);
            SqlDataReader reader = command.ExecuteReader();
            while (reader.Read())
            {
                // The new report's ID is read from the InnerID column; with several rows the last
                // one wins.
                reportServerID = Convert.ToInt32(reader["InnerID"]);
            }

            // The five ID strings are parsed while this reader is still open; a parse error here
            // throws before the reader is closed.
            reportDetails.reportDeliveryIDs = convertStringToIntList(reportDetails.ReportDeliveryIDs);
            reportDetails.reportDeliveryRefundIDs = convertStringToIntList(reportDetails.ReportDeliveryRefundIDs);
            reportDetails.reportDeliveryTaskIDs = convertStringToIntList(reportDetails.ReportDeliveryTaskIDs);
            reportDetails.reportOrderIDs = convertStringToIntList(reportDetails.ReportOrderIDs);
            reportDetails.reportOrderRefundIDs = convertStringToIntList(reportDetails.ReportOrderRefundIDs);


            // Details are written only when the report got a positive ID.
            if (reportServerID > 0 & reportDetails != null)
            {
                // AddReportDetails runs its own commands while this reader is still open, so the
                // connection has to accept a second active command.
                this.AddReportDetails(reportServerID, reportDetails);
            }

            reader.Close();

            // Returns true whenever no exception occurs, even when no report row came back and no
            // details were written.
            return true;
        }
        /// <summary>
        /// Добавляет детали отчёта для отчёта по его ID
        /// </summary>
        /// <param name="reportServerID">ID отчёта на сервере</param>
        /// <param name="reportDetails">детали отчёта</param>
        /// <see cref="Report"/>
        /// <see cref="ReportDetails"/>
        public void AddReportDetails(int reportServerID, ReportDetails reportDetails)
        {
            // Each ID list is handled in turn; a null list is skipped, an empty one runs no
            // command.
            if (reportDetails.reportDeliveryIDs != null)
            {
                foreach (int deliveryId in reportDetails.reportDeliveryIDs)
                {
                    // One call per delivery ID, with the other four kinds set to 0: deliveries 4
                    // and 9 give two calls with @Delivery_ID = 4 and then 9.
                    SqlCommand command = new SqlCommand("EXECUTE DeviceAddReportDetail\r\n" +
                         "@Report_ID = " + reportServerID + ",@Delivery_ID = " + deliveryId + ",@DeliveryRefund_ID = " + 0 + ",@DeliveryTask_ID = " + 0 +
                         ",@Order_ID = " + 0 + ",@OrderRefund_ID = " + 0, DataBase.GetConnection());
                    // The reader of each call is closed at once without reading a result.
                    command.ExecuteReader().Close();
                }
            }

            // Refund IDs go into @DeliveryRefund_ID with the other four set to 0.
            if (reportDetails.reportDeliveryRefundIDs != null)
            {
                foreach (int deliveryRefundId in reportDetails.reportDeliveryRefundIDs)
                {
                    SqlCommand command = new SqlCommand("EXECUTE DeviceAddReportDetail\r\n" +
                          "@Report_ID = " + reportServerID + ",@Delivery_ID = " + 0 + ",@DeliveryRefund_ID = " + deliveryRefundId + ",@DeliveryTask_ID = " + 0 +
                         ",@Order_ID = " + 0 + ",@OrderRefund_ID = " + 0, DataBase.GetConnection());
                    // Nothing is read back; an error aborts the remaining details.
                    command.ExecuteReader().Close();
                }
            }

            // Task IDs go into @DeliveryTask_ID with the other four set to 0.
            if (reportDetails.reportDeliveryTaskIDs != null)
            {
                foreach (int deliveryTaskId in reportDetails.reportDeliveryTaskIDs)
                {
                    SqlCommand command = new SqlCommand("EXECUTE DeviceAddReportDetail\r\n" +
                         "@Report_ID = " + reportServerID + ",@Delivery_ID = " + 0 + ",@DeliveryRefund_ID = " + 0 + ",@DeliveryTask_ID = " + deliveryTaskId +
                         ",@Order_ID = " + 0 + ",@OrderRefund_ID = " + 0, DataBase.GetConnection());
                    // The reader is closed right away, so the next detail call can use the
                    // connection.
                    command.ExecuteReader().Close();
                }
            }

            // Order IDs go into @Order_ID with the other four set to 0.
            if (reportDetails.reportOrderIDs != null)
            {
                foreach (int orderId in reportDetails.reportOrderIDs)
                {
                    SqlCommand command = new SqlCommand("EXECUTE DeviceAddReportDetail\r\n" +
                         "@Report_ID = " + reportServerID + ",@Delivery_ID = " + 0 + ",@DeliveryRefund_ID = " + 0 + ",@DeliveryTask_ID = " + 0 +
                         ",@Order_ID = " + orderId + ",@OrderRefund_ID = " + 0, DataBase.GetConnection());
                    // No result is read; errors propagate to SendReport.
                    command.ExecuteReader().Close();
                }
            }

            // Order refund IDs go into @OrderRefund_ID with the other four set to 0.
            if (reportDetails.reportOrderRefundIDs != null)
            {
                foreach (int orderRefundId in reportDetails.reportOrderRefundIDs)
                {
                    SqlCommand command = new SqlCommand("EXECUTE DeviceAddReportDetail\r\n" +
                         "@Report_ID = " + reportServerID + ",@Delivery_ID = " + 0 + ",@DeliveryRefund_ID = " + 0 + ",@DeliveryTask_ID = " + 0 +
                         ",@Order_ID = " + 0 + ",@OrderRefund_ID = " + orderRefundId, DataBase.GetConnection());
                    // Example: one delivery, two orders and no other IDs give three calls in
                    // total.
                    command.ExecuteReader().Close();
                }
            }

        }
        #endregion
        # region WorkingWithZDops

        /// <summary>
        /// Обновляет <em>"тип уведомления о клиенте"</em> в заказе
        /// </summary>
        /// <param name="orderServerID">ID заказа в БД</param>
        /// <param name="clientNotificationType">тип уведомления</param>
        /// <returns></returns>
        public bool UpdateOrderClientNotificationType(int orderServerID, int clientNotificationType)
        {
            // Stays 0 when no row comes back.
            int is_success = 0;
            SqlCommand command = new SqlCommand("EXECUTE DeviceUpdateOrderClientNotificationType\r\n" +
                 "@OrderRefundID = " + orderServerID + ",@NotificationType = " + clientNotificationType, DataBase.GetConnection());
            SqlDataReader reader = command.ExecuteReader();
            while (reader.Read())
            {
                is_success = Convert.ToInt32(reader["IsSuccess"]);
            }
            reader.Close();
            // Only an IsSuccess of exactly 1 gives true.
            return is_success == 1;
        }
        /// <summary>
        /// Обновляет <em>"тип уведомления о клиенте"</em> в доставке
        /// </summary>
        /// <param name="deliveryServerID">ID доставки в БД</param>
        /// <param name="clientNotificationType">тип уведомления</param>
        /// <returns></returns>
        public bool UpdateDeliveryClientNotificationType(int deliveryServerID, int clientNotificationType)
        {
            // Stays 0 when no row comes back.
            int is_success = 0;
            // Both integers are concatenated into the text.
            SqlCommand command = new SqlCommand("EXECUTE DeviceUpdateDeliveryClientNotificationType\r\n" +
                 "@DeliveryID = " + deliveryServerID + ",@NotificationType = " + clientNotificationType, DataBase.GetConnection());
            SqlDataReader reader = command.ExecuteReader();
            while (reader.Read())
            {
                is_success = Convert.ToInt32(reader["IsSuccess"]);
            }
            reader.Close();
            // Only an IsSuccess of exactly 1 gives true.
            return is_success == 1;
        }
        /// <summary>
        /// Обновляет <em>"тип уведомления о клиенте"</em> в возвратах доставки
        /// </summary>
        /// <param name="deliveryRefundServerID">ID возврата доставки в БД</param>
        /// <param name="clientNotificationType">тип уведомления</param>
        /// <returns></returns>
        public bool UpdateDeliveryRefundClientNotificationType(int deliveryRefundServerID, int clientNotificationType)
        {
            // Stays 0 when no row comes back.
            int is_success = 0;
            // Both integers are concatenated as @DeliveryRefundID and @NotificationType.
            SqlCommand command = new SqlCommand("EXECUTE DeviceUpdateDeliveryRefundClientNotificationType\r\n" +
                 "@DeliveryRefundID = " + deliveryRefundServerID + ",@NotificationType = " + clientNotificationType, DataBase.GetConnection());
            SqlDataReader reader = command.ExecuteReader();
            while (reader.Read())
            {
                is_success = Convert.ToInt32(reader["IsSuccess"]);
            }
            reader.Close();
            // Only an IsSuccess of exactly 1 gives true.
            return is_success == 1;
        }
        /// <summary>
        /// Обновляет <em>"Почту покупателя"</em> в возврате доставки
        /// </summary>
        /// <param name="deliveryRefundServerID">ID возврата доставки</param>
        /// <param name="email">Почта покупателя</param>
        /// <returns></returns>
        /// <see cref="DeliveryRefund"/>
        public bool UpdateDeliveryRefundEmail(int deliveryRefundServerID, string email)
        {
            // Stays 0 when no row comes back.
            int is_success = 0;
            // The refund ID is concatenated and the email is bound as text.
            SqlCommand command = new SqlCommand("EXECUTE DeviceUpdateDeliveryRefundEmail\r\n" +
                "@DeliveryRefundID = " + deliveryRefundServerID + ",@Email = @Email", DataBase.GetConnection());
            AddTextParameter(command, "@Email", email);
            SqlDataReader reader = command.ExecuteReader();
            while (reader.Read())
            {
                is_success = Convert.ToInt32(reader["IsSuccess"]);
            }
            reader.Close();
            // Only an IsSuccess of exactly 1 gives true.
            return is_success == 1;
        }


        /// <summary>
        /// Обновляет <em>"способ оплаты"</em> в возврате доставки
        /// </summary>
        /// <param name="deliveryRefundID">ID доставки(внутренний) </param>
        /// <param name="typePay">Способ оплаты</param>
        /// <returns></returns>
        /// <see cref="BuyWithCardOrder"/>
        /// <see cref="BuyWithCashOrder"/>
        /// <see cref="BuyWithMixedOrder"/>
        public bool UpdateDeliveryRefundTypePay(int deliveryRefundID, int typePay)
        {
            // Stays 0 when no row comes back.
            int is_success = 0;
            // Both integers are concatenated into the text.
            SqlCommand command = new SqlCommand("EXECUTE DeviceUpdateDeliveryRefundTypePay\r\n" +
                 "@DeliveryRefundID = " + deliveryRefundID + ",@TypePay = " + typePay, DataBase.GetConnection());
            SqlDataReader reader = command.ExecuteReader();
            while (reader.Read())
            {
                is_success = Convert.ToInt32(reader["IsSuccess"]);
            }
            reader.Close();
            // Only an IsSuccess of exactly 1 gives true.
            return is_success == 1;
        }
        /// <summary>
        /// Обновляет информацию о чеке в возврате доставки
        /// </summary>
        /// <param name="deliveryRefundID">ID доставки(внутренний) </param>
        /// <param name="KKMNumber">Номер кассового аппарата</param>
        /// <param name="KKMSessionNumber">Номер смены</param>
        /// <param name="chequeNumber">Номер чека</param>
        /// <param name="chequeDatePrint">Дата печати чека</param>
        /// <param name="fiscalNumber">Номер фискального чека</param>
        /// <param name="fiscalReason">Фискальный признак (в случае с рейлвеем: код ошибок)</param>
        /// <returns></returns>
        /// <see cref="DeliveryRefund"/>
        public bool UpdateDeliveryRefundChequeData(int deliveryRefundID, string KKMNumber, int KKMSessionNumber, string chequeNumber, string chequeDatePrint, string fiscalNumber, string fiscalReason)
        {
            // Stays 0 when no row comes back.
            int is_success = 0;
            // Only the refund ID and session number are concatenated; the cheque number and the
            // other text values are bound below.
            SqlCommand command = new SqlCommand("EXECUTE DeviceUpdateDeliveryRefundChequeData\r\n" +
                 "@DeliveryRefundID = " + deliveryRefundID + ",@KKMNumber = @KKMNumber,@KKMSessionNumber = " + KKMSessionNumber +
                 ",@ChequeNumber = @ChequeNumber" +
                 ",@ChequeDatePrint = @ChequeDatePrint" +
                 ",@FiscalNumber = @FiscalNumber" +
                 ",@FiscalReason = @FiscalReason", DataBase.GetConnection());
            // All five text values are bound, so null ones arrive as empty strings.
            AddTextParameter(command, "@KKMNumber", KKMNumber);
            AddTextParameter(command, "@ChequeNumber", chequeNumber);
            AddTextParameter(command, "@ChequeDatePrint", chequeDatePrint);
            AddTextParameter(command, "@FiscalNumber", fiscalNumber);
            AddTextParameter(command, "@FiscalReason", fiscalReason);
            SqlDataReader reader = command.ExecuteReader();
            while (reader.Read())
            {
                is_success = Convert.ToInt32(reader["IsSuccess"]);
            }
            reader.Close();
            // Only an IsSuccess of exactly 1 gives true.
            return is_success == 1;
        }

        /// <summary>
        /// Обновляет <em>"адрес покупателя"</em> в возврате доставки по ID
        /// </summary>
        /// <param name="deliveryRefundID">ID возврата доставки</param>
        /// <param name="address">Адрес покупателя</param>
        /// <returns></returns>
        /// <see cref="DeliveryRefund"/>
        public bool UpdateDeliveryRefundAddress(int deliveryRefundID, String address)
        {
            // Stays 0 when no row comes back.
            int is_success = 0;
            // The refund ID is concatenated and the address is bound as text.
            SqlCommand command = new SqlCommand("EXECUTE DeviceUpdateDeliveryRefundAddress\r\n" +
                 "@DeliveryRefundID = " + deliveryRefundID + ",@Address = @Address", DataBase.GetConnection());
            AddTextParameter(command, "@Address", address);
            SqlDataReader reader = command.ExecuteReader();
            while (reader.Read())
            {
                is_success = Convert.ToInt32(reader["IsSuccess"]);
            }
            reader.Close();
            // Only an IsSuccess of exactly 1 gives true.
            return is_success == 1;
        }
        /// <summary>
        /// Обновляет <em>"комментарий доставки"</em> по ID
        /// </summary>
        /// <param name="deliveryRefundID">ID возврата доставки (в БД)</param>
        /// <param name="comment">Комментарий</param>
        /// <returns></returns>
        /// <see cref="DeliveryRefund"/>
        public bool UpdateDeliveryRefundComment(int deliveryRefundID, string comment)
        {
            // Stays 0 when no row comes back.
            int is_success = 0;
            SqlCommand command = new SqlCommand("EXECUTE DeviceUpdateDeliveryRefundComment\r\n" +
                 "@DeliveryID = " + deliveryRefundID + ",@Comment = @Comment", DataBase.GetConnection());
            AddTextParameter(command, "@Comment", comment);
            SqlDataReader reader = command.ExecuteReader();
            while (reader.Read())
            {
                is_success = Convert.ToInt32(reader["IsSuccess"]);
            }
            reader.Close();
            // Only an IsSuccess of exactly 1 gives true.
            return is_success == 1;
        }
        /// <summary>
        /// Обновляет <em>"Статус документа"</em> в возврате доставки
        /// </summary>
        /// <param name="deliveryRefundServerID">ID возврата доставки (в БД)</param>
        /// <param name="docStatusServerID">Статус документа</param>
        /// <returns></returns>
        /// <see cref="DeliveryRefund"/>
        /// <see cref="DocStatus"/>
        public bool UpdateDeliveryRefundDocStatus(int deliveryRefundServerID, int docStatusServerID)
        {
            // Stays 0 when no row comes back.
            int is_success = 0;
            // Both IDs are concatenated into the text.
            SqlCommand command = new SqlCommand("EXECUTE DeviceUpdateDeliveryRefundDocStatus\r\n" +
                 "@DeliveryRefundID = " + deliveryRefundServerID + ",@DocStatusID = " + docStatusServerID, DataBase.GetConnection());
            SqlDataReader reader = command.ExecuteReader();
            while (reader.Read())
            {
                is_success = Convert.ToInt32(reader["IsSuccess"]);
            }
            reader.Close();
            // Only an IsSuccess of exactly 1 gives true.
            return is_success == 1;
        }
        /// <summary>
        /// Обновляет <em>"Статус оплаты"</em> в возврате доставки
        /// </summary>
        /// <param name="deliveryRefundServerID">ID возврата доставки</param>
        /// <param name="payStatusServerID">Статус оплаты</param>
        /// <returns></returns>
        /// <see cref="DeliveryRefund"/>
        /// <see cref="PayStatus"/>
        public bool UpdateDeliveryRefundPayStatus(int deliveryRefundServerID, int payStatusServerID)
        {
            // Stays 0 when no row comes back.
            int is_success = 0;
            // Both IDs are concatenated into the text.
            SqlCommand command = new SqlCommand("EXECUTE DeviceUpdateDeliveryRefundPayStatus\r\n" +
                 "@DeliveryRefundID = " + deliveryRefundServerID + ",@PayStatusID = " + payStatusServerID, DataBase.GetConnection());
            SqlDataReader reader = command.ExecuteReader();
            while (reader.Read())
            {
                is_success = Convert.ToInt32(reader["IsSuccess"]);
            }
            reader.Close();
            // Only an IsSuccess of exactly 1 gives true.
            return is_success == 1;
        }
        /// <summary>
        /// Создаёт возврат доставки
        /// </summary>
        /// <param name="deviceSN">Серийный возврата доставки</param>
        /// <param name="deliveryServerID">ID возврата доставки</param>
        /// <param name="userID">ID пользователя</param>
        /// <param name="date">Дата создания</param>
        /// <param name="fiscalTags">Фискальные данные</param>
        /// <returns></returns>
        public DeliveryRefund CreateDeliveryRefund(String deviceSN, int deliveryServerID, int userID, String date, String fiscalTags)
        {
            // A delivery ID of 0 returns null without a query, the same value as an empty result.
            if (deliveryServerID != 0)
            {
                // Stays null when the procedure returns no row.
                DeliveryRefund result = null;
                // The delivery and user IDs are concatenated; the serial number, date and fiscal
                // tags are bound as text.
                SqlCommand command = new SqlCommand("EXECUTE DeviceCreateDeliveryRefund\r\n" +
                                                    "@DeviceSN = @DeviceSN," +
                                                    "@DeliveryInnerID = " + deliveryServerID + "," +
                                                    "@User_ID = " + userID + "," +
                                                    "@DateOfCreateStr = @DateOfCreateStr," +
                                                    "@FiscalTags = @FiscalTags", //разбил на строки, чтобы можно было читать по отдельности 
                                                    DataBase.GetConnection());
                AddTextParameter(command, "@DeviceSN", deviceSN);
                AddTextParameter(command, "@DateOfCreateStr", date);
                AddTextParameter(command, "@FiscalTags", fiscalTags);
                SqlDataReader reader = command.ExecuteReader();
                while (reader.Read())
                {
                    // With several rows the last one is returned; number and comment come from the
                    // procedure.
                    result = new DeliveryRefund();
                    result.ID = Convert.ToInt32(reader["ServerID"]);
                    result.Date = reader["Date"].ToString();
                    result.Number = reader["Number"].ToString();
                    result.Comment = reader["Comment"].ToString();
                    result.User = new User() { ID = userID };
                    // The user and source delivery IDs are copied from the arguments, not read
                    // back.
                    result.Delivery_ServerID = deliveryServerID;
                }
                reader.Close();
                return result;
            }
            // Reached only when the delivery ID is 0.
            return null;
        }

        /// <summary>
        /// Добавляет детали возврата в возврат доставки
        /// </summary>
        /// <param name="detail">детали возврата</param>
        /// <param name="deliveryRefundServerID">ID возврата доставки</param>
        /// <returns>внутренний ID детали возврата</returns>
        ///<see cref="DeliveryRefundDetail"/>
        ///<see cref="DeliveryRefund"/>
        public int AddDeliveryRefundDetail(DeliveryRefundDetail detail, int deliveryRefundServerID)
        {
            // Stays 0 when the procedure returns no row.
            int detailServerID = 0;
            // Five amounts use the invariant culture with three decimals and NDS is concatenated
            // as an integer, so a quantity of 2, price 10 and NDS 20 send "2.000", "10.000" and
            // "20".
            SqlCommand command = new SqlCommand("EXECUTE DeviceAddDeliveryRefundDetail\r\n" +
                 "@DeliveryRefund_ID = " + deliveryRefundServerID +
                 ",@Qty = " + detail.Qty.ToString("0.000", System.Globalization.CultureInfo.InvariantCulture) +
                 ",@Price = " + detail.Price.ToString("0.000", System.Globalization.CultureInfo.InvariantCulture) +
                 ",@SumOfSale = " + detail.SumOfSale.ToString("0.000", System.Globalization.CultureInfo.InvariantCulture) +
                 ",@NDS = " + detail.NDS +
                 ",@ArtChar_ID = " + detail.ArtChar_ID +
                 ",@PercentOfSale = " + detail.PercentOfSale.ToString("0.000", System.Globalization.CultureInfo.InvariantCulture),
                 DataBase.GetConnection());
            SqlDataReader reader = command.ExecuteReader();
            while (reader.Read())
            {
                // With several rows the last ServerID is returned.
                detailServerID = Convert.ToInt32(reader["ServerID"]);
            }
            reader.Close();
            // 0 means no ID came back.
            return detailServerID;
        }
        /// <summary>
        /// Обновляет детали возврата доставки
        /// </summary>
        /// <param name="detail">детали возврата доставки</param>
        /// <returns></returns>
        public bool UpdateDeliveryRefundDetail(DeliveryRefundDetail detail)
        {
            // Stays 0 when no row comes back.
            int is_success = 0;
            // Only the detail ID and quantity are sent; the price and other fields of the detail
            // are not part of this update.
            SqlCommand command = new SqlCommand("EXECUTE DeviceUpdateDeliveryRefundDetail\r\n" +
                 "@Detail_ID = " + detail.ID + ",@Qty = " + detail.Qty.ToString("0.000", System.Globalization.CultureInfo.InvariantCulture), DataBase.GetConnection());
            SqlDataReader reader = command.ExecuteReader();
            while (reader.Read())
            {
                is_success = Convert.ToInt32(reader["IsSuccess"]);
            }
            reader.Close();
            // Any positive IsSuccess counts as success here, so 2 also gives true.
            return is_success > 0;
        }
        /// <summary>
        /// Добавляет <em>"услугу"</em> в возврат доставке
        /// </summary>
        /// <param name="deliveryRefundServerID">ID возврата доставки</param>
        /// <param name="payment">услуга доставки</param>
        /// <returns></returns>
        /// <see cref="DeliveryRefund"/>
        public bool AddDeliveryRefundPayment(int deliveryRefundServerID, DeliveryRefundPayment payment)
        {
            // Stays 0 when no row comes back.
            int is_success = 0;
            // The prepayment flag is sent as 1 or 0.
            int prepayed = payment.IsPrepayed ? 1 : 0;
            // The refund ID, amount, pay type and flag are concatenated; the three card fields are
            // bound as text.
            SqlCommand command = new SqlCommand("EXECUTE DeviceAddDeliveryRefundPayment\r\n" +
                 "@DeliveryRefundID = " + deliveryRefundServerID + ",@Value = " + payment.Value.ToString("0.000", System.Globalization.CultureInfo.InvariantCulture) + ",@CardValue = @CardValue" +
                 ",@CardHolder = @CardHolder" +
                 ",@CardTransactionID = @CardTransactionID" +
                 ",@TypePay = " + payment.TypePay +
                 ",@IsPrepayed = " + prepayed,
                 DataBase.GetConnection());
            AddTextParameter(command, "@CardValue", payment.CardValue);
            AddTextParameter(command, "@CardHolder", payment.CardHolder);
            AddTextParameter(command, "@CardTransactionID", payment.CardTransactionID);
            SqlDataReader reader = command.ExecuteReader();
            while (reader.Read())
            {
                is_success = Convert.ToInt32(reader["IsSuccess"]);
            }
            reader.Close();
            // Any positive IsSuccess counts as success.
            return is_success > 0;
        }
        #endregion
        #region WorkingWithStacks
        /// <summary>
        /// Добавляет geostack в БД
        /// </summary>
        /// <param name="stacks">Массив из Stack</param>
        /// <returns></returns>
        /// <see cref="GPSStack"/>
        /// <see cref="GPSStacks"/>
        public bool AddGPSStacks(GPSStacks stacks)
        {
            // A null container or null item list gives false without a query; an empty list gives
            // true with no calls.
            if (stacks != null && stacks.GPSStackItems != null)
            {
                foreach (GPSStack stack in stacks.GPSStackItems)
                {

                    // Coordinates use the invariant culture with ten decimals, so 55.7558 is sent
                    // as "55.7558000000"; the date and user ID are bound as text.
                    SqlCommand command = new SqlCommand("EXECUTE DeviceAddGPSStack\r\n" +
                                                        "@Date = @Date" +
                                                        ",@Latitude = " + stack.Latitude.ToString("0.0000000000", System.Globalization.CultureInfo.InvariantCulture) + "" +
                                                        ",@Longitude = " + stack.Longitude.ToString("0.0000000000", System.Globalization.CultureInfo.InvariantCulture) + "" +
                                                        ",@User_ID = @User_ID", DataBase.GetConnection());
                    // Both values go through Convert.ToString, so a numeric User_ID is sent as its
                    // text.
                    AddTextParameter(command, "@Date", stack.Date);
                    AddTextParameter(command, "@User_ID", stack.User_ID);
                    SqlDataReader reader = command.ExecuteReader();
                    while (reader.Read())
                    {
                        // The result of each call is converted and discarded, so a failed point
                        // does not change the return value; a NULL IsSuccess still throws.
                        Convert.ToInt32(reader["IsSuccess"]);
                    }
                    reader.Close();
                }
                // Returns true once all points were sent without an exception.
                return true;
            }
            return false;
        }
        /// <summary>
        /// Добавляет Z отчёты устройства в БД
        /// </summary>
        /// <param name="mDeviceSN">Серийный номер устройства</param>
        /// <param name="zReports">Массив из ZReport</param>
        /// <returns></returns>
        /// <see cref="ZReport"/>
        /// <see cref="ZReports"/>
        public bool AddZReports(String mDeviceSN, ZReports zReports)
        {
            // A null container or item list gives false; an empty list gives true with no calls.
            if (zReports != null && zReports.ZReportItems != null)
            {
                foreach (ZReport zReport in zReports.ZReportItems)
                {
                    // Stays empty unless LastSentDate holds a parseable value.
                    String preLastSentDate = "";
                    // Null, empty and the literal text "null" are all treated as no date.
                    if (zReport.LastSentDate != null && zReport.LastSentDate != "" && zReport.LastSentDate != "null")
                    {

                        // An 11-character value is padded with a leading zero, so a date written
                        // with a one-digit day fits the 12-character ddMMyyyyHHmm pattern.
                        if (zReport.LastSentDate.Length == 11)
                            zReport.LastSentDate = zReport.LastSentDate.Insert(0, "0");
                        DateTime tryDT;
                        // A null provider means the current culture is used for both parse
                        // attempts.
                        if (DateTime.TryParseExact(zReport.LastSentDate, "ddMMyyyyHHmm", null, System.Globalization.DateTimeStyles.None, out tryDT))
                        {
                            // Successful parses are rewritten in yyyy-MM-dd HH:mm form before
                            // being sent.
                            preLastSentDate = tryDT.ToString("yyyy-MM-dd HH:mm");
                        }
                        else
                            if (DateTime.TryParse(zReport.LastSentDate, out tryDT))
                        {
                            // The general parse is tried only after the fixed pattern fails, so
                            // other date forms are accepted as well.
                            preLastSentDate = tryDT.ToString("yyyy-MM-dd HH:mm");
                        }
                        else
                        {
                            // An unparseable value is sent as an empty quoted string.
                            preLastSentDate = "";
                        }
                    }
                    // The serial number, date, register number and cashier name are bound; the
                    // three counters are concatenated as integers and the prepared date is wrapped
                    // in quotes.
                    SqlCommand command = new SqlCommand("EXECUTE DeviceAddZReport\r\n" +
                                                        "@DeviceSN = @DeviceSN" +
                                                        ",@Date = @Date" +
                                                        ",@KKMNumber = @KKMNumber" +
                                                        ",@SessionNumber = " + zReport.SessionNumber + "" +
                                                        ",@ChequeQty = " + zReport.ChequeQty + "" +
                                                        ",@NotSentQty = " + zReport.NotSentQty + "" +
                                                        ",@LastSentDate = '" + preLastSentDate + "'" +
                                                        ",@CashierName = @CashierName", DataBase.GetConnection());
                    // The device serial number is bound from the argument, shared by every report
                    // in the loop.
                    AddTextParameter(command, "@DeviceSN", mDeviceSN);
                    AddTextParameter(command, "@Date", zReport.Date);
                    AddTextParameter(command, "@KKMNumber", zReport.KKMNumber);
                    AddTextParameter(command, "@CashierName", zReport.CashierName);
                    SqlDataReader reader = command.ExecuteReader();
                    while (reader.Read())
                    {
                        // The result is converted and discarded, so individual failures do not
                        // change the return value.
                        Convert.ToInt32(reader["IsSuccess"]);
                    }
                    reader.Close();
                }
                // Returns true once all reports were sent without an exception.
                return true;
            }
            return false;
        }
        /// <summary>
        /// Добавляет geostack для доставки
        /// </summary>
        /// <param name="stacks">geostack</param>
        /// <returns></returns>
        /// <see cref="DeliveryGPSStacks"/>
        public bool AddDeliveryGPSStacks(GPSStacks stacks)
        {
            // A null container or item list gives false; an empty list gives true with no calls.
            if (stacks != null && stacks.GPSStackItems != null)
            {
                foreach (GPSStack stack in stacks.GPSStackItems)
                {
                    // Besides the coordinates, each point carries delivery, refund and task IDs,
                    // all concatenated as integers.
                    SqlCommand command = new SqlCommand("EXECUTE DeviceAddDeliveryGPSStack\r\n" +
                                                        "@Date = @Date" +
                                                        ",@Latitude = " + stack.Latitude.ToString("0.0000000000", System.Globalization.CultureInfo.InvariantCulture) + "" +
                                                        ",@Longitude = " + stack.Longitude.ToString("0.0000000000", System.Globalization.CultureInfo.InvariantCulture) + "" +
                                                        ",@User_ID = @User_ID" +
                                                        ",@Delivery_ID = " + stack.Delivery_ID + "" +
                                                        ",@DeliveryRefund_ID = " + stack.DeliveryRefund_ID + "" +
                                                        ",@DeliveryTask_ID = " + stack.DeliveryTask_ID + "", DataBase.GetConnection());
                    // The date and user ID are bound as text.
                    AddTextParameter(command, "@Date", stack.Date);
                    AddTextParameter(command, "@User_ID", stack.User_ID);
                    SqlDataReader reader = command.ExecuteReader();
                    while (reader.Read())
                    {
                        // The result is converted and discarded.
                        Convert.ToInt32(reader["IsSuccess"]);
                    }
                    reader.Close();
                }
                // Returns true once all points were sent without an exception.
                return true;
            }
            return false;
        }
        /// <summary>
        /// Добавляет geostack для заказов
        /// </summary>
        /// <param name="stacks">geostack</param>
        /// <returns></returns>
        /// <seealso cref="OrderGPSStacks"/>
        public bool AddSellerGPSStacks(GPSStacks stacks)
        {
            // A null container or item list gives false; an empty list gives true with no calls.
            if (stacks != null && stacks.GPSStackItems != null)
            {
                foreach (GPSStack stack in stacks.GPSStackItems)
                {
                    // Each point carries order and order refund IDs, concatenated as integers,
                    // with coordinates at ten decimals.
                    SqlCommand command = new SqlCommand("EXECUTE DeviceAddSellerGPSStack\r\n" +
                                                        "@Date = @Date" +
                                                        ",@Latitude = " + stack.Latitude.ToString("0.0000000000", System.Globalization.CultureInfo.InvariantCulture) + "" +
                                                        ",@Longitude = " + stack.Longitude.ToString("0.0000000000", System.Globalization.CultureInfo.InvariantCulture) + "" +
                                                        ",@User_ID = @User_ID" +
                                                        ",@Order_ID = " + stack.Order_ID + "" +
                                                        ",@OrderRefund_ID = " + stack.OrderRefund_ID + "", DataBase.GetConnection());
                    // The date and user ID are bound as text.
                    AddTextParameter(command, "@Date", stack.Date);
                    AddTextParameter(command, "@User_ID", stack.User_ID);

                    SqlDataReader reader = command.ExecuteReader();
                    while (reader.Read())
                    {
                        // The result is converted and discarded.
                        Convert.ToInt32(reader["IsSuccess"]);
                    }
                    reader.Close();
                }
                // Returns true once all points were sent without an exception.
                return true;
            }
            return false;
        }
        #endregion

        #region Console Stuff

        /// <summary>
        /// Получает магазины для ЦБ
        /// </summary>
        /// <returns>массив Shop</returns>
        /// <see cref="Shop"/>
        public Shop[] getShops()
        {
            // Reads every shop without a device filter, and without the sync flags used by
            // DeviceGetShops.
            List<Shop> result = new List<Shop>();
            // No parameters are sent to GetShops.
            SqlCommand command = new SqlCommand("EXECUTE GetShops\r\n", DataBase.GetConnection());
            SqlDataReader reader = command.ExecuteReader();
            while (reader.Read())
            {
                Shop shop = new Shop();
                shop.ID = Convert.ToInt32(reader["ServerID"]);
                // Convert.ToString turns a NULL column into an empty string, as ToString does in
                // the device readers.
                shop.Name = Convert.ToString(reader["Name"]);
                shop.Address = Convert.ToString(reader["Address"]);
                shop.Information = Convert.ToString(reader["Information"]);
                result.Add(shop);
            }
            reader.Close();
            // Returns an empty array when there are no shops.
            return result.ToArray();
        }

        /// <summary>
        /// Получает статусы оплат для ЦБ
        /// </summary>
        /// <returns>массив PayStatus</returns>
        /// <see cref="PayStatus"/>
        public PayStatus[] getPayStatuses()
        {
            // Reads every pay status without a device filter.
            List<PayStatus> result = new List<PayStatus>();
            // No parameters are sent to GetPayStatuses.
            SqlCommand command = new SqlCommand("EXECUTE GetPayStatuses\r\n", DataBase.GetConnection());
            SqlDataReader reader = command.ExecuteReader();
            while (reader.Read())
            {
                PayStatus payStatus = new PayStatus();
                payStatus.ID = Convert.ToInt32(reader["ServerID"]);
                payStatus.Value = Convert.ToString(reader["Value"]);
                result.Add(payStatus);
            }
            reader.Close();
            // Returns an empty array when there are no pay statuses.
            return result.ToArray();
        }

        /// <summary>
        /// Получает статусы документов для ЦБ
        /// </summary>
        /// <returns>массив DocStatus</returns>
        /// <see cref="DocStatus"/>
        public DocStatus[] getDocStatuses()
        {
            // Reads every document status without a device filter.
            List<DocStatus> result = new List<DocStatus>();
            // No parameters are sent to GetDocStatuses.
            SqlCommand command = new SqlCommand("EXECUTE GetDocStatuses\r\n", DataBase.GetConnection());
            SqlDataReader reader = command.ExecuteReader();
            while (reader.Read())
            {
                DocStatus docStatus = new DocStatus();
                docStatus.ID = Convert.ToInt32(reader["ServerID"]);
                docStatus.Value = Convert.ToString(reader["Value"]);
                result.Add(docStatus);
            }
            reader.Close();
            // Returns an empty array when there are no statuses.
            return result.ToArray();
        }
        /// <summary>
        /// Получает документы с доставкой, возвратами доставки и задачами о доставки
        /// </summary>
        /// <param name="deviceSN">Серийный номер устройства</param>
        /// <param name="user_ID">ID пользователя</param>
        /// <returns>объект Deliveries</returns>
        /// <see cref="DeliveryDocs"/>
        public DeliveryDocs GetDeviceDeliveryDocsAll(String deviceSN, int user_ID)
        {
            // Runs three separate reads in sequence; each closes its reader before the next
            // starts.
            DeliveryDocs docs = new DeliveryDocs();
            // This step also runs all nested detail, payment and art queries for the deliveries.
            docs.Deliveries = GetDeviceDeliveries(deviceSN, user_ID);
            docs.DeliveryRefunds = GetDeviceDeliveryRefunds(deviceSN, user_ID);
            docs.DeliveryTasks = GetDeviceDeliveryTasks(deviceSN, user_ID);
            // Each array is empty when its read returns no rows.
            return docs;
        }
        /// <summary>
        /// Получает документы доставок
        /// </summary>
        /// <param name="deviceSN">Серийный номер устройства</param>
        /// <param name="user_ID">ID пользователя</param>
        /// <returns>объект DeliveryDocsTest</returns>
        public DeliveryDocsTest GetDeviceDeliveryDocs(String deviceSN, int user_ID)
        {
            // Only deliveries are read here, with their nested queries.
            DeliveryDocsTest docs = new DeliveryDocsTest();
            docs.Deliveries = GetDeviceDeliveries(deviceSN, user_ID);
            return docs;
        }
        /// <summary>
        /// Получает документы для возвратов доставки
        /// </summary>
        /// <param name="deviceSN">Серийный номер устройства</param>
        /// <param name="user_ID">ID пользователя</param>
        /// <returns>объект DeliveryRefundDocs</returns>
        /// <see cref="DeliveryRefundDocs"/>
        public DeliveryRefundDocs GetDeviceDeliveryRefundDocs(String deviceSN, int user_ID)
        {
            // Only refunds are read here, with their nested queries and the number filter.
            DeliveryRefundDocs docs = new DeliveryRefundDocs();
            docs.DeliveryRefunds = GetDeviceDeliveryRefunds(deviceSN, user_ID);
            return docs;
        }
        /// <summary>
        /// Получает документы для задач о доставке
        /// </summary>
        /// <param name="deviceSN">Серийный номер устройства</param>
        /// <param name="user_ID">ID пользователя</param>
        /// <returns></returns>
        /// <see cref="DeliveryTaskDocs"/>
        public DeliveryTaskDocs GetDeviceDeliveryTaskDocs(String deviceSN, int user_ID)
        {
            // Only tasks are read here, without nested queries.
            DeliveryTaskDocs docs = new DeliveryTaskDocs();
            docs.DeliveryTask = GetDeviceDeliveryTasks(deviceSN, user_ID);
            return docs;
        }

        /// <summary>
        /// Обновляет <em>"комментарий к доставке - задача"</em>
        /// </summary>
        /// <param name="deliveryTaskID">ID на сервереv</param>
        /// <param name="comment">комментарий к доставке</param>
        /// <returns></returns>
        public bool UpdateDeliveryTaskComment(int deliveryTaskID, String comment)
        {
            // Stays 0 when no row comes back.
            int is_success = 0;
            // The task ID is concatenated and the comment is bound as text.
            SqlCommand command = new SqlCommand("EXECUTE DeviceUpdateDeliveryTaskComment\r\n" +
                 "@DeliveryTaskID = " + deliveryTaskID + ",@Comment = @Comment", DataBase.GetConnection());
            AddTextParameter(command, "@Comment", comment);
            SqlDataReader reader = command.ExecuteReader();
            while (reader.Read())
            {
                is_success = Convert.ToInt32(reader["IsSuccess"]);
            }
            reader.Close();
            // Only an IsSuccess of exactly 1 gives true.
            return is_success == 1;
        }

        /// <summary>
        /// Sets a delivery task's document status through DeviceUpdateDeliveryTaskDocStatus and
        /// returns true only when the last result row's IsSuccess is exactly 1; both IDs are
        /// concatenated into the text.
        /// </summary>
        public bool UpdateDeliveryTaskDocStatus(int deliveryTaskServerID, int docStatusServerID)
        {
            int is_success = 0;
            SqlCommand command = new SqlCommand("EXECUTE DeviceUpdateDeliveryTaskDocStatus\r\n" +
                 "@DeliveryTaskID = " + deliveryTaskServerID + ",@DocStatusID = " + docStatusServerID, DataBase.GetConnection());
            SqlDataReader reader = command.ExecuteReader();
            while (reader.Read())
            {
                is_success = Convert.ToInt32(reader["IsSuccess"]);
            }
            reader.Close();
            return is_success == 1;
        }
        /// <summary>
        /// Завершает доставку - задача
        /// </summary>
        /// <param name="deliveryTaskServerID">ID созадния доставки</param>
        /// <param name="dateFinish">Дата окончания</param>
        /// <returns></returns>
        public bool FinishDeliveryTask(int deliveryTaskServerID, String dateFinish)
        {
            // Stays 0 when no row comes back.
            int is_success = 0;
            // The task ID is concatenated and the finish date is bound as text.
            SqlCommand command = new SqlCommand("EXECUTE DeviceFinishDeliveryTask\r\n" +
                 "@DeliveryTaskID = " + deliveryTaskServerID + ",@DateOfFinishStr = @DateOfFinishStr", DataBase.GetConnection());
            AddTextParameter(command, "@DateOfFinishStr", dateFinish);
            SqlDataReader reader = command.ExecuteReader();
            while (reader.Read())
            {
                is_success = Convert.ToInt32(reader["IsSuccess"]);
            }
            reader.Close();
            // Only an IsSuccess of exactly 1 gives true.
            return is_success == 1;
        }

        /// <summary>
        /// Меняет владельца на устройстве по ID устройства  (внутренний)
        /// доставки (Неиспользуемый метод)
        /// </summary>
        /// <param name="deliveryServerID">Доставка Id</param>
        /// <param name="newUserServerID">нового владельца Id</param>
        /// <returns></returns>
        /// <see cref="Delivery.User"/>
        public bool ChangeDeliveryOwner(int deliveryServerID, int newUserServerID)
        {
            // Stays 0 when no row comes back.
            int is_success = 0;
            // The new device argument is fixed at 0 and the source argument at 1; only the
            // delivery and user IDs vary.
            SqlCommand command = new SqlCommand("EXECUTE ChangeDeliveryOwner\r\n" +
                 "@Delivery_ID = " + deliveryServerID +
                 ",@NewDevice_ID = " + 0 +
                 ",@NewUser_ID = " + newUserServerID +
                 ",@FromDevice = " + 1, DataBase.GetConnection());
            SqlDataReader reader = command.ExecuteReader();
            while (reader.Read())
            {
                is_success = Convert.ToInt32(reader["IsSuccess"]);
            }
            reader.Close();
            // Only an IsSuccess of exactly 1 gives true.
            return is_success == 1;
        }
        /// <summary>
        /// Меняет владельца на устройстве по ID устройства  (внутренний)
        /// доставки возврата(Неиспользуемый метод)
        /// </summary>
        /// <param name="deliveryRefundServerID">доставка Id</param>
        /// <param name="newUserServerID">нового владельца Id</param>
        /// <returns></returns>
        /// <see cref="DeliveryRefund.User"/>
        public bool ChangeDeliveryRefundOwner(int deliveryRefundServerID, int newUserServerID)
        {
            // Stays 0 when no row comes back.
            int is_success = 0;
            // The new device argument is fixed at 0 and the source argument at 1.
            SqlCommand command = new SqlCommand("EXECUTE ChangeDeliveryRefundOwner\r\n" +
                 "@DeliveryRefund_ID = " + deliveryRefundServerID +
                 ",@NewDevice_ID = " + 0 +
                 ",@NewUser_ID = " + newUserServerID +
                 ",@FromDevice = " + 1, DataBase.GetConnection());
            SqlDataReader reader = command.ExecuteReader();
            while (reader.Read())
            {
                is_success = Convert.ToInt32(reader["IsSuccess"]);
            }
            reader.Close();
            // Only an IsSuccess of exactly 1 gives true.
            return is_success == 1;
        }

        /// <summary>
        /// Меняет владельца на устройстве по ID устройства  (внутренний)
        /// доставки задачи(Неиспользуемый метод)
        /// </summary>
        /// <param name="deliveryTaskServerID">ID задачи</param>
        /// <param name="newUserServerID">нового пользователя Id</param>
        /// <returns></returns>
        /// <see cref="DeliveryTask.User"/>
        public bool ChangeDeliveryTaskOwner(int deliveryTaskServerID, int newUserServerID)
        {
            // Stays 0 when no row comes back.
            int is_success = 0;
            // The new device argument is fixed at 0 and the source argument at 1.
            SqlCommand command = new SqlCommand("EXECUTE ChangeDeliveryTaskOwner\r\n" +
                 "@DeliveryTask_ID = " + deliveryTaskServerID +
                 ",@NewDevice_ID = " + 0 +
                 ",@NewUser_ID = " + newUserServerID +
                 ",@FromDevice = " + 1, DataBase.GetConnection());
            SqlDataReader reader = command.ExecuteReader();
            while (reader.Read())
            {
                is_success = Convert.ToInt32(reader["IsSuccess"]);
            }
            reader.Close();
            // Only an IsSuccess of exactly 1 gives true.
            return is_success == 1;
        }
        /// <summary>
        /// Установка отменена ли доставка
        /// </summary>
        /// <param name="deliveryServerID">Id</param>
        /// <param name="isCanceled">Отменена ли</param>
        /// <param name="comment">Комментарий</param>
        /// <see cref="Delivery"/>
        /// <see cref="Delivery.IsCanceled"/>
        public Boolean SetDeliveryIsCanceled(int deliveryServerID, Boolean isCanceled, String comment)
        {
            // The flag is sent as 1 or 0.
            int isCanceled_ = isCanceled ? 1 : 0;
            int is_success = 0;
            // The delivery ID and flag are concatenated; the cancel reason is bound as text.
            SqlCommand command = new SqlCommand("EXECUTE DeviceSetDeliveryIsCanceled\r\n" +
                "@InnerID = " + deliveryServerID + ",@IsCancel = " + isCanceled_ + ",@CancelReason = @CancelReason", DataBase.GetConnection());
            AddTextParameter(command, "@CancelReason", comment);
            SqlDataReader reader = command.ExecuteReader();
            while (reader.Read())
            {
                is_success = Convert.ToInt32(reader["IsSuccess"]);
            }
            reader.Close();
            // Only an IsSuccess of exactly 1 gives true.
            return is_success == 1;
        }


        /// <summary>
        /// Установка отменена ли доставка возврата
        /// </summary>
        /// <param name="deliveryRefundServerID">Id</param>
        /// <param name="isCanceled">Отменена ли</param>
        /// <param name="comment">Комментарий</param>
        /// <see cref="DeliveryRefund"/>
        /// <see cref="DeliveryRefund.IsCanceled"/>
        public bool SetDeliveryRefundIsCanceled(int deliveryRefundServerID, Boolean isCanceled, String comment)
        {
            // Stays 0 when no row comes back.
            int is_success = 0;
            // The flag is concatenated through bool.ToString, so it appears in the text as True or
            // False.
            SqlCommand command = new SqlCommand("EXECUTE DeviceSetDeliveryRefundIsCanceled\r\n" +
                "@InnerID = " + deliveryRefundServerID + ",@IsCancel = " + isCanceled +
                ",@CancelReason = @CancelReason", DataBase.GetConnection());
            AddTextParameter(command, "@CancelReason", comment);
            SqlDataReader reader = command.ExecuteReader();
            while (reader.Read())
            {
                is_success = Convert.ToInt32(reader["IsSuccess"]);
            }

            reader.Close();
            // Only an IsSuccess of exactly 1 gives true.
            return is_success == 1;
        }
        /// <summary>
        /// Установка отменена ли задача
        /// </summary>
        /// <param name="deliveryTaskServerID">Id</param>
        /// <param name="isCanceled">Отменена ли</param>
        /// <param name="comment">Комментарий</param>
        /// <see cref="DeliveryTask"/>
        /// <see cref="DeliveryTask.IsCanceled"/>
        public bool SetDeliveryTaskIsCanceled(int deliveryTaskServerID, Boolean isCanceled, String comment)
        {
            // Stays 0 when no row comes back.
            int is_success = 0;
            // The flag is concatenated through bool.ToString, so it appears as True or False.
            SqlCommand command = new SqlCommand("EXECUTE DeviceSetDeliveryTaskIsCanceled\r\n" +
                 "@InnerID = " + deliveryTaskServerID + ",@IsCancel = " + isCanceled +
                 ",@CancelReason = @CancelReason", DataBase.GetConnection());
            AddTextParameter(command, "@CancelReason", comment);
            SqlDataReader reader = command.ExecuteReader();
            while (reader.Read())
            {
                is_success = Convert.ToInt32(reader["IsSuccess"]);
            }

            reader.Close();
            // Only an IsSuccess of exactly 1 gives true.
            return is_success == 1;
        }
        /// <summary>
        /// Установка даты последней синхронизации
        /// </summary>
        /// <param name="deviceSN">Серийны номер</param>
        /// <param name="lastSyncDate">Дата</param>
        /// <returns>успешно ли</returns>
        public bool SetDeviceUpdateTimeLastSync(String deviceSN, String lastSyncDate)
        {
            // Stays 0 when no row comes back.
            int is_success = 0;
            // Both values are bound as text, so the sync date is sent in whatever format the
            // caller supplies.
            SqlCommand command = new SqlCommand("EXECUTE DeviceUpdateTimeLastSync\r\n" +
                 "@DeviceSN = @DeviceSN,@TimeLastSync = @TimeLastSync", DataBase.GetConnection());
            AddTextParameter(command, "@DeviceSN", deviceSN);
            AddTextParameter(command, "@TimeLastSync", lastSyncDate);
            SqlDataReader reader = command.ExecuteReader();
            while (reader.Read())
            {
                is_success = Convert.ToInt32(reader["IsSuccess"]);
            }
            reader.Close();
            // Only an IsSuccess of exactly 1 gives true.
            return is_success == 1;
        }
        /// <summary>
        /// Создаёт возврат заказа
        /// </summary>
        /// <param name="deviceSN">Серийный устройтсва</param>
        /// <param name="orderServerID">ID на серверерe</param>
        /// <param name="userID">пользователь Id</param>
        /// <param name="date">дата создания</param>
        /// <param name="fiscalTags">фискальные данные</param>
        /// <returns></returns>
        /// <see cref="OrderRefund"/>
        public OrderRefund CreateOrderRefund(String deviceSN, int orderServerID, int userID, String date, String fiscalTags)
        {
            // Stays null when the procedure returns no row; there is no early check for an order
            // ID of 0 here.
            OrderRefund result = null;
            // The order and user IDs are concatenated; the serial number, date and fiscal tags are
            // bound as text.
            SqlCommand command = new SqlCommand("EXECUTE DeviceCreateOrderRefund \r\n" +
                "@DeviceSN = @DeviceSN," +
                "@OrderInnerID = " + orderServerID + "," +
                "@User_ID = " + userID + "," +
                "@DateOfCreateStr = @DateOfCreateStr," +
                "@FiscalTags = @FiscalTags", DataBase.GetConnection());
            AddTextParameter(command, "@DeviceSN", deviceSN);
            AddTextParameter(command, "@DateOfCreateStr", date);
            AddTextParameter(command, "@FiscalTags", fiscalTags);
            SqlDataReader reader = command.ExecuteReader();
            while (reader.Read())
            {
                result = new OrderRefund();
                // With several rows the last one is returned.
                result.ID = Convert.ToInt32(reader["ServerID"]);
                result.Date = reader["Date"].ToString();
                result.Number = reader["Number"].ToString();
                result.Comment = reader["Comment"].ToString();
                result.User = new User();
                result.User.ID = userID;
                // The user and source order IDs come from the arguments, not from the result.
                result.Order_ServerID = orderServerID;
            }
            reader.Close();
            return result;
        }

        /// <summary>
        /// Добавляет детали заказа для заказа по ID на сервере
        /// </summary>
        /// <param name="detail">деталь заказа</param>
        /// <param name="orderRefundServerID">ID заказа на сервере</param>
        /// <returns>ID детали заказа на сервере</returns> 
        /// <see cref="OrderRefundDetail"/>
        public int AddOrderRefundDetail(OrderRefundDetail detail, int orderRefundServerID)
        {
            // A refund ID of 0 returns 0 without a query.
            if (orderRefundServerID != 0)
            {
                int detailServerID = 0;
                // A null detail also returns 0 without a query.
                if (detail != null)
                {
                    // Quantity and price use the invariant culture with three decimals; the art
                    // char ID is concatenated as an integer.
                    SqlCommand command = new SqlCommand("EXECUTE DeviceAddOrderRefundDetail\r\n" +
                                                        "@OrderRefund_ID = " + orderRefundServerID +
                                                        ",@Qty = " + detail.Qty.ToString("0.000", System.Globalization.CultureInfo.InvariantCulture) +
                                                        ",@Price = " + detail.Price.ToString("0.000", System.Globalization.CultureInfo.InvariantCulture) +
                                                        ",@ArtChar_ID = " + detail.ArtChar_ID, DataBase.GetConnection());
                    SqlDataReader reader = command.ExecuteReader();
                    while (reader.Read())
                    {
                        // With several rows the last ServerID is returned.
                        detailServerID = Convert.ToInt32(reader["ServerID"]);
                    }
                    reader.Close();
                    return detailServerID;
                }
                // Reached only for a null detail.
                return 0;
            }
            else
            {
                return 0;
            }
        }
        /// <summary>
        /// Обновляет детали заказа
        /// </summary>
        /// <param name="detail">деталь заказа</param>
        /// <returns></returns>
        /// <see cref="OrderRefundDetail"/>
        public bool UpdateOrderRefundDetail(OrderRefundDetail detail)
        {
            // Stays 0 when no row comes back.
            int is_success = 0;
            // Quantity and price are both sent, at three decimals in the invariant culture.
            SqlCommand command = new SqlCommand("EXECUTE DeviceUpdateOrderRefundDetail\r\n" +
                 "@DetailServerID = " + detail.ID + ",@Qty = " + detail.Qty.ToString("0.000", System.Globalization.CultureInfo.InvariantCulture) + ",@Price = " + detail.Price.ToString("0.000", System.Globalization.CultureInfo.InvariantCulture), DataBase.GetConnection());
            SqlDataReader reader = command.ExecuteReader();
            while (reader.Read())
            {
                is_success = Convert.ToInt32(reader["IsSuccess"]);
            }
            reader.Close();
            // Only an IsSuccess of exactly 1 gives true.
            return is_success == 1;
        }
        /// <summary>
        /// Завершает возврат заказа по ID на сервере
        /// </summary>
        /// <param name="orderRefundServerID">заказ Id на сервере</param>
        /// <param name="dateFinish">дата конца</param>
        /// <returns></returns>
        public bool FinishOrderRefund(int orderRefundServerID, String dateFinish)
        {
            // Stays 0 when no row comes back.
            int is_success = 0;
            // The refund ID is concatenated and the finish date is bound.
            String query = "EXECUTE DeviceFinishOrderRefund\r\n" +
                 "@RefundID = " + orderRefundServerID + ",@DateOfFinishStr = @DateOfFinishStr";
            // Prints the text with its placeholder; the bound date is not shown.
            Console.WriteLine("QUERY" + query);
            SqlCommand command = new SqlCommand(query, DataBase.GetConnection());
            AddTextParameter(command, "@DateOfFinishStr", dateFinish);
            SqlDataReader reader = command.ExecuteReader();
            while (reader.Read())
            {
                is_success = Convert.ToInt32(reader["IsSuccess"]);
            }
            reader.Close();
            // Only an IsSuccess of exactly 1 gives true.
            return is_success == 1;
        }

        /// <summary>
        /// Добавляет Услуги на сервере для заказа
        /// </summary>
        /// <param name="payment">Услуги</param>
        /// <param name="orderRefundServerID">заказ ними</param>
        /// <returns></returns>
        /// <see cref="OrderRefundPayment"/>
        /// <see cref="OrderRefund"/>
        public bool AddOrderRefundPayment(OrderRefundPayment payment, int orderRefundServerID)
        {
            // A refund ID of 0 returns false without a query.
            if (orderRefundServerID != 0)
            {
                int is_success = 0;
                // The refund ID, amount and pay type are concatenated; the three card fields are
                // bound as text.
                String query = "EXECUTE DeviceAddOrderRefundPayment\r\n" +
                             "@OrderRefundID = " + orderRefundServerID + ",@Value = " + payment.Value.ToString("0.000", System.Globalization.CultureInfo.InvariantCulture) +
                              ",@CardValue = @CardValue" +
                              ",@CardHolder = @CardHolder" +
                              ",@CardTransactionID = @CardTransactionID" +
                              ",@TypePay = " + payment.TypePay +
                              "";
                // Prints the text with placeholders for the card fields.
                Console.WriteLine("QUERY " + query);
                SqlCommand command = new SqlCommand(query, DataBase.GetConnection());
                AddTextParameter(command, "@CardValue", payment.CardValue);
                AddTextParameter(command, "@CardHolder", payment.CardHolder);
                AddTextParameter(command, "@CardTransactionID", payment.CardTransactionID);
                SqlDataReader reader = command.ExecuteReader();
                while (reader.Read())
                {
                    is_success = Convert.ToInt32(reader["IsSuccess"]);
                }
                reader.Close();
                // Only an IsSuccess of exactly 1 gives true.
                return is_success == 1;
            }
            else
            {
                // Returned only for a refund ID of 0.
                return false;
            }
        }
        /// <summary>
        /// Обновляет телефон покупателя
        /// </summary>
        /// <param name="orderRefundID">ID</param>
        /// <param name="mPhone">телефон покупателя</param>
        /// <returns></returns>
        public bool UpdateOrderRefundPhone(int orderRefundID, String mPhone)
        {
            // Stays 0 when no row comes back.
            int is_success = 0;
            // The refund ID is concatenated and the phone is bound as text.
            SqlCommand command = new SqlCommand("EXECUTE DeviceUpdateOrderRefundPhone\r\n" +
                 "@OrderRefundID = " + orderRefundID + ",@Phone = @Phone", DataBase.GetConnection());
            AddTextParameter(command, "@Phone", mPhone);
            SqlDataReader reader = command.ExecuteReader();
            while (reader.Read())
            {
                is_success = Convert.ToInt32(reader["IsSuccess"]);
            }
            reader.Close();
            // Only an IsSuccess of exactly 1 gives true.
            return is_success == 1;
        }
        /// <summary>
        /// Обновляет партнера 
        /// </summary>
        /// <param name="orderRefundServerID">ID</param>
        /// <param name="partnerServerID">партнер</param>
        /// <returns></returns>
        public bool UpdateOrderRefundPartner(int orderRefundServerID, int partnerServerID)
        {
            // Stays 0 when no row comes back.
            int is_success = 0;
            // Both IDs are concatenated as @OrderRefundID and @Partner_ID.
            SqlCommand command = new SqlCommand("EXECUTE DeviceUpdateOrderRefundPartner\r\n" +
                 "@OrderRefundID = " + orderRefundServerID + ",@Partner_ID = " + partnerServerID, DataBase.GetConnection());
            SqlDataReader reader = command.ExecuteReader();
            while (reader.Read())
            {
                is_success = Convert.ToInt32(reader["IsSuccess"]);
            }
            reader.Close();
            // Only an IsSuccess of exactly 1 gives true.
            return is_success == 1;
        }
        /// <summary>
        /// Обновляает тип клиента
        /// </summary>
        /// <param name="orderRefundServerID">ID</param>
        /// <param name="clientNotificationType">Тип</param>
        /// <see cref="OrderRefund"/>
        public bool UpdateOrderRefundClientNotificationType(int orderRefundServerID, int clientNotificationType)
        {
            // Stays 0 when no row comes back.
            int is_success = 0;
            // Both integers are concatenated into the text.
            SqlCommand command = new SqlCommand("EXECUTE DeviceUpdateOrderRefundClientNotificationType\r\n" +
                 "@OrderRefundID = " + orderRefundServerID + ",@NotificationType = " + clientNotificationType, DataBase.GetConnection());
            SqlDataReader reader = command.ExecuteReader();
            while (reader.Read())
            {
                is_success = Convert.ToInt32(reader["IsSuccess"]);
            }
            reader.Close();
            // Only an IsSuccess of exactly 1 gives true.
            return is_success == 1;
        }
        /// <summary>
        /// Обновляет Email клиента
        /// </summary>
        /// <param name="mOrderRefundID">ID</param>
        /// <param name="mEmail">Email</param>
        /// <see cref="OrderRefund"/>
        public bool UpdateOrderRefundEmail(int mOrderRefundID, String mEmail)
        {
            // Stays 0 when no row comes back.
            int is_success = 0;
            // The refund ID is concatenated and the email is bound as text.
            SqlCommand command = new SqlCommand("EXECUTE DeviceUpdateOrderRefundEmail\r\n" +
                 "@OrderRefundID = " + mOrderRefundID + ",@Email = @Email", DataBase.GetConnection());
            AddTextParameter(command, "@Email", mEmail);
            SqlDataReader reader = command.ExecuteReader();
            while (reader.Read())
            {
                is_success = Convert.ToInt32(reader["IsSuccess"]);
            }
            reader.Close();
            // Only an IsSuccess of exactly 1 gives true.
            return is_success == 1;
        }
        /// <summary>
        /// Обновляет адрес клиента
        /// </summary>
        /// <param name="mOrderRefundID">ID</param>
        /// <param name="address">адрес</param>
        /// <see cref="OrderRefund"/>
        public bool UpdateOrderRefundAddress(int mOrderRefundID, String address)
        {
            // Stays 0 when no row comes back.
            int is_success = 0;
            // The refund ID is concatenated and the address is bound as text.
            SqlCommand command = new SqlCommand("EXECUTE DeviceUpdateOrderRefundAddress\r\n" +
                 "@OrderRefundID = " + mOrderRefundID + ",@Address = @Address", DataBase.GetConnection());
            AddTextParameter(command, "@Address", address);
            SqlDataReader reader = command.ExecuteReader();
            while (reader.Read())
            {
                is_success = Convert.ToInt32(reader["IsSuccess"]);
            }
            reader.Close();
            // Only an IsSuccess of exactly 1 gives true.
            return is_success == 1;
        }
        /// <summary>
        /// Обновляет способ оплаты в возврате заказа на сервере
        /// </summary>
        /// <param name="mOrderRefundID">Id</param>
        /// <param name="mTypePay">Тип</param>
        /// <see cref="OrderRefund"/>
        /// <see cref="BuyWithCardOrder"/>
        /// <see cref="BuyWithCashOrder"/>
        /// <see cref="BuyWithMixedOrder"/>
        public bool UpdateOrderRefundTypePay(int mOrderRefundID, int mTypePay)
        {
            // Stays 0 when no row comes back.
            int is_success = 0;
            // Both integers are concatenated into the text.
            SqlCommand command = new SqlCommand("EXECUTE DeviceUpdateOrderRefundTypePay\r\n" +
                 "@OrderRefundID = " + mOrderRefundID + ",@TypePay = " + mTypePay, DataBase.GetConnection());
            SqlDataReader reader = command.ExecuteReader();
            while (reader.Read())
            {
                is_success = Convert.ToInt32(reader["IsSuccess"]);
            }
            reader.Close();
            // Only an IsSuccess of exactly 1 gives true.
            return is_success == 1;
        }

        /// <summary>
        /// Обновляет информацию о чеке на сервере для возвратов
        /// </summary>
        /// <param name="mOrderRefundID">ID</param>
        /// <param name="mKKMNumber">номер Кассы</param>
        /// <param name="mKKMSessionNumber">номер кассовой смены</param>
        /// <param name="mChequeNumber">номер чека</param>
        /// <param name="mChequeDatePrint">время печати чека</param>
        /// <param name="fiscalNumber">номер фисказльного чека</param>
        /// <param name="fiscalReason">фискальный признак</param>
        /// <see cref="BuyWithCardOrder"/>
        /// <see cref="BuyWithCashOrder"/>
        /// <see cref="BuyWithMixedOrder"/>
        public bool UpdateOrderRefundChequeData(int mOrderRefundID, String mKKMNumber, int mKKMSessionNumber, String mChequeNumber, String mChequeDatePrint, String fiscalNumber, String fiscalReason)
        {
            // Stays 0 when no row comes back.
            int is_success = 0;
            // The refund ID and session number are concatenated; the cheque number and other text
            // values are bound below.
            SqlCommand command = new SqlCommand("EXECUTE DeviceUpdateOrderRefundChequeData\r\n" +
                 "@OrderRefundID = " + mOrderRefundID + ",@KKMNumber = @KKMNumber,@KKMSessionNumber = " + mKKMSessionNumber + ",@ChequeNumber = @ChequeNumber" +
                 ",@ChequeDatePrint = @ChequeDatePrint" +
                 ",@FiscalNumber = @FiscalNumber" +
                 ",@FiscalReason = @FiscalReason", DataBase.GetConnection());
            // All five text values are bound, so null ones arrive as empty strings.
            AddTextParameter(command, "@KKMNumber", mKKMNumber);
            AddTextParameter(command, "@ChequeNumber", mChequeNumber);
            AddTextParameter(command, "@ChequeDatePrint", mChequeDatePrint);
            AddTextParameter(command, "@FiscalNumber", fiscalNumber);
            AddTextParameter(command, "@FiscalReason", fiscalReason);
            SqlDataReader reader = command.ExecuteReader();
            while (reader.Read())
            {
                is_success = Convert.ToInt32(reader["IsSuccess"]);
            }
            reader.Close();
            // Only an IsSuccess of exactly 1 gives true.
            return is_success == 1;
        }

        /// <summary>
        /// Обновляет адрес на сервере для возвратов
        /// </summary>
        /// <param name="mOrderRefundID">ID</param>
        /// <param name="mAddress">адрес</param>
        /// <see cref="BuyWithCardOrder"/>
        /// <see cref="BuyWithCashOrder"/>
        /// <see cref="BuyWithMixedOrder"/>
        public bool UpdateOrderRefundChequeData(int mOrderRefundID, String mAddress)
        {
            // This two-argument overload runs DeviceUpdateOrderRefundAddress, the same call
            // UpdateOrderRefundAddress makes, and changes only the address.
            int is_success = 0;
            // The refund ID is concatenated and the address is bound as text.
            SqlCommand command = new SqlCommand("EXECUTE DeviceUpdateOrderRefundAddress\r\n" +
                 "@OrderRefundID = " + mOrderRefundID + ",@Address = @Address", DataBase.GetConnection());
            AddTextParameter(command, "@Address", mAddress);
            SqlDataReader reader = command.ExecuteReader();
            while (reader.Read())
            {
                is_success = Convert.ToInt32(reader["IsSuccess"]);
            }
            reader.Close();
            // Only an IsSuccess of exactly 1 gives true.
            return is_success == 1;
        }

        /// <summary>
        /// Обновляет коментарий к возврату на сервере
        /// </summary>
        /// <param name="mOrderRefundID">Id</param>
        /// <param name="mComment">комментарий</param>
        /// <see cref="BuyWithCardOrder"/>
        /// <see cref="BuyWithCashOrder"/>
        /// <see cref="BuyWithMixedOrder"/>
        public bool UpdateOrderRefundComment(int mOrderRefundID, String mComment)
        {
            // Stays 0 when no row comes back.
            int is_success = 0;
            // The refund ID is concatenated and the comment is bound as text.
            SqlCommand command = new SqlCommand("EXECUTE DeviceUpdateOrderRefundComment\r\n" +
                 "@OrderRefundID = " + mOrderRefundID + ",@Comment = @Comment", DataBase.GetConnection());
            AddTextParameter(command, "@Comment", mComment);
            SqlDataReader reader = command.ExecuteReader();
            while (reader.Read())
            {
                is_success = Convert.ToInt32(reader["IsSuccess"]);
            }
            reader.Close();
            // Only an IsSuccess of exactly 1 gives true.
            return is_success == 1;
        }
        /// <summary>
        /// Обновляет статус документа для возврата заказа на сервере
        /// </summary>
        /// <param name="mOrderRefundServerID">ID</param>
        /// <param name="mDocStatusServerID">статус документа</param>
        /// <see cref="DocStatus"/>
        public bool UpdateOrderRefundDocStatus(int mOrderRefundServerID, int mDocStatusServerID)
        {
            // Stays 0 when no row comes back.
            int is_success = 0;
            // Both IDs are concatenated into the text.
            SqlCommand command = new SqlCommand("EXECUTE DeviceUpdateOrderRefundDocStatus\r\n" +
                 "@OrderRefundID = " + mOrderRefundServerID + ",@DocStatusID = " + mDocStatusServerID, DataBase.GetConnection());
            SqlDataReader reader = command.ExecuteReader();
            while (reader.Read())
            {
                is_success = Convert.ToInt32(reader["IsSuccess"]);
            }
            reader.Close();
            // Only an IsSuccess of exactly 1 gives true.
            return is_success == 1;
        }

        /// <summary>
        /// Обновляет статус оплаты для возврата заказа на сервере
        /// </summary>
        /// <param name="mOrderRefundServerID">ID</param>
        /// <param name="mPayStatusServerID">статус оплаты</param>
        /// <see cref="PayStatus"/>
        public bool UpdateOrderRefundPayStatus(int mOrderRefundServerID, int mPayStatusServerID)
        {
            // Stays 0 when no row comes back.
            int is_success = 0;
            // Both IDs are concatenated into the text.
            SqlCommand command = new SqlCommand("EXECUTE DeviceUpdateOrderRefundPayStatus\r\n" +
                 "@OrderRefundID = " + mOrderRefundServerID + ",@PayStatusID = " + mPayStatusServerID, DataBase.GetConnection());
            SqlDataReader reader = command.ExecuteReader();
            while (reader.Read())
            {
                is_success = Convert.ToInt32(reader["IsSuccess"]);
            }
            reader.Close();
            // Only an IsSuccess of exactly 1 gives true.
            return is_success == 1;
        }
        /// <summary>
        /// Удаляет возврат заказа по ID
        /// </summary>
        /// <param name="mOrderRefundServerID">ID</param>
        /// <see cref="OrderRefund"/>
        public bool DeleteOrderRefund(int mOrderRefundServerID)
        {
            // Stays 0 when no row comes back.
            int is_success = 0;
            // The refund ID is sent as @OrderRefundID.
            SqlCommand command = new SqlCommand("EXECUTE DeviceDeleteOrderRefund\r\n" +
                 "@OrderRefundID = " + mOrderRefundServerID, DataBase.GetConnection());
            SqlDataReader reader = command.ExecuteReader();
            while (reader.Read())
            {
                is_success = Convert.ToInt32(reader["IsSuccess"]);
            }
            reader.Close();
            // Only an IsSuccess of exactly 1 gives true.
            return is_success == 1;
        }

        /// <summary>
        /// Удаляет детали возврата заказа
        /// </summary>
        /// <param name="mOrderRefundDetailServerID">Id</param>
        /// <see cref="OrderRefundDetail"/>
        public bool DeleteOrderRefundDetail(int mOrderRefundDetailServerID)
        {
            // Stays 0 when no row comes back.
            int is_success = 0;
            // The detail ID is sent as @Detail_ID.
            SqlCommand command = new SqlCommand("EXECUTE DeviceDeleteOrderRefundDetail\r\n" +
                 "@Detail_ID = " + mOrderRefundDetailServerID, DataBase.GetConnection());
            SqlDataReader reader = command.ExecuteReader();
            while (reader.Read())
            {
                is_success = Convert.ToInt32(reader["IsSuccess"]);
            }
            reader.Close();
            // Only an IsSuccess of exactly 1 gives true.
            return is_success == 1;
        }
        /// <summary>
        /// Бернёт задачу на доставку
        /// </summary>
        /// <param name="mDeviceSN">Серийный номер командера</param>
        /// <param name="mUserID">Id</param>
        /// <param name="mDeliveryServerID">ID</param>
        /// <returns></returns>
        /// <see cref="DeliveryTask"/>
        public bool TakeDeliveryTask(String mDeviceSN, int mUserID, int mDeliveryServerID)
        {
            // Stays 0 when no row comes back.
            int is_success = 0;
            // The user and task IDs are wrapped in quotes by String.Format, so 7 gives '7'; only
            // the serial number is bound.
            SqlCommand command = new SqlCommand("EXECUTE DeviceTakeDeliveryTask\r\n" +
                 "@DeviceSN = @DeviceSN " +
                 ",@InnerUserID = " + String.Format("'{0}' ", mUserID) +
                 ",@InnerDeliveryTaskID = " + String.Format("'{0}' ", mDeliveryServerID), DataBase.GetConnection());
            AddTextParameter(command, "@DeviceSN", mDeviceSN);
            SqlDataReader reader = command.ExecuteReader();
            while (reader.Read())
            {
                is_success = Convert.ToInt32(reader["IsSuccess"]);
            }
            reader.Close();
            // Only an IsSuccess of exactly 1 gives true.
            return is_success == 1;
        }

        #endregion

        #region Remote Device Data Services Methods

        /// <summary>
        /// Импортирует категории арт. в БД на сервере от устройства
        /// </summary>
        /// <param name="mXML">XML - категорий арт.</param>
        /// <returns></returns>
        public bool importCategories(String mXML)
        {
            // Every import method has this shape: empty input returns false, the XML goes to a
            // stored procedure as one text parameter, and any exception is printed and turned into
            // false.
            try
            {
                // Null or empty XML returns false before any command is built.
                if (Utils.nullOrEmpty(mXML))
                {
                    return false;
                }
                // GetSPCommand sets the command type to stored procedure, so only the procedure
                // name is given and the XML is bound separately.
                SqlCommand command = GetSPCommand("ImportCategories");
                // The whole XML text goes in one @XML parameter; parsing it is up to
                // ImportCategories.
                AddTextParameter(command, "@XML", mXML);
                // The result is not read; true means only that the procedure ran without an
                // exception.
                SqlDataReader reader = command.ExecuteReader();
                reader.Close();
                return true;
            }
            catch (Exception exception)
            {
                // The exception is only printed, and the caller sees false.
                Console.WriteLine(exception);
                return false;
            }
        }

        /// <summary>
        /// Импортирует Арт. в БД на сервере от устройства
        /// </summary>
        /// <param name="mXML">XML - арт. столбиков</param>
        /// <returns></returns>
        public bool importArts(String mXML)
        {
            try
            {
                // Null or empty XML returns false without a call.
                if (Utils.nullOrEmpty(mXML))
                {
                    return false;
                }
                // The XML is passed whole to ImportArts.
                SqlCommand command = GetSPCommand("ImportArts");
                AddTextParameter(command, "@XML", mXML);
                // Nothing is read back; success means no exception was thrown.
                SqlDataReader reader = command.ExecuteReader();
                reader.Close();
                return true;
            }
            catch (Exception exception)
            {
                // The exception is only printed; the caller sees false.
                Console.WriteLine(exception);
                return false;
            }
        }

        /// <summary>
        /// Импортирует арт. столбиков в БД на сервере от устройства
        /// </summary>
        /// <param name="mXML">XML - арт. арт. столбиков</param>
        /// <returns></returns>
        public bool importArtChars(String mXML)
        {
            try
            {
                // Null or empty XML returns false without a call.
                if (Utils.nullOrEmpty(mXML))
                {
                    return false;
                }
                // The XML is passed whole to ImportArtChars.
                SqlCommand command = GetSPCommand("ImportArtChars");
                AddTextParameter(command, "@XML", mXML);
                // Nothing is read back from the procedure.
                SqlDataReader reader = command.ExecuteReader();
                reader.Close();
                return true;
            }
            catch (Exception exception)
            {
                // The exception is only printed; the caller sees false.
                Console.WriteLine(exception);
                return false;
            }
        }

        /// <summary>
        /// Импортирует артикулы в БД на сервере от устройства
        /// </summary>
        /// <param name="mXML">XML - артикулов</param>
        /// <returns></returns>
        public bool importBarcodes(String mXML)
        {
            try
            {
                // Null or empty XML returns false without a call.
                if (Utils.nullOrEmpty(mXML))
                {
                    return false;
                }
                // Despite the summary above, this call runs ImportBarcodes.
                SqlCommand command = GetSPCommand("ImportBarcodes");
                AddTextParameter(command, "@XML", mXML);
                // Nothing is read back; success means no exception was thrown.
                SqlDataReader reader = command.ExecuteReader();
                reader.Close();
                return true;
            }
            catch (Exception exception)
            {
                // The exception is only printed; the caller sees false.
                Console.WriteLine(exception);
                return false;
            }
        }

        /// <summary>
        /// Импортирует магазины в БД на сервере от устройства
        /// </summary>
        /// <param name="mXML">XMl - магазинов</param>
        /// <returns></returns>
        public bool importShops(String mXML)
        {
            try
            {
                // Null or empty XML returns false without a call.
                if (Utils.nullOrEmpty(mXML))
                {
                    return false;
                }
                // The XML is passed whole to ImportShops.
                SqlCommand command = GetSPCommand("ImportShops");
                AddTextParameter(command, "@XML", mXML);
                // Nothing is read back from the procedure.
                SqlDataReader reader = command.ExecuteReader();
                reader.Close();
                return true;
            }
            catch (Exception exception)
            {
                // The exception is only printed; the caller sees false.
                Console.WriteLine(exception);
                return false;
            }
        }
        /// <summary>
        /// Импортирует пользователей в БД на сервере от устройства
        /// </summary>
        /// <param name="mXML">XML - пользователь</param>
        /// <returns></returns>
        public bool importUsers(String mXML)
        {
            try
            {
                // Null or empty XML returns false without a call.
                if (Utils.nullOrEmpty(mXML))
                {
                    return false;
                }
                // The XML is passed whole to ImportUsers.
                SqlCommand command = GetSPCommand("ImportUsers");
                AddTextParameter(command, "@XML", mXML);
                // Nothing is read back; success means no exception was thrown.
                SqlDataReader reader = command.ExecuteReader();
                reader.Close();
                return true;
            }
            catch (Exception exception)
            {
                // The exception is only printed; the caller sees false.
                Console.WriteLine(exception);
                return false;
            }
        }

        /// <summary>
        /// Импортирует карты покупателей в БД на сервере от устройства
        /// </summary>
        /// <param name="mXML">XML - карт покупателей</param>
        /// <returns></returns>
        public bool importBuyerCards(String mXML)
        {
            try
            {
                // Null or empty XML returns false without a call.
                if (Utils.nullOrEmpty(mXML))
                {
                    return false;
                }
                // The XML is passed whole to ImportBuyerCards.
                SqlCommand command = GetSPCommand("ImportBuyerCards");
                AddTextParameter(command, "@XML", mXML);
                // Nothing is read back from the procedure.
                SqlDataReader reader = command.ExecuteReader();
                reader.Close();
                return true;
            }
            catch (Exception exception)
            {
                // The exception is only printed; the caller sees false.
                Console.WriteLine(exception);
                return false;
            }
        }

        /// <summary>
        /// Импортирует причины отмены доставки в БД на сервере  с устройства
        /// </summary>
        /// <param name="mXML">XML причин отмены доставки</param>
        /// <returns></returns>
        public bool importDeliveryReasonsCancel(String mXML)
        {
            try
            {
                // Null or empty XML returns false without a call.
                if (Utils.nullOrEmpty(mXML))
                {
                    return false;
                }
                // The XML is passed whole to ImportDeliveryReasonsCancel.
                SqlCommand command = GetSPCommand("ImportDeliveryReasonsCancel");
                AddTextParameter(command, "@XML", mXML);
                // Nothing is read back; success means no exception was thrown.
                SqlDataReader reader = command.ExecuteReader();
                reader.Close();
                return true;
            }
            catch (Exception exception)
            {
                // The exception is only printed; the caller sees false.
                Console.WriteLine(exception);
                return false;
            }
        }
        /// <summary>
        /// Импортирует статусы доставки в БД на сервере с устройства
        /// </summary>
        /// <param name="mXML">XML статусов доставки</param>
        /// <returns></returns>
        public bool importDocStatuses(String mXML)
        {
            try
            {
                // Null or empty XML returns false without a call.
                if (Utils.nullOrEmpty(mXML))
                {
                    return false;
                }
                // The XML is passed whole to ImportDocStatuses.
                SqlCommand command = GetSPCommand("ImportDocStatuses");
                AddTextParameter(command, "@XML", mXML);
                // Nothing is read back from the procedure.
                SqlDataReader reader = command.ExecuteReader();
                reader.Close();
                return true;
            }
            catch (Exception exception)
            {
                // The exception is only printed; the caller sees false.
                Console.WriteLine(exception);
                return false;
            }
        }
        /// <summary>
        /// Импортирует статусы оплат в БД на сервере (XML) с устройства
        /// </summary>
        /// <param name="mXML">XML статус оплат</param>
        /// <returns></returns>
        public bool importPayStatuses(String mXML)
        {
            try
            {
                // Null or empty XML returns false without a call.
                if (Utils.nullOrEmpty(mXML))
                {
                    return false;
                }
                // The XML is passed whole to ImportPayStatuses.
                SqlCommand command = GetSPCommand("ImportPayStatuses");
                AddTextParameter(command, "@XML", mXML);
                // Nothing is read back; success means no exception was thrown.
                SqlDataReader reader = command.ExecuteReader();

                reader.Close();
                return true;
            }
            catch (Exception exception)
            {
                // The exception is only printed; the caller sees false.
                Console.WriteLine(exception);
                return false;
            }
        }

        /// <summary>
        /// Импортирует цены в БД на сервере от устройства
        /// </summary>
        /// <param name="mXML">XML-цен</param>
        /// <returns></returns>
        public bool importPrices(String mXML)
        {
            try
            {
                // Null or empty XML returns false without a call.
                if (Utils.nullOrEmpty(mXML))
                {
                    return false;
                }
                // The XML is passed whole to ImportPrices.
                SqlCommand command = GetSPCommand("ImportPrices");
                AddTextParameter(command, "@XML", mXML);
                // Nothing is read back from the procedure.
                SqlDataReader reader = command.ExecuteReader();
                reader.Close();
                return true;
            }
            catch (Exception exception)
            {
                // The exception is only printed; the caller sees false.
                Console.WriteLine(exception);
                return false;
            }
        }

        /// <summary>
        /// Импортирует свойств в БД на сервере от устройства
        /// </summary>
        /// <param name="mXML">XML свойств</param>
        /// <returns></returns>
        public bool importProperties(String mXML)
        {
            try
            {
                // Null or empty XML returns false without a call.
                if (Utils.nullOrEmpty(mXML))
                {
                    return false;
                }
                // The XML is passed whole to ImportProperties.
                SqlCommand command = GetSPCommand("ImportProperties");
                AddTextParameter(command, "@XML", mXML);
                // Nothing is read back; success means no exception was thrown.
                SqlDataReader reader = command.ExecuteReader();
                reader.Close();
                return true;
            }
            catch (Exception exception)
            {
                // The exception is only printed; the caller sees false.
                Console.WriteLine(exception);
                return false;
            }
        }

        /// <summary>
        /// Импортирует значение свойства в БД на сервере от устройства
        /// </summary>
        /// <param name="mXML">XML свойств</param>
        /// <returns></returns>
        public bool importPropertyValues(String mXML)
        {
            try
            {
                // Null or empty XML returns false without a call.
                if (Utils.nullOrEmpty(mXML))
                {
                    return false;
                }
                // The XML is passed whole to ImportPropertyValues.
                SqlCommand command = GetSPCommand("ImportPropertyValues");
                AddTextParameter(command, "@XML", mXML);
                // Nothing is read back from the procedure.
                SqlDataReader reader = command.ExecuteReader();
                reader.Close();
                return true;
            }
            catch (Exception exception)
            {
                // The exception is only printed; the caller sees false.
                Console.WriteLine(exception);
                return false;
            }
        }
        /// <summary>
        /// Импортирует остатки в БД на сервере с устройства
        /// </summary>
        /// <param name="mXML">XML остатков</param>
        /// <returns></returns>
        public bool importRests(String mXML)
        {
            try
            {
                // Null or empty XML returns false without a call.
                if (Utils.nullOrEmpty(mXML))
                {
                    return false;
                }
                // The XML is passed whole to ImportRests.
                SqlCommand command = GetSPCommand("ImportRests");
                AddTextParameter(command, "@XML", mXML);
                // Nothing is read back; success means no exception was thrown.
                SqlDataReader reader = command.ExecuteReader();
                reader.Close();
                return true;
            }
            catch (Exception exception)
            {
                // The exception is only printed; the caller sees false.
                Console.WriteLine(exception);
                return false;
            }
        }

        /// <summary>
        /// Импортирует доставку с устройства на сервер в БД
        /// </summary>
        /// <param name="mXML">XMl из доставок</param>
        /// <returns></returns>
        public bool importDeliveries(String mXML)
        {
            try
            {
                // Null or empty XML returns false without a call.
                if (Utils.nullOrEmpty(mXML))
                {
                    return false;
                }
                // The XML is passed whole to ImportDeliveries.
                SqlCommand command = GetSPCommand("ImportDeliveries");
                AddTextParameter(command, "@XML", mXML);
                // Nothing is read back from the procedure.
                SqlDataReader reader = command.ExecuteReader();
                reader.Close();
                return true;
            }
            catch (Exception exception)
            {
                // The exception is only printed; the caller sees false.
                Console.WriteLine(exception);
                return false;
            }
        }

        /// <summary>
        /// Импортирует деталей доставки с устройства в БД на сервера
        /// </summary>
        /// <param name="mXML">XML из деталей доставки</param>
        /// <returns></returns>
        public bool importDeliveryDetails(String mXML)
        {
            try
            {
                // Null or empty XML returns false without a call.
                if (Utils.nullOrEmpty(mXML))
                {
                    return false;
                }
                // The XML is passed whole to ImportDeliveryDetails.
                SqlCommand command = GetSPCommand("ImportDeliveryDetails");
                AddTextParameter(command, "@XML", mXML);
                // Nothing is read back; success means no exception was thrown.
                SqlDataReader reader = command.ExecuteReader();
                reader.Close();
                return true;
            }
            catch (Exception exception)
            {
                // The exception is only printed; the caller sees false.
                Console.WriteLine(exception);
                return false;
            }
        }

        /// <summary>
        /// Импорт платежей доставки с устройства на сервер
        /// </summary>
        /// <param name="mXML">XML платежей доставки</param>
        /// <returns></returns>
        public bool importDeliveryPayments(String mXML)
        {
            try
            {
                // Null or empty XML returns false without a call.
                if (Utils.nullOrEmpty(mXML))
                {
                    return false;
                }
                // The XML is passed whole to ImportDeliveryPayments.
                SqlCommand command = GetSPCommand("ImportDeliveryPayments");
                AddTextParameter(command, "@XML", mXML);
                // Nothing is read back from the procedure.
                SqlDataReader reader = command.ExecuteReader();
                reader.Close();
                return true;
            }
            catch (Exception exception)
            {
                // The exception is only printed; the caller sees false.
                Console.WriteLine(exception);
                return false;
            }
        }
        #endregion
    }
}
