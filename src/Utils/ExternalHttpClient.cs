/*
 * Sends JSON GET and POST requests to the booking or notification API with a bearer token, and
 * returns typed results or raises exceptions. Get and Post wrap GetRaw and PostRaw, which check
 * connectivity, build the full URI and send through a new HttpClient; on a 401 they refresh the
 * token silently and call themselves again. readResponse deserializes success bodies and passes
 * failures to handleApiError. Get and Post then translate those errors into localized exceptions,
 * or log and rethrow them. AccessToken and the 401 counter are instance state shared by every
 * call.
 */
using System.Net;
using System.Text;
using System.Text.Json;
using Microsoft.Extensions.Configuration;
using Microsoft.Identity.Client;
using GarreRex.API.Responses;
using GarreRex.APP.DataModels.Enums;
using GarreRex.Exceptions;
using GarreRex.MsalClient;
using GarreRex.Settings;
using GarreRex.Utils;

using GarreRex.API.Services;



namespace GarreRex.Utils;

public class ExternalHttpClient
{
    /// <summary>
    /// JSON keys match properties regardless of case when reading, and null properties of a POST
    /// body are left out when writing.
    /// </summary>
    private readonly JsonSerializerOptions _jsonSerializerOptions = new JsonSerializerOptions
        { PropertyNameCaseInsensitive = true, DefaultIgnoreCondition=System.Text.Json.Serialization.JsonIgnoreCondition.WhenWritingNull};

    private readonly LoggingRepository _loggingRepo;

    private readonly BookingApiSettings _bookingApiSettings;
    /// <summary>
    /// Reuses the BookingApiSettings type for the notification API; only its BaseUri is read, by
    /// addBasePathToUri for ApiType.NotifyAPI.
    /// </summary>
    private readonly BookingApiSettings _notifyApiSettings;
    public string ErrorMessage { get; set; } = null;
    /// <summary>
    /// Write-only from outside: callers set it, init copies it into each new client's bearer
    /// header, and a silent refresh after a 401 replaces it.
    /// </summary>
    public string AccessToken { private get; set; } = string.Empty;
    private Microsoft.Maui.Networking.IConnectivity _connectivity;

    /// <summary>
    /// Position of request, shows how many times are requesters already tried to call api.
    /// It is neccessary step for api request authentication.  After api request get error 401, 
    /// it try to get new auth token via silent token and cyclic resend request until authenticationFailedMaxTimes exceed. 
    /// </summary>
    private int authenticationFailedTimes = 0;
    /// <summary>
    /// Maximum of attempts to get new auth token via silent token call.
    /// </summary>
    private readonly int authenticationFailedMaxTimes = 3;

    public ExternalHttpClient(IConfiguration configuration, 
        Microsoft.Maui.Networking.IConnectivity connectivity,
        LoggingRepository loggingRepo)
    {
        // GetRequiredSection throws InvalidOperationException when a section is absent, so a
        // missing BookingAPI or NotificationAPI section fails at construction instead of at the
        // first request.
        _bookingApiSettings = configuration.GetRequiredSection("BookingAPI").Get<BookingApiSettings>();
        _notifyApiSettings = configuration.GetRequiredSection("NotificationAPI").Get<BookingApiSettings>();
        _connectivity = connectivity;
        _loggingRepo = loggingRepo;
    }

    /// <summary>
    /// Builds a fresh client per request, which the caller disposes. The bearer header is copied
    /// from AccessToken here, so a request sent after a token refresh needs a new client; that is
    /// why GetRaw and PostRaw retry by calling themselves.
    /// </summary>
    private HttpClient init(Uri url)
    {
        HttpClient client = new HttpClient(new HttpClientHandler());
        client.BaseAddress = url;
        client.DefaultRequestHeaders.Accept.Clear();
        client.DefaultRequestHeaders.Accept.Add(new System.Net.Http.Headers.MediaTypeWithQualityHeaderValue("application/json"));
        client.DefaultRequestHeaders.Add("User-Agent", ".NET Foundation Repository Reporter");
        client.DefaultRequestHeaders.Authorization = new System.Net.Http.Headers.AuthenticationHeaderValue("Bearer", AccessToken);
        // A request still running after 30 seconds is cancelled with TaskCanceledException, which
        // GetRaw and PostRaw turn into an HttpRequestException with status 408.
        client.Timeout = TimeSpan.FromSeconds(30);
        
        return client;
    }

