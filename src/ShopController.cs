/*
 * Runs the shop panel that lists purchasable products from IAPManager. initialize runs once: it
 * wires the close and menu buttons, each with the tap sound, and creates a coroutine that waits
 * for IAPManager to finish before building the list. If the object is inactive, the coroutine
 * waits for OnEnable. open checks reachability and either shows the offline overlay or notifies
 * MainController and rebuilds the rows. close warns through UIController when the player's ball
 * stock check fails.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


public class ShopController : ViewController {

    private bool m_WasInitialized;

    public GameObject _listView;
    public ShopDetailController _shopDetail;
    public Button _btnClose;
    public Button _btnMenu;
    public MenuController _menuController;
    public string _contentPath = "Contents/ShopItem"; //コンテンツプレハブのパス

    private GameObject m_ContentResource;  //リソースプレハブ
    [SerializeField]
    private AppProduct[] m_AppProducts;
    /// <summary>
    /// This holds the pending setup coroutine. It is cleared once the coroutine finishes, so
    /// OnEnable does not start it again.
    /// </summary>
    private IEnumerator m_InitializeIterator;

    [SerializeField]
    private GameObject _notConnectView;
    private bool _connectedInternet;

    [SerializeField]
    private UIController _uiController;

    //アイテムのList
    private List<GameObject> items;


    public void initialize()  {
        if (m_WasInitialized) return;

        items = new List<GameObject>();
        _shopDetail.initialize();
        _btnClose.onClick.AddListener(close);
        _btnMenu.onClick.AddListener(openMenu);
        _btnClose.onClick.AddListener(MainController.GetInstance().PlayTapSE);
        _btnMenu.onClick.AddListener(MainController.GetInstance().PlayTapSE);

        m_InitializeIterator = initializeAsync();
        // StartCoroutine cannot run on an inactive object, so in that case the start is left to
        // OnEnable.
        if (isActiveAndEnabled)
        {
            StartCoroutine(m_InitializeIterator);
        }

        // Deactivating the object halts a coroutine started above. Because m_InitializeIterator is
        // still set, OnEnable resumes that same iterator on the next activation.
        gameObject.SetActive(false);
        m_WasInitialized = true;

        _notConnectView.SetActive(false);

        CheckInternetConnect();
    }

    private void CheckInternetConnect()
    {
        // Carrier and local network both count as connected; only NotReachable counts as offline.
        switch (Application.internetReachability)
        {
            case NetworkReachability.NotReachable:
                _connectedInternet = false;
                break;
            case NetworkReachability.ReachableViaCarrierDataNetwork:
                _connectedInternet = true;
                break;
            case NetworkReachability.ReachableViaLocalAreaNetwork:
                _connectedInternet = true;
                break;
        }
        Debug.Log("connection : " + _connectedInternet);

    }

    public void openMenu()
    {
        // Closing the shop first also runs the ball stock check in close before the menu appears.
        close();
        _menuController.open();
    }
    
    private IEnumerator initializeAsync() {
        IAPManager.GetInstance().InitializeList();
        // This polls once per frame until IAPManager reports itself initialized.
        while (!IAPManager.GetInstance()._wasInitialized) {
            yield return 0;
        }

        initializeList();
        m_InitializeIterator = null;
    }
    
    private void initializeList() {
        // Old rows are destroyed before rebuilding, so repeated opens do not duplicate products.
        foreach (GameObject obj in items)
        {
            Destroy(obj);
        }
        items.Clear();

        Debug.Log("InitializeList1");
        if (IAPManager.GetInstance() == null)
        {
            return;
        }
        Debug.Log("InitializeList2");

        m_AppProducts = IAPManager.GetInstance().getAllAppProducts();
        m_ContentResource = Resources.Load<GameObject>(_contentPath);  //リソースフォルダからパス先にあるものを保持しておく

        //アイテムの作成//同じものを沢山インスタンスを作成 
        for (int i = 0; i < m_AppProducts.Length; i++)
        {
            string image_name = m_AppProducts[i]._item.image_name;
            string item_name = m_AppProducts[i]._item.item_name;
            string description = m_AppProducts[i]._item.description;
            // The price becomes a string here, and ShopContentController appends the yen sign.
            string price = m_AppProducts[i]._item.price.ToString();

            ItemInfo itemInfo = new ItemInfo(image_name, item_name, description, price);

            //ゲームオブジェクトの個数を指定した数分作成
            GameObject content = Instantiate(m_ContentResource);
            items.Add(content);
            // Passing false keeps the prefab's local layout instead of its world position under
            // the list.
            content.transform.SetParent(_listView.transform, false);  //リストビュー直下に作成したContentを配置
            ShopContentController contentController = content.GetComponent<ShopContentController>();

            //サムネイル表示
            contentController.SetContentThumbnail(itemInfo);

            //選択時に詳細を表示
            UnityEngine.Events.UnityAction action = () => {
                // contentController is declared inside the loop, so each closure shows its own
                // row's sprite and product. _appProduct is read at click time, after initialize
                // below has set it.
                _shopDetail.show(contentController._productImage.sprite, contentController._appProduct);
            };

            contentController.initialize(m_AppProducts[i], action);
            
        }

        Debug.Log("m_AppProducts : " + m_AppProducts.Length);
    }

    private void OnEnable() {
        if (m_InitializeIterator != null)
        {
            StartCoroutine(m_InitializeIterator);
        }
    }

    public override void open()
    {
        // The base open runs before the check, so the panel appears either way. When offline, only
        // the overlay is shown and the list is left as it was.
        base.open();
        CheckInternetConnect();
        if (!_connectedInternet)
        {
            //ネット回線が死んでいたら
            _notConnectView.SetActive(true);
            return;
        }
        _notConnectView.SetActive(false);

        MainController.GetInstance().AccessShop();

        // The list is rebuilt from IAPManager on every open that has a connection.
        initializeList();
    }

    /// <summary>
    /// 閉じる処理
    /// </summary>
    public override void close()
    {
        base.close();
        // This check runs after the panel has closed; when it returns false, the not-enough-balls
        // notice is shown.
        if (!UserInfo.GetInstance().checkStockBall())
        {
            _uiController.showNotEnoughBall();
        }
    }

    public void playTapSe()
    {
        MainController.GetInstance().PlayTapSE();
    }   
}
