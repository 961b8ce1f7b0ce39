/*
 * Abstracts generating a hash key string and starting the SMS receiver.
 */
namespace Cyvito.Services
{
  public interface IHashService
  {
    string GenerateHashKey();
    void StartSmsRetriverReceiver();
  }
}
