/*
 * Builds the typed HTTP clients for several remote APIs with Refit, and turns request objects into
 * URL query strings. CyvitoApiClient creates one HttpClient per API over a single shared handler.
 * The roaming API is built in the constructor, and the client, version and region APIs are built
 * whenever their URL properties are set. Refit uses ApiUrlParameterFormatter for URL values, which
 * hands each value to ObjectExtensions. That class writes simple values as invariant-culture
 * strings and flattens objects into escaped key=value pairs joined by '&', with nested objects
 * shown in brackets and collections joined by a separator.
 */
#pragma warning restore 105
namespace Cyvito.ApiClientRefitInternalGenerated
{
    using global::System;
    using global::System.ComponentModel;
    using global::System.Diagnostics;
    using global::System.Diagnostics.CodeAnalysis;
    using global::System.Net.Http;
    using global::System.Net.Http.Headers;
    using global::System.Reflection;
    using global::System.Runtime.Serialization;
    using global::System.Text;
    using global::System.Text.RegularExpressions;
    using global::System.Threading.Tasks;
    using global::Newtonsoft.Json;
    using global::Newtonsoft.Json.Converters;
    using global::Refit;

    /// <summary>
    /// Marker attribute that can be applied to nearly any kind of member and is hidden from
    /// IntelliSense and code coverage; it holds two flag fields and has no behaviour of its own.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Constructor | AttributeTargets.Delegate | AttributeTargets.Enum | AttributeTargets.Event | AttributeTargets.Field | AttributeTargets.Interface | AttributeTargets.Method | AttributeTargets.Property | AttributeTargets.Struct)]
    [EditorBrowsable(EditorBrowsableState.Never)]
    [ExcludeFromCodeCoverage]
    sealed class PreserveAttribute : System.Attribute
    {
        // Fields
        public bool AllMembers;
        public bool Conditional;
    }
}
namespace Cyvito.ApiClient
{
    using global::System;
    using global::System.Net.Http;
    using global::Refit;
    using global::Newtonsoft.Json.Converters;
    using global::Newtonsoft.Json.Serialization;
    using global::Newtonsoft.Json;
    using global::System.Collections;
    using global::System.Collections.Generic;
    using global::System.Reflection;
    using global::System.Runtime.Serialization;
    using global::System.Threading.Tasks;
    using global::System.Net;
    using global::Cyvito.ApiModel;
    using System.Linq;
    using global::Cyvito.ApiClient.Abstract;

    internal class ApiUrlParameterFormatter : IUrlParameterFormatter
    {
        /// <summary>
        /// Placed between collection elements, so an int[] property {1,2} becomes
        /// "1&lt;{replace}&gt;2" before escaping, and the escaped form is what reaches the URL.
        /// </summary>
        public const string UrlArraySeparator = "<{replace}>";

        /// <summary>
        /// Only the runtime value is used; the attribute provider and declared type are ignored,
        /// and a null value yields null.
        /// </summary>
        public string Format(object value, System.Reflection.ICustomAttributeProvider attributeProvider, Type type)
        {
            // Primitive, string, enum, decimal and other value types become a single string; any other object
            // is flattened into a key=value query string.
            return value.SerializeToQueryString(UrlArraySeparator);
        }
    }

    public class CyvitoApiClient: IDisposable
    {
        public IRoamingApi RoamingApi { get; private set; }

        public IVersionApi VersionApi { get; private set; }

        public IClientApi ClientApi { get; private set; }

        public IRegionApi RegionApi { get; private set; }

        private bool _disposed = false;

        private HttpClient roamingHttpClient;
        private HttpClient versionHttpClient;
        private HttpClient clientHttpClient;
        private HttpClient regionHttpClient;
        /// <summary>
        /// The single handler given to the constructor is reused by every HttpClient this class
        /// creates.
        /// </summary>
        private HttpMessageHandler httpHandler;

        /// <summary>
        /// Each read builds a fresh settings object, so every interface gets its own instance. Null
        /// properties are dropped from JSON bodies, and enums are written by name, whereas query
        /// strings write enums as integers.
        /// </summary>
        private RefitSettings RefitSettings => new RefitSettings
        {
            UrlParameterFormatter = new ApiUrlParameterFormatter(),
            ContentSerializer = new NewtonsoftJsonContentSerializer(new Newtonsoft.Json.JsonSerializerSettings
            {
                NullValueHandling = NullValueHandling.Ignore,
                Converters = new List<JsonConverter>
                {
                    new StringEnumConverter(),
                },
            }),
        };

        private string _clientApiUrl;
        public string ClientApiUrl
        {
            get => _clientApiUrl;
            set
            {
                // Unlike the version and region URLs, this one cannot be cleared; null or empty
                // throws and leaves the current client in place.
                if(string.IsNullOrEmpty(value))
                    throw new ArgumentException("Cannot set empty ClientApiUrl");

                _clientApiUrl = value;
                // Every assignment builds a new HttpClient and interface. A relative or malformed
                // URL makes the Uri constructor throw after _clientApiUrl has already been stored.
                clientHttpClient = new HttpClient(httpHandler)
                {
                    BaseAddress = new Uri(_clientApiUrl),
                };

                ClientApi = RestService.For<IClientApi>(clientHttpClient, RefitSettings);
            }
        }

        private string _versionApiUrl;
        public string VersionApiUrl
        {
            get => _versionApiUrl;
            set
            {
                _versionApiUrl = value;

                // Null or empty clears VersionApi, but the URL field is still updated to that
                // value.
                if (!string.IsNullOrEmpty(_versionApiUrl))
                {
                    versionHttpClient = new HttpClient(httpHandler)
                    {
                        BaseAddress = new Uri(_versionApiUrl),
                    };
                    VersionApi = RestService.For<IVersionApi>(versionHttpClient, RefitSettings);
                }
                else { VersionApi = null; }
            }
        }

