// The actions of jobs 8, 9 and 10 of shared/JOBS.md that the other tests leave out: the
// full-inventory notice on stage select; join/leave, unlock, upgrades, the quick toggle and my-sets
// on the party screen; lock, sales, sorts, equip/unequip/swap, power-up and my-sets on the
// equipment screen. Each runs through the example host, then reads the screen and the save.
using System.Linq;
using Example;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ActionJobTests : JobTest
{
	static readonly Vector3 Shown = new Vector3(0f, 0f, 0f);

	// An item code's high int: the id at bits 24-30, option bytes 0-2 (type*8+level) below it.
	static int Item(int id, params int[] ops)
	{
		int code = id << 24;
		for (int i = 0; i < ops.Length; i++) code |= ops[i] << (16 - 8 * i);
		return code;
	}

	static int Opt(int type, int level) => type * 8 + level;




	// The equipment rows as shown (each row's item id, by its sprite; its NEW text) and as saved.
	static int[] RowIds(Host h) => Enumerable.Range(0, ((equipMgr)h.Manager).elist.transform.childCount)
		.Select(k => System.Array.IndexOf(((equipMgr)h.Manager).ItemSprite, Row(h, k).Find("Image").GetComponent<Image>().sprite)).ToArray();

	static string[] RowNew(Host h) => Enumerable.Range(0, ((equipMgr)h.Manager).elist.transform.childCount).Select(k => h.Text("elist[" + k + "]/Text")).ToArray();

	static int[] SavedIds(int count) => Loaded().nowequipitem.Skip(12).Where((v, k) => k % 2 == 0).Take(count).Select(v => (int)((uint)v >> 24 & 127)).ToArray();

	static int[] Enemies(GameMgr gm) => gm.pstat.Skip(3).Select(u => u.id).ToArray();

	static int[] Wave(int stage, int difficulty) => Enumerable.Range(0, 6).Select(k => GameMgr.EnemyTable[stage, difficulty, 0, k]).ToArray();

	// ---- job 8: the full-inventory notice ----

	[Fact]
	public void FullInventoryStopsBothStartsUntilItHoldsFewerThan200()
	{
		Saved(f => { for (int k = 0; k < 200; k++) f.nowequipitem[12 + 2 * k] = Item(1, Opt(3, 0)); });
		GameMgr.selectstage = 2;
		GameMgr.selectstagelv = 1;
		GameMgr.selectstagebaselv = 3;
		Host h = Host.Run("stageselect", "gamestart:0");
		stageselectMgr m = (stageselectMgr)h.Manager;
		Assert.Equal("stageselect", h.Scene);
		Assert.Equal(Shown, m.ovl2.localPosition);
		Assert.Equal(2, GameMgr.selectstage);
		h.Step("hideov2");
		h.Step("quickgamestart");
		Assert.Equal("stageselect", h.Scene);
		Assert.Equal(Shown, m.ovl2.localPosition);

		// One sold: 199. Quick start fights the stored stage at its stored base level.
		Saved(f => f.nowequipitem[12] = 0);
		h = Host.Run("stageselect", "quickgamestart");
		Assert.Equal("Main", h.Scene);
		GameMgr gm = (GameMgr)h.Manager;
		Assert.Equal(Wave(2, 1), Enemies(gm));
		Assert.Equal(3 + (int)Pstatus.rs[1, 0], gm.pstat[3].lv);

		h = Host.Run("stageselect", "gamestart:3");
		Assert.Equal("Main", h.Scene);
		Assert.Equal(0, GameMgr.selectstage);
		Assert.Equal(3, GameMgr.selectstagelv);
		Assert.Equal(Wave(0, 3), Enemies((GameMgr)h.Manager));
	}

	// ---- job 9: the party screen ----

	[Fact]
	public void MembersLeaveUntilOneIsLeftAndAnotherJoinsTheSlotChosen()
	{
		Saved(f => f.nowopenchar[3] = 14);    // 霊夢, 魔理沙 and ルーミア unlocked; 42 in the third slot
		Host h = Host.Run("party", "setparty");
		partyMgr m = (partyMgr)h.Manager;
		Assert.Equal(Party(0, 2, 42), Loaded().nowparty());
		Assert.Equal("博麗霊夢", h.Text("plist[0]/name"));
		Assert.Equal("ルーミア", h.Text("plist[1]/name"));
		Assert.False(m.partybutton.interactable);

		h.Step("tap:1");
		h.Step("setparty");
		Assert.Equal(Party(0, 0, 42), Loaded().nowparty());
		// The last member stays: the party never becomes empty.
		h.Step("tap:2");
		h.Step("setparty");
		Assert.Equal(Party(0, 0, 42), m.nowparty());
		Assert.Equal(Party(0, 0, 42), Loaded().nowparty());
		Assert.Equal("ルーミア", h.Text("plist[2]/name"));

		// ルーミア (row 2) joins: the slot picker opens, and slot 1 (the middle) takes her.
		h.Step("tap:5");
		Assert.Equal("パーティ合流", h.Text("partybuttontext"));
		h.Step("setparty");
		Assert.Equal(Shown, m.ovl4.localPosition);
		Assert.Equal(Party(0, 0, 42), Loaded().nowparty());
		h.Step("changeparty:1");
		Assert.Equal(new Vector3(0f, 3200f, 0f), m.ovl4.localPosition);
		Assert.Equal(Party(0, 3, 42), Loaded().nowparty());
		Assert.Equal("パーティ解除", h.Text("partybuttontext"));
		Assert.Equal("ルーミア", h.Text("charname1"));
		Assert.Equal(2, m.plist.transform.childCount);
	}

	[Fact]
	public void UnlockTakesTenHeartsOnlyWhenThereAreTen()
	{
		// 大妖精 (4) can be unlocked; hers is the only list row.
		Saved(f => { f.nowcanopenchar[3] = 6 | 1 << 4; f.nowhart(9, true); });
		Host h = Host.Run("party", "hold:3", "openok");
		partyMgr m = (partyMgr)h.Manager;
		Assert.Equal(Shown, m.ovl3.localPosition);
		Assert.Equal("9", h.Text("hartText"));
		Assert.Equal("紅魔郷【未開放】", h.Text("plist[0]/detail"));
		Assert.Equal(6, Loaded().nowopenchar[3]);

		Saved(f => f.nowhart(10, true));
		h = Host.Run("party", "hold:3");
		m = (partyMgr)h.Manager;
		Assert.Equal("×10", h.Text("cost"));
		Assert.True(m.okbutton.interactable);
		h.Step("openok");
		Assert.Equal("0", h.Text("hartText"));
		Assert.Equal(new Vector3(0f, 2400f, 0f), m.ovl3.localPosition);
		Assert.Equal("紅魔郷 RANK<b><color=#bf0000ff>1</color></b>", h.Text("plist[0]/detail"));
		Assert.True(m.partybutton.interactable);
		functions f2 = Loaded();
		Assert.Equal(0, f2.nowhart());
		Assert.Equal(6 | 1 << 4, f2.nowopenchar[3]);
	}

	[Fact]
	public void UpgradesCostHeartsRankTenGrantsSkillThreeAndTheToggleSkipsTheDialog()
	{
		Saved(f => { f.nowlv(44, true); f.nowhart(40, true); f.nowskilllv[1] = Skills(9, 2, 1, 0, 0); });
		Host h = Host.Run("party", "showov3:1");
		partyMgr m = (partyMgr)h.Manager;
		Assert.Equal("博麗霊夢の第1スキルの\nレベルを3にアップします。", h.Text("detail"));
		Assert.Equal("×3", h.Text("cost"));
		h.Step("openok");
		Assert.Equal("37", h.Text("hartText"));
		Assert.Equal("第1スキル Lv3", h.Text("skilldetailt2"));
		Assert.Equal("3→4(cost4)", h.Text("skillbuttoncost2"));

		// Rank 9 to 10 for 10 hearts opens skill 3 at level 1.
		h.Step("showov3:0");
		Assert.Equal("博麗霊夢の\nランクを10にアップします。", h.Text("detail"));
		h.Step("openok");
		Assert.Equal("第3スキル Lv1", h.Text("skilldetailt4"));
		Assert.True(m.skillbutton4.interactable);
		Assert.Equal("1→2(cost6)", h.Text("skillbuttoncost4"));
		Assert.Equal(Skills(10, 3, 1, 1, 0), Loaded().nowskilllv[1]);
		Assert.Equal(27, Loaded().nowhart());

		// With the toggle on, each upgrade is applied at once; rank 11 leaves skill 3 as it is.
		h.Step("togglecheck.isOn=true");
		h.Step("clicktoggle");
		h.Step("showov3:3");
		h.Step("showov3:0");
		Assert.Equal(new Vector3(0f, 2400f, 0f), m.ovl3.localPosition);
		Assert.Equal("10", h.Text("hartText"));
		Assert.Equal(Skills(11, 3, 1, 2, 0), Loaded().nowskilllv[1]);
		Assert.Equal(10, Loaded().nowhart());
	}

	[Fact]
	public void PartyMySetRestoresMembersAndEquipmentOrGivesTheNotice()
	{
		int a = Item(1, Opt(3, 1)), b = Item(5, Opt(4, 1)), c = Item(6, Opt(1, 1)), d = Item(7, Opt(1, 0));
		Saved(f => { f.nowequipitem[0] = a; f.nowequipitem[1] = 11; f.nowequipitem[6] = b; f.nowequipitem[12] = c; });
		Host h = Host.Run("party", "showov5");
		partyMgr m = (partyMgr)h.Manager;
		Assert.False(m.charsetbutton1.interactable);
		h.Step("setmyset:0");
		Assert.Equal("現在のメンバー・装備を\nマイセット登録しました！", h.Text("ov6text"));
		Assert.True(m.charsetbutton1.interactable);
		Assert.False(m.charsetbutton2.interactable);

		// Later: ルーミア leads, the armour is worn where the sword was, and the sword is locked.
		Saved(f => { f.nowparty(Party(3, 2, 42), true); f.nowequipitem[0] = c; f.nowequipitem[1] = 0; f.nowequipitem[12] = a | Lock; f.nowequipitem[13] = 11; });
		h = Host.Run("party", "showov5", "getmyset:0");
		m = (partyMgr)h.Manager;
		Assert.Equal("マイセットのメンバー・装備を\n適用しました！", h.Text("ov6text"));
		Assert.Equal("博麗霊夢", h.Text("charname1"));
		Assert.Equal(new Vector3(0f, 4000f, 0f), m.ovl5.localPosition);
		functions f2 = Loaded();
		Assert.Equal(Party(1, 2, 42), f2.nowparty());
		Assert.Equal(new[] { a | Lock, 11, 0, 0, 0, 0, b, 0 }, f2.nowequipitem.Take(8));
		Assert.Equal(new[] { c, 0 }, f2.nowequipitem.Skip(12).Take(2));

		// The shield was sold and another item worn in its place: that one goes to the bag.
		Saved(f => f.nowequipitem[6] = d);
		h = Host.Run("party", "getmyset:0");
		Assert.Equal("一部のアイテムは存在しないため\n適用されませんでした。", h.Text("ov6text"));
		f2 = Loaded();
		Assert.Equal(0, f2.nowequipitem[6]);
		Assert.Equal(d, f2.nowequipitem[14]);
		Assert.Equal(a | Lock, f2.nowequipitem[0]);
	}

	// ---- job 10: the equipment screen ----

	[Fact]
	public void LockedItemIsNotSoldAndSalesPayByRarity()
	{
		int a = Item(1, Opt(3, 0)), b = Item(5, Opt(4, 0), Opt(1, 0)), c = Item(6, Opt(1, 0), Opt(1, 0), Opt(1, 0));
		Saved(f => { f.nowequipitem[12] = a; f.nowequipitem[14] = b; f.nowequipitem[16] = c; f.nowmoney(5, true); });
		Host h = Host.Run("equip", "togglelock");
		equipMgr m = (equipMgr)h.Manager;
		Assert.Equal(a | Lock, Loaded().nowequipitem[12]);
		Assert.Same(m.UISprite[3], Row(h, 0).Find("lock").GetComponent<Image>().sprite);
		Assert.Same(m.UISprite[2], Row(h, 1).Find("lock").GetComponent<Image>().sprite);
		Assert.Equal("ロック解除", h.Text("lockbtnt"));
		Assert.False(m.sellbutton.interactable);

		// With the confirm: the shield (★D) for 500; the armour moves up and stays selected.
		h.Step("tap:7");
		h.Step("showov3");
		Assert.Equal(Shown, m.ovl3.localPosition);
		Assert.Equal("【★D】盾", h.Text("ov3name"));
		Assert.Equal("　500\nで売却します。", h.Text("ov3detail"));
		Assert.Equal("5", h.Text("moneyText"));
		h.Step("sellitem:false");
		Assert.Equal("505", h.Text("moneyText"));
		Assert.Equal(new Vector3(0f, 2400f, 0f), m.ovl3.localPosition);
		Assert.Equal(new[] { 1, 6 }, RowIds(h));
		Assert.Equal("【★C】鎧", h.Text("itext1"));
		Assert.Equal(new[] { a | Lock, 0, c, 0, 0 }, Loaded().nowequipitem.Skip(12).Take(5));

		// Without it: the armour (★C) for 1000 at once; the selection steps back to the sword.
		h.Step("togglesellcheck");
		Assert.Equal("売却時確認OFF", h.Text("sellcheckt"));
		h.Step("showov3");
		Assert.Equal("1505", h.Text("moneyText"));
		Assert.Equal(new[] { 1 }, RowIds(h));
		Assert.Equal("【★E】剣", h.Text("itext1"));

		// The locked sword is refused.
		h.Step("showov3");
		Assert.Equal("　---\nロック中のため売却不可。", h.Text("overlay3/inner/detail"));
		functions f2 = Loaded();
		Assert.Equal(1505, f2.nowmoney());
		Assert.Equal(new[] { a | Lock, 0, 0 }, f2.nowequipitem.Skip(12).Take(3));
	}

	[Fact]
	public void BulkSellTakesOneRarityExceptLockedItems()
	{
		int e1 = Item(1, Opt(3, 0)), e2 = Item(2, Opt(3, 0)), e3 = Item(3, Opt(3, 0));
		int d1 = Item(5, Opt(4, 0), Opt(1, 0)), c1 = Item(6, Opt(1, 0), Opt(1, 0), Opt(1, 0));
		Saved(f => { int[] all = { e1, e2 | Lock, d1, c1 | Lock, e3 }; for (int k = 0; k < 5; k++) f.nowequipitem[12 + 2 * k] = all[k]; });
		equipMgr.newarray[0] = 1uL << 8 | 1uL << 10;
		Host h = Host.Run("equip", "showov4");
		equipMgr m = (equipMgr)h.Manager;
		Assert.Equal(new[] { false, true, true, false, false, false, false, false }, m.ov4sellbutton.Take(8).Select(b => b.interactable));
		h.Step("showov5:1");
		Assert.Equal("【★E】装備一括売却", h.Text("ov5nametext"));
		Assert.Equal("2個の【★E】装備をまとめて\n　400で売却します。", h.Text("ov5detailtext"));

		h.Step("sellitem:true");
		Assert.Equal("400", h.Text("moneyText"));
		Assert.Equal(new Vector3(0f, 4000f, 0f), m.ovl5.localPosition);
		Assert.Equal(new[] { 2, 5, 6 }, RowIds(h));
		Assert.Equal(new[] { "", "NEW", "" }, RowNew(h));
		Assert.Equal(1uL << 7, equipMgr.newarray[0]);
		functions f2 = Loaded();
		Assert.Equal(400, f2.nowmoney());
		Assert.Equal(new[] { e2 | Lock, 0, d1, 0, c1 | Lock, 0, 0 }, f2.nowequipitem.Skip(12).Take(7));
	}

	[Fact]
	public void SortingAFullBagKeepsEveryItem()
	{
		Saved(f => { for (int k = 0; k < 228; k++) f.nowequipitem[12 + 2 * k] = Item(1 + k % 12, Opt(1 + k / 12, 1)); });
		Host.Run("equip", "itemsort:25");
		int[] bag = Loaded().nowequipitem.Skip(12).Take(456).Where((v, k) => k % 2 == 0).ToArray();
		Assert.Equal(228, bag.Distinct().Count(v => v != 0));
	}

	[Fact]
	public void SortsReorderRowsAndSaveWithTheirNewMarks()
	{
		// 弓 ★C attack 6; locked 盾 ★E attack 0; 剣 ★D attack 18; 槍 ★E attack 23; 靴 ★E attack 0.
		int bow = Item(3, Opt(1, 0), Opt(1, 0), Opt(1, 0)), shield = Item(5, Opt(1, 0)) | Lock;
		int sword = Item(1, Opt(3, 1), Opt(1, 0)), spear = Item(2, Opt(3, 3)), boots = Item(8, Opt(1, 0));
		Saved(f => { int[] all = { bow, shield, sword, spear, boots }; for (int k = 0; k < 5; k++) f.nowequipitem[12 + 2 * k] = all[k]; });
		equipMgr.newarray[0] = 7uL << 8;      // the last three are NEW
		Host h = Host.Run("equip");
		equipMgr m = (equipMgr)h.Manager;

		// Each sort selects the first row, which clears that row's NEW mark.
		h.Step("itemsort:27");
		Assert.Equal("NEW", h.Text("sortbutton/Text"));
		Assert.Equal(new[] { 1, 2, 8, 3, 5 }, RowIds(h));
		Assert.Equal(new[] { "", "NEW", "NEW", "", "" }, RowNew(h));

		h.Step("itemsort:3");
		Assert.Equal("攻撃順", h.Text("sortbutton/Text"));
		Assert.Equal(new[] { 2, 1, 3, 8, 5 }, RowIds(h));
		Assert.Equal(new[] { 2, 1, 3, 8, 5 }, SavedIds(5));
		Assert.Equal(new[] { "", "", "", "NEW", "" }, RowNew(h));

		h.Step("itemsort:26");
		Assert.Equal("ロック", h.Text("sortbutton/Text"));
		Assert.Equal(new[] { 5, 2, 1, 3, 8 }, RowIds(h));
		Assert.Same(m.UISprite[3], Row(h, 0).Find("lock").GetComponent<Image>().sprite);
		Assert.Equal(new[] { "", "", "", "", "NEW" }, RowNew(h));

		h.Step("itemsort:23");
		Assert.Equal("レアランク順", h.Text("sortbutton/Text"));
		Assert.Equal(new[] { 3, 1, 5, 2, 8 }, RowIds(h));
		Assert.Equal(new[] { "", "", "", "", "NEW" }, RowNew(h));
		Assert.Equal(new[] { bow, 0, sword, 0, shield, 0, spear, 0, boots, 0 }, Loaded().nowequipitem.Skip(12).Take(10));
	}

	[Fact]
	public void ItemIsEquippedUnequippedAndSwappedWithTheWornOne()
	{
		int armour = Item(6, Opt(1, 0)), sword = Item(1, Opt(3, 0)), shield = Item(5, Opt(4, 0));
		Saved(f => { f.nowequipitem[2] = armour; f.nowequipitem[12] = sword; f.nowequipitem[14] = shield; });
		// The sword (row 0) to 霊夢's left hand, which is empty.
		Host h = Host.Run("equip", "showov1", "selectchange:0", "equipitem");
		equipMgr m = (equipMgr)h.Manager;
		Assert.Equal(new[] { sword, 0, armour, 0 }, Loaded().nowequipitem.Take(4));
		Assert.Equal(new[] { shield, 0, 0 }, Loaded().nowequipitem.Skip(12).Take(3));
		Assert.Same(m.ItemSprite[1], m.equipimg1.sprite);
		Assert.Equal("装備を解除する", h.Text("eqbuttontext"));

		// Again on the same slot: back to the bag.
		h.Step("equipitem");
		Assert.Equal(0, Loaded().nowequipitem[0]);
		Assert.Equal(new[] { 5, 1 }, RowIds(h));
		Assert.Equal("【★E】剣", h.Text("itext1"));
		Assert.Equal("選択中の場所に装備", h.Text("eqbuttontext"));

		// To the right hand, which holds the armour: the two change places.
		h.Step("selectchange:1");
		h.Step("equipitem");
		Assert.Equal(new[] { 0, 0, sword, 0 }, Loaded().nowequipitem.Take(4));
		Assert.Equal(new[] { shield, 0, armour, 0 }, Loaded().nowequipitem.Skip(12).Take(4));
		Assert.Same(m.ItemSprite[1], m.equipimg2.sprite);
		Assert.Equal("装備を解除する", h.Text("eqbuttontext"));
	}

	[Fact]
	public void WornItemStaysOnWhenTheBagIsFull()
	{
		int sword = Item(1, Opt(3, 0)), shield = Item(5, Opt(4, 0));
		Saved(f => { f.nowequipitem[0] = sword; for (int k = 0; k < 228; k++) f.nowequipitem[12 + 2 * k] = shield; });
		Host h = Host.Run("equip", "selecteq:0", "showov1", "selectchange:0", "equipitem");
		equipMgr m = (equipMgr)h.Manager;
		Assert.Equal(sword, m.nowequipitem[0]);
		Assert.Equal(228, m.nowequipitem.Skip(12).Take(456).Count(v => v == shield));
		Assert.Equal("装備を解除する", h.Text("eqbuttontext"));
	}

	[Fact]
	public void PowerUpRaisesTheLowestOptionForSumSquaredTimesTheRarityCost()
	{
		// ★C 剣: 攻撃 lv2, 体力 lv1, 装備入手率 lv2 (sum 5: 25 x 10000); ★E 盾 with 防御 at its cap of 4.
		int sword = Item(1, Opt(3, 2), Opt(1, 1), Opt(13, 2)), shield = Item(5, Opt(4, 4));
		Saved(f => { f.nowequipitem[12] = sword; f.nowequipitem[14] = shield; f.nowmoney(249999, true); });
		Host h = Host.Run("equip", "showov1");
		equipMgr m = (equipMgr)h.Manager;
		Assert.Equal("<color=#ff0000ff>必要材料不足です。</color>", h.Text("ov6matt"));
		Assert.Equal("x250000", h.Text("ov6matm"));
		Assert.Equal("x0", h.Text("ov6math"));
		Assert.False(m.ov6pupsubmit.interactable);

		h.Step("nowmoney:1");
		h.Step("showov1");
		Assert.Equal("必要材料", h.Text("ov6matt"));
		Assert.True(m.ov6pupsubmit.interactable);
		Assert.Contains("<color=#0000ffff>【★体力＋40】</color>", h.Text("ov7aopt"));
		h.Step("eqpowerup");
		Assert.Equal(Shown, m.ovl7.localPosition);
		Assert.Equal("0", h.Text("moneyText"));
		functions f2 = Loaded();
		Assert.Equal(Item(1, Opt(3, 2), Opt(1, 2), Opt(13, 2)), f2.nowequipitem[12]);
		Assert.Equal(0, f2.nowmoney());
		// Closing the result shows the next step: sum 6.
		h.Step("hideov7");
		Assert.Equal("x360000", h.Text("ov6matm"));

		h.Step("hideov1");
		h.Step("tap:7");
		h.Step("showov1");
		Assert.Equal("強化上限に達しました。", h.Text("ov6matt"));
		Assert.Equal("x ---", h.Text("ov6matm"));
		Assert.False(m.ov6pupsubmit.interactable);
	}

	[Fact]
	public void EquipMySetMatchesLockedItemsAndGivesTheNoticeForSoldOnes()
	{
		int sword = Item(1, Opt(3, 0)), shield = Item(5, Opt(4, 0)), armour = Item(6, Opt(1, 0));
		Saved(f => { f.nowequipitem[0] = sword; f.nowequipitem[1] = 77; f.nowequipitem[6] = shield; f.nowequipitem[12] = armour; });
		Host h = Host.Run("equip", "setmyset:0");
		equipMgr m = (equipMgr)h.Manager;
		Assert.Equal("現在のメンバー・装備を\nマイセット登録しました！", h.Text("ov9text"));
		Assert.True(m.charsetbutton1.interactable);
		Assert.Equal(Party(1, 2, 42), Loaded().nowequipitem[474]);

		// The armour replaces the sword, the sword is locked in the bag, another party is set.
		foreach (string s in new[] { "showov1", "selectchange:0", "equipitem", "hideov1", "tap:6", "togglelock", "nowparty:197121,true", "showov8", "getmyset:0" }) h.Step(s);
		Assert.Equal("マイセットのメンバー・装備を\n適用しました！", h.Text("ov9text"));
		Assert.Equal("博麗霊夢", h.Text("charname1"));
		Assert.Equal(new Vector3(0f, 6400f, 0f), m.ovl8.localPosition);
		functions f2 = Loaded();
		Assert.Equal(Party(1, 2, 42), f2.nowparty());
		Assert.Equal(new[] { sword | Lock, 77, 0, 0, 0, 0, shield, 0 }, f2.nowequipitem.Take(8));
		Assert.Equal(new[] { armour, 0, 0 }, f2.nowequipitem.Skip(12).Take(3));

		// The worn shield is sold; loading the set again says one item is missing.
		foreach (string s in new[] { "selecteq:3", "togglesellcheck", "showov3", "getmyset:0" }) h.Step(s);
		Assert.Equal("一部のアイテムは存在しないため\n適用されませんでした。", h.Text("ov9text"));
		f2 = Loaded();
		Assert.Equal(0, f2.nowequipitem[6]);
		Assert.Equal(sword | Lock, f2.nowequipitem[0]);
		Assert.Equal(new[] { armour, 0 }, f2.nowequipitem.Skip(12).Take(2));
	}
}
