/*
 * Batches temporary-booking updates and releases for ad hoc requests and sends them to the
 * temporary booking service from a background timer. Callers queue requests with AddUpdateRequest
 * or AddReleaseUpdateRequest. Every 500 ms the timer runs a pass that sends waiting updates, then
 * releases outdated temporary records, then raises ProcessFinished. A sent request moves from the
 * new queue to a recheck list, and the recheck list is resent on later passes. When the service
 * refuses a request or changes its Id, a clone of the old state is queued for release, and that
 * release waits while an update for the same Id is still queued.
 */
using DevExpress.Maui.Core.Internal;
using GarreRex.API.DataModels.Requests.Enums;
using GarreRex.API.Services.Interfaces;
using GarreRex.APP.DataModels.Requests;
using GarreRex.Exceptions;

namespace GarreRex.API.Services;

public class AdHocBookingBrokerService
{
    /// <summary>
    /// Held while one request is sent, and while AddUpdateRequest replaces a queued entry, so the
    /// two never interleave.
    /// </summary>
    private readonly SemaphoreSlim _updateItemLocker = new SemaphoreSlim(1);
    /// <summary>
    /// Guards _newUpdateRequests. A timer pass holds it for its whole update phase, so
    /// AddUpdateRequest blocks until that phase ends.
    /// </summary>
    private readonly SemaphoreSlim _updateListLocker = new SemaphoreSlim(1);
    /// <summary>
    /// Guards _updateRequestsToRelease. It is held through the release phase, so no entry can be
    /// added between sending the Ids and clearing the queue.
    /// </summary>
    private readonly SemaphoreSlim _updateReleaseListLocker = new SemaphoreSlim(1);
    /// <summary>
    /// Requests already handled once. Each pass resends the ones older than the send delay. Access
    /// goes through lock on this list.
    /// </summary>
    private readonly List<UpdateAdHocRequest> _allUpdateRequests = new List<UpdateAdHocRequest>();
    /// <summary>
    /// Requests waiting for their first successful handling. An entry leaves only when
    /// processUpdateTemp(item) returns without a CommunicationException.
    /// </summary>
    private readonly List<UpdateAdHocRequest> _newUpdateRequests = new List<UpdateAdHocRequest>();
    /// <summary>
    /// Tick interval in milliseconds. Twice this value, 1000 ms, is also the minimum age before a
    /// queued request is sent.
    /// </summary>
    private readonly int _timerPeriod = 500;
    private readonly List<UpdateAdHocRequest> _updateRequestsToRelease = new List<UpdateAdHocRequest>();
    private bool _updateTempIsRunning;

    /// <summary>
    /// Looks only at requests waiting for their first send. Pending releases and the recheck list
    /// are not counted.
    /// </summary>
    public bool IsUpdateRequestsQueueEmpty
    {
        get
        {
            return !_newUpdateRequests.Any();
        }
    }


    private System.Threading.Timer _timer;
    private TimerCallback _timerCallback;

    public AdHocBookingBrokerService(ITemporaryBookingService temporaryBookingService,
        LoggingRepository loggingRepository)
    {
        _tempBookingService = temporaryBookingService;
        _loggRepo = loggingRepository;

        initBroker();
    }

    private readonly ITemporaryBookingService _tempBookingService;

    private readonly LoggingRepository _loggRepo;

    private bool _isProcessing;

    /// <summary>
    /// Stops and disposes the timer when the broker is collected, so no further pass is scheduled.
    /// </summary>
    ~AdHocBookingBrokerService()
    {
        _timer.Change(Timeout.Infinite, Timeout.Infinite);
        _timer.Dispose();
    }

    /// <summary>
    /// Raised at the end of each pass that ran, whether or not any queue had entries or a phase
    /// logged an error.
    /// </summary>
    public Action ProcessFinished { get; set; }

    private void initBroker()
    {
        // The callback ignores its state argument and starts a pass. The first tick comes after
        // 500 ms, then one every 500 ms.
        _timerCallback = (state) => { update(); };

        _timer = new System.Threading.Timer(_timerCallback, "MyTimer", TimeSpan.FromMilliseconds(_timerPeriod),
            TimeSpan.FromMilliseconds(_timerPeriod));
    }

