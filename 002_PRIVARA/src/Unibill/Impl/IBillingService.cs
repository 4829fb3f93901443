/*
 * Billing backend contract: initialise it with a callback, then purchase by item string or restore
 * transactions.
 */
using Unibill;
using UnityEngine;
namespace Unibill.Impl
{
	public interface IBillingService
	{

		void initialise(IBillingServiceCallback biller);

		void purchase(string item);

		void restoreTransactions();
	}
}
