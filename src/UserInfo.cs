/*
 * Keeps the player's ball stock for each difficulty in PlayerPrefs and refills it over time.
 * Stocks, limits, the difficulty and the last check time are properties read from and written to
 * PlayerPrefs keys, with the per-difficulty values indexed by m_DifficultMode. initilize loads the
 * refill settings, applies the refills owed since the last check and starts a coroutine that
 * checks once a second; each full countTime seconds adds upCount balls, up to the limit. Pausing
 * saves the check time, and resuming runs the refill check again.
 */
using UnityEngine;
using System.Collections;

public class UserInfo : VALVINOR.SingletonMonoBehaviour<UserInfo>
{

    public int _ballStock;
    public int _ballLimit;
    public long _prev;

    long countUpTime;

    public float _countCheckTime;

    /// <summary>
    /// Each read builds a new array from PlayerPrefs, so changing one element does nothing until
    /// the whole array is assigned back; a missing stock defaults to that difficulty's limit, so a
    /// new player starts full.
    /// </summary>
    private int[] m_BallStocks
    {
        get
        {
            return new int[] {
                PlayerPrefs.GetInt("ball_stack_0", m_BallLimits[0]),
                PlayerPrefs.GetInt("ball_stack_1", m_BallLimits[1]),
                PlayerPrefs.GetInt("ball_stack_2", m_BallLimits[2])
            };
        }
        set
        {
            PlayerPrefs.SetInt("ball_stack_0", value[0]);
            PlayerPrefs.SetInt("ball_stack_1", value[1]);
            PlayerPrefs.SetInt("ball_stack_2", value[2]);
        }
    }

    private int[] m_BallLimits
    {
        // Defaults are 10, 15 and 20 balls for difficulties 0, 1 and 2.
        get { return new int[] { PlayerPrefs.GetInt("ball_limit_0", 10), PlayerPrefs.GetInt("ball_limit_1", 15), PlayerPrefs.GetInt("ball_limit_2", 20) }; }
        set
        {
            PlayerPrefs.SetInt("ball_limit_0", value[0]);
            PlayerPrefs.SetInt("ball_limit_1", value[1]);
            PlayerPrefs.SetInt("ball_limit_2", value[2]);
        }
    }

    /// <summary>
    /// Used as the index into the three-element stock and limit arrays, so only values 0 to 2
    /// select a slot.
    /// </summary>
    public int m_DifficultMode
    {
        get { return PlayerPrefs.GetInt("difficult_mode", 0); }
        set { PlayerPrefs.SetInt("difficult_mode", value); }
    }

    /// <summary>
    /// Stored as a tick count in a string, keyed by difficulty; a missing value reads as 0.
    /// </summary>
    private long m_LastCheckDate
    {
        get { return long.Parse(PlayerPrefs.GetString("last_check_date_" + m_DifficultMode, "0")); }
        set { PlayerPrefs.SetString("last_check_date_" + m_DifficultMode, value.ToString()); }
    }

    public int m_BallStock
    {
        get { return m_BallStocks[m_DifficultMode]; }
        private set
        {
            // Reads all three, changes one slot and writes all three back, because the getter
            // returns a fresh copy.
            int[] balls = m_BallStocks;
            balls[m_DifficultMode] = value;
            m_BallStocks = balls;
        }
    }

    public int m_BallLimit
    {
        get { return m_BallLimits[m_DifficultMode]; }
        private set
        {
            int[] limits = m_BallLimits;
            limits[m_DifficultMode] = value;
            m_BallLimits = limits;
        }
    }

    public int getItemStock(string iItemId)
    {
        return PlayerPrefs.GetInt("item_stock_" + iItemId, 0);
    }

    public void setItemStock(string iItemId, int iStock)
    {
        PlayerPrefs.SetInt("item_stock_" + iItemId, iStock);
    }

    /// <summary>
    /// Refill defaults: one ball every 300 seconds and one ball taken per use; setParams reloads
    /// all three from PlayerPrefs.
    /// </summary>
    private long countTime = 300;
    private int upCount = 1;
    private int useCount = 1;

    public void setcountTime(int time)
    {
        countTime = time;
        // The period is kept in ticks, e.g. 300 seconds gives 300 × 10,000,000 = 3,000,000,000
        // ticks.
        countUpTime = countTime * System.TimeSpan.TicksPerSecond;
        PlayerPrefs.SetInt("countTime", time);
    }

    public void setUpCount(int up)
    {
        upCount = up;
        PlayerPrefs.SetInt("upCount", up);
    }

    public void setUseCount(int count)
    {
        useCount = count;
        PlayerPrefs.SetInt("useCount", count);
    }

    public void reduceBall(int count)
    {
        this.updateLastCheckDate();
    }

