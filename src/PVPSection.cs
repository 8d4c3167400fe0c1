/// <summary>
/// The two sides of a battle as a team index: the player's own side and the other.
/// </summary>
public enum PVPSection
{
    mine = 0,
    enemy = 1
}