    /// <summary>
    /// Assign base api url to request
    /// </summary>
    /// <param name="url"></param>
    /// <returns></returns>
    private Uri addBasePathToUri(string url, ApiType API)
    {
        // Joins base and path with one slash: a BaseUri ending in "/api" and url "rooms" give
        // ".../api/rooms", while a BaseUri ending in a slash yields a double slash. Any other
        // ApiType takes url as given, so it must be absolute or the Uri constructor throws
        // UriFormatException.
        Uri uri;
        switch (API) {
            case ApiType.BookingAPI:
                uri = new Uri($"{_bookingApiSettings.BaseUri}/{url}");
                break;
            case ApiType.NotifyAPI:
                uri = new Uri($"{_notifyApiSettings.BaseUri}/{url}");
                break;
            default:
                uri = new Uri(url);
                break;
        }
        return uri;
    }

    /// <summary>
    /// Refresh AccessToken by silent token and increment unathorized counter
    /// </summary>
    /// <returns></returns>
    private async Task RefreshTokenAndIncrementUnauthorizedCounter()
    {
        //try to call again with new silent token       
        authenticationFailedTimes++;
        // The counter is raised before the token call, so the recursive request already sees this
        // attempt. If the silent call throws MsalServiceException, which MsalUiRequiredException
        // derives from, Get and Post report it as UnauthorizedAccessException.
        AuthenticationResult authResult =
            await PCAWrapper.Instance.AcquireTokenSilentAsync(PCAWrapper.Scopes).ConfigureAwait(false);
        AccessToken = authResult.AccessToken;
        Console.WriteLine($"Refresh token No.{authenticationFailedTimes}");
    }

    /// <summary>
    ///  Reset unathorized request counter
    /// </summary>
    private void ResetUnauthorizedCounter()
    {
        authenticationFailedTimes = 0;
    }
    /// <summary>
    /// Merthod for calling API Get request.
    /// BE CAREFUL. Method is protected by try catch.
    /// API get error 401 is handled, when error occur API are calling again after 
    /// silent new key adquire. 
    /// Method get response and try deserialize to <typeparamref name="T"/> object.  
    /// </summary>
    /// <typeparam name="T">Type object which we expect, response are deserialized to</typeparam>
    /// <param name="uri">requerst url</param>
    /// <returns></returns>
    /// <exception cref="CommunicationException"></exception>
    /// <exception cref="Exception"></exception>
    public async Task<T> Get<T>(string uri, ApiType API = ApiType.BookingAPI)
    {
        // Timeouts, 401/403 and 502/503 become CommunicationException with a localized message and
        // the status code. MSAL failures become UnauthorizedAccessException, and anything else is
        // logged and rethrown unchanged.
        try
        {
            return await this.GetRaw<T>(uri, API);
        }
        catch (Exceptions.BusinessLayerException bex)
        {
            // handleApiError raises this for HTTP 400; it is rewrapped with the same message and
            // the original as the inner exception.
            throw new BusinessLayerException(bex.Message,bex);
        }
        catch (HttpRequestException httpEx)
        {
            // Status 408 comes both from GetRaw's own 30-second timeout and from a server that
            // answers 408, which handleApiError passes on with that status.
            if (httpEx.StatusCode == HttpStatusCode.RequestTimeout)
            {
                _loggingRepo.LogInfo("http timeout", uri,"", "", LoggingDataType.Error);
                throw new CommunicationException(Resources.localization.timeout,(int)httpEx.StatusCode, httpEx);
            }
            // A 401 arrives here only after GetRaw has used up its token refreshes; a 403 comes
            // straight from handleApiError with no refresh attempt.
            if (httpEx.StatusCode == HttpStatusCode.Unauthorized || httpEx.StatusCode == HttpStatusCode.Forbidden)
            {
                _loggingRepo.LogInfo($"http auth error - HTTP{(int)httpEx.StatusCode}", uri,"", "", LoggingDataType.Error);
                throw new CommunicationException(Resources.localization.FailedAuthenticationMessage, (int)httpEx.StatusCode, httpEx);
            }
            if (httpEx.StatusCode == HttpStatusCode.ServiceUnavailable ||
                httpEx.StatusCode == HttpStatusCode.BadGateway)
            {
                _loggingRepo.LogInfo($"server communication error - HTTP{(int)httpEx.StatusCode}", uri,"", "", LoggingDataType.Error);
                throw new CommunicationException(Resources.localization.serverUnavailable, (int)httpEx.StatusCode, httpEx);
            }
            
            // A missing status code means no HTTP response arrived, for example after a failed DNS
            // lookup or a refused connection.
            if (!httpEx.StatusCode.HasValue)
            {
                _loggingRepo.LogInfo("unknown error: " + httpEx.InnerException.Message, uri,"", "", LoggingDataType.Error);
                throw;
            }
            else
            {
                _loggingRepo.LogInfo(httpEx.Message, uri,"", "", LoggingDataType.Error);
                throw;
            }
        }
        catch (Exceptions.CommunicationException ex)
        {
            // Covers GetRaw's offline check: its message, which names the current NetworkAccess
            // value, is replaced by the generic no-internet text.
            throw new Exceptions.CommunicationException(Resources.localization.noInternet);
        }
        catch (MsalServiceException ex)
        {
            //User not Logged : You must log in first.
            //Not possible to refresh acces token
            throw new UnauthorizedAccessException(Resources.localization.userIsntLoged, ex);
        }
        catch (WebException wex)
        {
            /// pokud je freeze sitě či odchozího portu
            throw new Exceptions.CommunicationException(Resources.localization.timeout, wex);
        }
        catch (Exception ex)
        {
            // Catches the remaining failures, such as the plain Exception for 405,
            // UriFormatException from addBasePathToUri and read errors from readResponse, and
            // rethrows them after logging.
            _loggingRepo.LogInfo(ex.Message, uri, "", "", LoggingDataType.Error);

            throw;
        }
    }
    
