/*
 * Turns every GameObject in mEffectList on or off together through the show and hide methods.
 */
using UnityEngine;

public class UI_Prologue_StoryElement : MonoBehaviour 
{
	public GameObject[] mEffectList;

	public void ShowStoryElementEffects()
	{
		for (int i=0;i<mEffectList.Length;i++)
		{
			mEffectList[i].SetActive(true);
		}
	}

	public void HideStoryElementEffects()
	{
		for (int i=0;i<mEffectList.Length;i++)
		{
			mEffectList[i].SetActive(false);
		}
	}
}
