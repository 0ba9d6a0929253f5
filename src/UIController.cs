/*
 * Runs the game's on-screen controls. initialize finds the Button components on the menu, shop and
 * item objects and hooks each one to open its controller and play the tap sound. It also binds the
 * AR toggle to MainController, initializes every child view and wires the not-enough-balls and
 * reward dialogs. hiddenButtons and showButtons switch the six HUD objects together. Update counts
 * frames and shows a per-second FPS figure.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using VALVINOR.SoundManagement;

public class UIController : MonoBehaviour
{
	public ObjectController _objectController;
	
	public ObstractCharacter _obstractChara;
	public DetailViewController _detailGetView;
	public LevelViewController _levelView;
	public StoryViewController _storyView;
	public HowToViewController _howToView;
	public SettingController _settingView;

	public GameObject _btnMenu;
	public GameObject _btnShop;
	public GameObject _btnItem;
	public GameObject _btnTggle;
	public GameObject _ballBar;
	public GameObject _btnLevelBack;

	public ToggleSwitch _arToggle;

	UnityEngine.UI.Button _btnOpenMenu;
	public MenuController _menu;

	UnityEngine.UI.Button _btnOpenShop;
	public ShopController _shop;

	UnityEngine.UI.Button _btnOpenItem;
	public ItemController _item;

	public BallBarController _ballBarController;

	public DebugViewController _debugController;
	
	public CompleteDialogController _completeDialog;

	[SerializeField]
	GameObject _notEnoughView;

	[SerializeField]
	UnityEngine.UI.Button _notEnoughOk, _notEnoughNo;
	
	[SerializeField]
	UnityEngine.UI.Button _rewardButton;

	[SerializeField]
	GameObject _rewardDialog;

	[SerializeField]
	UnityEngine.UI.Button _rewardCloseButton;
	
	public UnityEngine.UI.Text _fpsText;

	private int frameCount;
	private float nextTime;
	
	public void initialize ()
	{
		_btnOpenMenu = _btnMenu.GetComponent<UnityEngine.UI.Button>();

		_btnOpenShop = _btnShop.GetComponent<UnityEngine.UI.Button>();

		_btnOpenItem = _btnItem.GetComponent<UnityEngine.UI.Button>();

		// Listeners are added, not replaced, so a second call to initialize would make each click
		// open its view and play the sound twice.
		_btnOpenMenu.onClick.AddListener(_menu.open);
		_btnOpenItem.onClick.AddListener(_item.open);
		_btnOpenShop.onClick.AddListener(_shop.open);
		
		_btnOpenMenu.onClick.AddListener(MainController.GetInstance().PlayTapSE);
		_btnOpenItem.onClick.AddListener(MainController.GetInstance().PlayTapSE);
		_btnOpenShop.onClick.AddListener(MainController.GetInstance().PlayTapSE);
		
		// The stored mode is applied before the listener is attached, so a change event raised by
		// this assignment cannot reach setARMode.
		_arToggle.isOn = MainController.GetInstance()._isARMode;
		_arToggle.onValueChanged.AddListener(MainController.GetInstance().setARMode);

		_menu.initialize();
		_item.initialize();
		_shop.initialize ();
		_levelView.initialize();
		_detailGetView.initilize();
		_ballBarController.initilize();
		_howToView.initialize();
		_storyView.Initialize();
		_settingView.Initialize();
		_completeDialog.Initialize();

		_notEnoughView.SetActive (false);
		_rewardDialog.SetActive(false);

		// Listeners run in the order they were added. OK opens the shop and then hides the HUD. No
		// returns to the level view and then hides the HUD.
		_notEnoughOk.onClick.AddListener (_shop.open);
		_notEnoughOk.onClick.AddListener (hiddenButtons);

		_notEnoughNo.onClick.AddListener (PressedLevelBackButton);
		_notEnoughNo.onClick.AddListener (hiddenButtons);
		
		_rewardButton.onClick.AddListener(showAppLovinVideo);
		_rewardCloseButton.onClick.AddListener(closeRewardDialog);
	}

	public void initializeWindow()
	{
		Debug.Log("initializeWindow");
		_obstractChara.setWindPow( MainController.GetInstance()._window );
	}

	public void showDetailGetView( bool show, UnityEngine.Events.UnityAction[] iActions )
	{
		_detailGetView.setCloseEvent( iActions );
		_detailGetView.showView(show);
	}
	
	public void PressedReloadButton()
	{
		SceneManager.LoadScene("main");
	}


	public void hiddenButtons()
	{
		_btnMenu.SetActive (false);
		_btnShop.SetActive (false);
		_btnItem.SetActive (false);
		_btnTggle.SetActive (false);
		_ballBar.SetActive (false);
		_btnLevelBack.SetActive (false);
	}

	public void showButtons()
	{
		_btnMenu.SetActive (true);
		_btnShop.SetActive (true);
		_btnItem.SetActive (true);
		_btnTggle.SetActive (true);
		_ballBar.SetActive (true);
		_btnLevelBack.SetActive (true);
	}
	
	public void refreshBallCount()
	{
		_ballBarController.setBallCount ();
	}

	void Start(){
		// The first FPS update happens one second after Start.
		nextTime = Time.time + 1f;
	}
	
	/// <summary>
	/// nextTime moves forward by exactly one second instead of being reset from Time.time, so each
	/// window stays one second long. If Start ran at 0.2, updates fire at 1.2, 2.2 and so on, each
	/// showing the frames counted in that window. After a stall of several seconds, the frames that
	/// follow each trigger an update with a small count until nextTime catches up.
	/// </summary>
	void Update() {
		frameCount++;
		if( Time.time >= nextTime ){
			_fpsText.text = frameCount.ToString();
			frameCount = 0;
			nextTime++;
		}
	}

	/// <summary>
	/// Going back to level selection also destroys the current monster and closes the not-enough
	/// dialog, so the dialog's No button leads here.
	/// </summary>
	public void PressedLevelBackButton()
	{
		_levelView.showLevel();
		_objectController._monsterController.DestroyMonster();
		hiddenNotEnoughBall ();
		
		//目覚めた時間の保存
		UserInfo.GetInstance().saveLastDate();
		
		MainController.GetInstance().PlayTapSE();
	}

	public void OpenWeb()
	{
		Application.OpenURL( "http://game-site.example/" );
	}
	
	public void ShowCompleteDialog( int iLevel)
	{
		_completeDialog.showDialog(iLevel);
	}

	public void showNotEnoughBall()
	{
		_notEnoughView.SetActive(true);
	}

	public void hiddenNotEnoughBall()
	{
		_notEnoughView.SetActive(false);
	}
	
	/// <summary>
	/// Music is stopped before the ad plays, and nothing in this method starts it again.
	/// </summary>
	public void showAppLovinVideo()
	{
		MainController.GetInstance()._adfurikunController.showAdfurikunRewardAd();
		Debug.Log("showAppLovinVideo");
		
		MainController.GetInstance().StopBGM();
	}
	
	public void showRewardDialog()
	{
		_rewardDialog.SetActive(true);
	}
	
	public void closeRewardDialog()
	{
		_rewardDialog.SetActive(false);
	}
}