    /// <summary>
    /// Performs one GET, refreshing the token and calling itself on a 401. It throws raw
    /// HttpRequestException and BusinessLayerException, which Get translates.
    /// </summary>
    public async Task<T> GetRaw<T>(string uri, ApiType API = ApiType.BookingAPI)
    {
        // The offline check runs before the try, so no client is built and the finally does not
        // run when the device lacks full internet access.
        if (!isConnected())
        {
            throw new CommunicationException($"{Resources.localization.connectionStatus}: {_connectivity.NetworkAccess}");
        }            
        Uri url = addBasePathToUri(uri, API);
        using HttpClient client = init(url);
        try
        {

            HttpResponseMessage response = await client.GetAsync(url);

            if (response.StatusCode == HttpStatusCode.MethodNotAllowed)
            {
                throw new Exception("wrong HTTP method");
            }

            // Trace with the limit of 3: the first 401 sees a count of 0, refreshes to 1 and
            // retries; the retries see 1 and 2 and refresh again; the fourth 401 sees 3 and
            // throws. So at most four GETs are made. The count survives the recursion because each
            // call's finally runs only after its nested retry ends.
            if (response.StatusCode == HttpStatusCode.Unauthorized)
            {
                //if count of unAuthorized errors is more then authenticationFailedMaxTimes
                //then execute catch block and throw Exception.
                if (authenticationFailedTimes >= authenticationFailedMaxTimes)
                {
                    ResetUnauthorizedCounter();
                    throw new HttpRequestException(response.ReasonPhrase, null, HttpStatusCode.Unauthorized);
                }
                else
                {
                    //try to call again
                    await RefreshTokenAndIncrementUnauthorizedCounter();
                    // The retry repeats the connectivity check and builds a new client that
                    // carries the refreshed AccessToken.
                    return await GetRaw<T>(uri,API);
                }
            }

            return await readResponse<T>(response);

        }
        catch (TaskCanceledException tex)
        {
            throw new HttpRequestException(tex.Message,null,HttpStatusCode.RequestTimeout);
        }
        finally
        {
            // Runs on success and on any exception from inside the try, so the next request starts
            // counting 401s from zero.
            ResetUnauthorizedCounter();
        }
    }

