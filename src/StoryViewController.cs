/*
 * Steps through a series of story pages, plays a voice clip for each page, and shows the how-to
 * screen on first launch. Initialize reads the PlayerPrefs key "first": 0 shows the story, and any
 * other value starts the main BGM. PressedNextButton hides the current page and shows the next
 * one. After the last page it stores first=1, goes back to page 0 and hides itself. The toggle
 * turns BGM, SE and voice on or off together through the sound manager.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class StoryViewController : MonoBehaviour
{
    /// <summary>
    /// Index into storyViews of the page on screen; playVoice also uses it to pick the voice clip.
    /// </summary>
    private int storyCount = 0;
    public GameObject[] storyViews;
    [SerializeField] private HowToViewController _howtoController;
    [SerializeField] private AudioClip [] voices;
    [SerializeField]private AudioSource _audioSource;
    [SerializeField] private ToggleSwitch _storySoundToggle;

    private int mute;
    private bool showHowTo = false;
    [SerializeField]private bool _isPlaySE = false;
    private string howtoString = "はじめる";

    public void Initialize(){
        _isPlaySE = MainController.GetInstance().CheckStoryVoice();
        _storySoundToggle.isOn = _isPlaySE;
        _storySoundToggle.onValueChanged.AddListener(ChangeSound);

        int firstStart = PlayerPrefs.GetInt("first",0);
        if(firstStart == 0){
            VisibleStory(true, true);
        }else{
            MainController.GetInstance().PlayMainBGM();
        }
    }

    public void VisibleStory(bool visible, bool first = false)
    {
        MainController.GetInstance().PlayStoryBGM();
        if (visible)
        {
            this.gameObject.SetActive(true);
            // StartCoroutine needs an active GameObject, so SetActive(true) must come before it.
            StartCoroutine(playVoice());
            if(first){
                _howtoController.showHowTo(true);
            }
        }
        else
        {
            this.gameObject.SetActive(false);
        }
    }

    public void PressedNextButton()
    {
        if(showHowTo){
            showHowTo = false;
            VisibleStory(false);
            this.gameObject.SetActive(false);
        }else{
            storyViews[storyCount].SetActive(false);
            storyCount++;
            StartCoroutine(playVoice());

            // This check runs after the increment. With three pages, leaving index 2 makes
            // storyCount 3, which equals Length, so the story ends instead of indexing past the
            // array.
            if(storyCount == storyViews.Length){
                //story終わり
                PlayerPrefs.SetInt("first",1);
                storyCount = 0;
                storyViews[storyCount].SetActive(true);
                MainController.GetInstance().PlayMainBGM();
                this.gameObject.SetActive(false);
            }else{
                storyViews[storyCount].SetActive(true);
            }
        }
        MainController.GetInstance().PlayTapSE();

    }

    /// <summary>
    /// Page 0 and page 1 each play one clip. Page 2 plays voices[2], waits its length plus 0.2 s,
    /// then plays voices[3]. Other pages play nothing, and nothing plays while _isPlaySE is false.
    /// </summary>
    IEnumerator playVoice(){
        if(_isPlaySE){
            switch(storyCount){
                case 0:
                    _audioSource.clip = voices[0];
                    _audioSource.Play ();
                break;
                case 1:
                    _audioSource.clip = voices[1];
                    _audioSource.Play ();
                break;
                case 2:
                    _audioSource.clip = voices[2];
                    _audioSource.Play ();
                    yield return new WaitForSeconds(voices[2].length+0.2f);
                    _audioSource.clip = voices[3];
                    _audioSource.Play();
                break;
                default:
                break;
            }
            yield return new WaitForEndOfFrame();
        }
    }

    /// <summary>
    /// This reads the toggle's isOn instead of the canSe argument. Turning the toggle off stops the
    /// audio source and every coroutine on this object, which also cancels a pending wait before
    /// voices[3].
    /// </summary>
    public void ChangeSound(bool canSe){
        if(_storySoundToggle.isOn){
            MainController.GetInstance()._soundManager.setIsBgm(true);
            MainController.GetInstance()._soundManager.setIsSe(true);
            _isPlaySE = true;
            StartCoroutine(playVoice());
        }else{
            MainController.GetInstance()._soundManager.setIsBgm(false);
            MainController.GetInstance()._soundManager.setIsSe(false);
            _audioSource.Stop();
            _isPlaySE=false;
            this.StopAllCoroutines();
        }
    }
}
