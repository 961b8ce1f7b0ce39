/*
 * Describes the account, medium, ticket, payment, coupon, feedback, vehicle and parking calls of
 * the v3 service as a Refit interface. Refit builds the HTTP client at runtime from the
 * attributes. Each method's attribute fixes the verb and route, and named placeholders are filled
 * from the parameters with the same name. Every route carries the language as the lang query
 * value. Most calls identify the user by sending cUID in the authToken header, and a few reference
 * lookups go out without it. Methods returning a bare Task report only success or failure, while
 * the others turn the response body into the declared type.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Refit;
using Cyvito.ApiModel;
using Cyvito.ApiModel.Client;
using Cyvito.ApiModel.Roaming;
using System.Net.Http;
using Cyvito.ApiModel.Client.Parking;

namespace Cyvito.ApiClient.Abstract
{
    /// <summary>
    /// The JSON content type set here applies to every request built from this interface, including
    /// GETs and posts that carry no body.
    /// </summary>
    [Headers("Content-Type: application/json")]
    public interface IClientApi
    {
        /// <summary>
        /// The language goes into the query and the session token goes in the authToken header.
        /// Most methods below repeat this pairing, so renaming the header means editing each cUID
        /// parameter separately.
        /// </summary>
        [Get("/api/v3/service/persdata?lang={language}")]
        Task<PersDataResponse> PersData(string language, [Header("authToken")] string cUID);

        /// <summary>
        /// The request object is serialized as the body. With a bare Task result the caller gets no
        /// payload back, so Refit's exception on a non-success status is the only sign of failure.
        /// </summary>
        [Post("/api/v3/service/changepassword?lang={language}")]
        Task Changepassword([Body] ChangepasswordRequest account, string language, [Header("authToken")] string cUID);

        [Post("/api/v3/service/changepersdata?lang={language}")]
        Task ChangePersData([Body] ChangePersDataRequest account, string language, [Header("authToken")] string cUID);

        /// <summary>
        /// Only the language and the token are sent; the POST itself has no body.
        /// </summary>
        [Post("/api/v3/service/logout?lang={language}")]
        Task LogOut(string language, [Header("authToken")] string cUID);

        /// <summary>
        /// Sent as a GET with nothing but the token and language, and the response body is dropped
        /// because the return type is a bare Task.
        /// </summary>
        [Get("/api/v3/service/AddClientRemoveReq?lang={language}")]
        Task AddClientRemoveReq(string language, [Header("authToken")] string cUID);

        [Get("/api/v3/service/GetClientRemoveWarning?lang={language}")]
        Task<GetClientRemoveWarningResponse> GetClientRemoveWarning(string language, [Header("authToken")] string cUID);

        [Get("/api/v3/service/balance?lang={language}")]
        Task<BalanceResult> GetBalance(string language, [Header("authToken")] string cUID);

        [Get("/api/v3/service/barcode?lang={language}")]
        Task<BarcodeResult> GetBarCode(string language, [Header("authToken")] string cUID);

        /// <summary>
        /// POST is used so the filter in GetHistoryRequest travels as a body. The result arrives as
        /// a read-only list that callers cannot modify through this type.
        /// </summary>
        [Post("/api/v3/service/history?lang={language}")]
        Task<IReadOnlyList<History>> GetHistory([Body] GetHistoryRequest request, string language, [Header("authToken")] string cUID);

        [Get("/api/v3/service/services?lang={language}")]
        Task<IReadOnlyList<Service>> GetServices(string language, [Header("authToken")] string cUID);

        [Get("/api/v3/service/caps?lang={language}")]
        Task<IReadOnlyList<Cap>> GetCaps(string language, [Header("authToken")] string cUID);


        /// <summary>
        /// serviceId fills the path segment and the body carries the rest of the selection. The
        /// order of arguments in the signature does not matter, because Refit binds placeholders by
        /// name.
        /// </summary>
        [Post("/api/v3/service/services/{serviceId}?lang={language}")]
        Task<IReadOnlyList<MediumWithPrice>> GetMediumsForService([Body] GetMediumsForServiceRequest request, string language, int serviceId, [Header("authToken")] string cUID);

        /// <summary>
        /// Extends the GetMediumsForService route with a mediumId segment. For serviceId 5 and
        /// mediumId 12 the request goes to /api/v3/service/services/5/12 with lang in the query.
        /// </summary>
        [Post("/api/v3/service/services/{serviceId}/{mediumId}?lang={language}")]
        Task BuyTariff([Body] BuyTariffRequest request, int serviceId, int mediumId, string language, [Header("authToken")] string cUID);

        [Get("/api/v3/service/listnotice?lang={language}")]
        Task<IReadOnlyList<NoticeRequest>> Listnotice(string language, [Header("authToken")] string cUID);

        [Post("/api/v3/service/setnotice?lang={language}")]
        Task SetNotice([Body] NoticeRequest request, string language, [Header("authToken")] string cUID);

        /// <summary>
        /// The ticketId argument is sent under the query name operationId. isDeferred is an int
        /// rather than a bool, so it reaches the server as its integer text.
        /// </summary>
        [Get("/api/v3/service/getticket?operationId={ticketId}&isDeferred={isDeferred}&lang={language}")]
        Task<TicketInfo> GetTicket(int ticketId, int isDeferred, string language, [Header("authToken")] string cUID);

        /// <summary>
        /// serviceId is a path segment after listseasonpass, while the language stays in the query.
        /// </summary>
        [Get("/api/v3/service/listseasonpass/{serviceId}?lang={language}")]
        Task<IReadOnlyList<Tariff>> GetTariffs(string language, int serviceId, [Header("authToken")] string cUID);

        /// <summary>
        /// With a string result Refit returns the raw response body without deserializing it, so
        /// any quoting or format in the value is left to the caller.
        /// </summary>
        [Get("/api/v3/service/GetSettingsParam?paramName={paramName}&lang={language}")]
        Task<string> GetSettingsParam(string paramName, string language, [Header("authToken")] string cUID);

        [Get("/api/v3/service/privileges?mediumId={mediumId}&lang={language}")]
        Task<IReadOnlyList<Priv>> GetPrivileges(int mediumId, string language, [Header("authToken")] string cUID);

        /// <summary>
        /// privilegeCategoryId has no placeholder in the route, so Refit appends it as a query
        /// parameter. For mediumId 7 and category 3 the URL becomes
        /// /api/v3/service/mediums/7/privCategoryId?lang=…&amp;privilegeCategoryId=3.
        /// </summary>
        [Put("/api/v3/service/mediums/{mediumId}/privCategoryId?lang={language}")]
        Task UpdatePrivelege(int mediumId, int privilegeCategoryId, string language, [Header("authToken")] string cUID);

        [Get("/api/v3/service/GetPayLimitMessage?lang={language}")]
        Task<GetPayLimitMessageResponse> GetPayLimitMessage(string language, [Header("authToken")] string cUID);

        /// <summary>
        /// SetStokenNew and SetStokenReplace return the same response type, so callers can handle
        /// both outcomes with one code path.
        /// </summary>
        [Post("/api/v3/service/SetStokenNew?lang={language}")]
        Task<SetStokenNewResponse> SetStokenNew([Body] SetStokenNewRequest request, string language, [Header("authToken")] string cUID);

        [Post("/api/v3/service/SetStokenReplace?lang={language}")]
        Task<SetStokenNewResponse> SetStokenReplace([Body] SetStokenReplaceRequest request, string language, [Header("authToken")] string cUID);

        [Get("/api/v3/service/ListSettings?lang={language}")]
        Task<IReadOnlyList<ListSettingsResponse>> ListSettings(string language, [Header("authToken")] string cUID);

        [Post("/api/v3/service/SetTicketId?lang={language}")]
        Task SetTicketId([Body] SetTicketIdRequest request, string language, [Header("authToken")] string cUID);

        /// <summary>
        /// This lookup and the three after it take no authToken parameter, so they can be called
        /// before any session token exists.
        /// </summary>
        [Get("/api/v3/service/ListTicketAvlId?lang={language}")]
        Task<IReadOnlyList<ListTicketAvlIdResponse>> ListTicketAvlId(string language);

        [Get("/api/v3/service/listidtype?lang={language}")]
        Task<IReadOnlyList<MediumType>> ListIdType(string language);

        [Get("/api/v3/service/listprivcateg?lang={language}")]
        Task<IReadOnlyList<Priv>> ListPrivCateg(string language);

        /// <summary>
        /// appType is fixed at 2 inside the template, whereas PaymentMethods takes it as an
        /// argument. The string result is the raw response body.
        /// </summary>
        [Get("/api/v3/service/tariffsurls?appType=2&regionId={regionId}&lang={language}")]
        Task<string> TariffsUrls(int regionId, string language);

        [Get("/api/v3/service/listidtypetoadd?lang={language}")]
        Task<IReadOnlyList<GetMediumTypesToAddResult>> GetMediumTypesToAdd(string language, [Header("authToken")] string cUID);

        /// <summary>
        /// The route segment is just "id", and the token decides whose mediums come back.
        /// </summary>
        [Get("/api/v3/service/id?lang={language}")]
        Task<IReadOnlyList<Medium>> GetMediums(string language, [Header("authToken")] string cUID);

        /// <summary>
        /// mediumId is a path segment, so each medium's tickets need a separate call.
        /// </summary>
        [Get("/api/v3/service/tickets/{mediumId}?lang={language}")]
        Task<IReadOnlyList<Ticket>> GetTickets(string language, int mediumId, [Header("authToken")] string cUID);

        [Post("/api/v3/service/addid?lang={language}")]
        Task<AddIdResponse> AddId([Body] AddIdRequest request, string language, [Header("authToken")] string cUID);

        [Post("/api/v3/service/addidbyuid?lang={language}")]
        Task<AddIdByUidResponse> AddIdByUid([Body] AddIdByUidRequest request, string language, [Header("authToken")] string cUID);

        /// <summary>
        /// DELETE with the medium in the path and no body; success is shown only by the absence of
        /// an exception.
        /// </summary>
        [Delete("/api/v3/service/removeid/{mediumId}?lang={language}")]
        Task Removeid(int mediumId, string language, [Header("authToken")] string cUID);

        [Post("/api/v3/service/SetMediumName?lang={language}")]
        Task SetMediumName([Body] SetMediumNameRequest request, string language, [Header("authToken")] string cUID);

        [Post("/api/v3/service/dopayment?lang={language}")]
        Task<PaymentResponse> DoPayment([Body] DoPaymentRequest request, string language, [Header("authToken")] string cUID);

        /// <summary>
        /// Unlike TariffsUrls, the appType value here comes from the caller and is sent in the
        /// query.
        /// </summary>
        [Get("/api/v3/service/paymentmethods?appType={appType}&lang={language}")]
        Task<IReadOnlyList<PaymentMethodsResponse>> PaymentMethods(int appType, string language, [Header("authToken")] string cUID);

        /// <summary>
        /// Shares PaymentResponse with DoPayment, so both payment paths can be read the same way.
        /// </summary>
        [Post("/api/v3/service/addApplePayId?lang={language}")]
        Task<PaymentResponse> AddApplePayId([Body] ApplePaymentData request, string language, [Header("authToken")] string cUID);

        [Post("/api/v3/service/setfeedback?lang={language}")]
        Task SetFeedback([Body] SetFeedbackRequest request, string language, [Header("authToken")] string cUID);

        /// <summary>
        /// operationId is the only key in the query besides lang, so feedback is looked up per
        /// operation.
        /// </summary>
        [Get("/api/v3/service/getfeedback?operationId={operationId}&lang={language}")]
        Task<GetFeedbackResponse> GetFeedback(int operationId, string language, [Header("authToken")] string cUID);

        /// <summary>
        /// The response body is read as a long, the only numeric result in this interface.
        /// </summary>
        [Post("/api/v3/service/issues?lang={language}")]
        Task<long> Issues([Body] IssuesRequest request, string language, [Header("authToken")] string cUID);

        [Post("/api/v3/service/issuefiles?lang={language}")]
        Task IssueFiles([Body] IssueFilesRequest request, string language, [Header("authToken")] string cUID);

        [Get("/api/v3/service/subjects?lang={language}")]
        Task<IReadOnlyList<SubjectsResponse>> Subjects(string language, [Header("authToken")] string cUID);

        /// <summary>
        /// DeviceId sends the id in the query with PUT, while DeviceIdExt posts a body to the same
        /// path. The two differ only in verb and in where the data travels.
        /// </summary>
        [Put("/api/v3/service/deviceid?deviceId={deviceId}&lang={language}")]
        Task DeviceId(string deviceId, string language, [Header("authToken")] string cUID);

        [Post("/api/v3/service/deviceid?lang={language}")]
        Task DeviceIdExt([Body] DeviceIdExtRequest request, string language, [Header("authToken")] string cUID);

        /// <summary>
        /// A GET with no input beyond the token, yet it returns a LinkCardResponse the caller must
        /// inspect.
        /// </summary>
        [Get("/api/v3/service/linkCard?lang={language}")]
        Task<LinkCardResponse> LinkCard(string language, [Header("authToken")] string cUID);

        [Get("/api/v3/service/unlinkCard?lang={language}")]
        Task UnlinkCard(string language, [Header("authToken")] string cUID);

        [Get("/api/v3/service/addAutopayment?lang={language}")]
        Task AddAutopayment(string language, [Header("authToken")] string cUID);

        [Get("/api/v3/service/removeAutopayment?lang={language}")]
        Task RemoveAutopayment(string language, [Header("authToken")] string cUID);

        /// <summary>
        /// Returns nothing; the parameters go out with the POST, and GetAutopayData below reads the
        /// stored state back.
        /// </summary>
        [Post("/api/v3/service/setAutopayParams?lang={language}")]
        Task SetAutopayParams(AutopayParams autopayParams, string language, [Header("authToken")] string cUID);

        [Get("/api/v3/service/getAutopayData?lang={language}")]
        Task<AutopayData> GetAutopayData(string language, [Header("authToken")] string cUID);

        [Get("/api/v3/service/getPsFlags?lang={language}")]
        Task<GetPsFlagsResult> GetPsFlags(string language, [Header("authToken")] string cUID);

        /// <summary>
        /// AddBasket and AddBasketPurchase both return a list of strings from a posted request.
        /// </summary>
        [Post("/api/v3/service/AddBasket?lang={language}")]
        Task<IReadOnlyList<string>> AddBasket([Body] AddBasketRequest request, string language, [Header("authToken")] string cUID);

        [Get("/api/v3/service/ListTicketFlat?srvId={srvId}&lang={language}")]
        Task<IReadOnlyList<ListTicketFlatResponse>> ListTicketFlat(int srvId, string language, [Header("authToken")] string cUID);

        [Get("/api/v3/service/ListTicketRoutes?srvId={srvId}&lang={language}")]
        Task<IReadOnlyList<ListTicketRoutesResponse>> ListTicketRoutes(int srvId, string language, [Header("authToken")] string cUID);

        [Get("/api/v3/service/ListSdStops?sdId={sdId}&lang={language}")]
        Task<IReadOnlyList<ListSdStopsResponse>> ListSdStops(int sdId, string language, [Header("authToken")] string cUID);

        /// <summary>
        /// bskId is sent in the query; ListBasketSources uses the same key for the same basket.
        /// </summary>
        [Get("/api/v3/service/ListBasketItem?bskId={bskId}&lang={language}")]
        Task<IReadOnlyList<ListBasketItemResponse>> ListBasketItem(int bskId, string language, [Header("authToken")] string cUID);

        [Get("/api/v3/service/ListBasketSources?bskId={bskId}&lang={language}")]
        Task<IReadOnlyList<ListBasketSourcesResponse>> ListBasketSources(int bskId, string language, [Header("authToken")] string cUID);

        [Post("/api/v3/service/ListTicketId?lang={language}")]
        Task<IReadOnlyList<ListTicketIdResponse>> ListTicketId([Body] TicketIdRequest request, string language, [Header("authToken")] string cUID);

        /// <summary>
        /// POST with no body parameter; ListTariffTicket below has the same shape and result type.
        /// </summary>
        [Post("/api/v3/service/ListTariffPass?lang={language}")]
        Task<ListTariff> ListTariffPass(string language, [Header("authToken")] string cUID);

        [Post("/api/v3/service/ListTariffTicket?lang={language}")]
        Task<ListTariff> ListTariffTicket(string language, [Header("authToken")] string cUID);

        [Get("/api/v3/service/ApAdGet?lang={language}")]
        Task<ApAdGetResponse> ApAdGet(string language, [Header("authToken")] string cUID);

        /// <summary>
        /// id is a string in the query, not an int, so it is sent as given.
        /// </summary>
        [Get("/api/v3/service/ApAdBnrGet?id={id}&lang={language}")]
        Task<ApAdBnrGetResponse> ApAdBnrGet(string id, string language, [Header("authToken")] string cUID);

        [Get("/api/v3/service/ApDesignGet?lang={language}")]
        Task<ApDesignGetResponse> ApDesignGet(string language, [Header("authToken")] string cUID);

        [Get("/api/v3/service/ApDesignAtGet?id={id}&lang={language}")]
        Task<ApDesignAtGetResponse> ApDesignAtGet(string id, string language, [Header("authToken")] string cUID);

        [Get("/api/v3/service/ApVersionGet?lang={language}")]
        Task<ApVersionGetResponse> ApVersionGet(string language, [Header("authToken")] string cUID);

        [Get("/api/v3/service/ApDataGet?id={id}&lang={language}")]
        Task<IReadOnlyList<ApDataGetResponse>> ApDataGet(string id, string language, [Header("authToken")] string cUID);

        [Post("/api/v3/service/AddCouponPayment?lang={language}")]
        Task AddCouponPayment([Body] AddCouponPaymentRequest request, string language, [Header("authToken")] string cUID);

        /// <summary>
        /// All four values travel in the query, so this GET has no body. The decimal sum is
        /// formatted into text by Refit.
        /// </summary>
        [Get("/api/v3/service/GetCouponDiscount?cpnNo={cpnNo}&sum={sum}&basketExtId={basketExtId}&lang={language}")]
        Task<GetCouponDiscountResponse> GetCouponDiscount(string cpnNo, decimal sum, string basketExtId, string language, [Header("authToken")] string cUID);

        [Post("/api/v3/service/SetCouponFree?lang={language}")]
        Task SetCouponFree([Body] SetCouponFreeRequest request, string language, [Header("authToken")] string cUID);

        /// <summary>
        /// Here cUID is a path segment rather than the authToken header. The HttpContent result
        /// leaves reading the receipt bytes and its content type to the caller. For trnId 42 the
        /// request is /api/v3/service/GetReceipt/{cUID}?trnId=42 with lang added.
        /// </summary>
        [Get("/api/v3/service/GetReceipt/{cUID}?trnId={trnId}&lang={language}")]
        Task<HttpContent> GetReceipt(int trnId, string language, string cUID);

        [Get("/api/v3/service/ListPrivDoctypes?privId={privId}&lang={language}")]
        Task<IReadOnlyList<ListPrivDoctypesResponse>> ListPrivDoctypes(int privId, string language, [Header("authToken")] string cUID);

        /// <summary>
        /// SetClientPriv and SetIdPriv below post separate request types to separate routes.
        /// </summary>
        [Post("/api/v3/service/SetClientPriv?lang={language}")]
        Task SetClientPriv([Body] SetClientPrivRequest request, string language, [Header("authToken")] string cUID);

        [Post("/api/v3/service/SetIdPriv?lang={language}")]
        Task SetIdPriv([Body] SetIdPrivRequest request, string language, [Header("authToken")] string cUID);

        /// <summary>
        /// deviceId is a plain query value here, unlike the PUT and POST device calls above.
        /// </summary>
        [Get("/api/v3/service/ListPushHistory?deviceId={deviceId}&lang={language}")]
        Task<IReadOnlyList<ListPushHistoryResponse>> ListPushHistory(string deviceId, string language, [Header("authToken")] string cUID);

        [Get("/api/v3/service/ListVehType?lang={language}")]
        Task<IReadOnlyList<ListVehTypeResponse>> ListVehType(string language, [Header("authToken")] string cUID);

        [Post("/api/v3/service/AddVehicle?lang={language}")]
        Task<AddVehicleResponse> AddVehicle([Body] AddVehicleRequest request, string language, [Header("authToken")] string cUID);

        [Get("/api/v3/service/ListVehicle?lang={language}")]
        Task<IReadOnlyList<ListVehicleResponse>> ListVehicle(string language, [Header("authToken")] string cUID);

        /// <summary>
        /// DELETE whose key vehId travels in the query, not the path as in Removeid.
        /// </summary>
        [Delete("/api/v3/service/RemoveVehicle?vehId={vehId}&lang={language}")]
        Task RemoveVehicle(int vehId, string language, [Header("authToken")] string cUID);

        /// <summary>
        /// Returns AddParkingResponse, while closing and prolonging return nothing and signal
        /// failure only through exceptions.
        /// </summary>
        [Post("/api/v3/service/AddParking?lang={language}")]
        Task<AddParkingResponse> AddParking([Body] AddParkingRequest request, string language, [Header("authToken")] string cUID);

        [Post("/api/v3/service/SetParkingClose?lang={language}")]
        Task SetParkingClose([Body] SetParkingCloseRequest request, string language, [Header("authToken")] string cUID);

        [Post("/api/v3/service/SetParkingProlong?lang={language}")]
        Task SetParkingProlong([Body] SetParkingProlongRequest request, string language, [Header("authToken")] string cUID);

        [Get("/api/v3/service/ListParking?lang={language}")]
        Task<IReadOnlyList<ListParkingResponse>> ListParking(string language, [Header("authToken")] string cUID);

        [Get("/api/v3/service/ListParkingPermit?lang={language}")]
        Task<IReadOnlyList<ListParkingPermitResponse>> ListParkingPermit(string language, [Header("authToken")] string cUID);

        /// <summary>
        /// vehId, parkCode and duration have no placeholders, so Refit adds them as query
        /// parameters after lang. For example, vehId 4, parkCode A1 and duration 60 give
        /// ?lang=…&amp;vehId=4&amp;parkCode=A1&amp;duration=60.
        /// </summary>
        [Get("/api/v3/service/GetParkingPrice?lang={language}")]
        Task<GetParkingPriceResponse> GetParkingPrice(int vehId, string parkCode, int duration, string language, [Header("authToken")] string cUID);

        /// <summary>
        /// prkId and duration are likewise appended to the query, and the result reuses the
        /// GetParkingPriceResponse type.
        /// </summary>
        [Get("/api/v3/service/GetParkingProlongPrice?lang={language}")]
        Task<GetParkingPriceResponse> GetParkingProlongPrice(int prkId, int duration, string language, [Header("authToken")] string cUID);

        [Get("/api/v3/service/ListSrvLines?srvId={srvId}&lang={language}")]
        Task<IReadOnlyList<ListSrvLinesResponse>> ListSrvLines(int srvId, string language, [Header("authToken")] string cUID);

        /// <summary>
        /// pgId goes in the query; the route has no path placeholder.
        /// </summary>
        [Get("/api/v3/service/ListLineStops?pgId={pgId}&lang={language}")]
        Task<IReadOnlyList<ListLineStopsResponse>> ListLineStops(int pgId, string language, [Header("authToken")] string cUID);

        [Post("/api/v3/service/AddBasketPurchase?lang={language}")]
        Task<IReadOnlyList<string>> AddBasketPurchase([Body] AddBasketPurchaseRequest request, string language, [Header("authToken")] string cUID);

        [Get("/api/v3/service/ListTicketTotal?lang={language}")]
        Task<IReadOnlyList<ListTicketTotalResponse>> ListTicketTotal(string language, [Header("authToken")] string cUID);

        /// <summary>
        /// HandoverTicket and HandoverTicketEmail post different request types and return no
        /// payload.
        /// </summary>
        [Post("/api/v3/service/HandoverTicket?lang={language}")]
        Task HandoverTicket([Body] HandoverTicketRequest request, string language, [Header("authToken")] string cUID);

        [Post("/api/v3/service/HandoverTicketEmail?lang={language}")]
        Task HandoverTicketEmail([Body] HandoverTicketEmailRequest request, string language, [Header("authToken")] string cUID);

        [Get("/api/v3/service/ListClientBs?lang={language}")]
        Task<IReadOnlyList<ListClientBsResponse>> ListClientBs(string language, [Header("authToken")] string cUID);

        [Post("/api/v3/service/SetBsId?lang={language}")]
        Task SetBsId([Body] SetBsIdRequest request, string language, [Header("authToken")] string cUID);

        [Get("/api/v3/service/ListServiceTickets?lang={language}")]
        Task<IReadOnlyList<ListServiceTicketsResponse>> ListServiceTickets(string language, [Header("authToken")] string cUID);

        [Get("/api/v3/service/ListBonusFunds?lang={language}")]
        Task<IReadOnlyList<ListBonusFundsResponse>> ListBonusFunds(string language, [Header("authToken")] string cUID);

        /// <summary>
        /// POST so the filter can travel as a body, even though the call only reads a list.
        /// </summary>
        [Post("/api/v3/service/ListAvailTickets?lang={language}")]
        Task<IReadOnlyList<ListAvailTicketsResponse>> ListAvailTickets([Body] ListAvailTicketsRequest request, string language, [Header("authToken")] string cUID);

        [Post("/api/v3/service/ActivateTicket?lang={language}")]
        Task ActivateTicket([Body] ActivateTicketRequest request, string language, [Header("authToken")] string cUID);

        /// <summary>
        /// Lists purchase sources for the token's user with no other input than the language.
        /// </summary>
        [Get("/api/v3/service/ListPurchaseSource?lang={language}")]
        Task<IReadOnlyList<ListPurchaseSourceResponse>> ListPurchaseSource(string language, [Header("authToken")] string cUID);
    }
}
