/// <summary>
/// Holds an item's image name, display name, detail text and price string; they are set in the
/// constructor and can change afterwards only through Copy, which overwrites all four from another
/// instance.
/// </summary>
public class ItemInfo
{
    public ItemInfo(string imageName, string itemName, string detail, string price)
    {
        _itemImageName = imageName;
        _itemName = itemName;
        _detailStr = detail;
        _price = price;
    }

    public string _itemImageName { get; private set; }
    public string _itemName { get; private set; }
    public string _detailStr { get; private set; }
    public string _price { get; private set; }

    public void Copy( ItemInfo itemInfo )
    {
        _itemImageName = itemInfo._itemImageName;
        _itemName = itemInfo._itemName;
        _detailStr = itemInfo._detailStr;
        _price = itemInfo._price;
    }
}
