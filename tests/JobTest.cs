// What every job test starts from: a fresh data folder (so a new save) and the statics that the
// screens keep between scenes back at their start values; saves made and read by the game's code.
using System;
using System.IO;
using Example;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class JobTest : IDisposable
{
	protected readonly string dir = Path.Combine(Path.GetTempPath(), "jobs-" + Guid.NewGuid().ToString("N"));

	protected JobTest()
	{
		Application.dataPath = dir;
		functions.msound = null;
		partyMgr.selectchar = 0;
		partyMgr.chartoggle = false;
		equipMgr.newarray = new ulong[5];
		equipMgr.sellcheck = true;
		TitleMgr.bannerView = null;
		SceneManager.requested = null;
		GameMgr.selectstage = 0;
		GameMgr.selectstagelv = 0;
		GameMgr.selectstagebaselv = 1;
		UnityEngine.Random.InitState(7);
	}

	public void Dispose()
	{
		if (Directory.Exists(dir)) Directory.Delete(dir, true);
	}

	// A save made by the game's own code, with the given progress.
	protected static void Saved(Action<functions> set)
	{
		functions f = new GameObject("prepare").AddComponent<functions>();
		f.loadInit();
		set(f);
		f.save();
	}

	protected static functions Loaded()
	{
		functions f = new GameObject("check").AddComponent<functions>();
		f.loadInit();
		return f;
	}

	protected const int Lock = int.MinValue;        // bit 63 of an item code, the high int's sign bit

	// The party bytes: slot 1 in bits 16-23, slot 2 in 8-15, slot 3 in 0-7.
	protected static int Party(int a, int b, int c) => a << 16 | b << 8 | c;

	// nowskilllv: the rank (the normal attack's level) at bit 20, skills 1-4 five bits each below.
	protected static int Skills(int rank, int s1, int s2, int s3, int s4) => rank << 20 | s1 << 15 | s2 << 10 | s3 << 5 | s4;

	// Row k of the equipment list.
	protected static Transform Row(Host h, int k) => ((equipMgr)h.Manager).elist.transform.GetChild(k);
}
