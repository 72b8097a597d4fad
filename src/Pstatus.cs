using System;

/// <summary>
/// One unit's battle stats, computed by setparam from its base stats, level, rank and the
/// equipment, trophy and buff bonuses by stat id.
/// </summary>
public class Pstatus {
	/// <summary>
	/// A row per difficulty (EASY..EXTRA); rs[d,0] is the level added to the stage's base level.
	/// </summary>
	public static float[,] rs = new float[,] {{0},{5},{15},{40},{80}};
	public int id, lv, rank, diff, chin, hp, mhp, hpr, str, ostr, def, spd, cl, clp, cld, reg, avd, hit, red, cool, spc, mir, bld;
	public int[] slv = new int[5];
	public float[] tick = new float[5];
	public bool islockon, isufo;
	public int deathcount;
	public float _x, _y;

	/// <summary>
	/// Base stats (GameMgr.unitstatus) grow by (lv+9)/10 and by 5% a rank above 1; mhp is also
	/// multiplied by 1+rank. Ids 1-4 add flat, 19-21 scale str, def and hp by percent, 5 shortens
	/// the attack interval, 25 adds levels, the other ids add percent points. ostr leaves out the
	/// buffs. With init, hp is full and the timers are 0; otherwise hp is kept, up to mhp.
	/// </summary>
	public void setparam(int id, long lv, int[,] unitstatus, int[] eq, int[] trophy, int[,] buff, int rank, int mode, int slot, bool init, int skilllv){
		int[] t = new int[63];
		int[] b = new int[63];
		for(int k=0;k<63;k++){
			t[k]=eq[k]+trophy[k];
			b[k]=t[k]+buff[slot,k];
		}
		for(int k=0;k<5;k++){
			slv[k]=(skilllv>>(20-k*5))%32;
		}
		this.id=id;
		this.rank=rank;
		diff=mode;
		chin=slot;
		this.lv=(int)lv+b[25];
		float m=(this.lv+9f)/10f*(0.95f+0.05f*slv[0]);
		mhp=per(unitstatus[id,0]*m*(1+rank)+b[1],b[21]);
		hpr=b[2];
		ostr=per(unitstatus[id,1]*m+t[3],t[19]);
		str=per(unitstatus[id,1]*m+b[3],b[19]);
		def=per(unitstatus[id,2]*m+b[4],b[20]);
		spd=100*unitstatus[id,3]/Math.Max(100+b[5],10);
		cl=unitstatus[id,4]+b[6];
		clp=50+b[7];
		cld=b[8];
		reg=b[9];
		avd=unitstatus[id,5]+b[10];
		hit=100+b[11];
		red=Math.Min(b[12],90);
		cool=b[17];
		bld=b[22];
		mir=b[23];
		spc=b[24];
		if(init){
			hp=mhp;
			tick=new float[5];
			deathcount=0;
		}
		hp=Math.Min(hp,mhp);
	}

	static int per(float v,int p){
		return Math.Max(0,(int)(v*Math.Max(100+p,10)/100));
	}
}
