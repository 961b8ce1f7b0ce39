/*
 * Names loggable events covering Apple Pay, payments, login, registration, push registration,
 * smart tokens, Touch ID and pages. Members take implicit values from zero in declaration order,
 * so inserting one renumbers every later member.
 */
namespace Cyvito.Services
{
    public enum LogEvent
    {
        ApplePayAddIdentifier,
        ApplePayMediumTypeNotFound,
        ApplePayPayment,
        CannotSetCulture,
        ColorTheme,
        DidAuthorizePayment,
        DoPaymentFail,
        DoPaymentResult,
        DoPaymentTry,
        Login,
        PasswordRecovery,
        RefitApiException,
        RegisterAlreadyRegistered,
        RegisterIncorrectCode,
        RegisterSuccess1,
        RegisterSuccess2,
        Page,
        PushRegisterError,
        PushRegisterFail,
        PushRegisterSuccess,
        PushTokenRefresh,
        PushUnregisterError,
        SmartToken,
        SmartTokenDeleted,
        TouchIdAuthDisabled,
        TouchIdAuthEnabled,
        TouchIdAuthSuccess,
        TransitApp
    }
}
