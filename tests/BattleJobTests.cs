// Jobs 9 (skill texts) and 11 (battle) of shared/JOBS.md, issues 6 and 7: the skill tables seen
// through the party screen and SkillMgr, and the fight GameMgr runs in scene Main, each reached
// through the example host as a user would, then the rules and branches they rest on.
using System;
using System.IO;
using System.Linq;
using Example;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class BattleJobTests : JobTest
{
	// Stage 0 at the difficulty given, started from stage select.
	static Host Battle(int difficulty, params string[] steps)
	{
		return Host.Run(new[] { "stageselect", "currentstage=0", "gamestart:" + difficulty }.Concat(steps).ToArray());
	}

	static void Until(Host h, Func<bool> done, int frames = 1200)
	{
		for (int i = 0; !done(); i++)
		{
			Assert.True(i < frames, "not reached in " + frames + " frames:\n" + h.Report());
			h.Step("frames:1");
		}
	}

	// 9 / issue 6: skill texts

	[Fact]
	public void PartyScreenDescribesTheSkillsOfANewCharacter()
	{
		Host h = Host.Run("party");
		Assert.Equal(GameMgr.charName[1, 0], h.Text("charname1"));
		Assert.Equal(new[] { "通常攻撃 Lv1", "第1スキル Lv1", "第2スキル Lv1", "第3スキル Lv0", "第4スキル Lv0" },
			Enumerable.Range(1, 5).Select(i => h.Text("skilldetailt" + i)));
		Assert.Equal("敵一体に100%のダメージを与える。", h.Text("skilldetail1"));
		Assert.Equal("敵全体に110%のダメージを与える。【クールタイム 9秒】", h.Text("skilldetail2"));
		Assert.Equal("味方全体の防御増加率を5秒間15%増やす。【クールタイム 12秒】", h.Text("skilldetail3"));
		Assert.Equal("このスキルはまだ開放していません。", h.Text("skilldetail4"));
		Assert.Equal("このスキルはまだ開放していません。", h.Text("skilldetail5"));
	}

	[Fact]
	public void LearnedSkillsShowTheirLevelsValuesAndThePassiveMark()
	{
		Saved(f => f.nowskilllv[1] = Skills(15, 3, 1, 2, 4));
		Host h = Host.Run("party");
		Assert.Equal("通常攻撃 Lv15", h.Text("skilldetailt1"));
		Assert.Equal("敵一体に170%のダメージを与える。", h.Text("skilldetail1"));
		Assert.Equal("敵全体に120%のダメージを与える。【クールタイム 9秒】", h.Text("skilldetail2"));
		Assert.Equal("第3スキル Lv2", h.Text("skilldetailt4"));
		Assert.Equal("敵一体に231%のダメージを与える。無敵状態を貫通する。【クールタイム 10秒】", h.Text("skilldetail4"));
		Assert.Equal("第4スキル Lv4", h.Text("skilldetailt5"));
		Assert.Equal("敵味方問わず" + GameMgr.charName[22, 0] + "がいた場合、自分の攻撃増加率を13%増やす。【パッシブ】", h.Text("skilldetail5"));
	}

	// 11 / issue 6: SkillMgr.skills as the battle calls it

	[Fact]
	public void SkillsHarmTheOtherSideHealUpToMaxHpAndPlaceBuffs()
	{
		Host h = Host.Run("Main");
		GameMgr gm = (GameMgr)h.Manager;
		Pstatus[] p = gm.pstat;
		SkillMgr sm = new SkillMgr();
		BuffArray barr = new BuffArray();
		foreach (Pstatus u in p) u.hp = u.mhp;
		int[] party = p.Take(3).Select(u => u.hp).ToArray();

		// Unit 1's first skill: all enemies, 110%.
		Assert.Equal(4, GameMgr.SkillID[1, 1]);
		sm.skills(4, 0, 0, p, barr, gm, 1);
		Assert.All(p.Skip(3).Where(u => u.id != 0), u => Assert.InRange(u.hp, 0, u.mhp - 1));
		Assert.Equal(party, p.Take(3).Select(u => u.hp));
		Assert.Equal(1080f, p[0].tick[1]);

		// Skill 3 heals the whole own side, never past max hp.
		int[] enemies = p.Skip(3).Select(u => u.hp).ToArray();
		p[1].hp = 1;
		p[2].hp = p[2].mhp - 1;
		sm.skills(3, 0, 0, p, barr, gm, 0);
		Assert.InRange(p[1].hp, 2, p[1].mhp - 1);
		Assert.Equal(p[2].mhp, p[2].hp);
		Assert.Equal(enemies, p.Skip(3).Select(u => u.hp));

		// Unit 1's second skill: the own side's defence +15% for 600/120 s.
		sm.skills(GameMgr.SkillID[1, 2], 0, 0, p, barr, gm, 2);
		BuffArray.Buff b = barr.buffskillstat[0, 2];
		Assert.Equal(20, b.tstat);
		Assert.Equal(15, b.tval);
		Assert.Equal(600f, b.tick);
		Assert.Equal(0x1c0, b.enemyid);
		Assert.Equal(1440f, p[0].tick[2]);
	}

	[Fact]
	public void Unit20RevivesAFallenAllyWithItsThirdSkill()
	{
		Saved(f => { f.nowparty(Party(20, 2, 42), true); f.nowskilllv[20] = Skills(10, 1, 1, 3, 0); });
		Host h = Battle(0, "frames:2");
		Pstatus[] p = ((GameMgr)h.Manager).pstat;
		Assert.Equal(157, GameMgr.SkillID[20, 3]);
		p[1].hp = 0;
		h.Step("frames:1");
		Assert.Equal(1, p[1].deathcount);
		Assert.Equal(0, p[1].hp);
		h.Step("frames:1");
		Assert.Equal(p[1].mhp * SkillMgr.skilldata[157, 2, 2] / 100 + 1, p[1].hp);
		Assert.Equal(32, SkillMgr.skilldata[157, 2, 2]);
		Assert.Equal(3600f, p[0].tick[3]);
	}

	[Fact]
	public void Skills150And151ChangeOneRunningCooldownAmongTheirTargets()
	{
		Saved(f => { f.nowparty(Party(8, 10, 42), true); f.nowskilllv[8] = Skills(1, 1, 1, 1, 0); });
		Host h = Battle(0);
		GameMgr gm = (GameMgr)h.Manager;
		Pstatus[] p = gm.pstat;
		SkillMgr sm = new SkillMgr();
		void Running() { foreach (Pstatus u in p) for (int b = 0; b < 5; b++) u.tick[b] = 500f; }
		int Mask(int from, int to) => Enumerable.Range(from, to - from).Where(i => p[i].id != 0).Sum(i => 256 >> i);
		int Changed() => p.Sum(u => u.tick.Count(t => t != 500f));
		for (int round = 0; round < 5; round++)
		{
			// 8's skill 150 on both allies ends one of their cooldowns.
			Running();
			sm.irregularskill(2, Mask(1, 3), 0, 150, p, new BuffArray(), gm, true);
			Assert.Equal(1, Changed());
			// 10's attack 151 on every enemy delays one of theirs.
			Running();
			sm.irregularskill(2, Mask(3, 9), 1, 151, p, new BuffArray(), gm, false);
			Assert.Equal(1, Changed());
		}
	}

	[Fact]
	public void AnEnemysHealStaysOnItsSideBesideUnit10()
	{
		Host h = Host.Run("Main");
		GameMgr gm = (GameMgr)h.Manager;
		Pstatus[] p = gm.pstat;
		// Unit 10 with its fourth skill turns only a single harmful skill on its own side around.
		p[4].id = 10;
		p[4].slv[4] = 1;
		foreach (Pstatus u in p) u.hp = u.id == 0 ? 0 : 1;
		new SkillMgr().skills(3, 0, 3, p, new BuffArray(), gm, 0);
		Assert.All(p.Take(3), u => Assert.Equal(1, u.hp));
		Assert.InRange(p[3].hp, 2, p[3].mhp);
	}

	// 11 / issue 7: the fight in scene Main

	[Fact]
	public void FirstWaveFallsWithRewardsAndTheNextWaveComes()
	{
		Saved(f => f.nowlv(14));
		Host h = Battle(0);
		GameMgr gm = (GameMgr)h.Manager;
		Assert.Equal("Main", h.Scene);
		Assert.Equal(new[] { 1, 2, 42 }, gm.pstat.Take(3).Select(u => u.id));
		Assert.All(gm.pstat.Take(3), u => Assert.Equal(15, u.lv));
		Assert.Equal(new[] { 3, 4, 0, 0, 0, 0 }, gm.pstat.Skip(3).Select(u => u.id));
		Assert.Equal(1, gm.pstat[3].lv);
		Until(h, () => gm.nowterms[1] > 0);
		Assert.Equal(2, gm.nowterms[1]);
		Assert.Equal(100 + 2 * 2 * 11, gm.nowexp());
		Assert.Equal(2 * 10, gm.nowmoney());
		Assert.Equal("20", h.Text("moneyText"));
		Assert.Equal(new[] { 4, 5, 2, 0, 0, 0 }, gm.pstat.Skip(3).Select(u => u.id));
		Assert.All(gm.pstat.Skip(3).Take(3), u => { Assert.Equal(1, u.lv); Assert.Equal(u.mhp, u.hp); });
		functions saved = Loaded();
		Assert.Equal(2, saved.nowterms[1]);
		Assert.Equal(20, saved.nowmoney());
	}

	[Fact]
	public void BuffsInForceRaiseStatsUntilTheyRunOut()
	{
		Host h = Battle(0);
		Pstatus[] p = ((GameMgr)h.Manager).pstat;
		int def = p[0].def;
		h.Step("frames:1");
		Assert.True(p[0].def > def, p[0].def + " <= " + def);
		h.Step("frames:310");
		Assert.Equal(def, p[0].def);
	}

	[Fact]
	public void EnemiesAppearingMeetUnit23sAttackThatCannotKill()
	{
		// At level 200 the attack is far above an enemy's hp, so it stops at 1 hp.
		Saved(f => { f.nowlv(199); f.nowparty(Party(23, 2, 42), true); f.nowskilllv[23] = Skills(15, 1, 1, 1, 1); });
		Host h = Battle(0);
		GameMgr gm = (GameMgr)h.Manager;
		Until(h, () => gm.nowterms[1] > 0);
		Assert.Equal(new[] { 4, 5, 2 }, gm.pstat.Skip(3).Take(3).Select(u => u.id));
		Assert.All(gm.pstat.Skip(3).Take(3), u => Assert.Equal(1, u.hp));
	}

	[Fact]
	public void DeathRulesReviveOrKeepAFallingUnit()
	{
		int all = Skills(15, 1, 1, 1, 1);
		Saved(f => { f.nowparty(Party(13, 21, 47), true); f.nowskilllv[13] = all; f.nowskilllv[21] = all; f.nowskilllv[47] = all; });
		Host h = Battle(0, "frames:2");
		Pstatus[] p = ((GameMgr)h.Manager).pstat;

		// 13 falls: it takes 10% of 21's max hp (at 13's skill 4 level 1) and comes back with it.
		int hp21 = p[1].hp;
		p[0].hp = 0;
		h.Step("frames:1");
		int taken = (int)(0.1f * p[1].mhp);
		Assert.Equal(1, p[0].deathcount);
		Assert.Equal(hp21 - taken, p[1].hp);
		Assert.Equal(p[0].mhp * (100 * taken / p[0].mhp) / 100 + 1, p[0].hp);

		// 47 falls while allies live: it stays at 1 hp.
		p[2].hp = 0;
		h.Step("frames:1");
		Assert.Equal(1, p[2].deathcount);
		Assert.Equal(1, p[2].hp);

		// 13 falls with 21: no one to take hp from, both stay down; 47 is still up.
		p[0].hp = 0;
		p[1].hp = 0;
		h.Step("frames:1");
		Assert.Equal(2, p[0].deathcount);
		Assert.Equal(0, p[0].hp);
		Assert.Equal(0, p[1].hp);
		Assert.Equal(1, p[2].hp);
		Assert.Equal(0, ((GameMgr)h.Manager).nowterms[0]);
	}

	[Fact]
	public void ClearingTheTopOpenDifficultyOpensTheNextOnce()
	{
		Saved(f => f.nowlv(99));
		Host h = Battle(0);
		GameMgr gm = (GameMgr)h.Manager;
		Until(h, () => gm.nowstageopen[1] != 0);
		Assert.Equal(1, gm.nowstageopen[1]);
		Assert.Equal(2 + 3 + 4, gm.nowterms[1]);
		Assert.Equal(new[] { 3, 4, 0, 0, 0, 0 }, gm.pstat.Skip(3).Select(u => u.id));
		Assert.Equal(1, Loaded().nowstageopen[1]);
		// A second EASY clear opens nothing more.
		Until(h, () => gm.nowterms[1] >= 18);
		Assert.Equal(1, gm.nowstageopen[1]);

		h.Step("gotostageselect");
		Assert.Equal("stageselect", h.Scene);
		Assert.Equal(stageselectMgr.stagename[1] + " Lv2～", h.Text("slist[0]/Text"));
		Assert.Equal(stageselectMgr.stagename[0] + " Lv1～", h.Text("slist[1]/Text"));
		h.Step("showov1:0");
		stageselectMgr s = (stageselectMgr)h.Manager;
		Assert.True(s.bu1.interactable);
		Assert.True(s.bu2.interactable);
		Assert.False(s.bu3.interactable);
	}

	// The first wave under an auto-sell level, from the same rolls each time; inventory pair 6
	// already holds an item.
	Host FirstWave(int autosell, string sub)
	{
		Application.dataPath = Path.Combine(dir, sub);
		equipMgr.newarray = new ulong[5];
		UnityEngine.Random.InitState(7);
		Saved(f => { f.nowlv(14); f.nowsoundvolume = (autosell << 20) + 30030; f.nowequipitem[12] = 16908288; });
		Host h = Battle(0);
		GameMgr gm = (GameMgr)h.Manager;
		Until(h, () => gm.nowterms[1] > 0);
		Assert.Equal(16908288, gm.nowequipitem[12]);
		return h;
	}

	[Fact]
	public void DropIsKeptWithItsNewMarkOrSoldAtTheAutoSellLevel()
	{
		Host h = FirstWave(0, "keep");
		GameMgr gm = (GameMgr)h.Manager;
		ulong code = ((ulong)gm.nowequipitem[14] << 32) + ((ulong)gm.nowequipitem[15] & 0xffffffff);
		Assert.NotEqual(0UL, code);
		Assert.Equal(0, gm.nowequipitem[16]);
		Assert.Equal(1UL << 7, equipMgr.newarray[0]);
		Assert.Equal(20, gm.nowmoney());
		int rare = equipMgr.getEquipitemrare(code);
		// The equip screen opens on row 0 (pair 6); the new item's row is marked.
		h.Step("gotoequip");
		Assert.Equal("", h.Text("elist[0]/Text"));
		Assert.Equal("NEW", h.Text("elist[1]/Text"));

		// At its rarity's own level the item is still kept; one level up, it is sold at once.
		gm = (GameMgr)FirstWave(rare, "same").Manager;
		Assert.Equal((int)(code >> 32), gm.nowequipitem[14]);
		Assert.Equal(20, gm.nowmoney());
		gm = (GameMgr)FirstWave(rare + 1, "sell").Manager;
		Assert.All(gm.nowequipitem.Skip(14).Take(454), v => Assert.Equal(0, v));
		Assert.Equal(0UL, equipMgr.newarray[0]);
		Assert.Equal(20 + equipMgr.itemvalue[rare], gm.nowmoney());
		Assert.Equal(20 + equipMgr.itemvalue[rare], Loaded().nowmoney());
	}

	[Fact]
	public void WipedPartyIsCountedAndTheWaveStartsAgain()
	{
		Host h = Battle(4);
		GameMgr gm = (GameMgr)h.Manager;
		int[] wave0 = gm.pstat.Skip(3).Select(u => u.id).ToArray();
		Assert.Equal(81, gm.pstat[3].lv);
		Until(h, () => gm.nowterms[0] > 0, 600);
		Assert.Equal(1, gm.nowterms[0]);
		Assert.Equal(0, gm.nowterms[1]);
		Assert.All(gm.pstat.Take(3), u => { Assert.Equal(u.mhp, u.hp); Assert.Equal(0, u.deathcount); });
		Assert.Equal(wave0, gm.pstat.Skip(3).Select(u => u.id));
		Assert.All(gm.pstat.Skip(3).Where(u => u.id != 0), u => Assert.Equal(u.mhp, u.hp));
		Assert.Equal(1, Loaded().nowterms[0]);
	}

	[Fact]
	public void GoalsReachedInBattleEarnTheirTrophies()
	{
		// Level 10 reaches the first three level goals; the others stay hints.
		Host h = Host.Run("stageselect", "nowlv:9", "save", "gamestart:0", "frames:61", "gototrophy");
		Assert.Equal("3/226", h.Text("tcount"));
		Assert.Equal("No3.レベル10達成", h.Text("tlist[2]/title"));
		Assert.StartsWith("レベル15達成(10/15)", h.Text("nexthint"));
	}
}
