using UnityEngine;

/// <summary>
/// A switch tile of the tutorial scene: when the hero steps on it, the objects in MoveList move
/// (up when the switch is tagged "Rise", otherwise down; NewGuideHeroController drives them).
/// </summary>
public class ToggleManager : MonoBehaviour
{
    public GameObject[] MoveList;
}