    public async Task<T> Post<T>(string uri, object body, ApiType API = ApiType.BookingAPI)
    {
        try
        {
            return await this.PostRaw<T>(uri, body, API);
        }
        catch (Exceptions.BusinessLayerException bex)
        {
            throw new BusinessLayerException(bex.Message,bex);
        }
        catch (HttpRequestException httpEx)
        {
            if (httpEx.StatusCode == HttpStatusCode.RequestTimeout)
            {
                _loggingRepo.LogInfo($"http timeout", uri,"", "", LoggingDataType.Error);
                throw new CommunicationException(Resources.localization.timeout,(int)httpEx.StatusCode, httpEx);
            }
            if (httpEx.StatusCode == HttpStatusCode.Unauthorized || httpEx.StatusCode == HttpStatusCode.Forbidden)
            {
                throw new CommunicationException(Resources.localization.FailedAuthenticationMessage, (int)httpEx.StatusCode, httpEx);
            }
            if (httpEx.StatusCode == HttpStatusCode.ServiceUnavailable ||
                httpEx.StatusCode == HttpStatusCode.BadGateway)
            {
                _loggingRepo.LogInfo($"server communication error - HTTP{(int)httpEx.StatusCode}", uri, "", "", LoggingDataType.Error);
                throw new CommunicationException(Resources.localization.serverUnavailable, (int)httpEx.StatusCode, httpEx);
            }

            if (!httpEx.StatusCode.HasValue)
            {
                _loggingRepo.LogInfo("unknown error: " + httpEx.InnerException.Message, uri,"", "", LoggingDataType.Error);
                throw;
            }
            else
            {
                _loggingRepo.LogInfo(httpEx.Message, uri,"", "", LoggingDataType.Error);
                throw;
            }
        }
        catch (CommunicationException ex)
        {
            throw new CommunicationException(Resources.localization.noInternet);
        }
        catch (MsalServiceException ex)
        {
            //User not Logged : You must log in first.
            //Not possible to refresh acces token
            throw new UnauthorizedAccessException(Resources.localization.userIsntLoged, ex);
        }
        catch (WebException wex)
        {
            /// pokud je freeze sitě či odchozího portu
            throw new Exceptions.CommunicationException(Resources.localization.timeout, wex);
        }
        catch (Exception ex)
        {
            _loggingRepo.LogInfo(ex.Message, uri, "", "", LoggingDataType.Error);
            throw;
        }
    }

    public async Task<T> PostRaw<T>(string uri, object body, ApiType API = ApiType.BookingAPI)
    {
        if (!isConnected())
        {
            throw new CommunicationException($"{Resources.localization.connectionStatus}: {_connectivity.NetworkAccess}");
        }

        // A retry after a 401 serializes the same object again, so a server that keeps answering
        // 401 receives the POST up to four times.
        string jsonRequest = JsonSerializer.Serialize(body, _jsonSerializerOptions);

        Uri wholeUrl = addBasePathToUri(uri, API);
        
        Console.WriteLine($">> Preparing POST request to {wholeUrl}");
        
        using (HttpClient client = init(wholeUrl))
        {
            try
            {
                Console.WriteLine($">> Calling POST request to {wholeUrl}");
                var resp = await client.PostAsync(wholeUrl, new StringContent(jsonRequest, Encoding.UTF8, "application/json"));
                Console.WriteLine($">> POST request to {wholeUrl} finished with status {resp.StatusCode}");
                
                if (resp.StatusCode == HttpStatusCode.MethodNotAllowed)
                {
                    throw new Exception("wrong HTTP method");
                }

                // Same 401 handling as GetRaw: up to three refreshes, then a 401
                // HttpRequestException that Post turns into an authentication
                // CommunicationException.
                if (resp.StatusCode == HttpStatusCode.Unauthorized)
                {
                    //if count of unAuthorized errors is more then authenticationFailedMaxTimes
                    //then execute catch block and throw Exception.
                    if (authenticationFailedTimes >= authenticationFailedMaxTimes)
                    {
                        ResetUnauthorizedCounter();
                        throw new HttpRequestException(resp.ReasonPhrase, null, HttpStatusCode.Unauthorized);
                    }
                    else
                    {
                        //try to call again
                        await RefreshTokenAndIncrementUnauthorizedCounter();
                        return await PostRaw<T>(uri, body, API);
                    }
                }

                return await readResponse<T>(resp);
            }
            catch (TaskCanceledException x)
            {
                throw new HttpRequestException(x.Message, null, HttpStatusCode.RequestTimeout);
            }
            finally
            {
                ResetUnauthorizedCounter();
            }
        }
    }

