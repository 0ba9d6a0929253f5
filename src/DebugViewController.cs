using UnityEngine;

public class DebugViewController : MonoBehaviour {
	// 残回復数関連の設定
	public UnityEngine.UI.Slider _recoveryCount;

    // 残回復時間(sec)
    public UnityEngine.UI.Slider _recoveryTime;

    public UnityEngine.UI.Slider _useCount;


	public void Start(){

        _recoveryCount.onValueChanged.AddListener (delegate(float value) {
			changeRecoveryCount();
		});

		_recoveryTime.onValueChanged.AddListener (delegate(float value) {
			changeRecoveryTime();
		});

		_useCount.onValueChanged.AddListener (delegate(float value) {
			changeUseCount();
		});
		// Listeners are attached first so that loading the saved values also pushes them into
		// UserInfo, whenever a saved value differs from the slider's current value.
		_recoveryTime.value = (float)PlayerPrefs.GetInt ("countTime",60);
		_recoveryCount.value = (float)PlayerPrefs.GetInt ("upCount",1);
		_useCount.value = (float)PlayerPrefs.GetInt ("useCount",1);
		// The panel starts hidden once it is set up.
		this.Close ();
	}
	public void changeRecoveryCount(){
		// The cast drops any fraction, so 2.7 becomes 2.
		int tmpUpCount = (int)_recoveryCount.value;
		VALVINOR.SingletonMonoBehaviour<UserInfo>.GetInstance ().setUpCount (tmpUpCount);
	}
	public void changeRecoveryTime(){
		int tmpTime = (int)_recoveryTime.value;
		VALVINOR.SingletonMonoBehaviour<UserInfo>.GetInstance ().setcountTime (tmpTime);
	}
	public void changeUseCount(){
		int tmpCount = (int)_useCount.value;
		VALVINOR.SingletonMonoBehaviour<UserInfo>.GetInstance ().setUseCount (tmpCount);
	}
	public void Close(){
		this.gameObject.SetActive(false);
	}
	public void Open(){
		this.gameObject.SetActive(true);
	}
}
