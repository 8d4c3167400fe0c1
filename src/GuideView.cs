/*
 * Holds an Inspector-editable array of guide entries and has no behaviour of its own.
 */
using UnityEngine;
using WelbeDex.Services;

public class GuideView : MonoBehaviour {
	[System.Serializable]
	public class GuideElement{
		public int GuildIdx;
		public bool IsChildren;
		public string ChildrenName;
	};
	
	public GuideElement[] Guides;
}
