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
        /// <summary>
        /// A dungeon's rooms. The number is the layer's own (LAYER1 = 1, ...): the code takes a
        /// ground's GId and a cached group's gid as the layer (MultiBaseApp.GetGroundGroup(int),
        /// MultiDungeonsApp.InitGroundGroup compares ground.GId with (int)layer).
        /// </summary>
        public enum GroundLayer
        {
            LAYER1 = 1,
            LAYER2 = 2,
            LAYER3 = 3,
            LAYER4 = 4,
            LAYER5 = 5,
            LAYER6 = 6,
            LAYER7 = 7,
            LAYER8 = 8,
            LAYER9 = 9,
            LAYER10 = 10,
            LAYER11 = 11,
            LAYER12 = 12,
            LAYER13 = 13,
            LAYER14 = 14,
            LAYER15 = 15,
            LAYER16 = 16,
            LAYER17 = 17,
            LAYER18 = 18,
            LAYER19 = 19,
            LAYER20 = 20,
            LAYER21 = 21,
            LAYER22 = 22,
            LAYER23 = 23,
            LAYER24 = 24,
            LAYER25 = 25,
            LAYER26 = 26,
            LAYER27 = 27,
            LAYER28 = 28,
        }

        /// <summary>The level objects standing on this ground (MultiDungeonsHelper hangs them here).</summary>
        public List<BinaryObject> AssetList = new List<BinaryObject>();
        public int EventIdx;
        public int GId;
        public BaseEvent GroundEvent;
        /// <summary>
        /// Width of one ground tile: the dungeon and tutorial grids are laid out in 2-unit tiles
        /// ("every waypoint must lie on even X and Z", NewGuideHeroController); the walkers' speed
        /// is a tile per walk time.
        /// </summary>
        public static float GroundWidth = 2f;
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
