/*
 * Exposes only StartSmsRetriverReceiver, the same member IHashService also declares.
 */
namespace Cyvito.Services
{
    public interface IUserConsentService
    {
        void StartSmsRetriverReceiver();
    }
}
