/*
 * Holds a team, a slot position and a special effect for one hit.
 */
using WelbeDex.Classes.DataDesc.Serialize;

public class NetHitDamage
{
	public int Team;
	public int Pos;
	public SkillState.SpecialEffect SkillType;
	
	public NetHitDamage()
	{
	}
}
