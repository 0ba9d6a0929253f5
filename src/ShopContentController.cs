/*
 * Drives one shop item row. initialize stores the AppProduct and sets the purchase button to the
 * caller's action plus the tap sound. SetContentThumbnail fills in the image, name and price text.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// ショップのコンテンツ作成
/// </summary>
public class ShopContentController : MonoBehaviour
{
    public Image _productImage; //タカボール画像
    public Button _btnPurchase; //購入ボタン
    public Text _itemName; //商品名

    [SerializeField]
    private Text _priceText; //値段
    private string itemImageBasePath = "ItemImage/";

    public AppProduct _appProduct { get; private set; }

    public void initialize(AppProduct appProduct, UnityAction onSelected)
    {
        _appProduct = appProduct;
        setOnSelectedEvent(onSelected);
    }

    //ボタンの押下イベント
    private void setOnSelectedEvent(UnityAction action)
    {
        // Removing listeners first keeps a reused row from firing old handlers.
        _btnPurchase.onClick.RemoveAllListeners();

        _btnPurchase.onClick.AddListener(action);
        _btnPurchase.onClick.AddListener(MainController.GetInstance().PlayTapSE);
    }

    //コンテンツのサムネイル設定
    public void SetContentThumbnail(ItemInfo iItemInfo)
    {
        // The sprite path is "ItemImage/" plus the image name; if nothing is found there, the
        // sprite is set to null.
        _productImage.sprite = Resources.Load<Sprite>(itemImageBasePath + iItemInfo._itemImageName);
        _itemName.text = iItemInfo._itemName;

        // The price string gets the yen suffix, so "120" becomes "120円".
        string price = iItemInfo._price + "円";
        _priceText.text = price;
    }
}
