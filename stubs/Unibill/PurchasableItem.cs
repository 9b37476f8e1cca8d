// Stand-in for Unibill's PurchasableItem: an entry of the store catalogue (id, name, price string).
public class PurchasableItem
{
    public string Id { get; private set; }
    public string name { get; private set; }
    public string localizedPriceString { get; private set; }

    public PurchasableItem(string id, string name, string localizedPriceString)
    {
        this.Id = id;
        this.name = name;
        this.localizedPriceString = localizedPriceString;
    }
}
