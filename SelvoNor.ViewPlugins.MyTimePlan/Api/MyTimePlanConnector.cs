/*
 * Wraps a versioned HTTP JSON service behind one shared HttpClient, set up once in the constructor
 * with a base address and a token header. IsAlive sends a blocking GET to a ping path and maps the
 * status code to a WebserviceStatus. ExportAsync posts a batch of transactions as a JSON array,
 * and DeleteAsync removes one unit's events for a time range that is encoded in the path. Both
 * make up to retryCounter attempts and report success only for a 2xx response. Dispose releases
 * the shared client.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using System.Net.Http;
using System.Text;
using System.Net.Http.Headers;
using System.Net;
using System.Collections.Generic;
using System.Linq;

using SelvoNor.Utilities.IO.JSON;
using SelvoNor.Utilities.ErrorHandling;

using SelvoNor.ViewCore.Interfaces;
using SelvoNor.ViewPlugins.MyTimePlan.DataLayer.DataEntities;
using SelvoNor.ViewPlugins.MyTimePlan.Extensions;



namespace SelvoNor.ViewPlugins.MyTimePlan.Api
{
    public class MyTimePlanConnector : IMyTimePlanConnector, IDisposable
    {
        /// <summary>
        /// Appended to the configured url to form the base address, so every action path below is
        /// relative to this versioned root.
        /// </summary>
        const string ApiVersion = "/API/v1";

        /// <summary>
        /// Relative paths joined onto BaseAddress; RemoveEvent takes a unit id, a start millisecond
        /// and an end millisecond through string.Format.
        /// </summary>
        protected class ApiActions
        {
           public const string AddEvent = "/event/retail/";
           public const string RemoveEvent = "/event/retail/{0}/{1}/{2}/";
           public const string Ping = "/general/poke/SelvoNor/";
        }

        /// <summary>
        /// Total number of attempts for each export or delete, not extra retries after the first
        /// attempt.
        /// </summary>
        protected readonly int retryCounter;
        protected HttpClient client;// Since we are sending the api token with each request, we can use the same Httpclient instance throughout the entire POS session
    
        /// <summary>
        /// Guards Dispose(bool) so the client is released at most once.
        /// </summary>
        bool disposed = false;

        public MyTimePlanConnector(string url, string token, int retry)
        {
            retryCounter = retry;
            client = new HttpClient();
            // A trailing slash on url is trimmed first, so a url given with or without one yields
            // the same base address.
            client.BaseAddress = new Uri(CreateBaseUrl(url));
            client.DefaultRequestHeaders.Accept.Clear();
            client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
            // The token is added to the default headers, so it goes with every request made
            // through this client.
            client.DefaultRequestHeaders.Add("token", token);
        }

        /// <summary>
        /// Blocks the caller until the ping request completes.
        /// </summary>
        public WebserviceStatus IsAlive()
        {
            client.DefaultRequestHeaders.Accept.Clear();
            client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("text/plain"));

            try
            {
                HttpResponseMessage response = client.GetAsync(client.BaseAddress + ApiActions.Ping).Result;

                // 200 means Success, 401 and 403 mean Unauthorized, and 500 means Error; every
                // other status, including any 2xx other than 200, means Unavailable.
                switch (response.StatusCode)
                {
                    case HttpStatusCode.OK:
                        return WebserviceStatus.Success;
                    case HttpStatusCode.Unauthorized:
                    case HttpStatusCode.Forbidden:
                        return WebserviceStatus.Unauthorized;
                    case HttpStatusCode.InternalServerError:
                        return WebserviceStatus.Error;
                    default:
                        return WebserviceStatus.Unavailable;
                }
            }
            catch (System.Net.WebException)
            {
                return WebserviceStatus.Unavailable;
            }
            catch
            {
                // Any other exception is reported as Error rather than Unavailable.
                return WebserviceStatus.Error;
            }
        }
        public async Task<bool> ExportAsync(List<MyTimePlanTransaction> transactions, CancellationToken cancellationToken)
        {
            // Only a token already cancelled on entry throws here; a cancellation during a request
            // is caught below, logged, and ends with false.
            cancellationToken.ThrowIfCancellationRequested();

            HttpResponseMessage response = null;

            // Only a WebException or an HttpRequestException (the server could not be reached)
            // leads to another attempt. Any other exception, or any response at all, including an
            // error status, ends the loop. If retryCounter is zero or less,
            // no request is sent and the method returns false.
            for (int i = 0; i < retryCounter; i++)
            {
                try
                {
                    // Just using await client.xxx() sometimes causes a dead lock where none of the calls will return. So we use the ConfigureAwait(false) to tell the request that it can 
                    // continue on another thread
                    response = await client.PostAsync(client.BaseAddress + ApiActions.AddEvent, Serialize(transactions), cancellationToken).ConfigureAwait(false);
                    
                    break;
                }
                catch (Exception ex) when (ex is WebException || ex is HttpRequestException)
                {
                    PluginEntry.Framework?.LogMessage(LogMessageType.Error, "Webex", ex);
                }
                catch (System.Exception ex)
                {
                    PluginEntry.Framework?.LogMessage(LogMessageType.Error, "Exception", ex);
                    break;
                }
            }

            // Also false when no attempt got a response, for example when every attempt threw.
            return ((response != null) && response.IsSuccessStatusCode);

        }

        public async Task<bool> DeleteAsync(MyTimePlanRecord record, CancellationToken cancellationToken)
        {
            cancellationToken.ThrowIfCancellationRequested();

            // We want the endmilis to add 1, so that we truely match the MYTimePlan Portal browsing behaviour.
            string deleteRecord = string.Format(ApiActions.RemoveEvent, record.UnitId, record.IntervalFrom.ToUnixTotalMilliseconds(), record.IntervalTo.ToUnixTotalMilliseconds() + 1);

            HttpResponseMessage response = null;

            // Follows the same attempt rules as ExportAsync: only exceptions from an unreachable
            // server lead to another try.
            for (int i = 0; i < retryCounter; i++)
            {
                try
                {
                    response = await client.DeleteAsync(client.BaseAddress + deleteRecord, cancellationToken).ConfigureAwait(false); 
                    break;
                }
                catch (Exception ex) when (ex is WebException || ex is HttpRequestException)
                {
                    PluginEntry.Framework?.LogMessage(LogMessageType.Error, "Webex", ex);

                    continue;
                }
                catch (System.Exception ex)
                {
                    PluginEntry.Framework?.LogMessage(LogMessageType.Error, "Exception", ex);
                    break;
                }
            }

            return ((response != null) && response.IsSuccessStatusCode);

        }

        /// <summary>
        /// Each transaction becomes one array element with Code fixed at 0, the interval start in
        /// milliseconds as Timestamp, NoOfTransactions sent as Amount, and UnitId as a string
        /// Source; an empty list sends an empty JSON array.
        /// </summary>
        HttpContent Serialize(List<MyTimePlanTransaction> transactions)
        {
            var obj = transactions.Select(x => new 
            { 
                Code = 0, 
                Timestamp = x.IntervalFrom.ToUnixTotalMilliseconds(),
                NoOfItems = x.NoOfItems, 
                Amount = x.NoOfTransactions, 
                Source= x.UnitId.ToString() 
            }).ToArray();

            return new StringContent(JsonConvert.SerializeObject(obj), Encoding.UTF8, "application/json");
        }

        private string CreateBaseUrl(string url)
        {
            return url.TrimEnd(new[] { '/' }) + ApiVersion;
        }

        public void Dispose()
        {
           Dispose(true);
           GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Runs only if Dispose was never called, and passes false so the managed client is left
        /// alone.
        /// </summary>
        ~MyTimePlanConnector() { Dispose(false); }

        protected virtual void Dispose(bool disposing)
        {
            if (disposed)
            {
                return;
            }

            // The client is touched only on explicit disposal, because during finalization it may
            // already have been finalized.
            if (disposing)
            {
                client.Dispose();
            }

            disposed = true;
        }
    }
}
