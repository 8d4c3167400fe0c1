/// <summary>
/// A side of a battle as a team index: the player's own side.
/// </summary>
public enum PVPSection
{
    mine = 0
}
