/*
 * Stores connection and admin settings for one named part in an XML file "<part>.stg" in the
 * folder of the executing assembly. Load reads every element whose name it knows, ignoring case,
 * and decrypts the three password fields with Encryptor.keyDev. Save rewrites the file with only
 * the fields of DATABASE_SETTINGS or SERVICE_SETTINGS, encrypting the passwords with the same key.
 * Load returns silently when the file is missing and logs any other error, keeping values already
 * read. Save does not catch exceptions, so they reach the caller.
 */
using SolriFen.Helpers;
using System;
using System.Reflection;
using System.Xml;

namespace SolriFen.Core
{
    public class LocalSettings
    {
        /// <summary>
        /// Part names that Save knows; any other part gets a file holding only an empty Settings
        /// element.
        /// </summary>
        public const string DATABASE_SETTINGS = "DataBases";
        public const string SERVICE_SETTINGS = "Service";

        /// <summary>
        /// Defaults to true, so a file without this element leaves it true.
        /// </summary>
        public bool UnloadArtWithDeliveryOrder { get; set; } = true;
        /// <summary>
        /// Base name of the settings file, fixed at construction.
        /// </summary>
        private string part;

        private const string _settingsFileName = "\\Settings.stg";
        /// <summary>
        /// Computed on first use and then shared by every instance for the life of the process.
        /// </summary>
        private static string _userAppDataPath;

        public LocalSettings(string part)
        {
            this.part = part;
        }

        public string DataBaseAddress { get; set; }
        public string DataBasePort { get; set; }
        public string DataBaseUsername { get; set; }
        public string DataBasePassword { get; set; }
        public string DataBaseSource { get; set; }

        public string WebServiceUsername { get; set; }
        public string WebServicePassword { get; set; }
        public string WebServiceAddress { get; set; }
        public string WebServicePort { get; set; }

        public string ImagesFolder { get; set; }
        public string UserAdminLogin { get; set; }
        public string UserAdminPassword { get; set; }
        public string UserAdminBarcode { get; set; }

        public static string GetUserAppDataPath()
        {
            // Resolves the folder of the executing assembly once; LocalPath turns the file URI
            // from CodeBase into a normal path.
            if (string.IsNullOrEmpty(_userAppDataPath))
            {
                _userAppDataPath = System.IO.Path.GetDirectoryName(new Uri(Assembly.GetExecutingAssembly().CodeBase)
                    .LocalPath);
            }
            return _userAppDataPath;
        }

        /// <summary>
        /// Load and Save ignore this and always use GetUserAppDataPath.
        /// </summary>
        public static string UserSettingsDirectory { get; set; }

