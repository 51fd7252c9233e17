/*
 * Tests the exchange-folder import. Each test writes XML files or an Excel workbook into its own
 * temporary folder, points the admin program's exchange-folder setting at it, reloads the settings
 * and runs one folder check. It then asks the running service what it now holds for the device
 * named in the files. AssertQueued checks that the device's load stack asks for arts and
 * categories, that the imported art points at the imported category, and that the folder was
 * emptied. Dispose reloads the saved settings, so the folder set by the test does not carry over,
 * and then removes the folder with its contents.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using ClosedXML.Excel;
using Newtonsoft.Json.Linq;
using ObleRia.Core;
using SolriFen.Objects;
using Xunit;

namespace FenroRia.Tests
{
    /// <summary>
    /// The exchange folder import of the admin program (ExternalDirLoader), with the folder set as
    /// the Service tab saves it and read by ObleRia.Core.Settings.ReadSettings.
    /// </summary>
    [Collection("Service")]
    public class ExchangeFolderTests : IDisposable
    {
        private readonly ServiceFixture service;
        /// <summary>
        /// A new GUID in the name gives each test its own folder, because xUnit builds a fresh
        /// instance of the class for every test.
        /// </summary>
        private readonly string dir = Path.Combine(Path.GetTempPath(), "exchange" + Guid.NewGuid().ToString("N"));

        public ExchangeFolderTests(ServiceFixture service)
        {
            this.service = service;
            Directory.CreateDirectory(dir);
        }

        public void Dispose()
        {
            // Reload drops the in-memory folder value that CheckDir assigned and brings back the
            // persisted settings.
            SolriFen.Properties.Settings.Default.Reload();
            Directory.Delete(dir, true);
        }

        private void CheckDir(string folder)
        {
            // The property is set before ReadSettings and the check, so the check below runs with
            // this folder. An empty string leaves the folder alone, as the last test shows.
            SolriFen.Properties.Settings.Default.EXTERNAL_EXCHANGE_DIR = folder;
            Settings.ReadSettings();
            new ExternalDirLoader().checkDir();
        }

        private void WriteXml<T>(string name, T value)
        {
            // Encoding.Unicode writes the XML as UTF-16 with a byte-order mark.
            File.WriteAllText(Path.Combine(dir, name), DataConverter.ObjectToXml(value), Encoding.Unicode);
        }

        /// <summary>
        /// The art, its category and the stack the device answers after the import.
        /// </summary>
        private void AssertQueued(string sn, string art, string category)
        {
            JToken stack = service.Post("GetStackData", new { DeviceSN = sn });
            // Both flags must be set on the stack that the import left for this serial number.
            Assert.True((bool)stack["GetArts"] && (bool)stack["GetCategories"]);
            // Single fails on no match and on a duplicate, so the category must have been imported
            // exactly once.
            JToken categoryRow = service.Post("GetCategories", new { DeviceSN = sn }).Single(c => (string)c["Name"] == category);
            // The service answers the art name with a fixed prefix in front of the imported name.
            JToken artRow = service.Post("GetArts", new { DeviceSN = sn }).Single(a => (string)a["Name"] == "[ДЕМО] " + art);
            // The art's CategoryID must equal the inner ID of the category, which shows the
            // Category_OutID reference in the import was resolved.
            Assert.Equal((string)categoryRow["ID"], (string)artRow["CategoryID"]);
            // Every file, once imported, is removed from the folder.
            Assert.Empty(Directory.GetFiles(dir));
        }

        [Fact]
        public void ExchangeFolder_XmlFiles_AreImportedQueuedAndDeleted()
        {
            // The files are linked by OutIDs: art XA1 refers to category XC1, and its
            // characteristic XAC1 is the one Prices.xml gives a value of 99.
            WriteXml("Categories.xml", new Categories(new List<Category> { new Category { OutID = "XC1", Name = "Xml category" } }));
            WriteXml("Arts.xml", new Arts(new List<Art> { new Art { OutID = "XA1", Name = "Xml art", Category_OutID = "XC1",
                ArtChars = new[] { new ArtChar { OutID = "XAC1", Name = "Xml char" } } } }));
            WriteXml("Prices.xml", new Prices(new List<Price> { new Price { ArtChar_OutID = "XAC1", Value = 99 } }));
            // Stack.xml names the device and the parts it should load, which AssertQueued and the
            // price check read back.
            WriteXml("Stack.xml", new Stack { DeviceSN = "SN-XML", GetArts = true, GetCategories = true, GetPrices = true });

            CheckDir(dir);

            AssertQueued("SN-XML", "Xml art", "Xml category");
            // Exactly one price row reaches the device, the one from Prices.xml requested by
            // GetPrices.
            Assert.Single(service.Post("GetPrices", new { DeviceSN = "SN-XML" }));
        }

        [Fact]
        public void ExchangeFolder_Workbook_IsImportedQueuedAndDeleted()
        {
            using (var workbook = new XLWorkbook())
            {
                // Each sheet's first row holds column titles and the second row holds data, and
                // the sheet name picks what is imported.
                workbook.AddWorksheet("Categories").Cell(1, 1).InsertData(new[] {
                    new object[] { "OutID", "Name", "Parent_OutID", "IsDeleted" }, new object[] { "EC1", "Excel category", "", "0" } });
                workbook.AddWorksheet("Arts").Cell(1, 1).InsertData(new[] {
                    new object[] { "OutID", "Name", "Description", "Category_OutID", "IsDeleted" }, new object[] { "EA1", "Excel art", "", "EC1", "0" } });
                // The value 1 in Arts and Categories and 0 in Barcodes gives the stack flags that
                // AssertQueued checks.
                workbook.AddWorksheet("DeviceLoadStack").Cell(1, 1).InsertData(new[] {
                    new object[] { "DeviceSN", "Arts", "Barcodes", "Categories" }, new object[] { "SN-EXCEL", "1", "0", "1" } });
                workbook.SaveAs(Path.Combine(dir, "exchange.xlsx"));
            }

            CheckDir(dir);

            AssertQueued("SN-EXCEL", "Excel art", "Excel category");
        }

        [Fact]
        public void ExcelDataParser_DeliveryEmail_ClearStackSheet_MissingSheetIsNull()
        {
            string file = Path.Combine(dir, "parse.xlsx");
            using (var workbook = new XLWorkbook())
            {
                // Nineteen titled columns are written, with the address placed only in column 12,
                // so the parser must read Email from that column.
                workbook.AddWorksheet("Deliveries").Cell(1, 1).InsertData(new[] {
                    Enumerable.Range(1, 19).Select(c => (object)("Title" + c)).ToArray(),
                    Enumerable.Range(1, 19).Select(c => (object)(c == 12 ? "client@example.com" : "v" + c)).ToArray() });
                workbook.AddWorksheet("DeviceLoadStack").Cell(1, 1).InsertData(new[] {
                    new object[] { "DeviceSN", "Arts", "Barcodes", "Categories" }, new object[] { "SN-1", "1", "0", "0" } });
                // Only Categories is set on the clear stack, so getClearStack yields
                // ClearCategories true and ClearArts false.
                workbook.AddWorksheet("DeviceClearStack").Cell(1, 1).InsertData(new[] {
                    new object[] { "DeviceSN", "Arts", "Barcodes", "Categories" }, new object[] { "SN-1", "0", "0", "1" } });
                workbook.SaveAs(file);
            }

            var parser = new ObleRia.Helpers.ExcelDataParser(file);
            try
            {
                Assert.Equal("client@example.com", parser.getDeliveries().Single().Email);
                Stack clear = parser.getClearStack();
                Assert.False(clear.ClearArts);
                Assert.True(clear.ClearCategories);
                // The workbook has no Prices sheet, and getPrices answers null rather than an
                // empty list.
                Assert.Null(parser.getPrices());
            }
            finally
            {
                // Close is in finally, so it runs even when an assertion above fails.
                parser.Close();
            }
        }

        [Fact]
        public void ExchangeFolder_BadWorkbookIsDeleted_EmptyFolderSettingTouchesNothing()
        {
            // The file has the xlsx extension but text contents, so it cannot be read as a
            // workbook. The check still deletes it.
            File.WriteAllText(Path.Combine(dir, "broken.xlsx"), "not a workbook");
            CheckDir(dir);
            Assert.Empty(Directory.GetFiles(dir));

            WriteXml("Categories.xml", new Categories(new List<Category> { new Category { OutID = "NC1", Name = "Not imported" } }));
            // With an empty folder setting the check does nothing, so Categories.xml stays in the
            // folder.
            CheckDir("");
            Assert.Single(Directory.GetFiles(dir));
        }
    }
}
