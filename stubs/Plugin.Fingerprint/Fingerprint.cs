// Stands in for the package Plugin.Fingerprint: the device's fingerprint sensor. It answers from
// FingerprintSettings, which a test sets; by default there is no sensor.
using System.Threading;
using System.Threading.Tasks;
using Plugin.Fingerprint.Abstractions;

namespace Plugin.Fingerprint
{
    /// <summary>What the stand-in sensor answers (stand-in settings, set by tests).</summary>
    public static class FingerprintSettings
    {
        public static FingerprintAvailability Availability { get; set; } = FingerprintAvailability.NoSensor;

        /// <summary>Whether the finger laid on the sensor is recognised.</summary>
        public static bool Recognised { get; set; }
    }

    public static class CrossFingerprint
    {
        public static IFingerprint Current { get; } = new Fingerprint();

        class Fingerprint : IFingerprint
        {
            /// <summary>
            /// The flag is ignored here, while the plugin lets it count a device PIN or pattern as
            /// available.
            /// </summary>
            public Task<FingerprintAvailability> GetAvailabilityAsync(bool allowAlternativeAuthentication = false) =>
                Task.FromResult(FingerprintSettings.Availability);

            public Task<bool> IsAvailableAsync(bool allowAlternativeAuthentication = false) =>
                Task.FromResult(FingerprintSettings.Availability == FingerprintAvailability.Available);

            /// <summary>
            /// Answers at once from the settings and shows no dialog, so the request's title and
            /// reason go unused, while the plugin prompts the user with them.
            /// </summary>
            public Task<FingerprintAuthenticationResult> AuthenticateAsync(AuthenticationRequestConfiguration authRequestConfig, CancellationToken cancellationToken = default)
            {
                var result = new FingerprintAuthenticationResult();
                if (cancellationToken.IsCancellationRequested) result.ErrorMessage = "Canceled";
                else if (FingerprintSettings.Availability != FingerprintAvailability.Available) result.ErrorMessage = "Not available";
                else if (!FingerprintSettings.Recognised) result.ErrorMessage = "Not recognised";
                else result.Authenticated = true;
                return Task.FromResult(result);
            }
        }
    }
}

namespace Plugin.Fingerprint.Abstractions
{
    public enum FingerprintAvailability
    {
        Available,
        NoSensor,
        NoPermission,
        NoFingerprint
    }

    public interface IFingerprint
    {
        Task<FingerprintAvailability> GetAvailabilityAsync(bool allowAlternativeAuthentication = false);
        Task<bool> IsAvailableAsync(bool allowAlternativeAuthentication = false);
        Task<FingerprintAuthenticationResult> AuthenticateAsync(AuthenticationRequestConfiguration authRequestConfig, CancellationToken cancellationToken = default);
    }

    public class AuthenticationRequestConfiguration
    {
        public AuthenticationRequestConfiguration(string title, string reason)
        {
            Title = title;
            Reason = reason;
        }

        public string Title { get; }
        public string Reason { get; }
        public bool AllowAlternativeAuthentication { get; set; }
    }

    public class FingerprintAuthenticationResult
    {
        public bool Authenticated { get; set; }
        public string ErrorMessage { get; set; }
    }
}
