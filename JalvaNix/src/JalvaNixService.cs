/*
 * Exposes the IJalvaNix service operations for devices identified by serial number, and forwards
 * each request's fields to the EvdeTec data layer. Most operations first call CheckDevice. Under
 * devicesLock it reloads the static device list, registers an unknown serial as a new inactive
 * device and stamps the device's last connection before any data is read or written. Almost every
 * operation wraps its work in try/catch, logs the exception message with
 * SolriFen.Helpers.Utils.SaveWSError under its own method name, and returns a default: null,
 * false, 0, an empty array or nothing. Delivery and report operations also flip a per-device
 * report flag and save the device list before calling the data layer. Photo and device-database
 * uploads decode Base64 payloads into files, after the path pieces pass CheckFileNamePart.
 */
using SolriFen.Core;
using SolriFen.Objects;
using User = SolriFen.Objects.User;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization.Json;
using System.ServiceModel;
using System.ServiceModel.Web;
using System.Text;
using System.IO;
using System.ServiceModel.Activation;
using System.Reflection;
using SolriFen.Entities;
using JalvaNix.Helpers;

namespace JalvaNix
{
    /// <summary>
    /// Some exceptions are not caught inside the operation: those from UpdateOrderChequeData,
    /// CreateDevice, Login and Logout, and from the CheckDevice call at the top of
    /// UploadDeviceDatabase. These are not logged through SaveWSError and reach WCF itself, where
    /// this attribute names WcfErrorHandler as the error behavior.
    /// </summary>
    [WcfErrorBehavior(typeof(WcfErrorHandler))]
    public class JalvaNixService : IJalvaNix
    {
        /// <summary>
        /// Each read of this property constructs a new EvdeTec, so no instance is shared between
        /// operations. Two dataBase calls inside one method, as in RemoveDeliveriesFromStack, go
        /// through two separate instances.
        /// </summary>
        EvdeTec dataBase { get { return new EvdeTec(); } }
        /// <summary>
        /// Requests run in parallel and share the static device list, which CheckDevice clears and
        /// rereads: every use of that list here takes this lock.
        /// </summary>
        private static readonly object devicesLock = new object();
        public JalvaNixService()
	    {
            // The DataBase object is not stored, so its only effect is whatever its constructor
            // does, and that constructor runs every time this service class is constructed.
            new DataBase();
	    }

        public Stack GetStackData(Common common)
        {
            try
            {
                // Runs before the read so an unknown serial is registered and the device's
                // last-connection time is set. A null common throws NullReferenceException here,
                // and the catch below logs it like any other failure.
                CheckDevice(common.DeviceSN);

                // The Stack is selected by serial alone; no user or shop is passed to
                // GetStackData, and its result is returned unchanged.
                return dataBase.GetStackData(common.DeviceSN);
            }
	        catch (Exception ex)
	        {
		        // GetCurrentMethod is evaluated inside the catch of this ordinary method, so the
		        // log entry is labelled GetStackData. Each later copy of this line labels its
		        // entry with its own enclosing method name in the same way.
		        SolriFen.Helpers.Utils.SaveWSError(MethodBase.GetCurrentMethod().Name, ex.Message);
                // The client receives null both when the device check fails and when the data
                // layer throws. A null reply therefore carries no reason; the message exists only
                // in the error log.
                return null;
	        }
        }


        public Art[] GetArts(Common common)
        {
            try
            {
                CheckDevice(common.DeviceSN);

                // The call goes to the Device-prefixed DeviceGetArts with only the serial. An
                // exception from it or from CheckDevice ends in the null below.
                return dataBase.DeviceGetArts(common.DeviceSN);
            }
            catch (Exception ex)
            {
                SolriFen.Helpers.Utils.SaveWSError(MethodBase.GetCurrentMethod().Name, ex.Message);
                return null;
            }
        }

        public ArtChar[] GetArtChars(Common common)
        {
            try
            {
                CheckDevice(common.DeviceSN);
                
                // The data call happens only after CheckDevice has returned normally, so a failure
                // in the check skips the characteristics query altogether.
                return dataBase.DeviceGetArtChars(common.DeviceSN);
            }
            catch (Exception ex)
            {
                SolriFen.Helpers.Utils.SaveWSError(MethodBase.GetCurrentMethod().Name, ex.Message);
                return null;
            }
        }
       
        public ComplexArtChar[] GetComplexArtChars(Common common)
        {
            try
            {
                CheckDevice(common.DeviceSN);

                // DeviceGetComplexArtChars gets the same single serial argument. Its array passes
                // straight through, and a failure gives null rather than an empty ComplexArtChar
                // array.
                return dataBase.DeviceGetComplexArtChars(common.DeviceSN);
            }
            catch (Exception ex)
            {
                SolriFen.Helpers.Utils.SaveWSError(MethodBase.GetCurrentMethod().Name, ex.Message);
                return null;
            }
        }

        public Category[] GetCategories(Common common)
        {
            try
            {
                CheckDevice(common.DeviceSN);

                // Unlike the Device-prefixed readers, this calls dataBase.GetCategories. The
                // argument is still only the serial, so no user or shop takes part in the
                // selection.
                return dataBase.GetCategories(common.DeviceSN);
            }
            catch (Exception ex)
            {
                SolriFen.Helpers.Utils.SaveWSError(MethodBase.GetCurrentMethod().Name, ex.Message);
                return null;
            }
        }

        public Price[] GetPrices(Common common)
        {
            try
            {
                CheckDevice(common.DeviceSN);

                // Prices are read per serial; no other field of the Common request is forwarded to
                // GetPrices.
                return dataBase.GetPrices(common.DeviceSN);
            }
            catch (Exception ex)
            {
                SolriFen.Helpers.Utils.SaveWSError(MethodBase.GetCurrentMethod().Name, ex.Message);
                return null;
            }
        }
       
        public Shop[] GetShops(Common common)
        {
            try
            {
                CheckDevice(common.DeviceSN);

                // A device that CheckDevice has just created is queried exactly like a known one.
                // No method in this class tests isSellerActive or isDeliveryActive before reading
                // data.
                return dataBase.DeviceGetShops(common.DeviceSN);
            }
            catch (Exception ex)
            {
                SolriFen.Helpers.Utils.SaveWSError(MethodBase.GetCurrentMethod().Name, ex.Message);
                return null;
            }
        }

        public Partner[] GetPartners(Common common)
        {
            try
            {
                CheckDevice(common.DeviceSN);

                // Partners come from DeviceGetPartners keyed by the serial, with null on failure
                // like the other list readers.
                return dataBase.DeviceGetPartners(common.DeviceSN);
            }
            catch (Exception ex)
            {
                SolriFen.Helpers.Utils.SaveWSError(MethodBase.GetCurrentMethod().Name, ex.Message);
                return null;
            }
        }

        public User[] GetUsers(Common common)
        {
            try
            {
                CheckDevice(common.DeviceSN);
                
                // The User in this signature is SolriFen.Objects.User through the alias in the
                // using block, not some other type of that name; the serial is the only argument.
                return dataBase.GetUsers(common.DeviceSN);
            }
            catch (Exception ex)
            {
                SolriFen.Helpers.Utils.SaveWSError(MethodBase.GetCurrentMethod().Name, ex.Message);
                return null;
            }
        }

        public PropertyValue[] GetPropertyValues(Common common)
        {
            try
            {
                CheckDevice(common.DeviceSN);
                
                // Property values and the property list read by GetProperties are fetched by
                // separate calls on separate EvdeTec instances, each keyed only by the serial.
                return dataBase.GetPropertyValues(common.DeviceSN);
            }
            catch (Exception ex)
            {
                SolriFen.Helpers.Utils.SaveWSError(MethodBase.GetCurrentMethod().Name, ex.Message);
                return null;
            }
        }

        public DeliveryReasonCancel[] GetDeliveryReasonsCancel(Common common)
        {
            try
            {
                CheckDevice(common.DeviceSN);

                // Cancel reasons are read by serial through GetDeliveryReasonsCancel; any
                // exception gives null.
                return dataBase.GetDeliveryReasonsCancel(common.DeviceSN);
            }
            catch (Exception ex)
            {
                SolriFen.Helpers.Utils.SaveWSError(MethodBase.GetCurrentMethod().Name, ex.Message);
                return null;
            }
        }

        public Image[] GetArtImages()
        {
            try
            {
                // This operation takes no request and calls no CheckDevice, so images are read
                // with no device lookup, no registration, no last-connection stamp and no serial
                // to select by.
                return dataBase.GetArtImages();
            }
            catch (Exception ex)
            {
                SolriFen.Helpers.Utils.SaveWSError(MethodBase.GetCurrentMethod().Name, ex.Message);
                return null;
            }
        }
        public Barcode[] GetBarcodes(Common common)
        {
            try
            {
                CheckDevice(common.DeviceSN);

                return dataBase.GetBarcodes(common.DeviceSN);
            }
            catch (Exception ex)
            {
                SolriFen.Helpers.Utils.SaveWSError(MethodBase.GetCurrentMethod().Name, ex.Message);
                // Unlike the other list readers, a failure here returns an empty Barcode array.
                // The client sees zero barcodes instead of null, and the cause is recorded only in
                // the error log.
                return new Barcode[]{};
            }
        }

        public PayStatus[] GetPayStatuses(Common common)
        {
            try
            {
                CheckDevice(common.DeviceSN);

                // Pay statuses come from DeviceGetPayStatuses keyed by the serial alone.
                return dataBase.DeviceGetPayStatuses(common.DeviceSN);
            }
            catch (Exception ex)
            {
                SolriFen.Helpers.Utils.SaveWSError(MethodBase.GetCurrentMethod().Name, ex.Message);
                return null;
            }
        }
        public DocStatus[] GetDocStatuses(Common common)
        {
            try
            {
                CheckDevice(common.DeviceSN);
                
                // Document statuses follow the same check-then-read steps through
                // DeviceGetDocStatuses, with null on any exception.
                return dataBase.DeviceGetDocStatuses(common.DeviceSN);
            }
            catch (Exception ex)
            {
                SolriFen.Helpers.Utils.SaveWSError(MethodBase.GetCurrentMethod().Name, ex.Message);
                return null;
            }
        }

        public Property[] GetProperties(Common common)
        {
            try
            {
                CheckDevice(common.DeviceSN);

                // GetProperties also takes only the serial, and a failed check or query yields
                // null.
                return dataBase.GetProperties(common.DeviceSN);
            }
            catch (Exception ex)
            {
                SolriFen.Helpers.Utils.SaveWSError(MethodBase.GetCurrentMethod().Name, ex.Message);
                return null;
            }
        }

        public DeliveryPayment[] GetDeliveryPayments(GetDeliveryPayments getDeliveryPayments)
        {
            try
            {
                // No CheckDevice runs here: payments are looked up by Delivery_ID alone. The call
                // neither registers the caller nor updates its last-connection time.
                return dataBase.GetDeliveryPayments(getDeliveryPayments.Delivery_ID);
            }
            catch (Exception ex)
            {
                SolriFen.Helpers.Utils.SaveWSError(MethodBase.GetCurrentMethod().Name, ex.Message);
                return null;
            }
        }

        public DeliveryDetail[] GetDeviceDeliveryDetails(GetDeviceDeliveryDetails getDeviceDeliveryDetails)
        {
            try
            {
                Device device = CheckDevice(getDeviceDeliveryDetails.DeviceSN);
                if (device != null)
                {
                    // Reading delivery details marks the device's report as sent and saves the
                    // device list before the details are queried. The flag therefore stays set
                    // even when GetDeviceDeliveryItems then throws.
                    setDeviceSendedReport(device, true);

                }

                // Delivery lines are selected by both the serial and Delivery_ID, and null is
                // returned if either step fails.
                return dataBase.GetDeviceDeliveryItems(getDeviceDeliveryDetails.DeviceSN, getDeviceDeliveryDetails.Delivery_ID);
            }
            catch (Exception ex)
            {
                SolriFen.Helpers.Utils.SaveWSError(MethodBase.GetCurrentMethod().Name, ex.Message);
                return null;
            }
        }

