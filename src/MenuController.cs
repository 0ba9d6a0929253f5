/*
 * Wires the menu panel's buttons to the other views and to external pages. initialize runs once:
 * it initializes the library, registers every button listener, hides the panel and builds the
 * contact mailto link from escaped subject and body text. The level button hands off to
 * UIController and closes the menu. Story, how-to and settings open their own views, and the
 * terms, privacy, company and contact buttons pass a URL to Application.OpenURL.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class MenuController : ViewController
{
    private bool m_WasInitialized;
    //！重いのでプレハブが入ってる子オブジェクトをインタラクティブにする
    public LibraryViewController _library;
    public LevelViewController _levelView;
    public StoryViewController _storyView;
    public HowToViewController _howtoView;
    public UIController _uiController;
    public SettingController _settingController;
    public Button _btnClose;

    //！メニューリスト個々のボタン
    [Header("Menu List")]
    public Button _btnLevel;
    public Button _btnLibrary;
    public Button _btnStory;
    public Button _btnHowTo;
    public Button _btnSetting;
    public Button _btnTerms;
    public Button _btnPrivacy;
    public Button _btnCompany;
    public Button _btnContact;
    
    //! Policy Urls
    private string termsUrl = "http://www.company.example/jp/terms.html";
    private string privacyUrl = "http://www.company.example/jp/privacy.html";
    private string companyUrl = "http://www.company.example/jp/";
    private string email = "appinfo@company.example";
    private string subject = "タカモンGOについて";
    private string body =string.Empty;
    private string contactUrl = string.Empty;

    public void initialize()
    {
        // The guard matters because buttonSettings only adds listeners. A second run would
        // register every handler twice and escape the subject and body again.
        if (m_WasInitialized) return; //初回だけ実行する

        _library.initialize();
        buttonSettings();

        gameObject.SetActive(false);
        m_WasInitialized = true;
        // Escaping happens exactly once under the guard. A second escape would turn each percent
        // sign into "%25" and corrupt the link.
        body = Uri.EscapeDataString(body);
        subject = Uri.EscapeDataString(subject);
        // The result has the form "mailto:address?subject=...&body=..." with the escaped values.
        // The body is empty, so it ends in "&body=".
        contactUrl = "mailto:" + email + "?subject=" + subject + "&body=" + body;
    }

    //！メニューリスト個々にイベントを登録している
    private void buttonSettings()
    {
        _btnClose.onClick.AddListener(close);
        _btnLibrary.onClick.AddListener(_library.open);
        // Both listeners on the level button run in registration order: UIController first, then
        // the menu closes.
        _btnLevel.onClick.AddListener(_uiController.PressedLevelBackButton);
        _btnLevel.onClick.AddListener(close);
        _btnStory.onClick.AddListener(() => {
            _storyView.VisibleStory(true, false);
        });
        _btnHowTo.onClick.AddListener(() =>
        {
            _howtoView.showHowTo(false);
        });

        _btnTerms.onClick.AddListener(() =>
        {
            showUrl(termsUrl);
        });
        _btnPrivacy.onClick.AddListener(() =>
        {
            showUrl(privacyUrl);
        });
        _btnCompany.onClick.AddListener(() =>
        {
            showUrl(companyUrl);
        });
        _btnContact.onClick.AddListener(() =>
        {
            showUrl(contactUrl);
        });
        _btnSetting.onClick.AddListener(() =>
        {
            _settingController.open();
        });
    }

    private void showUrl(string url)
    {
        // Hands the string to the operating system, which opens a browser for http links or a mail
        // client for the mailto link.
        Application.OpenURL(url);
    }

    public void playTapSE()
    {
        MainController.GetInstance().PlayTapSE();
    }
}
