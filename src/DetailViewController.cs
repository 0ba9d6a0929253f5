/*
 * Shows a detail panel for the monster held by _monsterController and slides it between an
 * on-screen and an off-screen anchored position. initilize must run first: it caches the
 * RectTransform, wires the three share buttons to the SNS controller and fills the star array from
 * the star panel's children. showView(true) fills the panel and slides it in. The close button,
 * set up through setCloseEvent, runs the caller's actions and then showView(false), which enables
 * throwing again, resets the main window, plays the tap sound and slides the panel out.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.SocialPlatforms;

public class DetailViewController : MonoBehaviour
{
    public Button mCloseButton;
    public Button _btnTwitter;
    public Button _btnFacebook;
    public Button _btnLine;

    public SNSController _snsController;
    public ObjectController _objectController;
    public MainController _mainController;

    private Vector2 mShowPosition = new Vector2(0, 0);
    private Vector2 mHiddenPosition = new Vector2(0, -2000);

    // DetailView
    [SerializeField]
    private MonsterController _monsterController;
    private RectTransform mRectTransform;

    [SerializeField]
    private Image _monsterImage;
    [SerializeField]
    private Text _monsterName;
    [SerializeField]
    private Text _monsterDetails;

    [SerializeField]
    private GameObject _StarPanel;
    [SerializeField]
    private GameObject[] _stars;
    [SerializeField]
    private Text _rareText;
    [SerializeField]
    private GameObject _highStar;

    private string _monsterSpriteBasePath = "Image/";

    /// <summary>
    /// Listeners run in the order they were added, so the caller's actions fire before the panel
    /// starts sliding out; calling this again adds the same listeners a second time rather than
    /// replacing them.
    /// </summary>
    public void setCloseEvent(UnityAction[] iActions)
    {
        for (int i = 0; i < iActions.Length; i++)
        {
            mCloseButton.onClick.AddListener(iActions[i]);
        }

        mCloseButton.onClick.AddListener(
            () => { showView(false); }
        );
    }

    public void initilize()
    {
        mRectTransform = GetComponent<RectTransform>();

        _btnTwitter.onClick.AddListener(delegate {
            _snsController.post(ExternalManager.SNSName.twitter);
        });
        
        _btnFacebook.onClick.AddListener(delegate {
            _snsController.post(ExternalManager.SNSName.facebook);
        });
        
        _btnLine.onClick.AddListener(delegate {
            _snsController.post(ExternalManager.SNSName.line);
        });

        // The child order under the star panel sets the array order, so _stars[i] is child i, and
        // setMonsterInfo lights stars by that index.
        int i = 0;
        foreach (Transform c in _StarPanel.transform)
        {
            _stars[i] = c.gameObject;
            i++;
        }

    }

    public void showView(bool show)
    {
        Vector2 from;
        Vector2 to;

        if (show)
        {
            from = mHiddenPosition;
            to = mShowPosition;			

            this.setMonsterInfo();
        }
        else
        {
            from = mShowPosition;
            to = mHiddenPosition;            

            _objectController.EnableThrow();
            _mainController.initializeWindow();
            MainController.GetInstance().PlayTapSE();
        }


        // iTween moves a Vector2 from one position to the other over 0.3 seconds and calls
        // MoveView by name on each update with the current value, which needs mRectTransform
        // already cached by initilize.
        Hashtable moveAnimation = new Hashtable();
        moveAnimation.Add("time", 0.3f);
        moveAnimation.Add("from", from);
        moveAnimation.Add("to", to);
        moveAnimation.Add("onUpdate", "MoveView");

        iTween.ValueTo(gameObject, moveAnimation);
    }


    private void MoveView(Vector2 moveValue)
    {
        mRectTransform.anchoredPosition = moveValue;
    }

    private void setMonsterInfo()
    {
        Debug.Log("setMonsterInfo");

        // All stars are turned off first, so a lower rating shown after a higher one doesn't keep
        // stars from the earlier monster lit.
        foreach (GameObject star in _stars)
        {
            star.SetActive(false);
        }

        MonsterInfo info = new MonsterInfo();
        info.Copy(_monsterController._MonsterInfo);

        _monsterImage.sprite = Resources.Load<Sprite>(_monsterSpriteBasePath + info._monsterImageName);
        _monsterName.text = info._monsterName;
        _monsterDetails.text = info._details;

        // Ratings above 6 show one high star with a count text and left alignment, e.g. rare 8
        // gives "×8"; ratings up to 6 light that many stars, centred, with empty text, e.g. rare 3
        // lights _stars[0] to _stars[2].
        if (info._rare > 6)
        {
            _highStar.SetActive(true);
            _StarPanel.GetComponent<GridLayoutGroup>().childAlignment = TextAnchor.UpperLeft;
            _rareText.text = "×" + info._rare;
        }
        else
        {
            for (int i = 0; i < info._rare; i++)
            {
                _stars[i].SetActive(true);
            }
            _highStar.SetActive(false);
            _StarPanel.GetComponent<GridLayoutGroup>().childAlignment = TextAnchor.UpperCenter;
            _rareText.text = string.Empty;
        }
    }
}
