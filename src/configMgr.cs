/*
 * Edits BGM volume, SE volume and an auto-sell level with sliders, all packed into the one integer
 * nowsoundvolume. Start unpacks it into the sliders, the changevalue handlers track slider moves,
 * and volumesave repacks and saves it; Update enables the save button only when the sliders differ
 * from beforevalue, the last loaded or saved value.
 */
using UnityEngine;
using UnityEngine.UI;
using ICSharpCode.SharpZipLib.Zip;
using ICSharpCode.SharpZipLib.Checksum;

public class configMgr : functions {
	private int bgm;
	private int se;
	private int autosell;
	private int beforevalue;
	private string[] settext = {"自動売却しない", "コモンを自動売却", "★E以下を自動売却", "★D以下を自動売却", "★C以下を自動売却", "★B以下を自動売却", "★A以下を自動売却", "★S以下を自動売却", "全アイテム自動売却"};
    private int[] restcode;
	public Slider bgmslider;
	public Slider seslider;
	public Slider asslider;
	public Image barcolor;
	public Text setext;
	public Text bgmtext;
	public Text astext;
	public Text uuidtext;
	public Button button;
	public RectTransform ovl2;
	
	public Text paramtext;
	public WebGLNativeInputField iftext;

	public WebGLNativeInputField o3iftext;
	
	private const string PASS = "PLACEHOLDER_PASS";
	    
    //при старте обновляем экран для вывода полученных данных
    private void Start(){
	  	loadInit(); //загружаем данные
	    textSetInit();
		beforevalue = nowsoundvolume;
		// The low 20 bits hold bgm*1000+se and the higher bits hold autosell; for example, 3225778
		// is 3<<20 plus 80050, giving bgm 80, se 50 and autosell 3.
		bgm = (nowsoundvolume & 0xfffff)/1000;
		se = (nowsoundvolume & 0xfffff) % 1000;
		autosell = nowsoundvolume >> 20;
		bgmslider.value = bgm;
		bgmtext.text = "" + bgm + "%";
		seslider.value = se;
		setext.text = "" + se + "%";
		asslider.value = autosell;
		astext.text = "" + settext[autosell];
		barcolor.color = equipMgr.getEquipitemrareColor(autosell-1);
		// Shows only the first 12 characters when the ID is longer than 30 characters, and
		// otherwise a not-registered message.
		uuidtext.text = "ユーザID：" + (nowuuid.Length > 30 ? nowuuid.Substring(0,12): "対戦モード未登録です");
    }
    
	public void changevaluebgm(){
	  	bgm = (int)bgmslider.value;
		bgmtext.text = "" + bgm + "%";
	}

	public void changevaluese(){
	  	se = (int)seslider.value;
		setext.text = "" + se + "%";
	}

	public void changevalueas(){
	  	autosell = (int)asslider.value;
		astext.text = "" + settext[autosell];
		barcolor.color = equipMgr.getEquipitemrareColor(autosell-1);
	}
	
	public void volumesave(){ //ボタンを押した時の挙動
	    // Uses the same packing that Start decodes; setting beforevalue afterwards disables the
	    // button on the next Update.
	    nowsoundvolume = (autosell << 20) + bgm * 1000 + se;
	    if (GameObject.Find ("MainSound") != null) {
		  	msound.volume = 0.01f * ((nowsoundvolume & 0xfffff) / 1000);
	    }
		beforevalue = nowsoundvolume;
	  	save(); //сохраняем
	}
	
	private void Update(){
		if(beforevalue == (autosell << 20) + bgm * 1000 + se){
		  	button.interactable = false;
		}else{
		  	button.interactable = true;
		}
	}
	
	public void showov2(){
		ovl2.localPosition = new Vector3(0f,0f,0f);
	}
	
	public void hideov2(){
		ovl2.localPosition = new Vector3(0f,1600f,0f);
	}
}
