/*
 * Runs the party screen. The whole party is packed into one int from nowparty(): slot 0 is in bits
 * 16–23, slot 1 in bits 8–15 and slot 2 in bits 0–7, and a zero byte means an empty slot.
 * listrefresh rebuilds the slot icons and the scrolling list of other characters, and setparam
 * fills the stat and skill panels for one character id, which it records in currentcharid. Joining
 * or leaving the party, unlocking a character and ranking up a skill all act on currentcharid,
 * spend the nowhart() currency where needed, and end with save(). Overlays are shown by moving a
 * RectTransform to the origin and hidden by moving it to a fixed upward offset. Two "my set"
 * records store a party and its equipment inside nowequipitem.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
public class partyMgr : functions {
	/// <summary>
	/// Party slot (1–3) to select when Start runs; 0 means none. listrefresh resets it to 0 once a
	/// character is highlighted.
	/// </summary>
	public static int selectchar;
	/// <summary>
	/// Static, so the "skip confirmation" toggle keeps its value when the scene reloads; Start
	/// copies it back into togglecheck.
	/// </summary>
	public static bool chartoggle;
	/// <summary>
	/// Set to 1 by showov1/showov2 and to 0 by hideov1/hideov2.
	/// </summary>
	public int ovflg;
	/// <summary>
	/// Character whose data setparam last showed; setparty, changeparty, showov3 and openok all act
	/// on this id.
	/// </summary>
	public int currentcharid;
	/// <summary>
	/// Index given to showov3 (-1 unlock, 0 rank, 1–4 skills), read again by openok when the
	/// purchase is confirmed.
	/// </summary>
	public int currentskillindex;
	/// <summary>
	/// Static list of the instantiated list entries. Entry k gets ButtonAction.index k+3, so
	/// getshortpress finds it again as charlist[index-3].
	/// </summary>
	private	static	List<GameObject>		charlist;
	public	Sprite[]					charSprite;
	public	Sprite[]					ItemSprite;
	public	Text					charrank1;
	public	Text					charrank2;
	public	Text					charrank3;
	public	Image					charimg1;
	public	Image					charimg2;
	public	Image					charimg3;
	public	Text					ov4charrank1;
	public	Text					ov4charrank2;
	public	Text					ov4charrank3;
	public	Image					ov4charimg1;
	public	Image					ov4charimg2;
	public	Image					ov4charimg3;
	public	Image					charwaku1;
	public	Image					charwaku2;
	public	Image					charwaku3;
	public	ButtonAction				index1;
	public	ButtonAction				index2;
	public	ButtonAction				index3;
	public	GameObject				plist;
	public	Button					detailbutton;
	public	Button					growbutton;
	public	Button					equipbutton;
	public	Button					partybutton;
	public	Text					partybuttontext;
	public	Button					equipbutton2;
	public	Button					equipbutton3;
	public	Image					charimg4;
	public	Image					charimg5;
	public	Image					charimg6;
	public	Text					charrank4;
	public	Text					charrank5;
	public	Text					charrank6;
	public	Text					charname1;
	public	Text					charname2;
	public	Text					mainparam1;
	public	Text					mainparam2;
	public	Text					mainparam3;
	public	Text					mainparam4;
	public	Text					detailparam1;
	public	Text					detailparam2;
	public	Text					detailparam3;
	public	Text					detailparam4;
	public	Text					detailparam5;
	public	Text					detailparam6;
	public	Text					detailparam7;
	public	Text					detailparam8;
	public	Text					detailparam9;
	public	Text					detailparam10;
	public	Text					detailparam11;
	public	Text					detailparam12;
	public	Text					detailparam13;
	public	Text					type1;
	public	Text					type2;
	public	Text					skilldetail1;
	public	Text					skilldetail2;
	public	Text					skilldetail3;
	public	Text					skilldetail4;
	public	Text					skilldetail5;
	public	Text					skilldetail_1;
	public	Text					skilldetail_2;
	public	Text					skilldetail_3;
	public	Text					skilldetail_4;
	public	Text					skilldetail_5;
	public	Text					skilldetailt1;
	public	Text					skilldetailt2;
	public	Text					skilldetailt3;
	public	Text					skilldetailt4;
	public	Text					skilldetailt5;
	public	Text					skilldetailt_1;
	public	Text					skilldetailt_2;
	public	Text					skilldetailt_3;
	public	Text					skilldetailt_4;
	public	Text					skilldetailt_5;
	public	Button					skillbutton1;
	public	Button					skillbutton2;
	public	Button					skillbutton3;
	public	Button					skillbutton4;
	public	Button					skillbutton5;
	public	Text					skillbuttontext1;
	public	Text					skillbuttontext2;
	public	Text					skillbuttontext3;
	public	Text					skillbuttontext4;
	public	Text					skillbuttontext5;
	public	Text					skillbuttoncost1;
	public	Text					skillbuttoncost2;
	public	Text					skillbuttoncost3;
	public	Text					skillbuttoncost4;
	public	Text					skillbuttoncost5;
	public	RectTransform				ovl1;
	public	RectTransform				ovl2;
	public	RectTransform				ovl3;
	public	RectTransform				ovl4;
	public	RectTransform				ovl5;
	public	RectTransform				ovl6;
	public	Text					detail;
	public	Text					cost;
	public	Image					charimg;
	public	Button					okbutton;
	public	GameObject				partylistprefab;
	public	Toggle				togglecheck;
	public	GameObject				togglearea;
	/// <summary>
	/// Cost multiplier per upgrade field (rank, skills 1–4). A step costs (current level + 1) ×
	/// multiplier; for example, skill 3 at level 4 costs (4+1)×3 = 15.
	/// </summary>
	private	int[] hartcostup = {1,1,1,3,10};
	public	Image[]				myseteqi;
	public	Image[]				myseteqw;
	public	Image[]				mysetchar;
	public	Button					charsetbutton1;
	public	Button					charsetbutton2;
	public	Text					ov6text;
	// Use this for initialization
	void Start () {
		loadInit();
		textSetInit();
		// A new list is made on each Start, so listrefresh only destroys entries created in this
		// scene.
		charlist = new List<GameObject>();
		if(selectchar!=0&&selectchar<4){
			// listrefresh clears selectchar, so the slot's character is read first.
			int slotchar=(nowparty()>>(16-(selectchar-1)*8))%256;
			listrefresh(slotchar);
			if(slotchar!=0){
				showov1();
			}
		}else{
			// With no slot requested, the character in slot 0 is highlighted.
			listrefresh((nowparty()>>16)%256);
		}
		togglecheck.isOn=chartoggle;
	}
	/// <summary>
	/// Rebuilds both copies of the party slot display (main panel and the ov4 slot picker) and the
	/// list of non-party characters, highlighting charid wherever it appears. Any entries from an
	/// earlier call are destroyed first, so it can be called again after each change.
	/// </summary>
	void listrefresh(int charid){
		int[] mychar = new int[3];
		// Each slot is one byte of the party int. For example, 0x050203 gives slots 5, 2 and 3.
		mychar[0] = (nowparty()>>16)%256;
		mychar[1] = (nowparty()>>8)%256;
		mychar[2] = (nowparty()>>0)%256;
		index1.id=mychar[0];
		index2.id=mychar[1];
		index3.id=mychar[2];
		charrank1.text = "" + (nowskilllv[mychar[0]]>>20);
		charrank2.text = "" + (nowskilllv[mychar[1]]>>20);
		charrank3.text = "" + (nowskilllv[mychar[2]]>>20);
		charimg1.sprite = charSprite[mychar[0]];
		charimg2.sprite = charSprite[mychar[1]];
		charimg3.sprite = charSprite[mychar[2]];
		ov4charrank1.text = "" + (nowskilllv[mychar[0]]>>20);
		ov4charrank2.text = "" + (nowskilllv[mychar[1]]>>20);
		ov4charrank3.text = "" + (nowskilllv[mychar[2]]>>20);
		ov4charimg1.sprite = charSprite[mychar[0]];
		ov4charimg2.sprite = charSprite[mychar[1]];
		ov4charimg3.sprite = charSprite[mychar[2]];
		// Slots are checked in the order 1, 2, 0. If charid is 0 and several slots are empty, only
		// the first match in that order is highlighted and shown by setparam.
		if(charid==mychar[1]){
			charwaku2.color = new Color(1.0f,0.5f,0.5f);
			charimg2.color = new Color(0.6f,0.6f,0.6f);
			setparam(mychar[1]);
			selectchar=0;
		}else if(charid==mychar[2]){
			charwaku3.color = new Color(1.0f,0.5f,0.5f);
			charimg3.color = new Color(0.6f,0.6f,0.6f);
			setparam(mychar[2]);
			selectchar=0;
		}else if(charid==mychar[0]){
			charwaku1.color = new Color(1.0f,0.5f,0.5f);
			charimg1.color = new Color(0.6f,0.6f,0.6f);
			setparam(mychar[0]);
			selectchar=0;
		}
		// Destroys the previous entries before building new ones; without this, each refresh would
		// add a duplicate set.
		foreach(GameObject target in charlist){
			GameObject.Destroy(target.gameObject);
		}
		charlist.Clear();
		// Character ids run from 1 to 127. Id 0 is the empty-slot marker and is never listed, nor
		// are ids flagged in GameMgr.nochar.
		for(int i = 0;i<128;i++){
			if(i== 0||GameMgr.nochar[i]){
				continue;
			}
			// The unlocked flag for id i is bit i%32 of nowopenchar[3-i/32]; for id 40 that is bit
			// 8 of element 2. The uint cast makes a set bit 31 give 1 instead of a negative
			// remainder.
			if((((uint)nowopenchar[3-i/32]>>i%32)%2)==1){
				//作成したキャラをリストに表示する。
				if(mychar[0]==i||mychar[1]==i||mychar[2]==i){
					continue;
				}
				GameObject newobj = Instantiate(partylistprefab);
				newobj.transform.SetParent(plist.transform,false);
				charlist.Add(newobj);
				ButtonAction bact = newobj.GetComponent<ButtonAction>();
				Text nametext;
				Text detailtext;
				Image img;
				Image waku;
				nametext = newobj.transform.Find("name").GetComponent<Text>();
				detailtext = newobj.transform.Find("detail").GetComponent<Text>();
				img = newobj.transform.Find("icon/Image").GetComponent<Image>();
				waku = newobj.GetComponent<Image>();
				img.sprite = charSprite[i];
				nametext.text = GameMgr.charName[i,0];
				detailtext.text = GameMgr.charName[i,1]+" RANK<b><color=#bf0000ff>"+
						(nowskilllv[i]>>20)+"</color></b>";
				bact.id = i;
				// Add has already run, so the first entry gets index 3. Indices 0–2 belong to the
				// party slots.
				bact.index = charlist.Count+2;
				if(charid==i){
					waku.color = new Color(1.0f,0.5f,0.5f);
					img.color = new Color(0.6f,0.6f,0.6f);
				}
			}else if((((uint)nowcanopenchar[3-i/32]>>i%32)%2)==1){
				GameObject newobj = Instantiate(partylistprefab);
				newobj.transform.SetParent(plist.transform,false);
				charlist.Add(newobj);
				ButtonAction bact = newobj.GetComponent<ButtonAction>();
				Text nametext;
				Text detailtext;
				Image img;
				Image waku;
				nametext = newobj.transform.Find("name").GetComponent<Text>();
				detailtext = newobj.transform.Find("detail").GetComponent<Text>();
				img = newobj.transform.Find("icon/Image").GetComponent<Image>();
				waku = newobj.GetComponent<Image>();
				waku.color = new Color(0.5f,0.5f,0.5f);
				img.color = new Color(0.5f,0.5f,0.5f);
				img.sprite = charSprite[i];
				nametext.text = GameMgr.charName[i,0];
				detailtext.text = GameMgr.charName[i,1]+"【未開放】";
				bact.id = i;
				bact.index = charlist.Count+2;
				if(charid==i){
					waku.color = new Color(1.0f,0.5f,0.5f);
					img.color = new Color(0.6f,0.6f,0.6f);
				}
			}
		}
	}
	/// <summary>
	/// Handles a tap on a party slot (index 0–2) or a list entry (index 3 and up). All highlights
	/// are reset first: slot frames to white, and list entries to white or grey by unlock state.
	/// Then the tapped one is highlighted and setparam shows it.
	/// </summary>
	public void getshortpress(int index,int id){
		Image[] charimg = {charimg1,charimg2,charimg3};
		Image[] waku = {charwaku1,charwaku2,charwaku3};
		waku[0].color = new Color(1.0f,1.0f,1.0f);
		charimg[0].color = new Color(0.5f,0.5f,0.5f);
		waku[1].color = new Color(1.0f,1.0f,1.0f);
		charimg[1].color = new Color(0.5f,0.5f,0.5f);
		waku[2].color = new Color(1.0f,1.0f,1.0f);
		charimg[2].color = new Color(0.5f,0.5f,0.5f);
		// Here the unlock bit is tested without the uint cast used in listrefresh.
		for(int i = 0;i<charlist.Count;i++){
			Image waku2 = charlist[i].transform.GetComponent<Image>();
			Image img = charlist[i].transform.Find("icon/Image").GetComponent<Image>();
			ButtonAction bact = charlist[i].transform.GetComponent<ButtonAction>();
			if((nowopenchar[3-bact.id/32]>>(bact.id%32))%2==0){
				waku2.color = new Color(0.5f,0.5f,0.5f);
				img.color = new Color(0.5f,0.5f,0.5f);
			}else{
				waku2.color = new Color(1.0f,1.0f,1.0f);
				img.color = new Color(1.0f,1.0f,1.0f);
			}
		}
		detailbutton.interactable=true;
		// A party member can be equipped and removed, so the party button reads "leave party".
		if(index<3){
			waku[index].color = new Color(1.0f,0.5f,0.5f);
			charimg[index].color = new Color(0.6f,0.6f,0.6f);
			setparam(id);
			equipbutton.interactable=true;
			equipbutton2.interactable=true;
			equipbutton3.interactable=true;
			partybuttontext.text="パーティ解除";
			partybutton.interactable=true;
			growbutton.interactable=true;
		}else{
			// For list entries, equipment is disabled and the button reads "join party". Joining
			// and growing are allowed only once the character is unlocked.
			Image waku2 = charlist[index-3].transform.GetComponent<Image>();
			Image img = charlist[index-3].transform.Find("icon/Image").GetComponent<Image>();
			waku2.color = new Color(1.0f,0.5f,0.5f);
			img.color = new Color(1.0f,1.0f,1.0f);
			setparam(id);
			equipbutton.interactable=false;
			equipbutton2.interactable=false;
			equipbutton3.interactable=false;
			partybuttontext.text="パーティ合流";
			if(((nowopenchar[3-id/32]>>id%32)%2)==0){
				partybutton.interactable=false;
				growbutton.interactable=false;
			}else{
				partybutton.interactable=true;
				growbutton.interactable=true;
			}
		}
		// An empty slot (id 0) disables the buttons that need a character, after the branches
		// above have set them.
		if(id==0){
			detailbutton.interactable=false;
			equipbutton.interactable=false;
			partybutton.interactable=false;
			growbutton.interactable=false;
		}
	}
	/// <summary>
	/// A long press selects the same way as a short press, then opens the unlock dialog for a
	/// locked character or the detail overlay for an unlocked one. Empty slots are ignored.
	/// </summary>
	public void getlongpress(int index,int id){
		if(id==0){
			return;
		}
		getshortpress(index,id);
		if(((nowopenchar[3-id/32]>>(id%32))%2)==0){
			showov3(-1);
		}else{
			showov1();
		}		
	}
	/// <summary>
	/// Fills the portrait, name, type, stat and skill panels for one id, and stores it in
	/// currentcharid. For id 0 every text is cleared and the action buttons are disabled.
	/// nowskilllv[id] packs the rank at bit 20 and skill levels 1–4 in 5-bit fields at bits 15, 10,
	/// 5 and 0.
	/// </summary>
	void setparam(int id){
		charimg4.sprite = charSprite[id];
		charimg5.sprite = charSprite[id];
		charimg6.sprite = charSprite[id];
		if(id!=0){
			charrank4.text = "" + (nowskilllv[id]>>20);
			charrank5.text = "" + (nowskilllv[id]>>20);
			charrank6.text = "" + (nowskilllv[id]>>20);
			charname1.text = GameMgr.charName[id,0];
			charname2.text = GameMgr.charName[id,0];
			type1.text = GameMgr.charName[id,1];
			type2.text = GameMgr.charName[id,1];
			currentcharid=id;
			Pstatus myp = new Pstatus();
			Pstatus emptyp = new Pstatus();
			ulong eq0=0,eq1=0;
			// Equipment belongs to the party slot, not to the character. Slot 0 uses
			// nowequipitem[0..3], slot 1 uses [4..7] and slot 2 uses [8..11]. A character outside
			// the party keeps eq0 = eq1 = 0.
			if(id==(nowparty()>>16)%256){
				// Each 64-bit item id is the high int shifted up 32 bits plus the low int masked
				// to 32 bits. The mask stops a negative low int from sign-extending over the high
				// half.
				eq0 = ((ulong)nowequipitem[0]<<32)+((ulong)nowequipitem[1]&0xffffffff);
				eq1 = ((ulong)nowequipitem[2]<<32)+((ulong)nowequipitem[3]&0xffffffff);
			}else if(id==(nowparty()>>8)%256){
				eq0 = ((ulong)nowequipitem[4]<<32)+((ulong)nowequipitem[5]&0xffffffff);
				eq1 = ((ulong)nowequipitem[6]<<32)+((ulong)nowequipitem[7]&0xffffffff);
			}else if(id==nowparty()%256){
				eq0 = ((ulong)nowequipitem[8]<<32)+((ulong)nowequipitem[9]&0xffffffff);
				eq1 = ((ulong)nowequipitem[10]<<32)+((ulong)nowequipitem[11]&0xffffffff);
			}
			// emptyp is the same character with an all-zero equipment stat array. Each stat is
			// shown as "equipped value(difference)" by passing both results to
			// equipMgr.setcolorfont.
			emptyp.setparam(id,(int)nowlv(),GameMgr.unitstatus,new int[63],
					gettrophyparam(),new int[9,63],0,0,0,true,nowskilllv[id]);
			myp.setparam(id,(int)nowlv(),GameMgr.unitstatus,GameMgr.getEquipitemstatArray(eq0,eq1),
					gettrophyparam(),new int[9,63],0,0,0,true,nowskilllv[id]);
			mainparam1.text = ""+myp.mhp+"("+equipMgr.setcolorfont(emptyp.mhp,myp.mhp,false)+")";
			mainparam2.text = ""+myp.str+"("+equipMgr.setcolorfont(emptyp.str,myp.str,false)+")";
			mainparam3.text = ""+myp.def+"("+equipMgr.setcolorfont(emptyp.def,myp.def,false)+")";
			// Speed is shown as 12000/spd percent. The difference uses 120000/spd truncated to an
			// int and divided by 10, so it has one decimal: spd 90 gives 1333.3 → 1333 → 133.3.
			mainparam4.text = ""+string.Format("{0:####.#}", (12000f/myp.spd))+"%("+equipMgr.setcolorfont((int)(120000f/emptyp.spd)/10f,(int)(120000f/myp.spd)/10f,true)+")";
			detailparam1.text = ""+myp.mhp+"("+equipMgr.setcolorfont(emptyp.mhp,myp.mhp,false)+")";
			detailparam2.text = ""+myp.hpr+"("+equipMgr.setcolorfont(emptyp.hpr,myp.hpr,false)+")";
			detailparam3.text = ""+myp.str+"("+equipMgr.setcolorfont(emptyp.str,myp.str,false)+")";
			detailparam4.text = ""+myp.def+"("+equipMgr.setcolorfont(emptyp.def,myp.def,false)+")";
			detailparam5.text = ""+string.Format("{0:####.#}", (12000f/myp.spd))+
					"%("+equipMgr.setcolorfont((int)(120000f/emptyp.spd)/10f,(int)(120000f/myp.spd)/10f,true)+")";
			detailparam6.text = ""+myp.cl+"%("+equipMgr.setcolorfont(emptyp.cl,myp.cl,true)+")";
			detailparam7.text = ""+myp.clp+"%("+equipMgr.setcolorfont(emptyp.clp,myp.clp,true)+")";
			detailparam8.text = ""+myp.cld+"%("+equipMgr.setcolorfont(emptyp.cld,myp.cld,true)+")";
			detailparam9.text = ""+myp.reg+"%("+equipMgr.setcolorfont(emptyp.reg,myp.reg,true)+")";
			detailparam10.text = ""+myp.avd+"%("+equipMgr.setcolorfont(emptyp.avd,myp.avd,true)+")";
			detailparam11.text = ""+myp.hit+"%("+equipMgr.setcolorfont(emptyp.hit,myp.hit,true)+")";
			detailparam12.text = ""+myp.cool+"%("+equipMgr.setcolorfont(emptyp.cool,myp.cool,true)+")";
			detailparam13.text = ""+myp.spc+"%("+equipMgr.setcolorfont(emptyp.spc,myp.spc,true)+")";
			// Each skill line takes its own 5-bit field. Only the normal attack (rank field)
			// passes false as the last argument.
			skilldetail1.text = skilldetailgen(GameMgr.SkillID[id,0],((nowskilllv[id]>>20)%32),false);
			skilldetail2.text = skilldetailgen(GameMgr.SkillID[id,1],((nowskilllv[id]>>15)%32),true);
			skilldetail3.text = skilldetailgen(GameMgr.SkillID[id,2],((nowskilllv[id]>>10)%32),true);
			skilldetail4.text = skilldetailgen(GameMgr.SkillID[id,3],((nowskilllv[id]>>5)%32),true);
			skilldetail5.text = skilldetailgen(GameMgr.SkillID[id,4],((nowskilllv[id]>>0)%32),true);
			skilldetail_1.text = skilldetailgen(GameMgr.SkillID[id,0],((nowskilllv[id]>>20)%32),false);
			skilldetail_2.text = skilldetailgen(GameMgr.SkillID[id,1],((nowskilllv[id]>>15)%32),true);
			skilldetail_3.text = skilldetailgen(GameMgr.SkillID[id,2],((nowskilllv[id]>>10)%32),true);
			skilldetail_4.text = skilldetailgen(GameMgr.SkillID[id,3],((nowskilllv[id]>>5)%32),true);
			skilldetail_5.text = skilldetailgen(GameMgr.SkillID[id,4],((nowskilllv[id]>>0)%32),true);
			skilldetailt1.text = "通常攻撃 Lv"+((nowskilllv[id]>>20)%32);
			skilldetailt2.text = "第1スキル Lv"+((nowskilllv[id]>>15)%32);
			skilldetailt3.text = "第2スキル Lv"+((nowskilllv[id]>>10)%32);
			skilldetailt4.text = "第3スキル Lv"+((nowskilllv[id]>>5)%32);
			skilldetailt5.text = "第4スキル Lv"+((nowskilllv[id]>>0)%32);
			skilldetailt_1.text = "通常攻撃 Lv"+((nowskilllv[id]>>20)%32);
			skilldetailt_2.text = "第1スキル Lv"+((nowskilllv[id]>>15)%32);
			skilldetailt_3.text = "第2スキル Lv"+((nowskilllv[id]>>10)%32);
			skilldetailt_4.text = "第3スキル Lv"+((nowskilllv[id]>>5)%32);
			skilldetailt_5.text = "第4スキル Lv"+((nowskilllv[id]>>0)%32);
			skillbuttontext1.text="ランクアップ";
			skillbuttontext2.text="第1スキル強化";
			skillbuttontext3.text="第2スキル強化";
			skillbuttontext4.text="第3スキル強化";
			skillbuttontext5.text="第4スキル強化";
			// Label format is "current→next(costN)". With rank 3 this reads "3→4(cost4)", since
			// the rank multiplier is 1.
			skillbuttoncost1.text=""+((nowskilllv[id]>>20)%32)+"→"+(((nowskilllv[id]>>20)%32)+1)+
				"(cost"+(((((nowskilllv[id]>>20)%32)+1))*hartcostup[0])+")";
			skillbuttoncost2.text=""+((nowskilllv[id]>>15)%32)+"→"+(((nowskilllv[id]>>15)%32)+1)+
				"(cost"+(((((nowskilllv[id]>>15)%32)+1))*hartcostup[1])+")";
			skillbuttoncost3.text=""+((nowskilllv[id]>>10)%32)+"→"+(((nowskilllv[id]>>10)%32)+1)+
				"(cost"+(((((nowskilllv[id]>>10)%32)+1))*hartcostup[2])+")";
			skillbuttoncost4.text=""+((nowskilllv[id]>>5)%32)+"→"+(((nowskilllv[id]>>5)%32)+1)+
				"(cost"+(((((nowskilllv[id]>>5)%32)+1))*hartcostup[3])+")";
			skillbuttoncost5.text=""+((nowskilllv[id]>>0)%32)+"→"+(((nowskilllv[id]>>0)%32)+1)+
				"(cost"+((((((nowskilllv[id]>>0)%32)+1))*hartcostup[4]))+")";
			// Rank up needs rank below 20, below GameMgr.maxrank, and a level of at least
			// (rank+1)×4. For example, going from rank 5 to 6 needs level 24.
			if((((nowskilllv[id]>>20)%32)<20)&&(((nowskilllv[id]>>20)%32)<GameMgr.maxrank)
					&&(((((nowskilllv[id]>>20)%32)+1))*4<=nowlv())){
				skillbutton1.interactable=true;
			}else{
				skillbutton1.interactable=false;
				// When blocked, the label shows the needed level if level is the reason; otherwise
				// it shows RANK MAX.
				if((((((nowskilllv[id]>>20)%32)+1))*4>nowlv())){
					skillbuttoncost1.text="必要LV"+(((((nowskilllv[id]>>20)%32)+1))*4);
				}else{
					skillbuttoncost1.text="RANK MAX";
				}
			}
			// A skill can be raised only while its level is below 20 and below the current rank,
			// so rank caps every skill.
			if(((nowskilllv[id]>>15)%32)<20&&((nowskilllv[id]>>15)%32)<((nowskilllv[id]>>20)%32)){
				skillbutton2.interactable=true;
			}else{
				skillbutton2.interactable=false;
				if(((nowskilllv[id]>>15)%32)<20){
					skillbuttoncost2.text="必要RANK"+(((nowskilllv[id]>>20)%32)+1);
				}else{
					skillbuttoncost2.text="LV MAX";				
				}
			}
			if(((nowskilllv[id]>>10)%32)<20&&((nowskilllv[id]>>10)%32)<((nowskilllv[id]>>20)%32)){
				skillbutton3.interactable=true;
			}else{
				skillbutton3.interactable=false;
				if(((nowskilllv[id]>>10)%32)<20){
					skillbuttoncost3.text="必要RANK"+(((nowskilllv[id]>>20)%32)+1);
				}else{
					skillbuttoncost3.text="LV MAX";				
				}
			}
			// Skills 3 and 4 start at level 0 and are unlocked by openok at rank 10 and 15. Until
			// then the label shows the required rank.
			if(((nowskilllv[id]>>5)%32)<20&&((nowskilllv[id]>>5)%32)!=0
					&&((nowskilllv[id]>>5)%32)<((nowskilllv[id]>>20)%32)){
				skillbutton4.interactable=true;
			}else{
				skillbutton4.interactable=false;
				if(((nowskilllv[id]>>5)%32)==0){
					skillbuttoncost4.text="必要RANK10";
				}else if(((nowskilllv[id]>>5)%32)<20){
					skillbuttoncost4.text="必要RANK"+(((nowskilllv[id]>>20)%32)+1);
				}else{
					skillbuttoncost4.text="LV MAX";					
				}
			}
			if(((nowskilllv[id]>>0)%32)<20&&((nowskilllv[id]>>0)%32)!=0
					&&((nowskilllv[id]>>0)%32)<((nowskilllv[id]>>20)%32)){
				skillbutton5.interactable=true;
			}else{
				skillbutton5.interactable=false;
				if(((nowskilllv[id]>>0)%32)==0){
					skillbuttoncost5.text="必要RANK15";
				}else if(((nowskilllv[id]>>0)%32)<20){
					skillbuttoncost5.text="必要RANK"+(((nowskilllv[id]>>20)%32)+1);
				}else{
					skillbuttoncost5.text="LV MAX";					
				}
			}
		}else{
			charrank4.text = "";
			charrank5.text = "";
			charrank6.text = "";
			charname1.text = "";
			charname2.text = "";
			type1.text = "";
			type2.text = "";
			currentcharid=id;
			mainparam1.text = "";
			mainparam2.text = "";
			mainparam3.text = "";
			mainparam4.text = "";
			detailparam1.text = "";
			detailparam2.text = "";
			detailparam3.text = "";
			detailparam4.text = "";
			detailparam5.text = "";
			detailparam6.text = "";
			detailparam7.text = "";
			detailparam8.text = "";
			detailparam9.text = "";
			detailparam10.text = "";
			detailparam11.text = "";
			detailparam12.text = "";
			detailparam13.text = "";
			skilldetail1.text = "";
			skilldetail2.text = "";
			skilldetail3.text = "";
			skilldetail4.text = "";
			skilldetail5.text = "";
			skilldetail_1.text = "";
			skilldetail_2.text = "";
			skilldetail_3.text = "";
			skilldetail_4.text = "";
			skilldetail_5.text = "";
			detailbutton.interactable=false;
			equipbutton.interactable=false;
			partybutton.interactable=false;
			growbutton.interactable=false;
		}
	}
	/// <summary>
	/// Handles the party button for currentcharid. A member is removed from their slot, unless that
	/// would leave the party empty; a non-member opens the ov4 slot picker instead.
	/// </summary>
	public void setparty(){
		if(currentcharid==(nowparty()>>16)%256){
			// Masking with 0xffff keeps slots 1 and 2. If they are both empty, slot 0 holds the
			// last member and nothing changes.
			if((nowparty()&0xffff)==0){
				return;
			}
			detailbutton.interactable=false;
			growbutton.interactable=false;
			equipbutton.interactable=false;
			partybutton.interactable=false;
			nowparty(nowparty()&0xffff,true);
			setparam(0);
			index1.id=0;
			listrefresh(currentcharid);
		}else if(currentcharid==(nowparty()>>8)%256){
			if((nowparty()&0xff00ff)==0){
				return;
			}			
			detailbutton.interactable=false;
			growbutton.interactable=false;
			equipbutton.interactable=false;
			partybutton.interactable=false;
			nowparty(nowparty()&0xff00ff,true);
			setparam(0);
			index2.id=0;
			listrefresh(currentcharid);
		}else if(currentcharid==nowparty()%256){
			if((nowparty()&0xffff00)==0){
				return;
			}			
			detailbutton.interactable=false;
			growbutton.interactable=false;
			equipbutton.interactable=false;
			partybutton.interactable=false;
			nowparty(nowparty()&0xffff00,true);
			setparam(0);
			index3.id=0;
			listrefresh(currentcharid);
		}else{
			showov4();
		}	
		// Refreshes the party slot row after any change. This also runs when only the picker was
		// opened.
		int[] mychar = new int[3];
		mychar[0] = (nowparty()>>16)%256;
		mychar[1] = (nowparty()>>8)%256;
		mychar[2] = (nowparty()>>0)%256;
		charrank1.text = "" + (nowskilllv[mychar[0]]>>20);
		charrank2.text = "" + (nowskilllv[mychar[1]]>>20);
		charrank3.text = "" + (nowskilllv[mychar[2]]>>20);
		charimg1.sprite = charSprite[mychar[0]];
		charimg2.sprite = charSprite[mychar[1]];
		charimg3.sprite = charSprite[mychar[2]];
		save();
	}
	/// <summary>
	/// Puts currentcharid into slot index and replaces whoever was there. The new member takes over
	/// that slot's equipment, because setparam reads equipment by slot.
	/// </summary>
	public void changeparty(int index){
		if(index==0){
			// Clears the slot byte and adds the id. Party 0x050203 with index 1 and id 7 becomes
			// 0x050003 + 0x0700 = 0x050703.
			nowparty((nowparty()&0xffff)+(currentcharid<<16),true);
			detailbutton.interactable=true;
			growbutton.interactable=true;
			equipbutton.interactable=true;
			partybutton.interactable=true;
			partybuttontext.text="パーティ解除";
			setparam(currentcharid);
			index1.id=currentcharid;
			listrefresh(currentcharid);
		}else if(index==1){
			nowparty((nowparty()&0xff00ff)+(currentcharid<<8),true);
			detailbutton.interactable=true;
			growbutton.interactable=true;
			equipbutton.interactable=true;
			partybutton.interactable=true;
			partybuttontext.text="パーティ解除";
			setparam(currentcharid);
			index2.id=currentcharid;
			listrefresh(currentcharid);
		}else if(index==2){
			nowparty((nowparty()&0xffff00)+currentcharid,true);
			detailbutton.interactable=true;
			growbutton.interactable=true;
			equipbutton.interactable=true;
			partybutton.interactable=true;
			partybuttontext.text="パーティ解除";
			setparam(currentcharid);
			index3.id=currentcharid;
			listrefresh(currentcharid);
		}
		hideov4();
		save();
	}
	/// <summary>
	/// Opens the detail overlay and hides ov2. A locked character gets the unlock dialog instead,
	/// while ovflg stays set to 1.
	/// </summary>
	public void showov1(){
		ovflg = 1;
		ovl2.localPosition = new Vector3(0,1600,0);
		if(((nowopenchar[3-currentcharid/32]>>(currentcharid%32))%2)==0){
			showov3(-1);
			return;
		}		
		ovl1.localPosition = new Vector3(0,0,0);
	}
	public void hideov1(){
		ovflg = 0;
		ovl1.localPosition = new Vector3(0,800,0);
		ovl2.localPosition = new Vector3(0,1600,0);
	}
	public void showov2(){
		ovflg = 1;
		ovl2.localPosition = new Vector3(0,0,0);
		ovl1.localPosition = new Vector3(0,800,0);
	}
	public void hideov2(){
		ovflg = 0;
		ovl1.localPosition = new Vector3(0,800,0);
		ovl2.localPosition = new Vector3(0,1600,0);
	}
	/// <summary>
	/// Builds the confirmation dialog. Index -1 unlocks currentcharid for 10 currency; 0–4 raise
	/// the rank or a skill field at bit 20-index×5. The OK button is enabled only when the cost can
	/// be paid and the field is below 20.
	/// </summary>
	public void showov3(int index){
		currentskillindex = index;
		// With the skip-confirmation toggle on, upgrades are applied at once. Unlocking always
		// shows the dialog.
		if(chartoggle&&index!=-1){
			openok();
			return;
		}
		charimg.sprite = charSprite[currentcharid];
		if(index==-1){
			detail.text = ""+GameMgr.charName[currentcharid,0]+"を開放します。";
			togglearea.gameObject.SetActive(false);
			if(nowhart()>=10){
				cost.text = "×10";
				okbutton.interactable=true;
			}else{
				cost.text = "<color=#ff0000ff>×10（不足）</color>";
				okbutton.interactable=false;
			}
		}else{
			togglearea.gameObject.SetActive(true);
			// For index 2 the shift is 20-10 = 10, which reads the skill 2 field.
			if(((nowskilllv[currentcharid]>>(20-index*5))%32)>=20){
				detail.text = "強化の上限に達しました。";
			}else if(index==0){
				detail.text = ""+GameMgr.charName[currentcharid,0]+"の\nランクを"+
					((((nowskilllv[currentcharid]>>(20-index*5))%32)+1))+"にアップします。";
			}else{
				detail.text = ""+GameMgr.charName[currentcharid,0]+"の第"+index+"スキルの\nレベルを"+
					((((nowskilllv[currentcharid]>>(20-index*5))%32)+1))+"にアップします。";
			}
			if(((nowskilllv[currentcharid]>>(20-index*5))%32)>=20){
				cost.text = "";
				okbutton.interactable=false;
			}else if(nowhart()>=((((nowskilllv[currentcharid]>>(20-index*5))%32)+1))*hartcostup[index]){
				cost.text = "×"+((((nowskilllv[currentcharid]>>(20-index*5))%32)+1))*hartcostup[index];
				okbutton.interactable=true;
			}else{
				cost.text = "<color=#ff0000ff>×"+((((nowskilllv[currentcharid]>>(20-index*5))%32)+1))*hartcostup[index]+
					"（不足）</color>";
				okbutton.interactable=false;
			}
		}
		ovl3.localPosition = new Vector3(0,0,0);
	}
	public void showov4(){
		ovl4.localPosition = new Vector3(0,0,0);
	}
	/// <summary>
	/// Applies the pending action. For a locked character it pays 10 and sets the unlock bit;
	/// otherwise it pays for and raises the field chosen by currentskillindex. Without enough
	/// currency it returns without saving.
	/// </summary>
	public void openok(){
		if((nowopenchar[3-currentcharid/32]>>(currentcharid%32))%2==0){
			if(nowhart()>=10){
				nowhart(-10);
				// Sets the same bit that listrefresh and getshortpress test for this id.
				nowopenchar[3-currentcharid/32] |= (1<<(currentcharid%32));
				detailbutton.interactable=true;
				growbutton.interactable=true;
				equipbutton.interactable=false;
				partybutton.interactable=true;
				partybuttontext.text="パーティ合流";
				listrefresh(currentcharid);
				hideov1();
				hideov2();
				hideov3();
			}else{
				return;
			}
		}else{
			if(nowhart()>=((((nowskilllv[currentcharid]>>(20-currentskillindex*5))%32)+1))*hartcostup[currentskillindex]){
				nowhart(-((((nowskilllv[currentcharid]>>(20-currentskillindex*5))%32)+1))*hartcostup[currentskillindex]);
				int oldrank = ((nowskilllv[currentcharid]>>(20))%32);
				// Adds 1 to the 5-bit field: with currentskillindex 1, 1<<15 raises skill 1 by one
				// level.
				nowskilllv[currentcharid] += 1<<(20-currentskillindex*5);
				// Reaching rank 10 sets skill 3 to level 1, and reaching rank 15 sets skill 4 to
				// level 1. oldrank holds the rank before the add, so the grant happens once, on the
				// step that crosses the rank.
				if(oldrank==9&&(((nowskilllv[currentcharid]>>(20))%32)==10)){
					nowskilllv[currentcharid] = (nowskilllv[currentcharid]&(~(31<<5)))|(1<<5);
				}
				if(oldrank==14&&(((nowskilllv[currentcharid]>>(20))%32)==15)){
					nowskilllv[currentcharid] = (nowskilllv[currentcharid]&(~31))|1;
				}
				hideov3();
				listrefresh(currentcharid);
				setparam(currentcharid);
			}else{
				return;
			}
		}
		// textSetInit, also called from Start, runs again after a purchase, and the new state is
		// saved.
		textSetInit();		
		save();
	}
	public void hideov3(){
		ovl3.localPosition = new Vector3(0,2400,0);
	}
	public void hideov4(){
		ovl4.localPosition = new Vector3(0,3200,0);
	}
	/// <summary>
	/// Builds one skill's description text. It looks up a template for the skill id, then replaces
	/// each #-placeholder with values from SkillMgr.skilldata[sklid, level, field] and
	/// SkillMgr.skillmeta. skllv is the displayed level, where 0 means not learned.
	/// </summary>
	string skilldetailgen(int sklid,int skllv,bool flg){
		// Maps each skill id to the index of its description template in skdetail; several ids
		// share one template.
		int[] skname={2,
				2,
				3,
				3,
				82,
				83,82,82,82,82,82,82,82,82,82,82,82,82,82,82,83,82,82,82,83,82,82,82,82,82,82,82,83,
				8,8,8,8,8,8,8,103,104,8,8,8,8,102,8,8,8,8,8,8,8,
				12,12,12,12,12,14,12,98,12,12,12,95,12,12,12,
				8,8,8,8,8,8,100,100,100,106,98,100,
				8,
				84,84,84,84,84,84,84,84,84,84,84,107,
				85,85,
				25,
				22,22,22,22,22,22,22,22,101,108,22,22,22,22,22,22,
				5,
				13,13,13,13,13,13,13,13,13,13,13,13,
				105,95,
				7,
				14,14,14,14,7,14,14,
				9,9,9,9,74,37,
				50,15,36,
				18,18,97,18,18,
				30,6,57,19,4,
				73,86,
				27,27,27,16,35,40,
				41,
				26,58,59,60,45,78,
				46,67,81,
				52,54,87,
				96,
				44,24,24,88,88,89,89,31,43,
				23,38,23,23,23,23,
				76,76,
				85,85,
				8,100,
				14,100,
				8,100,
				34,
				90,
				33,33,
				99,29,75,42,63,28,91,92,79,47,93,17,
				32,48,64,65,72,69,
				56,20,
				77,
				49,80,
				39,
				70,
				10,
				10,
				21,
				62,61,
				2,
				11,11,
				66,
				53,
				94,
				51,
				7,100,71
		};
		// Description templates. Entry 0 is used for skill 125, and entry 1 for a level-0 skill.
		string[] skdetail={"このスキルは未実装です。アップデートをお待ちください。",
				"このスキルはまだ開放していません。",
				"#tarに#val%のダメージを与える。",
				"#tarに攻撃力#val%の回復を行う。",
				"自分のスキル2のクールタイムを#tim秒減らす。",
				"#tarに#tim秒間の#parをかける。",
				"#tarからアクティブのスキルを一つランダムに選び、クールタイムを#tim秒巻き戻す。",
				"#tarに#val%のダメージを与える。#tim秒間の#parを追加で与える。",
				"#tarの#parを#val%増やす。#col",
				"#tarに#val%のダメージを与える。無敵状態を貫通する。#col",
				"#tarの#parを#val%増やし、敵の単体攻撃のターゲットを自分に固定する。#col",
				"自分自身の体力が#val%以下になったとき、敵全体に持続ダメージを与える。#col",
				"#tarの#parを#val%減らす。#col",
				"#tarに#tim秒間の#parをかける。#col",
				"#tarに#val%のダメージを与える。#tim秒間の#parを追加で与える。#col",
				"追加効果のないHPダメージ攻撃を受けた時、#tim%の確率で即時同じ攻撃をやり返す。#col",
				"#tarを即死させる（ボスには無効）。即死に失敗した場合は#val%のダメージを与える。#col",
				"#tarの#parを#val%増やし、キスメではない仲間が存在している限り自分の体力は0にならない。#col",
				"自分の体力が#con%以下になった時、#tarの#parを#val%増やす。#col",
				"#tarに#val%のダメージを与え、#tarの通常攻撃のクールタイムに#tim秒を加算する。#col",
				"#tarに#tim秒間の#par#val%アップをかけると同時に、一度だけ自分の通常攻撃のクールタイムを削除する。#col",
				"空きがあった場合、最大2体まで人形を召喚する。失敗した場合は#tarに#val%のダメージを与える。#col",
				"味方に#conがいた場合、#tarの#parを#val%増やす。#col",
				"絶命時に#tarに#val%のダメージを与える。#col",
				"自分を召喚したアリスの#parを#val%増やす。#col",
				"敵味方問わず#conがいた場合、#tarの#parを#val%増やす。#col",
				"#tarにかかっているアクティブのスキルの弱体効果を全て削除する。#col",
				"#tarを即座に体力#tim%の状態で復活させる。#col",
				"自分のほかに味方が一人もいない時、#tarの#parを#val%増やす。#col",
				"#tarの#parを#val%増やし、味方から味方を対象にした単体ダメージ攻撃が発生した時、敵全体に向けてそれを跳ね返す。無敵を貫通する。#col",
				"味方一人のスキルを一つランダムに選び、クールタイムを削除する。ただし、同様の効果を持つスキルは削除できない。#col",
				"絶命時、味方に八雲藍がいた場合、八雲藍の体力を#exc%奪って復活し、#tarに#tim秒の#parをかける。状態異常に関わらず発動する。#col",
				"敵から自分への攻撃の最終命中率が#val%以下の場合、その攻撃のダメージは1になる。#col",
				"#tarの体力が少なくなるほど、#parが増加する。（最大#val%）#col",
				"#tarを耐性を無視して#tim秒間確実に凍結させる。既に凍結していた場合は#val%のダメージを与える。#col",
				"#tarに#val%のダメージを与える。対象が凍結していた場合は、#ex9%のダメージを与える。#col",
				"味方が通常攻撃を行ったとき、追随して#tim%の確率で#tarに#val%のダメージを与える。#col",
				"自分がダメージを受けた時、#tarに#val%のダメージを与える。#col",
				"絶命時に#tarを即死させる。失敗した場合は#val%のダメージを与える。#col",
				"回避に成功したとき、即時#tarに#val%のダメージを与える。#col",
				"味方全体の混乱と睡眠を即時解除し、#tarに#tim秒間の#parをかける。#col",
				"#tarにかかっているアクティブのスキルの弱体効果を全て削除し、攻撃力#val%の回復を行う。#col",
				"#tarの#parを#val増やし、さらに毒状態の敵の通常攻撃は絶対に誰にも当たらなくなる。#col",
				"敵が絶命するたびに#tarに攻撃力#val%の回復を行う。さらに#tarの#parを#tim秒間#val%増やす。#col",
				"#tarに#val%のダメージを与える。対象がチルノだった場合は#exs%のダメージを与える。#col",
				"#tarにかかっているアクティブのスキルの強化効果を全て削除し、削除した種類の数×#val%のダメージを与える。#col",
				"#tarにかかっているアクティブのスキルの強化効果を全て奪って自分にかける。#col",
				"自分のレベルよりも高いレベルの敵が一人でもいた場合、#tarの#parを#val%減らす。#col",
				"自分の最大体力の#val%を超えるダメージは最大体力の#val%になる。#col",
				"#val%（ボスの場合は#ext%）の確率で、敵を倒したときに得られるアイテムドロップ枠を一つ増やす。#col",
				"味方が体力ダメージのアクティブのスキルを発動したとき、#tim%の確率で即時#tarに#val%のダメージを与える。#col",
				"HARD以上のボス撃破時、超低確率で自分がつけている装備の一番弱いオプションを一つランクアップさせる。#col",
				"#tarに#val%のダメージを与える。この攻撃は必ず命中する。#col",
				"敵が出現、もしくは復活した時即座に#tarに#val%のダメージを与え、必ず命中する。この攻撃で敵を倒すことはできない。#col",
				"#tarの#parを#val%増やす。味方にチルノがいた場合は対象に含める。#col",
				"自分の体力が#con以下になった時、#tarに#tim秒間の#parをかけ、攻撃力#val%の回復を行う。#col",
				"自分のスキル2の威力を#val%の確率で#tim倍にする。#col",
				"自分以外の味方全員の全スキルのクールタイムを削除する。ただし、同様の効果を持つスキルは削除できない。#col",
				"#tarにかかっているアクティブのスキルの弱体効果を全て自分と敵全体に移す。このスキルは耐性を無視して確実にヒットする。#col",
				"状態異常の効果を無視して行動する。状態異常にかかっている間クールタイム消化速度を２倍にし、さらに自分のレベルを#val増やす。#col",
				"#tarにかかっているアクティブのスキルの強化効果の＋値を全てマイナスに反転させる。#col",
				"敵から入手するアイテムは、#exn%の確率で希少なものになる。#col",
				"空きがあった場合、最大2体までゾンビフェアリーを召喚する。失敗した場合は#tarに#val%のダメージを与える。#col",
				"#tarの#parを#val増やし、単体攻撃のターゲットにならなくなる。ただし、仲間が一人もいない場合は発動しない。#col",
				"#tarのステータスの中からランダムに一種類#tim秒間#val%増やす。#col",
				"#tarのステータスの中からランダムに一種類#tim秒間#val%減らす。#col",
				"毎秒#tim%の確率で判定され、#tarに#val%のダメージを与える。このスキルは凍結や封印などの状態に関わらず発動する。",
				"#tarにかかっているアクティブのスキルの弱体効果を全て削除し、攻撃力#val%の回復を行う。さらに#tim秒間の#parをかける。#col",
				"#tarの#parを#tim秒間#val%増やし、さらに第2スキルを即時発動させる。#col",
				"#tarに#val%のダメージを与える。攻撃を行った時、同時に味方全体に攻撃力#exr%の回復を行う。#col",
				"敵が回復しようとしたとき、その回復を#val%の確率で奪い取り、さらに回復するはずだった対象は回復量の半分のダメージを受ける。#col",
				"右側配置の時、味方全体の外見、レベル、スキルなどの情報を全て隠す。このスキルはどんな状況でも発動する。（対戦用スキル）#col",
				"#tarの攻撃力を-200%～#val%の間でランダムに変化させる。#col",
				"#tarの通常攻撃と全てのスキルのクールタイムを#tim秒増やす。#col",
				"自分がダメージを受けるたびに、#tarの#parを#tim秒間#val%減らす。#col",
				"自分が受けるダメージを#val%の確率で無かったことにする。#col",
				"#tarの#parを#tim秒間#val%減らし、さらに第2スキルを即時発動する。#col",
				"#tarに#val%のダメージを与える。敵の数が多いほど威力が上昇する。#col",
				"#tarの無敵・ダメージ反転以外の状態異常を全て削除する。#col",
				"自分よりレベルが低い敵が一人でもいた場合、#tarの#parを#val%増やす。#col",
				"#tarに#val%のダメージを与える。無敵を貫通し、必ず命中する。#col",
				"#tarの#parを#val%増やす。さらに、一部のスキルを除き全ての敵味方のステータスを上昇させるアクティブ、パッシブスキルの対象に自分を追加する。#col",
				"#tarに#val%のダメージを与える。#col",
				"#tarに攻撃力#val%の回復を行う。#col",
				"#tarの#parを#tim秒間#val%増やす。#col",
				"#tarの#parを#tim秒間#val%減らす。#col",
				"#tarに#val%のダメージを与え、通常攻撃と全てのスキルのクールタイムを#tim秒増やす。#col",
				"味方に#conがいた場合、#conの#parを#val%増やす。#col",
				"自分を召喚したナズーリンに攻撃力#val%の回復を行う。#col",
				"自分を召喚したナズーリンの#parを#val%増やす。#col",
				"#tarに#tim秒間の全行動封印をかけ、全スキル・通常攻撃のクールタイムを少し巻き戻す。この攻撃は必ず命中する。#col",
				"敵に#conがいた場合、#conの#parを#val%減らす。#col",
				"敵に#conがいた場合、#tarの#parを#val%増やす。#col",
				"スキルによる強化分を除いた、一番攻撃力が高い敵の攻撃力の#val%を自分に加算する。#col",
				"レアエネミーの出現率を#exw%増やす。#col",
				"#tarに#val%のダメージを与え、#tim秒間#parを#val減らす。#col",
				"味方に#conがいた場合、#conの#parを#val増やす。#col",
				"自分の体力が#con%以下になった時、#tarに#tim秒間の#parをかけ、攻撃力#val%の回復を行う。#col",
				"戦闘中の#tarの#parを#val増やす。#col",
				"#tarの体力が少なくなるほど、#parが増加する。（最大#val%）#col",
				"#parを#val%増やす。#col",
				"味方に#conがいた場合、#tarの#parを#val増やす。#col",
				"敵からの範囲攻撃を自分への単体攻撃に変更し、さらに#tarの#parを#val%増やす。#col",
				"#tarに攻撃力#val%の回復を行い、#tim秒間#tarの#parを#val%増やす。#col",
				"#tarに攻撃力#val%の回復を行い、#tim秒間の#parをかける。#col",
				"味方のアクティブスキルのうち、ランダムに一つを選び使用する。#col",
				"#parを#val%増やす。さらに、自分が通常攻撃を行うたびに所持金が#exbずつ増える。#col",
				"#tarの#parを#tim秒間#val%増やす。味方にチルノがいた場合は対象に含める。#col",
				"味方に#conがいた場合、その二人のダメージを#exu%の確率で肩代わりし、さらに#tarの#parを#val%増やす。#col",
		};
		// Target names indexed by field 0 of skilldata. Empty entries give an empty target text.
		string[] tarname ={"全ての敵と味方",
				"味方全体",
				"敵全体",
				"味方一体",
				"敵一体",
				"自分",
				"体力が最も低い味方一体",
				"自分以外の味方一体",
				"敵一体",
				"自分以外の味方一体",
				"自分以外の敵と味方全体",
				"自分以外の敵と味方の中から一体",
				"自分以外の味方全体",
				"自分以外の味方全体",
				"敵全体",
				"","","","","",
				"自分",
				"","","","","","","",
				"","","","","","",""};
		// Converts the 1-based display level to the table's 0-based level index.
		skllv--;
		if(sklid==125){
			return skdetail[0];
		}
		if(skllv<0){
			return skdetail[1];
		}
		string target = ""+(tarname[SkillMgr.skilldata[sklid,skllv,0]]);
		// The value is shown without its sign, except for ids 241, 222 and 80, which rescale it
		// below.
		string val = ""+Mathf.Abs(SkillMgr.skilldata[sklid,skllv,1]);
		if(sklid==241){
			val = ""+(SkillMgr.skilldata[sklid,skllv,1]-100);
		}
		if(sklid==222){
			val = ""+(SkillMgr.skilldata[sklid,skllv,1]*2+200);
		}
		if(sklid==80){
			val = ""+(0.01f*SkillMgr.skilldata[sklid,skllv,1]);
		}
		// Passive skills (skillmeta field 2 equal to 0) are tagged as passive; others show their
		// cooldown. skilldata stores time in 1/120 s units, so 360 shows as "3".
		string col = SkillMgr.skillmeta[sklid,2]==0?"【パッシブ】":
				"【クールタイム "+string.Format("{0:###0.##}", (SkillMgr.skilldata[sklid,skllv,3]/120f))+"秒】";
				
		string par = GameMgr.idTostring[0,SkillMgr.skillmeta[sklid,0]];
		string tim = ""+string.Format("{0:###0.##}", (SkillMgr.skilldata[sklid,skllv,2]/120f));
		// For these ids field 2 is shown as a raw number, not converted to seconds.
		if(sklid==144||sklid==157||sklid==158||sklid==159||sklid==224||sklid==142||sklid==143||sklid==239){
			tim = ""+(SkillMgr.skilldata[sklid,skllv,2]);
		}
		// Extra values for specific templates. #exb scales with level: at level 50 with value 4 it
		// gives 50×4/10 = 20.
		string exb = ""+(nowlv()*SkillMgr.skilldata[sklid,skllv,1]/10);
		// Twice the value, capped at 100.
		string ext = ""+((SkillMgr.skilldata[sklid,skllv,1]*2>100)?100:SkillMgr.skilldata[sklid,skllv,1]*2);
		// skllv is an int divided by a float, so level index 4 gives 10 - 1.6 = 8.4.
		string exc = ""+(10f-skllv/2.5f);
		// Uses skill 3's value at the same level, not this skill's.
		string exr = ""+SkillMgr.skilldata[3,skllv,1];
		// #exs and #ex9 are the value's magnitude times field 2 taken raw; for example, 150 and 2
		// give 300.
		string exs = ""+(Mathf.Abs(SkillMgr.skilldata[sklid,skllv,1])*SkillMgr.skilldata[sklid,skllv,2]);
		string ex9 = ""+(Mathf.Abs(SkillMgr.skilldata[sklid,skllv,1])*SkillMgr.skilldata[sklid,skllv,2]);
		string exu = ""+SkillMgr.skilldata[sklid,skllv,1]/2;
		// #exn divides the value by 100 and #exw by 1000, each with up to two decimals.
		string exn = ""+string.Format("{0:###0.##}", (SkillMgr.skilldata[sklid,skllv,1]/100f));
		string exw = ""+string.Format("{0:###0.##}", (SkillMgr.skilldata[sklid,skllv,1]/1000f));
		// The condition text is a fixed name for a few ids, a raw number, or one or two character
		// names taken from field 4.
		string con = "";
		if(sklid==212||sklid==213){
			con = "ボス";
		}else if(sklid==175){
			con = "霧雨魔理沙";
		}else if(sklid==108){
			con = "藤原妹紅";
		}else if(sklid==176){
			con = "橙";
		}else if(SkillMgr.skillmeta[sklid,3]==1&&SkillMgr.skillmeta[sklid,4]==0){
			con = ""+SkillMgr.skilldata[sklid,skllv,4];
		}else if(SkillMgr.skillmeta[sklid,3]==0&&SkillMgr.skillmeta[sklid,4]==0&&SkillMgr.skilldata[sklid,skllv,4]!=0){
			if(Mathf.Abs(SkillMgr.skilldata[sklid,skllv,4])<100){
				con	=GameMgr.charName[Mathf.Abs(SkillMgr.skilldata[sklid,skllv,4]),0];
			}else{
				con	=GameMgr.charName[Mathf.Abs(SkillMgr.skilldata[sklid,skllv,4]/100),0]+"あるいは"+GameMgr.charName[Mathf.Abs(SkillMgr.skilldata[sklid,skllv,4])%100,0];
			}
		}
		// Every placeholder is replaced, whether or not the template uses it.
		string ret = skdetail[skname[sklid]];
		ret = ret.Replace("#tar",target);
		ret = ret.Replace("#val",val);
		ret = ret.Replace("#col",col);
		ret = ret.Replace("#par",par);
		ret = ret.Replace("#tim",tim);
		ret = ret.Replace("#exb",exb);
		ret = ret.Replace("#ext",ext);
		ret = ret.Replace("#exc",exc);
		ret = ret.Replace("#exr",exr);
		ret = ret.Replace("#exs",exs);
		ret = ret.Replace("#ex9",ex9);
		ret = ret.Replace("#exu",exu);
		ret = ret.Replace("#exn",exn);
		ret = ret.Replace("#exw",exw);
		ret = ret.Replace("#con",con);
		return ret;
	}
	/// <summary>
	/// Stores the toggle in the static field that showov3 reads.
	/// </summary>
	public void clicktoggle(){
		chartoggle = togglecheck.isOn;
	}
	/// <summary>
	/// Shows both saved "my sets". Each set holds 12 ints from nowequipitem[476] on, which is six
	/// 64-bit items, so the 12 icons are set 0's six items followed by set 1's six.
	/// </summary>
	void setmysetobj(){
		for(int i = 0;i<12;i++){
			// (i+281-43)×2 = 476 + 2i, so i = 0 gives the pair at 476/477 and i = 6 gives the
			// first item of set 1 at 488/489.
			ulong nowid0 = ((ulong)nowequipitem[(i+281-43)*2]<<32)+((ulong)nowequipitem[(i+281-43)*2+1]&0xffffffff);
			myseteqi[i].sprite = ItemSprite[equipMgr.getEquipitemID(nowid0)==0?0:equipMgr.getEquipitemID(nowid0)];
			myseteqw[i].color = equipMgr.getEquipitemrareColor(nowid0);
		}
		// The two saved party ints are at nowequipitem[474] and [475], packed the same way as
		// nowparty().
		mysetchar[0].sprite = charSprite[(nowequipitem[474]>>16)%256];
		mysetchar[1].sprite = charSprite[(nowequipitem[474]>>8)%256];
		mysetchar[2].sprite = charSprite[(nowequipitem[474]>>0)%256];
		mysetchar[3].sprite = charSprite[(nowequipitem[475]>>16)%256];
		mysetchar[4].sprite = charSprite[(nowequipitem[475]>>8)%256];
		mysetchar[5].sprite = charSprite[(nowequipitem[475]>>0)%256];
		// A saved party of 0 means the set is unused, so its apply button is disabled.
		if(nowequipitem[474]==0){
			charsetbutton1.interactable = false;
		}else{
			charsetbutton1.interactable = true;
		}
		if(nowequipitem[475]==0){
			charsetbutton2.interactable = false;
		}else{
			charsetbutton2.interactable = true;
		}
	}
	/// <summary>
	/// Saves the current party and the first 12 ints of nowequipitem (the six equipped items of the
	/// three slots) into set index 0 or 1.
	/// </summary>
	public void setmyset(int index){
		// Each set's party is at 474+index and its 12 equipment ints at 476+index×12.
		nowequipitem[474+index] = nowparty();
		for(int i = 0;i<12;i++){
			nowequipitem[476+index*12+i] = nowequipitem[i];
		}
		ov6text.text = "現在のメンバー・装備を\nマイセット登録しました！";
		setmysetobj();
		showov6();	
		save();
	}
	/// <summary>
	/// Restores set index: the party first, then each of the six equipped items, taken from
	/// wherever the matching item now sits in nowequipitem.
	/// </summary>
	public void getmyset(int index){
		nowparty(nowequipitem[474+index],true);
		bool errflag = false;
		// Position i is the item pair at nowequipitem[i×2] and [i×2+1]. Positions 0–5 are the
		// equipped items.
		for(int i = 0;i<6;i++){
			bool notfind =true;
			// The search starts at i, so items already placed at lower positions are not taken
			// back. The matching item is swapped into position i.
			for(int j = i;j<234;j++){
				// The lock bit is ignored, as on the equipment screen.
				if((nowequipitem[476+index*12+i*2]&0x7fffffff)==(nowequipitem[j*2]&0x7fffffff)&&
						nowequipitem[476+index*12+i*2+1]==nowequipitem[j*2+1]){
					int temp = nowequipitem[i*2];			
					nowequipitem[i*2] = nowequipitem[j*2];
					nowequipitem[j*2] = temp;
					temp = nowequipitem[i*2+1];			
					nowequipitem[i*2+1] = nowequipitem[j*2+1];
					nowequipitem[j*2+1] = temp;
					notfind = false;
					break;
				}
			}
			// If the saved item is gone, the item now at position i is moved into a free inventory
			// slot and position i is cleared. If inventory is full, it stays equipped.
			if(notfind){
				errflag=true;
				if(pushitem(nowequipitem[i*2],nowequipitem[i*2+1])!=235&&nowequipitem[i*2]!=0){
					nowequipitem[i*2]=0;
					nowequipitem[i*2+1]=0;
				}
			}
		}
		ov6text.text = errflag?"一部のアイテムは存在しないため\n適用されませんでした。":"マイセットのメンバー・装備を\n適用しました！";
		// listrefresh redraws the restored party, highlighting slot 0's character.
		listrefresh((nowparty()>>16)%256);
		hideov5();
		showov6();	
		save();
	}
	/// <summary>
	/// Stores an item pair in the first inventory slot whose high int is 0. Search starts at index
	/// 12, past the six equipped items. Returns the slot number i/2 (a hit at i=20 returns 10), or
	/// 235 when all slots are full.
	/// </summary>
	public int pushitem(int h,int l){
		for(int i = 12;i<234*2;i+=2){
			if(nowequipitem[i]==0){
				nowequipitem[i]=h;
				nowequipitem[i+1]=l;
				return i/2;
			}
		}
		return 235;
	}
	/// <summary>
	/// Fills the icons each time the my-set overlay opens, so they reflect the current saved sets.
	/// </summary>
	public void showov5(){
		ovl5.localPosition = new Vector3(0,0,0);
		setmysetobj();
	}
	public void showov6(){
		ovl6.localPosition = new Vector3(0,0,0);
	}
	public void hideov5(){
		ovl5.localPosition = new Vector3(0,4000,0);
	}
	public void hideov6(){
		ovl6.localPosition = new Vector3(0,4800,0);
	}
}
