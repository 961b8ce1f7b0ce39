/*
 * Same shape as INfcScanner1, but a distinct type, so not interchangeable.
 */
using System.Threading.Tasks;

namespace Cyvito.Services.Nfc
{
  public interface INfcScanner2
  {
    Task<string> BeginSession();
  }
}
