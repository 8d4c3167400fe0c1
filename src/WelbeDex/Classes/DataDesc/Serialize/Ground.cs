using UnityEngine;
using System;
using System.Collections.Generic;

namespace WelbeDex.Classes.DataDesc.Serialize
{
    public class Ground : MonoBehaviour
    {
        public enum BeBornType
        {
            Rise,
        }
        public enum GroundLayer
        {
            LAYER1,
            LAYER10,
            LAYER11,
            LAYER12,
            LAYER13,
            LAYER14,
            LAYER15,
            LAYER16,
            LAYER17,
            LAYER18,
            LAYER19,
            LAYER2,
            LAYER20,
            LAYER21,
            LAYER22,
            LAYER23,
            LAYER24,
            LAYER25,
            LAYER26,
            LAYER27,
            LAYER28,
            LAYER3,
            LAYER4,
            LAYER5,
            LAYER6,
            LAYER7,
            LAYER8,
            LAYER9,
        }

        /// <summary>The level objects standing on this ground (MultiDungeonsHelper hangs them here).</summary>
        public List<BinaryObject> AssetList = new List<BinaryObject>();
        public int EventIdx;
        public int GId;
        public BaseEvent GroundEvent;
        public static float GroundWidth;
        public int Idx;
        public GroundLayer Layer;
        public Vector3 Position;

        /// <summary>Brings the tile up (shows it) and, after delay seconds when delay is positive, calls done with it.</summary>
        public void ActiveGround(BeBornType type, Action<GameObject> done, float delay)
        {
            gameObject.SetActive(true);
            if (done == null) return;
            if (delay > 0f)
            {
                StartCoroutine(CallLater(done, delay));
            }
            else
            {
                done(gameObject);
            }
        }

        private System.Collections.IEnumerator CallLater(Action<GameObject> done, float delay)
        {
            yield return new WaitForSeconds(delay);
            done(gameObject);
        }
        public bool HasFragment;
    }
}
