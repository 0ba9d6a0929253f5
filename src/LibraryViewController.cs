/*
 * Builds the library list once from the first sheet of the monster table, instantiating one item
 * per row, and opens the shared detail panel when an item is selected. open runs the one-time
 * initialize, notifies MainController, then shows the view. Both the close and menu buttons just
 * hide it.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class LibraryViewController : MonoBehaviour
{
    public RectTransform _listView;

    public LibraryDetailController _detail;

    public Button _btnClose;

    public Button _btnMenu;

    public TakaList _takamonList;
    
    public string _contentPath = "Contents/LibraryItem";
    
    private GameObject m_ContentResource;
    
    private bool m_WasInitialized = false;

    private List<LibraryContentController> _libraryItems;
    
    public List<int> ids;

    public void initialize()
    {
        if(m_WasInitialized){
            return;
        }
        _libraryItems = new List<LibraryContentController>();
        ids = new List<int>();
        initializeList();
        _detail.initialize();
        _btnClose.onClick.AddListener(close);
        _btnMenu.onClick.AddListener(close);
        
        // Starts hidden; open activates the view only after initialization has finished.
        gameObject.SetActive(false);
        m_WasInitialized = true;
    }

    public void open()
    {
        initialize();
        MainController.GetInstance().AccessLibrary();
        gameObject.SetActive(true);
    }
    
    public void close(){
        gameObject.SetActive(false);
    }


    public void initializeList()
    {
        // Loaded once per list build; every row instantiates this same prefab and parents it to
        // the list without keeping its world position.
        m_ContentResource = Resources.Load<GameObject>(_contentPath);
        foreach(var takamon in _takamonList.sheets[0].list)
        {
            var item = GameObject.Instantiate(m_ContentResource);
            item.transform.SetParent(_listView, false);
            var content = item.GetComponent<LibraryContentController>();
            MonsterInfo monsterInfo = new MonsterInfo(takamon.name,takamon.rarity,takamon.detail,takamon.image.ToString(),takamon.id);
            content.SetThumbnail(monsterInfo);

            _libraryItems.Add(content);
            ids.Add(monsterInfo._id);
            // The handler reads the item's fields at click time, so the detail shows whatever the
            // item holds at that moment.
            content.setOnSelectedEvent(()=>{
                _detail.show(content._itemImage.sprite, content._rarity,content._name,content._detail);
            });
        }

     }
    

    public void refreshThumbnailInfo(int monsterId){
        // Assumes ids start at 1 and follow the list order, so monster 1 maps to index 0.
        int index = monsterId -1;
        _libraryItems[index].SetThumbnailInfo();
    }
    
    public void PlayTapSE()
    {
        MainController.GetInstance().PlayTapSE();
    }

}
