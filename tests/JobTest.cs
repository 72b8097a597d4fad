// What every job test starts from: a fresh data folder (so a new save) and the statics that the
// screens keep between scenes back at their start values; saves made and read by the game's code.
using System;
using System.IO;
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
}
