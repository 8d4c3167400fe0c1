/*
 * Shows a two-digit countdown built from sprites: StartCountDown sets the seconds and draws them,
 * and Update subtracts frame time and redraws every frame. The object destroys itself once the
 * time reaches zero.
 */
using WelbeDex.View;
using UnityEngine;

public class UI_PVPCountDwonView : MonoBehaviour
{
    private float mTotalTime = 0;
    private bool mCounting = false;
    public UISprite[] Nums;

    private readonly string[] mNumbers = new string[]{
        "daojishi0",
        "daojishi1",
        "daojishi2",
        "daojishi3",
        "daojishi4",
        "daojishi5",
        "daojishi6",
        "daojishi7",
        "daojishi8",
        "daojishi9"
    };

    void Awake()
    {

    }

    void Start()
    {

    }


    void Update()
    {
        if (mCounting)
        {
            if (mTotalTime > 0)
            {
                mTotalTime -= Time.deltaTime;
                UpdateTime(mTotalTime);
            }
            else
            {
                mTotalTime = 0f;
                mCounting = false;
                Destroy(gameObject);
            }
        }
    }



    public void StartCountDown(float time)
    {
        mTotalTime = time;
        mCounting = true;
        UpdateTime(mTotalTime);
    }
    /// <summary>
    /// The time is split into digits by truncation, so 23.7 gives tens 2 and units 3. When the tens
    /// digit hits 0, the tens sprite hides and the units sprite shifts 35 units left, just once
    /// because of the activeSelf check. The time must stay below 100 to index mNumbers.
    /// </summary>
    private void UpdateTime(float time)
    {
        int tI = (int)(time / 10);
        int dI = (int)(time - tI * 10);
        
        if (tI == 0 && Nums[0].gameObject.activeSelf)
        {
            Nums[0].gameObject.SetActive(false);
            Nums[1].transform.localPosition -= Vector3.right * 35; 
        }
        else
        {
            Nums[0].spriteName = mNumbers[tI];
        }
        Nums[1].spriteName = mNumbers[dI];
    }
}
