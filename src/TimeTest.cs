/*
 * Fetches the time from a JSON time service and shows it next to the device clock. Start launches
 * requestTime once, and Update writes DateTime.Now to _text every frame. requestTime scans the
 * response line by line for the "st" field and reads it as Unix seconds. It builds a DateTime
 * shifted by nine hours, derives a launch time and an offset from the local clock, and writes the
 * server time to _ServerTime.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class TimeTest : MonoBehaviour
{
    // 時間取得先（設定で差し替えられる）
    public string TIME_SERVER_URL = "http://ntp-a1.nict.go.jp/cgi-bin/jsont";

    private const string SAVE_KEY = "TIME_MNR";
    private const string KEY_PREV_TERMINATE_TIME = "PrevTerminateDateTime";

    // 時刻取得を開始した時間
    private DateTime mRealStartTimeDate;

    // 起動時から 時と現在時と 時間のズレ
    private double mDifferenceServerFromNowDateTime;

    // 最終更新日時取得完了済みか。
    private bool mFinishLastUpdateDateTime;

    // 最終更新日時
    private DateTime mLastUpdateDateTime;

    public Text _text;
    public Text _ServerTime;
    // Use this for initialization
    private void Start()
    {
        StartCoroutine(requestTime());
    }

    // Update is called once per frame
    void Update()
    {
        DateTime s = DateTime.Now;
        _text.text = s.ToString();
    }

    private IEnumerator requestTime()
    {
        WwwConnection aWwwConnection = new WwwConnection();

        yield return aWwwConnection.request(SendParamType.GET ,TIME_SERVER_URL, null, this);

        if (aWwwConnection.isTimeOut())
        {
            // サーバーの時刻で更新出来ず
        }

        var aResult = aWwwConnection.getResult();
        if (!string.IsNullOrEmpty(aResult.error))
        {
            // サーバーの時刻読込完了。サーバーの時刻の更新はおこなえず
        }

        // A line is used only if splitting it on ':' gives exactly two parts and the key, with
        // spaces removed, is "st" in quotes; all other lines are skipped.
        string[] aResultLines = aResult.text.Split('\n');

        foreach(string aResultLine in aResultLines) {
            string[] aResultWordAry = aResultLine.Split(':');
            if(aResultWordAry.Length != 2){
                continue;
            }
            if(aResultWordAry[0].Replace(" ", string.Empty) != "\"st\""){
                continue;
            }

            Debug.Log("json " + aResultWordAry[0] + " leng " + aResultWordAry[0].Length);

            string aTimeString  = aResultWordAry[1].Replace(",", string.Empty).Replace(" ", string.Empty);

            Debug.Log("timestring : " + aTimeString);

            // InvariantCulture makes a decimal point parse the same on every locale; a non-numeric
            // value throws and ends the coroutine.
            double aSecondTime = double.Parse(aTimeString, System.Globalization.CultureInfo.InvariantCulture);
            Debug.Log(aResultWordAry[0] + "atime " + aSecondTime);

            DateTime  aServerTimeDate = new DateTime(1970, 1, 1).AddSeconds(aSecondTime).AddHours(9);
    
            // クライアント時刻補正。
            mRealStartTimeDate = aServerTimeDate.AddSeconds(-Time.realtimeSinceStartup);
            
            // Unity起動時のサーバーの時刻を記録
            mDifferenceServerFromNowDateTime = (aServerTimeDate - System.DateTime.Now).TotalSeconds;

            // マイナスだったらプラスに。
            if (mDifferenceServerFromNowDateTime < 0)
            {
                mDifferenceServerFromNowDateTime *= (-1);
            }

            // アップデート時間を指定していなかったら。
            if (!mFinishLastUpdateDateTime)
            {
                // 最終アップデートは適当に初め。
                mLastUpdateDateTime = mRealStartTimeDate;
                // 最終時刻取得完了
                mFinishLastUpdateDateTime = true;
            }

            _ServerTime.text = aServerTimeDate.ToString();
        }
       
        yield break;
    }
}
