/*
 * Runs a shop screen where money buys items whose unit price rises with each purchase, plus a
 * one-time unlock costing 500000. The counter nowterms[12] sets every price. Each buy method
 * checks the cost, deducts money, calls nowhart with the quantity, advances the counter, refreshes
 * the three price labels, then calls textSetInit and save. Update re-checks affordability every
 * frame to toggle the buy buttons.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class shopMgr : functions {

    public Button buybuttonb;
    public Button buybutton10b;
    public Button buybutton100b;
    public Button charbuybutton1;
    public Text charbuybutton1t;

    public Text msg;
    public Text msg10;
    public Text msg100;

    private void Start() {
        loadInit();
        textSetInit();
        // The price of one item is 20 times the counter; with the counter at 5 it is 100.
        msg.text = "1個購入(" + nowterms[12]*20 + "円)";
        // Bulk prices equal the sum of the next 10 or 100 single prices, since 20*(10n+45) =
        // 200n+900. At n=5 ten items cost 1900 and a hundred cost 109000.
        msg10.text = "10個購入(" + (nowterms[12]*200+900) + "円)";
        msg100.text = "100個購入(" + (nowterms[12]*2000+99000) + "円)";
        if(nowmoney() >= 500000) {
            charbuybutton1.interactable = true;
        } else {
            charbuybutton1.interactable = false;
        }
        // Bit 14 of nowopenchar[2] marks the unlock as already bought, and this check overrides
        // the money check above.
        if((nowopenchar[2] >> 14) % 2 == 1) {
            charbuybutton1.interactable = false;
            charbuybutton1t.text = "開放済み";
        }
    }

    public void buybuttonc1() {
        if(nowmoney() >= 500000 && (nowopenchar[2] >> 14) % 2 == 0) {
            // Adding 1<<14 sets bit 14 without carrying into other bits only because the guard
            // proved that bit clear.
            nowopenchar[2] += 0b_0100_0000_0000_0000;
            nowcanopenchar[2] += 0b_0100_0000_0000_0000;
            nowmoney(-500000);
            charbuybutton1.interactable = false;
            charbuybutton1t.text = "開放済み";
            textSetInit();
            save();
        }
    }

    public void buybutton() {
        if(nowmoney() >= nowterms[12]*20) {
            nowmoney(-nowterms[12]*20);
            nowhart(1);
            nowterms[12]++;
            msg.text = "1個購入(" + nowterms[12] * 20 + "円)";
            msg10.text = "10個購入(" + (nowterms[12] * 200 + 900) + "円)";
            msg100.text = "100個購入(" + (nowterms[12] * 2000 + 99000) + "円)";
            textSetInit();
            save();
        }
    }

    public void buybutton10() {
        if(nowmoney() >= nowterms[12]*200+900) {
            nowmoney(-nowterms[12] * 200 - 900);
            nowhart(10);
            nowterms[12] += 10;
            msg.text = "1個購入(" + nowterms[12] * 20 + "円)";
            msg10.text = "10個購入(" + (nowterms[12] * 200 + 900) + "円)";
            msg100.text = "100個購入(" + (nowterms[12] * 2000 + 99000) + "円)";
            textSetInit();
            save();
        }
    }

    public void buybutton100() {
        if(nowmoney() >= nowterms[12]*2000+99000) {
            nowmoney(-nowterms[12] * 2000 - 99000);
            nowhart(100);
            nowterms[12] += 100;
            msg.text = "1個購入(" + nowterms[12] * 20 + "円)";
            msg10.text = "10個購入(" + (nowterms[12] * 200 + 900) + "円)";
            msg100.text = "100個購入(" + (nowterms[12] * 2000 + 99000) + "円)";
            textSetInit();
            save();
        }
    }

    private void Update() {
        if(nowmoney() >= nowterms[12] * 20) {
            buybuttonb.interactable = true;
        } else {
            buybuttonb.interactable = false;
        }
        if(nowmoney() >= nowterms[12] * 200 + 900) {
            buybutton10b.interactable = true;
        } else {
            buybutton10b.interactable = false;
        }
        if(nowmoney() >= nowterms[12] * 2000 + 99000) {
            buybutton100b.interactable = true;
        } else {
            buybutton100b.interactable = false;
        }
        // This only disables the button; once Start enables it, it stays enabled while money stays
        // at or above 500000.
        if(nowmoney() < 500000) {
            charbuybutton1.interactable = false;
        }
    }
}
