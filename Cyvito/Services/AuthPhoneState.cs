namespace Cyvito.Services
{
    /// <summary>
    /// States of the phone field in the auth forms. AuthService.PhoneState is fixed at 1, which is
    /// neither of these, so a phone must be entered.
    /// </summary>
    public enum AuthPhoneState
    {
        EmptyAvl = 2,
        EmptyNotAvl = 3
    }
}
