/*
 * Shared base for API services: it gives them a retry policy, fixed cache lifetimes and a builder
 * for the keys they use to cache calls.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using Polly;
using Refit;

namespace Cyvito.Services.Api
{
    public abstract class BaseApiService
    {
        /// <summary>
        /// Retries a call that throws ApiException once, after a two-second wait. Other exceptions
        /// are not retried.
        /// </summary>
        protected Polly.Retry.AsyncRetryPolicy retryPolicy = Policy
           .Handle<ApiException>()
           .WaitAndRetryAsync(
                new[]
                {
                        TimeSpan.FromSeconds(2)
                }
            );

        protected TimeSpan _expirationDefault => TimeSpan.FromMinutes(1);
        protected TimeSpan _expirationInstant => TimeSpan.FromMilliseconds(1);
        protected TimeSpan _expirationMax => TimeSpan.FromDays(365);

        /// <summary>
        /// The key is "RuntimeTypeFullName.Caller;App.Lang;args", so each language gets its own
        /// entry. For example, a call from GetItems with args {5} gives
        /// "...GetItems;&lt;lang&gt;;5".
        /// </summary>
        protected string GetCacheKey(object[] args = null, [CallerMemberName] string name = null)
        {
            return string.Join(";",
                new List<object> { GetType().FullName + "." + name, App.Lang }
                .Concat(args ?? new object[0])
            );
        }

    }
}
