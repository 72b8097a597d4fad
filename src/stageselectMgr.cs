/*
 * Builds the stage selection screen. Start shows the party's three members, a quick-start button
 * for the stored stage and difficulty, and one list row per reachable stage. Stage progress comes
 * from nowstageopen, which holds a 3-bit open value per stage in 4-bit slots, eight stages per
 * int. showov1 opens a detail overlay for one stage and enables its difficulty buttons from that
 * value. gamestart stores the chosen stage, difficulty and base level in GameMgr before loading
 * Main, while quickgamestart reuses the stored selection.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class stageselectMgr : functions {

    /// <summary>
    /// Indexed by stage number, in step with stagelv and the first index of GameMgr.EnemyTable.
    /// </summary>
    static public string[] stagename = {
        "博麗神社","無名の丘","紅魔郷","妖々夢","永夜抄","花映塚","文花帖","風神録","緋想天","地霊殿","星蓮船"
    };
    /// <summary>
    /// Indexed by difficulty 0 to 4, matching the five difficulty buttons in the overlay.
    /// </summary>
    static public string[] stagediff = {
        "EASY","NORMAL","HARD","LUNATIC","EXTRA"
    };
    /// <summary>
    /// Base level per stage, shown in list rows and the overlay and passed to GameMgr as the base
    /// level.
    /// </summary>
    private int[] stagelv = {
        1,2,3,5,8,12,16,20,25,30,40
    };


    /// <summary>
    /// Stage chosen by the last showov1 call; gamestart reads it.
    /// </summary>
    public int currentstage;

    public Sprite[] charSprite;

    public Text charrank1;
    public Text charrank2;
    public Text charrank3;
    public Image charimg1;
    public Image charimg2;
    public Image charimg3;

    public GameObject slist;
    public GameObject stagelistprefab;

    public Image quickbutton;
    public Text quickbuttont;

    public RectTransform ovl1;
    public RectTransform ovl2;

    public Text tname;
    public Text lv1;
    public Text lv2;
    public Text lv3;
    public Text lv4;
    public Text lv5;
    public Image b1;
    public Image b2;
    public Image b3;
    public Image b4;
    public Image b5;
    public Button bu1;
    public Button bu2;
    public Button bu3;
    public Button bu4;
    public Button bu5;
    public Image buc1;
    public Image buc2;
    public Image buc3;
    public Image buc4;
    public Image buc5;

    private void Start() {
        loadInit();
        textSetInit();
        int[] tempparty = new int[3];
        // nowparty packs three character indices into 8-bit fields at bits 16, 8 and 0; for
        // 0x020501 this gives 2, 5 and 1.
        tempparty[0] = (nowparty() >> 16) % (1 << 8);
        tempparty[1] = (nowparty() >> 8) % (1 << 8);
        tempparty[2] = (nowparty() >> 0) % (1 << 8);
        // Shows the value above bit 20 of each member's nowskilllv entry.
        charrank1.text = "" + (nowskilllv[tempparty[0]] >> 20);
        charrank2.text = "" + (nowskilllv[tempparty[1]] >> 20);
        charrank3.text = "" + (nowskilllv[tempparty[2]] >> 20);
        charimg1.sprite = charSprite[tempparty[0]];
        charimg2.sprite = charSprite[tempparty[1]];
        charimg3.sprite = charSprite[tempparty[2]];
        // The quick-start button shows the first enemy of the stored stage and difficulty.
        quickbutton.sprite = charSprite[GameMgr.EnemyTable[GameMgr.selectstage, GameMgr.selectstagelv, 0, 0]];
        quickbuttont.text = stagename[GameMgr.selectstage] + "\n【" + stagediff[GameMgr.selectstagelv] + "】";
        // Walks stages from last to first, so rows are appended to slist in reverse stage order.
        for(int i = stagelv.Length - 1; i >= 0; i--) {
            int j = i - 1;
            // A row appears only if the previous stage's open value is nonzero. For i=9, j=8 reads
            // word 1-8/8=0 at shift 0, the low bits of nowstageopen[0]. Stages 0 to 7 sit in
            // nowstageopen[1] and 8 to 15 in nowstageopen[0], four bits apart.
            if(i >= 1 && ((nowstageopen[1 - j / 8] >> j % 8 * 4) % (1 << 3)) != 0) {
                GameObject tobj = Instantiate(stagelistprefab);
                // Passing false keeps the prefab's local layout instead of its world position.
                tobj.transform.SetParent(slist.transform, false);
                Text n1 = tobj.transform.Find("Text").GetComponent<Text>();
                Image n2 = tobj.transform.Find("n2").GetComponent<Image>();
                Image n3 = tobj.transform.Find("n3").GetComponent<Image>();
                Image n4 = tobj.transform.Find("n4").GetComponent<Image>();
                Image n5 = tobj.transform.Find("n5").GetComponent<Image>();
                Image chara = tobj.transform.Find("char/Image").GetComponent<Image>();
                ButtonP rowbutton = tobj.GetComponent<ButtonP>();
                rowbutton.index = i;
                n1.text = stagename[i] + " Lv" + stagelv[i] + "～";
                // These checks use the stage's own open value v and cascade, with each lower
                // threshold hiding one more marker and overwriting the sprite. With v=2, n5 and n4
                // are hidden and the sprite ends on EnemyTable[i,2].
                if(((nowstageopen[1 - i / 8] >> i % 8 * 4) % (1 << 3)) > 3) {
                    chara.sprite = charSprite[GameMgr.EnemyTable[i, 4, 0, 0]];
                }
                if(((nowstageopen[1 - i / 8] >> i % 8 * 4) % (1 << 3)) < 4) {
                    n5.gameObject.SetActive(false);
                    chara.sprite = charSprite[GameMgr.EnemyTable[i, 3, 0, 0]];
                }
                if(((nowstageopen[1 - i / 8] >> i % 8 * 4) % (1 << 3)) < 3) {
                    n4.gameObject.SetActive(false);
                    chara.sprite = charSprite[GameMgr.EnemyTable[i, 2, 0, 0]];
                }
                if(((nowstageopen[1 - i / 8] >> i % 8 * 4) % (1 << 3)) < 2) {
                    n3.gameObject.SetActive(false);
                    chara.sprite = charSprite[GameMgr.EnemyTable[i, 1, 0, 0]];
                }
                if(((nowstageopen[1 - i / 8] >> i % 8 * 4) % (1 << 3)) < 1) {
                    n2.gameObject.SetActive(false);
                    chara.sprite = charSprite[GameMgr.EnemyTable[i, 0, 0, 0]];
                }
            } else if(i < 1) {
                GameObject tobj = Instantiate(stagelistprefab);
                tobj.transform.SetParent(slist.transform, false);
                Text n1 = tobj.transform.Find("Text").GetComponent<Text>();
                Image n2 = tobj.transform.Find("n2").GetComponent<Image>();
                Image n3 = tobj.transform.Find("n3").GetComponent<Image>();
                Image n4 = tobj.transform.Find("n4").GetComponent<Image>();
                Image n5 = tobj.transform.Find("n5").GetComponent<Image>();
                Image chara = tobj.transform.Find("char/Image").GetComponent<Image>();
                ButtonP rowbutton = tobj.GetComponent<ButtonP>();
                rowbutton.index = 0;
                n1.text = stagename[i] + " Lv" + stagelv[i] + "～";
                if(((nowstageopen[1] >> 0) % (1 << 3)) > 3) {
                    chara.sprite = charSprite[GameMgr.EnemyTable[0, 4, 0, 0]];
                }
                if(((nowstageopen[1] >> 0) % (1 << 3)) < 4) {
                    n5.gameObject.SetActive(false);
                    chara.sprite = charSprite[GameMgr.EnemyTable[0, 3, 0, 0]];
                }
                if(((nowstageopen[1] >> 0) % (1 << 3)) < 3) {
                    n4.gameObject.SetActive(false);
                    chara.sprite = charSprite[GameMgr.EnemyTable[0, 2, 0, 0]];
                }
                if(((nowstageopen[1] >> 0) % (1 << 3)) < 2) {
                    n3.gameObject.SetActive(false);
                    chara.sprite = charSprite[GameMgr.EnemyTable[0, 1, 0, 0]];
                }
                if(((nowstageopen[1] >> 0) % (1 << 3)) < 1) {
                    n2.gameObject.SetActive(false);
                    chara.sprite = charSprite[GameMgr.EnemyTable[0, 0, 0, 0]];
                }
            }
        }
    }

    public void showov1(int index) {
        currentstage = index;
        tname.text = stagename[index];
        // Each difficulty label is the stage base level plus Pstatus.rs[k,0], truncated to int.
        lv1.text = "Lv" + (int)(stagelv[index] + Pstatus.rs[0, 0]);
        lv2.text = "Lv" + (int)(stagelv[index] + Pstatus.rs[1, 0]);
        lv3.text = "Lv" + (int)(stagelv[index] + Pstatus.rs[2, 0]);
        lv4.text = "Lv" + (int)(stagelv[index] + Pstatus.rs[3, 0]);
        lv5.text = "Lv" + (int)(stagelv[index] + Pstatus.rs[4, 0]);
        b1.sprite = charSprite[GameMgr.EnemyTable[index, 0, 0, 0]];
        b2.sprite = charSprite[GameMgr.EnemyTable[index, 1, 0, 0]];
        b3.sprite = charSprite[GameMgr.EnemyTable[index, 2, 0, 0]];
        b4.sprite = charSprite[GameMgr.EnemyTable[index, 3, 0, 0]];
        b5.sprite = charSprite[GameMgr.EnemyTable[index, 4, 0, 0]];
        // All five buttons start disabled and darkened, so only the checks below brighten them,
        // which also clears what a previous stage left.
        bu1.interactable = false;
        bu2.interactable = false;
        bu3.interactable = false;
        bu4.interactable = false;
        bu5.interactable = false;
        b1.color = new Color(0f, 0f, 0f);
        b2.color = new Color(0f, 0f, 0f);
        b3.color = new Color(0f, 0f, 0f);
        b4.color = new Color(0f, 0f, 0f);
        b5.color = new Color(0f, 0f, 0f);
        buc1.color = new Color(0f, 0f, 0f);
        buc2.color = new Color(0f, 0f, 0f);
        buc3.color = new Color(0f, 0f, 0f);
        buc4.color = new Color(0f, 0f, 0f);
        buc5.color = new Color(0f, 0f, 0f);
        // Difficulty k is enabled when the open value is at least k and GameMgr.nostage allows it,
        // so with v=2 difficulties 0 to 2 open. A false nostage entry replaces the label with the
        // not-implemented text.
        if(((nowstageopen[1 - index / 8] >> index % 8 * 4) % (1 << 3)) > 3 && GameMgr.nostage[index, 4]) {
            bu5.interactable = true;
            b5.color = new Color(1f, 1f, 1f);
            buc5.color = new Color(1f, 1f, 1f);
        } else if(!GameMgr.nostage[index, 4]) {
            lv5.text = "未実装";
        }
        if(((nowstageopen[1 - index / 8] >> index % 8 * 4) % (1 << 3)) > 2 && GameMgr.nostage[index, 3]) {
            bu4.interactable = true;
            b4.color = new Color(1f, 1f, 1f);
            buc4.color = new Color(1f, 1f, 1f);
        } else if(!GameMgr.nostage[index, 3]) {
            lv4.text = "未実装";
        }
        if(((nowstageopen[1 - index / 8] >> index % 8 * 4) % (1 << 3)) > 1 && GameMgr.nostage[index, 2]) {
            bu3.interactable = true;
            b3.color = new Color(1f, 1f, 1f);
            buc3.color = new Color(1f, 1f, 1f);
        } else if(!GameMgr.nostage[index, 2]) {
            lv3.text = "未実装";
        }
        if(((nowstageopen[1 - index / 8] >> index % 8 * 4) % (1 << 3)) > 0 && GameMgr.nostage[index, 1]) {
            bu2.interactable = true;
            b2.color = new Color(1f, 1f, 1f);
            buc2.color = new Color(1f, 1f, 1f);
        } else if(!GameMgr.nostage[index, 1]) {
            lv2.text = "未実装";
        }
        // For difficulty 0 the value test passes for any non-negative value, so nostage alone
        // decides.
        if(((nowstageopen[1 - index / 8] >> index % 8 * 4) % (1 << 3)) >= 0 && GameMgr.nostage[index, 0]) {
            bu1.interactable = true;
            b1.color = new Color(1f, 1f, 1f);
            buc1.color = new Color(1f, 1f, 1f);
        } else if(!GameMgr.nostage[index, 0]) {
            lv1.text = "未実装";
        }
        // Moving the panel to the local origin shows it; hideov1 and hideov2 move the panels back
        // to y 800 and 1600.
        ovl1.localPosition = new Vector3(0f, 0f, 0f);
    }
    public void showov2() {
        ovl2.localPosition = new Vector3(0f, 0f, 0f);
    }
    public void hideov1() {
        ovl1.localPosition = new Vector3(0f, 800f, 0f);
    }
    public void hideov2() {
        ovl2.localPosition = new Vector3(0f, 1600f, 0f);
    }

    public void quickgamestart() {
        int tempsum = 0;
        // Counts nonzero entries at even indices 0 to 466 of nowequipitem, 234 checks in all. At
        // 200 or more, ovl2 is shown and no scene loads.
        for(int i = 0; i < 468; i += 2) {
            if(nowequipitem[i] == 0) {
                continue;
            } else {
                tempsum += 1;
            }
        }
        if(tempsum >= 200) {
            showov2();
            return;
        }
        // Loads with the selection already held in GameMgr, unchanged.
        SceneManager.LoadScene("Main");
    }
    
    public void gamestart(int lv) {
        int tempsum = 0;
        for(int i = 0; i < 468; i += 2) {
            if(nowequipitem[i] == 0) {
                continue;
            } else {
                tempsum += 1;
            }
        }
        if(tempsum >= 200) {
            showov2();
            return;
        }
        // The GameMgr fields are static, so these values persist across the scene load.
        GameMgr.selectstage = currentstage;
        GameMgr.selectstagelv = lv;
        GameMgr.selectstagebaselv = stagelv[currentstage];
        SceneManager.LoadScene("Main");
    }
}
