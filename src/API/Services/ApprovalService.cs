/*
 * Wraps the booking API calls for reviewing remote-work approval requests: loading upcoming ones,
 * approving or rejecting a batch, counting waiting ones dated up to today, and asking whether any
 * were approved before. Every method turns exceptions into a popup and a fallback return value
 * (null, false or -1) instead of throwing, so callers check the return value rather than catching.
 * LoadApprovalOdataAsync and ApproveOrRejectRequest_T raise RequestsAreLoading for the call and
 * lower it on every exit path, while the other two leave it alone.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using GarreRex.API.DataModels.Common;
using GarreRex.API.DataModels.Requests;
using GarreRex.API.DataModels.Requests.T;
using GarreRex.API.Services.Interfaces;
using GarreRex.APP.DataModels.Enums;
using GarreRex.Exceptions;
using GarreRex.Resources;
using GarreRex.Utils;

namespace GarreRex.API.Services
{
    public partial class ApprovalService : ObservableObject, IApprovalService
    {
        private readonly ExternalHttpClient _httpClient;

        /// <summary>
        /// The toolkit generates a public RequestsAreLoading property with change notification from
        /// this field, which is why the class is partial; the methods assign the property so bound
        /// views update.
        /// </summary>
        [ObservableProperty]
        private bool requestsAreLoading = false;

        public ApprovalService(ExternalHttpClient httpClient)
        {
            _httpClient = httpClient;
        }

        public async Task<List<RemotesTWithUserInfo>> LoadApprovalOdataAsync()
        {
            RequestsAreLoading = true;
            try
            {
                // Sorts by dateFrom and filters from today's local midnight, written in the
                // sortable "s" pattern (yyyy-MM-ddTHH:mm:ss) with Z appended. A null response
                // makes ToList throw, which lands in the general catch and yields null.
                var result = await _httpClient.Get<RemotesTWithUserInfo[]>("odata/RemotesApproval?$orderby=dateFrom&filter=(DateFrom ge " + DateTime.Today.ToString("s") + "Z)", ApiType.BookingAPI);
                var ret = result.ToList();
                RequestsAreLoading = false;
                return ret;
            }
            catch (BusinessLayerException ex)
            {
                // The specific catches must come before the Exception catch, since C# rejects a
                // catch that follows one for a base type; each picks its own localized popup
                // title.
                await MessagePopup.ShowOkMessage(localization.apiResponseError, ex.Message);
                RequestsAreLoading = false;
            }
            catch (CommunicationException ex)
            {
                await MessagePopup.ShowOkMessage(localization.CommunicationError, ex.Message);
                RequestsAreLoading = false;
            }
            catch (UnauthorizedAccessException ex)
            {
                await MessagePopup.ShowOkMessage("", ex.Message);
                RequestsAreLoading = false;
            }
            catch (Exception ex)
            {
                await MessagePopup.ShowOkMessage(localization.unexpectedError, ex.Message);
                RequestsAreLoading = false;
            }
            // Reached only after a caught exception, so null means the load failed, whereas an
            // empty list means no matching requests.
            return null;
        }

        public async Task<bool> ApproveOrRejectRequest_T(bool approve, RequestSimpleInputDto[] reqs)
        {
            // All requests in reqs are resolved with the same category and status: approve true
            // maps to approved, false to rejected.
            var approval = new RequestInputDto()
            {
                Data = reqs,
                ApprovalCategoryId = ApprovalCategories.APPROVAL_CATEGORY_REMOTE_WORK,
                ApprovalStatusId = approve? ApprovalStatusType.APPROVAL_STATUS_TYPE_APPROVED : ApprovalStatusType.APPROVAL_STATUS_TYPE_REJECTED
            };
            RequestsAreLoading = true;
            try
            {
                var result = await _httpClient.Post<ResultInfoDto>("ApprovalT/resolveApproval", approval, ApiType.BookingAPI);

                // Cleared before inspecting the result so the flag drops even when the server
                // reports a failure.
                RequestsAreLoading = false;
                if (result.Result == API.DataModels.Enums.ResultInfoEnum.SUCCESS)
                {
                    return true;
                }
                else
                {
                    // A non-success result shows the server's messages one per line and returns
                    // false, the same value a thrown error gives.
                    await MessagePopup.ShowOkMessage(localization.apiResponseError, string.Join("\n", result.Messages));
                    return false;
                }
            }
            catch (BusinessLayerException ex)
            {
                await MessagePopup.ShowOkMessage(localization.apiResponseError, ex.Message);
                RequestsAreLoading = false;
                return false;
            }
            catch (CommunicationException ex)
            {
                await MessagePopup.ShowOkMessage(localization.CommunicationError, ex.Message);
                RequestsAreLoading = false;
                return false;
            }
            catch (UnauthorizedAccessException ex)
            {
                await MessagePopup.ShowOkMessage("", ex.Message);
                RequestsAreLoading = false;
                return false;
            }
            catch (Exception ex)
            {
                await MessagePopup.ShowOkMessage(localization.unexpectedError, ex.Message);
                RequestsAreLoading = false;
                return false;
            }
        }

        public async Task<int> CountOfWaitingInPast()
        {
            try
            {
                // Asks for waiting requests whose dateFrom is on or before today's midnight; the
                // count is the length of the returned array.
                var result = await _httpClient.Get<RemotesTWithUserInfo[]>("odata/RemotesApproval?filter=(approvalStatusId eq 'APPROVAL_STATUS_TYPE_WAITING') and (dateFrom le " + DateTime.Today.ToString("s") + "Z) & count=true", ApiType.BookingAPI);

                // -1 on failure lets callers tell an error from zero waiting requests; a null
                // array throws in Count and also ends as -1.
                return result.Count();
            }
            catch (BusinessLayerException ex)
            {
                await MessagePopup.ShowOkMessage(localization.apiResponseError, ex.Message);
                return -1;
            }
            catch (CommunicationException ex)
            {
                await MessagePopup.ShowOkMessage(localization.CommunicationError, ex.Message);
                return -1;
            }
            catch (UnauthorizedAccessException ex)
            {
                await MessagePopup.ShowOkMessage("", ex.Message);
                return -1;
            }
            catch (Exception ex)
            {
                await MessagePopup.ShowOkMessage(localization.unexpectedError, ex.Message);
                return -1;
            }
        }

        public async Task<bool> ApprovedInPast()
        {
            try
            {
                // The category goes in the query string and the POST body is null; the server's
                // boolean is returned as is, so false here looks the same as a handled failure.
                var url = $"ApprovalT/approvedInPast?approvalCategoryId={ApprovalCategories.APPROVAL_CATEGORY_REMOTE_WORK}";
                return await _httpClient.Post<bool>(url, null, ApiType.BookingAPI);
            }
            catch (BusinessLayerException ex)
            {
                await MessagePopup.ShowOkMessage(localization.apiResponseError, ex.Message);
                return false;
            }
            catch (CommunicationException ex)
            {
                await MessagePopup.ShowOkMessage(localization.CommunicationError, ex.Message);
                return false;
            }
            catch (UnauthorizedAccessException ex)
            {
                await MessagePopup.ShowOkMessage("", ex.Message);
                return false;
            }
            catch (Exception ex)
            {
                await MessagePopup.ShowOkMessage(localization.unexpectedError, ex.Message);
                return false;
            }
        }
    }
}