    /// <summary>
    /// Turns a response into T: success bodies are deserialized, a body of exactly "null" gives
    /// default(T), and any other status goes to handleApiError.
    /// </summary>
    private async Task<T> readResponse<T>(HttpResponseMessage response)
    {
        if (response.IsSuccessStatusCode)
        {
            string responseStr = await response.Content.ReadAsStringAsync();

            // default(T) is null for reference types and zero or false for value types; an empty
            // body is not matched here and fails deserialization below instead.
            if (responseStr == null || responseStr == "null")
            {
                ///return null very important for DMD
                return default(T);
            }
            else
            {
                try
                {
                    /// jediný validní return if null detection parametru return
                    T res;
                    // For an OData envelope, the value array is taken out, e.g.
                    // {"@odata.context":"x","value":[1,2]} becomes [1,2]; a single entity is read whole.
                    if (responseStr.Contains("@odata.context"))
                    {
                        // The test matches "@odata.context" anywhere in the text; Parse throws on
                        // invalid JSON, which lands in the catch below.
                        using var envelope = JsonDocument.Parse(responseStr);
                        // When value is missing or is not an array, responseStr stays whole and
                        // the envelope itself is deserialized into T.
                        if (envelope.RootElement.TryGetProperty("value", out var value) && value.ValueKind == JsonValueKind.Array)
                            responseStr = value.GetRawText();
                    }
                    
                    res = JsonSerializer.Deserialize<T>(responseStr, _jsonSerializerOptions);
                    if (res != null)
                    {
                        return res;
                    }
                    else
                    {
                        // Caught by the catch below in this same method and rewrapped with the
                        // same localized message.
                        throw new Exception(Resources.localization.exceptionCannotReadResponse);
                    }
                }
                catch (Exception ex)
                {
                    //check if response is list, but T is not array or list and produce ArgumentException
                    if (responseStr.Length > 0 && responseStr[0] == '[' && !typeof(System.Collections.IEnumerable).IsAssignableFrom(typeof(T)))
                    {
                        // Example: a body such as [1,2], or an unwrapped OData list, read into a
                        // non-collection T fails above and lands here. string implements
                        // IEnumerable, so a T of string never gets this exception.
                        throw new ArgumentException("T isn't array");
                    }
                
                    throw new Exception(Resources.localization.exceptionCannotReadResponse, ex);
                }
            }
        }
        else
        {
            // handleApiError throws on every path, so a non-success status always ends in an
            // exception here.
            await handleApiError(response);
            /// jediný validní return if null detection parametru return
            return default(T);
        }
    }

    /// <summary>
    /// Chooses an error text from the body or the reason phrase, then throws BusinessLayerException
    /// for 400 or HttpRequestException with the status code otherwise.
    /// </summary>
    private async Task handleApiError(HttpResponseMessage response)
    {
        string responseStr = await response.Content.ReadAsStringAsync();
        APIActionResultContent apiErr = null;
        APIErrorResponse apiErrResp = null;
        try
        {
            // A body that is not JSON, such as an HTML page or an empty string, makes Deserialize
            // throw, so the catch runs.
            apiErr = JsonSerializer.Deserialize<APIActionResultContent>(responseStr, _jsonSerializerOptions);
            apiErrResp = JsonSerializer.Deserialize<APIErrorResponse>(responseStr, _jsonSerializerOptions);
        }
        catch (Exception ex)
        {
            _loggingRepo.LogInfo("ExternalHttpClient Error of ",
                response?.RequestMessage?.RequestUri?.ToString(), "",
                ex.Message, LoggingDataType.Error);
            // A 400 with an unreadable body falls through and becomes a BusinessLayerException
            // with the reason phrase; any other status is thrown at once.
            if (response.StatusCode == HttpStatusCode.BadRequest)
            {
                _loggingRepo.LogInfo("can't desirialize API error:", responseStr, LoggingDataType.Error);
            }
            else
            {
                throw new HttpRequestException(response.ReasonPhrase, null, response.StatusCode);
            }
            
        }

        string err = string.Empty;
        if (responseStr != "")
        {
            // Example: a 400 whose body gives apiErr a Message of "Room taken" becomes
            // BusinessLayerException("Room taken"). If neither shape yields a Message, the reason
            // phrase, such as "Bad Request", is used.
            err = apiErr?.Message ?? apiErrResp?.Message ?? response.ReasonPhrase;
        }
        else
        {
            err = response.ReasonPhrase;
        }

        // Only a 400 counts as a business rule failure; every other status goes through Get's and
        // Post's status-code mapping.
        if (response.StatusCode == HttpStatusCode.BadRequest)
        {
            throw new BusinessLayerException(err);
        }
        else
        {
            throw new HttpRequestException(err, null, response.StatusCode);
        }
        
    }

    /// <summary>
    /// Only full Internet access counts; ConstrainedInternet, Local, None and Unknown are all
    /// treated as offline, so GetRaw and PostRaw refuse to send.
    /// </summary>
    private bool isConnected()
    {
        if (_connectivity.NetworkAccess != Microsoft.Maui.Networking.NetworkAccess.Internet)
        {
            return false;
        }
        else
        {
            return true;
        }
    }
    
}
