// Stand-in for Unibill's purchase events: what a completed or a failed purchase reports.
namespace Unibill
{
    public class PurchaseEvent
    {
        public PurchasableItem PurchasedItem { get; private set; }
        public string Receipt { get; private set; }

        public PurchaseEvent(PurchasableItem purchasedItem, string receipt)
        {
            PurchasedItem = purchasedItem;
            Receipt = receipt;
        }
    }

    public class PurchaseFailedEvent
    {
        public PurchasableItem PurchasedItem { get; private set; }
        public string Message { get; private set; }

        public PurchaseFailedEvent(PurchasableItem purchasedItem, string message)
        {
            PurchasedItem = purchasedItem;
            Message = message;
        }
    }
}
