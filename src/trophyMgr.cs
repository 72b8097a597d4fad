/*
 * Builds the trophy screen from the static trophy tables and the player's saved state inherited
 * from functions. Start first loads data and fills the shared text. It then walks every trophy:
 * each earned one gets a list row and adds its bonus to a per-stat total, and those totals feed
 * the stat labels and the earned/total count. Next it picks up to three unearned trophies, lowest
 * tier first, as next-goal hints with progress, and finally writes the play-record panel and an
 * 11-column clear grid. The overlay methods only move a panel into or out of place.
 */
using UnityEngine;
using UnityEngine.UI;

public class trophyMgr : functions {
	public GameObject tlist;
	public GameObject listparts;

	public Text tcount;

	public Text s1, s2, s3, s4, s5, s6, s7, s8, s9 ,s10, s11, s14, s15 ,s16 ,s17 ,s24;

    public Text nexthint;
	public Text r1, r2;

	public RectTransform ovl1;

	/// <summary>
	/// One row per trophy, matched to liststr by index. Column 0 is a stat id, used both for the
	/// idTostring label and as the index into the bonus totals. Column 1 is the bonus added, column
	/// 2 chooses the progress source for hints, column 3 is the target shown after the slash and
	/// column 4 is the hint tier. Only tiers 1 to 20 are ever hinted, so rows with 21 never appear
	/// as hints.
	/// </summary>
	public static long[,] param = new long[,] {
		{1,30,100,2,1},
		{3,10,100,5,1},
		{1,30,100,10,2},
		{3,30,100,15,2},
		{9,20,100,20,3},
		{4,30,100,25,3},
		{4,50,100,30,4},
		{3,30,100,35,4},
		{1,100,100,40,5},
		{5,15,100,45,5},
		{3,100,100,50,6},
		{4,100,100,60,7},
		{17,10,100,70,8},
		{6,2,100,80,9},
		{1,100,100,90,10},
		{14,50,100,100,11},
		{7,15,100,110,12},
		{10,2,100,120,13},
		{14,30,100,130,14},
		{5,20,100,140,15},
		{9,30,100,150,16},
		{14,150,100,160,17},
		{24,20,100,170,18},
		{11,20,100,180,19},
		{14,250,100,190,20},
		{14,400,100,200,20},
		{4,30,0,1,2},
		{1,50,0,10,6},
		{4,100,0,100,7},
		{10,3,0,1000,9},
		{16,10,101,1000000,6},
		{16,20,101,10000000,9},
		{16,50,101,100000000,15},
		{16,100,101,1000000000,18},
		{14,30,101,10000000000,20},
		{14,100,101,100000000000,20},
		{16,500,101,1000000000000,20},
		{5,50,101,10000000000000,20},
		{17,30,101,100000000000000,20},
		{17,10,300,6,14},
		{6,1,300,10000,7},
		{6,1,300,100000,11},
		{6,1,300,1000000,16},
		{6,2,300,10000000,20},
		{7,10,300,777,5},
		{7,20,300,7777,7},
		{7,30,300,77777,14},
		{7,40,300,777777,20},
		{14,100,300,7777777,20},
		{14,250,300,77777777,20},
		{1,50,102,10,3},
		{3,50,102,20,5},
		{4,50,102,30,7},
		{10,2,102,40,9},
		{11,30,102,50,11},
		{5,30,102,61,13},
		{3,30,201,100,20},
		{4,30,202,100,20},
		{11,5,203,100,20},
		{1,50,204,100,20},
		{7,20,205,100,20},
		{1,50,206,100,20},
		{7,20,207,100,20},
		{3,30,208,100,20},
		{11,5,209,100,20},
		{2,50,210,100,20},
		{3,30,211,100,20},
		{4,30,212,100,20},
		{10,3,213,100,20},
		{7,20,214,100,20},
		{17,20,215,100,20},
		{10,3,216,100,20},
		{3,30,217,100,20},
		{4,30,218,100,20},
		{7,20,219,100,20},
		{1,50,220,100,20},
		{2,50,221,100,20},
		{6,3,222,100,20},
		{5,20,223,100,20},
		{11,5,224,100,20},
		{14,50,225,100,20},
		{9,30,226,100,20},
		{1,50,227,100,20},
		{2,50,228,100,20},
		{1,50,229,100,20},
		{4,30,230,100,20},
		{9,30,231,100,20},
		{24,10,232,100,20},
		{3,30,233,100,20},
		{1,50,234,100,20},
		{16,30,235,100,20},
		{2,50,236,100,20},
		{3,30,237,100,20},
		{4,30,238,100,20},
		{24,10,239,100,20},
		{6,3,240,100,20},
		{8,30,241,100,20},
		{2,50,242,100,20},
		{1,50,243,100,20},
		{7,20,244,100,20},
		{11,5,245,100,20},
		{4,30,246,100,20},
		{17,20,247,100,20},
		{9,30,248,100,20},
		{11,5,249,100,20},
		{3,30,250,100,20},
		{11,5,251,100,20},
		{10,2,252,100,20},
		{6,2,253,100,20},
		{6,2,254,100,20},
		{14,50,255,100,20},
		{5,20,256,100,20},
		{3,30,257,100,20},
		{6,3,258,100,20},
		{16,30,259,100,20},
		{1,50,260,100,20},
		{10,2,261,100,20},
		{4,20,1,10000,6},
		{3,20,1,100000,14},
		{7,20,1,1000000,18},
		{6,3,1,10000000,20},
		{14,30,300,1,9},
		{3,50,300,1,13},
		{14,30,300,1,9},
		{1,100,300,1,13},
		{14,30,300,1,9},
		{4,50,300,1,13},
		{14,30,300,1,9},
		{1,100,300,1,13},
		{14,30,300,1,9},
		{3,50,300,1,13},
		{14,30,300,1,9},
		{5,20,300,1,13},
		{14,30,300,1,9},
		{4,50,300,1,13},
		{14,30,300,1,9},
		{17,20,300,1,13},
		{14,30,300,1,9},
		{7,30,300,1,13},
		{14,30,300,1,9},
		{4,50,300,1,13},
		{14,30,300,1,9},
		{3,50,300,1,13},
		{2,30,300,1,10},
		{1,100,300,1,12},
		{4,30,300,1,14},
		{3,50,300,1,17},
		{2,30,300,1,10},
		{5,20,300,1,12},
		{9,30,300,1,14},
		{8,50,300,1,17},
		{3,30,300,1,10},
		{1,100,300,1,12},
		{4,30,300,1,14},
		{6,5,300,1,17},
		{3,30,300,1,10},
		{1,100,300,1,12},
		{4,30,300,1,14},
		{7,30,300,1,17},
		{3,30,300,1,10},
		{1,100,300,1,12},
		{4,30,300,1,14},
		{5,30,300,1,17},
		{3,30,300,1,10},
		{1,100,300,1,12},
		{4,30,300,1,14},
		{24,30,300,1,17},
		{9,30,300,1,10},
		{24,30,300,1,12},
		{3,30,300,1,14},
		{7,30,300,1,17},
		{3,30,300,1,10},
		{1,100,300,1,12},
		{4,30,300,1,14},
		{9,30,300,1,17},
		{3,30,300,1,10},
		{1,100,300,1,12},
		{4,30,300,1,14},
		{17,20,300,1,17},
		{3,30,300,1,10},
		{1,100,300,1,12},
		{3,30,300,1,14},
		{8,50,300,1,17},
		{3,30,300,1,10},
		{1,100,300,1,12},
		{1,100,300,1,14},
		{4,50,300,1,17},
		{15,3,2,36000L,10},
		{15,5,2,360000L,16},
		{15,10,2,3600000L,20},
		{13,100,2,300L,21},
		{5,10,300,1000L,4},
		{3,50,300,10000L,8},
		{5,30,300,100000L,15},
		{3,50,3,100L,6},
		{1,100,3,1000L,10},
		{9,50,3,10000L,15},
		{17,10,3,100000L,17},
		{6,2,4,100L,6},
		{3,50,4,1000L,9},
		{10,3,4,10000L,12},
		{17,30,4,100000L,16},
		{17,10,5,10L,9},
		{4,50,5,100L,15},
		{8,50,5,1000L,19},
		{12,3,5,10000L,20},
		{10,5,6,100000L,14},
		{6,5,7,100000L,14},
		{15,10,8,11L,5},
		{15,200,9,11L,12},
		{14,500,10,11L,18},
		{14,10,300,2,6},
		{14,20,300,3,7},
		{14,30,300,4,9},
		{14,50,300,5,11},
		{14,77,300,6,13},
		{14,150,300,7,16},
		{1,200,300,7,21},
		{3,100,300,7,21},
		{4,100,300,7,21},
		{1,300,300,7,21},
		{3,200,300,7,21},
		{4,200,300,7,21},
		{1,500,300,7,21},
		{3,300,300,7,21},
		{4,300,300,7,21},
	};

