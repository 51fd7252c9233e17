/*
 * Drives the delivery side of the web service for one device, SN-DEL. It covers deliveries,
 * refunds, courier tasks, photos, GPS tracks, Z reports, the end-of-shift report and device
 * database upload. Each test creates its own documents, either through EvdeTec imports as the
 * exchange import does or with SQL as the back office would. It then posts service calls and
 * checks both the JSON answers and the stored rows. The constructor makes sure the device exists
 * and is registered before any call, and several tests end by removing documents from the device's
 * stack and checking that its list is empty.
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
    [Collection("Service")]
    public class DeliveryTests
    {
        /// <summary>
        /// Every test shares this serial, so the device's queue can also hold documents imported by
        /// other tests.
        /// </summary>
        private const string SN = "SN-DEL";
        private readonly ServiceFixture service;
        private readonly EvdeTec evdeTec = new EvdeTec();

        public DeliveryTests(ServiceFixture service)
        {
            this.service = service;
            // Each test builds a new instance, so the device is added only when the device list
            // does not already hold it; IsServerAvailable then registers it with the service.
            if (Devices.getDeviceBySN(SN) == null)
            {
                service.AddDevice(SN, true, false);
            }
            service.Post("IsServerAvailable", new { DeviceSN = SN });
        }

        /// <summary>
        /// Answers the first column of the first row as an int; a query that returns no row fails
        /// the test.
        /// </summary>
        private static int Id(string sql, params object[] values)
        {
            return Convert.ToInt32(Rows(sql, values)[0][0]);
        }

        /// <summary>
        /// Imports, as the exchange folder import does, a user, an art with two art chars and a
        /// delivery for the device and user with two lines and a payment. Answers (delivery, user).
        /// </summary>
        private (int delivery, int user) ImportDelivery(string outId)
        {
            // User and art OutIDs are built from the delivery OutID, so D1 gives U-D1 and A-D1,
            // with art chars A-D1-1 and A-D1-2, keeping each test's rows apart.
            string user = "U-" + outId, art = "A-" + outId;
            // Imports run in reference order: the user and art first, then the art chars naming
            // the art, then the delivery naming the device and user, and last its lines and
            // payment naming the delivery.
            Assert.True(evdeTec.importUsers(DataConverter.ObjectToXml(new Users(new List<User> { new User { OutID = user, Name = "Courier", IsDelivery = true } }))));
            Assert.True(evdeTec.importArts(DataConverter.ObjectToXml(new Arts(new List<Art> { new Art { OutID = art, Name = "Tea" } }))));
            Assert.True(evdeTec.importArtChars(DataConverter.ObjectToXml(new ArtChars(new List<ArtChar> {
                new ArtChar { OutID = art + "-1", Name = "Green", ArtOutID = art }, new ArtChar { OutID = art + "-2", Name = "Black", ArtOutID = art } }))));
            Assert.True(evdeTec.importDeliveries(DataConverter.ObjectToXml(new Deliveries(new List<Delivery> {
                new Delivery { OutID = outId, Number = "N" + outId, DeviceSN = SN, User_OutID = user, Address = "Street 1" } }))));
            // The lines are 2 of the first art char at 100 with a sale of 10, and 1 of the second
            // at 50; the payment is 250, prepaid.
            Assert.True(evdeTec.importDeliveryDetails(DataConverter.ObjectToXml(new DeliveryDetails(new List<DeliveryDetail> {
                new DeliveryDetail { Delivery_OutID = outId, ArtChar_OutID = art + "-1", Qty = 2, Price = 100, SumOfSale = 10 },
                new DeliveryDetail { Delivery_OutID = outId, ArtChar_OutID = art + "-2", Qty = 1, Price = 50 } }))));
            Assert.True(evdeTec.importDeliveryPayments(DataConverter.ObjectToXml(new DeliveryPayments(new List<DeliveryPayment> {
                new DeliveryPayment { Delivery_OutID = outId, Value = 250, TypePay = 1, IsPrepayed = true } }))));
            // Server IDs are looked up from the OutIDs just imported.
            return (ServiceFixture.Id("Deliveries", outId), ServiceFixture.Id("Users", user));
        }

        [Fact]
        public void Delivery_ImportedDeliveryIsQueuedTakenChangedFinishedAndRemovedFromTheStack()
        {
            var (delivery, user) = ImportDelivery("D1");
            var docs = new { DeviceSN = SN, User_ID = user };
            // The queue length is read first, so the removal at the end can be checked as a drop
            // of exactly one.
            int queued = (int)service.Post("GetQtyStackDocs", new { DeviceSN = SN });
            Assert.True(queued >= 1);

            var all = service.Post("GetDeviceDeliveryDocsAll", docs);
            var doc = all["Deliveries"].Single(d => (int)d["ID"] == delivery);
            Assert.Equal("ND1", (string)doc["Number"]);
            Assert.Equal(user, (int)doc["User"]["ID"]);
            // Lines keep import order, 2 then 1. Demo rules show every price as 15 and the first
            // line's sale of 10 as 1.
            Assert.Equal(new[] { 2.0, 1.0 }, doc["DeliveryDetails"].Select(d => (double)d["Qty"]));
            Assert.All(doc["DeliveryDetails"], d => Assert.Equal(15.0, (double)d["Price"]));
            Assert.Equal(1.0, (double)doc["DeliveryDetails"][0]["SumOfSale"]);
            Assert.Equal(250.0, (double)doc["DeliveryPayments"].Single()["Value"]);
            var artChars = doc["DeliveryArts"].Single()["ArtChars"];
            // The art and both of its chars are named with the [ДЕМО] prefix.
            Assert.Equal("[ДЕМО] Tea", (string)doc["DeliveryArts"][0]["Name"]);
            Assert.Equal(new[] { "[ДЕМО] Green", "[ДЕМО] Black" }, artChars.Select(c => (string)c["Name"]));
            // GetDeviceDeliveryDocs must hold the delivery as well; the end of the test reads that
            // list empty after removal.
            Assert.Contains(service.Post("GetDeviceDeliveryDocs", docs)["Deliveries"], d => (int)d["ID"] == delivery);

            int line = (int)doc["DeliveryDetails"][0]["ID"];
            Assert.True((bool)service.Post("TakeDelivery", new { DeviceSN = SN, User_ID = user, Delivery_ID = delivery }));
            Assert.True((bool)service.Post("UpdateDeliveryComment", new { DeviceSN = SN, Delivery_ID = delivery, Comment = "call first" }));
            // Canceling 1 of the line's qty answers the ID of a new record, which
            // RecancelDeliveryDetail takes to undo the cancel; the original line is then back at
            // qty 2.
            int canceled = (int)service.Post("CancelDeliveryDetail", new { DeviceSN = SN, DeliveryDetail_ID = line, QtyCanceled = 1.0, CommentCancel = "broken" });
            Assert.True(canceled > 0);
            Assert.True((bool)service.Post("RecancelDeliveryDetail", new { DeviceSN = SN, DeliveryDetail_ID = canceled }));
            var details = service.Post("GetDeviceDeliveryDetails", new { DeviceSN = SN, Delivery_ID = delivery });
            Assert.Equal(2.0, (double)details.Single(d => (int)d["ID"] == line)["Qty"]);
            // Payments come back in the order added: the imported 250, then 40.5.
            Assert.True((bool)service.Post("AddDeliveryPayment", new { DeviceSN = SN, Delivery_ID = delivery, DeliveryPayment = new { Value = 40.5, TypePay = 2 } }));
            Assert.Equal(new[] { 250.0, 40.5 }, service.Post("GetDeliveryPayments", new { DeviceSN = SN, Delivery_ID = delivery }).Select(p => (double)p["Value"]));
            // The 12.5 prepayment is sent inside WithDecimalComma and must still be stored in
            // DeliveryPrepayments as 12.5 for the courier.
            WithDecimalComma(() => Assert.True((bool)service.Post("AddDeliveryPrepayment", new { DeviceSN = SN, User_ID = user, Value = 12.5 })));
            Assert.Equal(12.5, Convert.ToDouble(Rows("SELECT SumPrepayment FROM DeliveryPrepayments WHERE User_ID = @p0", user)[0][0]));
            // Cheque data and the finish are stored on the delivery row, and the check below reads
            // comment, cheque number and the finished flag together.
            Assert.True((bool)service.Post("UpdateDeliveryChequeData", new { DeviceSN = SN, Delivery_ID = delivery, KKMNumber = "K1", KKMSessionNumber = 3, ChequeNumber = "7", ChequeDatePrint = "2024-01-02 10:00", FiscalNumber = "F", FiscalReason = "" }));
            Assert.True((bool)service.Post("FinishDelivery", new { DeviceSN = SN, Delivery_ID = delivery, DateFinish = "2024-01-02 10:05" }));
            var stored = Rows("SELECT Comment, ChequeNumber, IsFinished FROM Deliveries WHERE ID = @p0", delivery)[0];
            Assert.Equal(new object[] { "call first", "7", true }, stored.ItemArray);

            // Removing delivered documents empties the device's list and lowers the queue count by
            // one.
            service.Post("RemoveDeliveriesFromStack", new { DeviceSN = SN });
            Assert.Empty(service.Post("GetDeviceDeliveryDocs", docs)["Deliveries"]);
            Assert.Equal(queued - 1, (int)service.Post("GetQtyStackDocs", new { DeviceSN = SN }));
        }
        [Fact]
        public void DeliveryQueue_KeepsADocumentChangedAfterTheDeviceGotItAndAnswersFalseForUnknownIds()
        {
            // D5's delivery is first handed to the device and then reimported with a new address.
            var (delivery, user) = ImportDelivery("D5");
            var docs = new { DeviceSN = SN, User_ID = user };
            Assert.Contains(service.Post("GetDeviceDeliveryDocs", docs)["Deliveries"], d => (int)d["ID"] == delivery);
            Assert.True(evdeTec.importDeliveries(DataConverter.ObjectToXml(new Deliveries(new List<Delivery> {
                new Delivery { OutID = "D5", Number = "ND5", DeviceSN = SN, User_OutID = "U-D5", Address = "Street 2" } }))));
            // The first removal after that change keeps the delivery queued, so the device gets
            // the new address; only a second removal clears it.
            service.Post("RemoveDeliveriesFromStack", new { DeviceSN = SN });
            Assert.Equal("Street 2", (string)service.Post("GetDeviceDeliveryDocs", docs)["Deliveries"].Single()["Address"]);
            service.Post("RemoveDeliveriesFromStack", new { DeviceSN = SN });
            Assert.Empty(service.Post("GetDeviceDeliveryDocs", docs)["Deliveries"]);

            // The first line of D5 was never canceled, so recanceling it answers false.
            int line = Id("SELECT ID FROM DeliveryDetails WHERE Delivery_ID = @p0 ORDER BY ID LIMIT 1", delivery);
            Assert.False((bool)service.Post("RecancelDeliveryDetail", new { DeviceSN = SN, DeliveryDetail_ID = line }));
            // Unknown IDs are answered with 0, false or a JSON null, depending on the call.
            Assert.Equal(0, (int)service.Post("CancelDeliveryDetail", new { DeviceSN = SN, DeliveryDetail_ID = 999999, QtyCanceled = 1.0 }));
            Assert.False((bool)service.Post("TakeDelivery", new { DeviceSN = SN, User_ID = user, Delivery_ID = 999999 }));
            Assert.False((bool)service.Post("UpdateDeliveryComment", new { DeviceSN = SN, Delivery_ID = 999999, Comment = "x" }));
            Assert.Equal(JTokenType.Null, service.Post("CreateDeliveryRefund", new { DeviceSN = SN, Delivery_ID = 999999, User_ID = user }).Type);
        }

        [Fact]
        public void DeliveryRefund_CreatedOnADeliveryGetsLinesAndPaymentsAndIsFinishedAndDeleted()
        {
            var (delivery, user) = ImportDelivery("D2");
            // The refund lines use the art char of the delivery's first line.
            int artChar = Id("SELECT ArtChar_ID FROM DeliveryDetails WHERE Delivery_ID = @p0 ORDER BY ID LIMIT 1", delivery);
            var refund = service.Post("CreateDeliveryRefund", new { DeviceSN = SN, Delivery_ID = delivery, User_ID = user, Date = "2024-01-03 09:00", FiscalTags = "" });
            int id = (int)refund["ID"];
            Assert.Equal(delivery, (int)refund["Delivery_ServerID"]);
            var line = new { Qty = 2.0, Price = 100.0, SumOfSale = 0.0, NDS = 20, ArtChar_ID = artChar };
            // The same line is added twice; the later row gets the higher ID, so dropped is the
            // second one.
            int kept = (int)service.Post("AddDeliveryRefundDetail", new { DeviceSN = SN, DeliveryRefund_ID = id, DeliveryRefundDetails = line });
            int dropped = (int)service.Post("AddDeliveryRefundDetail", new { DeviceSN = SN, DeliveryRefund_ID = id, DeliveryRefundDetails = line });
            Assert.True(kept > 0 && dropped > kept);
            // The first line is cut to qty 1 and the second deleted; then a payment of 100 is
            // added and the refund is taken and finished.
            Assert.True((bool)service.Post("UpdateDeliveryRefundDetail", new { DeviceSN = SN, DeliveryRefundDetail = new { ID = kept, Qty = 1 } }));
            Assert.True((bool)service.Post("DeleteDeliveryRefundDetail", new { DeviceSN = SN, DeliveryRefundDetail_ID = dropped }));
            Assert.True((bool)service.Post("AddDeliveryRefundPayment", new { DeviceSN = SN, DeliveryRefund_ID = id, DeliveryRefundPayment = new { Value = 100.0, TypePay = 1 } }));
            Assert.True((bool)service.Post("TakeDeliveryRefund", new { DeviceSN = SN, User_ID = user, DeliveryRefund_ID = id }));
            Assert.True((bool)service.Post("FinishDeliveryRefund", new { DeviceSN = SN, DeliveryRefund_ID = id, DateFinish = "2024-01-03 09:30" }));
            Rows("UPDATE DeliveryRefundDetails SET IsUpdated = true WHERE ID = @p0", kept);

            // Only the kept line is answered: qty 1 after the update, price 15 under demo rules
            // instead of 100, and not deleted.
            var doc = service.Post("GetDeviceDeliveryRefundDocs", new { DeviceSN = SN, User_ID = user })["DeliveryRefunds"].Single(r => (int)r["ID"] == id);
            var detail = doc["DeliveryRefundDetails"].Single();
            Assert.Equal(new object[] { kept, 1.0, 15.0, false }, new object[] { (int)detail["ID"], (double)detail["Qty"], (double)detail["Price"], (bool)detail["IsDeleted"] });
            Assert.Equal(100.0, (double)doc["DeliveryRefundPayments"].Single()["Value"]);
            Assert.Equal("[ДЕМО] Tea", (string)doc["DeliveryRefundArts"].Single()["Name"]);

            // A deleted refund stays in the device's list with IsDeleted true until
            // RemoveDeliveryRefundsFromStack clears it.
            Assert.True((bool)service.Post("DeleteDeliveryRefund", new { DeviceSN = SN, DeliveryRefund_ID = id }));
            Assert.True((bool)service.Post("GetDeviceDeliveryRefundDocs", new { DeviceSN = SN, User_ID = user })["DeliveryRefunds"].Single(r => (int)r["ID"] == id)["IsDeleted"]);
            service.Post("RemoveDeliveryRefundsFromStack", new { DeviceSN = SN });
            Assert.Empty(service.Post("GetDeviceDeliveryRefundDocs", new { DeviceSN = SN, User_ID = user })["DeliveryRefunds"]);
        }

        [Fact]
        public void DeliveryTask_WrittenByTheBackOfficeIsTakenChangedHandedOverAndFinished()
        {
            // Two deliveries are imported only to get two courier users for the owner change.
            var (_, user) = ImportDelivery("D3");
            var (_, other) = ImportDelivery("D4");
            // The task is written straight into DeliveryTasks, as the back office would, for the
            // first courier only, so the second courier sees none.
            Rows("INSERT INTO DeliveryTasks (Number, Description, DeviceSN, User_ID) VALUES ('T1', 'Pick up the keys', @p0, @p1)", SN, user);
            var task = service.Post("GetDeviceDeliveryTasks", new { DeviceSN = SN, User_ID = user })["DeliveryTask"].Single();
            int id = (int)task["ID"];
            Assert.Equal("Pick up the keys", (string)task["Description"]);
            Assert.Empty(service.Post("GetDeviceDeliveryTasks", new { DeviceSN = SN, User_ID = other })["DeliveryTask"]);

            Assert.True((bool)service.Post("TakeDeliveryTask", new { DeviceSN = SN, User_ID = user, DeliveryTask_ID = id }));
            // These task calls take the task ID under the parameter names shown,
            // mDeliveryRefund_ID and Delivery_ID, and the comment as mComment.
            Assert.True((bool)service.Post("UpdateDeliveryTaskComment", new { DeviceSN = SN, mDeliveryRefund_ID = id, mComment = "done soon" }));
            Assert.True((bool)service.Post("SetDeliveryTaskIsCanceled", new { DeviceSN = SN, Delivery_ID = id, IsCanceled = true, ReasonCancel = "closed" }));
            // After the owner change the task is listed for the other courier.
            Assert.True((bool)service.Post("ChangeDeliveryTaskOwner", new { DeviceSN = SN, DeliveryTask_ID = id, NewUser_ID = other }));
            Assert.Equal(other, (int)service.Post("GetDeviceDeliveryTasks", new { DeviceSN = SN, User_ID = other })["DeliveryTask"].Single()["User"]["ID"]);
            Assert.True((bool)service.Post("FinishDeliveryTask", new { DeviceSN = SN, DeliveryTask_ID = id, DateFinish = "2024-01-04 12:00" }));
            // Finishing an ID that does not exist answers false.
            Assert.False((bool)service.Post("FinishDeliveryTask", new { DeviceSN = SN, DeliveryTask_ID = id + 1000, DateFinish = "" }));
            // The row keeps the comment, the cancel flag and reason, the new owner and the finish
            // time, which reads back as the text that was sent.
            var stored = Rows("SELECT Comment, IsCanceled, CancelReason, User_ID, DateFinish FROM DeliveryTasks WHERE ID = @p0", id)[0];
            Assert.Equal(new object[] { "done soon", true, "closed", other, "2024-01-04 12:00" }, stored.ItemArray);

            service.Post("RemoveDeliveryTasksFromStack", new { DeviceSN = SN });
            Assert.Empty(service.Post("GetDeviceDeliveryTasks", new { DeviceSN = SN, User_ID = other })["DeliveryTask"]);
        }

        [Fact]
        public void DeliveryPhotos_AreStoredDecodedAndANameWithAPathSeparatorIsRefused()
        {
            byte[] png = { 137, 80, 78, 71, 1, 2, 3 };
            string photo = Convert.ToBase64String(png), photos = Path.Combine(Constants.WORK_DIR, "Photos");
            foreach (var kind in new[] { "Deliveries", "DeliveryRefunds", "DeliveryTasks" })
            {
                // Clearing folder 77 left by earlier runs lets the Single lookups below find only
                // this run's files.
                if (Directory.Exists(Path.Combine(photos, kind, "77"))) Directory.Delete(Path.Combine(photos, kind, "77"), true);
            }
            Assert.True((bool)service.Post("AddDeliveryPhoto", new { DeviceSN = SN, Delivery_ID = 77, PhotoBase64 = photo, Name = "door" }));
            Assert.True((bool)service.Post("AddDeliveryRefundPhoto", new { DeviceSN = SN, DeliveryRefund_ID = 77, PhotoBase64 = photo, Name = "box" }));
            Assert.True((bool)service.Post("AddDeliveryTaskPhoto", new { DeviceSN = SN, DeliveryTask_ID = 77, PhotoBase64 = photo, Name = "keys" }));
            // Delivery and task photos are saved as <id>_<name>_<suffix>.png under
            // Photos/<kind>/<id>, while refund photos keep just <name>.png. Each file holds the
            // decoded Base64 bytes unchanged.
            Assert.Equal(png, File.ReadAllBytes(Directory.GetFiles(Path.Combine(photos, "Deliveries", "77"), "77_door_*.png").Single()));
            Assert.Equal(png, File.ReadAllBytes(Path.Combine(photos, "DeliveryRefunds", "77", "box.png")));
            Assert.Equal(png, File.ReadAllBytes(Directory.GetFiles(Path.Combine(photos, "DeliveryTasks", "77"), "77_keys_*.png").Single()));

            // Names containing / or .. are refused with false, and no file lands in the folder
            // above the refund's.
            Assert.False((bool)service.Post("AddDeliveryPhoto", new { DeviceSN = SN, Delivery_ID = 77, PhotoBase64 = photo, Name = "../door" }));
            Assert.False((bool)service.Post("AddDeliveryRefundPhoto", new { DeviceSN = SN, DeliveryRefund_ID = 77, PhotoBase64 = photo, Name = "../../box" }));
            Assert.False((bool)service.Post("AddDeliveryTaskPhoto", new { DeviceSN = SN, DeliveryTask_ID = 77, PhotoBase64 = photo, Name = "a/keys" }));
            Assert.False(File.Exists(Path.Combine(photos, "DeliveryRefunds", "box.png")));

            // A separate temp folder for each run, named by clock ticks.
            string images = Path.Combine(Path.GetTempPath(), "FenroRiaImages" + DateTime.Now.Ticks);
            // With KEY_FOLDER_IMAGES set, photos go under that folder's Photos tree instead of
            // WORK_DIR. The finally block resets the setting to empty and removes the folder.
            SolriFen.Properties.Settings.Default.KEY_FOLDER_IMAGES = images;
            try
            {
                Assert.True((bool)service.Post("AddDeliveryPhoto", new { DeviceSN = SN, Delivery_ID = 77, PhotoBase64 = photo, Name = "gate" }));
                Assert.Single(Directory.GetFiles(Path.Combine(images, "Photos", "Deliveries", "77"), "77_gate_*.png"));
            }
            finally
            {
                SolriFen.Properties.Settings.Default.KEY_FOLDER_IMAGES = "";
                if (Directory.Exists(images)) Directory.Delete(images, true);
            }
        }

        [Fact]
        public void DeliveryTracksAndReports_AreStoredAndTheReportMarksTheDeviceAsSent()
        {
            // User_ID is sent as text, and the SQL check below finds the rows by the number 5.
            var point = new { Date = "2024-01-05 08:00", Latitude = 55.75, Longitude = 37.61, User_ID = "5", Delivery_ID = 9, Order_ID = 4 };
            var points = new { DeviceSN = SN, GPSStacks = new { GPSStackItems = new[] { point, point } } };
            // The three calls store the same two points under Kind 0, 1 and 2.
            Assert.True((bool)service.Post("AddGPSStacks", points));
            Assert.True((bool)service.Post("AddGPSDeliveryStack", points));
            Assert.True((bool)service.Post("AddGPSSellerStack", points));
            // Each group reads kind:count:max delivery:max order. Kind 0 keeps neither link, kind
            // 1 keeps Delivery_ID 9 and kind 2 keeps Order_ID 4, so one set of points yields
            // 0:2:0:0, 1:2:9:0 and 2:2:0:4.
            Assert.Equal(new object[] { "0:2:0:0", "1:2:9:0", "2:2:0:4" }, Rows(
                "SELECT Kind || ':' || count(*) || ':' || coalesce(max(Delivery_ID), 0) || ':' || coalesce(max(Order_ID), 0) FROM GPSStacks WHERE User_ID = @p0 GROUP BY Kind ORDER BY Kind", 5).Cast<System.Data.DataRow>().Select(r => r[0]));

            // The LastSentDate text is expected to be parsed into the timestamp checked two lines
            // below.
            var z = new { Date = "2024-01-05", KKMNumber = "KKM-1", SessionNumber = 12, ChequeQty = 30, NotSentQty = 1, LastSentDate = "501202410" + "05", CashierName = "Ivanov" };
            Assert.True((bool)service.Post("AddZReports", new { DeviceSN = SN, ZReports = new { ZReportItems = new[] { z } } }));
            Assert.Equal(new object[] { 30, "2024-01-05 10:05:00" }, Rows("SELECT ChequeQty, LastSentDate::text FROM ZReports WHERE KKMNumber = @p0", "KKM-1")[0].ItemArray);

            var details = new { ReportDeliveryIDs = "3,,5", ReportDeliveryRefundIDs = "", ReportDeliveryTaskIDs = "6", ReportOrderIDs = "", ReportOrderRefundIDs = "" };
            // The empty entry in 3,,5 is skipped, so the report gets delivery rows 3 and 5 and a
            // task row 6; empty ID lists add nothing.
            Assert.True((bool)service.Post("SendReport", new { DeviceSN = SN, Report = new { DeliverySumOfCash = 1234.5, SumOfPrepayments = 10.0, User_ID = "5" }, ReportDetails = details }));
            int report = Id("SELECT max(ID) FROM Reports WHERE DeviceSN = @p0", SN);
            // Sums read back with three decimals: 1234.5 as 1234.500 and prepayments of 10 as
            // 10.000.
            Assert.Equal("1234.500:10.000", Rows("SELECT DeliverySumOfCash || ':' || SumOfPrepayment FROM Reports WHERE ID = @p0", report)[0][0]);
            Assert.Equal(new object[] { "3:", "5:", ":6" }, Rows(
                "SELECT coalesce(Delivery_ID::text, '') || ':' || coalesce(DeliveryTask_ID::text, '') FROM ReportDetails WHERE Report_ID = @p0 ORDER BY ID", report).Cast<System.Data.DataRow>().Select(r => r[0]));
            Devices.readDevicesFromFile();
            // Sending a report marks the device in its file, which shows after reloading.
            Assert.True(Devices.getDeviceBySN(SN).isReportWasSended());
        }

        [Fact]
        public void DeliveryDeviceDatabase_IsWrittenForAMarkedDeviceOnlyAndTheMarkIsCleared()
        {
            // Uploaded databases land under DEVICE_DB_DIR in a folder named by the serial; the
            // folder is removed first so files from earlier runs don't count.
            string dir = Path.Combine(Constants.DEVICE_DB_DIR, SN), data = Convert.ToBase64String(new byte[] { 83, 81, 76, 105, 116, 101 });
            if (Directory.Exists(dir)) Directory.Delete(dir, true);
            // Without the device's upload mark, the call still answers true but writes no file.
            Assert.True((bool)service.Post("UploadDeviceDatabase", new { DeviceSN = SN, DatabaseData = data }));
            Assert.False(Directory.Exists(dir) && Directory.GetFiles(dir).Any());

            // The Devices tab marks the device in devices.dm from the admin program's own process.
            List<Device> serviceList = Devices.getDevicesList();
            // The service's in-memory list is set aside, and the file is read into an empty list.
            // The mark is saved to devices.dm and the service's list is put back, so the mark
            // exists only in the file, as another process would leave it.
            Devices.setDevicesList(new List<Device>());
            Devices.readDevicesFromFile();
            Devices.getDeviceBySN(SN).isNeedUploadDB = true;
            Devices.saveDevicesToFile();
            Devices.setDevicesList(serviceList);

            // Now the service writes one evmetro_*.db file holding the decoded payload, and the
            // mark is cleared in the file.
            Assert.True((bool)service.Post("UploadDeviceDatabase", new { DeviceSN = SN, DatabaseData = data }));
            Assert.Equal("SQLite", File.ReadAllText(Directory.GetFiles(dir, "evmetro_*.db").Single()));
            Devices.readDevicesFromFile();
            Assert.False(Devices.getDeviceBySN(SN).isNeedUploadDB);
        }
    }
}