        public int GetQtyStackDocs(GetQtyStackDocs getQtyStackDocs) //'mDeviceSN' - устройство на которое получаем
        {
            try
            {
                // The count comes straight from GetQtyStackDocs with no device check.
                return dataBase.GetQtyStackDocs(getQtyStackDocs.DeviceSN);
            }
            catch (Exception ex)
            {
                SolriFen.Helpers.Utils.SaveWSError(MethodBase.GetCurrentMethod().Name, ex.Message);
                // On failure 0 is returned, the same value as an empty count, so the client cannot
                // tell the two cases apart from the reply.
                return 0;
            }
        }

        public DeliveryDocs GetDeviceDeliveryDocsAll(GetDeviceDeliveryDocs getDeviceDeliveryDocs) //'User' - указываем User_ID
        {
            try
            {
                CheckDevice(getDeviceDeliveryDocs.DeviceSN);

                // Passes the serial and User_ID and returns a DeliveryDocs. GetDeviceDeliveryDocs
                // below takes the same request type but returns a DeliveryDocsTest from a
                // different data method.
                return dataBase.GetDeviceDeliveryDocsAll(getDeviceDeliveryDocs.DeviceSN, getDeviceDeliveryDocs.User_ID);
            }
            catch (Exception ex)
            {
                SolriFen.Helpers.Utils.SaveWSError(MethodBase.GetCurrentMethod().Name, ex.Message);
                return null;
            }
        }

        public DeliveryDocsTest GetDeviceDeliveryDocs(GetDeviceDeliveryDocs getDeviceDeliveryDocs) //'User' - указываем User_ID
        {
            try
            {
                CheckDevice(getDeviceDeliveryDocs.DeviceSN);

                // The same serial and User_ID pair goes to GetDeviceDeliveryDocs; only the data
                // method and the result type differ from the method above.
                return dataBase.GetDeviceDeliveryDocs(getDeviceDeliveryDocs.DeviceSN, getDeviceDeliveryDocs.User_ID);
            }
            catch (Exception ex)
            {
                SolriFen.Helpers.Utils.SaveWSError(MethodBase.GetCurrentMethod().Name, ex.Message);
                return null;
            }
        }

        public DeliveryRefundDocs GetDeviceDeliveryRefundDocs(GetDeviceDeliveryDocs getDeviceDeliveryDocs)
        {
            try
            {
                CheckDevice(getDeviceDeliveryDocs.DeviceSN);

                // Delivery refunds are listed with the same GetDeviceDeliveryDocs request, passing
                // its serial and User_ID to GetDeviceDeliveryRefundDocs.
                return dataBase.GetDeviceDeliveryRefundDocs(getDeviceDeliveryDocs.DeviceSN, getDeviceDeliveryDocs.User_ID);
            }
            catch (Exception ex)
            {
                SolriFen.Helpers.Utils.SaveWSError(MethodBase.GetCurrentMethod().Name, ex.Message);
                return null;
            }
        }

        public DeliveryTaskDocs GetDeviceDeliveryTasks(GetDeviceDeliveryDocs getDeviceDeliveryDocs)
        {
            try
            {
                CheckDevice(getDeviceDeliveryDocs.DeviceSN);

                // Tasks use GetDeviceDeliveryTaskDocs. The request type is still
                // GetDeviceDeliveryDocs, and the same two fields are forwarded.
                return dataBase.GetDeviceDeliveryTaskDocs(getDeviceDeliveryDocs.DeviceSN, getDeviceDeliveryDocs.User_ID);
            }
            catch (Exception ex)
            {
                SolriFen.Helpers.Utils.SaveWSError(MethodBase.GetCurrentMethod().Name, ex.Message);
                return null;
            }
        }

        public double GetAviableCharCountOnShop(AviableCharCountOnShop aviableCharCountOnShop)
        {
            try
            {
                CheckDevice(aviableCharCountOnShop.DeviceSN);
                
                // DeviceSN serves only the check; the quantity is queried by ArtChar_ID, Shop_ID
                // and User_ID.
                return dataBase.GetAviableCharCountOnShop(aviableCharCountOnShop.ArtChar_ID, aviableCharCountOnShop.Shop_ID, aviableCharCountOnShop.User_ID);
            }
            catch (Exception ex)
            {
                SolriFen.Helpers.Utils.SaveWSError(MethodBase.GetCurrentMethod().Name, ex.Message);
                // A failure returns 0, which the client cannot tell apart from a genuine zero
                // quantity.
                return 0;
            }
        }

        public double GetAviableCharCount(AviableCharCount aviableCharCount)
        {
            try
            {
                CheckDevice(aviableCharCount.DeviceSN);

                // Same as the shop variant but without Shop_ID: the quantity depends on ArtChar_ID
                // and User_ID only, and a failure again yields 0.
                return dataBase.GetAviableCharCount(aviableCharCount.ArtChar_ID, aviableCharCount.User_ID);
            }
            catch (Exception ex)
            {
                SolriFen.Helpers.Utils.SaveWSError(MethodBase.GetCurrentMethod().Name, ex.Message);
                return 0;
            }
        }

        public BuyerCard GetBuyerCardByBarcode(BuyerCardByBarcode buyerCardByBarcode)
        {
            try
            {
                CheckDevice(buyerCardByBarcode.DeviceSN);

                // The card is looked up by the barcode alone; the serial is checked and stamped
                // but not passed on.
                return dataBase.GetBuyerCardByBarcode(buyerCardByBarcode.Barcode);
            }
            catch (Exception ex)
            {
                SolriFen.Helpers.Utils.SaveWSError(MethodBase.GetCurrentMethod().Name, ex.Message);
                return null;
            }
        }

