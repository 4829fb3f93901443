/*
 * Google Play bridge that is initialised with the service and a public key.
 */
namespace Unibill.Impl
{
	public interface IRawGooglePlayInterface
	{
		void initialise(GooglePlayBillingService callback, string publicKey);

		void purchase(string product);

		void restoreTransactions();
	}
}
