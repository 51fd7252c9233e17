/*
 * Declares the WCF service contract for an HTTP endpoint. Every operation carries
 * OperationContract and WebInvoke with POST and a UriTemplate equal to its method name, so a
 * client reaches each call by posting to that relative path. The regions group device checks,
 * reference-data getters, settings and stack removals, orders, deliveries, and a final block of
 * device delivery, refund, task, GPS and report calls. Every operation but GetArtImages takes
 * exactly one request object, and none sets a body style or message format, so those come from
 * attribute defaults and endpoint configuration. The interface holds no state.
 */
using SolriFen;
using SolriFen.Entities;
using SolriFen.Objects;
using User = SolriFen.Objects.User;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization.Json;
using System.ServiceModel;
using System.ServiceModel.Activation;
using System.ServiceModel.Web;

namespace JalvaNix
{
    /// <summary>
    /// Marking the interface ServiceContract makes it the contract the WCF host exposes. Only
    /// members that also carry OperationContract become callable, so a method added here without
    /// that attribute is not reachable over HTTP.
    /// </summary>
    [ServiceContract]
    public interface IJalvaNix {
        #region CheckDelivery

        /// <summary>
        /// CheckDeliveryDevice and CheckSellerDevice share both the request type CheckDeviceObj and
        /// the response type CheckDeliverySellerDevice. A change to either class therefore alters
        /// both routes at once; the two differ only in path and in what the implementation does
        /// with the request.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "CheckDeliveryDevice")]
        CheckDeliverySellerDevice CheckDeliveryDevice(CheckDeviceObj json);

        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "CheckSellerDevice")]
        CheckDeliverySellerDevice CheckSellerDevice(CheckDeviceObj json);

        /// <summary>
        /// GetVersion reuses the CheckDeliverySellerDevice response type of the two device checks
        /// above rather than a type of its own, so clients read all three replies with the same
        /// shape.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "GetVersion")]
        CheckDeliverySellerDevice GetVersion(GetVersion json);

        #endregion

        #region Object

        /// <summary>
        /// The getters in this region each take the shared Common request and return an array of
        /// one entity type. With the default bare body style, the POST body is deserialized
        /// straight into Common, and the array is written as the whole response body with no
        /// wrapper naming the operation.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "GetArts")]
        Art[] GetArts(Common common);

        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "GetArtChars")]
        ArtChar[] GetArtChars(Common common);

        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "GetComplexArtChars")]
        ComplexArtChar[] GetComplexArtChars(Common common);

        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "GetCategories")]
        Category[] GetCategories(Common common);

        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "GetPrices")]
        Price[] GetPrices(Common common);

        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "GetShops")]
        Shop[] GetShops(Common common);

        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "GetPartners")]
        Partner[] GetPartners(Common common);

        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "GetUsers")]
        User[] GetUsers(Common common);

        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "GetPropertyValues")]
        PropertyValue[] GetPropertyValues(Common common);

        /// <summary>
        /// GetDeliveryReasonsCancel is the only getter in this region whose entity is tied to
        /// deliveries; like the others, it selects by Common alone.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "GetDeliveryReasonsCancel")]
        DeliveryReasonCancel[] GetDeliveryReasonsCancel(Common common);

        /// <summary>
        /// GetArtImages is the only operation with no parameter, so unlike the other getters it
        /// receives no Common object. A client still has to use POST, but there is no parameter for
        /// a body to bind to.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "GetArtImages")]
        Image[] GetArtImages();

        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "GetBarcodes")]
        Barcode[] GetBarcodes(Common common);

        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "GetPayStatuses")]
        PayStatus[] GetPayStatuses(Common common);

        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "GetDocStatuses")]
        DocStatus[] GetDocStatuses(Common common);

        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "GetProperties")]
        Property[] GetProperties(Common common);

        #endregion

        #region Setting

        /// <summary>
        /// The two availability queries return double rather than an integer type, so fractional
        /// values can reach the client. The OnShop variant takes its own request type,
        /// AviableCharCountOnShop, separate from the AviableCharCount type used by the next call.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "GetAviableCharCountOnShop")]
        double GetAviableCharCountOnShop(AviableCharCountOnShop json);

        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "GetAviableCharCount")]
        double GetAviableCharCount(AviableCharCount json);

        /// <summary>
        /// CreateDevice, Login, Logout and IsServerAvailable all take the same Common request and
        /// answer with a bool. The reply therefore carries only true or false, with no detail about
        /// why a call returned false.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "CreateDevice")]
        bool CreateDevice(Common common);

        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "Login")]
        bool Login(Common common);

        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "Logout")]
        bool Logout(Common common);

        /// <summary>
        /// IsServerAvailable still needs a Common body like the other calls, so even this check
        /// requires a request object that deserializes.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "IsServerAvailable")]
        bool IsServerAvailable(Common common);

        /// <summary>
        /// GetStackData returns a single Stack object instead of an array, unlike the getters in
        /// the Object region, so one call yields one aggregate value for the caller's Common
        /// request.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "GetStackData")]
        Stack GetStackData(Common common);

        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "GetBuyerCardByBarcode")]
        BuyerCard GetBuyerCardByBarcode(BuyerCardByBarcode json);

        /// <summary>
        /// Each Remove...FromStack operation returns void and takes only Common, so the request
        /// names no items. Which entries are cleared is decided by the implementation from the
        /// caller's Common data alone, and the client gets no count or flag back to confirm what
        /// was removed.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "RemoveArtsFromStack")]
        void RemoveArtsFromStack(Common common);

        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "RemoveArtCharsFromStack")]
        void RemoveArtCharsFromStack(Common common);

        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "RemoveComplexArtCharsFromStack")]
        void RemoveComplexArtCharsFromStack(Common common);

        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "RemoveImagesFromStack")]
        void RemoveImagesFromStack(Common common);

        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "RemoveBarcodesFromStack")]
        void RemoveBarcodesFromStack(Common common);

        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "RemoveCategoriesFromStack")]
        void RemoveCategoriesFromStack(Common common);

        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "RemoveDocStatusesFromStack")]
        void RemoveDocStatusesFromStack(Common common);

        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "RemovePayStatusesFromStack")]
        void RemovePayStatusesFromStack(Common common);

        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "RemovePartnersFromStack")]
        void RemovePartnersFromStack(Common common);

        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "RemovePricesFromStack")]
        void RemovePricesFromStack(Common common);

        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "RemovePropertiesFromStack")]
        void RemovePropertiesFromStack(Common common);

        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "RemovePropertyValuesFromStack")]
        void RemovePropertyValuesFromStack(Common common);

        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "RemoveShopsFromStack")]
        void RemoveShopsFromStack(Common common);

        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "RemoveUsersFromStack")]
        void RemoveUsersFromStack(Common common);

        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "RemoveDeliveryReasonsCancelFromStack")]
        void RemoveDeliveryReasonsCancelFromStack(Common common);

        /// <summary>
        /// The last four removals cover deliveries, delivery refunds, delivery tasks and delivery
        /// details. Unlike the other removals, none of them has a matching Get...(Common) getter in
        /// the Object region.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "RemoveDeliveriesFromStack")]
        void RemoveDeliveriesFromStack(Common common);

        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "RemoveDeliveryRefundsFromStack")]
        void RemoveDeliveryRefundsFromStack(Common common);

        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "RemoveDeliveryTasksFromStack")]
        void RemoveDeliveryTasksFromStack(Common common);

        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "RemoveDeliveryDetailsFromStack")]
        void RemoveDeliveryDetailsFromStack(Common common);

        #endregion

        

        #region Order

        /// <summary>
        /// CreateOrder returns the Order entity rather than a flag, giving the client the created
        /// order's data. No UriTemplate in the contract has a variable segment, so the later order
        /// calls must identify their order inside their own request types rather than in the URL.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "CreateOrder")]
        Order CreateOrder(CreateOrder json);

        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "FinishOrder")]
        bool FinishOrder(FinishOrder json);

        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "DeleteOrder")]
        bool DeleteOrder(DeleteOrder json);

        /// <summary>
        /// UpdateDeliveryEmail is declared in the Order region even though it names a delivery. Its
        /// route is still just UpdateDeliveryEmail, and the Delivery region declares no other
        /// delivery email update.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "UpdateDeliveryEmail")]
        bool UpdateDeliveryEmail(UpdateDeliveryEmail json);

        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "UpdateOrderDetail")]
        bool UpdateOrderDetail(UpdateOrderDetail json);

        /// <summary>
        /// AddOrderDetail and AddOrderComplexDetail return int while the matching delete calls
        /// return bool, so the add replies carry a number the client can read. What that number
        /// holds is set by the implementation, not by this contract.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "AddOrderDetail")]
        int AddOrderDetail(AddOrderDetail json);

        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "AddOrderComplexDetail")]
        int AddOrderComplexDetail(AddOrderComplexDetail json);

        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "DeleteOrderDetail")]
        bool DeleteOrderDetail(DeleteOrderDetail json);

        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "DeleteOrderComplexDetail")]
        bool DeleteOrderComplexDetail(DeleteOrderComplexDetail json);

        /// <summary>
        /// Each order field update uses its own request type, so a client changing email, phone,
        /// pay type, comment and address makes five separate POSTs. Each returns its own bool, so
        /// an earlier update can succeed while a later one fails.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "UpdateOrderEmail")]
        bool UpdateOrderEmail(UpdateOrderEmail json);

        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "UpdateOrderPhone")]
        bool UpdateOrderPhone(UpdateOrderPhone json);

        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "UpdateOrderTypePay")]
        bool UpdateOrderTypePay(UpdateOrderTypePay json);

        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "UpdateOrderComment")]
        bool UpdateOrderComment(UpdateOrderComment json);

        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "UpdateOrderAddress")]
        bool UpdateOrderAddress(UpdateOrderAddress json);

        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "AddOrderPayment")]
        bool AddOrderPayment(AddOrderPayment json);

        /// <summary>
        /// The order refund calls mirror those for the order itself: CreateOrderRefund returns an
        /// OrderRefund entity, AddOrderRefundDetail returns int, and the rest return bool.
        /// DeleteOrderRefund and AddOrderRefundDetail are declared before CreateOrderRefund, but
        /// declaration order has no effect on routing, which matches on UriTemplate only.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "DeleteOrderRefund")]
        bool DeleteOrderRefund(DeleteOrderRefund json);

        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "AddOrderRefundDetail")]
        int AddOrderRefundDetail(AddOrderRefundDetail json);

        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "UpdateOrderRefundDetail")]
        bool UpdateOrderRefundDetail(UpdateOrderRefundDetail json);

        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "AddOrderRefundPayment")]
        bool AddOrderRefundPayment(AddOrderRefundPayment json);

        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "FinishOrderRefund")]
        bool FinishOrderRefund(FinishOrderRefund json);

        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "DeleteOrderRefundDetail")]
        bool DeleteOrderRefundDetail(DeleteOrderRefundDetail json);

        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "CreateOrderRefund")]
        OrderRefund CreateOrderRefund(CreateOrderRefund json);

        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "UpdateOrderRefundChequeData")]
        bool UpdateOrderRefundChequeData(UpdateOrderRefundChequeData json);

        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "UpdateOrderRefundEmail")]
        bool UpdateOrderRefundEmail(UpdateOrderRefundEmail json);

        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "UpdateOrderRefundAddress")]
        bool UpdateOrderRefundAddress(UpdateOrderRefundAddress json);

        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "UpdateOrderRefundTypePay")]
        bool UpdateOrderRefundTypePay(UpdateOrderRefundTypePay json);

        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "UpdateOrderRefundComment")]
        bool UpdateOrderRefundComment(UpdateOrderRefundComment json);

        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "UpdateOrderRefundDocStatus")]
        bool UpdateOrderRefundDocStatus(UpdateOrderRefundDocStatus json);

        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "UpdateOrderRefundClientNotificationType")]
        bool UpdateOrderRefundClientNotificationType(UpdateOrderRefundClientNotificationType json);

        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "UpdateOrderRefundPhone")]
        bool UpdateOrderRefundPhone(UpdateOrderRefundPhone json);

        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "UpdateOrderRefundPayStatus")]
        bool UpdateOrderRefundPayStatus(UpdateOrderRefundPayStatus json);

        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "UpdateOrderRefundPartner")]
        bool UpdateOrderRefundPartner(UpdateOrderRefundPartner json);

        /// <summary>
        /// UpdateOrderBuyerCard and the status, partner and notification-type updates below follow
        /// the same pattern as the order updates above: one field, one request type, one bool
        /// result.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "UpdateOrderBuyerCard")]
        bool UpdateOrderBuyerCard(UpdateOrderBuyerCard json);

        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "UpdateOrderDocStatus")]
        bool UpdateOrderDocStatus(UpdateOrderDocStatus json);

        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "UpdateOrderPayStatus")]
        bool UpdateOrderPayStatus(UpdateOrderPayStatus json);

        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "UpdateOrderPartner")]
        bool UpdateOrderPartner(UpdateOrderPartner json);

        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "UpdateOrderClientNotificationType")]
        bool UpdateOrderClientNotificationType(UpdateOrderClientNotificationType json);
        #endregion

        #region Delivery

        /// <summary>
        /// CreateDelivery is the only operation declared to return object, so the serializer writes
        /// whatever runtime type the implementation returns. With the data contract serializers,
        /// that type must be one the serializer knows, for example through known-type declarations,
        /// or the response cannot be serialized.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "CreateDelivery")]
        object CreateDelivery(CreateDelivery json);

        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "FinishDelivery")]
        bool FinishDelivery(FinishDelivery json);

        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "UpdateDeliveryBuyerCard")]
        bool UpdateDeliveryBuyerCard(UpdateDeliveryBuyerCard json);

        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "UpdateDeliveryAddress")]
        bool UpdateDeliveryAddress(UpdateDeliveryAddress json);

        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "UpdateDeliveryTypePay")]
        bool UpdateDeliveryTypePay(UpdateDeliveryTypePay json);

        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "UpdateDeliveryComment")]
        bool UpdateDeliveryComment(UpdateDeliveryComment json);

        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "UpdateDeliveryDocStatus")]
        bool UpdateDeliveryDocStatus(UpdateDeliveryDocStatus json);

        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "UpdateDeliveryClientNotificationType")]
        bool UpdateDeliveryClientNotificationType(UpdateDeliveryClientNotificationType json);

        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "UpdateDeliveryPayStatus")]
        bool UpdateDeliveryPayStatus(UpdateDeliveryPayStatus json);

        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "AddDeliveryPrepayment")]
        bool AddDeliveryPrepayment(AddDeliveryPrepayment json);

        /// <summary>
        /// GetDeliveryPayments is the only read in this region. Unlike the getters in the Object
        /// region, it takes a dedicated request type instead of Common, so what it selects by is
        /// defined by the GetDeliveryPayments class.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "GetDeliveryPayments")]
        DeliveryPayment[] GetDeliveryPayments(GetDeliveryPayments json);

        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "AddDeliveryPayment")]
        bool AddDeliveryPayment(AddDeliveryPayment json);

        /// <summary>
        /// CancelDeliveryDetail returns int while RecancelDeliveryDetail returns bool, so the two
        /// directions of the same change answer clients with different result types.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "CancelDeliveryDetail")]
        int CancelDeliveryDetail(CancelDeliveryDetail json);

        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "RecancelDeliveryDetail")]
        bool RecancelDeliveryDetail(RecancelDeliveryDetail json);

        #endregion

        #region Сервер заказов

        /// <summary>
        /// SendReport answers with a bool only, so the client gets a single true or false and no
        /// content back.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "SendReport")]
        bool SendReport(SendReport json);

        /// <summary>
        /// GetDeviceDeliveryDetails returns a flat DeliveryDetail array, whereas GetQtyStackDocs
        /// below returns a single int for its request.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "GetDeviceDeliveryDetails")]
        DeliveryDetail[] GetDeviceDeliveryDetails(GetDeviceDeliveryDetails json);

        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "GetQtyStackDocs")]
        int GetQtyStackDocs(GetQtyStackDocs json);

        /// <summary>
        /// The four document getters from here share one request type, GetDeviceDeliveryDocs, yet
        /// each returns a different wrapper: DeliveryDocs, DeliveryDocsTest, DeliveryRefundDocs or
        /// DeliveryTaskDocs. Adding a field to the shared request changes the input of all four at
        /// once. The route GetDeviceDeliveryDocs is served by the method that returns
        /// DeliveryDocsTest; DeliveryDocs belongs to the route with the All suffix.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "GetDeviceDeliveryDocsAll")]
        DeliveryDocs GetDeviceDeliveryDocsAll(GetDeviceDeliveryDocs json);

        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "GetDeviceDeliveryDocs")]
        DeliveryDocsTest GetDeviceDeliveryDocs(GetDeviceDeliveryDocs json);

        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "GetDeviceDeliveryRefundDocs")]
        DeliveryRefundDocs GetDeviceDeliveryRefundDocs(GetDeviceDeliveryDocs json);

        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "GetDeviceDeliveryTasks")]
        DeliveryTaskDocs GetDeviceDeliveryTasks(GetDeviceDeliveryDocs json);

        /// <summary>
        /// TakeDelivery, TakeDeliveryRefund and the later TakeDeliveryTask are split by document
        /// kind, each with its own request type and a bool reply.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "TakeDelivery")]
        bool TakeDelivery(TakeDelivery json);

        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "TakeDeliveryRefund")]
        bool TakeDeliveryRefund(TakeDeliveryRefund json);

        /// <summary>
        /// The photo calls are likewise split into delivery, delivery refund and task, each with
        /// its own request type and bool reply.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "AddDeliveryPhoto")]
        bool AddDeliveryPhoto(AddDeliveryPhoto json);

        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "AddDeliveryRefundPhoto")]
        bool AddDeliveryRefundPhoto(AddDeliveryRefundPhoto json);

        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "AddDeliveryTaskPhoto")]
        bool AddDeliveryTaskPhoto(AddDeliveryTaskPhoto json);

        /// <summary>
        /// CreateDeliveryRefund returns the DeliveryRefund entity. The detail, payment, finish,
        /// delete and field-update calls after it largely repeat the order refund set above for
        /// delivery refunds, each with a request type of its own.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "CreateDeliveryRefund")]
        DeliveryRefund CreateDeliveryRefund(CreateDeliveryRefund json);

        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "AddDeliveryRefundDetail")]
        int AddDeliveryRefundDetail(AddDeliveryRefundDetail json);

        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "UpdateDeliveryRefundDetail")]
        bool UpdateDeliveryRefundDetail(UpdateDeliveryRefundDetail json);

        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "AddDeliveryRefundPayment")]
        bool AddDeliveryRefundPayment(AddDeliveryRefundPayment json);

        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "FinishDeliveryRefund")]
        bool FinishDeliveryRefund(FinishDeliveryRefund json);

        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "DeleteDeliveryRefundDetail")]
        bool DeleteDeliveryRefundDetail(DeleteDeliveryRefundDetail json);

        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "DeleteDeliveryRefund")]
        bool DeleteDeliveryRefund(DeleteDeliveryRefund json);

        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "UpdateDeliveryRefundEmail")]
        bool UpdateDeliveryRefundEmail(UpdateDeliveryRefundEmail json);

        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "UpdateDeliveryRefundAddress")]
        bool UpdateDeliveryRefundAddress(UpdateDeliveryRefundAddress json);

        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "UpdateDeliveryRefundTypePay")]
        bool UpdateDeliveryRefundTypePay(UpdateDeliveryRefundTypePay json);

        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "UpdateDeliveryRefundComment")]
        bool UpdateDeliveryRefundComment(UpdateDeliveryRefundComment json);

        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "UpdateDeliveryRefundDocStatus")]
        bool UpdateDeliveryRefundDocStatus(UpdateDeliveryRefundDocStatus json);

        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "UpdateDeliveryRefundClientNotificationType")]
        bool UpdateDeliveryRefundClientNotificationType(UpdateDeliveryRefundClientNotificationType json);

        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "UpdateDeliveryRefundPayStatus")]
        bool UpdateDeliveryRefundPayStatus(UpdateDeliveryRefundPayStatus json);

        /// <summary>
        /// AddGPSStacks has its own request type, alongside the separate delivery and seller
        /// variants below. That makes three routes for GPS data, and each bool result covers only
        /// its own request.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "AddGPSStacks")]
        bool AddGPSStacks(AddGPSStacks json);

        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "AddGPSDeliveryStack")]
        bool AddGPSDeliveryStack(AddGPSDeliveryStack json);

        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "AddGPSSellerStack")]
        bool AddGPSSellerStack(AddGPSSellerStack json);

        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "AddZReports")]
        bool AddZReports(AddZReports json);

        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "TakeDeliveryTask")]
        bool TakeDeliveryTask(TakeDeliveryTask json);

        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "FinishDeliveryTask")]
        bool FinishDeliveryTask(FinishDeliveryTask json);

        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "UpdateDeliveryTaskComment")]
        bool UpdateDeliveryTaskComment(UpdateDeliveryTaskComment json);

        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "UpdateDeliveryTaskDocStatus")]
        bool UpdateDeliveryTaskDocStatus(UpdateDeliveryTaskDocStatus json);

        /// <summary>
        /// Owner changes are split by document kind into delivery, delivery refund and task. Each
        /// has its own request type, so a client reassigning several kinds of document makes one
        /// call per kind.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "ChangeDeliveryOwner")]
        bool ChangeDeliveryOwner(ChangeDeliveryOwner json);

        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "ChangeDeliveryRefundOwner")]
        bool ChangeDeliveryRefundOwner(ChangeDeliveryRefundOwner json);

        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "ChangeDeliveryTaskOwner")]
        bool ChangeDeliveryTaskOwner(ChangeDeliveryTaskOwner json);

        /// <summary>
        /// The cheque data updates for delivery refunds, deliveries and orders sit together here,
        /// so UpdateOrderChequeData lives in this region while UpdateOrderRefundChequeData is
        /// declared with the order refund calls. Region placement has no effect on the routes.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "UpdateDeliveryRefundChequeData")]
        bool UpdateDeliveryRefundChequeData(UpdateDeliveryRefundChequeData json);

        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "UpdateDeliveryChequeData")]
        bool UpdateDeliveryChequeData(UpdateDeliveryChequeData json);

        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "UpdateOrderChequeData")]
        bool UpdateOrderChequeData(UpdateOrderChequeData json);

        /// <summary>
        /// The three cancel calls share the request type DeliveryCancel, so the body alone cannot
        /// tell the service whether a delivery, a delivery refund or a task is meant. Only the
        /// route distinguishes them.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "SetDeliveryIsCanceled")]
        bool SetDeliveryIsCanceled(DeliveryCancel json);

        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "SetDeliveryRefundIsCanceled")]
        bool SetDeliveryRefundIsCanceled(DeliveryCancel json);

        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "SetDeliveryTaskIsCanceled")]
        bool SetDeliveryTaskIsCanceled(DeliveryCancel json);

        /// <summary>
        /// UpdateDeviceTimeLastSync and UploadDeviceDatabase close the contract with two
        /// device-level calls, each reporting only a bool.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "UpdateDeviceTimeLastSync")]
        bool UpdateDeviceTimeLastSync(UpdateDeviceTimeLastSync json);

        /// <summary>
        /// UploadDeviceDatabase carries its whole payload in one POST body. The binding's
        /// configured message size limits therefore decide how large an upload can be before the
        /// implementation sees it.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "UploadDeviceDatabase")]
        bool UploadDeviceDatabase(UploadDeviceDatabase json);

        #endregion
    }
}