    private void update()
    {
        // A tick that arrives while the previous pass is still running is dropped, not queued.
        if (_isProcessing)
            return;

        _isProcessing = true;
        // The timer thread returns at once and the pass runs on the thread pool. Each phase
        // catches its own exceptions, so a failing phase does not skip the flag reset at the end.
        _ = Task.Run(async () =>
        {
            await _updateListLocker.WaitAsync();
            try
            {
                if (_newUpdateRequests.Any())
                {
                    await processUpdateTemp();
                }
            }
            catch (Exception exception)
            {
                // The requests stay queued for the next pass; the failure is logged, not lost.
                _loggRepo.LogError("(broker) Update pass failed", exception);
            }
            finally
            {
                _updateListLocker.Release();
            }

            // Releases run after updates, so clones queued for release during the update phase can
            // go out in the same pass.
            await _updateReleaseListLocker.WaitAsync();
            try
            {
                if (_updateRequestsToRelease.Any())
                {
                    await processReleaseUpdateTemp();
                }
            }
            catch (Exception exception)
            {
                // The requests stay queued for the next pass; the failure is logged, not lost.
                _loggRepo.LogError("(broker) Release pass failed", exception);
            }
            finally
            {
                _updateReleaseListLocker.Release();
            }

            ProcessFinished?.Invoke();
            _isProcessing = false;
        });
    }

    /// <summary>
    /// Sends one request and writes the returned Id and error back into that request object, which
    /// the queues share. It returns normally when the request was handled, including refused ones.
    /// It throws CommunicationException when there was no response, and the caller then keeps the
    /// request queued.
    /// </summary>
    private async Task processUpdateTemp(UpdateAdHocRequest item)
    {
        // Remote and BeforeBooking requests are not sent. Returning normally still lets the caller
        // move them to the recheck list.
        if (item.Request.RequestType == RequestType.Remote || item.Request.RequestType == RequestType.BeforeBooking)
            return;

        await _updateItemLocker.WaitAsync();
        try
        {
            _loggRepo.LogInfo($"(broker) Update Temp Request: {item.Request.Id ?? "N/A"} of type {item.Request.RequestType}",
                "", item.Request.Id, "", LoggingDataType.Info);

            var itemRequest = item.Request;
            var res = await _tempBookingService.UpdateTempRequest(item.Request);
            // A null result means no answer. Throwing leaves both lists unchanged, so the request
            // is retried on a later pass.
            if (res == null)
            {
                _loggRepo.LogInfo("(broker) Error onUpdateTempRequest (communication error).", "",
                    itemRequest.Id ?? "n/a", "", LoggingDataType.Error);

                throw new CommunicationException("API didn't respond don't change collections and try again later");
            }

            // On a refusal, the old state is cloned before Id and ErrorTemp are overwritten, so
            // the release targets the record under the old Id. A clone whose Id is empty is
            // ignored by AddReleaseUpdateRequest.
            if (!string.IsNullOrEmpty(res.Error))
            {
                // service responded with an error
                // clientside validations should have caught this usually
                _loggRepo.LogInfo("(broker) Error onUpdateTempRequest (Starting request for release).", "",
                    itemRequest.Id, res.Error ?? "", LoggingDataType.Error);
                await Task.Run( () =>
                {
                    var oldRequest = item.Request.Clone() as AdHocRequestDo;
                    AddReleaseUpdateRequest(oldRequest);

                    itemRequest.Id = res.Id;
                    itemRequest.ErrorTemp = res.Error;
                });

                return;
            }

            // Accepted: an error left from an earlier refusal no longer holds.
            itemRequest.ErrorTemp = string.Empty;

            // Example: a New request sent with a null Id that comes back with an Id simply takes
            // that Id.
            if (itemRequest.Id != res.Id && string.IsNullOrEmpty(res.Error))
            {
                if (itemRequest.State == AdHocRequestState.New)
                {
                    // not confirmed requests should only create ID for new requests and replace it for temp update
                    _loggRepo.LogInfo(
                        $"(broker) Temp request {itemRequest.Id ?? "N/A"} replaced with {res.Id ?? "N/A"}  of type {item.Request.RequestType}",
                        "", res.Id ?? "N/A", "", LoggingDataType.Info);
                    itemRequest.Id = res.Id;
                }
                else
                {
                    // For a request that is not New, a changed Id queues the old Id for release,
                    // and the request continues under the returned Id.
                    _loggRepo.LogInfo("(broker) Error onUpdateTempRequest ", "", itemRequest.Id,
                        "Responded Request ID is different than input one.", LoggingDataType.Error);
                    var oldRequest = itemRequest.Clone() as AdHocRequestDo;
                    if (oldRequest != null)
                    {
                        await Task.Run(() =>
                        {
                            AddReleaseUpdateRequest(oldRequest);
                        });
                    }
                    itemRequest.Id = res.Id;
                    itemRequest.ErrorTemp = string.Empty;
                }
            }
            else
                _loggRepo.LogInfo("(broker) Temp request " + (itemRequest.Id ?? "N/A") + " updated with RESULT: " +
                                  (res.Id ?? "N/A"), "", itemRequest.Id ?? "N/A", "", LoggingDataType.Info);
        }
        finally
        {
            _updateItemLocker.Release();
        }
    }

