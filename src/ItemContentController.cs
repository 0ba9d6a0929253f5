/*
 * Shows one item row's stock count and passes its button press to the use-check dialog.
 * ItemController calls initialize once for each row and setItemInfo each time the list opens. The
 * row's _type picks the stock key that is read from UserInfo.
 */
using UnityEngine;
using UnityEngine.UI;

public class ItemContentController : MonoBehaviour
{
    [SerializeField]
    private string haveText = "所持数　：　";

    public Button _btnClose;

    public ItemController _itemController;

    public Text _haveCount;

    public ItemEnum.itemType _type;

    [SerializeField]
    private ItemUseCheckController _itemUseCheckController;

    public void initialize()
    {
        // The delegate reads _type when the button is clicked, not when the listener is added, so
        // changing _type later changes which item the dialog receives.
        _btnClose.onClick.AddListener(delegate() {
            _itemUseCheckController.SetUseItemInfo(_type);
        });
    }

    public void setItemInfo()
    {
        string itemId = string.Empty;
        switch(_type)
        {
            case ItemEnum.itemType.ball:
                itemId = "ball";
                break;
            case ItemEnum.itemType.rare:
                itemId = "rare";
                break;
            case ItemEnum.itemType.sleep:
                itemId = "sleep";
                break;
        }
        int stock = UserInfo.GetInstance().getItemStock(itemId);

        _haveCount.text = haveText + stock.ToString() + "個";
    }
}
