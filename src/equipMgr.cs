/*
 * Runs the equipment screen. Each item is a 64-bit code stored as a high and low int pair in
 * nowequipitem: slots 0-5 are the three party members' left and right hands, slots 6-233 are the
 * inventory, and later ints hold two saved party-and-equipment sets. Button handlers select a slot
 * with selecteq, open numbered overlays by moving their roots to the origin, and then equip, lock,
 * sell, power up, sort or apply a saved set. Every change must update both nowequipitem and the
 * parallel esp array, because itemsort rebuilds nowequipitem from esp. After inventory changes,
 * handlers call itemsort(0) to keep occupied inventory slots contiguous from slot 6, and
 * listrefresh to rebuild the list rows.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class equipMgr : functions {
	/// <summary>
	/// One instantiated row per occupied inventory slot, in slot order, so row k stands for slot
	/// k+6. That mapping holds only while itemsort keeps the inventory free of gaps.
	/// </summary>
	private List<GameObject> itemlist;
	/// <summary>
	/// Static, so the value outlives this component. When true, a single sale first opens a
	/// confirmation in overlay 3; when false, showov3 sells at once.
	/// </summary>
	public static bool sellcheck = true;
	/// <summary>
	/// Set to 1 while overlay 1 is open and to 0 by hideov1. showov1 resets ov1current to the
	/// selected slot only when this is 0, so a target picked by selectchange survives redraws.
	/// </summary>
	public int ovflg;
	/// <summary>
	/// Bitset of "NEW" flags, one bit per slot: slot s is bit s%64 of word s/64. Five words give
	/// 320 bits, which covers all 234 slots.
	/// </summary>
	public static ulong[] newarray = new ulong[5];
	public int currentitemcode;
	public int equipcurrentindex;
	public int rarecurrentindex;
	/// <summary>
	/// Indexed by the item ID from getEquipitemID; index 0 is the image for an empty slot.
	/// </summary>
	public Sprite[] ItemSprite;
	/// <summary>
	/// Used as 0 = unselected frame, 1 = selected frame, 2 = unlocked icon and 3 = locked icon
	/// throughout this class.
	/// </summary>
	public Sprite[] UISprite;
	/// <summary>
	/// Currently selected slot, 0-233. Values 0-5 are equipped slots and values from 6 up are
	/// inventory slots.
	/// </summary>
	private int maincurrent;
	/// <summary>
	/// Equipped slot (0-5) that overlay 1 will equip into or compare against. Even values are LEFT
	/// and odd values are RIGHT; value/2 is the party member.
	/// </summary>
	private int ov1current;
	/// <summary>
	/// Sale price per rarity 0-7, indexed by getEquipitemrare, so the eight entries cover every
	/// rarity that function can return.
	/// </summary>
	public static int[] itemvalue = {10,200,500,1000,2000,5000,10000,30000};
	/// <summary>
	/// One sort record per slot, kept in step with nowequipitem. itemsort sorts these and writes
	/// their codes back into slots 6-233.
	/// </summary>
	private equipSortParam[] esp;
	public Sprite[] CharSprite;
	public GameObject equiplistprefab;
	[SerializeField]
	private RectTransform _targetViewRect;
	/// <summary>
	/// Callback for the view-rect observer: hides a row's frame, icon and lock images while the row
	/// is outside _targetViewRect, and shows them again when it enters.
	/// </summary>
	void SetImageEnable(Image image, Image image2, Image image3, bool isActive)
	{
		image.enabled = isActive;
		image2.enabled = isActive;
		image3.enabled = isActive;
	}
	public Button fidequip;
	public Button fidlock;
	

	public Image charimg1;
	public Image charimg2;
	public Image charimg3;
	public Image charimg_1;
	public Image charimg_2;
	public Image charimg_3;
	public Text charname1;
	public Text charname2;
	public Text charname3;

	public GameObject pupsubmit;
	public GameObject puptext;
	public Text itext1;
	public Text itext2;
	public Text sellvalue;
	public Image eqi1;
	public Image eqi1lock;
	public Image eqi1i;
	public Text lockbtnt;
	public Button sellbutton;
	/// <summary>
	/// Frames for the six equipped slots, in slot order 0-5. The ov1seqi images further down mirror
	/// them inside overlay 1.
	/// </summary>
	public Image seqi1;
	public Image seqi2;
	public Image seqi3;
	public Image seqi4;
	public Image seqi5;
	public Image seqi6;

	public Text ov1itext1;
	public Text ov1itext2;
	public Image ov1eqi1;
	public Image ov1eqi1lock;
	public Image ov1eqi1i;
	public Button ov1sellbutton;
	public Text eqbuttontext;
	public Text ov1lockbtnt;
	public RectTransform ov1eqn1;
	public Text ov1eqnt1;
	public Image ov1eqni1;
	public Text detailparam1;
	public Text detailparam2;
	public Text detailparam3;
	public Text detailparam4;
	public Text detailparam5;
	public Text detailparam6;
	public Text detailparam7;
	public Text detailparam8;
	public Text detailparam9;
	public Text detailparam10;
	public Text detailparam11;
	public Text detailparam12;
	public Text detailparam13;
	public Image ov1seqi1;
	public Image ov1seqi2;
	public Image ov1seqi3;
	public Image ov1seqi4;
	public Image ov1seqi5;
	public Image ov1seqi6;
	public Text ov1seqt1;
	public Text ov1seqt2;
	public Text ov1seqt3;
	public Text ov1seqt4;
	public Text ov1seqt5;
	public Text ov1seqt6;
	public Button ov6pupsubmit;

	public Text ov1sellvalue;
	public Image charimg;

	public Image ov6eqi1;
	public Image ov7eqi1;
	public Image ov6eqi1i;
	public Image ov7eqi1i;
	public Text ov6tit;
	public Text ov6opt;
	public Text ov6matt;
	public Text ov6matm;
	public Text ov6math;
	public Text ov7tit;
	public Text ov7bopt;
	public Text ov7aopt;

	public Text ov3name;
	public Text ov3detail;
	public Image ov3eqwaku;
	public Image ov3eqimg;
	public Button[] ov4sellbutton;
	public Text ov5nametext;
	public Text ov5detailtext;

	/// <summary>
	/// Overlay roots. showovN moves root N to the origin, and hideovN parks it at y = 800·N so the
	/// overlays never overlap off-screen.
	/// </summary>
	public RectTransform ovl1;
	public RectTransform ovl2;
	public RectTransform ovl3;
	public RectTransform ovl4;
	public RectTransform ovl5;
	public RectTransform ovl6;
	public RectTransform ovl7;
	public RectTransform ovl8;
	public RectTransform ovl9;

	public Image sellchecki;
	public Text sellcheckt;

	public Image seqi1l;
	public Image seqi2l;
	public Image seqi3l;
	public Image seqi4l;
	public Image seqi5l;
	public Image seqi6l;
	public Image ov1seqi1l;
	public Image ov1seqi2l;
	public Image ov1seqi3l;
	public Image ov1seqi4l;
	public Image ov1seqi5l;
	public Image ov1seqi6l;
	public Image ov1req;
	public Image req;
	public Image equipimg1;
	public Image equipimg2;
	public Image equipimg3;
	public Image equipimg4;
	public Image equipimg5;
	public Image equipimg6;
	public Image equipimg1i;
	public Image equipimg2i;
	public Image equipimg3i;
	public Image equipimg4i;
	public Image equipimg5i;
	public Image equipimg6i;

	public Text itemnumt;
	public GameObject elist;

	public GameObject pelist;

	/// <summary>
	/// The myset arrays hold 12 entries: 0-5 show saved set 0 and 6-11 show saved set 1.
	/// </summary>
	public Image[] myseteqi;
	public Image[] myseteqw;
	public Image[] mysetchar;
	public Button charsetbutton1;
	public Button charsetbutton2;
	public Text ov9text;
	
	// Use this for initialization
	void Start () {

		// Base-class setup runs first, because the nowequipitem, nowparty and nowstageopen values
		// read below come from it.
		loadInit();
		textSetInit();

		itemlist = new List<GameObject>();

		// nowparty packs three character IDs one byte each: bits 16-23 are the first member, bits
		// 8-15 the second and bits 0-7 the third.
		charname1.text = GameMgr.charName[(nowparty() >> 16)%256,0];
		charname2.text = GameMgr.charName[(nowparty() >> 8)%256,0];
		charname3.text = GameMgr.charName[nowparty()%256,0];

		charimg1.sprite=CharSprite[(nowparty() >> 16) % 256];
		charimg2.sprite=CharSprite[(nowparty() >> 8) % 256];
		charimg3.sprite=CharSprite[nowparty() % 256];

		charimg_1.sprite=CharSprite[(nowparty() >> 16) % 256];
		charimg_2.sprite=CharSprite[(nowparty() >> 8) % 256];
		charimg_3.sprite=CharSprite[nowparty() % 256];

		// Inverting here and then calling togglesellcheck, which inverts again, leaves sellcheck
		// unchanged but paints its button to match.
		if(sellcheck==true){
			sellcheck=false;
		}else{
			sellcheck=true;
		}

		togglesellcheck ();

		// esp covers all 234 slots, including the six equipped ones, so its indices match slot
		// numbers.
		esp = new equipSortParam[234];

		for(int i=0;i<234*2;i+=2){
			esp[i/2]=new equipSortParam();
			// Joins the two ints into one code. The mask keeps a negative low int from
			// sign-extending into the high half; for example, low = -1 contributes 0xffffffff and
			// not all ones.
			ulong esit=((ulong)nowequipitem[i] << 32) + ((ulong)(nowequipitem[i+1]) & 0xffffffff);
			esp[i/2].setparam(esit,getEquipitemID(esit));
		}


		// Hides the power-up entry points unless this stage-progress value, taken mod 8, is at
		// least 4.
		if((uint)nowstageopen[1]%8<4){
			pupsubmit.gameObject.SetActive(false);
			puptext.gameObject.SetActive(false);
		}

		listrefresh();

		// Selects the first inventory slot; selecteq falls back to slot 0 when the inventory is
		// empty.
		selecteq (6);
	}


	/// <summary>
	/// Shows the item in slot `index` in the side panel, moves the highlight frame from maincurrent
	/// to the new slot and clears that slot's NEW mark. For an empty slot it shows the empty image
	/// and disables equip, lock and sell.
	/// </summary>
	public void selecteq(int index){
		ulong eit=((ulong)nowequipitem[index*2] << 32) + ((ulong)(nowequipitem[index*2+1]) & 0xffffffff);

		Image[] st ={seqi1,seqi2,seqi3,seqi4,seqi5,seqi6};

		if(eit==0){
			sellvalue.text="売却額\n---";
		}else{
			sellvalue.text="売却額\n"+itemvalue[getEquipitemrare(eit)]+"円";
		}

		// Bit 63 of the code is the lock flag. A locked item cannot be sold, so the sell button is
		// disabled.
		if((eit>>63)%2==1){
			eqi1lock.sprite=UISprite[3];
			lockbtnt.text="ロック解除";
			sellbutton.interactable=false;
		}else{
			eqi1lock.sprite=UISprite[2];
			lockbtnt.text="ロック";
			sellbutton.interactable=true;
		}

		if(nowequipitem[index*2]==0){
			eqi1.sprite=ItemSprite[0];
			fidequip.interactable=false;
			fidlock.interactable=false;
			sellbutton.interactable=false;
		}else{
			eqi1.sprite=ItemSprite[getEquipitemID(eit)];
			fidequip.interactable=true;
			fidlock.interactable=true;
		}

		eqi1i.color = getEquipitemrareColor(eit);
		itext1.text = ""+getEquipitemrareStr(eit) + GameMgr.getEquipitemcode(getEquipitemID(eit));
		itext2.text = ""+GameMgr.getEquipitemstatStr(getEquipitemID(eit))+getEquipitemoptionStr(eit,0)+"\n"+getEquipitemoptionStr(eit,1)+getEquipitemoptionStr(eit,2)+"\n"+getEquipitemoptionStr(eit,3)+getEquipitemoptionStr(eit,4)+"\n"+getEquipitemoptionStr(eit,5)+getEquipitemoptionStr(eit,6);

		// Un-highlights the previous selection; the upper bound skips a stale inventory index
		// whose row no longer exists after a rebuild.
		if(maincurrent>5 && maincurrent<itemlist.Count+6){
			itemlist[maincurrent-6].GetComponent<Image>().sprite=UISprite[0];
		}else if(maincurrent<=5){
			st[maincurrent].GetComponent<Image>().sprite=UISprite[0];
		}

		// Asking for an inventory slot while the list is empty highlights equipped slot 0 and
		// stores 0 in maincurrent.
		if(index>5 && itemlist.Count==0){
			index=0;
			st[index].GetComponent<Image>().sprite=UISprite[1];
		}else if(index>5){
			itemlist[index-6].GetComponent<Image>().sprite=UISprite[1];
			itemlist[index-6].transform.Find("Text").GetComponent<Text>().text="";
			// Clears this slot's NEW bit: slot 70 is bit 6 of word 1.
			newarray[index/64]&=~(1uL<<index%64);
		}else{
			st[index].GetComponent<Image>().sprite=UISprite[1];
		}


		maincurrent=index;
	}

	/// <summary>
	/// Raises the lowest-level option of the selected item by one level, then charges money and the
	/// second currency. The level cap and affordability are checked only in showov1, which enables
	/// ov6pupsubmit.
	/// </summary>
	public void eqpowerup(){
		ulong eit=((ulong)nowequipitem[maincurrent*2] << 32) + ((ulong)(nowequipitem[maincurrent*2+1]) & 0xffffffff);
		long[] cost ={1000,1000,3000,10000,20000,50000,100000,2000000};
		float[] cosths ={0,0,0,0,0,0,0.5f,4};
		int level = 8;
		int levelindex = 8;
		int sum = 0;
		int rare = getEquipitemrare(eit);

		// Option i is the byte at bit shift (6-i)·8. The upper five bits (opval/8) are the option
		// type, where 0 means none, and the lower three bits are its level. Only real options
		// count toward the minimum and toward sum, and the earliest option wins ties.
		for (int i=0; i<7; i++) {
			int opval = (int)((eit >> ((6 - i) * 8)) % 256);
			if ((int)(opval / 8.0) != 0) {
				if(level>opval%8){
					level = opval%8;
					levelindex = i;
				}
				sum += opval%8;
			}
		}

		// Adding 1 at the option byte's shift raises its level. For example, levelindex 2 adds
		// 1<<32.
		eit+=1uL << ((6-levelindex)*8);
		esp[maincurrent].setparam (eit, getEquipitemID (eit));
		nowequipitem[maincurrent * 2] = (int)(eit >> 32);
		nowequipitem[maincurrent * 2 + 1] = (int)(eit & 0xffffffff);
		// Money cost is sum²·cost[rare]. For example, rarity 3 with levels 1, 2 and 0 gives sum 3
		// and 9·10000 = 90000. The other cost is sum·cosths[rare], truncated, so it is 0 below
		// rarity 6.
		nowmoney (-(sum * sum * cost [rare]));
		nowhart (-(int)(sum*cosths[rare]));

		showov7();

		save ();
		textSetInit();

	}

	/// <summary>
	/// Fills overlay 1 for the selected item: lock state, equip-button text, stat comparison for
	/// the target character, and the power-up previews in overlays 6 and 7. Then shows the overlay.
	/// Returns early for an empty slot.
	/// </summary>
	public void showov1(){

		Image[] st ={ov1seqi1,ov1seqi2,ov1seqi3,ov1seqi4,ov1seqi5,ov1seqi6};
		Text[] stt ={ov1seqt1,ov1seqt2,ov1seqt3,ov1seqt4,ov1seqt5,ov1seqt6};



		if(nowequipitem[maincurrent*2]==0){
			return;
		}
		ulong eit=((ulong)nowequipitem[maincurrent*2] << 32) + ((ulong)(nowequipitem[maincurrent*2+1]) & 0xffffffff);

		// For an equipped item, the portrait shift is 16, 8 or 0 for slots 0-1, 2-3 and 4-5, which
		// picks that slot's character.
		if(maincurrent<6){
			ov1eqni1.sprite = CharSprite[(nowparty() >> (16-(maincurrent/2)*8))%256];
			ov1eqnt1.text = maincurrent%2==1?"RIGHT":"LEFT";
			ov1eqn1.localPosition = new Vector3 (0,-46,0);
			if(ovflg==0){
				ov1current=maincurrent;
			}
		}else{
			ov1eqn1.localPosition = new Vector3 (0,1000,0);
		}

		if((eit>>63)%2==1){
			ov1eqi1lock.sprite=UISprite[3];
			sellbutton.interactable=false;
			ov1sellbutton.interactable=false;
			lockbtnt.text="ロック解除";
			ov1lockbtnt.text="ロック解除";
		}else{
			ov1eqi1lock.sprite=UISprite[2];
			sellbutton.interactable=true;
			ov1sellbutton.interactable=true;
			lockbtnt.text="ロック";
			ov1lockbtnt.text="ロック";
		}

		if(nowequipitem[maincurrent*2]==0){
			ov1eqi1.sprite=ItemSprite[0];
		}else{
			ov1eqi1.sprite=ItemSprite[getEquipitemID(eit)];
		}
		// Choosing the slot the item already occupies turns the equip button into an unequip
		// action; equipitem relies on the same comparison.
		if(maincurrent==ov1current){
			eqbuttontext.text="装備を解除する";
		}else{
			eqbuttontext.text="選択中の場所に装備";
		}
		ov1eqi1i.color = getEquipitemrareColor(eit);
		ov1itext1.text = ""+getEquipitemrareStr(eit) + GameMgr.getEquipitemcode(getEquipitemID(eit));
		ov1itext2.text = ""+GameMgr.getEquipitemstatStr(getEquipitemID(eit))+"\n"+getEquipitemoptionStr(eit,0)+"\n"+getEquipitemoptionStr(eit,1)+"\n"+getEquipitemoptionStr(eit,2)+"\n"+getEquipitemoptionStr(eit,3)+"\n"+getEquipitemoptionStr(eit,4)+"\n"+getEquipitemoptionStr(eit,5)+"\n"+getEquipitemoptionStr(eit,6);
		st[0].sprite=UISprite[0];
		st[1].sprite=UISprite[0];
		st[2].sprite=UISprite[0];
		st[3].sprite=UISprite[0];
		st[4].sprite=UISprite[0];
		st[5].sprite=UISprite[0];
		st[ov1current].sprite=UISprite[1];

		stt[0].text="LEFT";
		stt[1].text="RIGHT";
		stt[2].text="LEFT";
		stt[3].text="RIGHT";
		stt[4].text="LEFT";
		stt[5].text="RIGHT";

		stt[ov1current].text="<color=#bb0000ff>選択中</color>";


		// otherit is the item now in the target slot. pairit is the item in the same character's
		// other hand: slot+1 for LEFT and slot-1 for RIGHT.
		ulong otherit=((ulong)nowequipitem[ov1current*2] << 32) + ((ulong)(nowequipitem[ov1current*2+1]) & 0xffffffff);
		ulong pairit = 0;
		if (ov1current % 2 == 0){
			pairit = ((ulong)nowequipitem [ov1current * 2 + 2] << 32) + ((ulong)(nowequipitem [ov1current * 2 + 3]) & 0xffffffff);
		}
		else {
			pairit = ((ulong)nowequipitem [ov1current * 2 - 2] << 32) + ((ulong)(nowequipitem [ov1current * 2 - 1]) & 0xffffffff);
		}

		// If the selected item is already worn by the target's character, equipping changes
		// nothing, so only current stats are shown with +0 deltas.
		if(maincurrent<6 && (int)(ov1current/2.0f)==(int)(maincurrent/2.0f)){
			Pstatus pb=new Pstatus();
		    // The shift (5-ov1current)/2·8 gives 16, 8 or 0 for target slots 0-1, 2-3 and 4-5,
		    // matching the packing order of nowparty.
		    pb.setparam((nowparty()>>(5-ov1current)/2*8)%256,(int)nowlv(),GameMgr.unitstatus,GameMgr.getEquipitemstatArray(otherit,pairit),gettrophyparam (),new int[9,63],0,0,0,true,nowskilllv [(nowparty () >> (5 - ov1current) / 2 * 8) % 256]);


			detailparam1.text = ""+pb.mhp+"(+0)";
			detailparam2.text = ""+pb.hpr+"(+0)";
			detailparam3.text = ""+pb.str+"(+0)";
			detailparam4.text = ""+pb.def+"(+0)";
			// Speed is shown as 12000/spd percent; spd 100 shows "120".
			detailparam5.text = ""+string.Format("{0:####.#}",12000f/pb.spd) + "%(+0%)";
			detailparam6.text = ""+pb.cl+"%(+0%)";
			detailparam7.text = ""+pb.clp+"%(+0%)";
			detailparam8.text = ""+pb.cld+"%(+0%)";
			detailparam9.text = ""+pb.reg+"%(+0%)";
			detailparam10.text = ""+pb.avd+"%(+0%)";
			detailparam11.text = ""+pb.hit+"%(+0%)";
			detailparam12.text = ""+pb.cool+"%(+0%)";
			detailparam13.text = ""+pb.spc+"%(+0%)";



		}else{
			// pb uses the gear currently worn and pa uses the selected item in place of otherit.
			// Each line shows pa and then the colored difference.
			Pstatus pb=new Pstatus();
			Pstatus pa=new Pstatus();
			pb.setparam((nowparty()>>(5-ov1current)/2*8)%256,(int)nowlv(),GameMgr.unitstatus,GameMgr.getEquipitemstatArray(otherit,pairit),gettrophyparam (),new int[9,63],0,0,0,true,nowskilllv [(nowparty () >> (5 - ov1current) / 2 * 8) % 256]);
			pa.setparam((nowparty()>>(5-ov1current)/2*8)%256,(int)nowlv(),GameMgr.unitstatus,GameMgr.getEquipitemstatArray(eit,pairit),gettrophyparam (),new int[9,63],0,0,0,true,nowskilllv [(nowparty () >> (5 - ov1current) / 2 * 8) % 256]);


			detailparam1.text = ""+pa.mhp+"("+setcolorfont(pb.mhp,pa.mhp,false)+")";
			detailparam2.text = ""+pa.hpr+"("+setcolorfont(pb.hpr,pa.hpr,false)+")";
			detailparam3.text = ""+pa.str+"("+setcolorfont(pb.str,pa.str,false)+")";
			detailparam4.text = ""+pa.def+"("+setcolorfont(pb.def,pa.def,false)+")";
			// 120000/spd is truncated and then divided by 10, so the speed delta keeps one decimal
			// place; spd 90 gives 133.3.
			detailparam5.text = ""+string.Format("{0:####.#}",12000f/pa.spd) + "%("+setcolorfont((int)(120000f/pb.spd)/10f,(int)(120000f/pa.spd)/10f,true)+")";
			detailparam6.text = ""+pa.cl+"%("+setcolorfont(pb.cl,pa.cl,true)+")";
			detailparam7.text = ""+pa.clp+"%("+setcolorfont(pb.clp,pa.clp,true)+")";
			detailparam8.text = ""+pa.cld+"%("+setcolorfont(pb.cld,pa.cld,true)+")";
			detailparam9.text = ""+pa.reg+"%("+setcolorfont(pb.reg,pa.reg,true)+")";
			detailparam10.text = ""+pa.avd+"%("+setcolorfont(pb.avd,pa.avd,true)+")";
			detailparam11.text = ""+pa.hit+"%("+setcolorfont(pb.hit,pa.hit,true)+")";
			detailparam12.text = ""+pa.cool+"%("+setcolorfont(pb.cool,pa.cool,true)+")";
			detailparam13.text = ""+pa.spc+"%("+setcolorfont(pb.spc,pa.spc,true)+")";

		}
		if(eit==0){
			ov1sellvalue.text = "売却額：---";
		}else{
			ov1sellvalue.text = "売却額："+itemvalue[getEquipitemrare(eit)]+"円";
		}

		charimg.sprite = CharSprite[(nowparty() >> (16-(ov1current/2)*8))%256];

		int level = 8;
		int levelindex = 8;
		int sum = 0;
		int rare = getEquipitemrare(eit);

		// maxop is the level cap per rarity. Power-up is offered only while the lowest option
		// level is below it.
		int[] maxop ={4,4,5,5,5,6,6,7};
		long[] cost ={1000,1000,3000,10000,20000,50000,100000,2000000};
		float[] cosths ={0,0,0,0,0,0,0.5f,4};

		for (int i=0; i<7; i++) {
			int opval = (int)((eit >> ((6 - i) * 8)) % 256);
			if ((int)(opval / 8.0) != 0) {
				if(level>opval%8){
					level = opval%8;
					levelindex = i;
				}
				sum += opval%8;
			}
		}

		ov6eqi1.color = getEquipitemrareColor(eit);
		ov7eqi1.color = getEquipitemrareColor(eit);
		ov6eqi1i.sprite = ItemSprite[getEquipitemID(eit)];
		ov7eqi1i.sprite = ItemSprite[getEquipitemID(eit)];
		ov6tit.text = ""+getEquipitemrareStr(eit) + GameMgr.getEquipitemcode(getEquipitemID(eit));
		ov7tit.text = ""+getEquipitemrareStr(eit) + GameMgr.getEquipitemcode(getEquipitemID(eit));
		ov6matt.text="必要材料";
		ov6matm.text = "x"+(sum*sum*cost[rare]);
		ov6math.text = "x"+(int)(sum*cosths[rare]);
		ov6pupsubmit.interactable=true;
		// Disables the submit button and replaces the header with a warning when either currency
		// is short.
		if(nowmoney()<sum*sum*cost[rare] || nowhart()<(int)(sum*cosths[rare])){
			ov6matt.text="<color=#ff0000ff>必要材料不足です。</color>";
			ov6pupsubmit.interactable=false;
		}
		// ov7bopt shows the current options and ov7aopt the options after one power-up, with the
		// option that will rise drawn in blue in both.
		if(maxop [rare] > level) {
			ov6opt.text = "　" + GameMgr.getEquipitemstatStr(getEquipitemID(eit)) + "\n"
				+ getEquipitemoptionStr (eit, 0, levelindex == 0) + "\n"
				+ getEquipitemoptionStr (eit, 1, levelindex == 1) + "\n"
				+ getEquipitemoptionStr (eit, 2, levelindex == 2) + "\n"
				+ getEquipitemoptionStr (eit, 3, levelindex == 3) + "\n"
				+ getEquipitemoptionStr (eit, 4, levelindex == 4) + "\n"
				+ getEquipitemoptionStr (eit, 5, levelindex == 5) + "\n"
				+ getEquipitemoptionStr (eit, 6, levelindex == 6);
			ov7bopt.text = ov6opt.text;
			// This changes only the local copy used for the preview; the stored item is changed
			// only in eqpowerup.
			eit+=1uL << ((6-levelindex)*8);
			ov7aopt.text = "　" + GameMgr.getEquipitemstatStr(getEquipitemID(eit)) + "\n"
				+ getEquipitemoptionStr (eit, 0, levelindex == 0) + "\n"
				+ getEquipitemoptionStr (eit, 1, levelindex == 1) + "\n"
				+ getEquipitemoptionStr (eit, 2, levelindex == 2) + "\n"
				+ getEquipitemoptionStr (eit, 3, levelindex == 3) + "\n"
				+ getEquipitemoptionStr (eit, 4, levelindex == 4) + "\n"
				+ getEquipitemoptionStr (eit, 5, levelindex == 5) + "\n"
				+ getEquipitemoptionStr (eit, 6, levelindex == 6);
		}else{
			ov6opt.text = "　" + GameMgr.getEquipitemstatStr(getEquipitemID(eit)) + "\n"
				+ getEquipitemoptionStr (eit, 0, false) + "\n"
				+ getEquipitemoptionStr (eit, 1, false) + "\n"
				+ getEquipitemoptionStr (eit, 2, false) + "\n"
				+ getEquipitemoptionStr (eit, 3, false) + "\n"
				+ getEquipitemoptionStr (eit, 4, false) + "\n"
				+ getEquipitemoptionStr (eit, 5, false) + "\n"
				+ getEquipitemoptionStr (eit, 6, false);
			ov7bopt.text = ov6opt.text;
			ov6matt.text="強化上限に達しました。";
			ov6matm.text="x ---";
			ov6math.text="x ---";
			ov6pupsubmit.interactable=false;
		}
		// ovflg=1 keeps later redraws from resetting ov1current.
		ovl1.localPosition=new Vector3 (0,0,0);
		ovflg=1;
	}
	public void showov2(){
		ovl2.localPosition=new Vector3 (0,0,0);
	}

	/// <summary>
	/// Opens the sell confirmation for the selected item, or sells it at once when sellcheck is
	/// off. Empty slots do nothing.
	/// </summary>
	public void showov3(){

		if(nowequipitem[maincurrent*2]==0){
			return;
		}
		if(sellcheck==false){
			sellitem(false);
			return;
		}
		ulong eit=((ulong)nowequipitem[maincurrent*2] << 32) + ((ulong)(nowequipitem[maincurrent*2+1]) & 0xffffffff);
		ov3name.text = ""+getEquipitemrareStr(eit)+GameMgr.getEquipitemcode(getEquipitemID(eit));
		ov3eqimg.sprite = ItemSprite[getEquipitemID(eit)];
		ov3eqwaku.color = getEquipitemrareColor(eit);
		ov3detail.text = "　"+itemvalue[getEquipitemrare(eit)]+"\nで売却します。";

		ovl3.localPosition=new Vector3 (0,0,0);

	}

	/// <summary>
	/// Bulk-sell menu: enables one button per rarity 0-7 only when the inventory holds an unlocked
	/// item of that rarity. Equipped slots 0-5 are never counted.
	/// </summary>
	public void showov4(){
		for(int i=0;i<8;i++){
			ov4sellbutton[i].interactable=false;
		}
		for(int i=12;i<234*2;i+=2){
			// 0x80000000 tests the lock bit in the high int, the same bit as bit 63 of the full
			// code.
			if(nowequipitem[i]==0 || (nowequipitem[i]&0x80000000)>0)continue;
			ulong eit=((ulong)nowequipitem[i] << 32) + ((ulong)(nowequipitem[i+1]) & 0xffffffff);
			if(ov4sellbutton[getEquipitemrare(eit)].interactable==false){
				ov4sellbutton[getEquipitemrare(eit)].interactable=true;
			}
		}
		ovl4.localPosition=new Vector3 (0,0,0);
	}
	/// <summary>
	/// Previews selling every unlocked inventory item of rarity r: counts them and shows
	/// count·itemvalue[r]. r is stored in rarecurrentindex for sellitem(true).
	/// </summary>
	public void showov5(int r){
		rarecurrentindex=r;
		int num=0;
		ulong et=0;
		for(int i=12;i<234*2;i+=2){
			if(nowequipitem[i]==0)continue;
			if((uint)nowequipitem[i]>>31==1)continue;
			et=((ulong)nowequipitem[i] << 32) + ((ulong)(nowequipitem[i+1]) & 0xffffffff);
			if(getEquipitemrare(et)==r)num++;
		}
		ov5nametext.text=""+getEquipitemrareStr(r)+"装備一括売却";
		ov5detailtext.text=""+num+"個の"+getEquipitemrareStr(r)+"装備をまとめて\n　"+itemvalue[r]*num+"で売却します。";
		ovl5.localPosition=new Vector3 (0,0,0);




	}
	public void showov6(){
		ovl6.localPosition=new Vector3 (0,0,0);
	}

	public void showov7(){
		ovl7.localPosition=new Vector3 (0,0,0);
	}

	/// <summary>
	/// multi=true sells every unlocked inventory item of rarity rarecurrentindex; multi=false sells
	/// the selected item, which may be equipped. Both credit itemvalue by rarity, clear the slot in
	/// nowequipitem and esp, and compact the inventory with itemsort(0).
	/// </summary>
	public void sellitem(bool multi){
		if(multi){
			for(int i=12;i<234*2;i+=2){
				if(nowequipitem[i]==0){
					// i is an int index (slot·2), so i/128 and (i/2)%64 address slot i/2 in the
					// NEW bitset.
					newarray[i/128]&= ~(1uL <<((i/2)%64));
					continue;
				}
				if((uint)nowequipitem[i]>>31==1)continue;
				ulong eit=((ulong)nowequipitem[i] << 32) + ((ulong)(nowequipitem[i+1]) & 0xffffffff);
				if(getEquipitemrare(eit)==rarecurrentindex){
					nowmoney(itemvalue[getEquipitemrare(eit)]);
				{
						newarray[i/128]&= ~(1uL <<((i/2)%64));
						nowequipitem[i]=0;
						nowequipitem[i+1]=0;
						esp[i/2].init();
					}
				}
			}
			// Resets the selection to slot 0 because the selected slot may have been sold or moved
			// by the compaction.
			save();
			itemsort(0);
			hideov4();
			hideov5();
			listrefresh();
			maincurrent=0;
			selecteq(0);
		}else{
			// Selling an empty slot only clears its NEW bit.
			if(nowequipitem[maincurrent*2]==0){
				newarray[maincurrent/64]&= ~(1uL <<(maincurrent%64));
				return;
			}
			ulong eit=((ulong)nowequipitem[maincurrent*2] << 32) + ((ulong)(nowequipitem[maincurrent*2+1]) & 0xffffffff);

			// A locked item is refused, and the message goes into overlay 3's detail text, which
			// stays open.
			if((eit>>63) % 2==1){
			Text detail=GameObject.Find("overlay3/inner/detail").GetComponent<Text>();
			detail.text="　---\nロック中のため売却不可。";
				return;
			}
			newarray[maincurrent/64]&= ~(1uL <<(maincurrent%64));
			nowmoney(itemvalue[getEquipitemrare(eit)]);
			nowequipitem[maincurrent*2]=0;
			nowequipitem[maincurrent*2+1]=0;
			esp[maincurrent].init();
			// Compacting shifts later items down by one, so the sold slot may now hold the next
			// item.
			itemsort(0);
			listrefresh();
			// After the sale, if a later item slid into the slot, it stays selected. If it was the
			// last inventory item, the previous one is selected. If the inventory is now empty,
			// slot 0 is selected. An equipped slot stays selected and empty.
			if(nowequipitem[maincurrent*2]!=0){
				selecteq(maincurrent);
			}else{
				if(maincurrent>6){
					maincurrent--;
					selecteq(maincurrent);
				}else if(maincurrent==6){
					maincurrent=0;
					selecteq(0);
				}else{
					selecteq(maincurrent);
				}
			}
			hideov1();
			hideov3();
		}
		textSetInit();
	}

	/// <summary>
	/// Flips sellcheck and recolors and relabels its button to match the new state.
	/// </summary>
	public void togglesellcheck(){

		if(sellcheck==true){
			sellcheck=false;
			sellchecki.color=new Color (0.05f,0.2f,0.5f);
			sellcheckt.text="売却時確認OFF";
		}else{
			sellcheck=true;
			sellchecki.color=new Color (0.15f,0.6f,0.92f);
			sellcheckt.text="売却時確認ON";
		}
	}
	
	/// <summary>
	/// Toggles the selected item's lock, flipping the high bit in both nowequipitem and esp so
	/// itemsort keeps it, then updates every lock icon and sell button and saves.
	/// </summary>
	public void togglelock(){
		if(nowequipitem[maincurrent*2]==0){
			return;
		}
		nowequipitem[maincurrent*2]^=unchecked((int)0x80000000);
		esp[maincurrent].code^=0x8000000000000000;
		Image[] st ={seqi1l,seqi2l,seqi3l,seqi4l,seqi5l,seqi6l};
		Image[] ost ={ov1seqi1l,ov1seqi2l,ov1seqi3l,ov1seqi4l,ov1seqi5l,ov1seqi6l};
		// Inventory items update the lock icon on their list row; equipped slots update both the
		// panel and overlay-1 lock images.
		if(maincurrent>5){
			if(((uint)nowequipitem[maincurrent*2]>>31)%2==1){
				itemlist[maincurrent-6].transform.Find("lock").GetComponent<Image>().sprite=UISprite[3];
				ov1req.sprite=UISprite[3];
				req.sprite=UISprite[3];
				lockbtnt.text="ロック解除";
				ov1lockbtnt.text="ロック解除";
				sellbutton.interactable=false;
				ov1sellbutton.interactable=false;

			}else{
				itemlist[maincurrent-6].transform.Find("lock").GetComponent<Image>().sprite=UISprite[2];
				ov1req.sprite=UISprite[2];
				req.sprite=UISprite[2];
				lockbtnt.text="ロック";
				ov1lockbtnt.text="ロック";
				sellbutton.interactable=true;
				ov1sellbutton.interactable=true;
			}
		}else{
			if(((uint)nowequipitem[maincurrent*2]>>31)%2==1){
				st[maincurrent].sprite=UISprite[3];
				ost[maincurrent].sprite=UISprite[3];
				ov1req.sprite=UISprite[3];
				req.sprite=UISprite[3];
				lockbtnt.text="ロック解除";
				ov1lockbtnt.text="ロック解除";
				sellbutton.interactable=false;
				ov1sellbutton.interactable=false;
			}else{

				st[maincurrent].sprite=UISprite[2];
				ost[maincurrent].sprite=UISprite[2];
				ov1req.sprite=UISprite[2];
				req.sprite=UISprite[2];
				lockbtnt.text="ロック";
				ov1lockbtnt.text="ロック";
				sellbutton.interactable=true;
				ov1sellbutton.interactable=true;
			}
		}
		save ();
	}
	/// <summary>
	/// Picks equipped slot i (0-5) as the target in overlay 1 and redraws the comparison for it.
	/// </summary>
	public void selectchange(int i){

		Image[] st ={ov1seqi1,ov1seqi2,ov1seqi3,ov1seqi4,ov1seqi5,ov1seqi6};
		Text[] stt ={ov1seqt1,ov1seqt2,ov1seqt3,ov1seqt4,ov1seqt5,ov1seqt6};

		st[0].sprite=UISprite[0];
		st[1].sprite=UISprite[0];
		st[2].sprite=UISprite[0];
		st[3].sprite=UISprite[0];
		st[4].sprite=UISprite[0];
		st[5].sprite=UISprite[0];
		st[i].sprite=UISprite[1];

		stt[0].text="LEFT";
		stt[2].text="LEFT";
		stt[4].text="LEFT";
		stt[1].text="RIGHT";
		stt[3].text="RIGHT";
		stt[5].text="RIGHT";

		stt[i].text="<color=#bb0000ff>選択中</color>";



		// Set before showov1 because ovflg is already 1, so showov1 keeps this target.
		ov1current=i;
		showov1 ();

	}

	/// <summary>
	/// Clearing ovflg makes the next showov1 take the selected slot as its default target.
	/// </summary>
	public void hideov1(){
		ovflg=0;
		ovl1.localPosition=new Vector3 (0,800,0);
	}
	public void hideov2(){
		ovl2.localPosition=new Vector3 (0,1600,0);
	}
	public void hideov3(){
		ovl3.localPosition=new Vector3 (0,2400,0);
	}
	public void hideov4(){
		ovl4.localPosition=new Vector3 (0,3200,0);
	}
	public void hideov5(){
		ovl5.localPosition=new Vector3 (0,4000,0);
	}
	public void hideov6(){
		ovl6.localPosition=new Vector3 (0,4800,0);
	}
	
	/// <summary>
	/// Closing the power-up result redraws overlay 1 so it shows the upgraded options and new
	/// costs.
	/// </summary>
	public void hideov7(){
		ovl7.localPosition=new Vector3 (0,5600,0);
		showov1 ();
	}

	/// <summary>
	/// Formats after-before with one optional decimal: red when negative (the minus sign comes from
	/// the format), blue with a leading "+" when positive, "+0" otherwise. p adds "%". The "####.#"
	/// pattern drops leading zeros, so 0.5 prints as ".5".
	/// </summary>
	public static string setcolorfont(float before,float after,bool p){
		if(after-before<0){
			return "<color=#ff0000ff>"+string.Format("{0:####.#}", after - before) + "</color>"+(p?"%":"");
		}else if(after-before>0){
			return "<color=#0000ffff>+"+string.Format("{0:####.#}", after - before) + "</color>"+(p?"%":"");
		}else{
			return "+0"+(p?"%":"");
		}
	}
	/// <summary>
	/// Puts a code into the first empty inventory slot from slot 6 and returns that slot index, not
	/// an int index.
	/// </summary>
	public int pushitem(int h,int l){
		
		for(int i=12;i<234*2;i+=2){
			if(nowequipitem[i]==0){
				nowequipitem[i]=h;
				nowequipitem[i+1]=l;
				ulong esit=((ulong)h << 32) + ((ulong)(l) & 0xffffffff);
				esp[i/2].setparam(esit,getEquipitemID(esit));
				return i/2;
			}
		}
		// Returns 235, one past the last slot index, when no inventory slot is free.
		return 235;
	}
	/// <summary>
	/// Applies overlay 1's equip button. It unequips when the target is the selected slot, moves
	/// the item into an empty target, or swaps it with the target's item. It then compacts the
	/// inventory and redraws the overlay.
	/// </summary>
	public void equipitem(){
		int h=0;
		int l=0;
		if(ov1current==maincurrent){
			// If the inventory is full, pushitem returns 235 and the item stays equipped.
			h=pushitem(nowequipitem[ov1current*2],nowequipitem[ov1current*2+1]);
			if(h==235){
				return;
			}
			esp[h].setparam(esp[ov1current].code,getEquipitemID(esp[ov1current].code));
			nowequipitem[ov1current*2]=0;
			nowequipitem[ov1current*2+1]=0;
			esp[ov1current].init();
			listrefresh();
			selecteq(h);
		}else if(nowequipitem[ov1current*2]==0){

				// The item leaves maincurrent, which may leave a gap in the inventory; itemsort(0)
				// below closes it.
				nowequipitem[ov1current*2]=nowequipitem[maincurrent*2];
				nowequipitem[ov1current*2+1]=nowequipitem[maincurrent*2+1];
				esp[ov1current].setparam(esp[maincurrent].code,getEquipitemID(esp[maincurrent].code));

				nowequipitem[maincurrent*2]=0;
				nowequipitem[maincurrent*2+1]=0;
				esp[maincurrent].init();
				listrefresh();
				selecteq(ov1current);

		}else{
			// Swaps both arrays: the target's old code is held in h/l for nowequipitem and in swap
			// for esp.
			equipSortParam swap = new equipSortParam();
			h=nowequipitem[ov1current*2];
			l=nowequipitem[ov1current*2+1];
			swap.setparam(this.esp[ov1current].code,getEquipitemID(this.esp[ov1current].code));
				nowequipitem[ov1current*2]=nowequipitem[maincurrent*2];
				nowequipitem[ov1current*2+1]=nowequipitem[maincurrent*2+1];

			this.esp[ov1current].setparam(this.esp[maincurrent].code,getEquipitemID(this.esp[maincurrent].code));
				nowequipitem[maincurrent*2]=h;
				nowequipitem[maincurrent*2+1]=l;
			this.esp[maincurrent].setparam(swap.code,getEquipitemID(swap.code));

			
			listrefresh();
			selecteq(ov1current);

		}
		// Runs after the list rebuild and selection above, and compacts any gap left in the
		// inventory.
		itemsort (0);
		showov1 ();
	}

	/// <summary>
	/// Redraws the six equipped slots (lock icons, item images, rarity-colored frames) and rebuilds
	/// every inventory row from scratch. Then shows the count of occupied slots against 200.
	/// </summary>
	public void listrefresh(){

		Image[] st ={seqi1,seqi2,seqi3,seqi4,seqi5,seqi6};
		Image[] ost ={ov1seqi1,ov1seqi2,ov1seqi3,ov1seqi4,ov1seqi5,ov1seqi6};
		Image[] stl ={seqi1l,seqi2l,seqi3l,seqi4l,seqi5l,seqi6l};
		Image[] ostl ={ov1seqi1l,ov1seqi2l,ov1seqi3l,ov1seqi4l,ov1seqi5l,ov1seqi6l};
		// Slot s's high int is at index 2s, and its sign bit is the lock flag.
		if(((uint)nowequipitem[0]>>31)%2==1){
			stl[0].sprite=UISprite[3];
			ostl[0].sprite=UISprite[3];
		}else{
			stl[0].sprite=UISprite[2];
			ostl[0].sprite=UISprite[2];
		}
		if(((uint)nowequipitem[2]>>31)%2==1){
			stl[1].sprite=UISprite[3];
			ostl[1].sprite=UISprite[3];
		}else{
			stl[1].sprite=UISprite[2];
			ostl[1].sprite=UISprite[2];
		}
		if(((uint)nowequipitem[4]>>31)%2==1){
			stl[2].sprite=UISprite[3];
			ostl[2].sprite=UISprite[3];
		}else{
			stl[2].sprite=UISprite[2];
			ostl[2].sprite=UISprite[2];
		}
		if(((uint)nowequipitem[6]>>31)%2==1){
			stl[3].sprite=UISprite[3];
			ostl[3].sprite=UISprite[3];
		}else{
			stl[3].sprite=UISprite[2];
			ostl[3].sprite=UISprite[2];
		}
		if(((uint)nowequipitem[8]>>31)%2==1){
			stl[4].sprite=UISprite[3];
			ostl[4].sprite=UISprite[3];
		}else{
			stl[4].sprite=UISprite[2];
			ostl[4].sprite=UISprite[2];
		}
		if(((uint)nowequipitem[10]>>31)%2==1){
			stl[5].sprite=UISprite[3];
			ostl[5].sprite=UISprite[3];
		}else{
			stl[5].sprite=UISprite[2];
			ostl[5].sprite=UISprite[2];
		}
		if(nowequipitem[0]==0){
			equipimg1.sprite=equipimg1i.sprite=ItemSprite[0];
		}else{
			equipimg1.sprite=equipimg1i.sprite=ItemSprite[getEquipitemID(((ulong)nowequipitem[0]<<32)+((ulong)(nowequipitem[1])&0xffffffff))];
		}
		if(nowequipitem[2]==0){
			equipimg2.sprite=equipimg2i.sprite=ItemSprite[0];
		}else{
			equipimg2.sprite=equipimg2i.sprite=ItemSprite[getEquipitemID(((ulong)nowequipitem[2]<<32)+((ulong)(nowequipitem[3])&0xffffffff))];
		}
	if(nowequipitem[4]==0){
			equipimg3.sprite=equipimg3i.sprite=ItemSprite[0];
		}else{
			equipimg3.sprite=equipimg3i.sprite=ItemSprite[getEquipitemID(((ulong)nowequipitem[4]<<32)+((ulong)(nowequipitem[5])&0xffffffff))];
		}
	if(nowequipitem[6]==0){
			equipimg4.sprite=equipimg4i.sprite=ItemSprite[0];
		}else{
			equipimg4.sprite=equipimg4i.sprite=ItemSprite[getEquipitemID(((ulong)nowequipitem[6]<<32)+((ulong)(nowequipitem[7])&0xffffffff))];
		}
	if(nowequipitem[8]==0){
			equipimg5.sprite=equipimg5i.sprite=ItemSprite[0];
		}else{
			equipimg5.sprite=equipimg5i.sprite=ItemSprite[getEquipitemID(((ulong)nowequipitem[8]<<32)+((ulong)(nowequipitem[9])&0xffffffff))];
		}
	if(nowequipitem[10]==0){
			equipimg6.sprite=equipimg6i.sprite=ItemSprite[0];
		}else{
			equipimg6.sprite=equipimg6i.sprite=ItemSprite[getEquipitemID(((ulong)nowequipitem[10]<<32)+((ulong)(nowequipitem[11])&0xffffffff))];
		}



		seqi1.color=getEquipitemrareColor(((ulong)nowequipitem[0]<<32)+((ulong)(nowequipitem[1])&0xffffffff));
		seqi2.color=getEquipitemrareColor(((ulong)nowequipitem[2]<<32)+((ulong)(nowequipitem[3])&0xffffffff));
		seqi3.color=getEquipitemrareColor(((ulong)nowequipitem[4]<<32)+((ulong)(nowequipitem[5])&0xffffffff));
		seqi4.color=getEquipitemrareColor(((ulong)nowequipitem[6]<<32)+((ulong)(nowequipitem[7])&0xffffffff));
		seqi5.color=getEquipitemrareColor(((ulong)nowequipitem[8]<<32)+((ulong)(nowequipitem[9])&0xffffffff));
		seqi6.color=getEquipitemrareColor(((ulong)nowequipitem[10]<<32)+((ulong)(nowequipitem[11])&0xffffffff));
		ov1seqi1.color=getEquipitemrareColor(((ulong)nowequipitem[0]<<32)+((ulong)(nowequipitem[1])&0xffffffff));
		ov1seqi2.color=getEquipitemrareColor(((ulong)nowequipitem[2]<<32)+((ulong)(nowequipitem[3])&0xffffffff));
		ov1seqi3.color=getEquipitemrareColor(((ulong)nowequipitem[4]<<32)+((ulong)(nowequipitem[5])&0xffffffff));
		ov1seqi4.color=getEquipitemrareColor(((ulong)nowequipitem[6]<<32)+((ulong)(nowequipitem[7])&0xffffffff));
		ov1seqi5.color=getEquipitemrareColor(((ulong)nowequipitem[8]<<32)+((ulong)(nowequipitem[9])&0xffffffff));
		ov1seqi6.color=getEquipitemrareColor(((ulong)nowequipitem[10]<<32)+((ulong)(nowequipitem[11])&0xffffffff));

		// Destroys all old rows before rebuilding, so no row outlives a change in slot order.
		foreach(GameObject item in itemlist){
			Destroy(item.gameObject);
		}

		itemlist.Clear();
		// Empty slots get no row, so row numbering matches slot numbering only when the inventory
		// is contiguous.
		for(int i=12;i<234*2;i+=2){

			if(nowequipitem[i]==0)continue;

			GameObject instantiate_object = Instantiate(equiplistprefab);
			instantiate_object.transform.SetParent(elist.transform, false);

			itemlist.Add(instantiate_object);
			ButtonP inst_bp=instantiate_object.GetComponent<ButtonP>();
			Text inst_t=instantiate_object.transform.Find("Text").GetComponent<Text>();
			Image inst_i=instantiate_object.transform.Find("Image").GetComponent<Image>();
			Image inst_l=instantiate_object.transform.Find("lock").GetComponent<Image>();
			ulong eit =((ulong)nowequipitem[i]<<32)+((ulong)(nowequipitem[i+1])&0xffffffff);
			inst_i.sprite=ItemSprite[getEquipitemID(eit)];
			if((eit>>63)%2==1){
				inst_l.sprite=UISprite[3];
			}else{
				inst_l.sprite=UISprite[2];
			}

			Image waku =instantiate_object.GetComponent<Image>();
			waku.color = getEquipitemrareColor(eit);
			if(i/2==maincurrent){
				

				waku.sprite=UISprite[1];

	
			}
			// (i%128)/2 is the slot number mod 64, which with word i/128 reads the slot's NEW bit.
			if((newarray[i/128]>>((i%128)/2))%2==1){
				inst_t.text="NEW";
			}else{
				inst_t.text="";
			}

			// After Add, Count is 1 for the first row, so index becomes 6 for the first inventory
			// slot; id is the matching int index.
			inst_bp.index=itemlist.Count+5;
			inst_bp.id=inst_bp.index*2;

			ViewRectObserveComponent viewRectObserveComponent = instantiate_object.GetComponent<ViewRectObserveComponent>();

			// The lambda captures this row's own images, so each row toggles only its own visuals.
			viewRectObserveComponent.Initialize(
				targetViewRect: _targetViewRect,
				onChangedEvent: (bool entered) => SetImageEnable(waku,inst_i,inst_l, entered));
			

		}



		// Counts all 234 slots, including equipped ones.
		int n = 0;
		for (int i=0; i<234*2; i+=2) {
			
			if(nowequipitem[i]==0)continue;
			n++;
		}
		itemnumt.text=""+n+"/"+200;

	}
	/// <summary>
	/// Formats option opindex as "【★name＋value】", or "" when its type is 0. The value comes from
	/// rareoptionStat[type, level], divided by 100 for type 13. For example, opval 19 is type 2,
	/// level 3.
	/// </summary>
	private string getEquipitemoptionStr(ulong i,int opindex){
		int opval = (int)((i >> ((6 - opindex) * 8)) % 256);
		if ((int)(opval / 8.0) == 0)
			return "";
		float tmpn = (int)(opval / 8.0) == 13 ? GameMgr.rareoptionStat[(int)(opval / 8.0), opval % 8] / 100.0f : GameMgr.rareoptionStat[(int)(opval / 8.0), opval % 8];
		string tmp = string.Format("{0:0.##}", tmpn);
		return "【★"+GameMgr.idTostring[0, (int)(opval / 8.0)] + "＋" + tmp + "】";
	}
	/// <summary>
	/// Same as the overload above, but when flg is true the text is wrapped in blue for the
	/// power-up preview.
	/// </summary>
	private string getEquipitemoptionStr(ulong i,int opindex,bool flg){
		int opval = (int)((i >> ((6 - opindex) * 8)) % 256);
		float tmpn = (int)(opval / 8.0) == 13 ? GameMgr.rareoptionStat[(int)(opval / 8.0), opval % 8] / 100.0f : GameMgr.rareoptionStat[(int)(opval / 8.0), opval % 8];
		string tmp = string.Format("{0:0.##}", tmpn);
		if ((int)(opval / 8.0) == 0)
			return "";
		else if(flg){
			return "<color=#0000ffff>【★"+GameMgr.idTostring[0, (int)(opval / 8.0)] + "＋" + tmp + "】</color>";
		}else{
			return "【★"+GameMgr.idTostring[0, (int)(opval / 8.0)] + "＋" + tmp + "】";
		}
	}

	/// <summary>
	/// Code layout: bit 63 is the lock flag, bits 56-62 are the item ID, and the seven bytes below
	/// are options. The 0x7f mask drops the lock bit, so 0x8503… gives ID 5.
	/// </summary>
	public static int getEquipitemID(ulong i){
		ulong bitmask=0x7f00000000000000;
		return (int)((bitmask&i) >> 56);
	}
	/// <summary>
	/// Rarity is the number of consecutive non-zero option bytes starting at bits 48-55, which
	/// gives 0-7. For 0x0512340000000000, bytes 0x12 and 0x34 are non-zero and the next is 0, so
	/// the rarity is 2.
	/// </summary>
	public static int getEquipitemrare(ulong i){
		ulong bitmask=0x00ff000000000000;
		int r=0;
		for(int a =0;a<7;a++){

			if((bitmask&i)>0){
				r++;
				bitmask = bitmask>>8;
			}else{
				break;
			}
		}


		return r;
	}

	/// <summary>
	/// Maps rarity 1-7 to a bracketed grade letter; rarity 0 gives "".
	/// </summary>
	public static string getEquipitemrareStr(ulong i){
		int r = getEquipitemrare(i);
		string[] s={"E", "D","C","B","A","S","U"};
		if (r < 1) {
			return "";
		} else {
			return "【★" + s [r - 1] + "】";
		}
	}


	public static string getEquipitemrareStr(int r){
		string[] s={"E", "D","C","B","A","S","U"};
		if (r < 1) {
			return "";
		} else {
			return "【★" + s [r - 1] + "】";
		}
	}
	/// <summary>
	/// Returns the same color as the int overload for this code's rarity.
	/// </summary>
	public static Color getEquipitemrareColor(ulong i){
		int r=0;
		int ri = getEquipitemrare (i);
		for(int a =0;a<ri;a++)r++;

		return getEquipitemrareColor(r);
	}
	/// <summary>
	/// Frame tint per rarity; 0 (empty or no options) is gray, and values outside 0-7 fall back to
	/// white.
	/// </summary>
	public static Color getEquipitemrareColor(int r){
		switch(r){
		case 0:
			return new Color(0.7f,0.7f,0.7f);
		case 1:
			return new Color(1.0f,1.0f,1.0f);
		case 2:
			return new Color(0.6f,0.6f,1.0f);

		case 3:
			return new Color(0.6f,1.0f,1.0f);
		case 4:
			return new Color(0.6f,1.0f,0.6f);
		case 5:
			return new Color(1.0f,1.0f,0.6f);
		case 6:
			return new Color(1.0f,0.7f,0.5f);
		case 7:
			return new Color(1.0f,0.5f,0.5f);
		default:
			return new Color(1.0f,1.0f,1.0f);
		}
	}

	/// <summary>
	/// Sorts the inventory slots 6-233 in esp with a stable bubble sort, then writes them back into
	/// nowequipitem. flg 0 only moves empty slots to the end, keeping item order. Other flg values
	/// sort descending by one esp field, with 26 putting locked items first and 27 NEW items first.
	/// flg also picks the sort button's label.
	/// </summary>
	public void itemsort(int flg){
		Text sorttext = GameObject.Find("sortbutton/Text").GetComponent<Text>();
		string[] sortstr= {"ソートメニュー","体力順","自動回復順","攻撃順","防御順","攻撃速度順","会心率順","会心倍率順","会心防御順","弱体耐性順","回避率順",
			"命中率順","被ダメ軽減率","装備入手率順","レア増加率順","経験増加順",
			"金額増加順","スキル速度減","死亡復帰順","吸血順","反射順","弱体特攻順","レベル順","レアランク順","総合力順","種類別順","ロック","NEW","攻撃増加率","防御増加率","HP増加率",""};
		sorttext.text=sortstr[flg];
		equipSortParam swap = new equipSortParam();
		// Each swap re-runs setparam on the swapped codes. The NEW bits are exchanged along with
		// the items, so flags stay with their items.
		for(int j=6;j<233;j++){
			for(int i=233;i>j;i--){
				// Comparisons are strict, so equal keys are never swapped and their earlier order
				// is kept.
				if((flg==0 && this.esp[i-1].code==0)||
					(flg==1 && this.esp[i-1].hp<this.esp[i].hp)||
					(flg==2 && this.esp[i-1].hpr<this.esp[i].hpr)||
					(flg==3 && this.esp[i-1].str<this.esp[i].str)||
					(flg==4 && this.esp[i-1].def<this.esp[i].def)||
					(flg==5 && this.esp[i-1].spd<this.esp[i].spd)||
					(flg==6 && this.esp[i-1].cl<this.esp[i].cl)||
					(flg==7 && this.esp[i-1].clp<this.esp[i].clp)||
					(flg==8 && this.esp[i-1].cld<this.esp[i].cld)||
					(flg==9 && this.esp[i-1].reg<this.esp[i].reg)||
					(flg==10 && this.esp[i-1].avd<this.esp[i].avd)||
					(flg==11 && this.esp[i-1].hit<this.esp[i].hit)||
					(flg==12 && this.esp[i-1].red<this.esp[i].red)||
					(flg==13 && this.esp[i-1].eqd<this.esp[i].eqd)||
					(flg==14 && this.esp[i-1].rare<this.esp[i].rare)||
					(flg==15 && this.esp[i-1].exp<this.esp[i].exp)||
					(flg==16 && this.esp[i-1].gold<this.esp[i].gold)||
					(flg==17 && this.esp[i-1].cool<this.esp[i].cool)||
					(flg==18 && this.esp[i-1].dre<this.esp[i].dre)||
					(flg==19 && this.esp[i-1].bld<this.esp[i].bld)||
					(flg==20 && this.esp[i-1].mir<this.esp[i].mir)||
					(flg==21 && this.esp[i-1].spc<this.esp[i].spc)||
					(flg==22 && this.esp[i-1].gro<this.esp[i].gro)||
					(flg==23 && this.esp[i-1].rarer<this.esp[i].rarer)||
					(flg==24 && this.esp[i-1].score<this.esp[i].score)||
					(flg==25 && this.esp[i-1].id<this.esp[i].id)||
					(flg==26 && this.esp[i-1].code>>63==0 && this.esp[i].code>>63==1)||
					(flg==27 && (newarray[(i-1)/64] >> ((i-1)%64))%2<(newarray[(i)/64] >> ((i)%64))%2) ||
					(flg==28 && this.esp[i-1].strp<this.esp[i].strp)||
					(flg==29 && this.esp[i-1].defp<this.esp[i].defp)||
					(flg==30 && this.esp[i-1].hpp<this.esp[i].hpp)
				){

					swap.setparam(this.esp[i].code,getEquipitemID(this.esp[i].code));
					this.esp[i].setparam(this.esp[i-1].code,getEquipitemID(this.esp[i-1].code));
					this.esp[i-1].setparam(swap.code,getEquipitemID(swap.code));
						
						if((newarray[(i)/64] >> ((i)%64))%2!=(newarray[(i-1)/64] >> ((i-1)%64))%2){
							newarray[(i)/64] ^= 1uL << (i % 64);
							newarray[(i-1)/64] ^= 1uL << ((i-1) % 64);

						}

				}


			}

		}
		// For stat sorts, empty slots may sit between items, so a second pass moves them to the
		// end.
		if(flg!=0){
			for(int j=6;j<233;j++){
				for(int i=233;i>j;i--){
					if(this.esp[i-1].code==0){
						swap.setparam(this.esp[i].code,getEquipitemID(this.esp[i].code));
						this.esp[i].setparam(this.esp[i-1].code,getEquipitemID(this.esp[i-1].code));
						this.esp[i-1].setparam(swap.code,getEquipitemID(swap.code));
						if((newarray[(i)/64] >> ((i)%64))%2!=(newarray[(i-1)/64] >> ((i-1)%64))%2){
							newarray[(i)/64] ^= 1uL << (i % 64);
							newarray[(i-1)/64] ^= 1uL << ((i-1) % 64);
						}
					}
				}
			}

		}

		// Writes back only slots 6-233; equipped slots are never reordered. An empty high int
		// forces the low int to 0 too.
		for(int j=6;j<234;j++){
			nowequipitem[j*2]=(int)(this.esp[j].code >> 32);
			nowequipitem[j*2+1]=(int)(this.esp[j].code & 0xffffffff);
			if(nowequipitem[j*2]==0){

				nowequipitem[j*2+1]=0;
			}
		}

		listrefresh ();

		save();
		hideov2();
		// After a user-chosen sort, selects the first item and scrolls the list to the top
		// (normalized 1).
		if(flg!=0 && nowequipitem[12]!=0){
			selecteq(6);
			pelist.GetComponent<ScrollRect> ().verticalNormalizedPosition=1;
		}

	}

	/// <summary>
	/// Fills the saved-set view: ints 476-499 hold 12 item codes (six per set), and ints 474 and
	/// 475 hold each set's packed party. A zero party marks an unused set, and its button is
	/// disabled.
	/// </summary>
	void setmysetobj(){
		for (int i = 0; i < 12; i++) {
			// (i+238)·2 runs over 476, 478, …, 498, so entries 0-5 read set 0 and entries 6-11
			// read set 1.
			ulong eit = ((ulong)nowequipitem [(i + 238)*2] << 32) + ((ulong)(nowequipitem [(i + 238)*2 + 1]) & 0xffffffff);
			myseteqi [i].sprite = ItemSprite[getEquipitemID (eit)];
			myseteqw [i].color = getEquipitemrareColor (eit);
		}
		mysetchar [0].sprite = CharSprite[(nowequipitem[474] >> 16) % 256];
		mysetchar [1].sprite = CharSprite[(nowequipitem[474] >> 8) % 256];
		mysetchar [2].sprite = CharSprite[(nowequipitem[474] >> 0) % 256];
		mysetchar [3].sprite = CharSprite[(nowequipitem[475] >> 16) % 256];
		mysetchar [4].sprite = CharSprite[(nowequipitem[475] >> 8) % 256];
		mysetchar [5].sprite = CharSprite[(nowequipitem[475] >> 0) % 256];
		if (nowequipitem [474] == 0) {
			charsetbutton1.interactable = false;
		} else {
			charsetbutton1.interactable = true;
		}
		if (nowequipitem [475] == 0) {
			charsetbutton2.interactable = false;
		} else {
			charsetbutton2.interactable = true;
		}
	}
	/// <summary>
	/// Saves the current party and the six equipped items (ints 0-11) as set index 0 or 1, then
	/// redraws the set view and saves.
	/// </summary>
	public void setmyset(int index){
		nowequipitem [474 + index] = nowparty ();
		for (int i = 0; i < 12; i++) {
			nowequipitem [476 + index * 12 + i] = nowequipitem [i];
		}
		ov9text.text = "現在のメンバー・装備を\nマイセット登録しました！";
		setmysetobj ();
		showov9 ();
		save ();
	}
	/// <summary>
	/// Applies set index: restores the party, then for each equipped slot looks for the saved item
	/// in slots i-233 and swaps it into place.
	/// </summary>
	public void getmyset(int index){
		
		nowparty(nowequipitem[474+index],true);
		bool missing=false;
		for (int i = 0; i < 6; i++) {
			bool flg = true;
			for (int j = i; j < 234; j++) {
				// The match ignores the lock bit in the high int, so an item locked or unlocked
				// since saving is still found. A saved empty slot matches the first empty slot
				// found, which swaps the worn item out.
				if ((nowequipitem [476 + index * 12 + i * 2] & 0x7fffffff) == (nowequipitem [(j) * 2] & 0x7fffffff)
				    && nowequipitem [476 + index * 12 + i * 2 + 1] == nowequipitem [(j) * 2 + 1]) {

					int buff = nowequipitem [(i)*2];
					nowequipitem [(i)*2] = nowequipitem [(j)*2];
					nowequipitem [(j)*2] = buff;
					buff = nowequipitem [(i)*2+1];
					nowequipitem [(i)*2+1] = nowequipitem [(j)*2+1];
					nowequipitem [(j)*2+1] = buff;
					flg = false;
					equipSortParam swap = new equipSortParam();
					swap.setparam(this.esp[j].code,getEquipitemID(this.esp[j].code));
					this.esp[j].setparam(this.esp[i].code,getEquipitemID(this.esp[i].code));
					this.esp[i].setparam(swap.code,getEquipitemID(swap.code));
					break;
				}

			}
			// If the saved item no longer exists, the slot's current item is moved to the
			// inventory when there is room, and the result message reports missing items.
			if (flg == true) {
				missing = true;
				if(pushitem (nowequipitem [(i) * 2], nowequipitem [(i) * 2 + 1]) != 235 && nowequipitem [(i) * 2 ]!=0) {
					nowequipitem [(i) * 2] = 0;
					nowequipitem [(i) * 2 + 1] = 0;
					this.esp [(i)].init ();
				}
			}
		}
		ov9text.text = missing?"一部のアイテムは存在しないため\n適用されませんでした。":"マイセットのメンバー・装備を\n適用しました！";
		charname1.text = GameMgr.charName[(nowparty() >> 16)%256,0];
		charname2.text = GameMgr.charName[(nowparty() >> 8)%256,0];
		charname3.text = GameMgr.charName[nowparty()%256,0];

		charimg1.sprite=CharSprite[(nowparty() >> 16) % 256];
		charimg2.sprite=CharSprite[(nowparty() >> 8) % 256];
		charimg3.sprite=CharSprite[nowparty() % 256];

		charimg_1.sprite=CharSprite[(nowparty() >> 16) % 256];
		charimg_2.sprite=CharSprite[(nowparty() >> 8) % 256];
		charimg_3.sprite=CharSprite[nowparty() % 256];
		listrefresh ();

		// The swaps can leave gaps, so compacting before selecting slot 6 keeps the list rows
		// matching the slots.
		itemsort (0);
		selecteq (6);
		showov9 ();
		hideov8 ();
		save ();
	}
	public void showov8(){
		ovl8.localPosition=new Vector3 (0,0,0);
		setmysetobj ();

	}
	public void showov9(){
		ovl9.localPosition=new Vector3 (0,0,0);
	}
	public void hideov8(){
		ovl8.localPosition=new Vector3 (0,6400,0);
	}
	public void hideov9(){
		ovl9.localPosition=new Vector3 (0,7200,0);
	}
	
}
