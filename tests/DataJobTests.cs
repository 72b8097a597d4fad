// Issues 4 (the list rows' buttons, the view observer) and 5 (GameMgr's tables, Pstatus, BuffArray)
// through the screens that use them, and job 13 (the rewarded video), as ScreenJobTests runs them.
using System;
using System.IO;
using Example;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class DataJobTests : JobTest
{
	// Item codes' high ints (bits 56-62 the id, then option bytes 0-3 as type*8+level).
	const int Sword = 0x01 << 24;         // 剣: 攻撃＋12
	const int Shield = 0x05 << 24;        // 盾: 防御＋12
	const int Armour = 0x06 << 24;        // 鎧: 防御＋8, 体力＋40


	// ---- issue 4: the rows' buttons and the view observer ----

	[Fact]
	public void StageRowsFollowTheUnlocksAndATapOpensTheStageDetail()
	{
		// Stage 0 cleared to HARD (2), stage 1 to LUNATIC (3), stage 7 opened (1) in word 1; stage 8
		// at EXTRA (4) in word 0. A row shows when the stage before it is open.
		Saved(f => { f.nowstageopen[1] = 0x10000032; f.nowstageopen[0] = 4; });
		GameMgr.selectstage = 1;
		GameMgr.selectstagelv = 3;
		Host h = Host.Run("stageselect");
		stageselectMgr m = (stageselectMgr)h.Manager;
		Sprite Icon(int s, int d) => m.charSprite[GameMgr.EnemyTable[s, d, 0, 0]];
		Assert.Same(Icon(1, 3), m.quickbutton.sprite);
		Assert.Equal("無名の丘\n【LUNATIC】", m.quickbuttont.text);
		string[] rows = { "地霊殿 Lv30～", "緋想天 Lv25～", "紅魔郷 Lv3～", "無名の丘 Lv2～", "博麗神社 Lv1～" };
		for (int k = 0; k < rows.Length; k++) Assert.Equal(rows[k], h.Text("slist[" + k + "]/Text"));
		// Each row's icon is the first enemy of its highest open difficulty; the markers n2-n5
		// beyond it are hidden.
		int[,] shown = { { 9, 0 }, { 8, 4 }, { 2, 0 }, { 1, 3 }, { 0, 2 } };
		for (int k = 0; k < rows.Length; k++)
		{
			Transform row = m.slist.transform.GetChild(k);
			Assert.Same(Icon(shown[k, 0], shown[k, 1]), row.Find("char/Image").GetComponent<Image>().sprite);
			for (int n = 2; n <= 5; n++) Assert.Equal(n - 2 < shown[k, 1], row.Find("n" + n).gameObject.activeSelf);
		}
		Assert.Equal(new Vector3(0f, 800f, 0f), m.ovl1.localPosition);

		h.Step("tap:1");
		Assert.Equal(new Vector3(0f, 0f, 0f), m.ovl1.localPosition);
		Assert.Equal("無名の丘", h.Text("tname"));
		Assert.Equal(new[] { "Lv2", "Lv7", "Lv17", "Lv42", "Lv82" }, new[] { m.lv1.text, m.lv2.text, m.lv3.text, m.lv4.text, m.lv5.text });
		Assert.Equal(new[] { true, true, true, true, false },
			new[] { m.bu1.interactable, m.bu2.interactable, m.bu3.interactable, m.bu4.interactable, m.bu5.interactable });
		Assert.Same(Icon(1, 4), m.b5.sprite);

		h.Step("tap:8");
		Assert.Equal("緋想天", h.Text("tname"));
		Assert.True(m.bu5.interactable);
		// Every difficulty the table marks as present has an enemy to show.
		for (int s = 0; s < 11; s++)
		{
			for (int d = 0; d < 5; d++)
			{
				if (GameMgr.nostage[s, d]) Assert.False(string.IsNullOrEmpty(GameMgr.charName[GameMgr.EnemyTable[s, d, 0, 0], 0]));
			}
		}
	}

	[Fact]
	public void TapOnAnEquipmentRowSelectsThatItem()
	{
		// Slot 6: 剣 (one option of type 0, rarity E); slot 7: a locked 鎧 with two options (rarity D).
		Saved(f => { f.nowequipitem[12] = Sword | 0x02 << 16; f.nowequipitem[14] = Lock | Armour | 0x09 << 16 | 0x0A << 8; });
		equipMgr.newarray[0] = 1uL << 6 | 1uL << 7;
		Host h = Host.Run("equip");
		equipMgr m = (equipMgr)h.Manager;
		// The screen opens on slot 6, which clears its NEW mark only.
		Assert.Equal("【★E】剣", h.Text("itext1"));
		Assert.Equal("", h.Text("elist[0]/Text"));
		Assert.Equal("NEW", h.Text("elist[1]/Text"));

		h.Step("tap:7");
		Assert.Equal("【★D】鎧", h.Text("itext1"));
		Assert.Equal("売却額\n500円", h.Text("sellvalue"));
		Assert.Equal("ロック解除", h.Text("lockbtnt"));
		Assert.False(m.sellbutton.interactable);
		Assert.Same(m.UISprite[0], Row(h, 0).GetComponent<Image>().sprite);
		Assert.Same(m.UISprite[1], Row(h, 1).GetComponent<Image>().sprite);
		Assert.Equal("", h.Text("elist[1]/Text"));
		Assert.Equal(0uL, equipMgr.newarray[0]);
	}

	[Fact]
	public void PartyRowShortPressShowsTheCharacterAndLongPressOnALockedOneAsksToUnlock()
	{
		// ルーミア (3) unlocked, 大妖精 (4) only unlockable; the party holds 1, 2 and 42.
		Host h = Host.Run("party", "nowopenchar[3]=14", "nowcanopenchar[3]=30", "gotoparty");
		partyMgr m = (partyMgr)h.Manager;
		Assert.Equal("紅魔郷 RANK<b><color=#bf0000ff>1</color></b>", h.Text("plist[0]/detail"));
		Assert.Equal("紅魔郷【未開放】", h.Text("plist[1]/detail"));

		h.Step("tap:3");
		Assert.Equal("ルーミア", h.Text("charname1"));
		Assert.Equal("75(+0)", h.Text("mainparam1"));
		Assert.Equal("パーティ合流", h.Text("partybuttontext"));
		Assert.True(m.partybutton.interactable);
		Assert.Equal(new Color(1f, 0.5f, 0.5f), m.plist.transform.GetChild(0).GetComponent<Image>().color);

		h.Step("tap:4");
		Assert.Equal("大妖精", h.Text("charname1"));
		Assert.False(m.partybutton.interactable);
		Assert.Equal(new Vector3(0f, 2400f, 0f), m.ovl3.localPosition);

		h.Step("hold:4");
		Assert.Equal(new Vector3(0f, 0f, 0f), m.ovl3.localPosition);
		Assert.Equal("大妖精を開放します。", h.Text("detail"));
		Assert.Equal("<color=#ff0000ff>×10（不足）</color>", h.Text("cost"));
		Assert.False(m.okbutton.interactable);
	}

	[Fact]
	public void EquipmentRowsOutsideTheViewHideTheirImages()
	{
		Saved(f => { for (int i = 12; i < 28; i += 2) f.nowequipitem[i] = Sword | 0x02 << 16; });
		Host h = Host.Run("equip");
		// The viewport shows six rows of 100 from the top.
		bool Shown(int k) => Row(h, k).GetComponent<Image>().enabled;
		void AllThree(int k, bool on)
		{
			Assert.Equal(on, Shown(k));
			Assert.Equal(on, Row(h, k).Find("Image").GetComponent<Image>().enabled);
			Assert.Equal(on, Row(h, k).Find("lock").GetComponent<Image>().enabled);
		}
		for (int k = 0; k < 8; k++) AllThree(k, k < 6);

		h.Step("pelist.ScrollRect.verticalNormalizedPosition=0");
		for (int k = 0; k < 8; k++) AllThree(k, k >= 2);
	}

	// ---- issue 5: the tables, Pstatus and BuffArray as the screens show them ----

	[Fact]
	public void PartyStatsGrowWithTheRankAndAddBothEquippedItems()
	{
		// Level 8 allows rank 2 for 2 hearts. Slot 1 (霊夢: hp 90, attack 20, defence 16) holds a 剣
		// with 攻撃 lv2 (+10) and 体力 lv1 (+20), and a 盾 with 攻撃増加率 lv3 (+4%).
		Saved(f =>
		{
			f.nowlv(8, true);
			f.nowhart(2, true);
			f.nowequipitem[0] = Sword | 0x1A << 16 | 0x09 << 8;
			f.nowequipitem[1] = int.MinValue;    // a fourth option, 金額増加 lv1, in the low int's sign bit
			f.nowequipitem[2] = Shield | 0x9B << 16;
		});
		Host h = Host.Run("party");
		partyMgr m = (partyMgr)h.Manager;
		// Rank 1 at level 8: base x1.7, so hp 153, attack 34, defence 27.
		Assert.Equal("博麗霊夢", h.Text("charname1"));
		Assert.Equal("173(<color=#0000ffff>+20</color>)", h.Text("mainparam1"));
		Assert.Equal("58(<color=#0000ffff>+24</color>)", h.Text("mainparam2"));
		Assert.Equal("39(<color=#0000ffff>+12</color>)", h.Text("mainparam3"));
		Assert.Equal("100%(+0%)", h.Text("mainparam4"));
		Assert.True(m.skillbutton1.interactable);

		h.Step("showov3:0");
		h.Step("openok");
		// Rank 2: base x1.785, so hp 160, attack 35, defence 28.
		Assert.Equal("2", h.Text("charrank4"));
		Assert.Equal("180(<color=#0000ffff>+20</color>)", h.Text("mainparam1"));
		Assert.Equal("60(<color=#0000ffff>+25</color>)", h.Text("detailparam3"));
		Assert.Equal("40(<color=#0000ffff>+12</color>)", h.Text("detailparam4"));
		Assert.Equal("必要LV12", h.Text("skillbuttoncost1"));
		functions f2 = Loaded();
		Assert.Equal(0, f2.nowhart());
		Assert.Equal(2, f2.nowskilllv[1] >> 20);
	}

	[Fact]
	public void EquipmentDetailAndCompareShowTheOptions()
	{
		// Slot 0 (霊夢's left hand) wears a 鎧; slot 6 holds a 剣 with 攻撃 lv2, 体力 lv1 and
		// 装備入手率 lv2 (stored x100: 30 shows as 0.3), so rarity C.
		Saved(f => { f.nowequipitem[0] = Armour; f.nowequipitem[12] = Sword | 0x1A << 16 | 0x09 << 8 | 0x6A; });
		Host h = Host.Run("equip", "showov1");
		Assert.Equal("【★C】剣", h.Text("itext1"));
		Assert.Equal("攻撃＋12 【★攻撃＋10】\n【★体力＋20】【★装備入手率＋0.3】\n\n", h.Text("itext2"));
		Assert.Equal("売却額\n1000円", h.Text("sellvalue"));
		Assert.Equal("【★C】剣", h.Text("ov1itext1"));
		Assert.Equal("選択中の場所に装備", h.Text("eqbuttontext"));
		// Level 1 霊夢 with the 鎧: hp 130, attack 20, defence 24; with the 剣: 110, 42, 16.
		Assert.Equal("110(<color=#ff0000ff>-20</color>)", h.Text("detailparam1"));
		Assert.Equal("42(<color=#0000ffff>+22</color>)", h.Text("detailparam3"));
		Assert.Equal("16(<color=#ff0000ff>-8</color>)", h.Text("detailparam4"));
		Assert.Equal("0(+0)", h.Text("detailparam2"));
		Assert.Equal("売却額：1000円", h.Text("ov1sellvalue"));
	}

	[Fact]
	public void HeaderShowsTheExpPercentWithinTheLevel()
	{
		// Level 3 runs from exptable[2] to exptable[3]; the save is a quarter of the way.
		long start = GameMgr.exptable[2], next = GameMgr.exptable[3];
		Assert.True(next > start);
		Saved(f => { f.nowlv(3, true); f.nowexp(start + (next - start) / 4, true); });
		Host h = Host.Run("camp");
		Assert.Equal("3", h.Text("lvText"));
		Assert.Equal("25.000000%exp", h.Text("expText"));
		Assert.Equal(25f, GameObject.Find("Sliderexp").GetComponent<Slider>().value);
	}

	[Fact]
	public void StatusesPlacedBySetdataStopAndHideOnlyTheirTargets()
	{
		Pstatus[] p = new Pstatus[9];
		for (int i = 0; i < 9; i++)
		{
			p[i] = new Pstatus();
			p[i].setparam(i < 3 ? 1 : 3, 10, GameMgr.unitstatus, new int[63], new int[64], new int[9, 63], 0, 0, i, true, 1082368);
		}
		p[8].hp = 0;
		BuffArray b = new BuffArray();
		SkillMgr s = new SkillMgr();
		// Caster slot 0's skills: sleep on slot 4, freeze on slot 5, a seal of normal attacks on
		// slot 6, an expired freeze on slot 3, 無敵 on slot 7.
		b.setdata(1, 0, 240, 31, 0, 1, 0, 0, 0, (ushort)(256 >> 4));
		b.setdata(2, 0, 240, 30, 0, 1, 0, 0, 0, (ushort)(256 >> 5));
		b.setdata(3, 0, 240, 33, 0, 1, 0, 0, 0, (ushort)(256 >> 6));
		b.setdata(1, 1, 0, 30, 0, 1, 0, 0, 0, (ushort)(256 >> 3));
		b.setdata(4, 0, 240, 39, 0, 1, 0, 0, 0, (ushort)(256 >> 7));
		Assert.False(s.islive(p, 4, 1, b));
		Assert.False(s.islive(p, 5, 0, b));
		Assert.False(s.islive(p, 6, 0, b));
		Assert.True(s.islive(p, 6, 1, b));
		Assert.True(s.islive(p, 3, 1, b));
		Assert.True(s.islive(p, 7, 1, b));
		Assert.False(s.islive(p, 8, 1, b));

		// An attack (negative value) from slot 0 skips the invincible slot 7 and the dead slot 8;
		// mode 14 still counts slot 7, and a heal (positive value) still reaches it.
		Assert.Equal(0x3c, s.searchenemy(0, 2, p, b, -100));
		Assert.Equal(0x3e, s.searchenemy(0, 14, p, b, -100));
		Assert.Equal(0x3e, s.searchenemy(0, 2, p, b, 100));
		// ダメージ反転 (38) on slot 7 turns the attack's sign, so it is no longer hidden until the
		// 38 is taken off slot 7 again.
		b.setdata(0, 2, 240, 38, 0, 1, 0, 0, 0, (ushort)(256 >> 7));
		Assert.Equal(0x3e, s.searchenemy(0, 2, p, b, -100));
		b.removebuff(2, 0, (ushort)(256 >> 7), 0);
		Assert.Equal(0x3c, s.searchenemy(0, 2, p, b, -100));
	}

	// ---- job 13: the rewarded video ----

	[Fact]
	public void WatchedVideoGivesThreeHeartsOnTheSavedOnesOnce()
	{
		Saved(f => f.nowhart(4, true));
		Host h = Host.Run("GoogleMobileAdsDemoScript", "watchad");
		GoogleMobileAdsDemoScript m = (GoogleMobileAdsDemoScript)h.Manager;
		Assert.Equal("7", h.Text("hartText"));
		Assert.Equal(7, Loaded().nowhart());
		Assert.Equal("ハート３個プレゼント！", m.twmsg.text);
		Assert.Equal(new Vector3(0f, 0f, 0f), m.ovl7.localPosition);

		// The video was used up; without a new load, nothing more is paid.
		h.Step("watchad");
		Assert.Equal("7", h.Text("hartText"));
		Assert.Equal(7, Loaded().nowhart());
	}
}
