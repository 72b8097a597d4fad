/// <summary>
/// The buffs and statuses in play, one entry per caster slot and skill slot. enemyid is the target
/// mask (slot s = 256>>s), tick the time left in 1/120 s, isact 1 for an active skill.
/// </summary>
public class BuffArray {
	public class Buff { public ushort enemyid; public int tstat; public int tval; public float tick; public int isact; }
	public Buff[,] buffskillstat = new Buff[9,5];

	public BuffArray(){
		for(int i=0;i<buffskillstat.Length;i++){
			buffskillstat[i/5,i%5]=new Buff();
		}
	}

	/// <summary>
	/// Replaces the entry of caster chin's skill slot sklindex. The use conditions are checked by
	/// SkillMgr before the call, so they are not kept.
	/// </summary>
	public void setdata(int sklindex, int chin, int duration, int tstat, int tval, int isact, int condtype, int condflag, int condval, ushort enemyid){
		buffskillstat[chin,sklindex]=new Buff{enemyid=enemyid,tstat=tstat,tval=tval,tick=duration,isact=isact};
	}

	/// <summary>
	/// Takes the slots in enemyid out of the entry's targets.
	/// </summary>
	public void removebuff(int chin, int sklindex, ushort enemyid, int n){
		buffskillstat[chin,sklindex].enemyid&=(ushort)~enemyid;
	}
}
