/*
 * Draws a monster from the first TakaList sheet by weighted random, shows its sprite and settles
 * hits by the ball. Rarity sets both the draw odds and the catch chance, and the rare-item and
 * sleep flags last until the next draw. A catch saves the id in PlayerPrefs, refreshes the library
 * and opens the detail view, whose close button spawns the next monster.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// TakaList からモンスターを出し、ボールが当たると捕まえる（レアほど逃げやすい、眠っていれば必ず捕まる）。
/// </summary>
public class MonsterController : MonoBehaviour
{
    public TakaList _takaList;
    public Image _monsterImage;
    public UIController _uiController;
    public LibraryViewController _libraryView;
    public Ball _ball;

    private string _monsterSpriteBasePath = "Image/";
    private bool mRareUp;       // 次のモンスターをレアにする
    private bool mIsSleep;      // 眠っている

    public MonsterInfo _MonsterInfo { get; private set; }

    /// <summary>
    /// 出やすさ: レアほど小さく、レベルとレア度アップで差が縮む。
    /// </summary>
    public static float spawnWeight(int rarity, int level, bool rareUp)
    {
        // Worked: rarity 3 at level 0 gives power 2 and weight 1/9; at level 1 it gives weight
        // 1/3; with rareUp at level 0 it gives power 2/3 and weight ≈ 0.48.
        float power = 2f / (1 + level + (rareUp ? 2 : 0));
        return 1f / Mathf.Pow(rarity, power);
    }

    // 捕まえられる確率: レア度1で必ず、上がるほど下がる
    public static float catchChance(int rarity)
    {
        // Rarity 1 gives 1.0, rarity 5 gives 0.6, and rarity 10 or more is clamped to 0.1.
        return Mathf.Clamp(1.1f - 0.1f * rarity, 0.1f, 1f);
    }

    public void spawnMonster()
    {
        List<TakaList.Param> list = _takaList.sheets[0].list;
        int level = UserInfo.GetInstance().m_DifficultMode;

        float total = 0f;
        foreach (TakaList.Param param in list)
        {
            total += spawnWeight(param.rarity, level, mRareUp);
        }

        // For example, with weights 1 and 0.25 the total is 1.25: value 1.1 first drops to 0.1,
        // then below zero, picking the second row. The last row covers the case where value never
        // goes below zero, as when Random.value is 1.
        float value = Random.value * total;
        TakaList.Param monster = list[list.Count - 1];
        foreach (TakaList.Param param in list)
        {
            value -= spawnWeight(param.rarity, level, mRareUp);
            if (value < 0f)
            {
                monster = param;
                break;
            }
        }

        // Cleared only after both loops have read mRareUp, so a rare item affects this one draw.
        mRareUp = false;
        mIsSleep = false;
        _MonsterInfo = new MonsterInfo(monster.name, monster.rarity, monster.detail, monster.image, monster.id);
        _monsterImage.sprite = Resources.Load<Sprite>(_monsterSpriteBasePath + monster.image);
        gameObject.SetActive(true);
        Debug.Log("Monster : " + monster.name);
    }

    public void DestroyMonster()
    {
        _MonsterInfo = null;
        gameObject.SetActive(false);
    }

    public void useRareItem()
    {
        mRareUp = true;
    }

    public void sleepMonster()
    {
        mIsSleep = true;
    }

    // 図鑑のモンスターを全部持っているか
    public bool isComplete()
    {
        foreach (TakaList.Param param in _takaList.sheets[0].list)
        {
            if (PlayerPrefs.GetInt("Monster" + param.id, 0) != 1)
            {
                return false;
            }
        }
        return true;
    }

    void OnCollisionEnter(Collision collision)
    {
        if (collision.gameObject.tag != Const.BALL_TAG || _MonsterInfo == null)
        {
            return;
        }

        if (!mIsSleep && Random.value >= catchChance(_MonsterInfo._rare))
        {
            Debug.Log("逃げられた : " + _MonsterInfo._monsterName);
            _ball.finishThrow();
            return;
        }

        _ball.resetBall();
        // Read before saving, so the dialog shows only on the catch that completes the set.
        bool wasComplete = isComplete();
        PlayerPrefs.SetInt("Monster" + _MonsterInfo._id, 1);
        _libraryView.refreshThumbnailInfo(_MonsterInfo._id);

        // 詳細を閉じたら次のモンスターを出し、投球に戻る（前回の分は外す）
        _uiController._detailGetView.mCloseButton.onClick.RemoveAllListeners();
        _uiController.showDetailGetView(true, new UnityAction[] { spawnMonster, _ball.finishThrow });

        if (!wasComplete && isComplete())
        {
            _uiController.ShowCompleteDialog(UserInfo.GetInstance().m_DifficultMode);
        }
    }
}
