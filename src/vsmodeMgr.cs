/*
 * Loads saved state, then fills the shared text, when the versus scene starts.
 */
using UnityEngine;

public class vsmodeMgr : functions {
	void Start () {
		loadInit();
        textSetInit();
	}
}