	/// <summary>
	/// Titles indexed like param. Start loops over this array's length and reads param and the
	/// saved earned bits with the same index, so param needs at least as many rows and both tables
	/// must keep the same order; inserting an entry in only one shifts every later bonus and earned
	/// flag.
	/// </summary>
	public static string[] liststr = new string[] {
"初めてのレベルアップ"
,"レベル5達成"
,"レベル10達成"
,"レベル15達成"
,"レベル20達成"
,"レベル25達成"
,"レベル30達成"
,"レベル35達成"
,"レベル40達成"
,"レベル45達成"
,"レベル50達成"
,"レベル60達成"
,"レベル70達成"
,"レベル80達成"
,"レベル90達成"
,"レベル100達成"
,"レベル110達成"
,"レベル120達成"
,"レベル130達成"
,"レベル140達成"
,"レベル150達成"
,"レベル160達成"
,"レベル170達成"
,"レベル180達成"
,"レベル190達成"
,"レベル200達成"

,"初めての全滅"
,"全滅10回"
,"全滅100回"
,"全滅1000回"
,"所持金1M"
,"所持金10M"
,"所持金100M"
,"所持金1G"
,"所持金10G"
,"所持金100G"
,"所持金1T"
,"所持金10T"
,"所持金100T"
,"敵6体同時撃破"
,"ダメージ10,000以上"
,"ダメージ100,000以上"
,"ダメージ1,000,000以上"
,"ダメージ10,000,000以上"
,"ダメージ777"
,"ダメージ7,777"
,"ダメージ77,777"
,"ダメージ777,777"
,"ダメージ7,777,777"
,"ダメージ77,777,777"
,"仲間10人"
,"仲間20人"
,"仲間30人"
,"仲間40人"
,"仲間50人"
,"仲間コンプリート"
,"博麗霊夢最大強化"
,"霧雨魔理沙最大強化"
,"ルーミア最大強化"
,"大妖精最大強化"
,"チルノ最大強化"
,"美鈴最大強化"
,"小悪魔最大強化"
,"パチュリー最大強化"
,"咲夜最大強化"
,"レミリア最大強化"
,"フランドール最大強化"
,"レティ最大強化"
,"橙最大強化"
,"アリス最大強化"
,"リリーホワイト最大強化"
,"リリカ最大強化"
,"メルラン最大強化"
,"ルナサ最大強化"
,"妖夢最大強化"
,"幽々子最大強化"
,"八雲藍最大強化"
,"八雲紫最大強化"
,"リグル最大強化"
,"ミスティア最大強化"
,"てゐ最大強化"
,"優曇華院最大強化"
,"永琳最大強化"
,"輝夜最大強化"
,"慧音最大強化"
,"妹紅最大強化"
,"萃香最大強化"
,"メディスン最大強化"
,"射命丸最大強化"
,"風見幽香最大強化"
,"小町幽香最大強化"
,"四季映姫最大強化"
,"秋静葉最大強化"
,"秋穣子最大強化"
,"雛最大強化"
,"にとり最大強化"
,"椛最大強化"
,"東風谷早苗最大強化"
,"神奈子最大強化"
,"諏訪子最大強化"
,"衣玖最大強化"
,"天子最大強化"
,"キスメ最大強化"
,"ヤマメ最大強化"
,"パルスィ最大強化"
,"勇儀最大強化"
,"さとり最大強化"
,"燐最大強化"
,"空最大強化"
,"こいし最大強化"
,"ナズーリン最大強化"
,"小傘最大強化"
,"一輪最大強化"
,"村紗最大強化"
,"寅丸最大強化"
,"白蓮最大強化"
,"ぬえ最大強化"

,"敵討伐数10,000"
,"敵討伐数100,000"
,"敵討伐数1,000,000"
,"敵討伐数10,000,000"

,"博麗神社lunaticクリア"
,"博麗神社extraクリア"
,"無名の丘lunaticクリア"
,"無名の丘extraクリア"
,"紅魔郷lunaticクリア"
,"紅魔郷extraクリア"
,"妖々夢lunaticクリア"
,"妖々夢extraクリア"
,"永夜抄lunaticクリア"
,"永夜抄extraクリア"
,"花映塚lunaticクリア"
,"花映塚extraクリア"
,"文花帖lunaticクリア"
,"文花帖extraクリア"
,"風神録lunaticクリア"
,"風神録extraクリア"
,"緋想天lunaticクリア"
,"緋想天extraクリア"
,"地霊殿lunaticクリア"
,"地霊殿extraクリア"
,"星蓮船lunaticクリア"
,"星蓮船extraクリア"
,"luボス燐60秒撃破"
,"luボス燐10秒撃破"
,"exボスにとり60秒撃破"
,"exボスにとり10秒撃破"
,"luボス一輪60秒撃破"
,"luボス一輪10秒撃破"
,"exボス椛60秒撃破"
,"exボス椛10秒撃破"
,"luボスレミリア60秒撃破"
,"luボスレミリア10秒撃破"
,"exボスフラン60秒撃破"
,"exボスフラン10秒撃破"
,"luボス藍60秒撃破"
,"luボス藍10秒撃破"
,"exボス紫60秒撃破"
,"exボス紫10秒撃破"
,"luボス輝夜60秒撃破"
,"luボス輝夜10秒撃破"
,"exボス妹紅60秒撃破"
,"exボス妹紅10秒撃破"
,"luボス小町60秒撃破"
,"luボス小町10秒撃破"
,"exボス四季映姫60秒撃破"
,"exボス四季映姫10秒撃破"
,"luボス射命丸60秒撃破"
,"luボス射命丸10秒撃破"
,"exボス萃香60秒撃破"
,"exボス萃香10秒撃破"
,"luボス加奈子60秒撃破"
,"luボス加奈子10秒撃破"
,"exボス諏訪子60秒撃破"
,"exボス諏訪子10秒撃破"
,"luボス衣玖60秒撃破"
,"luボス衣玖10秒撃破"
,"exボス天子60秒撃破"
,"exボス天子10秒撃破"
,"luボス空60秒撃破"
,"luボス空10秒撃破"
,"exボスこいし60秒撃破"
,"exボスこいし10秒撃破"
,"luボス白蓮60秒撃破"
,"luボス白蓮10秒撃破"
,"exボスぬえ60秒撃破"
,"exボスぬえ10秒撃破"

,"累計戦闘時間100時間"
,"累計戦闘時間1000時間"
,"累計戦闘時間10000時間"
,"東方スラッシュ誕生日"
,"1,000KILL達成"
,"10,000KILL達成"
,"100,000KILL達成"
,"ボス100体撃破"
,"ボス1,000体撃破"
,"ボス10,000体撃破"
,"ボス100,000体撃破"
,"レアエネミー100体撃破"
,"レアエネミー1,000体撃破"
,"レアエネミー1万体撃破"
,"レアエネミー10万体撃破"
,"レアボス10体撃破"
,"レアボス100体撃破"
,"レアボス1,000体撃破"
,"レアボス10,000体撃破"
,"回避100,000回"
,"会心100,000回"
,"孤独でhard全クリア"
,"孤独でlunatic全クリア"
,"孤独でextra全クリア"
,"★D装備入手"
,"★C装備入手"
,"★B装備入手"
,"★A装備入手"
,"★S装備入手"
,"★U装備入手"
,"ランキング10位以内"
,"ランキング10位以内"
,"ランキング10位以内"
,"ランキング3位以内"
,"ランキング3位以内"
,"ランキング3位以内"
,"ランキング1位"
,"ランキング1位"
,"ランキング1位"
	};

