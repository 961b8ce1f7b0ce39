/*
 * Supplies an HttpMessageHandler from Get; implementations choose the concrete handler type.
 */
using System.Net.Http;

namespace Cyvito.Services
{
  public interface INativeHttpMessageHandlerProvider
  {
    HttpMessageHandler Get();
  }
}
