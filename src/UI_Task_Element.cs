/*
 * Fills one task row from a Task and a progress count, showing either the action button or a
 * completed check.
 */
using UnityEngine;
using WelbeDex.Classes.DataDesc;
using WelbeDex.Classes.DataDesc.Serialize;

public class UI_Task_Element : MonoBehaviour
{
    public UILabel TaskName;
    public UITexture Icon;
    public UILabel TargetNum;
    public UILabel CurNum;
    public UILabel TaskDsc;
    public UILabel GoldNum;
    public UILabel DiamondNum;
    public UILabel ExpNum;
    public GameObject Btn;
    public GameObject Check;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
    public void SetValue(Task task, int num)
    {
        bool IsComplete = false;
        CurNum.text = num + "";
        // A negative count marks the task done and shows the target as the current count, e.g.
        // Objective1 10 with num -1 gives 10/10, while num 3 gives 3/10.
        if (num < 0)
        {
            IsComplete = true;
            CurNum.text = task.Objective1 + "";
        }
        TaskName.text = task.Name;

        AssetsBridge.Instance.AsyncSpawnBunlde<Texture>(GUIBridge.Tex_GoodsIcon, task.Icon, (Texture tex) =>
        {
            if (tex != null)
            {
                Icon.mainTexture = tex;
            }
        });

        TargetNum.text = "/" + task.Objective1;
        TaskDsc.text = task.Description;
        // The experience label is always hidden here.
        ExpNum.gameObject.SetActive(false);
        // Rows without a Check object leave the button as it was.
        if (Check != null)
        {
            if (IsComplete)
            {
                Check.SetActive(true);
                Btn.SetActive(false);
            }
            else
            {
                Check.SetActive(false);
                Btn.SetActive(true);
            }
        }
    }
}
