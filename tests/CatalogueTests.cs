/*
 * Exercises the web service and the EvdeTec database layer through a shared ServiceFixture: device
 * registration, the Devices tab operations and catalogue download under demo rules.
 * DeviceRegistryTests posts IsServerAvailable and checks two places, the device file list
 * (reloaded with Devices.readDevicesFromFile) and the Devices table. It also shows that a failed
 * database connection is answered with false and written to an error file. CatalogueTests imports
 * one small catalogue once per process through a static Lazy. Each of its tests then sets a
 * device's stack flags and reads what the service hands out for that device. Rows and
 * ServiceFixture.Id query the shared database directly to check stored values and to map OutIDs to
 * server IDs.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using ObleRia.Core;
using SolriFen.Core;
using SolriFen.Objects;
using Xunit;
using static FenroRia.Tests.ServiceFixture;

namespace FenroRia.Tests
{
    /// <summary>
    /// All classes in the Service collection share one ServiceFixture, and xUnit does not run them
    /// in parallel, so tests here see rows and devices left by the others.
    /// </summary>
    [Collection("Service")]
    public class DeviceRegistryTests
    {
        private readonly ServiceFixture service;

        public DeviceRegistryTests(ServiceFixture service)
        {
            this.service = service;
        }

        [Fact]
        public void IsServerAvailable_RegistersTheDeviceAndItsSyncTime()
        {
            // Posting IsServerAvailable for a new serial registers it; the answer is read as a
            // JSON boolean.
            Assert.True((bool)service.Post("IsServerAvailable", new { DeviceSN = "SN-REG" }));

            // The device list is reloaded from its file before the lookup, and the database copy
            // is checked separately through GetDevices.
            Devices.readDevicesFromFile();
            Assert.NotNull(Devices.getDeviceBySN("SN-REG"));
            Assert.Contains(new EvdeTec().GetDevices(), d => d.mSN == "SN-REG");

            // The sync time is sent as text and must come back from the Devices row as the same
            // instant, 2024-05-06 07:08:09.
            Assert.True((bool)service.Post("UpdateDeviceTimeLastSync", new { DeviceSN = "SN-REG", TimeLastSync = "2024-05-06 07:08:09" }));
            Assert.Equal(new DateTime(2024, 5, 6, 7, 8, 9), Convert.ToDateTime(Rows("SELECT TimeLastSync FROM Devices WHERE SN = @p0", "SN-REG")[0][0]));
        }

        [Fact]
        public void DevicesTab_AddUpdateDeleteChangeTheDatabaseRow()
        {
            var db = new EvdeTec();
            // Add and then rename the same serial; the stored Name must follow the update.
            Assert.True(db.AddDevice("SN-TAB", "Касса 1"));
            Assert.True(db.UpdateDevice("SN-TAB", "Касса 2"));
            Assert.Equal("Касса 2", Rows("SELECT Name FROM Devices WHERE SN = @p0", "SN-TAB")[0][0]);

            Assert.True(db.DeleteDevice("SN-TAB"));
            Assert.DoesNotContain(db.GetDevices(), d => d.mSN == "SN-TAB");
            // Once the row is deleted, updating that serial answers false.
            Assert.False(db.UpdateDevice("SN-TAB", "Касса 3"));
        }

        [Fact]
        public void IsServerAvailable_WithoutDatabase_AnswersFalseAndSavesTheError()
        {
            // The admin program's own database settings take precedence over DataBases.stg: point
            // them at a closed port, drop the shared connection, and restore both afterwards.
            var settings = SolriFen.Properties.Settings.Default;
            // Binding to port 0 lets the OS pick a free port, and stopping the listener right away
            // leaves that port closed, so the connection attempt below is refused.
            var listener = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
            listener.Start();
            int deadPort = ((System.Net.IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            // One second earlier than now, so an error file written within the same second still
            // passes the LastWriteTime check.
            DateTime start = DateTime.Now.AddSeconds(-1);
            settings.KEY_DB_USERNAME = "sa";
            settings.KEY_DB_PASSWORD = "x";
            settings.KEY_DB_ADDRESS = "127.0.0.1";
            settings.KEY_DB_PORT = deadPort;
            settings.KEY_DB_DBNAME = service.DataBaseName;
            // Dropping the shared connection makes the next request connect with the settings just
            // written.
            DataBase.Disconnect();
            try
            {
                Assert.False((bool)service.Post("IsServerAvailable", new { DeviceSN = "SN-NODB" }));
            }
            finally
            {
                // Empty settings and a second Disconnect send later requests back to the
                // DataBases.stg connection, so other tests in the collection are not left on the
                // closed port.
                settings.KEY_DB_USERNAME = settings.KEY_DB_PASSWORD = settings.KEY_DB_ADDRESS = settings.KEY_DB_DBNAME = "";
                settings.KEY_DB_PORT = 0;
                DataBase.Disconnect();
            }

            // The failure must have produced a Webservice Error file, written during this test,
            // that names the IsServerAvailable exception.
            Assert.Contains(new DirectoryInfo(Constants.ERRORS_DIR).GetFiles("Webservice Error*"),
                f => f.LastWriteTime >= start && File.ReadAllText(f.FullName).Contains("Method IsServerAvailable exception"));
            Devices.readDevicesFromFile();
            // The failed call registered nothing, and the same serial succeeds once the database
            // is reachable again.
            Assert.Null(Devices.getDeviceBySN("SN-NODB"));
            Assert.True((bool)service.Post("IsServerAvailable", new { DeviceSN = "SN-NODB" }));
        }
    }

    [Collection("Service")]
    public class CatalogueTests
    {
        private readonly ServiceFixture service;
        /// <summary>
        /// xUnit builds a new instance for each test, so the import sits in a static Lazy and runs
        /// only on the first construction; later tests reuse its result.
        /// </summary>
        private static readonly Lazy<bool> imported = new Lazy<bool>(ImportCatalogue);

        public CatalogueTests(ServiceFixture service)
        {
            this.service = service;
            // Reading Value in the constructor makes every test fail at construction if any import
            // step failed.
            Assert.True(imported.Value);
        }

        /// <summary>
        /// A small catalogue written as the exchange import writes it.
        /// </summary>
        private static bool ImportCatalogue()
        {
            var db = new EvdeTec();
            // Each && stops at the first import that answers false, so the result is true only if
            // all eight imports succeed. The order follows the references by OutID: categories
            // come before the arts that name them, and arts with their embedded art chars come
            // before prices, barcodes and rests. Shops come before the rests that name them.
            return db.importCategories(DataConverter.ObjectToXml(new Categories(new List<Category> {
                    new Category { OutID = "CAT-C1", Name = "Напитки" },
                    new Category { OutID = "CAT-C2", Name = "Соки", Parent_OutID = "CAT-C1" } })))
                && db.importArts(DataConverter.ObjectToXml(new Arts(new List<Art> {
                    new Art { OutID = "CAT-A1", Name = "Чай", Category_OutID = "CAT-C1",
                        ArtChars = new[] { new ArtChar { OutID = "CAT-AC1", Name = "Чай 100 г", NDS = 20 } } },
                    new Art { OutID = "CAT-A2", Name = "Сок", Category_OutID = "CAT-C2",
                        ArtChars = new[] { new ArtChar { OutID = "CAT-AC2", Name = "Сок 1 л" } } } })))
                && db.importPrices(DataConverter.ObjectToXml(new Prices(new List<Price> {
                    new Price { ArtChar_OutID = "CAT-AC1", Value = 99.5 },
                    new Price { ArtChar_OutID = "CAT-AC2", Value = 120, Sale = 110 } })))
                && db.importBarcodes(DataConverter.ObjectToXml(new Barcodes(new List<Barcode> {
                    new Barcode { Value = "4600000000011", ArtChar_OutID = "CAT-AC1" },
                    new Barcode { Value = "4600000000028", ArtChar_OutID = "CAT-AC2" } })))
                && db.importShops(DataConverter.ObjectToXml(new Shops(new List<Shop> {
                    new Shop { OutID = "CAT-S1", Name = "Магазин 1" }, new Shop { OutID = "CAT-S2", Name = "Магазин 2" } })))
                && db.importUsers(DataConverter.ObjectToXml(new Users(new List<User> {
                    new User { OutID = "CAT-U1", Name = "Иванов", Password = "1", IsSeller = true } })))
                && db.importBuyerCards(DataConverter.ObjectToXml(new BuyerCards(new List<BuyerCard> {
                    new BuyerCard { OutID = "CAT-B1", Barcode = "2000000000015", PercentSale = 5 } })))
                && db.importRests(DataConverter.ObjectToXml(new Rests(new List<Rest> {
                    new Rest { ArtChar_OutID = "CAT-AC1", Shop_OutID = "CAT-S1", Qty = 7.5 },
                    new Rest { ArtChar_OutID = "CAT-AC1", Shop_OutID = "CAT-S2", Qty = 2 } })));
        }

        /// <summary>
        /// Picks the one row whose field, compared as text, equals value; Single throws when no row
        /// or more than one row matches, which fails the test.
        /// </summary>
        private static JToken Row(JToken rows, string key, object value)
        {
            return rows.Single(r => r[key].ToString() == value.ToString());
        }

        [Fact]
        public void CatalogueDownload_DeviceGetsItsStackUnderDemoRules()
        {
            // Only arts, prices and users are requested for SN-CAT, so GetStackData must report
            // GetBarcodes as false.
            Assert.True(new EvdeTec().setLoadDataForDevice(new Stack { DeviceSN = "SN-CAT", GetArts = true, GetPrices = true, GetUsers = true }));

            var stack = service.Post("GetStackData", new { DeviceSN = "SN-CAT" });
            Assert.True((bool)stack["GetArts"] && (bool)stack["GetPrices"] && (bool)stack["GetUsers"]);
            Assert.False((bool)stack["GetBarcodes"]);

            var arts = service.Post("GetArts", new { DeviceSN = "SN-CAT" });
            // The category link is compared as text against the server ID of CAT-C1.
            Assert.Equal(ServiceFixture.Id("Categories", "CAT-C1").ToString(), (string)Row(arts, "ID", ServiceFixture.Id("Arts", "CAT-A1"))["CategoryID"]);
            // Under the demo rules names are handed out with the [ДЕМО] prefix, so Сок becomes
            // [ДЕМО] Сок.
            Assert.Equal("[ДЕМО] Сок", (string)Row(arts, "ID", ServiceFixture.Id("Arts", "CAT-A2"))["Name"]);

            var prices = service.Post("GetPrices", new { DeviceSN = "SN-CAT" });
            var tea = Row(prices, "ArtChar_ID", ServiceFixture.Id("ArtChars", "CAT-AC1"));
            var juice = Row(prices, "ArtChar_ID", ServiceFixture.Id("ArtChars", "CAT-AC2"));
            // Demo rules also replace prices. Tea, imported at 99.5 with no sale, and juice,
            // imported at 120 with sale 110, both come out at Value 15, with Sale 0 for tea and 1
            // for juice.
            Assert.Equal(new[] { 15.0, 0, 15, 1 }, new[] { (double)tea["Value"], (double)tea["Sale"], (double)juice["Value"], (double)juice["Sale"] });

            var users = service.Post("GetUsers", new { DeviceSN = "SN-CAT" });
            // The first user answered is a built-in admin with ID -1 and password 123321, ahead of
            // the imported users.
            Assert.Equal(-1, (int)users[0]["ID"]);
            Assert.Equal("admin", (string)users[0]["Name"]);
            Assert.Equal("123321", (string)users[0]["Password"]);
            // That admin password must not appear in the DataBases.stg settings file.
            Assert.DoesNotContain("123321", File.ReadAllText(Path.Combine(LocalSettings.GetUserAppDataPath(), "DataBases.stg")));
            Assert.True((bool)Row(users, "Name", "Иванов")["IsSeller"]);

            // Removing arts from the stack clears the GetArts flag, after which GetArts returns
            // nothing for the device.
            service.Post("RemoveArtsFromStack", new { DeviceSN = "SN-CAT" });
            Assert.False((bool)service.Post("GetStackData", new { DeviceSN = "SN-CAT" })["GetArts"]);
            Assert.Empty(service.Post("GetArts", new { DeviceSN = "SN-CAT" }));
        }

        [Fact]
        public void CatalogueStack_ArtsBringTheirCharsAndClearLeavesDeletedRowsOut()
        {
            var db = new EvdeTec();
            // CAT-A3 is imported already marked deleted, to show how deleted rows are sent with
            // and without the clear flag.
            Assert.True(db.importArts(DataConverter.ObjectToXml(new Arts(new List<Art> {
                new Art { OutID = "CAT-A3", Name = "Кофе", Category_OutID = "CAT-C1", IsDeleted = true } }))));
            // Only arts and categories are requested; shops are not, so GetShops answers an empty
            // list.
            Assert.True(db.setLoadDataForDevice(new Stack { DeviceSN = "SN-CAT2", GetArts = true, GetCategories = true }));

            // While the device is only loading, the deleted art is still handed out with IsDeleted
            // true.
            Assert.True((bool)Row(service.Post("GetArts", new { DeviceSN = "SN-CAT2" }), "ID", ServiceFixture.Id("Arts", "CAT-A3"))["IsDeleted"]);
            // GetArtChars answers for the device although no art-char flag was set, because
            // requesting arts brings their chars; CAT-AC1 points back at art CAT-A1.
            Assert.Equal(ServiceFixture.Id("Arts", "CAT-A1"), (int)Row(service.Post("GetArtChars", new { DeviceSN = "SN-CAT2" }), "ID", ServiceFixture.Id("ArtChars", "CAT-AC1"))["ArtID"]);
            // The child category keeps its parent link: CAT-C2 sits under CAT-C1.
            Assert.Equal(ServiceFixture.Id("Categories", "CAT-C1").ToString(), (string)Row(service.Post("GetCategories", new { DeviceSN = "SN-CAT2" }), "ID", ServiceFixture.Id("Categories", "CAT-C2"))["Parent_ID"]);
            Assert.Empty(service.Post("GetShops", new { DeviceSN = "SN-CAT2" }));

            // With ClearArts set, GetArts leaves deleted arts such as CAT-A3 out.
            Assert.True(db.setClearDataForDevice(new Stack { DeviceSN = "SN-CAT2", ClearArts = true }));
            Assert.True((bool)service.Post("GetStackData", new { DeviceSN = "SN-CAT2" })["ClearArts"]);
            Assert.DoesNotContain(service.Post("GetArts", new { DeviceSN = "SN-CAT2" }), a => (int)a["ID"] == ServiceFixture.Id("Arts", "CAT-A3"));
        }

        [Fact]
        public void GetArtImages_NamesThePictureByItsFolderArtChar()
        {
            // Pictures live under WORK_DIR/Images, one folder per art char, and each folder is
            // named by the art char's OutID.
            string images = Path.Combine(Constants.WORK_DIR, "Images");
            Directory.CreateDirectory(Path.Combine(images, "CAT-AC1"));
            // CAT-NONE matches no imported art char, so its picture must not be answered.
            Directory.CreateDirectory(Path.Combine(images, "CAT-NONE"));
            File.WriteAllBytes(Path.Combine(images, "CAT-AC1", "tea.jpg"), new byte[] { 1, 2, 3 });
            File.WriteAllBytes(Path.Combine(images, "CAT-NONE", "none.png"), new byte[] { 4 });

            // Each answered picture carries the art char ID resolved from its folder name and the
            // file bytes as Base64; the expected text is the Base64 of the three bytes written
            // above.
            var pictures = service.Post("GetArtImages", new { });
            var tea = Row(pictures, "Name", "tea.jpg");
            Assert.Equal(ServiceFixture.Id("ArtChars", "CAT-AC1"), (int)tea["ArtChar_ID"]);
            Assert.Equal("AQID", (string)tea["ImageBase64"]);
            Assert.DoesNotContain(pictures, p => (string)p["Name"] == "none.png");
        }

        [Fact]
        public void LookUps_AnswerImportedRestsAndBuyerCards()
        {
            int artChar = ServiceFixture.Id("ArtChars", "CAT-AC1");
            // Without a shop the count sums the rests of all shops: 7.5 in CAT-S1 plus 2 in CAT-S2
            // gives 9.5.
            Assert.Equal(9.5, (double)service.Post("GetAviableCharCount", new { DeviceSN = "SN-CAT", ArtChar_ID = artChar, User_ID = 0 }));
            // With a shop given, only that shop's rest counts, which is 7.5 for CAT-S1.
            Assert.Equal(7.5, (double)service.Post("GetAviableCharCountOnShop", new { DeviceSN = "SN-CAT", ArtChar_ID = artChar, Shop_ID = ServiceFixture.Id("Shops", "CAT-S1"), User_ID = 0 }));

            // The buyer card is found by its barcode and carries the imported 5 percent sale.
            var card = service.Post("GetBuyerCardByBarcode", new { DeviceSN = "SN-CAT", Barcode = "2000000000015" });
            Assert.Equal(ServiceFixture.Id("BuyerCards", "CAT-B1"), (int)card["ID"]);
            Assert.Equal(5, (double)card["PercentSale"]);
            // An unknown barcode is answered with a JSON null.
            Assert.Equal(JTokenType.Null, service.Post("GetBuyerCardByBarcode", new { DeviceSN = "SN-CAT", Barcode = "0000" }).Type);
        }
    }
}
