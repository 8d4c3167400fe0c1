using UnityEngine;

/// <summary>
/// One building of the lobby (or of the campsite main scene) as the camera-path listeners see it:
/// which building it is, the title scroll shown while the camera stops near it, and the click
/// areas that are only enabled then. Filled from the scene.
/// </summary>
public class LobbyBuilding : MonoBehaviour
{
    /// <summary>
    /// The buildings; LobbyCameraPathEventListener.InitAllCollider walks the values 0 to 14.
    /// </summary>
    public enum LobbyTitle
    {
        EndlessTower,
        MutiAdventure,
        Adventure,
        Barracks,
        CoinFever,
        Storage,
        Forge,
        MushRoomArana,
        Guild,
        DrawCard,
        Kitchen,
        Mail,
        PVP,
        Heirloom,
        MultiDunCampsiteShop,
        MultiDunCampsiteTask
    }

    public LobbyTitle TitleType;

    /// <summary>
    /// Animator of the title scroll; its object is shown while the camera is close to the building.
    /// </summary>
    public Animator ScrollAnimator;

    public GameObject ScrollOpenEffect;

    public GameObject ScrollCloseEffect;

    /// <summary>
    /// The parts of the title scroll.
    /// </summary>
    public MeshRenderer[] ScrollMesh;

    /// <summary>
    /// Click areas of the building.
    /// </summary>
    public Collider[] Colliders;
}
