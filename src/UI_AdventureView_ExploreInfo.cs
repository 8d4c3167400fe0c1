using UnityEngine;

/// <summary>
/// The exploration info block of the adventure screen, as a component the screen's view points at.
/// </summary>
public class UI_AdventureView_ExploreInfo : MonoBehaviour
{
}
