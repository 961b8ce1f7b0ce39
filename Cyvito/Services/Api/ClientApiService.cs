/*
 * Wraps the client-side remote API used by the app. It turns app-level arguments into request
 * objects and forwards each call with the current language and, for most calls, the signed-in
 * client's id. Every method except GetReceiptUrl first goes through GetService, which returns null
 * for login types other than Registered and TicketRecharge and attempts a login when the app is
 * not yet authorized; the client id is read after that step. Some reads go through CacheService
 * with one of the inherited expiration values _expirationInstant, _expirationMax or
 * _expirationDefault, sometimes with an extra key such as an id or parameter name. A few methods
 * turn results into app state (the setting flags on App) or reduce a response to a single field.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Cyvito.ApiClient.Abstract;
using Cyvito.ApiModel.Client;
using Cyvito.ApiModel.Client.Parking;
using Newtonsoft.Json.Linq;
using Xamarin.Essentials;

namespace Cyvito.Services.Api
{
    /// <summary>
    /// Holds no state of its own. Each call reads the login type, client id, language and API
    /// client from App at call time, so changes to those apply from the next call.
    /// </summary>
    public class ClientApiService : BaseApiService
    {
        /// <summary>
        /// Re-read on every access rather than stored, so it reflects whatever RoamingData holds at
        /// that moment, and it is null when RoamingData is null. Arguments are evaluated only after
        /// GetService has finished. A client id set by the login attempt inside GetService is
        /// therefore already seen by the call it belongs to.
        /// </summary>
        private string _authToken => App.Auth.RoamingData?.ClientId;

        /// <summary>
        /// This is the pattern most methods follow. The inner await runs GetService, then the
        /// arguments including App.Lang and _authToken are evaluated, then the API task is awaited
        /// and its result returned unchanged.
        /// </summary>
        public async Task<IReadOnlyList<ListSrvLinesResponse>> ListSrvLines(int srvId)
        {
            return await (await GetService())?.ListSrvLines(srvId, App.Lang, _authToken);
        }

        public async Task<IReadOnlyList<ListLineStopsResponse>> ListLineStops(int pgId)
        {
            return await (await GetService())?.ListLineStops(pgId, App.Lang, _authToken);
        }

        public async Task<IReadOnlyList<string>> AddBasketPurchase(AddBasketPurchaseRequest request)
        {
            return await (await GetService())?.AddBasketPurchase(request, App.Lang, _authToken);
        }

        public async Task<IReadOnlyList<ListTicketTotalResponse>> ListTicketTotal()
        {
            var service = await GetService();
            // GetService is awaited before the cache lookup, so the login check and any login
            // attempt happen even when a cached value ends up being returned. The delegate
            // captures the service and reads _authToken only when the cache actually invokes it.
            return await CacheService.GetWithCacheAsync<IReadOnlyList<ListTicketTotalResponse>>(() => service?.ListTicketTotal(App.Lang, _authToken), _expirationInstant);
        }

        public async Task HandoverTicket(HandoverTicketRequest request)
        {
            await (await GetService())?.HandoverTicket(request, App.Lang, _authToken);
        }

        public async Task HandoverTicketEmail(HandoverTicketEmailRequest request)
        {
            await (await GetService())?.HandoverTicketEmail(request, App.Lang, _authToken);
        }

        public async Task<IReadOnlyList<ListClientBsResponse>> ListClientBs()
        {
            var service = await GetService();
            return await CacheService.GetWithCacheAsync<IReadOnlyList<ListClientBsResponse>>(() => service?.ListClientBs(App.Lang, _authToken), _expirationInstant);
        }

        public async Task SetBsId(SetBsIdRequest request)
        {
            await (await GetService())?.SetBsId(request, App.Lang, _authToken);
        }

        public async Task<IReadOnlyList<ListServiceTicketsResponse>> ListServiceTickets()
        {
            return await (await GetService())?.ListServiceTickets(App.Lang, _authToken);
        }

        public async Task<IReadOnlyList<ListBonusFundsResponse>> ListBonusFunds()
        {
            return await (await GetService())?.ListBonusFunds(App.Lang, _authToken);
        }

        public async Task<IReadOnlyList<ListAvailTicketsResponse>> ListAvailTickets(ListAvailTicketsRequest request)
        {
            return await (await GetService())?.ListAvailTickets(request, App.Lang, _authToken);
        }

        public async Task ActivateTicket(int mediumId, int tktId)
        {
            // ClientUse is always true here, as in SetIdPriv. Only the medium and ticket ids vary
            // between calls.
            var request = new ActivateTicketRequest
            {
                MediumId = mediumId,
                TktId = tktId,
                ClientUse = true
            };
            await (await GetService())?.ActivateTicket(request, App.Lang, _authToken);
        }

        public async Task<IReadOnlyList<ListPurchaseSourceResponse>> ListPurchaseSource()
        {
            return await (await GetService())?.ListPurchaseSource(App.Lang, _authToken);
        }

        public async Task<IReadOnlyList<string>> AddBasket(AddBasketRequest request)
        {
            return await (await GetService())?.AddBasket(request, App.Lang, _authToken);
        }

        public async Task<IReadOnlyList<ListTicketFlatResponse>> ListTicketFlat(int srvId)
        {
            return await (await GetService())?.ListTicketFlat(srvId, App.Lang, _authToken);
        }

        public async Task<IReadOnlyList<ListTicketRoutesResponse>> ListTicketRoutes(int srvId)
        {
            return await (await GetService())?.ListTicketRoutes(srvId, App.Lang, _authToken);
        }

        public async Task<IReadOnlyList<ListSdStopsResponse>> ListSdStops(int sdId)
        {
            return await (await GetService())?.ListSdStops(sdId, App.Lang, _authToken);
        }

        public async Task<IReadOnlyList<ListBasketItemResponse>> ListBasketItem(int bskId)
        {
            return await (await GetService())?.ListBasketItem(bskId, App.Lang, _authToken);
        }

        public async Task<IReadOnlyList<ListBasketSourcesResponse>> ListBasketSources(int bskId)
        {
            return await (await GetService())?.ListBasketSources(bskId, App.Lang, _authToken);
        }

        public async Task<IReadOnlyList<ListTicketIdResponse>> ListTicketId(int trfpId, DateTime dateTime)
        {
            // The "s" pattern gives a culture-invariant year-month-day, then T, then
            // hour:minute:second, with no fraction and no offset. The server therefore gets the
            // clock value as given, whatever the DateTime's Kind.
            var request = new TicketIdRequest()
            {
                TrfpId = trfpId,
                DateTime = dateTime.ToString("s")
            };
            return await (await GetService())?.ListTicketId(request, App.Lang, _authToken);
        }

        public async Task<ListTariff> ListTariffPass()
        {
            return await (await GetService())?.ListTariffPass(App.Lang, _authToken);
        }

        public async Task<ListTariff> ListTariffTicket()
        {
            return await (await GetService())?.ListTariffTicket(App.Lang, _authToken);
        }

        public async Task<ApAdGetResponse> ApAdGet()
        {
            var service = await GetService(); 
            // The parameterless Ap* reads use _expirationInstant. The per-id reads below use
            // _expirationMax.
            return await CacheService.GetWithCacheAsync<ApAdGetResponse>(() => service?.ApAdGet(App.Lang, _authToken), _expirationInstant);
        }

        public async Task<ApAdBnrGetResponse> ApAdBnrGet(string id)
        {
            var service = await GetService();
            // The id goes to the cache call as an extra value as well as to the request itself.
            // ApDesignAtGet and ApDataGet handle their ids the same way.
            return await CacheService.GetWithCacheAsync<ApAdBnrGetResponse>(() => service?.ApAdBnrGet(id, App.Lang, _authToken), _expirationMax, new[] { id });
        }

        public async Task<ApDesignGetResponse> ApDesignGet()
        {
            var service = await GetService();
            return await CacheService.GetWithCacheAsync<ApDesignGetResponse>(() => service?.ApDesignGet(App.Lang, _authToken), _expirationInstant);
        }

        public async Task<ApDesignAtGetResponse> ApDesignAtGet(string id)
        {
            var service = await GetService();
            return await CacheService.GetWithCacheAsync<ApDesignAtGetResponse>(() => service?.ApDesignAtGet(id, App.Lang, _authToken), _expirationMax, new[] { id });
        }

        public async Task<ApVersionGetResponse> ApVersionGet()
        {
            var service = await GetService();
            return await CacheService.GetWithCacheAsync<ApVersionGetResponse>(() => service?.ApVersionGet(App.Lang, _authToken), _expirationInstant);
        }

        public async Task<IReadOnlyList<ApDataGetResponse>> ApDataGet(string id)
        {
            var service = await GetService();
            return await CacheService.GetWithCacheAsync<IReadOnlyList<ApDataGetResponse>>(() => service?.ApDataGet(id, App.Lang, _authToken), _expirationMax, new[] { id });
        }

        public async Task AddCouponPayment(string cpnNo)
        {
            // A null coupon number becomes an empty string before upper-casing, so no null reaches
            // this request. ToUpper uses the current culture; for example, "ab12" is sent as
            // "AB12". GetCouponDiscount and SetCouponFree pass their coupon number through
            // unchanged.
            var request = new AddCouponPaymentRequest
            {
                CpnNo = (cpnNo ?? "").ToUpper()
            };
            await (await GetService())?.AddCouponPayment(request, App.Lang, _authToken);
        }

        public async Task<GetCouponDiscountResponse> GetCouponDiscount(string cpnNo, decimal sum, string basketExtId)
        {
            return await (await GetService())?.GetCouponDiscount(cpnNo, sum, basketExtId, App.Lang, _authToken);
        }

        public async Task SetCouponFree(string cpnNo, string basketExtId)
        {
            var request = new SetCouponFreeRequest
            {
                CpnNo = cpnNo,
                BasketExtId = basketExtId
            };
            await (await GetService())?.SetCouponFree(request, App.Lang, _authToken);
        }

        public string GetReceiptUrl(int trnId)
        {
            // This method only builds a string. It neither calls GetService nor checks the login
            // type, so it returns a URL even when no client id is set, and in that case the path
            // segment after GetReceipt is empty. With trnId 42 the query reads ?trnId=42&lang=
            // followed by App.Lang.
            return $"{App.ApiClient.ClientApiUrl}/api/v3/service/GetReceipt/{_authToken}?trnId={trnId}&lang={App.Lang}";
        }

        public async Task<PersDataResponse> PersData()
        {
            return await (await GetService())?.PersData(App.Lang, _authToken);
        }

        public async Task Changepassword(string oldPassword, string newPassword)
        {
            // Both passwords go into one request body. Nothing is compared locally, so equal old
            // and new values are sent as they are.
            var request = new ChangepasswordRequest
            {
                OldPassword = oldPassword,
                NewPassword = newPassword
            };
            await (await GetService())?.Changepassword(request, App.Lang, _authToken);
        }

        public async Task ChangePersData(string name, string surname, string soccardnum)
        {
            var request = new ChangePersDataRequest
            {
                Name = name,
                Surname = surname,
                Soccardnum = soccardnum
            };
            await (await GetService())?.ChangePersData(request, App.Lang, _authToken);
        }

        public async Task LogOut()
        {
            try
            {
                // Any exception is swallowed, whether it comes from the API call or from the login
                // attempt in GetService. LogOut therefore completes normally whatever happens to
                // the request.
                await (await GetService())?.LogOut(App.Lang, _authToken);
            }
            catch
            {
                // ignored
            }
        }

        public async Task AddClientRemoveReq()
        {
            await (await GetService())?.AddClientRemoveReq(App.Lang, _authToken);
        }

        public async Task<string> GetClientRemoveWarning()
        {
            var r = await (await GetService())?.GetClientRemoveWarning(App.Lang, _authToken);
            // Returns null instead of throwing when the response itself is null.
            return r?.Warning;
        }

        public async Task<decimal> GetBalance()
        {
            var service = await GetService();
            var result = await CacheService.GetWithCacheAsync<BalanceResult>(() => service?.GetBalance(App.Lang, _authToken), _expirationInstant);
            // A null cached result becomes 0, so a caller cannot tell a zero balance from a
            // missing response.
            return result?.Balance ?? 0;
        }

        public async Task<string> GetBarCode()
        {
            var result = await (await GetService())?.GetBarCode(App.Lang, _authToken);
            return result.Barcode;
        }

        public async Task<IReadOnlyList<History>> GetHistory(DateTime startDate, DateTime endDate, int operationType)
        {
            var request = new GetHistoryRequest
            {
                StartDate = startDate,
                EndDate = endDate,
                OperationType = operationType
            };
            return await (await GetService())?.GetHistory(request, App.Lang, _authToken);
        }

        public async Task<IReadOnlyList<Service>> GetServices()
        {
            return await (await GetService())?.GetServices(App.Lang, _authToken);
        }

        public async Task<IReadOnlyList<Cap>> GetCaps()
        {
            return await (await GetService())?.GetCaps(App.Lang, _authToken);
        }

        public async Task<IReadOnlyList<MediumWithPrice>> GetMediumsForService(int serviceId, int year, int month)
        {
            var request = new GetMediumsForServiceRequest()
            {
                Month = month,
                Year = year
            };
            // serviceId travels as its own argument, while only the year and month go in the
            // request body.
            return await (await GetService())?.GetMediumsForService(request, App.Lang, serviceId, _authToken);
        }

        public async Task BuyTariff(int serviceId, int mediumId, int trfp_id, DateTime? fromDate)
        {
            // A null fromDate leaves FromDate null. Otherwise the date is formatted with the same
            // "s" pattern as in ListTicketId.
            var request = new BuyTariffRequest
            {
                Trfp_id = trfp_id,
                FromDate = fromDate?.ToString("s")
            };
            await (await GetService())?.BuyTariff(request, serviceId, mediumId, App.Lang, _authToken);
        }

        public async Task<IReadOnlyList<NoticeRequest>> ListNotice()
        {
            return await (await GetService())?.Listnotice(App.Lang, _authToken);
        }

        public async Task SetNotice(NoticeRequest request)
        {
            await (await GetService())?.SetNotice(request, App.Lang, _authToken);
        }

        public async Task<TicketInfo> GetTicket(int ticketId, bool isDeferred)
        {
            // The deferred flag is sent as an integer: 1 when true, 0 when false.
            return await (await GetService())?.GetTicket(ticketId, isDeferred ? 1 : 0, App.Lang, _authToken);
        }

        public async Task<IReadOnlyList<Tariff>> GetTariffs(int serviceId)
        {
            return await (await GetService())?.GetTariffs(App.Lang, serviceId, _authToken);
        }

        public async Task<string> GetSettingsParam(string paramName)
        {
            var service = await GetService();
            // paramName goes to the cache call as an extra value, alongside the delegate that
            // fetches it.
            return await CacheService.GetWithCacheAsync<string>(() => service?.GetSettingsParam(paramName, App.Lang, _authToken), _expirationInstant, new[] { paramName });
        }

        public async  Task<IReadOnlyList<Priv>> GetPrivileges(int mediumId)
        {
            return await (await GetService())?.GetPrivileges(mediumId, App.Lang, _authToken);
        }

        public async Task UpdatePrivelege(int mediumId, int privelegeCategoryId)
        {
            await (await GetService())?.UpdatePrivelege(mediumId, privelegeCategoryId, App.Lang, _authToken);
        }

        public async Task<string> GetPayLimitMessage()
        {
            var r = await (await GetService())?.GetPayLimitMessage(App.Lang, _authToken);
            return r.PayLimit;
        }

        public async Task<string> SetStokenNew(string userName)
        {
            var service = await GetService();
            var r = await service?.SetStokenNew(new SetStokenNewRequest {UserName = userName}, App.Lang, _authToken);
            // The log event is written only after the request completes without throwing. It is
            // written even when the response is null, and in that case the returned barcode is
            // null too.
            App.Log.LogEvent(LogEvent.SmartToken, new Dictionary<string, string> {{"type", "SetStokenNew"}}, "SetStokenNew");
            return r?.Barcode;
        }

        public async Task<string> SetStokenReplace(byte[] mediumSid)
        {
            var service = await GetService();
            // Same flow as SetStokenNew, but the request carries the raw medium SID bytes and the
            // log entry has its own type value.
            var r = await service?.SetStokenReplace(new SetStokenReplaceRequest {MediumSid = mediumSid}, App.Lang, _authToken);
            App.Log.LogEvent(LogEvent.SmartToken, new Dictionary<string, string> { { "type", "SetStokenReplace" } }, "SetStokenReplace");
            return r?.Barcode;
        }

        public async Task ListSettings()
        {
            var service = await GetService();
            // Returns nothing; its only effect is the three App flags set below. When the settings
            // list is null, the flags keep their previous values.
            var r = await CacheService.GetWithCacheAsync(() => service?.ListSettings(App.Lang, _authToken), _expirationDefault);
            if (r != null)
            {
                // Each flag is true only when a setting with that exact name exists and its value
                // is exactly "Y". A missing setting or any other value, including lower-case "y",
                // gives false. When a name appears more than once, FirstOrDefault takes the first
                // match.
                var clientBonusAvl = r.Where(x => x.Name == "CLIENT_BONUS_AVL").FirstOrDefault();
                App.ClientBonusAvl = (clientBonusAvl != null && clientBonusAvl.Value == "Y");

                var clientManTicketAct = r.Where(x => x.Name == "CLIENT_MAN_TICKET_ACT").FirstOrDefault();
                App.ClientManTicketAct = (clientManTicketAct != null && clientManTicketAct.Value == "Y");

                var clientSplitPayment = r.Where(x => x.Name == "CLIENT_SPLIT_PAYMENT").FirstOrDefault();
                App.ClientSplitPayment = (clientSplitPayment != null && clientSplitPayment.Value == "Y");
            }
        }

        public async Task SetTicketId(int tktId, int mediumId)
        {
            var request = new SetTicketIdRequest
            {
                TktId = tktId,
                MediumId = mediumId
            };
            await (await GetService())?.SetTicketId(request, App.Lang, _authToken);
        }

        public async Task<IReadOnlyList<ListTicketAvlIdResponse>> ListTicketAvlId()
        {
            var service = await GetService();
            // This call and the next three send no client id, only the language. GetService still
            // applies its login-type check and possible login before each of them.
            return await service?.ListTicketAvlId(App.Lang);
        }

        public async Task<IReadOnlyList<MediumType>> ListIdType()
        {
            var service = await GetService();
            var result = await CacheService.GetWithCacheAsync<IReadOnlyList<MediumType>>(() => service?.ListIdType(App.Lang), _expirationDefault);
            // Only an empty list throws. A null result passes this check, because null?.Count does
            // not equal 0, and is returned as null.
            if (result?.Count == 0)
            {
                throw new ArgumentException("roaming service returned no medium types");
            }
            return result;
        }

        public async Task<IReadOnlyList<Priv>> ListPrivCateg()
        {
            var service = await GetService();
            return await CacheService.GetWithCacheAsync<IReadOnlyList<Priv>>(() => service?.ListPrivCateg(App.Lang), _expirationDefault);
        }

        [Obsolete]
        public async Task<string> TariffsUrl(int regionId)
        {
            return await (await GetService())?.TariffsUrls(regionId, App.Lang);
        }

        public async Task<IReadOnlyList<int>> GetMediumTypesToAdd()
        {
            var r = await (await GetService())?.GetMediumTypesToAdd(App.Lang, _authToken);
            // Reduces the response to just the medium type numbers, keeping their order.
            return r.Select(x => x.Medium_type).ToList();
        }

        public async Task<IReadOnlyList<Medium>> GetMediums()
        {
            var service = await GetService();
            return await CacheService.GetWithCacheAsync<IReadOnlyList<Medium>>(() => service?.GetMediums(App.Lang, _authToken), _expirationInstant);
        }

        public async Task<IReadOnlyList<Ticket>> GetTickets(int mediumId)
        {
            return await (await GetService())?.GetTickets(App.Lang, mediumId, _authToken);
        }

        public async Task<int> AddId(int mediumType, string series, string number, DateTime? expiryDate, string name, bool dependant, string checkCode = null)
        {
            // dependant is sent as 1 or 0, and checkCode is sent as null when omitted. The caller
            // gets back only the new medium's id from the response.
            var request = new AddIdRequest
            {
                MediumType = mediumType,
                Number = number,
                ExpiryDate = expiryDate,
                Series = series,
                Name = name,
                CheckCode = checkCode,
                Dependant = dependant ? 1 : 0
            };
            var r = await (await GetService())?.AddId(request, App.Lang, _authToken);
            return r.MediumId;
        }

        public async Task<int> AddIdByUid(int mediumType, string mediumUidHex, string mediumName, bool dependant, string checkCode = null)
        {
            // Same shape as AddId, but the medium is identified by its hex UID and name instead of
            // series, number and expiry date.
            var request = new AddIdByUidRequest
            {
                MediumType = mediumType,
                MediumName = mediumName,
                MediumUidHex = mediumUidHex,
                CheckCode = checkCode,
                Dependant = dependant ? 1 : 0
            };
            var r = await (await GetService())?.AddIdByUid(request, App.Lang, _authToken);
            return r.MediumId;
        }

        public async Task Removeid(int mediumId)
        {
            await (await GetService())?.Removeid(mediumId, App.Lang, _authToken);
        }

        public async Task SetMediumName(int mediumId, string newName)
        {
            var request = new SetMediumNameRequest
            {
                MediumId = mediumId,
                Name = newName
            };
            await (await GetService())?.SetMediumName(request, App.Lang, _authToken);
        }

        public async Task<PaymentResponse> DoPayment(int amount, string paymentMethod, string phone, ApplePaymentTokenForDoPayment applePaymentData)
        {
            // The offset is taken for the current local time and sent in whole minutes. UTC+3
            // gives 180, UTC-5 gives -300, and UTC+5:30 gives 330.
            var timeZoneDiff = TimeZoneInfo.Local.GetUtcOffset(DateTime.Now);

            // ClientTime is the local clock time in the "s" pattern with no offset, so the offset
            // travels separately in ClientTz. AppType is the same value 2 that GetPaymentMethods
            // sends.
            var request = new DoPaymentRequest
            {
                Amount = amount,
                AppType = 2,
                PaymentMethod = paymentMethod,
                ClientTime = DateTime.Now.ToString("s"),
                ClientTz = (int)timeZoneDiff.TotalMinutes
            };

            // A non-empty phone takes precedence, and Apple Pay data is then ignored even if
            // supplied. With neither, AdditionalParameters is left as the request type sets it.
            if (!string.IsNullOrEmpty(phone))
            {
                // The ?? keeps any instance the request type already provides and creates one only
                // when none exists.
                request.AdditionalParameters = request.AdditionalParameters ?? new DoPaymentRequest.DoPaymentRequestAdditionalParameters();
                request.AdditionalParameters.PhoneNumber = phone;
            }
            else if (applePaymentData != null)
            {
                request.AdditionalParameters = request.AdditionalParameters ?? new DoPaymentRequest.DoPaymentRequestAdditionalParameters();
                request.AdditionalParameters.PaymentData = applePaymentData.PaymentData;
                request.AdditionalParameters.PaymentMethod = applePaymentData.PaymentMethod;
                request.AdditionalParameters.TransactionIdentifier = applePaymentData.TransactionIdentifier;
            }

            return await (await GetService())?.DoPayment(request, App.Lang, _authToken);
        }

        public async Task<IReadOnlyList<PaymentMethodsResponse>> GetPaymentMethods()
        {
            return await (await GetService())?.PaymentMethods(2, App.Lang, _authToken);
        }

        public async Task<PaymentResponse> AddApplePayId(string json)
        {
            // The JSON is parsed before GetService runs. Malformed input throws a
            // JsonReaderException, and no login attempt or request happens.
            var token = JObject.Parse(json).ToObject<ApplePaymentData>();
            return await (await GetService())?.AddApplePayId(token, App.Lang, _authToken);
        }

        public async Task SetFeedback(string comment, int operationId, int rating)
        {
            var request = new SetFeedbackRequest
            {
                Comment = comment,
                OperationId = operationId,
                Rating = rating
            };
            await (await GetService())?.SetFeedback(request, App.Lang, _authToken);
        }

        public async Task<Cyvito.ApiModel.Client.GetFeedbackResponse> GetFeedback(int operationId)
        {
            return await (await GetService())?.GetFeedback(operationId, App.Lang, _authToken);
        }

        public async Task<long> Issues(string email, string freeSubjectName, int subjectId, string issueContent, byte[] fileBlob1, byte[] fileBlob2, string phone, string region)
        {
            var request = new IssuesRequest
            {
                Email = email,
                FreeSubjectName = freeSubjectName,
                SubjectId = subjectId,
                IssueContent = issueContent,
                Phone = phone,
                Region = region
            };
            // Files stays unset unless at least one blob is given. This lets a request without
            // attachments go out with no file list built here.
            if (fileBlob1 != null || fileBlob2 != null)
            {
                request.Files = new List<IssueFilesRequest>();
            }
            if (fileBlob1 != null)
            {
                // Names follow position in the list. Two blobs give file1.jpg and file2.jpg, while
                // only the second blob gives file1.jpg. Each blob is Base64-encoded and named .jpg
                // whatever its bytes are.
                request.Files.Add(new IssueFilesRequest
                {
                    FileName = $"file{request.Files.Count + 1}.jpg",
                    FileBlob = Convert.ToBase64String(fileBlob1)
                });
            }
            if (fileBlob2 != null)
            {
                request.Files.Add(new IssueFilesRequest
                {
                    FileName = $"file{request.Files.Count + 1}.jpg",
                    FileBlob = Convert.ToBase64String(fileBlob2)
                });
            }

            return await (await GetService())?.Issues(request, App.Lang, _authToken);
        }

        public async Task<IReadOnlyList<SubjectsResponse>> GetSubjects()
        {
            return await (await GetService())?.Subjects(App.Lang, _authToken);
        }

        [Obsolete]
        public async Task SetDeviceId()
        {
            // Sends only the install id. SetDeviceIdExt sends the same id together with device,
            // app and push details.
            await (await GetService())?.DeviceId(App.Settings.InstallId, App.Lang, _authToken);
        }

        public async Task SetDeviceIdExt()
        {
            // The request is built before the connectivity check, so App.Auth.RoamingData is read
            // even when offline. A null HomeReg is sent as region 0. Platform is "fcm" on Android
            // and "apns" on every other platform.
            var request = new DeviceIdExtRequest
            {
                AppBuild = AppInfo.BuildString,
                AppVersion = AppInfo.Version.ToString(),
                Idiom = $"{DeviceInfo.Idiom}",
                Manufacturer = DeviceInfo.Manufacturer,
                Model = DeviceInfo.Model,
                OsPlatform = $"{DeviceInfo.Platform}",
                OsVersionNumber = DeviceInfo.VersionString,
                Platform = DeviceInfo.Platform == DevicePlatform.Android ? "fcm" : "apns",
                Handle = App.Settings.Handle,
                InstallationId = App.Settings.InstallId,
                RegionId = App.Auth.RoamingData.HomeReg ?? 0
            };
             // Without internet access the method returns quietly instead of failing. In that case
             // neither GetService nor the request runs.
             if (Connectivity.NetworkAccess != NetworkAccess.Internet)
             {
                 return;
             }
           await (await GetService())?.DeviceIdExt(request, App.Lang, _authToken);
        }

        public async Task<LinkCardResponse> LinkCard()
        {
            return await (await GetService())?.LinkCard(App.Lang, _authToken);
        }

        public async Task UnlinkCard()
        {
            await (await GetService())?.UnlinkCard(App.Lang, _authToken);
        }

        public async Task AddAutopayment()
        {
            await (await GetService())?.AddAutopayment(App.Lang, _authToken);
        }

        public async Task RemoveAutopayment()
        {
            await (await GetService())?.RemoveAutopayment(App.Lang, _authToken);
        }

        public async Task SetAutopayParams(decimal amount, decimal threshold)
        {
            // Amount and threshold are sent as given. Nothing here checks their signs or how the
            // two relate.
            var request = new AutopayParams
            {
                Amount = amount,
                Threshold = threshold
            };
            await (await GetService())?.SetAutopayParams(request, App.Lang, _authToken);
        }

        public async Task<AutopayData> GetAutopayData()
        {
            return await (await GetService())?.GetAutopayData(App.Lang, _authToken);
        }

        public async Task<GetPsFlagsResult> GetPsFlags()
        {
            return await (await GetService())?.GetPsFlags(App.Lang, _authToken);
        }

        public async Task<IReadOnlyList<ListPrivDoctypesResponse>> ListPrivDoctypes(int privId)
        {
            var service = await GetService();
            // privId goes to the cache call as an extra value, and this list uses
            // _expirationDefault rather than _expirationInstant.
            return await CacheService.GetWithCacheAsync<IReadOnlyList<ListPrivDoctypesResponse>>(() => service?.ListPrivDoctypes(privId, App.Lang, _authToken), _expirationDefault, new object[] { privId });
        }

        public async Task SetClientPriv(string docNum, string docSer, int? DocType, int PrivId, DateTime? validTo)
        {
            // A null or empty document number or series is sent as null, so the server never gets
            // an empty string for these fields. Non-empty values pass through unchanged.
            var request = new SetClientPrivRequest
            {
                DocNum = !string.IsNullOrEmpty(docNum) ? docNum : null,
                DocSer = !string.IsNullOrEmpty(docSer) ? docSer : null,
                DocType = DocType,
                PrivId = PrivId,
                ValidTo = validTo
            };

            await (await GetService())?.SetClientPriv(request, App.Lang, _authToken);
        }

        public async Task SetIdPriv(string docNum, string docSer, int? DocType, int PrivId, DateTime? validTo, int mediumId)
        {
            // Same mapping as SetClientPriv, plus the medium id and a ClientUse flag that is
            // always true.
            var request = new SetIdPrivRequest
            {
                ClientUse = true,
                MediumId = mediumId,
                DocNum = !string.IsNullOrEmpty(docNum) ? docNum : null,
                DocSer = !string.IsNullOrEmpty(docSer) ? docSer : null,
                DocType = DocType,
                PrivId = PrivId,
                ValidTo = validTo
            };
            await (await GetService())?.SetIdPriv(request, App.Lang, _authToken);
        }

        public async Task<IReadOnlyList<ListPushHistoryResponse>> ListPushHistory(string deviceId)
        {
            return await (await GetService())?.ListPushHistory(deviceId, App.Lang, _authToken);
        }

        public async Task<IReadOnlyList<ListVehTypeResponse>> ListVehType()
        {
            var service = await GetService();
            return await CacheService.GetWithCacheAsync<IReadOnlyList<ListVehTypeResponse>>(() => service?.ListVehType(App.Lang, _authToken), _expirationDefault);
        }

        public async Task<AddVehicleResponse> AddVehicle(string regNum, int vehType)
        {
            var request = new AddVehicleRequest
            {
                RegNum = regNum,
                VehType = vehType
            };
            return await (await GetService())?.AddVehicle(request, App.Lang, _authToken);
        }

        public async Task<IReadOnlyList<ListVehicleResponse>> ListVehicle()
        {
            return await (await GetService())?.ListVehicle(App.Lang, _authToken);
        }

        public async Task RemoveVehicle(int vehId)
        {
            await (await GetService())?.RemoveVehicle(vehId, App.Lang, _authToken);
        }

        public async Task<AddParkingResponse> AddParking(int duration, string parkCode, int vehId)
        {
            // Duration, parking code and vehicle id go together in one request body.
            // GetParkingPrice takes the same three values as separate arguments, in vehicle, code,
            // duration order.
            var request = new AddParkingRequest
            {
                Duration = duration,
                ParkCode = parkCode,
                VehId = vehId
            };
            return await (await GetService())?.AddParking(request, App.Lang, _authToken);
        }

        public async Task SetParkingClose(int prkId)
        {
            var request = new SetParkingCloseRequest
            {
                PrkId = prkId
            };
            await (await GetService())?.SetParkingClose(request, App.Lang, _authToken);
        }

        public async Task SetParkingProlong(int prkId, int duration)
        {
            // Prolonging works from an existing parking id. GetParkingProlongPrice takes the same
            // id and duration, so a caller can quote the price before extending.
            var request = new SetParkingProlongRequest
            {
                PrkId = prkId,
                Duration = duration
            };
            await (await GetService())?.SetParkingProlong(request, App.Lang, _authToken);
        }

        public async Task<IReadOnlyList<ListParkingResponse>> ListParking()
        {
            return await (await GetService())?.ListParking(App.Lang, _authToken);
        }

        public async Task<IReadOnlyList<ListParkingPermitResponse>> ListParkingPermit()
        {
            return await (await GetService())?.ListParkingPermit(App.Lang, _authToken);
        }

        public async Task<GetParkingPriceResponse> GetParkingPrice(int vehId, string parkCode, int duration)
        {
            return await (await GetService())?.GetParkingPrice(vehId, parkCode, duration, App.Lang, _authToken);
        }

        public async Task<GetParkingPriceResponse> GetParkingProlongPrice(int prkId, int duration)
        {
            return await (await GetService())?.GetParkingProlongPrice(prkId, duration, App.Lang, _authToken);
        }

        private async Task<IClientApi> GetService()
        {
            // Only Registered and TicketRecharge logins get a client. Any other login type yields
            // null without a login attempt.
            if (App.Auth.CurrentLoginType != AuthService.LoginType.Registered
                && App.Auth.CurrentLoginType != AuthService.LoginType.TicketRecharge)
            {
                return null;
            }
            // When the app is not authorized, a login is attempted and awaited, but its result is
            // not checked. The API client is returned either way, and the caller's request goes
            // ahead with whatever client id RoamingData then holds.
            if (!App.Auth.IsAppAuthorized)
            {
                await App.Auth.TryLogin();
            }
            return App.ApiClient.ClientApi;
        }
    }
}
