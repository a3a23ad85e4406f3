/*
 * Draws a ring chart from UISprite segments whose fillAmount and rotation are tweened with
 * DOTween, and counts a total label up to the sum of the counted values. Assigning kidValue
 * computes each segment's share of the circle, then either chains the segments one after another
 * on the first assignment or tweens them all at once on later ones. In the second case, Update
 * keeps each segment's start angle butted against the previous segment's current end until every
 * tween reports completion. OnDisable clears the cached values so the next assignment chains
 * again.
 */
using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;

public class KevinShow : MonoBehaviour
{
	private const float DELTA_GAP = 0.01f;
    private const int TWEEN_TIME = 4;

	public List<UISprite> kids;
	public int countIndex;
    public float sum;
    private float showNum;
    private short[] mValue;
    private float[] mFills;
    private bool[] mTweenComplete;

    private bool resetValue;
	
	public short[] kidValue
    {
        get
        {
            return mValue;
        }
        set
        {
            float result = 0;
            mTweenComplete = new bool[value.Length];
            mFills = new float[value.Length];
            for (int i = 0; i < value.Length; i++)
            {
                // Only entries from countIndex onward add to the counted-up total.
                if (i >= countIndex) result += value[i];
                // Each segment gives up one gap of the circle: with 4 values, sum 200 and a value
                // of 50, the fill is 50 / 200 * 0.96 = 0.24.
                mFills[i] = value[i] / sum * (1 - value.Length * DELTA_GAP);
                transform.Find("n" + i).GetComponent<UILabel>().text = value[i].ToString();
            }

            // Counts from the current showNum, so a later assignment continues from the last shown
            // total instead of restarting at zero.
            DOTween.To(
                    () => { return showNum; },
                    x => { showNum = x; },
                    result,
                    TWEEN_TIME
                )
                .OnUpdate(() => { transform.Find("num").GetComponent<UILabel>().text = ((int)showNum).ToString(); });

            // First fill chains from segment 0; later fills tween all segments in parallel and
            // leave their angles to Update.
            if (mValue == null)
            {
                FillKid(0, true);
            }
            else
            {
                resetValue = true;
                for (int i = 0; i < value.Length; i++)
                {
                    FillKid(i, false);
                }
            }

            mValue = value;
        }
    }

    void OnDisable()
    {
        // Clearing mValue makes the next assignment after re-enabling take the chained first-fill
        // path; a chained fill still running then starts no next one.
        mValue = null;
        mFills = null;
    }

    /// <summary>
    /// Sends the reward-double request using the clicked object's name as its argument.
    /// </summary>
    public void Double(GameObject doubleTarget)
    {
        GlobalManage.m_globaManage.GameClient.Send(GameMessageFactory.Construct_BATTLEFIELD_REWARD_DOUBLE_REQ(doubleTarget.name), true);
    }

    /// <summary>
    /// The start angle is the sum of the earlier fills plus one gap per earlier segment: with fills
    /// 0.24 and 0.24, segment 2 starts at (0.48 + 0.02) * 360 = 180 degrees.
    /// </summary>
    private void FillKid(int i, bool activeNext = true)
    {
        float delta = 0;
        if (i > 0)
        {
            float angle = 0;
            for (int j = 0; j < i; j++)
            {
                angle += mFills[j];
            }
            angle += i * DELTA_GAP;
            delta = angle * 360;
        }

        float tweenTime = TWEEN_TIME;

        if (activeNext)
        {
            kids[i].transform.Rotate(new Vector3(0, 0, delta));
            // On the chained path a segment's time is its share of 4 seconds, so a fill of 0.24
            // tweens over 0.96 seconds.
            tweenTime *= mFills[i];
        }

        // Segments below countIndex are filled at once, with no tween, and the chain moves
        // straight on to the next.
        if (i < countIndex)
        {
            kids[i].fillAmount = mFills[i];
            mTweenComplete[i] = true;
            if (activeNext && i + 1 < kids.Count) FillKid(i + 1);
            return;
        }

        DOTween.To(
                    () => { return kids[i].fillAmount; },
                    x => { kids[i].fillAmount = x; },
                    mFills[i],
                    tweenTime
                ).SetEase(Ease.OutBack)
                .OnComplete(() =>
                    {
                        // mFills is null after OnDisable, which stops a chain still running from
                        // starting another segment.
                        if (activeNext && mFills != null && i + 1 < kids.Count) FillKid(i + 1);
                        mTweenComplete[i] = true;
                    }
                );
    }

    /// <summary>
    /// Segment 0's completion is not checked; the reset ends once segments 1 onward are done and
    /// the flags are cleared for the next assignment.
    /// </summary>
    void Update()
    {
        if (resetValue)
        {
            bool allComplete = true;
            for (int i = 1; i < kids.Count; i++)
            {
                kids[i].transform.localEulerAngles = new Vector3(0, 0, kids[i - 1].transform.localEulerAngles.z + (kids[i - 1].fillAmount + DELTA_GAP) * 360);
                allComplete = allComplete && mTweenComplete[i];
            }
            if (allComplete)
            {
                mTweenComplete = new bool[kids.Count];
                resetValue = false;
            }
        }
    }

    /// <summary>
    /// Empties every segment and clears its rotation so a later first fill starts from angle zero.
    /// </summary>
    public void Reset()
    {
        for (int i = 0; i < kids.Count; i++)
        {
            kids[i].fillAmount = 0;
            kids[i].gameObject.transform.rotation = Quaternion.identity;
        }
    }
}
