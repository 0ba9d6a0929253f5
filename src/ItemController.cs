/*
 * Runs the item list screen. initialize wires every row found under _listView, the close and shop
 * buttons and the shortage dialog, and m_WasInitialized stops it from running twice. Opening the
 * screen refreshes each row's stock count, and closing it shows or hides the not-enough-ball
 * notice based on UserInfo. The shop button closes this screen before opening ShopController, so
 * the close-time stock check also runs on that path.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ItemController : ViewController {

	public ShopController _shopController;

    bool m_WasInitialized;

    public GameObject _listView;

	public Button _btnClose;
	public Button _btnShop;

    private List<ItemContentController> itemContents ;

    [SerializeField]
    private ItemUseCheckController _itemUserCheckControlelr;

    [SerializeField]
    private GameObject _shortageDialog;

    [SerializeField]
    private Button _btnShortageShop;

    [SerializeField]
    private Button _btnShortageClose;

    [SerializeField]
    private UIController _uiController;

    public void initialize () {

		// Later calls return here, so listeners are not added a second time and itemContents is
		// not rebuilt.
		if (m_WasInitialized) {
			return;
		}
        itemContents = new List<ItemContentController>();

        this.gameObject.SetActive (false);
        
        listInitialize();

        _btnClose.onClick.AddListener (close);
        _btnShop.onClick.AddListener (openShop);

		_btnClose.onClick.AddListener (MainController.GetInstance().PlayTapSE);	
		_btnShop.onClick.AddListener(MainController.GetInstance().PlayTapSE);

		m_WasInitialized = true;

        _itemUserCheckControlelr.Initialize();

        _btnShortageClose.onClick.AddListener(HiddenShortageDialog);
        _btnShortageClose.onClick.AddListener(MainController.GetInstance().PlayTapSE);

        _btnShortageShop.onClick.AddListener(HiddenShortageDialog);
        _btnShortageShop.onClick.AddListener(MainController.GetInstance().PlayTapSE);

        // Listeners run in the order they were added, so the shortage dialog hides and the tap
        // sound plays before openShop closes this view.
        _btnShortageShop.onClick.AddListener(openShop);

        _shortageDialog.SetActive(false);
    }

    private void listInitialize()
    {
        // Every direct child of _listView must carry an ItemContentController; otherwise
        // GetComponent returns null and the initialize call on it throws.
        foreach (Transform child in _listView.transform)
        {
            ItemContentController itemContentController = child.GetComponent<ItemContentController>() ;
            itemContentController.initialize();

            itemContents.Add(itemContentController);
        }
    }


    public void openShop()
    {
        close();
		_shopController.open();
	}

    public override void open()
    {
        base.open();
        RefreshItemContents();
    }
    
    public void RefreshItemContents(){
        foreach(ItemContentController itemContent in itemContents){
            itemContent.setItemInfo();
        }
    }

    public void ShowShortageDialog()
    {
        _shortageDialog.SetActive(true);
    }

    public void HiddenShortageDialog()
    {
        _shortageDialog.SetActive(false);
    }

    public override void close()
    {
        base.close();
        // When checkStockBall is false there is no ball left to throw, so the notice is shown;
        // this is checked again on every close.
        if (!UserInfo.GetInstance().checkStockBall())
        {
            _uiController.showNotEnoughBall();
        }
        else
        {
            _uiController.hiddenNotEnoughBall();
        }
    }
}
