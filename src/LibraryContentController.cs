/*
 * Fills one library entry from a MonsterInfo: it loads the thumbnail sprite from Resources, copies
 * rarity, name and detail into public fields, then styles the entry by an ownership flag read from
 * PlayerPrefs. SetThumbnail must run before SetThumbnailInfo, because the latter reads the stored
 * _monsterInfo. setOnSelectedEvent replaces the button's listeners with the caller's action
 * followed by the tap sound.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class LibraryContentController : MonoBehaviour
{
    public Image _itemImage;        //アイテムの画像
    public Text _nameText;      //アイテム名
    public Material _singleColor;   //アイテム未所持時のマテリアル
    public string _thunbnailPath = "Image/";    //サムネイル画像のパス
    public int _rarity;     //レアリティ
    public string _name;    //タカモン名
    public string _detail;  //詳細
    public Button _btnSelect;   //ボタン

    private MonsterInfo _monsterInfo;   //タカモン情報

    public void setOnSelectedEvent(UnityAction action)
    {
        // Clearing first keeps repeated calls from stacking listeners; the caller's action then
        // runs before the tap sound.
        _btnSelect.onClick.RemoveAllListeners();

        _btnSelect.onClick.AddListener(action);
        _btnSelect.onClick.AddListener(MainController.GetInstance().PlayTapSE);
    }

    //コンテンツのサムネイル設定
    public void SetThumbnail(MonsterInfo monsterInfo)
    {
        _monsterInfo = monsterInfo; //情報の取得
        // With the default path, an image name "X" loads "Image/X".
        Sprite thumbnail = Resources.Load<Sprite>(_thunbnailPath + _monsterInfo._monsterImageName);

        //サムネイル画像が設定できない場合はデフォルト画像を設定
        if (thumbnail != null)
        {
            _itemImage.sprite = thumbnail;
        }
        else
        {
            // The fallback sprite sits under the same path, so changing _thunbnailPath moves it
            // too.
            Sprite defaultImage = Resources.Load<Sprite>(_thunbnailPath + "01");
            _itemImage.sprite = defaultImage;
        }

        _rarity = _monsterInfo._rare;    //タカモンのレアリティ情報を取得
        _name = _monsterInfo._monsterName;   //タカモン名の取得
        _detail = _monsterInfo._details; //詳細の設定

        SetThumbnailInfo();   //サムネイル情報の設定
    }

    public void SetThumbnailInfo()
    {
        // The key is "Monster" plus the id, so id 12 reads "Monster12". A missing key reads 0, so
        // the entry is treated as not owned.
        int monsterStatus = PlayerPrefs.GetInt("Monster" + _monsterInfo._id, 0); //1 = 所持
        if(monsterStatus == 1)
        {
            _itemImage.material = null;
            _nameText.text = _monsterInfo._monsterName;
            _btnSelect.interactable = true;
        }
        else
        {
            // Only the value 1 counts as owned. Any other value tints the image with the
            // single-color material, shows the id instead of the name, and disables the button so
            // the selected action cannot fire.
            _itemImage.material = _singleColor;
            _nameText.text = _monsterInfo._id.ToString();
            _btnSelect.interactable = false;
        }
    }
}
