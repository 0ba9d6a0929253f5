/*
 * Shows one store product with its image, name, description and yen price, and runs its in-app
 * purchase when Get is pressed. On success, a callback maps the product id to an item kind and
 * amount and adds that to the user's stock. On failure, a callback logs the reason. In both cases
 * the buy screen, shown by the same Get click, is hidden after one second.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Purchasing;

public class ShopDetailController : MonoBehaviour
{
	public Image _itemImage;

	public Text _itemName;

	public Text _description;

	public Text _price;

	public Button _btnClose;

	public Button _btnGet;

	[SerializeField]
	private GameObject buyScreen;
	
	/// <summary>
	/// Set by show and read by the Get handler at click time, so show must run before Get is
	/// pressed.
	/// </summary>
	private AppProduct m_AppProduct;

	private bool m_WasInitialized;

	public void initialize()
	{
		if(m_WasInitialized)
		{
			return;
		}
		_btnClose.onClick.AddListener(close);
		_btnClose.onClick.AddListener(MainController.GetInstance().PlayTapSE);
		// Get runs three listeners in order: start the purchase, show the buy screen, then play
		// the tap sound. The failure callback's two arguments are handed to PurchaseFailed in
		// reverse order.
		_btnGet.onClick.AddListener(()=>{
			IAPManager.GetInstance().purchase(m_AppProduct._product,(e) => {CompletePurchase(e); }, (i,p) => {PurchaseFailed(p,i);});
		});
		_btnGet.onClick.AddListener(() => ShowBuyScreen());
		_btnGet.onClick.AddListener(MainController.GetInstance().PlayTapSE);
		gameObject.SetActive(false);
		m_WasInitialized = true;
	}

	public void CompletePurchase(PurchaseEventArgs e)
	{	
		Debug.Log("CompletePurchase : " + e.purchasedProduct.definition.id);
		// Invoke finds the method by its name string, so renaming HiddenBuyScreen breaks this
		// delayed hide.
		Invoke("HiddenBuyScreen", 1f);
		
		// Each id selects an item kind and an amount; rare10, for example, adds 10 to the rare
		// stock. Unknown ids log an error and grant nothing, while the buy screen still hides.
		switch (e.purchasedProduct.definition.id)
		{
			case ("jp.soltanor.takamongo.full01"):
				AddBallItem(1);
				break;
			case ("jp.soltanor.takamongo.full10"):
				AddBallItem(10);
				break;				
			case ("jp.soltanor.takamongo.full50"):
				AddBallItem(50);
				break;
			case ("jp.soltanor.takamongo.rare01"):
				AddRareItem(1);
				break;
			case ("jp.soltanor.takamongo.rare10"):
				AddRareItem(10);
				break;				
			case ("jp.soltanor.takamongo.rare50"):
				AddRareItem(50);
				break;
			case ("jp.soltanor.takamongo.sleep01"):
				AddSleepItem(1);
				break;
			case ("jp.soltanor.takamongo.sleep10"):
				AddSleepItem(10);
				break;				
			case ("jp.soltanor.takamongo.sleep50"):
				AddSleepItem(50);
				break;
			case ("jp.co.dalrimex.kakintest.item1"):
				AddBallItem(10);
				break;
			case ("item1"):
				AddBallItem(10);
				break;
			default:
				Debug.LogError(e.purchasedProduct.definition.id + " is unknow product id!");
				break;
		}
    }
	
	private void AddBallItem(int AddValue)
	{
		
		// A read-modify-write under the ball key, so a stock of 4 plus 10 stores 14.
		int CurrentStock = UserInfo.GetInstance().getItemStock("ball");
		CurrentStock += AddValue;
		UserInfo.GetInstance().setItemStock("ball",CurrentStock);
	}
	
	private void AddRareItem(int AddValue)
	{
		
		int CurrentStock = UserInfo.GetInstance().getItemStock("rare");
		CurrentStock += AddValue;
		UserInfo.GetInstance().setItemStock("rare",CurrentStock);
	}
	private void AddSleepItem(int AddValue)
	{
		
		int CurrentStock = UserInfo.GetInstance().getItemStock("sleep");
		CurrentStock += AddValue;
		UserInfo.GetInstance().setItemStock("sleep",CurrentStock);
	}
	
	
	
	
	public void PurchaseFailed (PurchaseFailureReason purchaseFailureReason,Product product)
	{
		Debug.Log("PurchaseFailed");
        switch (purchaseFailureReason)
		{
			case PurchaseFailureReason.PurchasingUnavailable:
				Debug.Log("システムの購入機能が利用できません。");
				break;
			case PurchaseFailureReason.ExistingPurchasePending:
				Debug.Log("新たに購入をリクエストしましたが、すでに購入処理中でした。");
				break;
			case PurchaseFailureReason.ProductUnavailable:
				Debug.Log("ストアで購入できる商品ではありません。");
				break;
			case PurchaseFailureReason.SignatureInvalid:
				Debug.Log("課金レシートのシグネチャ検証に失敗しました。");
				break;
			case PurchaseFailureReason.UserCancelled:
				Debug.Log("ユーザーによるキャンセル");
				break;
			case PurchaseFailureReason.PaymentDeclined:
				Debug.Log("支払いに問題がありました。");
				break;
			case PurchaseFailureReason.Unknown:
				Debug.Log("認識不能な問題のある購入のすべて。");
				break;
			default:
				break;
		}
		// Runs for every failure reason, including those that fall to the silent default.
		Invoke("HiddenBuyScreen", 1f);
	}
	

	public void show(Sprite image ,AppProduct appProduct)
	{
		initialize();
		m_AppProduct = appProduct;
		_itemImage.sprite = image;
		_itemName.text = appProduct._item.item_name;
		_description.text = appProduct._item.description;
		// The "#,0" format groups thousands, so a price of 1200 becomes "1,200 円".
		_price.text = appProduct._item.price.ToString("#,0") + " 円";
		gameObject.SetActive(true);
	}

	public void close()
	{
		this.gameObject.SetActive(false);
	}
	
	public void ShowBuyScreen()
	{
		buyScreen.SetActive(true);
	}
	
	public void HiddenBuyScreen()
	{
		buyScreen.SetActive(false);
	}
}
