/*
 * Drives one shop button for a trick, booster or costume, chosen by the Trick, Booster and Clothes
 * flags and indexed by number. Awake looks up the price, builds the PlayerPrefs ownership key and
 * hooks BuyGlobal to the button; Check reads prefs to set the closed, owned or suited state and
 * matching visuals. Clicking a closed item buys it if PayScores covers the cost, while clicking an
 * owned or suited item toggles whether it is equipped. After either path Check runs again, and
 * when this item ends up suited it refreshes the sibling buttons so their display follows the
 * shared prefs.
 */
using UnityEngine;
using UnityEngine.UI;

public class BuyCanvas : MonoBehaviour {

	public enum State {
		closed,
		suited,
		owned
	}
	public State state; 

	/// <summary>
	/// Buttons in the same group; they are rechecked whenever this one becomes suited.
	/// </summary>
	public BuyCanvas[] buttonsOther;


	public bool Trick;
	public bool Booster;
	public bool Clothes;
	
	[Header("Prefs ID")]
	public int number; //номер элемента
	string id; //номер сохранения

	[Header("Cost")]
	public GameObject priseBlock;
	public Text prise;
	public ProtectedInt cost;

	[Header("Owned")]
	public GameObject owned;

	[Header("Suited")]
	public GameObject suited;

	[Header("UpdateBage")]
	public GameObject updateBage;

	//InitCost
	void InitCost()  {
		if ( CustomeBalance.instance ) { //стоимость
			if (Trick) {
				// Trick numbers 1 and 2 index the jump table at 0 and 1; numbers from 3 index the
				// slide table from 0, so number 3 reads ShopTricksSlide[0]. Without a balance
				// instance the cost set in the inspector is kept.
				if (number <= 2) {
					cost = CustomeBalance.ShopTricksJump[number-1];
				} else {
					cost = CustomeBalance.ShopTricksSlide[number-3];
				}
			}
			
			if (Booster) {
				cost = CustomeBalance.ShopBoots[number-1];
			}
			if (Clothes) {
				cost = CustomeBalance.ShopClothes[number-1];
			}
		}
	}
	
	//awake
	void Awake(){
		InitCost();
		GetComponent<Button>().onClick.AddListener(BuyGlobal);

		if (Trick) {
			 id = "trick" + number + "enabled";
		}
		else if (Booster) {
			 id = "boot" + number + "enabled";
		}
		else if (Clothes) {
			 id = "cos" + number + "enabled";
		}
		
		// InitCost has to run first so the label shows the balance price rather than the inspector
		// value.
		prise.text = "" + cost;
	}
	
	//start
	void Start () {
		Check();
	}	
	
	//OnEnabled
	void OnEnable(){
		CheckUpdateBage();
	}
	
	//CheckUpdateBage
	public void CheckUpdateBage() {
		// The badge shows only for an unowned item the player can already afford.
		if (updateBage) {
			if (PlayerPrefsHelper.GetInt(id,0) != 1) {
				if (PlayerPrefsHelper.GetInt("PayScores",0) >= cost) {
					updateBage.SetActive(true);
				}
				else {
					updateBage.SetActive(false);
				}
			}
			else {
				updateBage.SetActive(false);	
			}
		}
	}
	
	//check
	//проверка состояния объекта
	public void Check() {
		if (Trick) { //если трюк
			if (PlayerPrefsHelper.GetInt(id,0)==1) { //если трюк куплен
				if (number < 3) { //трюк прыжка
					// Jump trick selection is stored as number/2: number 1 saves 0.5, number 2
					// saves 1.0, and 0 means none. Slide tricks use number-2 under their own key,
					// so 3 and 4 map to 0.5 and 1.0.
					if (PlayerPrefsHelper.GetFloat("Select",0f)==number/2f){ 
						state = State.suited;
						priseBlock.SetActive(false);
						suited.SetActive(true);
						owned.SetActive(false);
						CheckButtonsOther();
					}
					else {
						state = State.owned;
						priseBlock.SetActive(false);
						suited.SetActive(false);
						owned.SetActive(true);
					}
				}
				else { //трюк слайда
					if (PlayerPrefsHelper.GetFloat("Select_slide",0f)==(number-2)/2f){	
						state = State.suited;
						priseBlock.SetActive(false);
						suited.SetActive(true);
						owned.SetActive(false);
						CheckButtonsOther();
					}
					else {
						state = State.owned;
						priseBlock.SetActive(false);
						suited.SetActive(false);
						owned.SetActive(true);
					}
				}
			}
			else {
				state = State.closed;
				priseBlock.SetActive(true);
				suited.SetActive(false);
				owned.SetActive(false);
			}
		}
		else if (Booster) { //если бустер
			if (PlayerPrefsHelper.GetInt(id,0)==1) { //если бустер куплен
				// Shoes_Class is a float holding the equipped booster number, 0 when none is
				// equipped.
				if (number == PlayerPrefsHelper.GetFloat("Shoes_Class",0f)){ //проверка надет ли такой бустер
					state = State.suited;
					priseBlock.SetActive(false);
					suited.SetActive(true);
					owned.SetActive(false);
					CheckButtonsOther();
				}
				else {
					state = State.owned;
					priseBlock.SetActive(false);
					suited.SetActive(false);
					owned.SetActive(true);
				}
			}
			else {
				state = State.closed;
				priseBlock.SetActive(true);
				suited.SetActive(false);
				owned.SetActive(false);
			}
		}
		else if (Clothes) { //если костюм
			if (PlayerPrefsHelper.GetInt(id,0)==1) { //если костюм куплен
				if (number == PlayerPrefsHelper.GetInt("Costume",0)){ //проверка надет ли такой костюм
					state = State.suited;
					priseBlock.SetActive(false);
					suited.SetActive(true);
					owned.SetActive(false);
					CheckButtonsOther();
				}
				else {
					state = State.owned;
					priseBlock.SetActive(false);
					suited.SetActive(false);
					owned.SetActive(true);
				}
			}
			else {
				state = State.closed;
				priseBlock.SetActive(true);
				suited.SetActive(false);
				owned.SetActive(false);
			}
		}
		CheckUpdateBage();
	}
	
