// The screen jobs of shared/JOBS.md, each run through the example host as a user would, then the
// rules and branches each rests on.
using System;
using System.IO;
using System.Linq;
using Example;
using GoogleMobileAds.Api;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Each test starts from the fresh data folder and reset statics of JobTest's constructor, drives
/// the host through steps, then checks screen texts, manager fields and the save read back by
/// Loaded.
/// </summary>
public class ScreenJobTests : JobTest
{
	// 1 save/load

	[Fact]
	public void ProgressSavedOnOneScreenLoadsOnTheNext()
	{
		// 0x1_FFFF_FFFF: the low half is -1 as an int and must not spill into the high half.
		Host h = Host.Run("camp", "nowmoney:8589934591", "nowhart:7", "nowlv:4", "nowparty:197121,true",
			"nowequipitem[12]=16908288", "nowequipitem[13]=-5", "gotoCamp");
		// The host opens Title first; gotoCamp then loads camp again, so the values checked below
		// came through a save and a fresh load.
		Assert.Equal(new[] { "Title", "camp", "camp" }, h.Loaded);
		Assert.Equal("8589934591", h.Text("moneyText"));
		Assert.Equal("7", h.Text("hartText"));
		// Shows 5, not 4: the one-argument level step moves from the fresh save's level 1, while
		// the forms with true elsewhere set a value outright.
		Assert.Equal("5", h.Text("lvText"));
		functions m = (functions)h.Manager;
		// 197121 is 3 << 16 | 2 << 8 | 1, so units 3, 2 and 1 in slots 1, 2 and 3.
		Assert.Equal(197121, m.nowparty());
		Assert.Equal(16908288, m.nowequipitem[12]);
		// A negative low int must come back unchanged; this pairs with the money check above,
		// whose low half is also all ones.
		Assert.Equal(-5, m.nowequipitem[13]);
	}

	[Fact]
	public void SaveWithAlteredChecksumLoadsAsFresh()
	{
		Saved(f => { f.nowmoney(5000, true); f.nowlv(9, true); });
		int[] data = PlayerPrefsX.GetIntArray("systemdata");
		// Flipping one bit of this stored entry must make the load reject the save, so camp shows
		// the fresh money 0 and level 1.
		data[674] ^= 1;
		PlayerPrefsX.SetIntArray("systemdata", data);
		// Writes the altered array out before the host reads it.
		PlayerPrefs.Save();
		Host h = Host.Run("camp");
		Assert.Equal("0", h.Text("moneyText"));
		Assert.Equal("1", h.Text("lvText"));
		Assert.Equal(0, Loaded().nowmoney());
	}

	[Fact]
	public void SaveResetGoesBackToTitleWithFreshSave()
	{
		Saved(f => f.nowmoney(5000, true));
		Host h = Host.Run("camp", "savereset");
		Assert.Equal("Title", h.Scene);
		Assert.Equal(0, ((functions)h.Manager).nowmoney());
		Assert.Equal(0, Loaded().nowmoney());
	}

	// 3 scene changes

	[Fact]
	public void GotoSavesThenLoadsItsScene()
	{
		// gotoconfig saves before it loads config, so the 9 hearts set on camp appear there.
		Host h = Host.Run("camp", "nowhart:9", "gotoconfig");
		Assert.Equal("config", h.Scene);
		Assert.Equal("9", h.Text("hartText"));
	}

	[Fact]
	public void PartySlotButtonPreselectsItsSlot()
	{
		Host h = Host.Run("camp", "gotopartyat1");
		partyMgr m = (partyMgr)h.Manager;
		Assert.Equal("party", h.Scene);
		// nowparty() >> 8 & 255 is slot 2's unit; gotopartyat1 shows it, tints only charwaku2 and
		// leaves selectchar at 0.
		Assert.Equal(GameMgr.charName[m.nowparty() >> 8 & 255, 0], h.Text("charname1"));
		Assert.Equal(0.5f, m.charwaku2.color.g);
		Assert.Equal(1f, m.charwaku1.color.g);
		Assert.Equal(0, partyMgr.selectchar);
	}

	// 4 Title

	[Fact]
	public void TitlePlaysTheMusicAtTheSavedVolume()
	{
		// The packed volume: auto-sell level above bit 20, then BGM * 1000 + SE, here 80 and 55;
		// the music plays at 80 / 100.
		Saved(f => f.nowsoundvolume = (2 << 20) + 80055);
		Host h = Host.Run();
		Assert.Equal("Title", h.Scene);
		Assert.Equal("MainSound", functions.msound.gameObject.name);
		Assert.True(functions.msound.isPlaying);
		Assert.True(functions.msound.gameObject.keepOnLoad);
		Assert.Equal(0.8f, functions.msound.volume, 4);
	}

	// 5 config

