/*
 * Reads a tag's id bytes and, asynchronously, its card data as MediumNFCInfo.
 */
using System.Threading.Tasks;
using Cyvito.Models;

namespace Cyvito.Services.Nfc
{
  public interface INfcCardAlg
  {
    byte[] GetTagId(object oTag);
    Task<MediumNFCInfo> GetCardData(object oTag);
  }
}
