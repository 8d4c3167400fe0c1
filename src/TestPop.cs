using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
/// <summary>
/// popUI管理器
/// 多实例UI管理
/// </summary>
public class TestPop : MonoBehaviour {
    public GameObject obj;
    public Transform Root;
    List<GameObject> list;
    void OnGUI()
    {
        if (GUILayout.Button("1111"))
        {
            // Additive mode keeps the current scene loaded.
            SceneManager.LoadSceneAsync("GameLaucher", LoadSceneMode.Additive);
        }
    }
    void NewPop(int idx)
    {
        if (list == null)
        {
            list = new List<GameObject>();
        }
        UI_PopNum_Logic logic;
        // Reuses the panel already at idx; otherwise a new one is appended at the end, not at idx.
        if (list.Count>idx)
        {
            GameObject o1 = (GameObject)list[idx];
            logic = o1.GetComponent<UI_PopNum_Logic>();
        }
        else
        {
            GameObject go = Instantiate(obj);
            logic = go.AddComponent<UI_PopNum_Logic>();
            go.transform.SetParent(Root);
            go.transform.localScale = Vector3.one;
            go.transform.localPosition = Vector3.zero;
            list.Add(go);
        }
        Vector3 vec=CircleRandom(logic.Range);
        int i = 0;
        // Re-rolls until the new point is at least 28 units vertically from the previous pop;
        // randompos starts at zero.
        while (Mathf.Abs(randompos.y - vec.y) < 28)
        {
            vec = CircleRandom(logic.Range);
            Debug.LogError("time"+(i++));
        }
        randompos = vec;
        logic.OpenUI(transform.gameObject, 998, null, randompos);
    }
    Vector3 randompos;
    Vector3 CircleRandom(float r)
    {
        float rad = Mathf.PI * UnityEngine.Random.Range(-1f, 1f);
        return new Vector3(Mathf.Cos(rad) * r, Mathf.Sin(rad) * r);
    }
}
