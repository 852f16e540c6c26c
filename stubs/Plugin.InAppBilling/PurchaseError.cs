// Stand-in for Plugin.InAppBilling's PurchaseError: the reasons a purchase can fail.
namespace Plugin.InAppBilling.Abstractions
{
	/// <summary>
	/// Holds only three reasons; the library's enum has more members.
	/// </summary>
	public enum PurchaseError
	{
		GeneralError,
		PaymentInvalid,
		ServiceUnavailable
	}
}