        public void Load()
        {
            try
            {
                // Example: part "DataBases" gives "<assembly folder>\DataBases.stg".
                string settingsFile = GetUserAppDataPath() + "\\" + part + ".stg";
                if (!System.IO.File.Exists(settingsFile))
                {
                    // A missing file leaves every property at its current value, null or the true
                    // default.
                    return;
                }

                using (System.IO.FileStream fs = System.IO.File.OpenRead(settingsFile))
                using (XmlReader reader = XmlReader.Create(fs))
                {
                    // Visits every element in document order at any depth; the Settings wrapper
                    // matches no case and is passed over.
                    while (reader.Read())
                    {
                        if (reader.NodeType != XmlNodeType.Element)
                        {
                            continue;
                        }
                        // Uppercasing makes names match regardless of case, and unknown names are
                        // ignored, so one file may carry fields of both parts.
                        switch (reader.Name.ToUpper())
                        {
                            case "DATABASEADDRESS":
                                // ReadElementContentAsString leaves the reader on the node after
                                // the element, which the loop's next Read steps past; with Save's
                                // indented output that node is whitespace, so the file must keep
                                // whitespace between elements.
                                DataBaseAddress = reader.ReadElementContentAsString();
                                break;

                            case "DATABASEPORT":
                                DataBasePort = reader.ReadElementContentAsString();
                                break;

                            case "DATABASEUSERNAME":
                                DataBaseUsername = reader.ReadElementContentAsString();
                                break;

                            case "DATABASEPASSWORD":
                                // Stored encrypted with keyDev; Save writes it back with
                                // EncryptUtf and the same key.
                                DataBasePassword = SolriFen.Helpers.Encryptor.Decrypt(Encryptor.keyDev, reader.ReadElementContentAsString());
                                break;

                            case "DATABASESOURCE":
                                DataBaseSource = reader.ReadElementContentAsString();
                                break;

                            case "IMAGESFOLDER":
                                ImagesFolder = reader.ReadElementContentAsString();
                                break;

                            case "USERADMINLOGIN":
                                UserAdminLogin = reader.ReadElementContentAsString();
                                break;

                            case "USERADMINPASSWORD":
                                UserAdminPassword = SolriFen.Helpers.Encryptor.Decrypt(Encryptor.keyDev, reader.ReadElementContentAsString());
                                break;

                            case "USERADMINBARCODE":
                                UserAdminBarcode = reader.ReadElementContentAsString();
                                break;

                            case "UNLOADARTWITHDELIVERYORDER":
                                // Accepts "True" or "False" in any case, as bool.ToString writes
                                // them; other text throws, and the catch below then ends loading
                                // for the rest of the file.
                                UnloadArtWithDeliveryOrder = System.Convert.ToBoolean(reader.ReadElementContentAsString());
                                break;

                            case "WEBSERVICEUSERNAME":
                                WebServiceUsername = reader.ReadElementContentAsString();
                                break;

                            case "WEBSERVICEPASSWORD":
                                WebServicePassword = SolriFen.Helpers.Encryptor.Decrypt(Encryptor.keyDev, reader.ReadElementContentAsString());
                                break;

                            case "WEBSERVICEADDRESS":
                                WebServiceAddress = reader.ReadElementContentAsString();
                                break;

                            case "WEBSERVICEPORT":
                                WebServicePort = reader.ReadElementContentAsString();
                                break;
                        }
                    }
                }
            }
            catch(Exception e)
            {
                // Logs with fixed labels; properties assigned before the failure keep their new
                // values.
                Utils.SaveError("Load","Load",e.Message);
            }
        }

        public void Save()
        {
            // File.Create truncates any existing file, so fields of the other part are not carried
            // over.
            using (System.IO.FileStream fs = System.IO.File.Create(GetUserAppDataPath() + "\\" + part + ".stg"))
            {
                var xmlWriterSettings = new XmlWriterSettings
                {
                    Indent = true
                };
                using (XmlWriter writer = XmlWriter.Create(fs, xmlWriterSettings))
                {
                    writer.WriteStartElement("Settings");

                    // The part decides which fields are written; for an unknown part the file
                    // holds only an empty Settings element.
                    switch (part)
                    {
                        case DATABASE_SETTINGS:
                                writer.WriteElementString("DataBaseAddress", DataBaseAddress);
                                writer.WriteElementString("DataBasePort", DataBasePort);
                                writer.WriteElementString("DataBaseUsername", DataBaseUsername);
                                writer.WriteElementString("DataBasePassword", SolriFen.Helpers.Encryptor.EncryptUtf(SolriFen.Helpers.Encryptor.keyDev, DataBasePassword));
                                writer.WriteElementString("DataBaseSource", DataBaseSource);
                                writer.WriteElementString("ImagesFolder", ImagesFolder);
                                writer.WriteElementString("UserAdminLogin", UserAdminLogin);
                                writer.WriteElementString("UserAdminPassword", SolriFen.Helpers.Encryptor.EncryptUtf(SolriFen.Helpers.Encryptor.keyDev, UserAdminPassword));
                                writer.WriteElementString("UserAdminBarcode", UserAdminBarcode);
                                // Written as "True" or "False", which Convert.ToBoolean in Load
                                // reads back.
                                writer.WriteElementString("UnloadArtWithDeliveryOrder", UnloadArtWithDeliveryOrder.ToString());
                            break;
                        case SERVICE_SETTINGS:
                                writer.WriteElementString("WebServiceUsername", WebServiceUsername);
                                writer.WriteElementString("WebServicePassword", SolriFen.Helpers.Encryptor.EncryptUtf(SolriFen.Helpers.Encryptor.keyDev, WebServicePassword));
                                writer.WriteElementString("WebServiceAddress", WebServiceAddress);
                                writer.WriteElementString("WebServicePort", WebServicePort);
                            break;
                    }
                    writer.WriteEndElement();
                }
            }
        }
    }
}
