/*
 * Apple Pay contract: AuthorizePayment(amount) returns a bool, and the payment token is passed to
 * the settable DidAuthorizePaymentAction callback.
 */
using System;
using Cyvito.ApiModel;

namespace Cyvito.Services
{
  public interface IApplePayAuthorizer
  {
    Action<ApplePaymentTokenForDoPayment> DidAuthorizePaymentAction { get; set; }
    bool CanMakePayments();
    bool CanMakePaymentsUsingNetworks();
    bool AuthorizePayment(decimal amount);
  }
}