    /// <summary>
    /// One update phase, called while update() holds _updateListLocker. That lock is what keeps the
    /// unlocked Remove below consistent with AddUpdateRequest.
    /// </summary>
    private async Task processUpdateTemp()
    {
        List<UpdateAdHocRequest> allRequests;
        List<UpdateAdHocRequest> newRequests;

        lock (_allUpdateRequests)
        {
            allRequests = _allUpdateRequests.ToList();
            newRequests = _newUpdateRequests.ToList();
        }

        if (_updateTempIsRunning || newRequests.Count == 0)
        {
            await Task.Delay(0);
            return;
        }

        _updateTempIsRunning = true;
        try
        {
            _loggRepo.LogInfo($"(broker) Update Temp Request Queue: {newRequests.Count} 1st time + {allRequests.Count} recheck");

            // Only requests older than 2 × 500 ms are sent. Example: a request queued 200 ms after
            // start has an age of 300 and 800 ms at the first two ticks, so it is first sent at
            // the 1500 ms tick.
            foreach (UpdateAdHocRequest item in newRequests.Where(r => DateTime.Now - r.Time > TimeSpan.FromMilliseconds(_timerPeriod * 2)))
            {
                try
                {
                    await processUpdateTemp(item);
                    // The request is moved only after it was handled. A CommunicationException
                    // skips both the removal and the add.
                    _newUpdateRequests.Remove(item);
                    lock (_allUpdateRequests) _allUpdateRequests.Add(item);
                    _loggRepo.LogInfo("(broker) Item Temp Update " + item.Request.Id + " removed from update queue", "",
                        item.Request.Id, "", LoggingDataType.Info);
                }
                catch (CommunicationException)
                {
                    // leave this uncleared and try next time       
                }
            }

            // Each request in the recheck snapshot is sent again once it is old enough. A failure
            // leaves it where it is.
            foreach (UpdateAdHocRequest item in allRequests.Where(r =>
                         DateTime.Now - r.Time >
                         TimeSpan.FromMilliseconds(_timerPeriod * 2)))
            {
                try
                {
                    await processUpdateTemp(item);
                }
                catch (CommunicationException)
                {
                    // leave this uncleared and try next time       
                }
            }
        }
        finally
        {
            _updateTempIsRunning = false;
        }
    }


