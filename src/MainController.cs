/*
 * Start sets up the scene in a fixed order: user data, UI and throwing first, then the web camera
 * if the saved AR flag is on, then a fresh wind roll. After that it is a front for sound,
 * analytics events, item use and level changes. Items are charged through UserInfo, and their
 * effect goes to the MonsterController behind _objectController.
 */
using UnityEngine;
using VALVINOR.SoundManagement;

/// <summary>
/// ゲームの起点。Start でユーザー情報、UI、投球、ARカメラ、風を初期化し、音やアイテムの窓口になる。
/// </summary>
public class MainController : VALVINOR.SingletonMonoBehaviour<MainController>
{
	public UIController _uiController;
	public Throw _throw;
	public ObjectController _objectController;
	public WebCameraController _webCameraController;
	public SoundManager _soundManager;
	public AdfurikunController _adfurikunController;

	// 風の強さ（マイナスで左向き）
	public float _window;

	/// <summary>
	/// Read from PlayerPrefs on each access; only 1 means on, so the default 0 on a fresh install
	/// counts as off.
	/// </summary>
	public bool _isARMode
	{
		get { return PlayerPrefs.GetInt("ar_mode", 0) == 1; }
	}

	void Start()
	{
		UserInfo.GetInstance().initilize();
		_uiController.initialize();
		_throw.initialize();

		// With AR off nothing is done here, and the camera gets no stop call.
		if (_isARMode)
		{
			setARMode(true);
		}

		initializeWindow();
	}

	public void setARMode(bool isOn)
	{
		// Saved before the camera is touched, so Start restores the same mode on the next launch.
		PlayerPrefs.SetInt("ar_mode", isOn ? 1 : 0);

		if (isOn)
		{
			_webCameraController.initilize();
			_webCameraController.play();
		}
		else
		{
			_webCameraController.stop();
		}
	}

	public void initializeWindow()
	{
		// Float Random.Range includes both ends, so the wind lies in [-1, 1]; for example, -0.35
		// blows left with strength 0.35.
		_window = Random.Range(-1f, 1f);
		_uiController.initializeWindow();
	}

	//レベル変更時に新しいモンスターを出す
	public void refreshLevel()
	{
		_objectController._monsterController.spawnMonster();
		BallBarController.GetInstance().refreshBallCountUI();
	}

	public void throwBall()
	{
		UserInfo.GetInstance().useBall();
		_soundManager.playSE(SEList.ATTACK);
	}

	/// <summary>
	/// 在庫が無ければ false。あれば一つ減らして効果を出す。
	/// </summary>
	public bool useItem(ItemEnum.itemType type)
	{
		UserInfo userInfo = UserInfo.GetInstance();
		if (!userInfo.CheckHaveItem(type))
		{
			return false;
		}

		// 列挙の名前がそのままアイテムIDになっている
		string itemId = type.ToString();
		userInfo.setItemStock(itemId, userInfo.getItemStock(itemId) - 1);

		switch (type)
		{
			case ItemEnum.itemType.ball:
				userInfo.useBallMaxItem();
				break;
			case ItemEnum.itemType.rare:
				// Only sets a flag; the rarer odds apply to the next spawnMonster call, which
				// clears it.
				_objectController._monsterController.useRareItem();
				break;
			case ItemEnum.itemType.sleep:
				_objectController._monsterController.sleepMonster();
				break;
		}
		return true;
	}

	public void AccessLevel()
	{
		// The label carries the difficulty, for example "Level 2" when m_DifficultMode is 2.
		GoogleAnalyticsV3.instance.LogEvent("Level", "Access", "Level " + UserInfo.GetInstance().m_DifficultMode, 0);
	}

	public void AccessShop()
	{
		GoogleAnalyticsV3.instance.LogEvent("Shop", "Access", "Open shop", 0);
	}

	public void AccessLibrary()
	{
		GoogleAnalyticsV3.instance.LogEvent("Library", "Access", "Open library", 0);
	}

	public void PlayTapSE()
	{
		_soundManager.playSE(SEList.ENTER);
	}

	public void PlayMainBGM()
	{
		_soundManager.playBGM(BGMList.MAIN);
	}

	public void PlayStoryBGM()
	{
		_soundManager.playBGM(BGMList.TITLE);
	}

	public void StopBGM()
	{
		_soundManager.stopBGM();
	}

	public void SwitchBgm(bool isOn)
	{
		_soundManager.setIsBgm(isOn);
	}

	public void SwitchSe(bool isOn)
	{
		_soundManager.setIsSe(isOn);
	}

	// ストーリーのボイスは効果音の設定に従う
	public bool CheckStoryVoice()
	{
		return _soundManager.isSe;
	}
}
