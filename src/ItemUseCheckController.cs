/*
 * Confirmation dialog for using an item. SetUseItemInfo remembers the chosen type, shows the
 * dialog and sets its text to that item's name followed by a fixed question suffix. UseItem asks
 * MainController to use the remembered type, shows the shortage dialog when that call returns
 * false, refreshes the item contents and hides the dialog; CloseCheck only plays the tap sound and
 * hides it.
 */
using UnityEngine;
using UnityEngine.UI;

public class ItemUseCheckController : MonoBehaviour {

    [SerializeField]
    private Text _itemText;

    private ItemEnum.itemType _type;

    private string _itemBaseText = "を使用しますか？"; 

    [SerializeField]
    private ItemController _itemController;

    public void Initialize()
    {
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Check画面を表示し、Itemによって内容を変更する
    /// </summary>
    /// <param name="type"></param>
    public void SetUseItemInfo( ItemEnum.itemType type )
    {

        MainController.GetInstance().PlayTapSE();

        _type = type;

        gameObject.SetActive(true);

        string itemName = string.Empty;

        switch (_type)
        {
            case ItemEnum.itemType.ball:
                itemName = "ボール回復";
                break;
            case ItemEnum.itemType.rare:
                itemName = "レア度アップ";
                break;
            case ItemEnum.itemType.sleep:
                itemName = "ねむりぐすり";
                break;
        }

        _itemText.text = itemName + _itemBaseText;
    }

    /// <summary>
    /// Itemを使用するかどうかのUIを閉じる
    /// </summary>
    public void CloseCheck()
    {
        MainController.GetInstance().PlayTapSE();
        gameObject.SetActive(false);
    }

    public void UseItem()
    {
        MainController.GetInstance().PlayTapSE();

        if (!MainController.GetInstance().useItem(_type))
        {
            _itemController.ShowShortageDialog();
        }

        // The item contents are refreshed whether or not the item was used.
        _itemController.RefreshItemContents();

        gameObject.SetActive(false);
    }
}