	[Fact]
	public void VolumeSaveAppliesTheBgmChangeAndSavesOnlyIt()
	{
		Saved(f => f.nowsoundvolume = (2 << 20) + 30055);
		Host h = Host.Run("config", "bgmslider.value=80", "changevaluebgm");
		configMgr m = (configMgr)h.Manager;
		AudioSource music = functions.msound;
		Assert.Equal(new[] { "Title", "config" }, h.Loaded);
		// Moving the slider only changes the label and enables the button; the playing volume
		// stays at the saved 30 until volumesave.
		Assert.Equal(0.3f, music.volume, 4);
		Assert.Equal("80%", h.Text("bgmtext"));
		Assert.True(m.button.interactable);
		h.Step("volumesave");
		Assert.Same(music, functions.msound);
		Assert.Single(GameObject.all, g => g.name == "MainSound");
		Assert.Equal(0.8f, music.volume, 4);
		Assert.False(m.button.interactable);
		// Only the BGM part changed: auto-sell 2 and SE 55 are kept.
		Assert.Equal((2 << 20) + 80055, Loaded().nowsoundvolume);
	}

	[Fact]
	public void ConfigReadsThePackedValue()
	{
		Saved(f => f.nowsoundvolume = (2 << 20) + 80055);
		Host h = Host.Run("config");
		configMgr m = (configMgr)h.Manager;
		Assert.Equal(80f, m.bgmslider.value);
		Assert.Equal(55f, m.seslider.value);
		Assert.Equal(2f, m.asslider.value);
		Assert.Equal("80%", h.Text("bgmtext"));
		Assert.Equal("55%", h.Text("setext"));
		Assert.Equal("★E以下を自動売却", h.Text("astext"));
		Assert.False(m.button.interactable);
	}

	// 6 shop

	[Fact]
	public void HeartsBoughtByOneTenAndHundredAtGrowingPrices()
	{
		Saved(f => f.nowmoney(600000, true));
		Host h = Host.Run("shop", "buybutton", "buybutton10", "buybutton100");
		// count 0: 1 for 0; count 1: 10 for 1100; count 11: 100 for 121000.
		Assert.Equal("111", h.Text("hartText"));
		// Each heart costs 20 times the hearts bought before it: 10 from count 1 cost 20 * (1 + …
		// + 10) = 1100, and the next one at count 111 costs 2220, so 600000 − 1100 − 121000 =
		// 477900.
		Assert.Equal("477900", h.Text("moneyText"));
		Assert.Equal("1個購入(2220円)", h.Text("msg"));
		Assert.Equal("10個購入(23100円)", h.Text("msg10"));
		Assert.Equal("100個購入(321000円)", h.Text("msg100"));
		functions f = Loaded();
		Assert.Equal(111, f.nowhart());
		Assert.Equal(111, f.nowterms[12]);
	}

	[Fact]
	public void HeartsNotSoldBeyondTheMoney()
	{
		// At count 100 the next heart costs 2000, one more than the money, so neither buy button
		// is enabled and nothing is taken.
		Saved(f => { f.nowmoney(1999, true); f.nowterms[12] = 100; });
		Host h = Host.Run("shop", "buybutton");
		shopMgr m = (shopMgr)h.Manager;
		Assert.Equal("0", h.Text("hartText"));
		Assert.Equal("1999", h.Text("moneyText"));
		Assert.False(m.buybuttonb.interactable);
		Assert.False(m.buybutton10b.interactable);
	}

	[Fact]
	public void CharacterUnlocksFor500000()
	{
		Saved(f => f.nowmoney(500000, true));
		Host h = Host.Run("shop");
		shopMgr m = (shopMgr)h.Manager;
		Assert.True(m.charbuybutton1.interactable);
		h.Step("buybuttonc1");
		Assert.False(m.charbuybutton1.interactable);
		Assert.Equal("開放済み", h.Text("charbuybutton1t"));
		Assert.Equal("0", h.Text("moneyText"));
		functions f = Loaded();
		// Bit 14 is added to the fresh value 1024 in both the open and the can-open words.
		Assert.Equal(1024 + (1 << 14), f.nowopenchar[2]);
		Assert.Equal(1024 + (1 << 14), f.nowcanopenchar[2]);
	}

	[Fact]
	public void UnlockedCharacterIsNotSoldTwice()
	{
		// With bit 14 already set, the button is disabled and the money stays.
		Saved(f => { f.nowmoney(900000, true); f.nowopenchar[2] |= 1 << 14; });
		Host h = Host.Run("shop", "buybuttonc1");
		Assert.False(((shopMgr)h.Manager).charbuybutton1.interactable);
		Assert.Equal("開放済み", h.Text("charbuybutton1t"));
		Assert.Equal("900000", h.Text("moneyText"));
	}

