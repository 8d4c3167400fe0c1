using System.IO;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using Xunit;
namespace Game.Tests
{
    [Collection(GameCollection.Name)]
    public class LobbyMoreTests
    {
        readonly GameHarness G;
        public LobbyMoreTests(GameHarness g) { G = g; }

        static void Dump(Transform t, string indent, List<string> o, int depth)
        {
            if (depth > 4) return;
            var comps = string.Join(",", t.GetComponents<Component>().Select(c => c.GetType().Name));
            var label = t.GetComponent<UILabel>();
            o.Add(indent + t.name + (t.gameObject.activeSelf ? "" : " (off)") + " {" + comps + "}" + (label != null ? " '" + label.text + "'" : ""));
            foreach (Transform c in t) Dump(c, indent + "  ", o, depth + 1);
        }

        [Fact]
        public void Explore()
        {
            var o = new List<string>();
            try { G.InLobby(); } catch (System.Exception e) { o.Add(e.Message); }
            Dump(G.UIRoot, "", o, 0);
            File.WriteAllLines("/tmp/fb/explore.log", o);
        }
    }
}
