/*
 * Tests the order and refund calls of the running service from start to finish. Each step is a
 * POST, and its effect is checked both in the answer and by reading the order, payment and refund
 * tables directly through ServiceFixture.Rows. The constructor registers a seller device, imports
 * a seller user, a shop and two art characteristics through EvdeTec, and looks up their inner IDs
 * by OutID for the request bodies. Lines, payments and refunds hang off the order ID that
 * CreateOrder returns, and a refund is only created once the order is finished. Calls on an order
 * that does not exist answer false or 0.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using ObleRia.Core;
using SolriFen.Core;
using SolriFen.Objects;
using Xunit;
using static FenroRia.Tests.ServiceFixture;

namespace FenroRia.Tests
{
    [Collection("Service")]
    public class OrderTests
    {
        /// <summary>
        /// Every call in these tests is made as this one device.
        /// </summary>
        private const string SN = "SN-ORDER";
        private readonly ServiceFixture service;
        /// <summary>
        /// These are the inner row IDs filled in by the constructor. The order calls take these
        /// IDs, not OutIDs.
        /// </summary>
        private readonly int user, shop, art1, art2;

        public OrderTests(ServiceFixture service)
        {
            this.service = service;
            service.AddDevice(SN, false, true);
            var evdeTec = new EvdeTec();
            // Each import takes XML text built from a list wrapper object, in the same form as the
            // exchange-folder XML files.
            evdeTec.importUsers(DataConverter.ObjectToXml(new Users(new List<User> { new User { OutID = "ORD-U", Name = "Seller", IsSeller = true } })));
            evdeTec.importShops(DataConverter.ObjectToXml(new Shops(new List<Shop> { new Shop { OutID = "ORD-S", Name = "Shop" } })));
            evdeTec.importArtChars(DataConverter.ObjectToXml(new ArtChars(new List<ArtChar> { new ArtChar { OutID = "ORD-A1", Name = "A1" }, new ArtChar { OutID = "ORD-A2", Name = "A2" } })));
            // Each imported OutID is mapped to its row ID, and ServiceFixture.Id takes the first
            // row found.
            user = ServiceFixture.Id("Users", "ORD-U");
            shop = ServiceFixture.Id("Shops", "ORD-S");
            art1 = ServiceFixture.Id("ArtChars", "ORD-A1");
            art2 = ServiceFixture.Id("ArtChars", "ORD-A2");
        }

        private JToken Post(string operation, object body)
        {
            return service.Post(operation, body);
        }

        private int CreateOrder()
        {
            // The Date is sent as text in the same format the service answers it in, and the
            // service assigns the order Number itself.
            var order = Post("CreateOrder", new { DeviceSN = SN, User_ID = user, Shop_ID = shop, Address = "Street 1", Date = "2024-05-06 10:11:12", FiscalTags = "tags" });
            Assert.Equal("2024-05-06 10:11:12", (string)order["Date"]);
            Assert.False(string.IsNullOrEmpty((string)order["Number"]));
            // This ID is what every later call for the order refers to.
            return (int)order["ID"];
        }

        private int AddLine(int order, int artChar, double qty, double price)
        {
            // One line is sent under OrderDetails, and the answer is the new line's ID, or 0 when
            // the order is missing.
            return (int)Post("AddOrderDetail", new { DeviceSN = SN, Order_ID = order, OrderDetails = new { ArtChar_ID = artChar, Qty = qty, Price = price } });
        }

        [Fact]
        public void Order_IsMadeOutPaidAndFinished()
        {
            int order = CreateOrder();
            int line1 = 0, line2 = 0;
            // The lines with fractional prices are added while new threads default to a culture
            // that writes a decimal comma. The stored 10.5 and 2.5 checked below show whether the
            // values survived that culture.
            WithDecimalComma(() =>
            {
                line1 = AddLine(order, art1, 2, 10.5);
                line2 = AddLine(order, art2, 1, 3);
                // The update replaces both the quantity and the price of the second line, so 1 × 3
                // becomes 4 × 2.5.
                Assert.True((bool)Post("UpdateOrderDetail", new { DeviceSN = SN, OrderDetail_ID = line2, Qty = 4, Price = 2.5 }));
            });
            // Line IDs increase in the order the lines were added.
            Assert.True(line1 > 0 && line2 > line1);
            // The payment of 31 equals the order total after the update: 2 × 10.5 + 4 × 2.5 = 21 +
            // 10.
            Assert.True((bool)Post("AddOrderPayment", new { DeviceSN = SN, Order_ID = order, OrderPayments = new { Value = 31, TypePay = 2, CardValue = "4276", CardHolder = "IVANOV", CardTransactionID = "T1" } }));
            Assert.True((bool)Post("UpdateOrderEmail", new { DeviceSN = SN, Order_ID = order, Email = "a@b.ru" }));
            Assert.True((bool)Post("UpdateOrderPhone", new { DeviceSN = SN, Order_ID = order, Phone = "+7900" }));
            Assert.True((bool)Post("UpdateOrderTypePay", new { DeviceSN = SN, Order_ID = order, TypePay = 2 }));
            Assert.True((bool)Post("UpdateOrderClientNotificationType", new { DeviceSN = SN, Order_ID = order, ClientNotificationType = 1 }));
            Assert.True((bool)Post("UpdateOrderChequeData", new { DeviceSN = SN, Order_ID = order, KKMNumber = "K1", KKMSessionNumber = 5, ChequeNumber = 17, ChequeDatePrint = "2024-05-06 10:19:00", FiscalNumber = "F1", FiscalReason = "" }));
            Assert.True((bool)Post("FinishOrder", new { DeviceSN = SN, Order_ID = order, DateFinish = "2024-05-06 10:20:00" }));

            // The stored order is read back and compared column by column. The finish date is
            // formatted in the query so it compares as text.
            var stored = Rows("SELECT State, to_char(DateFinish, 'YYYY-MM-DD HH24:MI:SS'), Email, Phone, TypePay, ClientNotificationType, ChequeNumber, KKMSessionNumber, User_ID, Shop_ID, Address FROM Orders WHERE ID = @p0", order)[0];
            // ChequeNumber comes back as the text "17" while KKMSessionNumber comes back as the
            // number 5, so the two columns are stored with different types.
            Assert.Equal(new object[] { "Завершен", "2024-05-06 10:20:00", "a@b.ru", "+7900", 2, 1, "17", 5, user, shop, "Street 1" }, stored.ItemArray);
            var lines = Rows("SELECT ArtChar_ID, Qty, Price FROM OrderDetails WHERE Order_ID = @p0 ORDER BY ID", order);
            // Quantities come back as doubles (2.0), so the expected values are written as doubles
            // too.
            Assert.Equal(new object[] { art1, 2.0, 10.5 }, lines[0].ItemArray);
            Assert.Equal(new object[] { art2, 4.0, 2.5 }, lines[1].ItemArray);
            var payment = Rows("SELECT Value, TypePay, CardHolder, CardTransactionID FROM OrderPayments WHERE Order_ID = @p0", order)[0];
            Assert.Equal(new object[] { 31.0, 2, "IVANOV", "T1" }, payment.ItemArray);
        }

        [Fact]
        public void OrderDeletes_RemoveTheLineTheComplexLineAndTheOrder()
        {
            int order = CreateOrder();
            int line1 = AddLine(order, art1, 1, 5);
            int line2 = AddLine(order, art2, 1, 5);
            // The complex line hangs off line1 and stores the ComplexArtChar ID exactly as sent,
            // even though nothing with ID 77 was imported.
            int complex = (int)Post("AddOrderComplexDetail", new { DeviceSN = SN, complexArtChar = new { OrderDetail_ID = line1, Qty = 2, ComplexArtChar = new { ID = 77 } } });
            Assert.Equal(77, Convert.ToInt32(Rows("SELECT ComplexArtChar_ID FROM OrderComplexDetails WHERE ID = @p0", complex)[0][0]));
            // Deleting the complex line leaves its parent order line in place.
            Assert.True((bool)Post("DeleteOrderComplexDetail", new { DeviceSN = SN, orderComplexDetail_ID = complex }));
            Assert.Empty(Rows("SELECT 1 FROM OrderComplexDetails WHERE ID = @p0", complex));

            // Once line1 is deleted, line2 is the only line left on the order.
            Assert.True((bool)Post("DeleteOrderDetail", new { DeviceSN = SN, orderDetail_ID = line1 }));
            Assert.Equal(line2, Convert.ToInt32(Rows("SELECT ID FROM OrderDetails WHERE Order_ID = @p0", order)[0][0]));
            Assert.Single(Rows("SELECT 1 FROM OrderDetails WHERE Order_ID = @p0", order));

            // Deleting the order also removes its remaining lines, as the check after it confirms.
            Assert.True((bool)Post("DeleteOrder", new { DeviceSN = SN, Order_ID = order }));
            Assert.Empty(Rows("SELECT 1 FROM Orders WHERE ID = @p0", order));
            Assert.Empty(Rows("SELECT 1 FROM OrderDetails WHERE Order_ID = @p0", order));
        }

        [Fact]
        public void OrderRefund_OfAFinishedOrderTakesALineAndAFixedSum()
        {
            int order = CreateOrder();
            int line1 = AddLine(order, art1, 2, 10);
            // The order must be finished before CreateOrderRefund answers a refund, as the last
            // test shows.
            Assert.True((bool)Post("FinishOrder", new { DeviceSN = SN, Order_ID = order, DateFinish = "2024-05-06 10:20:00" }));

            var refund = Post("CreateOrderRefund", new { DeviceSN = SN, Order_ID = order, User_ID = user, Date = "2024-05-07 09:00:00", FiscalTags = "" });
            int id = (int)refund["ID"];
            Assert.Equal("2024-05-07 09:00:00", (string)refund["Date"]);
            // Order_ServerID links the refund back to the order it came from.
            Assert.Equal(order, (int)refund["Order_ServerID"]);
            // A refund line with a real art characteristic is tied to that art's order line, so it
            // is stored as line1 with IsFixedSum false.
            int byLine = (int)Post("AddOrderRefundDetail", new { DeviceSN = SN, OrderRefund_ID = id, OrderRefundDetails = new { ArtChar_ID = art1, Qty = 1, Price = 10 } });
            // An ArtChar_ID of -1 marks a fixed sum, which is stored with OrderDetail_ID -1 and
            // IsFixedSum true.
            int fixedSum = (int)Post("AddOrderRefundDetail", new { DeviceSN = SN, OrderRefund_ID = id, OrderRefundDetails = new { ArtChar_ID = -1, Qty = 1, Price = 4.5 } });
            Assert.True(byLine > 0 && fixedSum > byLine);
            // The refund payment of 14.5 is the 10 from the line plus the 4.5 fixed sum.
            Assert.True((bool)Post("AddOrderRefundPayment", new { DeviceSN = SN, OrderRefund_ID = id, OrderRefundPayment = new { Value = 14.5, TypePay = 1 } }));
            Assert.True((bool)Post("UpdateOrderRefundClientNotificationType", new { DeviceSN = SN, OrderRefund_ID = id, ClientNotificationType = 2 }));
            Assert.True((bool)Post("FinishOrderRefund", new { DeviceSN = SN, OrderRefund_ID = id, Date = "2024-05-07 09:05:00" }));

            var lines = Rows("SELECT OrderDetail_ID, IsFixedSum FROM OrderRefundDetails WHERE OrderRefund_ID = @p0 ORDER BY ID", id);
            Assert.Equal(new object[] { line1, false }, lines[0].ItemArray);
            Assert.Equal(new object[] { -1, true }, lines[1].ItemArray);
            Assert.Equal(14.5, Rows("SELECT Value FROM OrderRefundPayments WHERE OrderRefund_ID = @p0", id)[0][0]);
            Assert.Equal(new object[] { "Завершен", "2024-05-07 09:05:00", 2 }, Rows("SELECT State, to_char(DateFinish, 'YYYY-MM-DD HH24:MI:SS'), ClientNotificationType FROM OrderRefunds WHERE ID = @p0", id)[0].ItemArray);

            // Deleting the refund also removes its lines.
            Assert.True((bool)Post("DeleteOrderRefund", new { DeviceSN = SN, OrderRefund_ID = id }));
            Assert.Empty(Rows("SELECT 1 FROM OrderRefundDetails WHERE OrderRefund_ID = @p0", id));
            Assert.Empty(Rows("SELECT 1 FROM OrderRefunds WHERE ID = @p0", id));
        }

        [Fact]
        public void OrderCalls_OnAMissingOrUnfitDocumentAnswerFalseOrNothing()
        {
            const int missing = 999999;
            // AddOrderDetail answers 0 instead of a line ID, while the update, payment, finish and
            // delete calls that follow answer false.
            Assert.Equal(0, (int)Post("AddOrderDetail", new { DeviceSN = SN, Order_ID = missing, OrderDetails = new { ArtChar_ID = art1, Qty = 1, Price = 1 } }));
            Assert.False((bool)Post("UpdateOrderEmail", new { DeviceSN = SN, Order_ID = missing, Email = "x" }));
            Assert.False((bool)Post("AddOrderPayment", new { DeviceSN = SN, Order_ID = missing, OrderPayments = new { Value = 1, TypePay = 1 } }));
            Assert.False((bool)Post("FinishOrder", new { DeviceSN = SN, Order_ID = missing, DateFinish = "" }));
            Assert.False((bool)Post("DeleteOrder", new { DeviceSN = SN, Order_ID = missing }));
            Assert.False((bool)Post("DeleteOrderRefund", new { DeviceSN = SN, OrderRefund_ID = missing }));

            // a refund only of a finished order, and only of its own lines
            int order = CreateOrder();
            AddLine(order, art1, 1, 10);
            // Before the order is finished, the service answers with an empty body, which Post
            // turns into a null token.
            Assert.Equal(JTokenType.Null, Post("CreateOrderRefund", new { DeviceSN = SN, Order_ID = order, User_ID = user, Date = "" }).Type);
            // An empty DateFinish is sent here, and the answer is not checked.
            Post("FinishOrder", new { DeviceSN = SN, Order_ID = order, DateFinish = "" });
            int refund = (int)Post("CreateOrderRefund", new { DeviceSN = SN, Order_ID = order, User_ID = user, Date = "" })["ID"];
            // art2 is not among this order's lines, so the refund line is refused with 0.
            Assert.Equal(0, (int)Post("AddOrderRefundDetail", new { DeviceSN = SN, OrderRefund_ID = refund, OrderRefundDetails = new { ArtChar_ID = art2, Qty = 1, Price = 1 } }));
        }
    }
}
