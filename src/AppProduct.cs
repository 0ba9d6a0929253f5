using UnityEngine.Purchasing;

/// <summary>
/// 課金アイテムの情報とストアの商品の組
/// </summary>
public class AppProduct
{
    public IAPItems.Param _item { get; private set; }
    public Product _product { get; private set; }

    public AppProduct(IAPItems.Param item, Product product)
    {
        _item = item;
        _product = product;
    }
}
