using System.IO;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    [Collection(GameCollection.Name)]
    public class SceneAppExplore
    {
        readonly GameHarness G;
        public SceneAppExplore(GameHarness g) { G = g; }

        public static void Dump(Transform t, string indent, List<string> o)
        {
            if (!t.gameObject.activeInHierarchy) return;
            UILabel l = t.GetComponent<UILabel>();
            string comps = string.Join(",", t.GetComponents<Component>().Select(c => c.GetType().Name).Where(n => n != "Transform"));
            o.Add(indent + t.name + " {" + comps + "}" + (l != null ? " \"" + l.text + "\"" : ""));
            foreach (Transform c in t) Dump(c, indent + "  ", o);
        }
        public static void DumpAll(string file, List<string> o)
        {
            foreach (GameObject go in Object.FindObjectsOfType<Transform>().Where(t => t.parent == null).Select(t => t.gameObject)) Dump(go.transform, "", o);
            File.WriteAllLines(file, o);
        }

        [Fact]
        public void ExploreS()
        {
            var o = new List<string>();
            try { G.InLobby(); } catch (System.Exception e) { o.Add(e.Message); }
            o.Add("scene " + UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
            DumpAll("/tmp/ts/lobby.log", o);
        }
    }
}