        public void RemoveArtsFromStack(Common common)
        {
            try
            {
                CheckDevice(common.DeviceSN);

                // RemoveArtsFromStack is keyed only by the serial. The operation returns void, so
                // the reply carries no count or status.
                dataBase.RemoveArtsFromStack(common.DeviceSN);
            }
            catch (Exception ex)
            {
                // Void operations here only log, so the client gets a normal reply even when
                // CheckDevice or the removal failed.
                SolriFen.Helpers.Utils.SaveWSError(MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }
        public void RemoveArtCharsFromStack(Common common)
        {
            try
            {
                CheckDevice(common.DeviceSN);

                // Art characteristics are removed per serial after the check, with failures
                // reported only to the error log.
                dataBase.RemoveArtCharsFromStack(common.DeviceSN);
            }
            catch (Exception ex)
            {
                SolriFen.Helpers.Utils.SaveWSError(MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        public void RemoveComplexArtCharsFromStack(Common common)
        {
            try
            {
                CheckDevice(common.DeviceSN);

                // Complex characteristics are removed by serial in the same way; any exception
                // stops here and is logged.
                dataBase.RemoveComplexArtCharsFromStack(common.DeviceSN);
            }
            catch (Exception ex)
            {
                SolriFen.Helpers.Utils.SaveWSError(MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        public void RemoveImagesFromStack(Common common)
        {
            try
            {
                CheckDevice(common.DeviceSN);

                // Unlike GetArtImages, which reads with no device at all, this image removal is
                // per serial and runs CheckDevice first.
                dataBase.RemoveImagesFromStack(common.DeviceSN);
            }
            catch (Exception ex)
            {
                SolriFen.Helpers.Utils.SaveWSError(MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        public void RemoveBarcodesFromStack(Common common)
        {
            try
            {
                CheckDevice(common.DeviceSN);

                // Barcodes are removed per serial; a failure is logged and the client still gets a
                // normal reply.
                dataBase.RemoveBarcodesFromStack(common.DeviceSN);
            }
            catch (Exception ex)
            {
                SolriFen.Helpers.Utils.SaveWSError(MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        public void RemoveCategoriesFromStack(Common common)
        {
            try
            {
                CheckDevice(common.DeviceSN);

                // Categories are removed by serial after CheckDevice.
                dataBase.RemoveCategoriesFromStack(common.DeviceSN);
            }
            catch (Exception ex)
            {
                SolriFen.Helpers.Utils.SaveWSError(MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        public void RemoveDocStatusesFromStack(Common common)
        {
            try
            {
                CheckDevice(common.DeviceSN);

                // Document statuses are removed per serial.
                dataBase.RemoveDocStatusesFromStack(common.DeviceSN);
            }
            catch (Exception ex)
            {
                SolriFen.Helpers.Utils.SaveWSError(MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        public void RemovePayStatusesFromStack(Common common)
        {
            try
            {
                CheckDevice(common.DeviceSN);

                // Pay statuses are removed per serial.
                dataBase.RemovePayStatusesFromStack(common.DeviceSN);
            }
            catch (Exception ex)
            {
                SolriFen.Helpers.Utils.SaveWSError(MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        public void RemovePartnersFromStack(Common common)
        {
            try
            {
                CheckDevice(common.DeviceSN);

                // Partners are removed per serial; the only argument is the checked serial.
                dataBase.RemovePartnersFromStack(common.DeviceSN);
            }
            catch (Exception ex)
            {
                SolriFen.Helpers.Utils.SaveWSError(MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        public void RemovePricesFromStack(Common common)
        {
            try
            {
                CheckDevice(common.DeviceSN);

                // Prices are removed per serial.
                dataBase.RemovePricesFromStack(common.DeviceSN);
            }
            catch (Exception ex)
            {
                SolriFen.Helpers.Utils.SaveWSError(MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        public void RemovePropertiesFromStack(Common common)
        {
            try
            {
                CheckDevice(common.DeviceSN);

                // Properties are removed per serial. Property values have their own removal below,
                // so the two can be cleared independently.
                dataBase.RemovePropertiesFromStack(common.DeviceSN);
            }
            catch (Exception ex)
            {
                SolriFen.Helpers.Utils.SaveWSError(MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        public void RemovePropertyValuesFromStack(Common common)
        {
            try
            {
                CheckDevice(common.DeviceSN);

                // Property values are removed per serial.
                dataBase.RemovePropertyValuesFromStack(common.DeviceSN);
            }
            catch (Exception ex)
            {
                SolriFen.Helpers.Utils.SaveWSError(MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        public void RemoveShopsFromStack(Common common)
        {
            try
            {
                CheckDevice(common.DeviceSN);

                // Shops are removed per serial.
                dataBase.RemoveShopsFromStack(common.DeviceSN);
            }
            catch (Exception ex)
            {
                SolriFen.Helpers.Utils.SaveWSError(MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        public void RemoveUsersFromStack(Common common)
        {
            try
            {
                CheckDevice(common.DeviceSN);

                // Users are removed per serial.
                dataBase.RemoveUsersFromStack(common.DeviceSN);
            }
            catch (Exception ex)
            {
                SolriFen.Helpers.Utils.SaveWSError(MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        public void RemoveDeliveryReasonsCancelFromStack(Common common)
        {
            try
            {
                CheckDevice(common.DeviceSN);

                // Cancel reasons are removed per serial.
                dataBase.RemoveDeliveryReasonsCancelFromStack(common.DeviceSN);
            }
            catch (Exception ex)
            {
                SolriFen.Helpers.Utils.SaveWSError(MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        public Order CreateOrder(CreateOrder createOrder)
        {
            try
            {
                CheckDevice(createOrder.DeviceSN);

                // All order header fields come from the request: serial, User_ID, Shop_ID, Date,
                // Address and FiscalTags. The Order built by the data layer is returned, or null
                // if anything threw.
                return dataBase.CreateOrder(createOrder.DeviceSN, createOrder.User_ID, createOrder.Shop_ID, createOrder.Date, createOrder.Address, createOrder.FiscalTags);
            }
            catch (Exception ex)
            {
                SolriFen.Helpers.Utils.SaveWSError(MethodBase.GetCurrentMethod().Name, ex.Message);
                return null;
            }
        }
        
        public bool FinishOrder(FinishOrder finishOrder)
        {
            try
            {
                CheckDevice(finishOrder.DeviceSN);

                // Closing needs only Order_ID and DateFinish. The serial is checked but not
                // forwarded, so the order is not matched against the calling device at this level.
                return dataBase.FinishOrder(finishOrder.Order_ID, finishOrder.DateFinish);
            }
            catch (Exception ex)
            {
                SolriFen.Helpers.Utils.SaveWSError(MethodBase.GetCurrentMethod().Name, ex.Message);
                return false;
            }
        }

        public bool DeleteOrder(DeleteOrder deleteOrder)
        {
            try
            {
                CheckDevice(deleteOrder.DeviceSN);

                // Deletion is by Order_ID alone after the device check. False covers both a
                // data-layer false and any exception.
                return dataBase.DeleteOrder(deleteOrder.Order_ID);
            }
            catch (Exception ex)
            {
                SolriFen.Helpers.Utils.SaveWSError(MethodBase.GetCurrentMethod().Name, ex.Message);
                return false;
            }
        }

        public bool UpdateOrderDetail(UpdateOrderDetail updateOrderDetail)
        {
            try
            {
                CheckDevice(updateOrderDetail.DeviceSN);

                // A line is changed by OrderDetail_ID with a new Qty and Price, with no Order_ID
                // involved. False comes back on an exception as well as whenever UpdateOrderDetail
                // itself returns false.
                return dataBase.UpdateOrderDetail(updateOrderDetail.OrderDetail_ID, updateOrderDetail.Qty, updateOrderDetail.Price);
            }
            catch (Exception ex)
            {
                SolriFen.Helpers.Utils.SaveWSError(MethodBase.GetCurrentMethod().Name, ex.Message);
                return false;
            }
        }

        public int AddOrderDetail(AddOrderDetail addOrderDetail)
        {
            try
            {
                CheckDevice(addOrderDetail.DeviceSN);

                // Adds the request's OrderDetails to Order_ID and returns the data layer's int; an
                // exception maps to 0.
                return dataBase.AddOrderDetail(addOrderDetail.Order_ID, addOrderDetail.OrderDetails);
            }
            catch (Exception ex)
            {
                SolriFen.Helpers.Utils.SaveWSError(MethodBase.GetCurrentMethod().Name, ex.Message);
                return 0;
            }
        }

        public int AddOrderComplexDetail(AddOrderComplexDetail addOrderComplexDetail)
        {
            try
            {
                CheckDevice(addOrderComplexDetail.DeviceSN);

                // Only complexArtChar is passed; no Order_ID argument accompanies it.
                return dataBase.AddOrderComplexDetail(addOrderComplexDetail.complexArtChar);
            }
            catch (Exception ex)
            {
                SolriFen.Helpers.Utils.SaveWSError(MethodBase.GetCurrentMethod().Name, ex.Message);
                return 0;
            }
        }

        public bool DeleteOrderDetail(DeleteOrderDetail deleteOrderDetail)
        {
            try
            {
                CheckDevice(deleteOrderDetail.DeviceSN);

                // The line is deleted by the request's lower-case orderDetail_ID field.
                return dataBase.DeleteOrderDetail(deleteOrderDetail.orderDetail_ID);
            }
            catch (Exception ex)
            {
                SolriFen.Helpers.Utils.SaveWSError(MethodBase.GetCurrentMethod().Name, ex.Message);
                return false;
            }
        }

        public bool DeleteOrderComplexDetail(DeleteOrderComplexDetail deleteOrderComplexDetail)
        {
            try
            {
                CheckDevice(deleteOrderComplexDetail.DeviceSN);
                
                // Complex lines are deleted by orderComplexDetail_ID, separately from ordinary
                // lines.
                return dataBase.DeleteOrderComplexDetail(deleteOrderComplexDetail.orderComplexDetail_ID);
            }
            catch (Exception ex)
            {
                SolriFen.Helpers.Utils.SaveWSError(MethodBase.GetCurrentMethod().Name, ex.Message);
                return false;
            }
        }

        public bool UpdateOrderEmail(UpdateOrderEmail updateOrderEmail)
        {
            try
            {
                CheckDevice(updateOrderEmail.DeviceSN);

                // The email, phone, type-pay, comment and address updates of an order each run
                // CheckDevice and then pass Order_ID with one value. The serial itself is not
                // forwarded.
                return dataBase.UpdateOrderEmail(updateOrderEmail.Order_ID, updateOrderEmail.Email);
            }
            catch (Exception ex)
            {
                SolriFen.Helpers.Utils.SaveWSError(MethodBase.GetCurrentMethod().Name, ex.Message);
                return false;
            }
        }

        public bool UpdateOrderPhone(UpdateOrderPhone updateOrderPhone)
        {
            try
            {
                CheckDevice(updateOrderPhone.DeviceSN);

                return dataBase.UpdateOrderPhone(updateOrderPhone.Order_ID, updateOrderPhone.Phone);
            }
            catch (Exception ex)
            {
                SolriFen.Helpers.Utils.SaveWSError(MethodBase.GetCurrentMethod().Name, ex.Message);
                return false;
            }
        }

        public bool UpdateOrderTypePay(UpdateOrderTypePay updateOrderTypePay)
        {
            try
            {
                CheckDevice(updateOrderTypePay.DeviceSN);

                return dataBase.UpdateOrderTypePay(updateOrderTypePay.Order_ID, updateOrderTypePay.TypePay);
            }
            catch (Exception ex)
            {
                SolriFen.Helpers.Utils.SaveWSError(MethodBase.GetCurrentMethod().Name, ex.Message);
                return false;
            }
        }

        public bool UpdateOrderComment(UpdateOrderComment updateOrderComment)
        {
            try
            {
                CheckDevice(updateOrderComment.DeviceSN);

                return dataBase.UpdateOrderComment(updateOrderComment.Order_ID, updateOrderComment.Comment);
            }
            catch (Exception ex)
            {
                SolriFen.Helpers.Utils.SaveWSError(MethodBase.GetCurrentMethod().Name, ex.Message);
                return false;
            }
        }

        public bool UpdateOrderAddress(UpdateOrderAddress updateOrderAddress)
        {
            try
            {
                CheckDevice(updateOrderAddress.DeviceSN);

                return dataBase.UpdateOrderAddress(updateOrderAddress.Order_ID, updateOrderAddress.Address);
            }
            catch (Exception ex)
            {
                SolriFen.Helpers.Utils.SaveWSError(MethodBase.GetCurrentMethod().Name, ex.Message);
                return false;
            }
        }

        //'result true или false
        public bool AddOrderPayment(AddOrderPayment addOrderPayment)
        {
            try
            {
                CheckDevice(addOrderPayment.DeviceSN);

                // All OrderPayments are passed in a single call for Order_ID, and the true or
                // false reply is the data layer's own result or false on exception.
                return dataBase.AddOrderPayment(addOrderPayment.Order_ID, addOrderPayment.OrderPayments);
            }
            catch (Exception ex)
            {
                SolriFen.Helpers.Utils.SaveWSError(MethodBase.GetCurrentMethod().Name, ex.Message);
                return false;
            }
        }

        public bool UpdateOrderBuyerCard(UpdateOrderBuyerCard updateOrderBuyerCard)
        {
            try
            {
                // From here through UpdateOrderClientNotificationType, the order updates skip
                // CheckDevice. These calls change the order without registering the caller or
                // touching its last-connection time.
                return dataBase.UpdateOrderBuyerCard(updateOrderBuyerCard.Order_ID, updateOrderBuyerCard.BuyerCard_ID);
            }
            catch (Exception ex)
            {
                SolriFen.Helpers.Utils.SaveWSError(MethodBase.GetCurrentMethod().Name, ex.Message);
                return false;
            }
        }

        public bool UpdateOrderDocStatus(UpdateOrderDocStatus updateOrderDocStatus)
        {
            try
            {
                // The document status changes by Order_ID and DocStatus_ID only.
                return dataBase.UpdateOrderDocStatus(updateOrderDocStatus.Order_ID, updateOrderDocStatus.DocStatus_ID);
            }
            catch (Exception ex)
            {
                SolriFen.Helpers.Utils.SaveWSError(MethodBase.GetCurrentMethod().Name, ex.Message);
                return false;
            }
        }

        public bool UpdateOrderPayStatus(UpdateOrderPayStatus updateOrderPayStatus)
        {
            try
            {
                // The pay status changes by Order_ID and PayStatus_ID only.
                return dataBase.UpdateOrderPayStatus(updateOrderPayStatus.Order_ID, updateOrderPayStatus.PayStatus_ID);
            }
            catch (Exception ex)
            {
                SolriFen.Helpers.Utils.SaveWSError(MethodBase.GetCurrentMethod().Name, ex.Message);
                return false;
            }
        }

        public bool UpdateOrderPartner(UpdateOrderPartner updateOrderPartner)
        {
            try
            {
                // The partner is set by Order_ID and Partner_ID.
                return dataBase.UpdateOrderPartner(updateOrderPartner.Order_ID, updateOrderPartner.Partner_ID);
            }
            catch (Exception ex)
            {
                SolriFen.Helpers.Utils.SaveWSError(MethodBase.GetCurrentMethod().Name, ex.Message);
                return false;
            }
        }

        //'result true или false
        //'ClientNotificationType - 'EMail','SMS','Print'
        public bool UpdateOrderClientNotificationType(UpdateOrderClientNotificationType updateOrderClientNotificationType)
        {
            try
            {
                return dataBase.UpdateOrderClientNotificationType(updateOrderClientNotificationType.Order_ID, updateOrderClientNotificationType.ClientNotificationType);
            }
            catch (Exception ex)
            {
                SolriFen.Helpers.Utils.SaveWSError(MethodBase.GetCurrentMethod().Name, ex.Message);
                return false;
            }
        }

        //'result true или false
        public bool UpdateOrderChequeData(UpdateOrderChequeData updateOrderChequeData)
        {
            // There is no try/catch here. A failure in CheckDevice or in the data call is not
            // logged through SaveWSError, and the exception leaves the method instead of becoming
            // false.
            CheckDevice(updateOrderChequeData.DeviceSN);

            // Seven values go through in this order: Order_ID, KKMNumber, KKMSessionNumber,
            // ChequeNumber, ChequeDatePrint, FiscalNumber, FiscalReason. The refund and delivery
            // variants below pass the same six cheque fields after their own document ID.
            return dataBase.UpdateOrderChequeData(updateOrderChequeData.Order_ID, updateOrderChequeData.KKMNumber, updateOrderChequeData.KKMSessionNumber, updateOrderChequeData.ChequeNumber, updateOrderChequeData.ChequeDatePrint, updateOrderChequeData.FiscalNumber, updateOrderChequeData.FiscalReason);
        }

        //'Метод удаляет возврат по.
        public bool DeleteOrderRefund(DeleteOrderRefund deleteOrderRefund)
        {
            try
            {
                // None of the order refund operations from here to UpdateOrderRefundPartner calls
                // CheckDevice. Each forwards the refund or detail ID it receives.
                return dataBase.DeleteOrderRefund(deleteOrderRefund.OrderRefund_ID);
            }
            catch (Exception ex)
            {
                SolriFen.Helpers.Utils.SaveWSError(MethodBase.GetCurrentMethod().Name, ex.Message);
                return false;
            }
        }
        
        //'Метод добавляет строку в возврат по.
        //'OrderRefund_ID - ИД возврата по.
        //'OrderRefundDetails_ID - ИД детализации возврата по, может принимать -1, в этом случае платежный статус будет фиксированный.
        //'         orderDetail_ID - ИД детализации платежного документа которую нужно возвратить. В случае возврата фиксированной суммы (OrderRefundDetails_ID) = -1, данное значение должно быть -1.
        //'TypeStrcuture - 'Main',
        //'Params - значения дополнительных параметров
        //'Qty - кол-во
        //'Price - цена
        //'Возращаемое значения - ИД детализации возврата по.
        public int AddOrderRefundDetail(AddOrderRefundDetail addOrderRefundDetail)
        {
            try
            {
                // The arguments run opposite to the request's apparent order: the details come
                // first and OrderRefund_ID second.
                return dataBase.AddOrderRefundDetail(addOrderRefundDetail.OrderRefundDetails, addOrderRefundDetail.OrderRefund_ID);
            }
            catch (Exception ex)
            {
                SolriFen.Helpers.Utils.SaveWSError(MethodBase.GetCurrentMethod().Name, ex.Message);
                return 0;
            }
        }
        
        //'Метод обновляет строку в в возврате по.
        //'OrderRefundDetails_ID - ИД детализации возврата по, может принимать -1, в этом случае платежный статус будет фиксированный.
        //'OrderDetail_ID - ИД детализации платежного документа которую нужно возвратить. В случае возврата фиксированной суммы (OrderRefundDetails_ID) = -1, данное значение должно быть -1.
        //'TypeStrcuture - 'Main'
        //'Params - значения дополнительных параметров
        //'Qty - кол-во
        //'Price - цена
        public bool UpdateOrderRefundDetail(UpdateOrderRefundDetail updateOrderRefundDetail)
        {
            try
            {
                // Only the OrderRefundDetails object is passed, so the line to update is
                // identified only through that object; no separate ID argument exists.
                return dataBase.UpdateOrderRefundDetail(updateOrderRefundDetail.OrderRefundDetails);
            }
            catch (Exception ex)
            {
                SolriFen.Helpers.Utils.SaveWSError(MethodBase.GetCurrentMethod().Name, ex.Message);
                return false;
            }
        }

        //'Метод добавляет строку в возврат по.
        //'OrderRefund_ID - ИД возврата по.
        //'OrderRefundPayment_ID - ИД обозночения.
        //'TypeStrcuture - 'Main', 'Cash', 'PayDoc', 'Credit', 'Bonus', 'Certificate', 'CorrectionCoupon', 'BuyerCard'
        //'Связь с типами в методе AddOrderPayment.
        //'Params - значения дополнительных параметров
        //'Value - Введенная сумма.
        //'ChangeSum - Сумма сдачи.
        public bool AddOrderRefundPayment(AddOrderRefundPayment addOrderRefundPayment)
        {
            try
            {
                // Again the payment object precedes OrderRefund_ID, and false stands for both a
                // data-layer false and any exception.
                return dataBase.AddOrderRefundPayment(addOrderRefundPayment.OrderRefundPayment, addOrderRefundPayment.OrderRefund_ID);
            }
            catch (Exception ex)
            {
                SolriFen.Helpers.Utils.SaveWSError(MethodBase.GetCurrentMethod().Name, ex.Message);
                return false;
            }
        }
        
        //'Метод закрывает возврат по.
        //'OrderRefund_ID - ИД возврата по.
        //'Date - Дата закрытия заказа.
        //'состояние возврата по меняется на "Завершен"
        public bool FinishOrderRefund(FinishOrderRefund finishOrderRefund)
        {
            try
            {
                // The closing time comes from the request's Date field, not a DateFinish as in
                // FinishOrder.
                return dataBase.FinishOrderRefund(finishOrderRefund.OrderRefund_ID, finishOrderRefund.Date);
            }
            catch (Exception ex)
            {
                SolriFen.Helpers.Utils.SaveWSError(MethodBase.GetCurrentMethod().Name, ex.Message);
                return false;
            }
        }

        public bool DeleteOrderRefundDetail(DeleteOrderRefundDetail deleteOrderRefundDetail)
        {
            try
            {
                // A single refund line is deleted by OrderRefundDetail_ID.
                return dataBase.DeleteOrderRefundDetail(deleteOrderRefundDetail.OrderRefundDetail_ID);
            }
            catch (Exception ex)
            {
                SolriFen.Helpers.Utils.SaveWSError(MethodBase.GetCurrentMethod().Name, ex.Message);
                return false;
            }
        }

        //'Метод создает возврат по
        //'DeviceSN - Серийный номер устройства.
        //'Order_ID - ИД заказа.
        //'User_ID - ИД сотрудника которыф делает возврат по.
        //'Date - Время создания возврата по.
        //'состояние возврата по меняется на "Оформляется"
        public OrderRefund CreateOrderRefund(CreateOrderRefund createOrderRefund)
        {
            try
            {
                // The serial reaches CreateOrderRefund without a CheckDevice call, so an unknown
                // serial gets no registration and no last-connection stamp first.
                return dataBase.CreateOrderRefund(createOrderRefund.DeviceSN, createOrderRefund.Order_ID, createOrderRefund.User_ID, createOrderRefund.Date, createOrderRefund.FiscalTags);
            }
            catch (Exception ex)
            {
                SolriFen.Helpers.Utils.SaveWSError(MethodBase.GetCurrentMethod().Name, ex.Message);
                return null;
            }
        }

        //'result true или false
        //'KKMNumber - Регистрационный номер ККТ, присвоенный при регистрации.
        //'KKMSessionNumber - Сменный номер, присваиваемый ККТ в каждом зарегистрированном интерфейсом времени ( Смена ).
        //'ChequeNumber - Порядковый номер чека, присваиваемый интерфейсом за время смены
        //'ChequeDatePrint - Дата и время печати чека в интерфейсе
        //'FiscalNumber - Фискальный признак чека, полученный ККТ у ФН.
        //'FiscalReason - Причина Фискальный признак чека не получен -1 - ККТ заблокирована
        public bool UpdateOrderRefundChequeData(UpdateOrderRefundChequeData updateOrderRefundChequeData)
        {
            try
            {
                // Same seven-value order as UpdateOrderChequeData, but inside try/catch, so a
                // failure here is logged and turned into false.
                return dataBase.UpdateOrderRefundChequeData(updateOrderRefundChequeData.OrderRefund_ID, updateOrderRefundChequeData.KKMNumber, updateOrderRefundChequeData.KKMSessionNumber, updateOrderRefundChequeData.ChequeNumber, updateOrderRefundChequeData.ChequeDatePrint, updateOrderRefundChequeData.FiscalNumber, updateOrderRefundChequeData.FiscalReason);
            }
            catch (Exception ex)
            {
                SolriFen.Helpers.Utils.SaveWSError(MethodBase.GetCurrentMethod().Name, ex.Message);
                return false;
            }
        }

        public bool UpdateOrderRefundEmail(UpdateOrderRefundEmail updateOrderRefundEmail)
        {
            try
            {
                // The remaining refund updaters each pass OrderRefund_ID plus one value and return
                // the data layer's bool, or false on exception.
                return dataBase.UpdateOrderRefundEmail(updateOrderRefundEmail.OrderRefund_ID, updateOrderRefundEmail.Email);
            }
            catch (Exception ex)
            {
                SolriFen.Helpers.Utils.SaveWSError(MethodBase.GetCurrentMethod().Name, ex.Message);
                return false;
            }
        }

        public bool UpdateOrderRefundAddress(UpdateOrderRefundAddress updateOrderRefundAddress)
        {
            try
            {
                return dataBase.UpdateOrderRefundAddress(updateOrderRefundAddress.OrderRefund_ID, updateOrderRefundAddress.Address);
            }
            catch (Exception ex)
            {
                SolriFen.Helpers.Utils.SaveWSError(MethodBase.GetCurrentMethod().Name, ex.Message);
                return false;
            }
        }

        public bool UpdateOrderRefundTypePay(UpdateOrderRefundTypePay updateOrderRefundTypePay)
        {
            try
            {
                return dataBase.UpdateOrderRefundTypePay(updateOrderRefundTypePay.OrderRefund_ID, updateOrderRefundTypePay.TypePay);
            }
            catch (Exception ex)
            {
                SolriFen.Helpers.Utils.SaveWSError(MethodBase.GetCurrentMethod().Name, ex.Message);
                return false;
            }
        }

        public bool UpdateOrderRefundComment(UpdateOrderRefundComment updateOrderRefundComment)
        {
            try
            {
                return dataBase.UpdateOrderRefundComment(updateOrderRefundComment.OrderRefund_ID, updateOrderRefundComment.Comment);
            }
            catch (Exception ex)
            {
                SolriFen.Helpers.Utils.SaveWSError(MethodBase.GetCurrentMethod().Name, ex.Message);
                return false;
            }
        }

        public bool UpdateOrderRefundDocStatus(UpdateOrderRefundDocStatus updateOrderRefundDocStatus)
        {
            try
            {
                // The document status is set by OrderRefund_ID and DocStatus_ID.
                return dataBase.UpdateOrderRefundDocStatus(updateOrderRefundDocStatus.OrderRefund_ID, updateOrderRefundDocStatus.DocStatus_ID);
            }
            catch (Exception ex)
            {
                SolriFen.Helpers.Utils.SaveWSError(MethodBase.GetCurrentMethod().Name, ex.Message);
                return false;
            }
        }
        //'result true или false
        //'ClientNotificationType - 'EMail','SMS','Print'
        public bool UpdateOrderRefundClientNotificationType(UpdateOrderRefundClientNotificationType orderRefundClientNotificationType)
        {
            try
            {
                return dataBase.UpdateOrderRefundClientNotificationType(orderRefundClientNotificationType.OrderRefund_ID, orderRefundClientNotificationType.ClientNotificationType);
            }
            catch (Exception ex)
            {
                SolriFen.Helpers.Utils.SaveWSError(MethodBase.GetCurrentMethod().Name, ex.Message);
                return false;
            }
        }

        public bool UpdateOrderRefundPhone(UpdateOrderRefundPhone updateOrderRefundPhone)
        {
            try
            {
                return dataBase.UpdateOrderRefundPhone(updateOrderRefundPhone.OrderRefund_ID, updateOrderRefundPhone.Phone);
            }
            catch (Exception ex)
            {
                SolriFen.Helpers.Utils.SaveWSError(MethodBase.GetCurrentMethod().Name, ex.Message);
                return false;
            }
        }

        public bool UpdateOrderRefundPayStatus(UpdateOrderRefundPayStatus updateOrderRefundPayStatus)
        {
            try
            {
                // The pay status is set by OrderRefund_ID and PayStatus_ID.
                return dataBase.UpdateOrderRefundPayStatus(updateOrderRefundPayStatus.OrderRefund_ID, updateOrderRefundPayStatus.PayStatus_ID);
            }
            catch (Exception ex)
            {
                SolriFen.Helpers.Utils.SaveWSError(MethodBase.GetCurrentMethod().Name, ex.Message);
                return false;
            }
        }

        public bool UpdateOrderRefundPartner(UpdateOrderRefundPartner updateOrderRefundPartner)
        {
            try
            {
                return dataBase.UpdateOrderRefundPartner(updateOrderRefundPartner.OrderRefund_ID, updateOrderRefundPartner.Partner_ID);
            }
            catch (Exception ex)
            {
                SolriFen.Helpers.Utils.SaveWSError(MethodBase.GetCurrentMethod().Name, ex.Message);
                return false;
            }
        }


        public object CreateDelivery(CreateDelivery json)
        {
            return null;
        }

        public bool FinishDelivery(FinishDelivery finishDelivery)
        {
            try
            {
                Device device = CheckDevice(finishDelivery.DeviceSN);
                if (device != null)
                {

                    // Finishing a delivery clears the report flag and saves the device list before
                    // FinishDelivery runs, so the cleared flag persists even when the finish then
                    // fails.
                    setDeviceSendedReport(device, false);
                }
                // The finish is recorded by Delivery_ID and DateFinish; the serial is not
                // forwarded.
                return dataBase.FinishDelivery(finishDelivery.Delivery_ID, finishDelivery.DateFinish);
            }
            catch (Exception ex)
            {
                SolriFen.Helpers.Utils.SaveWSError(MethodBase.GetCurrentMethod().Name, ex.Message);
                return false;
            }
        }

        public bool TakeDelivery(TakeDelivery takeDelivery)
        {
            try
            {
                Device device = CheckDevice(takeDelivery.DeviceSN);
                if (device != null)
                {
                    // Same flag-clearing step as FinishDelivery, done before the take is recorded
                    // with the serial, User_ID and Delivery_ID.
                    setDeviceSendedReport(device, false);
                    
                }

                return dataBase.TakeDelivery(takeDelivery.DeviceSN, takeDelivery.User_ID, takeDelivery.Delivery_ID);
            }
            catch (Exception ex)
            {
                SolriFen.Helpers.Utils.SaveWSError(MethodBase.GetCurrentMethod().Name, ex.Message);
                return false;
            }
        }

        public bool AddDeliveryPrepayment(AddDeliveryPrepayment addDeliveryPrepayment)
        {
            try
            {
                // The prepayment is recorded against User_ID and Value only, with no delivery ID
                // and no device check.
                return dataBase.AddDeliveryPrepayment(addDeliveryPrepayment.User_ID, addDeliveryPrepayment.Value);
            }
            catch (Exception ex)
            {
                SolriFen.Helpers.Utils.SaveWSError(MethodBase.GetCurrentMethod().Name, ex.Message);
                return false;
            }
        }

        public bool AddDeliveryPayment(AddDeliveryPayment addDeliveryPayment)
        {
            try
            {
                CheckDevice(addDeliveryPayment.DeviceSN);

                // One DeliveryPayment per call is attached to Delivery_ID after the device check.
                return dataBase.AddDeliveryPayment(addDeliveryPayment.Delivery_ID, addDeliveryPayment.DeliveryPayment);
            }
            catch (Exception ex)
            {
                SolriFen.Helpers.Utils.SaveWSError(MethodBase.GetCurrentMethod().Name, ex.Message);
                return false;
            }
        }

        public bool AddDeliveryPhoto(AddDeliveryPhoto addDeliveryPhoto)
        {
            try
            {
                // Both pieces are checked before any folder is touched, because each is later
                // joined into the path. A Delivery_ID or Name containing '/' or equal to '..'
                // throws ArgumentException here, and the method returns false with nothing
                // created.
                CheckFileNamePart(addDeliveryPhoto.Delivery_ID);
                CheckFileNamePart(addDeliveryPhoto.Name);

                // The images root comes from the KEY_FOLDER_IMAGES setting, and only an exactly
                // empty setting falls back to Constants.WORK_DIR. Parts are joined with '/' by
                // string concatenation, not Path.Combine.
                String pathImg = SolriFen.Properties.Settings.Default.KEY_FOLDER_IMAGES;
                if (pathImg == "")
                {
                    pathImg = Constants.WORK_DIR;
                }
                pathImg += "/Photos/Deliveries/";

                // CreateDirectory also builds any missing parents, so a root that does not exist
                // yet is created together with Photos/Deliveries.
                if (!Directory.Exists(pathImg))
                {
                    Directory.CreateDirectory(pathImg);
                }

                String path = pathImg + addDeliveryPhoto.Delivery_ID;
                if (!Directory.Exists(path))
                {
                    Directory.CreateDirectory(path);
                }

                // The file name is Delivery_ID, '_', Name, then local time as _HH-mm-ss_dd_MM_yy,
                // then .png. For Delivery_ID 42 and Name door saved at 14:05:09, it starts
                // 42_door_14-05-09_. CreateNew throws IOException for an existing name, so a
                // second same-name upload within one second returns false.
                using(FileStream output = new FileStream(path + "/" + addDeliveryPhoto.Delivery_ID + "_"+ addDeliveryPhoto.Name + DateTime.Now.ToString("_HH-mm-ss_dd_MM_yy") + ".png", FileMode.CreateNew))
                {
                    // Newlines are removed before decoding. The decoded bytes are written
                    // unchanged, and nothing checks that they are PNG data despite the fixed
                    // extension.
                    Byte[] inArray = Convert.FromBase64String(addDeliveryPhoto.PhotoBase64.Replace("\n", ""));

                    output.Write(inArray, 0, inArray.Length);
                    output.Flush();
                }

                // True means the file was written; no data-layer call is made, so no delivery
                // record is changed by this operation.
                return true;
            }
            catch (Exception ex)
            {
                SolriFen.Helpers.Utils.SaveWSError(MethodBase.GetCurrentMethod().Name, ex.Message);
                return false;
            }
        }

        public bool AddDeliveryTaskPhoto(AddDeliveryTaskPhoto addDeliveryTaskPhoto)
        {
            try
            {
                // Same steps as AddDeliveryPhoto, using DeliveryTask_ID. Both pieces are validated
                // first for the same reason.
                CheckFileNamePart(addDeliveryTaskPhoto.DeliveryTask_ID);
                CheckFileNamePart(addDeliveryTaskPhoto.Name);

                String pathImg = SolriFen.Properties.Settings.Default.KEY_FOLDER_IMAGES;
                if (pathImg == "")
                {
                    pathImg = Constants.WORK_DIR;
                }
                // Task photos go under <root>/Photos/DeliveryTasks/<DeliveryTask_ID>/, apart from
                // delivery photos.
                pathImg += "/Photos/DeliveryTasks/";

                if (!Directory.Exists(pathImg))
                {
                    Directory.CreateDirectory(pathImg);
                }

                String path = pathImg + addDeliveryTaskPhoto.DeliveryTask_ID;
                if (!Directory.Exists(path))
                {
                    Directory.CreateDirectory(path);
                }

                // The name pattern and CreateNew rule match AddDeliveryPhoto: the ID, '_', Name,
                // the time stamp and .png, with a same-second duplicate failing.
                using (FileStream output = new FileStream(path + "/" + addDeliveryTaskPhoto.DeliveryTask_ID + "_" + addDeliveryTaskPhoto.Name + DateTime.Now.ToString("_HH-mm-ss_dd_MM_yy") + ".png", FileMode.CreateNew))
                {
                    Byte[] inArray = Convert.FromBase64String(addDeliveryTaskPhoto.PhotoBase64.Replace("\n", ""));

                    output.Write(inArray, 0, inArray.Length);
                    output.Flush();
                }

                return true;
            }
            catch (Exception ex)
            {
                SolriFen.Helpers.Utils.SaveWSError(MethodBase.GetCurrentMethod().Name, ex.Message);
                return false;
            }
        }

        public bool ChangeDeliveryOwner(ChangeDeliveryOwner changeDeliveryOwner)
        {
            try
            {
                CheckDevice(changeDeliveryOwner.DeviceSN);

                // Ownership moves to NewUser_ID by Delivery_ID. The calling device's serial is
                // checked but not forwarded, and its report flag is left alone.
                return dataBase.ChangeDeliveryOwner(changeDeliveryOwner.Delivery_ID, changeDeliveryOwner.NewUser_ID);
            }
            catch (Exception ex)
            {
                SolriFen.Helpers.Utils.SaveWSError(MethodBase.GetCurrentMethod().Name, ex.Message);
                return false;
            }
        }

        public bool SetDeliveryIsCanceled(DeliveryCancel setDeliveryIsCanceled)
        {
            try
            {
                Device device = CheckDevice(setDeliveryIsCanceled.DeviceSN);
                if (device != null)
                {
                    
                    // Cancelling clears the report flag before SetDeliveryIsCanceled records
                    // IsCanceled and ReasonCancel for Delivery_ID.
                    setDeviceSendedReport(device, false);
                    
                }

                return dataBase.SetDeliveryIsCanceled(setDeliveryIsCanceled.Delivery_ID, setDeliveryIsCanceled.IsCanceled, setDeliveryIsCanceled.ReasonCancel);
            }
            catch (Exception ex)
            {
                SolriFen.Helpers.Utils.SaveWSError(MethodBase.GetCurrentMethod().Name, ex.Message); 
                return false;
            }
        }

        public void RemoveDeliveriesFromStack(Common common)
        {
            try
            {
                CheckDevice(common.DeviceSN);

                // Deliveries are removed before their details. If this call throws, the detail
                // removal on the next line is skipped and the error is logged once.
                dataBase.RemoveDeliveriesFromStack(common.DeviceSN);
                dataBase.RemoveDeliveryDetailsFromStack(common.DeviceSN);
            }
            catch (Exception ex)
            {
                SolriFen.Helpers.Utils.SaveWSError(MethodBase.GetCurrentMethod().Name, ex.Message); 
            }
        }

        public bool UpdateDeliveryEmail(UpdateDeliveryEmail updateDeliveryEmail)
        {
            try
            {
                CheckDevice(updateDeliveryEmail.DeviceSN);

                return dataBase.UpdateDeliveryEmail(updateDeliveryEmail.Delivery_ID, updateDeliveryEmail.Email);
            }
            catch (Exception ex)
            {
                SolriFen.Helpers.Utils.SaveWSError(MethodBase.GetCurrentMethod().Name, ex.Message);
                return false;
            }
        }

        public bool UpdateDeliveryBuyerCard(UpdateDeliveryBuyerCard updateDeliveryBuyerCard)
        {
            try
            {
                // The serial is handed to the data layer with Delivery_ID and BuyerCardID, yet
                // CheckDevice is not called, so nothing registers or stamps the device first.
                return dataBase.UpdateDeliveryBuyerCard(updateDeliveryBuyerCard.DeviceSN, updateDeliveryBuyerCard.Delivery_ID, updateDeliveryBuyerCard.BuyerCardID);
            }
            catch (Exception ex)
            {
                SolriFen.Helpers.Utils.SaveWSError(MethodBase.GetCurrentMethod().Name, ex.Message);
                return false;
            }
        }

        public bool UpdateDeliveryAddress(UpdateDeliveryAddress updateDeliveryAddress)
        {
            try
            {
                CheckDevice(updateDeliveryAddress.DeviceSN);

                // Address updates run CheckDevice first, like the email and type-pay updates
                // beside them.
                return dataBase.UpdateDeliveryAddress(updateDeliveryAddress.Delivery_ID, updateDeliveryAddress.Address);
            }
            catch (Exception ex)
            {
                SolriFen.Helpers.Utils.SaveWSError(MethodBase.GetCurrentMethod().Name, ex.Message);
                return false;
            }
        }

        public bool UpdateDeliveryTypePay(UpdateDeliveryTypePay updateDeliveryTypePay)
        {
            try
            {
                CheckDevice(updateDeliveryTypePay.DeviceSN);

                return dataBase.UpdateDeliveryTypePay(updateDeliveryTypePay.Delivery_ID, updateDeliveryTypePay.TypePay);
            }
            catch (Exception ex)
            {
                SolriFen.Helpers.Utils.SaveWSError(MethodBase.GetCurrentMethod().Name, ex.Message);
                return false;
            }
        }

        public bool UpdateDeliveryComment(UpdateDeliveryComment updateDeliveryComment)
        {
            try
            {
                // The comment, document status, notification type and pay status updates of a
                // delivery skip CheckDevice, while the email, address and type-pay updates above
                // run it. The serial is forwarded in neither group.
                return dataBase.UpdateDeliveryComment(updateDeliveryComment.Delivery_ID, updateDeliveryComment.Comment);
            }
            catch (Exception ex)
            {
                SolriFen.Helpers.Utils.SaveWSError(MethodBase.GetCurrentMethod().Name, ex.Message);
                return false;
            }
        }

        public bool UpdateDeliveryDocStatus(UpdateDeliveryDocStatus updateDeliveryDocStatus)
        {
            try
            {
                return dataBase.UpdateDeliveryDocStatus(updateDeliveryDocStatus.Delivery_ID, updateDeliveryDocStatus.DocStatus_ID);
            }
            catch (Exception ex)
            {
                SolriFen.Helpers.Utils.SaveWSError(MethodBase.GetCurrentMethod().Name, ex.Message);
                return false;
            }
        }

        public bool UpdateDeliveryClientNotificationType(UpdateDeliveryClientNotificationType updateDeliveryClientNotificationType)
        {
            try
            {
                return dataBase.UpdateDeliveryClientNotificationType(updateDeliveryClientNotificationType.Delivery_ID, updateDeliveryClientNotificationType.ClientNotificationType);
            }
            catch (Exception ex)
            {
                SolriFen.Helpers.Utils.SaveWSError(MethodBase.GetCurrentMethod().Name, ex.Message);
                return false;
            }
        }

        public bool UpdateDeliveryPayStatus(UpdateDeliveryPayStatus updateDeliveryPayStatus)
        {
            try
            {
                return dataBase.UpdateDeliveryPayStatus(updateDeliveryPayStatus.Delivery_ID, updateDeliveryPayStatus.PayStatus_ID);
            }
            catch (Exception ex)
            {
                SolriFen.Helpers.Utils.SaveWSError(MethodBase.GetCurrentMethod().Name, ex.Message);
                return false;
            }
        }

        public bool UpdateDeliveryChequeData(UpdateDeliveryChequeData updateDeliveryChequeData)
        {
            try
            {
                CheckDevice(updateDeliveryChequeData.DeviceSN);

                // Delivery cheque data is forwarded after the device check in the same seven-value
                // order, with Delivery_ID first.
                return dataBase.UpdateDeliveryChequeData(updateDeliveryChequeData.Delivery_ID, updateDeliveryChequeData.KKMNumber, updateDeliveryChequeData.KKMSessionNumber, updateDeliveryChequeData.ChequeNumber, updateDeliveryChequeData.ChequeDatePrint, updateDeliveryChequeData.FiscalNumber, updateDeliveryChequeData.FiscalReason);
            }
            catch (Exception ex)
            {
                SolriFen.Helpers.Utils.SaveWSError(MethodBase.GetCurrentMethod().Name, ex.Message);
                return false;
            }
        }

        public int CancelDeliveryDetail(CancelDeliveryDetail cancelDeliveryDetail)
        {
            try
            {
                // Cancels QtyCanceled of one delivery line, with a reason ID and comment, and
                // returns the data layer's int. An exception gives 0; there is no device check.
                return dataBase.CancelDeliveryDetail(cancelDeliveryDetail.DeliveryDetail_ID, cancelDeliveryDetail.QtyCanceled, cancelDeliveryDetail.DeliveryReasonCancel_ID, cancelDeliveryDetail.CommentCancel);
            }
            catch (Exception ex)
            {
                SolriFen.Helpers.Utils.SaveWSError(MethodBase.GetCurrentMethod().Name, ex.Message);
                return 0;
            }
        }

        public bool RecancelDeliveryDetail(RecancelDeliveryDetail recancelDeliveryDetail)
        {
            try
            {
                // Re-cancelling takes only DeliveryDetail_ID; no quantity or reason is passed.
                return dataBase.RecancelDeliveryDetail(recancelDeliveryDetail.DeliveryDetail_ID);
            }
            catch (Exception ex)
            {
                SolriFen.Helpers.Utils.SaveWSError(MethodBase.GetCurrentMethod().Name, ex.Message);
                return false;
            }
        }

        public void RemoveDeliveryDetailsFromStack(Common common)
        {
            try
            {
                CheckDevice(common.DeviceSN);

                // The same detail removal that RemoveDeliveriesFromStack runs second, available
                // here on its own.
                dataBase.RemoveDeliveryDetailsFromStack(common.DeviceSN);
            }
            catch (Exception ex)
            {
                SolriFen.Helpers.Utils.SaveWSError(MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        public bool TakeDeliveryTask(TakeDeliveryTask takeDeliveryTask)
        {
            try
            {
                Device device = CheckDevice(takeDeliveryTask.DeviceSN);
                if (device != null)
                {
                    // Taking a task clears the report flag and saves the list before
                    // TakeDeliveryTask records serial, User_ID and DeliveryTask_ID.
                    setDeviceSendedReport(device, false);

                }
                return dataBase.TakeDeliveryTask(takeDeliveryTask.DeviceSN, takeDeliveryTask.User_ID, takeDeliveryTask.DeliveryTask_ID);
            }
            catch (Exception ex)
            {
                SolriFen.Helpers.Utils.SaveWSError(MethodBase.GetCurrentMethod().Name, ex.Message);
                return false;
            }
        }

        public bool FinishDeliveryTask(FinishDeliveryTask finishDeliveryTask)
        {
            try
            {
                Device device = CheckDevice(finishDeliveryTask.DeviceSN);
                if (device != null)
                {

                    // Finishing a task clears the flag as finishing a delivery does, then records
                    // DeliveryTask_ID and DateFinish.
                    setDeviceSendedReport(device, false);
                }
                return dataBase.FinishDeliveryTask(finishDeliveryTask.DeliveryTask_ID, finishDeliveryTask.DateFinish);
            }
            catch (Exception ex)
            {
                SolriFen.Helpers.Utils.SaveWSError(MethodBase.GetCurrentMethod().Name, ex.Message);
                return false;
            }
        }

        public bool UpdateDeliveryTaskComment(UpdateDeliveryTaskComment updateDeliveryTaskComment)
        {
            try
            {
                // The task is identified by the request's mDeliveryRefund_ID field, passed as the
                // first argument together with mComment.
                return dataBase.UpdateDeliveryTaskComment(updateDeliveryTaskComment.mDeliveryRefund_ID, updateDeliveryTaskComment.mComment);
            }
            catch (Exception ex)
            {
                SolriFen.Helpers.Utils.SaveWSError(MethodBase.GetCurrentMethod().Name, ex.Message);
                return false;
            }
        }

        public bool UpdateDeliveryTaskDocStatus(UpdateDeliveryTaskDocStatus updateDeliveryTaskDocStatus)
        {
            try
            {
                // The task's document status is set by DeliveryTask_ID and DocStatus_ID, without a
                // device check.
                return dataBase.UpdateDeliveryTaskDocStatus(updateDeliveryTaskDocStatus.DeliveryTask_ID, updateDeliveryTaskDocStatus.DocStatus_ID);
            }
            catch (Exception ex)
            {
                SolriFen.Helpers.Utils.SaveWSError(MethodBase.GetCurrentMethod().Name, ex.Message);
                return false;
            }
        }

        public bool ChangeDeliveryTaskOwner(ChangeDeliveryTaskOwner changeDeliveryTaskOwner)
        {
            try
            {
                CheckDevice(changeDeliveryTaskOwner.DeviceSN);
                
                // The task moves to NewUser_ID after the device check; the report flag is
                // untouched.
                return dataBase.ChangeDeliveryTaskOwner(changeDeliveryTaskOwner.DeliveryTask_ID, changeDeliveryTaskOwner.NewUser_ID);
            }
            catch (Exception ex)
            {
                SolriFen.Helpers.Utils.SaveWSError(MethodBase.GetCurrentMethod().Name, ex.Message);
                return false;
            }
        }

        public bool SetDeliveryTaskIsCanceled(DeliveryCancel setDeliveryTaskIsCanceled)
        {
            try
            {
                Device device = CheckDevice(setDeliveryTaskIsCanceled.DeviceSN);
                if (device != null)
                {
                    setDeviceSendedReport(device, false);

                }
                // Delivery_ID from the shared DeliveryCancel request is passed as the first
                // argument to SetDeliveryTaskIsCanceled, after the report flag is cleared.
                return dataBase.SetDeliveryTaskIsCanceled(setDeliveryTaskIsCanceled.Delivery_ID, setDeliveryTaskIsCanceled.IsCanceled, setDeliveryTaskIsCanceled.ReasonCancel);
            }
            catch (Exception ex)
            {
                SolriFen.Helpers.Utils.SaveWSError(MethodBase.GetCurrentMethod().Name, ex.Message); 
                return false;
            }
        }

        public void RemoveDeliveryTasksFromStack(Common common)
        {
            try
            {
                CheckDevice(common.DeviceSN);

                // Only the task removal runs. Unlike deliveries and delivery refunds, no separate
                // detail removal follows.
                dataBase.RemoveDeliveryTasksFromStack(common.DeviceSN);
            }
            catch (Exception ex)
            {
                SolriFen.Helpers.Utils.SaveWSError(MethodBase.GetCurrentMethod().Name, ex.Message); 
            }
        }

        public bool UpdateDeliveryRefundEmail(UpdateDeliveryRefundEmail updateDeliveryRefundEmail)
        {
            try
            {
                // The delivery refund updaters from here to UpdateDeliveryRefundPayStatus pass
                // DeliveryRefund_ID and one value, with no CheckDevice.
                return dataBase.UpdateDeliveryRefundEmail(updateDeliveryRefundEmail.DeliveryRefund_ID, updateDeliveryRefundEmail.Email);
            }
            catch (Exception ex)
            {
                SolriFen.Helpers.Utils.SaveWSError(MethodBase.GetCurrentMethod().Name, ex.Message);
                return false;
            }
        }

        public bool UpdateDeliveryRefundAddress(UpdateDeliveryRefundAddress updateDeliveryRefundAddress)
        {
            try
            {
                return dataBase.UpdateDeliveryRefundAddress(updateDeliveryRefundAddress.DeliveryRefund_ID, updateDeliveryRefundAddress.Address);
            }
            catch (Exception ex)
            {
                SolriFen.Helpers.Utils.SaveWSError(MethodBase.GetCurrentMethod().Name, ex.Message);
                return false;
            }
        }

        public bool UpdateDeliveryRefundTypePay(UpdateDeliveryRefundTypePay updateDeliveryRefundTypePay)
        {
            try
            {
                return dataBase.UpdateDeliveryRefundTypePay(updateDeliveryRefundTypePay.DeliveryRefund_ID, updateDeliveryRefundTypePay.TypePay);
            }
            catch (Exception ex)
            {
                SolriFen.Helpers.Utils.SaveWSError(MethodBase.GetCurrentMethod().Name, ex.Message);
                return false;
            }
        }

        public bool UpdateDeliveryRefundComment(UpdateDeliveryRefundComment updateDeliveryRefundComment)
        {
            try
            {
                return dataBase.UpdateDeliveryRefundComment(updateDeliveryRefundComment.DeliveryRefund_ID, updateDeliveryRefundComment.Comment);
            }
            catch (Exception ex)
            {
                SolriFen.Helpers.Utils.SaveWSError(MethodBase.GetCurrentMethod().Name, ex.Message);
                return false;
            }
        }

        public bool UpdateDeliveryRefundDocStatus(UpdateDeliveryRefundDocStatus updateDeliveryRefundDocStatus)
        {
            try
            {
                return dataBase.UpdateDeliveryRefundDocStatus(updateDeliveryRefundDocStatus.DeliveryRefund_ID, updateDeliveryRefundDocStatus.DocStatus_ID);
            }
            catch (Exception ex)
            {
                SolriFen.Helpers.Utils.SaveWSError(MethodBase.GetCurrentMethod().Name, ex.Message);
                return false;
            }
        }

        public bool UpdateDeliveryRefundClientNotificationType(UpdateDeliveryRefundClientNotificationType updateDeliveryRefundClientNotificationType)
        {
            try
            {
                return dataBase.UpdateDeliveryRefundClientNotificationType(updateDeliveryRefundClientNotificationType.DeliveryRefund_ID, updateDeliveryRefundClientNotificationType.ClientNotificationType);
            }
            catch (Exception ex)
            {
                SolriFen.Helpers.Utils.SaveWSError(MethodBase.GetCurrentMethod().Name, ex.Message);
                return false;
            }
        }

        public bool UpdateDeliveryRefundPayStatus(UpdateDeliveryRefundPayStatus updateDeliveryRefundPayStatus)
        {
            try
            {
                return dataBase.UpdateDeliveryRefundPayStatus(updateDeliveryRefundPayStatus.DeliveryRefund_ID, updateDeliveryRefundPayStatus.PayStatus_ID);
            }
            catch (Exception ex)
            {
                SolriFen.Helpers.Utils.SaveWSError(MethodBase.GetCurrentMethod().Name, ex.Message);
                return false;
            }
        }

        public bool ChangeDeliveryRefundOwner(ChangeDeliveryRefundOwner changeDeliveryRefundOwner)
        {
            try
            {
                CheckDevice(changeDeliveryRefundOwner.DeviceSN);

                // Reassigning a delivery refund runs the device check first, unlike the plain
                // updaters above.
                return dataBase.ChangeDeliveryRefundOwner(changeDeliveryRefundOwner.DeliveryRefund_ID, changeDeliveryRefundOwner.NewUser_ID);
            }
            catch (Exception ex)
            {
                SolriFen.Helpers.Utils.SaveWSError(MethodBase.GetCurrentMethod().Name, ex.Message);
                return false;
            }
        }

        public bool UpdateDeliveryRefundChequeData(UpdateDeliveryRefundChequeData updateDeliveryRefundChequeData)
        {
            try
            {
                CheckDevice(updateDeliveryRefundChequeData.DeviceSN);

                // Refund cheque data is forwarded after the device check in the same seven-value
                // order, with DeliveryRefund_ID first.
                return dataBase.UpdateDeliveryRefundChequeData(updateDeliveryRefundChequeData.DeliveryRefund_ID, updateDeliveryRefundChequeData.KKMNumber, updateDeliveryRefundChequeData.KKMSessionNumber, updateDeliveryRefundChequeData.ChequeNumber, updateDeliveryRefundChequeData.ChequeDatePrint, updateDeliveryRefundChequeData.FiscalNumber, updateDeliveryRefundChequeData.FiscalReason);
            }
            catch (Exception ex)
            {
                SolriFen.Helpers.Utils.SaveWSError(MethodBase.GetCurrentMethod().Name, ex.Message);
                return false;
            }
        }

        public bool TakeDeliveryRefund(TakeDeliveryRefund takeDeliveryRefund)
        {
            try
            {
                Device device = CheckDevice(takeDeliveryRefund.DeviceSN);
                if (device != null)
                {
                    // Taking a delivery refund clears the report flag before recording serial,
                    // User_ID and DeliveryRefund_ID.
                    setDeviceSendedReport(device, false);

                }
                return dataBase.TakeDeliveryRefund(takeDeliveryRefund.DeviceSN, takeDeliveryRefund.User_ID, takeDeliveryRefund.DeliveryRefund_ID);
            }
            catch (Exception ex)
            {
                SolriFen.Helpers.Utils.SaveWSError(MethodBase.GetCurrentMethod().Name, ex.Message);
                return false;
            }
        }

        public bool AddDeliveryRefundPhoto(AddDeliveryRefundPhoto addDeliveryRefundPhoto)
        {
            try
            {
                // The refund ID becomes a folder and Name becomes the file name, so both are
                // checked before anything is created.
                CheckFileNamePart(addDeliveryRefundPhoto.DeliveryRefund_ID);
                CheckFileNamePart(addDeliveryRefundPhoto.Name);

                String path = SolriFen.Properties.Settings.Default.KEY_FOLDER_IMAGES;
                if (path == "")
                {
                    path = Constants.WORK_DIR;
                }

                // The refund folder and ID are joined into one string, and a single
                // CreateDirectory creates Photos and DeliveryRefunds too when they are missing.
                String dir = path + "/Photos/DeliveryRefunds/" + addDeliveryRefundPhoto.DeliveryRefund_ID;
                if (!Directory.Exists(dir))
                {
                    Directory.CreateDirectory(dir);
                }

                // The file name is just Name plus .png, with no ID prefix or time stamp.
                // FileMode.Create replaces an existing file, so re-sending under the same Name
                // overwrites the earlier photo instead of failing.
                using (FileStream output = new FileStream(path + "/Photos/DeliveryRefunds/" + addDeliveryRefundPhoto.DeliveryRefund_ID + "/" + addDeliveryRefundPhoto.Name + ".png", FileMode.Create))
                {
                    byte[] inArray = Convert.FromBase64String(addDeliveryRefundPhoto.PhotoBase64);
                    // The stream is flushed when the using block disposes it, so no explicit Flush
                    // is needed for the bytes to reach the file.
                    output.Write(inArray, 0, inArray.Length);
                }

                return true;
            }
            catch (Exception ex)
            {
                SolriFen.Helpers.Utils.SaveWSError(MethodBase.GetCurrentMethod().Name, ex.Message);
                return false;
            }
        }

        public DeliveryRefund CreateDeliveryRefund(CreateDeliveryRefund createDeliveryRefund)
        {
            try
            {
                CheckDevice(createDeliveryRefund.DeviceSN);
                // Creation forwards the serial, Delivery_ID, User_ID, Date and FiscalTags after
                // the device check, and returns the created DeliveryRefund or null.
                return dataBase.CreateDeliveryRefund(createDeliveryRefund.DeviceSN, createDeliveryRefund.Delivery_ID, createDeliveryRefund.User_ID, createDeliveryRefund.Date, createDeliveryRefund.FiscalTags);
            }
            catch (Exception ex)
            {
                SolriFen.Helpers.Utils.SaveWSError(MethodBase.GetCurrentMethod().Name, ex.Message);
                return null;
            }
        }

        public bool FinishDeliveryRefund(FinishDeliveryRefund finishDeliveryRefund)
        {
            try
            {
                CheckDevice(finishDeliveryRefund.DeviceSN);
                // Unlike finishing a delivery or task, finishing a delivery refund leaves the
                // report flag unchanged.
                return dataBase.FinishDeliveryRefund(finishDeliveryRefund.DeliveryRefund_ID, finishDeliveryRefund.DateFinish);
            }
            catch (Exception ex)
            {
                SolriFen.Helpers.Utils.SaveWSError(MethodBase.GetCurrentMethod().Name, ex.Message);
                return false;
            }
        }

        public bool SetDeliveryRefundIsCanceled(DeliveryCancel setDeliveryRefundIsCanceled)
        {
            try
            {
                Device device = CheckDevice(setDeliveryRefundIsCanceled.DeviceSN);
                if (device != null)
                {
                    // Cancelling a delivery refund clears the report flag and then passes
                    // Delivery_ID, IsCanceled and ReasonCancel.
                    setDeviceSendedReport(device, false);

                }
                return dataBase.SetDeliveryRefundIsCanceled(setDeliveryRefundIsCanceled.Delivery_ID, setDeliveryRefundIsCanceled.IsCanceled, setDeliveryRefundIsCanceled.ReasonCancel);
            }
            catch (Exception ex)
            {
                SolriFen.Helpers.Utils.SaveWSError(MethodBase.GetCurrentMethod().Name, ex.Message); 
                return false;
            }
        }

        public void RemoveDeliveryRefundsFromStack(Common common)
        {
            try
            {
                CheckDevice(common.DeviceSN);

                // Refunds are removed before their details, so an exception here skips the detail
                // removal on the next line.
                dataBase.RemoveDeliveryRefundsFromStack(common.DeviceSN);
                dataBase.RemoveDeliveryRefundDetailsFromStack(common.DeviceSN);
            }
            catch (Exception ex)
            {
                SolriFen.Helpers.Utils.SaveWSError(MethodBase.GetCurrentMethod().Name, ex.Message); 
            }
        }

        public bool DeleteDeliveryRefund(DeleteDeliveryRefund deleteDeliveryRefund)
        {
            try
            {
                // Deletion is by DeliveryRefund_ID alone, with no device check.
                return dataBase.DeleteDeliveryRefund(deleteDeliveryRefund.DeliveryRefund_ID);
            }
            catch (Exception ex)
            {
                SolriFen.Helpers.Utils.SaveWSError(MethodBase.GetCurrentMethod().Name, ex.Message);
                return false;
            }
        }




        public int AddDeliveryRefundDetail(AddDeliveryRefundDetail addDeliveryRefundDetail)
        {
            try
            {
                CheckDevice(addDeliveryRefundDetail.DeviceSN);

                // The details come first and DeliveryRefund_ID second. The data layer's int is
                // returned, or 0 on exception.
                return dataBase.AddDeliveryRefundDetail(addDeliveryRefundDetail.DeliveryRefundDetails, addDeliveryRefundDetail.DeliveryRefund_ID);
            }
            catch (Exception ex)
            {
                SolriFen.Helpers.Utils.SaveWSError(MethodBase.GetCurrentMethod().Name, ex.Message);
                return 0;
            }
        }

        public bool UpdateDeliveryRefundDetail(UpdateDeliveryRefundDetail updateDeliveryRefundDetail)
        {
            try
            {
                CheckDevice(updateDeliveryRefundDetail.DeviceSN);

                // The request field here is DeliveryRefundDetail (singular), while the add request
                // uses DeliveryRefundDetails.
                return dataBase.UpdateDeliveryRefundDetail(updateDeliveryRefundDetail.DeliveryRefundDetail);
            }
            catch (Exception ex)
            {
                SolriFen.Helpers.Utils.SaveWSError(MethodBase.GetCurrentMethod().Name, ex.Message);
                return false;
            }
        }

        public bool DeleteDeliveryRefundDetail(DeleteDeliveryRefundDetail deleteDeliveryRefundDetail)
        {
            try
            {
                // A delivery refund line is deleted by DeliveryRefundDetail_ID without a device
                // check.
                return dataBase.DeleteDeliveryRefundDetail(deleteDeliveryRefundDetail.DeliveryRefundDetail_ID);
            }
            catch (Exception ex)
            {
                SolriFen.Helpers.Utils.SaveWSError(MethodBase.GetCurrentMethod().Name, ex.Message);
                return false;
            }
        }

        public bool AddDeliveryRefundPayment(AddDeliveryRefundPayment addDeliveryRefundPayment)
        {
            try
            {
                // The refund ID comes first and the payment second, the reverse of the argument
                // order in AddOrderRefundPayment. No device check runs.
                return dataBase.AddDeliveryRefundPayment(addDeliveryRefundPayment.DeliveryRefund_ID, addDeliveryRefundPayment.DeliveryRefundPayment);
            }
            catch (Exception ex)
            {
                SolriFen.Helpers.Utils.SaveWSError(MethodBase.GetCurrentMethod().Name, ex.Message);
                return false;
            }
        }


        public bool AddGPSStacks(AddGPSStacks addGPSStacks)
        {
            try
            {
                CheckDevice(addGPSStacks.DeviceSN);

                // DeviceSN is used only for CheckDevice; the data call gets nothing else that
                // identifies the device beyond the GPSStacks entries.
                return dataBase.AddGPSStacks(addGPSStacks.GPSStacks);
            }
            catch (Exception ex)
            {
                SolriFen.Helpers.Utils.SaveWSError(MethodBase.GetCurrentMethod().Name, ex.Message);
                return false;
            }
        }

        public bool AddGPSDeliveryStack(AddGPSDeliveryStack addGPSDeliveryStack)
        {
            try
            {
                CheckDevice(addGPSDeliveryStack.DeviceSN);

                // Delivery GPS points go to the separate AddDeliveryGPSStacks, again without the
                // serial.
                return dataBase.AddDeliveryGPSStacks(addGPSDeliveryStack.GPSStacks);
            }
            catch (Exception ex)
            {
                SolriFen.Helpers.Utils.SaveWSError(MethodBase.GetCurrentMethod().Name, ex.Message);
                return false;
            }
        }

        public bool AddGPSSellerStack(AddGPSSellerStack addGPSSellerStack)
        {
            try
            {
                CheckDevice(addGPSSellerStack.DeviceSN);

                // Seller GPS points go to AddSellerGPSStacks, the third GPS store, with the same
                // check-only use of the serial.
                return dataBase.AddSellerGPSStacks(addGPSSellerStack.GPSStacks);
            }
            catch (Exception ex)
            {
                SolriFen.Helpers.Utils.SaveWSError(MethodBase.GetCurrentMethod().Name, ex.Message);
                return false;
            }
        }

        // INFO: отправляем только подготовленный репорт
        public bool SendReport(SendReport sendReport)
        {
            try
            {
                Device device = CheckDevice(sendReport.DeviceSN);
                if (device != null)
                {
                    // The report flag is set to true and saved before SendReport runs, so it stays
                    // true even when the send then fails and false is returned.
                    setDeviceSendedReport(device, true);

                }

                // ReportDetails, Report and the serial are passed in that order.
                return dataBase.SendReport(sendReport.ReportDetails, sendReport.Report, sendReport.DeviceSN);
            }
            catch (Exception ex)
            {
                SolriFen.Helpers.Utils.SaveWSError(MethodBase.GetCurrentMethod().Name, ex.Message);
                return false;
            }
        }


        public bool AddZReports(AddZReports addZReports)
        {
            try
            {
                CheckDevice(addZReports.DeviceSN);

                // Z-reports are stored with the serial passed alongside the ZReports collection.
                return dataBase.AddZReports(addZReports.DeviceSN, addZReports.ZReports);
            }
            catch (Exception ex)
            {
                SolriFen.Helpers.Utils.SaveWSError(MethodBase.GetCurrentMethod().Name, ex.Message);
                return false;
            }
        }

        private static void CheckFileNamePart(object value)
        {
            // Convert.ToString lets one check cover numeric IDs and string names, turning an ID
            // such as 42 into "42".
            string part = Convert.ToString(value);
            // GetInvalidFileNameChars includes '/' on every platform and also '\' on Windows, so a
            // part cannot add a folder level. "." and ".." use valid characters but name the
            // current and parent folder, hence the separate test; Name "../x" fails on '/', and
            // ".." fails on equality.
            if (part == null || part.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0 || part == "." || part == "..")
            {
                // Each caller runs this inside its own try, so a rejection surfaces as a logged
                // error and a false reply.
                throw new ArgumentException("Invalid file name part: " + part);
            }
        }

        /// <summary>
        /// Sets the report flag on the Device that CheckDevice returned, then saves the device
        /// list. True comes from GetDeviceDeliveryDetails and SendReport; false comes from taking,
        /// finishing or cancelling deliveries and tasks, and from taking or cancelling a delivery
        /// refund. Callers do this before their data call.
        /// </summary>
        private static void setDeviceSendedReport(Device mDevice, bool mValue)
        {
            try
            {
                // The flag is set outside devicesLock. Only the save takes the lock, so the save
                // cannot interleave with a CheckDevice reload.
                mDevice.setReportWasSended(mValue);
                lock (devicesLock) Devices.saveDevicesToFile();
            }
            catch (Exception ex)
            {
                // A failure here is logged under setDeviceSendedReport and swallowed, so the
                // caller's data operation still runs.
                SolriFen.Helpers.Utils.SaveWSError(MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        public bool CreateDevice(Common common)
        {
            // Registration happens through CheckDevice alone. The reply is false regardless of
            // what CheckDevice did, and a CheckDevice exception is not caught here.
            CheckDevice(common.DeviceSN);

            return false;
        }

        public bool Login(Common common)
        {
            // The reply is true whenever CheckDevice returns without an exception; nothing else in
            // the request is read.
            CheckDevice(common.DeviceSN);

            return true;
        }

        public bool Logout(Common common)
        {
            // Like CreateDevice, this runs CheckDevice, which also stamps the last-connection
            // time, and then answers false.
            CheckDevice(common.DeviceSN);

            return false;
        }

        public bool IsServerAvailable(Common common)
        {
            try
            {
                // CheckDevice returns a Device on every path, creating one when the serial is
                // unknown, so the getSN and getName calls below have an object to read.
                Device device = CheckDevice(common.DeviceSN);
                // AddDevice runs on every availability probe, including right after CheckDevice
                // has added a new device. Its bool result is not used, and true is returned
                // whenever neither call throws.
                dataBase.AddDevice(device.getSN(), device.getName());
                return true;
            }
	        catch (Exception ex)
	        {
		        SolriFen.Helpers.Utils.SaveWSError(MethodBase.GetCurrentMethod().Name, ex.Message);
                return false;
	        }
        }

        public bool UpdateDeviceTimeLastSync(UpdateDeviceTimeLastSync updateDeviceTimeLastSync)
        {
            try
            {
                // The sync time is set by serial directly in the data layer, without CheckDevice,
                // so the device list and its last-connection stamp are not involved.
                return dataBase.SetDeviceUpdateTimeLastSync(updateDeviceTimeLastSync.DeviceSN, updateDeviceTimeLastSync.TimeLastSync);
            }
	        catch (Exception ex)
	        {
		        SolriFen.Helpers.Utils.SaveWSError(MethodBase.GetCurrentMethod().Name, ex.Message);
                return false;
	        }
        }

        public CheckDeliverySellerDevice CheckDeliveryDevice(CheckDeviceObj checkDeviceObj)
        {
            try
            {
                // Runs under devicesLock, so this Core check never overlaps a CheckDevice reload
                // or a device-list save in this class. An exception maps to null.
                lock (devicesLock) return Core.CheckWSDeliveryDevice(checkDeviceObj.DeviceSN, checkDeviceObj.DeviceGUID);
            }
            catch (Exception ex)
            {
                SolriFen.Helpers.Utils.SaveWSError(MethodBase.GetCurrentMethod().Name, ex.Message);
                return null;
            }
        }

        public CheckDeliverySellerDevice CheckSellerDevice(CheckDeviceObj checkDeviceObj)
        {
            try
            {
                // The seller check passes the same DeviceSN and DeviceGUID pair under the same
                // lock.
                lock (devicesLock) return Core.CheckWSSellerDevice(checkDeviceObj.DeviceSN, checkDeviceObj.DeviceGUID);
            }
            catch (Exception ex)
            {
                SolriFen.Helpers.Utils.SaveWSError(MethodBase.GetCurrentMethod().Name, ex.Message);
                return null;
            }
        }


        public CheckDeliverySellerDevice GetVersion(GetVersion version)
        {
            try
            {
                // Passes the serial and Version to Core.IsVersionSupportRest under the device lock
                // and returns its CheckDeliverySellerDevice result, or null on exception.
                lock (devicesLock) return Core.IsVersionSupportRest(version.DeviceSN, version.Version);
            }
            catch (Exception ex)
            {
                SolriFen.Helpers.Utils.SaveWSError(MethodBase.GetCurrentMethod().Name, ex.Message);
                return null;
            }
        }

        /// <summary>
        /// Resolves a serial to a Device, creating and registering one when it is unknown. Being
        /// static, it cannot use the instance property dataBase, so it builds its own EvdeTec for
        /// registration.
        /// </summary>
        public static Device CheckDevice(String DeviceSN)
        {
            lock (devicesLock)
            {
                // The list is emptied and reread on every call, so changes to the stored devices
                // take effect on the next request, at the cost of a read on each call.
                Devices.getDevicesList().Clear();
                Devices.readDevicesFromFile();
                // Yields null when no loaded device has this serial, which sends control into the
                // registration branch.
                Device device = Devices.getDeviceBySN(DeviceSN);

                if (device == null)
                {
                    // A new device starts with both isSellerActive and isDeliveryActive false, and
                    // uses the serial for its buyer GUID, name and SN; for serial ABC123, all
                    // three read ABC123.
                    device = new Device();
                    device.isSellerActive = false;
                    device.isDeliveryActive = false;

                    device.setGUIDBuyer(DeviceSN);
                    device.setName(DeviceSN);
                    device.setSN(DeviceSN);
                    device.setDateLastConnection(SolriFen.Helpers.Utils.getCurrentDateTime());
                    // The device joins the list and the saved file only if AddDevice returns true.
                    // Otherwise the caller still gets this Device, but the next call finds no
                    // entry and tries to register it again.
                    if (new SolriFen.Core.EvdeTec().AddDevice(device.getSN(), device.getName()))
                    {
                        Devices.addNewDevice(device);
                        Devices.saveDevicesToFile();
                    }
                }

                // The last-connection time is set here for found and new devices alike. It is
                // saved only if a save, such as the one in setDeviceSendedReport, happens before
                // the next CheckDevice clears and rereads the list.
                device.setDateLastConnection(SolriFen.Helpers.Utils.getCurrentDateTime());
                return device;
            }
        }

        public bool UploadDeviceDatabase(UploadDeviceDatabase json)
        {
            // CheckDevice runs outside the try, so its exceptions are not turned into false here.
            Device device = CheckDevice(json.DeviceSN);
            // Only a device with isNeedUploadDB set gets its upload stored. For any other device
            // the payload is ignored and true is returned.
            if (device.isNeedUploadDB)
            {
                try
                {
                    // The serial becomes a folder name, so it is checked first; a rejected serial
                    // ends in a logged error and false.
                    CheckFileNamePart(json.DeviceSN);
                    SolriFen.Helpers.Utils.checkDirectory(Constants.DEVICE_DB_DIR + "/" + json.DeviceSN);
                    // Windows-1251 is used both to turn the decoded bytes into text and by the
                    // StreamWriter to write that text back. The bytes therefore reach disk through
                    // that code page rather than by a direct byte write.
                    var enc = Encoding.GetEncoding("Windows-1251");

                    // Files go in a folder per serial under DEVICE_DB_DIR, named evmetro_ plus
                    // local time as dd_M_yyyy--HH_mm_ss plus .db, with the month not zero-padded.
                    // At 14:05:09 the name ends --14_05_09.db.
                    string path = Constants.DEVICE_DB_DIR + "/" + json.DeviceSN + "/evmetro_" + DateTime.Now.ToString("dd_M_yyyy--HH_mm_ss") + ".db";
                    // If a file with that name already exists, nothing is written, yet the flag
                    // below is still cleared and true returned.
                    if (!File.Exists(path))
                    {
                        using (StreamWriter sw = new StreamWriter(new FileStream(path, FileMode.CreateNew, FileAccess.ReadWrite), enc))
                        {
                            Byte[] inArray = Convert.FromBase64String(json.DatabaseData);

                            sw.Write(enc.GetString(inArray));
                            sw.Flush();
                        }
                    }

                    // Clearing isNeedUploadDB and saving the list means later uploads from this
                    // device are ignored until the flag is set again.
                    device.isNeedUploadDB = false;
                    lock (devicesLock) Devices.saveDevicesToFile();

                    return true;
                }
                catch (Exception ex)
                {
                    SolriFen.Helpers.Utils.SaveWSError(MethodBase.GetCurrentMethod().Name, ex.Message);
                    return false;
                }
            }
            else
                return true;
        }      
    }
}