    /// <summary>
    /// Sends all queued release Ids in one call, then empties the release queue. It is called while
    /// update() holds _updateReleaseListLocker.
    /// </summary>
    private async Task processReleaseUpdateTemp()
    {
        var itemsToProcess = _updateRequestsToRelease.ToList();
        if (itemsToProcess.Count == 0)
        {
            _loggRepo.LogInfo("Release Temp record requested, but none is required. So leave process.");
            await Task.Delay(0);
            return;
        }
        await _updateListLocker.WaitAsync();
        var newIds = _newUpdateRequests.Select(a => a.Request.Id).ToList();
        _updateListLocker.Release();
        // If any queued release shares an Id with a request still in the new queue, the whole
        // batch waits for a later pass.
        var itemToRealease = _updateRequestsToRelease.Where(r => newIds.Contains(r.Request.Id)).ToList();

        if (itemToRealease.Any())
        {
            _loggRepo.LogInfo(
                $"Have to wait with releasing because still not processed {itemToRealease.Count} by temp booking.");
            return;
        }

        List<string> ids = new();

        _loggRepo.LogInfo($"Update Release Temp Requests Queue: {itemsToProcess.Count}");

        // Remote, BeforeBooking and Id-less entries are left out of the call, but they are still
        // cleared below.
        ids = _updateRequestsToRelease.Where(r => r.Request.RequestType != RequestType.Remote && r.Request.RequestType != RequestType.BeforeBooking && !String.IsNullOrEmpty(r.Request.Id) ).Select(r => r.Request.Id).ToList();

        // If this call throws, Clear is not reached, and the whole queue is retried on the next
        // pass.
        await _tempBookingService.ReleaseUpdateTempRequest(ids);

        _loggRepo.LogInfo($"Released {ids.Count} Temp Requests.");

        lock (_updateRequestsToRelease)
        {
            _loggRepo.LogInfo($"Going to clean {_updateRequestsToRelease.Count} Temp Requests in Release queue.");
            _updateRequestsToRelease?.Clear();
        }
    }

    /// <summary>
    /// Queues a request for its first send, matching entries by Id, DateFrom and PlaceId. A null
    /// item is ignored.
    /// </summary>
    public void AddUpdateRequest(AdHocRequestDo item)
    {
        if (item == null)
            return;

        // This is a blocking wait: the caller waits here while a timer pass is in its update
        // phase.
        _updateListLocker.Wait();
        try
        {
            var index = _newUpdateRequests.IndexOf(r =>
                r.Request.Id == item.Id && r.Request.DateFrom == item.DateFrom && r.Request.PlaceId == item.PlaceId);
            // A match replaces the queued entry with a fresh Time, which restarts its 1000 ms
            // wait, and drops the same key from the recheck list.
            if (index >= 0)
            {
                _updateItemLocker.Wait();
                try
                {
                    _newUpdateRequests[index] = new UpdateAdHocRequest()
                    {
                        Time = DateTime.Now,
                        Request = item
                    };

                    lock (_allUpdateRequests)
                        _allUpdateRequests.RemoveAll(r =>
                            r.Request.Id == item.Id && r.Request.DateFrom == item.DateFrom && r.Request.PlaceId == item.PlaceId);
                }
                finally
                {
                    _updateItemLocker.Release();
                }
            }
            else

                _newUpdateRequests.Add(new UpdateAdHocRequest()
                {
                    Time = DateTime.Now,
                    Request = item
                });
        }
        finally
        {
            _updateListLocker.Release();
        }

        _loggRepo.LogInfo("Item " + item.Id + " added to update queue");
    }

    /// <summary>
    /// Queues an old request state for release, keyed like AddUpdateRequest. A later call with the
    /// same key replaces the earlier entry and its Time.
    /// </summary>
    public void AddReleaseUpdateRequest(AdHocRequestDo item)
    {
        if (item == null || string.IsNullOrEmpty(item.Id))
            return;

        _updateReleaseListLocker.Wait();
        try
        {
            var index = _updateRequestsToRelease.IndexOf(r =>
                r.Request.Id == item.Id && r.Request.DateFrom == item.DateFrom && r.Request.PlaceId == item.PlaceId);
            if (index >= 0)
            {
                _updateRequestsToRelease[index] = new UpdateAdHocRequest()
                {
                    Time = DateTime.Now,
                    Request = item
                };
            }
            else
            {
                _updateRequestsToRelease.Add(new UpdateAdHocRequest()
                {
                    Time = DateTime.Now,
                    Request = item
                });
            }

            // A request queued for release is removed from the recheck list, so it is no longer
            // resent.
            lock (_allUpdateRequests)
                _allUpdateRequests.RemoveAll(r =>
                    r.Request.Id == item.Id && r.Request.DateFrom == item.DateFrom && r.Request.PlaceId == item.PlaceId);
        }
        finally
        {
            _updateReleaseListLocker.Release();
        }

        _loggRepo.LogInfo("Item " + item.Id + " added to update release queue");
    }
}
