/*
 * Holds one equipment item's stats, read from the stat array for its item code, so items can be
 * compared and ranked. setparam fills the fields from GameMgr.getEquipitemstatArray and also works
 * out a lock flag, a rarity, a weighted score, the source id and the raw code. init sets the
 * fields back to zero so an instance can be reused.
 */
using UnityEngine;


public class equipSortParam
{

	public bool lockflg;

	public int hp;
	public int hpr;
	public int str;
	public int def;
	public int spd;
	public int cl;
	public int clp;
	public int cld;
	public int reg;
	public int avd;
	public int hit;
	public int red;
	public int eqd;
	public int rare;
	public int exp;
	public int gold;
	public int cool;
	public int dre;
	public int bld;
	public int mir;
	public int spc;
	public int gro;
	public int rarer;
	public int score;
	public int id;//srcarrayのid
	public int strp;
	public int defp;
	public int hpp;

	public ulong code;

	public equipSortParam()
	{
	}


	public void setparam(ulong itemcode,int gid)
	{
		// Index 0 of statarray is never read. Indices 19 to 21 go to strp, defp and hpp, and 22 to
		// 25 go to bld, mir, spc and gro, so field order does not follow index order.
		int[] statarray = GameMgr.getEquipitemstatArray(itemcode);

		hp = statarray[1];
		hpr = statarray[2];
		str =statarray[3];
		def =statarray[4];
		spd =statarray[5];
		cl =statarray[6];
		clp =statarray[7];
		cld =statarray[8];
		reg =statarray[9];
		avd =statarray[10];
		hit =statarray[11];
		red =statarray[12];
		eqd =statarray[13];
		rare =statarray[14];
		exp =statarray[15];
		gold =statarray[16];
		cool =statarray[17];
		dre =statarray[18];
		strp =statarray[19];
		defp =statarray[20];
		hpp =statarray[21];
		bld =statarray[22];
		mir =statarray[23];
		spc =statarray[24];
		gro =statarray[25];
		// The top bit of the 64-bit code is the lock bit. lockflg is only ever set to true here,
		// so a reused instance needs init first.
		if(itemcode>>63 ==1)
		{
			lockflg=true;
		}
		rarer =equipMgr.getEquipitemrare(itemcode);

		// Each stat counts 1, 10 or 20 times. For example, spd 3 and cl 1 with all else zero gives
		// 3*10 + 1*20 = 50.
		score = statarray[1]+statarray[2]+statarray[3]+statarray[4]+
				statarray[5]*10+statarray[6]*20+statarray[7]+statarray[8]+
				statarray[9]+statarray[10]*10+statarray[11]+statarray[12]*20+
				statarray[13]*20+statarray[14]+statarray[15]+statarray[16]+
				statarray[17]*20+statarray[18]*10+statarray[19]*10+statarray[20]*10+
				statarray[21]*10+statarray[22]*20+statarray[23]*20+statarray[24]+
				statarray[25]*10;

		id=gid;

		code=itemcode;

	}

	public void init()
	{
		lockflg = false;

		hp = 0;
		hpr =0;
		str = 0;
		def = 0;
		spd = 0;
		cl =0;
		clp =0;
		cld =0;
		reg =0;
		avd =0;
		hit =0;
		red =0;
		eqd =0;
		rare =0;
		exp =0;
		gold =0;
		cool =0;
		dre =0;
		bld =0;
		mir =0;
		spc =0;
		gro =0;
		rarer =0;
		score =0;
		// strp, defp and hpp are not touched here; setparam overwrites them.
		id =0;//srcarrayのid

		code =0;
	}

}
