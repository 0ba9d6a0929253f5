/*
 * Wires the settings panel's buttons to MainController: BGM on and off, SE on and off, and a back
 * button that only deactivates this object. Each button also plays the tap sound, added after its
 * main action so it runs after the switch. Initialize starts the panel hidden and should run only
 * once, because each call adds another set of listeners.
 */
using UnityEngine;
using UnityEngine.UI;

public class SettingController : ViewController {
	[SerializeField] 
	private Button _btnBgmOn;
	[SerializeField] 
	private Button _btnBgmOff;
	
	[SerializeField] 
	private Button _btnSeOn;
	
	[SerializeField] 
	private Button _btnSeOff;
	
	[SerializeField] 
	private Button _btnBack;

	public void Initialize () {
		this.gameObject.SetActive (false);

		_btnBgmOn.onClick.AddListener(delegate() {
			MainController.GetInstance().SwitchBgm(true);
		});
		
		// PlayMainBGM runs after SwitchBgm(true) in the same click, so the main track is requested
		// once BGM has been switched on.
		_btnBgmOn.onClick.AddListener(delegate { MainController.GetInstance().PlayMainBGM(); });

		_btnBgmOn.onClick.AddListener(delegate { MainController.GetInstance().PlayTapSE(); });

		_btnBgmOff.onClick.AddListener(delegate {
			MainController.GetInstance().SwitchBgm(false);
		});

		_btnBgmOff.onClick.AddListener(delegate { MainController.GetInstance().PlayTapSE(); });

		_btnSeOn.onClick.AddListener(delegate {
			MainController.GetInstance().SwitchSe(true);
		});
		
		_btnSeOn.onClick.AddListener(delegate { MainController.GetInstance().PlayTapSE(); });

		_btnSeOff.onClick.AddListener(delegate {
			MainController.GetInstance().SwitchSe(false);
		});
		
		_btnSeOff.onClick.AddListener(delegate { MainController.GetInstance().PlayTapSE(); });

		_btnBack.onClick.AddListener(delegate {
			this.gameObject.SetActive (false);
		});
		
		_btnBack.onClick.AddListener(delegate { MainController.GetInstance().PlayTapSE(); });

	}
}