	[Fact]
	public void CharacterNotSoldBelow500000()
	{
		Saved(f => f.nowmoney(499999, true));
		Host h = Host.Run("shop", "buybuttonc1");
		Assert.False(((shopMgr)h.Manager).charbuybutton1.interactable);
		Assert.Equal("499999", h.Text("moneyText"));
		Assert.Equal(1024, Loaded().nowopenchar[2]);
	}

	// 7 trophies

	[Fact]
	public void TrophyScreenFromTheSave()
	{
		// Trophies 0, 2 and 31 in the last word (bit 31 sets the sign), 32 in the word before.
		Saved(f => { f.nowtrophy[7] = unchecked((int)0x80000005); f.nowtrophy[6] = 1; f.nowterms[8] = 5; f.nowterms[0] = 3; });
		Host h = Host.Run("trophy");
		string[] names = trophyMgr.liststr;
		// Four bits are set: 0, 2 and 31 of word 7 and 0 of word 6; titles number from 1.
		Assert.Equal("4/" + names.Length, h.Text("tcount"));
		Assert.Equal("No1." + names[0], h.Text("tlist[0]/title"));
		Assert.Equal(GameMgr.idTostring[0, 1] + "＋30", h.Text("tlist[0]/detail"));
		// Word 6's bit 0 is trophy 32, so word 7 holds trophies 0-31 and word 6 the next 32.
		Assert.Equal("No33." + names[32], h.Text("tlist[3]/title"));
		Assert.Equal("60", h.Text("s1"));
		Assert.Equal("70%", h.Text("s16"));
		Assert.Equal("0", h.Text("s3"));
		Assert.Equal(names[1] + "(1/5)\n" + names[3] + "(1/15)\n" + names[26] + "(3/1)\n", h.Text("nexthint"));
		Assert.Equal("〇×〇××××××××", h.Text("r2").Split('\n')[1]);
	}

	// 12 versus mode

	[Fact]
	public void VersusModeShowsTheHeader()
	{
		// exptable[2] is level 3's start, so the header reads 0%.
		Saved(f => { f.nowlv(3, true); f.nowexp(GameMgr.exptable[2], true); f.nowmoney(1234, true); f.nowhart(56, true); });
		Host h = Host.Run("vsmode");
		Assert.Equal("3", h.Text("lvText"));
		Assert.Equal("0.000000%exp", h.Text("expText"));
		Assert.Equal("1234", h.Text("moneyText"));
		Assert.Equal("56", h.Text("hartText"));
	}

	// 14 banner

	[Fact]
	public void BannerIsReplacedAndLoaded()
	{
		// Requesting again must destroy the loaded banner and put a new loaded one in the static
		// field.
		Host h = Host.Run("camp", "RequestBanner");
		BannerView first = TitleMgr.bannerView;
		Assert.True(first.loaded);
		h.Step("RequestBanner");
		Assert.True(first.destroyed);
		Assert.NotSame(first, TitleMgr.bannerView);
		Assert.True(TitleMgr.bannerView.loaded);
		Assert.False(TitleMgr.bannerView.destroyed);
	}

	// 15 button sound

	[Fact]
	public void ButtonSoundAtTheSavedSeVolume()
	{
		// SE part 55 gives 0.55; the click plays one shot.
		Saved(f => f.nowsoundvolume = (3 << 20) + 80055);
		Host h = Host.Run("camp", "clickse");
		AudioSource se = h.Manager.GetComponent<AudioSource>();
		Assert.Equal(0.55f, se.volume, 4);
		Assert.Equal(1, se.shots);
	}

	// 16 screenshot

	[Fact]
	public void ScreenshotWrittenUnderTheDataPath()
	{
		Host.Run("screens");
		// The screenshot lands in the per-test data folder that the constructor set as
		// Application.dataPath.
		Assert.True(File.Exists(Path.Combine(dir, "savedata.PNG")));
	}

	// 17 touches let through

	[Fact]
	public void IgnoreTouchRefusesRaycasts()
	{
		Host h = Host.Run("IgnoreTouch");
		Assert.IsAssignableFrom<Button>(h.Manager);
		// A point well inside the button is still refused, so touches pass through it.
		Assert.False(((ICanvasRaycastFilter)h.Manager).IsRaycastLocationValid(new Vector2(10f, 10f), null));
	}

	// 18 gzip

	[Fact]
	public void GzipRoundTripOfJapaneseText()
	{
		// Longer than one 4096-byte read once decompressed.
		string text = string.Concat(Enumerable.Repeat("ハート３個プレゼント！", 400));
		byte[] packed = GZipCompressor.Compress(text);
		// Gzip output begins with the bytes 1f 8b.
		Assert.Equal(new byte[] { 0x1f, 0x8b }, packed.Take(2));
		// The packed form fits under 4096 bytes while the text does not, so Decompress is checked
		// across several reads.
		Assert.True(packed.Length < 4096);
		Assert.Equal(text, GZipCompressor.Decompress(packed));
	}
}
