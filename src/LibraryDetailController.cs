/*
 * Shows a detail panel for one library entry (image, name, description and a star rating), with
 * share buttons that each post through the SNS controller. initialize runs once: it collects the
 * star objects under the stars panel and wires the close button. show calls initialize first, then
 * fills the panel and activates it.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class LibraryDetailController : MonoBehaviour
{
	public Image _itemImage;
	public Text _rarity;
	public Text _itemName;
	public Text _description;
	
	
	[SerializeField]
	private GameObject _StarsPanel;

	[SerializeField]
	private GameObject[] _stars;

	[SerializeField]
	private Text _rareText;

	[SerializeField]	
	private GameObject _highStar;

	public Button _btnClose;

	public Button _btnTwitter;

	public Button _btnFacebook;

	public Button _btnLine;

	public SNSController _snsController;

	private bool m_WasInitialized;

	/// <summary>
	/// A rarity of up to 5 lights that many stars, so 3 lights stars 0 to 2. Above 5, a single high
	/// star shows with a count instead, so 7 gives "×7". A rarity of zero or below lights nothing.
	/// </summary>
	public void show(Sprite image , int rarity ,string itemName, string description)
	{
		initialize();
		_itemImage.sprite = image;
		_itemName.text = itemName;
		_description.text = description;
		resetStars();
		if(rarity > 5){
			_highStar.SetActive(true);
			_rareText.text = "×" + rarity;
		}else{
			_highStar.SetActive(false);
			_rareText.text = string.Empty;
			for(int i = 0 ; i < rarity ; i++){
				_stars[i].SetActive(true);
			}
		}

		gameObject.SetActive(true);
		// Listeners are cleared before each add so that repeated show calls do not stack duplicate
		// posts on one click.
		_btnTwitter.onClick.RemoveAllListeners();
		_btnTwitter.onClick.AddListener(()=>{
			_snsController.post(ExternalManager.SNSName.twitter);	
		});
		_btnFacebook.onClick.RemoveAllListeners();
		_btnFacebook.onClick.AddListener(()=>{
			_snsController.post(ExternalManager.SNSName.facebook);
		});
		_btnLine.onClick.RemoveAllListeners();
		_btnLine.onClick.AddListener(()=>{
			_snsController.post(ExternalManager.SNSName.line);
		});
	}

	public void close()
	{
		this.gameObject.SetActive(false);
	}

	public void initialize()
	{

		if(m_WasInitialized)
		{
			return;
		}
		// Holds five entries, filled in child order from the stars panel, and replaces whatever
		// was assigned in the inspector.
		_stars = new GameObject[5];
		_btnClose.onClick.AddListener(close);
		_btnClose.onClick.AddListener(MainController.GetInstance().PlayTapSE);
		gameObject.SetActive(false);
		m_WasInitialized = true;
		var count = 0;
		foreach(Transform _star in _StarsPanel.transform){
			_stars[count] = _star.gameObject;
			count++;
		}
		resetStars();
	}
	
	private void resetStars(){
		for(int i = 0 ; i < _stars.Length ; i++){
			_stars[i].SetActive(false);
		}
	}
	
}
