/*
 * Keeps the player's progress in memory, stores it in PlayerPrefs and offers scene changes, HUD
 * text updates, trophy bonus totals, status-effect checks and a click sound. Level, exp, money,
 * hart and party are held in masked form, so they are read through the no-argument accessors and
 * written through the overloads. loadInit unmasks the saved "systemdata" int array with dk and
 * checks a bit-count checksum. It then either restores every field or falls back to sinit, and
 * save writes the same layout back. Most goto methods call save before loading their scene, so
 * progress is stored whenever the scene changes.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Linq;
using System;
using System.Text;
using UnityEngine.UI;
using GoogleMobileAds.Api;

public class functions: MonoBehaviour
{
	/// <summary>
	/// These four hold masked values, so read them only through nowexp(), nowlv(), nowmoney() and
	/// nowhart(). loadInit and sinit overwrite the initializers through the setters.
	/// </summary>
	public long _nowexp=100;
	public long _nowlv=1;
	public long _nowmoney;
	public long _nowhart;
	public int _nowparty=(66600-510);
	public string nowuuid=string.Empty;
	/// <summary>
	/// 128 skill entries, stored in save slots 45 to 172.
	/// </summary>
	public int[] nowskilllv=Enumerable.Repeat(1082368,128).ToArray();
	public int[] nowopenchar=new int[4]{0,0,1024,6};
	public int[] nowcanopenchar=new int[4]{0,0,1024,6};
	/// <summary>
	/// 500 equipment entries, stored in save slots 173 to 672.
	/// </summary>
	public int[] nowequipitem=new int[500];
	public int[] nowtrophy=new int[8];
	public int[] nowterms=new int[16];
	public int[] nowstageopen=new int[2];
	/// <summary>
	/// clickse takes the low 20 bits mod 1000 times 0.01 as the volume. For 30030 that gives 30 and
	/// then 0.3.
	/// </summary>
	public int nowsoundvolume=30030;
	public static AudioSource msound;
	public AudioClip buttonse;
	public int cversion=500;

	public int ky1=0;
	public int ky2=0;
	public int uuid=0;

		protected string _domain = "http://sp.game.example";

	/// <summary>
	/// dk masks every saved slot and the in-memory counters, and dc masks the checksum. Changing
	/// either makes every existing save fail the check in loadInit and get reset by sinit.
	/// </summary>
	private int dk=1709650296;
	private int dc=1147866857;

	public void loadInit()
	{
		ky1=20171130;
		ky2=55231;
		uuid=0;
		if(PlayerPrefs.HasKey("uuid"))
		{
			nowuuid=PlayerPrefs.GetString("uuid");
		}

		if(PlayerPrefs.HasKey("systemdata"))
		{
			int[] _data=PlayerPrefsX.GetIntArray("systemdata");
			int _chkdata=0;
			// Slots 0 to 673 are unmasked first and their set bits summed, so the checksum covers
			// plain values, just as save computes it.
			for(int i=0;i<674;i++)
			{
				_data[i]=_data[i]^dk;
				_chkdata+=bitcount((uint)(_data[i]));
			}
			// On a mismatch sinit overwrites the stored save with defaults, and loading stops.
			if(((_data[674])^dc)!=_chkdata)
			{
				sinit();
				return;
			}

			// Each long is rebuilt from a high and a low int. The (uint) cast keeps a negative low
			// word, such as -1, from filling the high 32 bits through sign extension.
			nowexp((long)_data[0]<<32|(uint)_data[1],true);
			nowlv((long)_data[2]<<32|(uint)_data[3],true);
			nowmoney((long)_data[4]<<32|(uint)_data[5],true);
			nowhart((long)_data[6]<<32|(uint)_data[7],true);
			nowparty(_data[8],true);
			nowopenchar[0]=_data[9];
			nowopenchar[1]=_data[10];
			nowopenchar[2]=_data[11];
			nowopenchar[3]=_data[12];
			nowcanopenchar[0]=_data[13];
			nowcanopenchar[1]=_data[14];
			nowcanopenchar[2]=_data[15];
			nowcanopenchar[3]=_data[16];
			nowtrophy[0]=_data[17];
			nowtrophy[1]=_data[18];
			nowtrophy[2]=_data[19];
			nowtrophy[3]=_data[20];
			nowtrophy[4]=_data[21];
			nowtrophy[5]=_data[22];
			nowtrophy[6]=_data[23];
			nowtrophy[7]=_data[24];
			nowterms[0]=_data[25];
			nowterms[1]=_data[26];
			nowterms[2]=_data[27];
			nowterms[3]=_data[28];
			nowterms[4]=_data[29];
			nowterms[5]=_data[30];
			nowterms[6]=_data[31];
			nowterms[7]=_data[32];
			nowterms[8]=_data[33];
			nowterms[9]=_data[34];
			nowterms[10]=_data[35];
			nowterms[11]=_data[36];
			nowterms[12]=_data[37];
			nowterms[13]=_data[38];
			nowterms[14]=_data[39];
			nowterms[15]=_data[40];
			nowstageopen[0]=_data[41];
			nowstageopen[1]=_data[42];
			nowsoundvolume=_data[43];

			uuid=_data[44];

			for(int cnt=0;cnt<128;cnt++)
			{
				nowskilllv[cnt]=_data[45+cnt];
			}

			for(int cnt=0;cnt<500;cnt++)
			{
				nowequipitem[cnt]=_data[173+cnt];
			}

			return;

		}



		sinit();

	}

	public void save()
	{
		// Slot layout of the 675 ints: 0-7 hold the four longs as high/low pairs, 8 party, 9-16
		// the character arrays, 17-24 trophies, 25-40 terms, 41-42 stages, 43 volume, 44 uuid,
		// 45-172 skills, 173-672 equipment, 673 is left zero and 674 holds the checksum.
		int[] _data=new int[675];
		_data[0]=(int)(nowexp()>>32);
		_data[1]=(int)(nowexp()&0xffffffff);
		_data[2]=(int)(nowlv()>>32);
		_data[3]=(int)(nowlv()&0xffffffff);
		_data[4]=(int)(nowmoney()>>32);
		_data[5]=(int)(nowmoney()&0xffffffff);
		_data[6]=(int)(nowhart()>>32);
		_data[7]=(int)(nowhart()&0xffffffff);
		_data[8]=nowparty();
		_data[9]=nowopenchar[0];
		_data[10]=nowopenchar[1];
		_data[11]=nowopenchar[2];
		_data[12]=nowopenchar[3];
		_data[13]=nowcanopenchar[0];
		_data[14]=nowcanopenchar[1];
		_data[15]=nowcanopenchar[2];
		_data[16]=nowcanopenchar[3];
		_data[17]=nowtrophy[0];
		_data[18]=nowtrophy[1];
		_data[19]=nowtrophy[2];
		_data[20]=nowtrophy[3];
		_data[21]=nowtrophy[4];
		_data[22]=nowtrophy[5];
		_data[23]=nowtrophy[6];
		_data[24]=nowtrophy[7];
		_data[25]=nowterms[0];
		_data[26]=nowterms[1];
		_data[27]=nowterms[2];
		_data[28]=nowterms[3];
		_data[29]=nowterms[4];
		_data[30]=nowterms[5];
		_data[31]=nowterms[6];
		_data[32]=nowterms[7];
		_data[33]=nowterms[8];
		_data[34]=nowterms[9];
		_data[35]=nowterms[10];
		_data[36]=nowterms[11];
		_data[37]=nowterms[12];
		_data[38]=nowterms[13];
		_data[39]=nowterms[14];
		_data[40]=nowterms[15];
		_data[41]=nowstageopen[0];
		_data[42]=nowstageopen[1];
		_data[43]=nowsoundvolume;

		_data[44]=uuid;

		for(int cnt=0;cnt<128;cnt++)
		{
			_data[45+cnt]=nowskilllv[cnt];
		}

		for(int cnt=0;cnt<500;cnt++)
		{
			_data[173+cnt]=nowequipitem[cnt];
		}

		int _chkdata=0;
		// Bits are counted before masking, to match the order in loadInit.
		for(int i=0;i<674;i++)
		{
			_chkdata+=bitcount((uint)(_data[i]));
			_data[i]=_data[i]^dk;
		}
		_data[674]=_chkdata^dc;


		// The string uuid is kept under its own key, outside the checksummed array.
		PlayerPrefs.SetString("uuid",nowuuid);


		PlayerPrefsX.SetIntArray("systemdata",_data);
		PlayerPrefs.Save();

	}

	/// <summary>
	/// Writes a default save with the same layout and checksum, then resets the in-memory fields.
	/// The slot values must match the field defaults: slot 1 = 100 and slot 3 = 1 are the low words
	/// of exp 100 and level 1.
	/// </summary>
	public void sinit()
	{

		int[] _data=new int[675];
		_data[1]=100;
		_data[3]=1;
		_data[8]=66600-510;
		_data[11]=1024;
		_data[12]=6;
		_data[15]=1024;
		_data[16]=6;
		_data[43]=30030;

		for(int cnt=0;cnt<128;cnt++)
		{
			_data[45+cnt]=1082368;
		}

		int _chkdata=0;
		for(int i=0;i<674;i++)
		{
			_chkdata+=bitcount((uint)(_data[i]));
			_data[i]=_data[i]^dk;
		}
		_data[674]=_chkdata^dc;

		PlayerPrefsX.SetIntArray("systemdata",_data);
		PlayerPrefs.Save();


		nowexp(100,true);
		nowlv(1,true);
		nowmoney(0,true);
		nowhart(0,true);
		nowparty(66600-510,true);
		nowskilllv=Enumerable.Repeat(1082368,128).ToArray();
		nowopenchar=new int[4]{0,0,1024,6};
		nowcanopenchar=new int[4]{0,0,1024,6};
		nowequipitem=new int[500];
		nowtrophy=new int[8];
		nowterms=new int[16];
		nowstageopen=new int[2];
		nowsoundvolume=30030;

		uuid=0;

	}

	public void savereset()
	{
		sinit();
		// The reset is stored before the title scene loads.
		gotoTitle();
	}

	/// <summary>
	/// Rotates right by n bits. A negative n rotates left, because C# uses only the low 6 bits of a
	/// long shift count: n = -11 shifts right by 53 and left by 11.
	/// </summary>
	private long RotateBit( long value,int n )
	{
	    return (long)(( ulong )value >> n) | value << ( 64 - n );
	}

	//暗号化した状態で入出力
	public long nowhart()
	{
	    // A value is stored as rotate-left 11 then XOR dk, and this reverses it. Each counter uses
	    // its own rotation: hart 11, money 13, lv 17, exp 23.
	    return RotateBit(_nowhart^dk,11);
	}

	public long nowhart(long i)
	{
		// Adds i (a negative i subtracts) to the unmasked value and stores the masked sum. The
		// return value is always 0.
		_nowhart=RotateBit((nowhart()+i),-11)^dk;
		return 0;
	}

	public long nowhart(long i,bool b)
	{
		// Overwrites only when b is true, and stores i as given.
		if(b)
		{
			_nowhart=RotateBit(i,-11)^dk;
		}
		return 0;
	}

	//暗号化した状態で入出力
	public long nowmoney()
	{
	    return RotateBit(_nowmoney^dk,13);
	}

	public long nowmoney(long i)
	{
		_nowmoney=RotateBit((nowmoney()+i),-13)^dk;
		return 0;
	}

	public long nowmoney(long i,bool b)
	{
		if(b)
		{
			_nowmoney=RotateBit(i,-13)^dk;
		}
		return 0;
	}

	//暗号化した状態で入出力
	public long nowlv()
	{
	    return RotateBit(_nowlv^dk,17);
	}

	public long nowlv(long i)
	{
		_nowlv=RotateBit((nowlv()+i),-17)^dk;
		return 0;
	}

	public long nowlv(long i,bool b)
	{
		if(b)
		{
			_nowlv=RotateBit(i,-17)^dk;
		}
		return 0;
	}

	//暗号化した状態で入出力
	public long nowexp()
	{
	    return RotateBit(_nowexp^dk,23);
	}

	public long nowexp(long i)
	{
		_nowexp=RotateBit((nowexp()+i),-23)^dk;
		return 0;
	}

	public long nowexp(long i,bool b)
	{
		if(b)
		{
			_nowexp=RotateBit(i,-23)^dk;
		}
		return 0;
	}


	//造語特性上暗号化出来ないので演算のみで
	public int nowparty()
	{
		// Party is stored as i*27 XOR dk. For example, 2 is stored as 54^dk and reads back as
		// 54/27 = 2.
		return (_nowparty^dk)/27;
	}

	public int nowparty(int i,bool b)
	{
		if(b)
		{
			_nowparty=i*27^dk;
		}
		return 0;
	}

	public void textSetLv()
	{
		Text _tar_text = GameObject.Find ("lvText").GetComponent<Text> ();
		_tar_text.text=string.Empty+nowlv();
	}
	public void textSetExp()
	{
		Text _tar_text = GameObject.Find("expText").GetComponent<Text> ();
		Slider _tar_Slider = GameObject.Find("Sliderexp").GetComponent<Slider> ();

		// Gives the percentage of progress between the exp thresholds for the current and next
		// level. With table[lv-1] = 100, table[lv] = 300 and exp 200, it shows 50. It needs
		// nowlv() of at least 1 and exptable to reach index nowlv().
		_tar_text.text = string.Format("{0:f6}", (float)(nowexp() - GameMgr.exptable [(nowlv () - 1)]) / (float)(GameMgr.exptable [(nowlv ())] - GameMgr.exptable [(nowlv () - 1)]) * 100)+"%exp";
		_tar_Slider.value=(float)(nowexp() - GameMgr.exptable [(nowlv () - 1)]) / (float)(GameMgr.exptable [(nowlv ())] - GameMgr.exptable [(nowlv () - 1)]) * 100;
	}
	public void textSetMoney()
	{
		Text _tar_text = GameObject.Find("moneyText").GetComponent<Text> ();
		_tar_text.text=string.Empty+nowmoney();
	}
	public void textSetHart()
	{
		Text _tar_text = GameObject.Find("hartText").GetComponent<Text> ();
		_tar_text.text=string.Empty+nowhart();
	}
	public void textSetInit()
	{
		textSetLv();
		textSetExp();
		textSetMoney();
		textSetHart();
	}

	/// <summary>
	/// nowtrophy works as a 256-bit set: trophy cnt is bit cnt%32 of word 7-cnt/32, so trophy 40 is
	/// bit 8 of word 6. Each trophy that is set adds param[cnt,1] to bonus slot param[cnt,0].
	/// </summary>
	public int[] gettrophyparam()
	{
		int[] _param=new int[64];
		for(int cnt=0;cnt<trophyMgr.param.GetLength(0);cnt++)
		{
			// The uint cast makes bit 31 shift in as 1 rather than as a sign-extended negative
			// value.
			if((((uint)nowtrophy[7-cnt/32] >> cnt%32) % 2) == 1)
			{
				_param[trophyMgr.param[cnt,0]]+=(int)(trophyMgr.param[cnt,1]);
			}
		}
		return _param;
	}
	public int[] gettrophyparam(ulong[] tarr)
	{
		int[] _param=new int[64];
		for(int cnt=0;cnt<trophyMgr.param.GetLength(0);cnt++)
		{
			// Shifts go up to 31 only, so the upper 32 bits of each ulong word are never tested.
			if((int)((tarr[7-cnt/32] >> cnt%32) % 2) == 1)
			{
				_param[trophyMgr.param[cnt,0]]+=(int)(trophyMgr.param[cnt,1]);
			}
		}
		return _param;
	}
	public int[] gettrophyparam(string str)
	{
		// Expects eight underscore-separated integers. Fewer parts throw IndexOutOfRangeException,
		// and non-numeric text makes int.Parse throw.
		string [] nums =str.Split('_');
		int []_tarr=new int[8];
		for(int cnt=0;cnt<8;cnt++)
		{
			_tarr[cnt]=int.Parse(nums[cnt]);
		}

		int[] _param=new int[64];
		for(int cnt=0;cnt<trophyMgr.param.GetLength(0);cnt++)
		{
			if((((uint)_tarr[7-cnt/32] >> cnt%32) % 2) == 1)
			{
				_param[trophyMgr.param[cnt,0]]+=(int)(trophyMgr.param[cnt,1]);
			}
		}
		return _param;
	}

	/// <summary>
	/// Returns true when any live entry (tick &gt; 0) in the 9x5 buff grid targets slot chin and
	/// has tstat equal to badid. The target bit is 0x100 &gt;&gt; chin, so chin 0 tests 0x100 and
	/// chin 8 tests 0x001.
	/// </summary>
	public static bool isbad(Pstatus[] pstat,int chin, int badid, BuffArray barr)
	{
		if(pstat[chin].hp<1||pstat[chin].id==0)		//chinがhp0の時フラグがたち続けるため追加
		{
			return false;
		}
		if(pstat[chin].id == 39)		//ガブリエルは効果無効
		{
			// Character id 39 with slv[2] above 0 is never reported.
			if(pstat[chin].slv[2]>0)
			{
				return false;
			}
		}
		ushort executechar=0x100;
		for(int ecnt=0; ecnt<9; ecnt++)
		{
			for(int scnt=0; scnt<5; scnt++)
			{
				if((barr.buffskillstat[ecnt,scnt].enemyid & (executechar>>chin)) > 0 && barr.buffskillstat[ecnt,scnt].tstat == badid && barr.buffskillstat[ecnt,scnt].tick > 0)
				{
					return true;
				}
			}
		}
		return false;
	}

	/// <summary>
	/// Same scan as above, but any tstat from 30 to 37 counts. The id 39 exemption applies only
	/// when flg is true.
	/// </summary>
	public static bool isbad(Pstatus[] pstat,int chin, BuffArray barr,bool flg)
	{
		if(pstat[chin].hp<1||pstat[chin].id==0)
		{
			return false;
		}
		if(pstat[chin].id == 39)		//ガブリエルは状態異常無効
		{
			if(pstat[chin].slv[2]>0 && flg)
			{
				return false;
			}
		}
		ushort executechar=0x100;
		for(int ecnt=0; ecnt<9; ecnt++)
		{
			for(int scnt=0; scnt<5; scnt++)
			{
				if((barr.buffskillstat[ecnt,scnt].enemyid & (executechar>>chin)) > 0 && barr.buffskillstat[ecnt,scnt].tstat >= 30 && barr.buffskillstat[ecnt,scnt].tstat <= 37 && barr.buffskillstat[ecnt,scnt].tick > 0)
				{
					return true;
				}
			}
		}
		return false;
	}

	private AudioSource _sound;

	public void clickse()
	{
		// The AudioSource is added on the first click and kept for the later ones.
		if(_sound==null){
			_sound= base.gameObject.AddComponent<AudioSource>();
		}
		// Volume comes from nowsoundvolume, so a changed setting takes effect on the next click.
		_sound.volume=((nowsoundvolume&0x0fffff) % 1000)*0.01f;
		_sound.PlayOneShot(buttonse);
	}

	public void gotoTitle()
	{
		SceneManager.LoadScene("Title");
	}

	public void gotoCamp()
	{
		save();
		SceneManager.LoadScene("camp");
	}

	public void gotoparty()
	{
		save();
		SceneManager.LoadScene("party");
	}

	public void gotoequip()
	{
		save();
		SceneManager.LoadScene("equip");
	}

	public void gototrophy()
	{
		save();
		SceneManager.LoadScene("trophy");
	}

	public void gotoconfig()
	{
		save();
		SceneManager.LoadScene("config");
	}

	public void gotostageselect()
	{
		save();
		SceneManager.LoadScene("stageselect");
	}

	/// <summary>
	/// These three set selectchar one higher than their suffix (1, 2, 3) before the party scene
	/// loads.
	/// </summary>
	public void gotopartyat0()
	{
		save();
		partyMgr.selectchar=1;
		SceneManager.LoadScene("party");
	}

	public void gotopartyat1()
	{
		save();
		partyMgr.selectchar=2;
		SceneManager.LoadScene("party");
	}

	public void gotopartyat2()
	{
		save();
		partyMgr.selectchar=3;
		SceneManager.LoadScene("party");
	}

	public void gotovsmode()
	{
		save();
		SceneManager.LoadScene("vsmode");
	}

	public void gotohkselect()
	{
		save();
		SceneManager.LoadScene("hkselect");
	}

	public void gotovsselect()
	{
		save();
		SceneManager.LoadScene("vsselect");
	}

	public void gotorareenemy()
	{
		save();
		// This loads the "shop" scene.
		SceneManager.LoadScene("shop");
	}

	public void gotonewsdetail()
	{
	}

	/// <summary>
	/// Counts set bits by adding neighbouring groups of growing width. For example, 0xF0 gives 4,
	/// and the result is always between 0 and 32.
	/// </summary>
	public int bitcount(uint bits)
	{
	    // 1bitごとにたす
	    bits = (bits & 0x55555555) + (bits >> 1 & 0x55555555);
	    // 2bitごとにたす
	    bits = (bits & 0x33333333) + (bits >> 2 & 0x33333333);
	    // 4bitごとにたす
	    bits = (bits & 0x0f0f0f0f) + (bits >> 4 & 0x0f0f0f0f);
	    // 8bitごとにたす
	    bits = (bits & 0x00ff00ff) + (bits >> 8 & 0x00ff00ff);
	    // ようやく 16bitすべてにたす
	    return (int)((bits & 0x0000ffff) + (bits >> 16));
	}

	public void reloadMain()
	{
		save();
		SceneManager.LoadScene("Main");
	}

	public void RequestBanner()
	{
		string _banneridx="ca-app-pub-0000000000000000/0000000000";

	    // 既にbannerViewのインスタンスがある場合は破棄する。
	    if (TitleMgr.bannerView != null)
	    {
	        TitleMgr.bannerView.Destroy();
	    }

	    // The banner is shared through TitleMgr.bannerView, so it stays across calls and later
	    // calls replace it.
	    TitleMgr.bannerView = new BannerView(_banneridx, AdSize.Banner, AdPosition.BottomRight);

	    AdRequest request = new AdRequest.Builder().Build();

	    // Load the banner with the request.
	    TitleMgr.bannerView.LoadAd(request);
	}

}
