/*
 * Begins an NFC session asynchronously, yielding its result as a string.
 */
using System.Threading.Tasks;

namespace Cyvito.Services.Nfc
{
  public interface INfcScanner1
  {
    Task<string> BeginSession();
  }
}
