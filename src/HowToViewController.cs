/*
 * Controls whether the how-to screen is shown and which of its three buttons appear. initialize
 * wires the buttons and shows the screen only while the saved "first" preference is 0. showHowTo
 * opens it with only the start button for a first play, or with the back and menu buttons
 * otherwise. Every button closes the screen and plays the tap sound, and the start button also
 * starts the main music.
 */
using UnityEngine;
using UnityEngine.UI;

public class HowToViewController : MonoBehaviour
{

    [SerializeField]
    private GameObject _btnBackObj;
    private Button _btnBack;

    [SerializeField]
    private GameObject _btnMenuObj;
    private Button _btnMenu;

    [SerializeField]
    private GameObject _btnStartObj;
    private Button _btnStart;

    // Use this for initialization
    public void initialize()
    {
        setButtons();

        // A missing key defaults to 0, which counts as a first launch and leaves the screen
        // visible.
        int first = PlayerPrefs.GetInt("first", 0);

        if (first == 0)
        {
            gameObject.SetActive(true);
        }
        else
        {
            gameObject.SetActive(false);
        }
    }

    public void showHowTo(bool firstPlay)
    {
        gameObject.SetActive(true);

        if (firstPlay)
        {
            _btnBackObj.SetActive(false);
            _btnMenuObj.SetActive(false);
            _btnStartObj.SetActive(true);
        }
        else
        {
            _btnBackObj.SetActive(true);
            _btnMenuObj.SetActive(true);
            _btnStartObj.SetActive(false);
        }
    }

    private void setButtons()
    {
        _btnBack = _btnBackObj.GetComponent<Button>();
        _btnMenu = _btnMenuObj.GetComponent<Button>();
        _btnStart = _btnStartObj.GetComponent<Button>();

        _btnBack.onClick.AddListener(closeHowTo);
        _btnStart.onClick.AddListener(closeHowTo);
        _btnMenu.onClick.AddListener(closeHowTo);

        // Listeners run in the order they were added, so the screen closes before the music and
        // the tap sound start.
        _btnStart.onClick.AddListener(MainController.GetInstance().PlayMainBGM);
        _btnStart.onClick.AddListener(MainController.GetInstance().PlayTapSE);
        _btnBack.onClick.AddListener(MainController.GetInstance().PlayTapSE);
        _btnMenu.onClick.AddListener(MainController.GetInstance().PlayTapSE);
    }

    private void closeHowTo()
    {
        gameObject.SetActive(false);
    }
}