    // Use this for initialization
    public void initilize()
    {
        this.setParams();

        this.checkResume();
        StartCoroutine(checkCountup());

        // Caps the frame rate at 30 frames per second.
        Application.targetFrameRate = 30;
    }

    private void updateLastCheckDate()
    {
        this.m_LastCheckDate = System.DateTime.Now.Ticks;
    }

    public bool checkStockBall()
    {
        if (m_BallStock > 0)
        {
            return true;
        }
        return false;

    }

    void OnApplicationPause(bool pauseStatus)
    {
        if (pauseStatus)
        {
            this.saveLastDate();
        }
        else
        {
            this.checkResume();
        }
    }

    public void saveLastDate()
    {
        long now = System.DateTime.Now.Ticks;
        // span measures from _prev, the time of the last refill or resume; a missing check time is
        // set to now, and if more than one refill period has passed since _prev it is reset to
        // now, otherwise it is kept, so the part of a period already elapsed still counts after
        // resuming.
        long span = now - _prev;

        Debug.Log("Save : " + span + " count : " + countUpTime);

        if (m_LastCheckDate == 0)
        {
            m_LastCheckDate = System.DateTime.Now.Ticks;
        }
        else if (span > countUpTime)
        {
            Debug.Log("LastUpdate");
            m_LastCheckDate = System.DateTime.Now.Ticks;
        }
        else
        {
            Debug.Log("NotLastUpdate");
        }
    }

    IEnumerator checkCountup()
    {
        while (true)
        {
            long now = System.DateTime.Now.Ticks;
            long span = now - m_LastCheckDate;
            // Whole seconds since the last check, e.g. 1234.5 seconds floors to 1234.
            _countCheckTime = Mathf.Floor((float)span / System.TimeSpan.TicksPerSecond);

            // checkCount is called only after at least one full period; it then resets the check
            // time to now, so the next refill needs another full period.
            if (span >= countUpTime)
            {
                checkCount(span);
            }
            yield return new WaitForSeconds(1f);
        }
    }

    public void useBall()
    {
        // Subtracts useCount and clamps to the range 0 to the limit, e.g. stock 1 with useCount 2
        // becomes 0.
        m_BallStock = Mathf.Clamp(m_BallStock - useCount, 0, m_BallLimit);
        BallBarController.GetInstance().refreshBallCountUI();
    }

    public void checkCount(long span)
    {
        // Integer division counts whole periods: with 300 seconds, a span of 700 seconds gives 2,
        // and the leftover 100 seconds is dropped because the check time is reset to now.
        int count = (int)(span / countUpTime);

        if (count >= 1)
        {
            m_BallStock = Mathf.Clamp(m_BallStock + count * upCount, 0, m_BallLimit);
            _prev = System.DateTime.Now.Ticks;
            m_LastCheckDate = _prev;

            // The ball bar is refreshed only when its instance exists.
            if (BallBarController.GetInstance() != null)
            {
                BallBarController.GetInstance().refreshBallCountUI();
            }
        }
    }

    public void checkResume()
    {
        // Settings and countUpTime are reloaded first, so the current period applies; with no
        // saved check time m_LastCheckDate is 0, so span is the whole tick count of now and, with
        // default settings, the stock fills to its limit.
        this.setParams();

        countUpTime = countTime * System.TimeSpan.TicksPerSecond;

        _prev = m_LastCheckDate;

        long now = System.DateTime.Now.Ticks;
        long span = now - _prev;

        checkCount(span);
    }

    private void setParams()
    {
        countTime = PlayerPrefs.GetInt("countTime", 300);
        upCount = PlayerPrefs.GetInt("upCount", 1);
        useCount = PlayerPrefs.GetInt("useCount", 1);
    }


    public void useBallMaxItem()
    {
        // Sets the stock straight to the current difficulty's limit.
        m_BallStock = Mathf.Clamp(m_BallLimit, 0, m_BallLimit);
        BallBarController.GetInstance().refreshBallCountUI();
    }

    public bool CheckHaveItem(ItemEnum.itemType _item)
    {
        // Maps the item type to the id used in the item_stock_ key, e.g. sleep reads
        // item_stock_sleep; the result is true only when that stock is above 0.
        string itemId = string.Empty;

        switch (_item)
        {
            case ItemEnum.itemType.ball:
                itemId = "ball";
                break;
            case ItemEnum.itemType.rare:
                itemId = "rare";
                break;
            case ItemEnum.itemType.sleep:
                itemId = "sleep";
                break;
        }

        int stock_num = getItemStock(itemId);

        if(stock_num > 0)
        {
            return true;
        }

        return false;
    }


    public void addRewardBall()
    {
        // Adds one ball, clamped so the stock never exceeds the limit; the ball bar is not
        // refreshed here.
        m_BallStock = Mathf.Clamp(m_BallStock + 1, 0, m_BallLimit);
    }
}