    //-----------------------------------------------

    void Start () {
		// loadInit must run first so that nowtrophy, nowterms and the other saved values are
		// filled before they are read below.
		loadInit();
        textSetInit();

        int nc=0;
        int nc2 = 0;
        // Bonus totals indexed by the stat id in param column 0; the largest id in the table is
        // 24, well inside 64 slots.
        int[] fin = new int[64];

        for (int tn = 0; tn < liststr.Length; tn++)
        {
            nc++;
            // Earned flags are packed 32 per word, with the first trophies in the highest word:
            // trophy tn is bit tn%32 of nowtrophy[7-tn/32], so tn 40 reads bit 8 of word 6. The
            // uint cast keeps the shift and the remainder non-negative when bit 31 is set, and
            // eight words cover at most 256 trophies.
            if (((uint)nowtrophy[7-(tn / 32)] >> (tn % 32)) % 2 == 1)
            {
                nc2++;
				// Each earned trophy gets a new copy of the row template under the list container;
				// passing false to SetParent keeps the template's local layout instead of its
				// world position.
				GameObject newrow=Instantiate (listparts);
	            newrow.transform.SetParent (tlist.transform, false);
				Text tt = newrow.transform.Find("title").GetComponent<Text>();
				Text tdet = newrow.transform.Find("detail").GetComponent<Text>();
				tt.text = "No"+(tn+1)+"."+liststr[tn];
				// The detail reads as the stat label, a full-width plus and the amount, so row
				// {3,10,...} shows the label for id 3 followed by ＋10.
				tdet.text = GameMgr.idTostring[0, param[tn,0]] + "＋" + param[tn,1];
				// Rows with the same stat id add up, so two earned rows of id 1 worth 30 and 50
				// give fin[1] = 80.
				fin[param[tn,0]] += (int)param[tn,1];
            }
        }

		// Ids 1 to 4 are shown as plain numbers and the other listed ids with a percent sign.
		s1.text=""+fin[1];
		s2.text=""+fin[2];
		s3.text=""+fin[3];
		s4.text=""+fin[4];
		s5.text=""+fin[5]+"%";
		s6.text=""+fin[6]+"%";
		s7.text=""+fin[7]+"%";
		s8.text=""+fin[8]+"%";
		s9.text=""+fin[9]+"%";
		s10.text=""+fin[10]+"%";
		s11.text=""+fin[11]+"%";
		s14.text=""+fin[14]+"%";
		s15.text=""+fin[15]+"%";
		s16.text=""+fin[16]+"%";
		s17.text=""+fin[17]+"%";
		s24.text=""+fin[24]+"%";

        // nc ends equal to liststr.Length, so this shows earned trophies over all trophies.
        tcount.text = "" + nc2 + "/" + nc;

        //-----------------------------------------------

        int cn = 0;
        string te = "";
        // Tiers are scanned from 1 to 20, and within a tier trophies are taken in table order. The
        // break only leaves the inner loop, but once three hints exist every later pass breaks on
        // its first check, so at most three lines appear. With two unearned tier-1 rows and two
        // tier-2 rows, both tier-1 rows and the first tier-2 row are shown.
        for(int i = 1;i<21;i++)
        {
            for (int tn = 0; tn < liststr.Length; tn++)
            {
                if(cn>2)
                {
                    break;
                }
                if (((uint)nowtrophy[7 - (tn / 32)] >> (tn % 32)) % 2 == 0)
                {
                    if (param[tn,4]==i)
                    {
						string addstr="";
						// Sources 8, 9 and 10 are bitmasks, so progress is the count of set bits,
						// the same bits drawn in the clear grid below.
						if(param[tn,2]==8){
							addstr="("+bitcount((uint)nowterms[8])+"/"+param[tn,3]+")";
						}else if(param[tn,2]==9){
							addstr="("+bitcount((uint)nowterms[9])+"/"+param[tn,3]+")";
						}else if(param[tn,2]==10){
							addstr="("+bitcount((uint)nowterms[10])+"/"+param[tn,3]+")";
						}else if(param[tn,2]<100){
							addstr="("+nowterms[param[tn,2]]+"/"+param[tn,3]+")";
						}else if(param[tn,2]==100){
							addstr="("+nowlv()+"/"+param[tn,3]+")";
						}else if(param[tn,2]==101){
							addstr="("+nowmoney()+"/"+param[tn,3]+")";
						}else if(param[tn,2]==102){
							addstr="("+membercount()+"/"+param[tn,3]+")";
						}else{
							addstr="(0/1)";
						}

                        te+=liststr[tn]+addstr+"\n";
                        cn++;
                    }
                }

            }
        }
        nexthint.text = te;

        //-----------------------------------------------

        te = "";
        te += nowlv()+"\n";
        te += nowexp()+"\n";
        te += nowmoney()+"\n";
        te += nowterms[0]+"\n";
        // The four bitcounts are added as numbers before the newline turns the sum into text,
        // giving the same total as membercount.
        te += bitcount((uint)nowopenchar[0])+ bitcount((uint)nowopenchar[1]) + bitcount((uint)nowopenchar[2]) + bitcount((uint)nowopenchar[3]) + "\n";
        // nowterms[2] counts 360 units per hour and 6 per minute, so 7999 shows 22時間13分.
        te += nowterms[2] / 360 +"時間"+ (nowterms[2]%360 / 6) +"分\n";
        te += nowterms[1]+"\n";
        te += nowterms[3]+"\n";
        te += nowterms[4]+"\n";
        te += nowterms[5]+"\n";
        te += nowterms[6]+"\n";
        te += nowterms[7];
        r1.text = te;

		// The header has 11 columns, one for each of bits 0 to 10. Each of the three rows below
		// reads one of nowterms[8], [9] and [10] and prints 〇 for a set bit and × otherwise.
		te = "博無紅妖永花文風緋地星\n";
		for(int i=0;i<3;i++){
			for(int j=0;j<11;j++){
				if((nowterms[8+i] >> j) %2==1){
					te += "〇";
				}else{
					te += "×";
				}
			}
			te += "\n";
		}
        r2.text = te;
    }

	/// <summary>
	/// Shows the overlay by moving it to its parent's origin; hideov1 moves it 800 units up again.
	/// </summary>
	public void showov1(){
		ovl1.localPosition = new Vector3(0f,0f,0f);
	}
	public void hideov1(){
		ovl1.localPosition = new Vector3(0f,800f,0f);
	}

	/// <summary>
	/// Party size is the number of set bits across the four nowopenchar words, so up to 128 members
	/// can be counted.
	/// </summary>
	int membercount(){
		return bitcount((uint)nowopenchar[0])+bitcount((uint)nowopenchar[1])+ bitcount((uint)nowopenchar[2]) + bitcount((uint)nowopenchar[3]);
	}

}
