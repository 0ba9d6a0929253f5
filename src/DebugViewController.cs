/*
 * Debug panel whose three sliders push their values, cast to int, into the UserInfo singleton on
 * every change; Start wires the listeners, loads saved values, then hides the panel until Open is
 * called.
 */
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
		// Listeners are added first, so loading saved values (defaults 60, 1, 1) also forwards
		// them to UserInfo when they differ from the slider's current value.
		_recoveryTime.value = PlayerPrefs.GetInt ("countTime",60);
		_recoveryCount.value = PlayerPrefs.GetInt ("upCount",1);
		_useCount.value = PlayerPrefs.GetInt ("useCount",1);
		this.Close ();
	}
	public void changeRecoveryCount(){
		// The cast truncates, so 2.7 becomes 2.
		VALVINOR.SingletonMonoBehaviour<UserInfo>.GetInstance ().setUpCount ((int)_recoveryCount.value);
	}
	public void changeRecoveryTime(){
		VALVINOR.SingletonMonoBehaviour<UserInfo>.GetInstance ().setcountTime ((int)_recoveryTime.value);
	}
	public void changeUseCount(){
		VALVINOR.SingletonMonoBehaviour<UserInfo>.GetInstance ().setUseCount ((int)_useCount.value);
	}
	public void Close(){
		this.gameObject.SetActive(false);
	}
	public void Open(){
		this.gameObject.SetActive(true);
	}
}
