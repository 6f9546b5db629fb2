/*
 * Switches between skill decks and sells new deck slots. The selected index and the highest owned
 * index are static, so all instances share them. Selecting a deck refreshes the skill, pet, mask,
 * rune and auto managers and then saves through the network manager.
 */
using UnityEngine;
using UnityEngine.UI;

public class DeckManager : MonoBehaviour {

	public CanvasGroup[] deckTab;
	public static int deckIndex = 0;
	public static int maxDeckIndex = 0;

	public Canvas canvasBuyDeck;
	public Text textNeedDia;
	public Text textNeedToken;

	private int needDia = 200;
	private int needToken = 500;

	public void SelectDeck(int index) {

		if(index == deckIndex) {
			return;
		}

		// Indexes past the owned range open the purchase dialog instead of switching.
		if(index > maxDeckIndex) {
			OpenBuyDeck();
			return;
		}

		deckIndex = index;
		SkillManager.Instance.UpdateGrid();
		PetManager.Instance.UpdateInit();
		MaskManager.Instance.UpdateInit();
		GameManager.Instance.UiUpdateMask();
		MainManager.Instance.UpdateMask();
		RuneManager.Instance.UpdateDeck();
		DeckTabUpdate();

		NetworkingManager.Instance.DeckSave();
        AutoManager.Instance.SettingSkills();
	}

	

	void DeckTabUpdate() {

		for(int i = 0;i < deckTab.Length;i++) {
			if(deckIndex == i) {
				deckTab[i].alpha = 1;
			}
			else {
				deckTab[i].alpha = 0.5f;
			}
		}
	}
	 
	void Awake() {
		
		DeckTabUpdate();
	}

	void OpenBuyDeck() {
		// The price depends on owned decks: 200 dia or 500 tokens while only deck 0 is owned, and
		// 500 or 1000 after that.
		if(maxDeckIndex == 0) {
			needDia = 200;
			needToken = 500;
		}
		else {
			needDia = 500;
			needToken = 1000;
		}
		textNeedDia.text = needDia.ToString("N0");
		textNeedToken.text= needToken.ToString("N0");
		canvasBuyDeck.enabled = true;
	}

	/// <summary>
	/// Uses the price set by the last OpenBuyDeck; the dialog closes even when the balance is too
	/// low.
	/// </summary>
	public void BuyDeckByDia() {
		canvasBuyDeck.enabled = false;	
		if(GameManager.Instance.Cash < needDia) {
			GameManager.Instance.Alert(LocalizeManager.instance.GetString(33));
			return;
		}
		NetworkingManager.Instance.DeckBuy(0, needDia);
	}

	public void BuyDeckByToken() {
		canvasBuyDeck.enabled = false;
		if(GameManager.Instance.TrollToken < needToken) {
			GameManager.Instance.Alert(LocalizeManager.instance.GetString(55));
			return;
		}
		// DeckBuy takes the token amount first and the diamond amount second.
		NetworkingManager.Instance.DeckBuy(needToken, 0);
	}
	
    
}
