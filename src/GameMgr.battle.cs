using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public partial class GameMgr {
	public GameObject[] partyArr;
	public GameObject[] enemyArr;
	public Image[] enemyIArr;
	public Sprite[] CharSprite;
	/// <summary>
	/// Number prefabs: TextPrefab harm, TextPrefab2 heal, TextPrefab3 critical.
	/// </summary>
	public GameObject TextPrefab;
	public GameObject TextPrefab2;
	public GameObject TextPrefab3;
	public AudioClip[] skillse;
	/// <summary>
	/// The effect (and its sound) of each unit's skill slot.
	/// </summary>
	public int[,] EffectID = new int[128,5];
	/// <summary>
	/// [1] is the mode handed to Pstatus.setparam: 0 in a stage battle.
	/// </summary>
	public int[] StageTable = new int[2];
	public long[] sumdamage = new long[2];
	/// <summary>
	/// Slots 0-2 the party, 3-8 the enemies.
	/// </summary>
	public Pstatus[] pstat = new Pstatus[9];
	private SkillMgr skillmgr;
	private BuffArray barr;
	private AudioSource sesound;
	private int wave;
	private float second;
	private bool[] alive = new bool[9];
	private int[] baseid = new int[9];
	private int[] baselv = new int[9];
	private int[] baseskill = new int[9];
	private int[][] eqstat = new int[9][];
	private int[][] trophystat = new int[9][];
	private List<GameObject> shown = new List<GameObject>();

	void Start(){
		loadInit();
		textSetInit();
		skillmgr = new SkillMgr();
		barr = new BuffArray();
		for(int i=0;i<128*5;i++){
			EffectID[i/5,i%5] = i%5;
		}
		partyset();
		enemyset();
	}

	/// <summary>
	/// Slots 0-2 from the party bytes, each with its two equipped items and the trophy bonuses.
	/// </summary>
	void partyset(){
		for(int s=0;s<3;s++){
			int id = (nowparty()>>(16-s*8))%256;
			ulong eq0 = ((ulong)nowequipitem[s*4]<<32)+((ulong)nowequipitem[s*4+1]&0xffffffff);
			ulong eq1 = ((ulong)nowequipitem[s*4+2]<<32)+((ulong)nowequipitem[s*4+3]&0xffffffff);
			setslot(s,id,(int)nowlv(),getEquipitemstatArray(eq0,eq1),gettrophyparam(),nowskilllv[id],0);
		}
	}

	/// <summary>
	/// Slots 3-8 from the current wave of EnemyTable at the stage's level; the last wave's first
	/// enemy is the boss. Then the appearance rule runs.
	/// </summary>
	void enemyset(){
		int lv = selectstagebaselv+(int)Pstatus.rs[selectstagelv,0];
		for(int s=3;s<9;s++){
			int id = EnemyTable[selectstage,selectstagelv,wave,s-3];
			setslot(s,id,lv,new int[63],new int[64],1082368,(s==3&&wave==EnemyTable.GetLength(2)-1)?2:0);
			enemyIArr[s-3].sprite = CharSprite[id];
		}
		skillmgr.irregularskill(19,0,3,0,pstat,barr,this,false);
	}

	void setslot(int s,int id,int lv,int[] eq,int[] trophy,int skill,int rank){
		pstat[s] = new Pstatus();
		baseid[s] = id;
		baselv[s] = lv;
		baseskill[s] = skill;
		eqstat[s] = eq;
		trophystat[s] = trophy;
		if(id!=0){
			pstat[s].setparam(id,lv,unitstatus,eq,trophy,new int[9,63],rank,StageTable[1],s,true,skill);
		}
		pstat[s].chin = s;
		Transform t = (s<3?partyArr[s]:enemyArr[s-3]).transform;
		pstat[s]._x = t.localPosition.x;
		pstat[s]._y = t.localPosition.y;
		alive[s] = pstat[s].hp>0;
	}

	void Update(){
		float dt = Time.deltaTime*120f;
		// Buffs run down; those in force reach the units' stats.
		int[,] buff = new int[9,63];
		foreach(BuffArray.Buff b in barr.buffskillstat){
			if(b.tick<=0f){
				continue;
			}
			b.tick -= dt;
			for(int s=0;s<9;s++){
				if(b.tick>0f&&b.tstat>1&&b.tstat<26&&(b.enemyid&(256>>s))>0){
					buff[s,b.tstat] += b.tval;
				}
			}
		}
		for(int s=0;s<9;s++){
			Pstatus p = pstat[s];
			if(p.id==0){
				continue;
			}
			// A unit a skill summoned into the slot keeps the level and skills it came with.
			if(p.id!=baseid[s]){
				baseid[s] = p.id;
				baselv[s] = p.lv;
				baseskill[s] = (p.slv[0]<<20)|(p.slv[1]<<15)|(p.slv[2]<<10)|(p.slv[3]<<5)|p.slv[4];
				eqstat[s] = new int[63];
				trophystat[s] = new int[64];
			}
			p.setparam(p.id,baselv[s],unitstatus,eqstat[s],trophystat[s],buff,p.rank,StageTable[1],s,false,baseskill[s]);
		}
		// Each live unit's timers run down (cool speeds its skills); a learned skill whose timer
		// is out is used.
		for(int s=0;s<9;s++){
			Pstatus p = pstat[s];
			for(int k=0;k<5&&p.id!=0&&p.hp>0;k++){
				if(p.slv[k]<1){
					continue;
				}
				p.tick[k] -= k==0?dt:dt*(1f+p.cool/100f);
				if(p.tick[k]<=0f){
					skillmgr.skills(SkillID[p.id,k],p.slv[k]-1,s,pstat,barr,this,k);
				}
			}
		}
		for(int s=0;s<9;s++){
			// A falling unit goes through the death rules with its last 1 hp, so its own death
			// skills can still be cast; unless a rule keeps it, it is down.
			if(alive[s]&&pstat[s].hp<1){
				pstat[s].deathcount++;
				pstat[s].hp = 1;
				if(!skillmgr.irregularskill(6,s,s,0,pstat,barr,this,false)){
					pstat[s].hp = 0;
				}
			}
			alive[s] = pstat[s].id!=0&&pstat[s].hp>0;
		}
		second += Time.deltaTime;
		if(second>=1f){
			second -= 1f;
			skillmgr.irregularskill(18,0,0,0,pstat,barr,this,false);
			for(int s=0;s<9;s++){
				// Each live unit regains its hpr (自動回復) every second.
				if(alive[s]){
					pstat[s].hp += pstat[s].hpr;
					if(pstat[s].hp>pstat[s].mhp){
						pstat[s].hp = pstat[s].mhp;
					}
				}
				if(skillmgr.irregularskill(17,s,0,0,pstat,barr,this,false)){
					// The lasting damage of skill 237: a hundredth of max hp each second.
					int d = pstat[s].mhp/100+1;
					pstat[s].hp -= d;
					putdt(pstat[s]._x,pstat[s]._y,0,-d,false,s);
				}
			}
		}
		if(!alive[3]&&!alive[4]&&!alive[5]&&!alive[6]&&!alive[7]&&!alive[8]){
			waveclear();
		}else if(!alive[0]&&!alive[1]&&!alive[2]){
			// The whole party is down: it is counted, comes back, and the wave starts again.
			nowterms[0]++;
			partyset();
			enemyset();
			save();
		}
	}

	/// <summary>
	/// Every enemy is down: each gives exp and money by its level and may drop items; then the next
	/// wave, or after the last one the difficulty is cleared and the stage starts again.
	/// </summary>
	void waveclear(){
		for(int s=3;s<9;s++){
			if(pstat[s].id==0){
				continue;
			}
			nowexp((long)(pstat[s].lv+1)*(pstat[s].lv+10));
			nowmoney((pstat[s].lv+1)*5);
			nowterms[1]++;
			int drops = (Random.Range(0,100)<20?1:0)+(skillmgr.irregularskill(22,s,0,0,pstat,barr,this,false)?1:0);
			for(int n=0;n<drops;n++){
				dropitem();
			}
		}
		while(nowlv()<exptable.Length-1&&nowexp()>=exptable[nowlv()]){
			nowlv(1);
		}
		wave++;
		if(wave==EnemyTable.GetLength(2)){
			// The stage's 4-bit field holds the highest open difficulty; clearing it opens the next.
			int st = selectstage;
			if((nowstageopen[1-st/8]>>st%8*4)%8==selectstagelv&&selectstagelv<4){
				nowstageopen[1-st/8] += 1<<st%8*4;
			}
			wave = 0;
		}
		enemyset();
		textSetInit();
		save();
	}

	/// <summary>
	/// A new item with random option bytes goes into the first free inventory pair with its NEW
	/// mark, or is sold at once when the auto-sell level (configMgr) covers its rarity.
	/// </summary>
	void dropitem(){
		ulong code = (ulong)Random.Range(1,equipname.Length)<<56;
		for(int i=0;i<7&&Random.Range(0,100)<40;i++){
			code |= (ulong)(Random.Range(1,26)*8+Random.Range(0,4))<<((6-i)*8);
		}
		int rare = equipMgr.getEquipitemrare(code);
		if(rare<(nowsoundvolume>>20)){
			nowmoney(equipMgr.itemvalue[rare]);
			return;
		}
		for(int i=6;i<234;i++){
			if(nowequipitem[i*2]==0){
				nowequipitem[i*2] = (int)(code>>32);
				nowequipitem[i*2+1] = (int)(code&0xffffffff);
				equipMgr.newarray[i/64] |= 1uL<<(i%64);
				return;
			}
		}
	}

	public void putdt(float x,float y,int effect,int value,bool critical,int slot){
		if(value!=0){
			putdtt(x,y,""+value,critical?TextPrefab3:value>0?TextPrefab2:TextPrefab);
		}
	}

	/// <summary>
	/// Shows a text with the given prefab; the oldest of more than 30 goes.
	/// </summary>
	public void putdtt(float x,float y,string text,GameObject prefab){
		GameObject obj = Instantiate(prefab);
		obj.transform.localPosition = new Vector3(x,y,0f);
		obj.GetComponent<Text>().text = text;
		shown.Add(obj);
		if(shown.Count>30){
			Destroy(shown[0]);
			shown.RemoveAt(0);
		}
	}

	/// <summary>
	/// Plays a skill's sound at the saved SE volume.
	/// </summary>
	public void playse(int effect,GameMgr maintl){
		if(sesound==null){
			sesound = gameObject.AddComponent<AudioSource>();
		}
		sesound.volume = ((nowsoundvolume&0x0fffff)%1000)*0.01f;
		sesound.PlayOneShot(skillse[effect]);
	}

	/// <summary>
	/// Trophy n is bit n%32 of nowtrophy[7-n/32], as trophyMgr reads it.
	/// </summary>
	public void opentrophy(int n){
		nowtrophy[7-n/32] |= 1<<(n%32);
	}

	/// <summary>
	/// Brings a fallen unit back at percent of its max hp (at least 1).
	/// </summary>
	public void resp(int slot,int percent,Pstatus[] pstat,bool b){
		if(pstat[slot].id!=0){
			pstat[slot].hp = Mathf.Abs(pstat[slot].mhp*percent/100)+1;
			if(pstat[slot].hp>pstat[slot].mhp){
				pstat[slot].hp = pstat[slot].mhp;
			}
		}
	}

	public void textSetInitmain(){
		textSetInit();
	}
}