	//CheckButtonsOther
	void CheckButtonsOther() {
		// Each sibling reads the same prefs, so one that was suited before drops to owned after
		// this refresh.
		for (int i = 0; i < buttonsOther.Length; i++) {
			buttonsOther[i].Check();
			buttonsOther[i].CheckUpdateBage();
		}
	}
	
	//buy
	//Global buy
	public void BuyGlobal() {
		// Owned and suited share one handler, which toggles equipping.
		if (state == State.closed ) {
			if (Trick) {
				BuyTricks();
			}
			else if (Booster) {
				BuyBoosters();
			}
			else if (Clothes) {
				BuyClothes();
			}
		}
		else if ( state == State.owned) {
			OwnedSuited();
		}
		else if ( state == State.suited) {	
			OwnedSuited();
		}
	}
	
	//BuyTricks
	//Buy Tricks
	void BuyTricks() {
		// The same number/2 encoding that Check reads is written here, so a freshly bought trick
		// is also selected.
		if (PlayerPrefsHelper.GetInt("PayScores",0) >= cost) {
			SoundPlayer.Instance.Play("menu_buy", 1f);
			PlayerPrefsHelper.SetInt("trick" + number + "enabled",1);
			if (number < 3) {
				PlayerPrefsHelper.SetFloat("Select", number/2f);
				CustomeAnality.item_buy("trick_jump");
			}
			else {
				PlayerPrefsHelper.SetFloat("Select_slide", (number-2)/2f);
				CustomeAnality.item_buy("trick_slide");
			}
			CanvasController.instance.CoinsDecrement( (int)cost );
			Check();
		}
		else {
			BuyFail();
		}
	}
	
	//OwnedSuited
	//Owned and Suited
	void OwnedSuited()  {
		if (Trick) { //Если трюк
			if (number < 3) { //Если трюк прыжка
				// Clicking the selected trick clears the selection to 0; clicking another owned
				// trick selects it instead.
				if (PlayerPrefsHelper.GetFloat("Select",0f)==number/2f){
					PlayerPrefsHelper.SetFloat("Select",0);
				}
				else {
					PlayerPrefsHelper.SetFloat("Select", number/2f);
				}
			}
			else { //Если трюк слайда
				if (PlayerPrefsHelper.GetFloat("Select_slide",0f)==(number-2)/2f){
					PlayerPrefsHelper.SetFloat("Select_slide",0);
				}
				else {
					PlayerPrefsHelper.SetFloat("Select_slide", (number-2)/2f);
				}
			}
			Check();
		}
		else if (Booster) { //Если бустер
			if (number!=(int)PlayerPrefsHelper.GetFloat("Shoes_Class",0f)){
				PlayerPrefsHelper.SetFloat("Shoes_Class", number);
			}
			else {
				PlayerPrefsHelper.SetFloat("Shoes_Class",0);
			}
			Check();
		}
		else if (Clothes) { //Если костюм
			if (number != PlayerPrefsHelper.GetInt("Costume",0)) {
				PlayerPrefsHelper.SetInt("Costume", number);
			}
			else {
				PlayerPrefsHelper.SetInt("Costume", 0);
			}
			Check();
		}
	}
	
	//BuyBoosters
	//Buy Boosters
	void BuyBoosters() {
		if (PlayerPrefsHelper.GetInt("PayScores",0) >= cost) {
			SoundPlayer.Instance.Play("menu_buy", 1f);
			PlayerPrefsHelper.SetFloat("Shoes_Class", number);
			PlayerPrefsHelper.SetInt("boot" + number + "enabled",1);
			// A new booster is equipped at once and Shoes_Speed is reset to 1.
			PlayerPrefsHelper.SetFloat("Shoes_Speed",1);
			CanvasController.instance.CoinsDecrement( (int)cost );
			CustomeAnality.item_buy("booster");
			Check();
		}	
		else {
			BuyFail();
		}
	}
	
	//BuyClothes
	//Buy Clothes
	void BuyClothes() {
		if (PlayerPrefsHelper.GetInt("PayScores",0) >= cost) {
			SoundPlayer.Instance.Play("menu_buy", 1f);
			PlayerPrefsHelper.SetInt("cos" + number + "enabled",1);
			PlayerPrefsHelper.SetInt("Costume", number);
			CanvasController.instance.CoinsDecrement( (int)cost );
			CustomeAnality.item_buy("clothes");
			Check();
		}	
		else {
			BuyFail();
		}
	}
	
	//BuyFail
	//Buy fail
	void BuyFail() {
		SoundPlayer.Instance.Play("menu_buy_fail", 1f);
	}
}
