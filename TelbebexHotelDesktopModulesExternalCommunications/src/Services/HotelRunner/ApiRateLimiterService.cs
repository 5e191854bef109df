/*
 * Runs HTTP calls one at a time and keeps them to at most 25 per rolling minute, using a queue of
 * send times. ExecuteAsync takes the single-slot semaphore, lets EnforceRateLimitAsync wait if the
 * minute is full, makes the call and records its time. A 429 status or a thrown exception leads to
 * a back-off and another try, up to five tries, after which null is returned; any other failure
 * status returns null at once.
 */
using Telbebex.Hotel.Core.Interfaces.Services;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace Telbebex.Hotel.Desktop.Modules.ExternalCommunications.Services.HotelRunner
{
    public class ApiRateLimiterService : IApiRateLimiterService
    {
        /// <summary>
        /// Guards the plain Queue and makes calls run one at a time; it stays held during back-off
        /// delays, so other callers wait too.
        /// </summary>
        private readonly SemaphoreSlim Semaphore = new SemaphoreSlim(1, 1);
        private readonly Queue<DateTime> RequestTimestamps = new Queue<DateTime>();
        private const int MAX_REQUESTS_PER_MINUTE = 25;
        private const int BASE_DELAY_SECONDS = 2;
        private const int MAX_DELAY_SECONDS = 60;
        private const int MAX_RETRIES = 5;
        private readonly int TOO_MANY_REQUESTS_CODE = 429;

        public async Task<HttpResponseMessage> ExecuteAsync(Func<Task<HttpResponseMessage>> apiCall)
        {
            int retry = 0;


            while (retry < MAX_RETRIES)
            {
                await Semaphore.WaitAsync();
                try
                {
                    await EnforceRateLimitAsync();

                    var response = await apiCall();
                    // Recorded only when the call returns, so a call that throws does not count
                    // toward the limit.
                    RequestTimestamps.Enqueue(DateTime.UtcNow);

                    if (response.IsSuccessStatusCode)
                    {
                        return response;
                    }
                    else if ((int)response.StatusCode == TOO_MANY_REQUESTS_CODE)
                    {
                        // Doubling back-off: tries 0 to 4 wait 2, 4, 8, 16 and 32 seconds, so the
                        // 60-second cap is not reached within five tries.
                        int delaySeconds = Math.Min(BASE_DELAY_SECONDS * (int)Math.Pow(2, retry), MAX_DELAY_SECONDS);
                        await Task.Delay(TimeSpan.FromSeconds(delaySeconds));
                    }

                    else
                    {
                        return null;
                    }
                }
                catch (Exception ex)
                {
                    int delaySeconds = Math.Min(BASE_DELAY_SECONDS * (int)Math.Pow(2, retry), MAX_DELAY_SECONDS);
                    await Task.Delay(TimeSpan.FromSeconds(delaySeconds));
                }
                finally
                {
                    Semaphore.Release();
                }

                retry++;
            }

            return null;
        }

        private async Task EnforceRateLimitAsync()
        {
            DateTime now = DateTime.UtcNow;

            while (RequestTimestamps.Count > 0 && (now - RequestTimestamps.Peek()).TotalSeconds >= 60)
            {
                RequestTimestamps.Dequeue();
            }

            if (RequestTimestamps.Count >= MAX_REQUESTS_PER_MINUTE)
            {
                // Waits until the oldest entry is a minute old, for example 15 seconds if it is 45
                // seconds old.
                await Task.Delay(TimeSpan.FromSeconds(60 - (now - RequestTimestamps.Peek()).TotalSeconds));
            }
        }
    }
}