        private string _regionApiUrl;
        public string RegionApiUrl
        {
            get => _regionApiUrl;
            set
            {
                _regionApiUrl = value;
                // Same rule as the version URL: an empty value stores the URL and sets RegionApi
                // to null.
                if (!string.IsNullOrEmpty(_regionApiUrl))
                {
                    regionHttpClient = new HttpClient(httpHandler)
                    {
                        BaseAddress = new Uri(_regionApiUrl),
                    };
                    RegionApi = RestService.For<IRegionApi>(regionHttpClient, RefitSettings);
                }
                else { RegionApi = null; }
            }
        }

        /// <summary>
        /// Only the roaming API is ready after construction; ClientApi, VersionApi and RegionApi
        /// stay null until their URL properties are assigned.
        /// </summary>
        public CyvitoApiClient(string roamingApiUrl, HttpMessageHandler handler)
        {
            httpHandler = handler;
            roamingHttpClient = new HttpClient(httpHandler)
            {
                BaseAddress = new Uri(roamingApiUrl),
            };

            RoamingApi = RestService.For<IRoamingApi>(roamingHttpClient, RefitSettings);
        }

        public void Dispose() 
        {
            // Repeated calls return here without touching the clients again.
            if (_disposed)
                return;

            roamingHttpClient?.Dispose();
            clientHttpClient?.Dispose();

            _disposed = true;
        }
    }

    internal static class ObjectExtensions
    {
        /// <summary>
        /// Number of nesting levels GetProperties may descend before it gives up.
        /// </summary>
        private const int MaxRecursionLevel = 10;

        public static string SerializeToQueryString(this object @object, string arraySeparator = ",")
        {
            // A null root yields null rather than an empty query.
            if (@object is null) return null;

            var type = @object.GetType();
            var typeInfo = type.GetTypeInfo();

            if (CheckIsPrimitive(type, typeInfo))
            {
                return ObjectToString(@object);
            }

            // Each pair is escaped separately, e.g. new { A = 1, B = "x y" } gives "A=1&B=x%20y".
            return string.Join("&", GetProperties(@object, arraySeparator)
                .Select(x => Uri.EscapeDataString(x.Key) + "=" + Uri.EscapeDataString(x.Value)));
        }

        private static string ObjectToString(this object @object)
        {
            if (@object.GetType().GetTypeInfo().IsEnum)
            {
                // Enums are written as their numeric value, so a member defined as 2 becomes "2".
                return Convert.ToInt32(@object).ToString(System.Globalization.CultureInfo.InvariantCulture);
            }

            // Formatting with the invariant culture keeps output stable, e.g. 1.5m becomes "1.5"
            // even where the current culture uses a comma.
            return (@object as IFormattable)?.ToString(null, System.Globalization.CultureInfo.InvariantCulture) ?? @object.ToString();
        }

        private static bool CheckIsPrimitive(Type type, TypeInfo typeInfo)
        {
            // IsValueType already covers primitives, enums and decimal, so any struct counts as
            // simple; string is the only reference type accepted.
            return typeInfo.IsPrimitive || type == typeof(string) || typeInfo.IsEnum || type == typeof(decimal) || typeInfo.IsValueType;
        }

        private static Dictionary<string, string> GetProperties(object @object, string arraySeparator, int recursionLevel = 0)
        {
            // Levels 0 through 9 are processed, and a tenth level of nesting throws; an object
            // that refers back to itself ends here instead of recursing without limit.
            if (recursionLevel == MaxRecursionLevel)
                throw new SerializationException("Infinite recursion detected");

            // GetRuntimeProperties returns inherited and non-public properties too, and each
            // getter is called twice; properties whose value is null are omitted.
            var dictionary = @object.GetType().GetRuntimeProperties()
                .Where(x => x.CanRead)
                .Where(x => x.GetValue(@object, null) != null)
                .ToDictionary(x => x.Name, x => x.GetValue(@object, null));

            var keyValuePairs = new Dictionary<string, string>();

            foreach (var kvp in dictionary)
            {
                var type = kvp.Value.GetType();
                var typeInfo = type.GetTypeInfo();

                if (CheckIsPrimitive(type, typeInfo))
                {
                    keyValuePairs[kvp.Key] = ObjectToString(kvp.Value);
                }
                else if (kvp.Value is IEnumerable)
                {
                    // A generic collection uses its first type argument (List<int> gives int), and
                    // an array uses its element type.
                    Type arrayType = typeInfo.IsGenericType ? typeInfo.GenericTypeArguments.First() : type.GetElementType();

                    // Collections whose element type is not primitive, string, enum, decimal or a value type are
                    // left out of the query string entirely.
                    if (CheckIsPrimitive(arrayType, arrayType.GetTypeInfo()))
                    {
                        // With the default separator, a List<int> holding 1 and 2 becomes "1,2".
                        keyValuePairs[kvp.Key] = string.Join(arraySeparator, ((IEnumerable)kvp.Value).Cast<object>().Select(o => ObjectToString(o)));
                    }
                }
                else if (typeInfo.IsClass)
                {
                    // Nested keys wrap the inner key, so property Filter with Inner.Name produces
                    // "Filter[Inner[Name]]", because the inner call already returns "Inner[Name]".
                    foreach (var kvpInternal in GetProperties(kvp.Value, arraySeparator, recursionLevel + 1))
                    {
                        keyValuePairs[kvp.Key + "[" + kvpInternal.Key + "]"] = kvpInternal.Value;
                    }
                }
            }

            return keyValuePairs;
        }
    }
}
