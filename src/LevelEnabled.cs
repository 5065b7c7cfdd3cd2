/*
 * Drives one level-select button. It shows the level number, its distance in metres, black skulls
 * for difficulty, and the lock, flag and king markers. When selected, it stores the chosen level
 * in preferences and hands off to the scene's LevelSelect. Unlock state is read from preference
 * keys built from the current and next level numbers. OnEnable builds these keys as well, so
 * SelectLevel has them whenever the object is enabled.
 */
using UnityEngine;
using UnityEngine.UI;

public class LevelEnabled : MonoBehaviour {

    public int current;
    private string enabledKey;
    private string nextEnabledKey;
    public int next;

    [Header("NumberLabel")]
    public Text NumberLabel;

    [Header("Lock")]
    public GameObject locker;

    [Header("King")]
    public GameObject kingLogo;
    public bool king;

    [Header("Distance Label")]
    public Text distLabel;

    [Header("Flag")]
    public GameObject Flag;

    [Header("Skull")]
    public int Difficult;
    public Sprite blackSkull;
    public Transform Skulls;

    private int Distance;

    private void Init()
    {
        if (CustomeBalance.instance)
        {
            // LevelDistance is read at current minus one, so current must be at least 1. Without
            // the balance instance, distance falls back to 250 plus 50 per level; level 4 gives
            // 450.
            Distance = (int)CustomeBalance.LevelDistance[current - 1];
        }
        else
        {
            Distance = 250 + 50 * current;
        }
    }
   

	// Use this for initialization
	void Start () {
        Init();
        enabledKey = "level" + current + "enabled";
        nextEnabledKey = "level" + next + "enabled";
        NumberLabel.text=""+current;

        distLabel.text = "" + Distance+"M";

        if (Difficult > 0)
        {
            // Skull children are recolored in child order, so Skulls needs at least Difficult
            // children.
            for (int i = 0; i < Difficult; i++)
            {
                Skulls.GetChild(i).GetComponent<Image>().sprite = blackSkull;
            }
        }

        if (PlayerPrefsHelper.GetInt(enabledKey, 0) != 1)
        {
            locker.SetActive(true);
            Flag.SetActive(false);
        }
        else
        {
            locker.SetActive(false);

            // The flag only shows when both this level and the next level are unlocked.
            if (PlayerPrefsHelper.GetInt(nextEnabledKey, 0) != 1)
            {
                Flag.SetActive(false);
            }
            else
            {
                Flag.SetActive(true);
            }
        }

       if(king)
       {
           kingLogo.SetActive(true);
       }
       else
       {
           kingLogo.SetActive(false);
       }
	}

   public void SelectLevel()
   {
       if (PlayerPrefsHelper.GetInt(enabledKey, 0) != 1)
       {
           SoundPlayer.Instance.Play("menu_level_locked", 1f);
       }else{
           // Level, game type and map are written before Play_EnergyCheck is called. This needs a
           // GameTypeActivator on this object and a Main-tagged object carrying LevelSelect.
           PlayerPrefsHelper.SetInt("Level", current);
           PlayerPrefsHelper.SetInt("GameType", gameObject.GetComponent<GameTypeActivator>().GameType);

          PlayerPrefsHelper.SetString("Map",gameObject.GetComponent<GameTypeActivator>().map.ToString());
          GameObject.FindGameObjectWithTag("Main").GetComponent<LevelSelect>().Play_EnergyCheck();
       
       }
   }
   private void OnEnable()
   {
       enabledKey = "level" + current + "enabled";
       nextEnabledKey = "level" + next + "enabled";
   }
}
