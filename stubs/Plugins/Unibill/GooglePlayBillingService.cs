// Plain stand-in for Unibill's store billing service: there is no store here, so every purchase is
// answered unpaid. Only a test calls onPurchaseSucceeded, as a store would for a paid purchase.
namespace Unibill.Impl
{
    public interface IBillingServiceCallback
    {
        void onSetupComplete(bool available);

        void onPurchaseSucceeded(string id);

        void onPurchaseFailed(string id);
    }

    public class GooglePlayBillingService : IBillingService
    {
        private IBillingServiceCallback _biller;

        public void initialise(IBillingServiceCallback biller)
        {
            _biller = biller;
            _biller.onSetupComplete(true);
        }

        public void purchase(string item)
        {
            _biller.onPurchaseFailed(item);
        }

        public void restoreTransactions()
        {
        }

        public void onPurchaseSucceeded(string item)
        {
            _biller.onPurchaseSucceeded(item);
        }
    }
}
