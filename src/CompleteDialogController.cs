using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// レベルのモンスターを全部集めた時のダイアログ。
/// </summary>
public class CompleteDialogController : MonoBehaviour
{
    public Button _btnClose;
    public Text _levelText;

    public void Initialize()
    {
        gameObject.SetActive(false);
        _btnClose.onClick.AddListener(close);
        _btnClose.onClick.AddListener(MainController.GetInstance().PlayTapSE);
    }

    // level は 0 から
    public void showDialog(int level)
    {
        _levelText.text = "レベル" + (level + 1) + " コンプリート！\nすべてのモンスターを集めました";
        gameObject.SetActive(true);
    }

    public void close()
    {
        gameObject.SetActive(false);
    }
}
