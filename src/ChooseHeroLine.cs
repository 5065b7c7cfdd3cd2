/*
 * Drives one hero button in a row of sibling buttons. Start decides whether the hero is locked and
 * shows the matching avatar. For a Santa hero the lock depends on the "Santa" pref, polled each
 * second until it is set; for other heroes it depends on LevelSelect stars and crutch. ButtonClick
 * selects this hero, deactivates the previously chosen sibling and writes the choice into
 * LevelSelect. A second click on the same button deselects it.
 */
using UnityEngine;

public class ChooseHeroLine : MonoBehaviour
{
    public bool Santa;
    public bool chosen;
    public bool locked;

    [Header("Need to Unlock")]
    public int stars;
    public UILabel starsLabel;

    public int crutch;
    public UILabel crutchLabel;

    [Header("Textures")]
    public Texture on;
    public Texture off;
    private TweenScale tween;
    private UITexture currentTexture;

    [Header("Icon")]
    public UIWidget child;

    [Header("Avatar")]
    public Texture avatarOpen;
    public Texture avatarLock;
    public GameObject locker;
    public GameObject needToOpen;
    public TweenPosition avatarPos;
    private TweenAlpha avatarAlpha;

    private ChooseHeroLine[] heroesBut;

    void Start()
    {
        chosen = false;


        if (Santa)
        {
            if (PlayerPrefs.GetInt("Santa") == 1)
            {
                locked = false;
            }
            else
            {
                InvokeRepeating("IfFullPackBought", 0, 1);
                locked = true;
            }
        }


        else if (LevelSelect.stars >= stars && LevelSelect.crutch >= crutch)
        {
            locked = false;
        }
        else locked = true;

        // Lock visuals appear only when a stars label is assigned; without one, the avatar shows
        // as open even if the hero is locked.
        if (locked && starsLabel != null)
        {
            avatarPos.gameObject.GetComponent<UITexture>().mainTexture = avatarLock;
            locker.SetActive(true);
            if (needToOpen != null)
            {
                needToOpen.SetActive(true);
            }
        }
        else
        {
            avatarPos.gameObject.GetComponent<UITexture>().mainTexture = avatarOpen;
            locker.SetActive(false);
            if (needToOpen != null)
            {
                needToOpen.SetActive(false);
            }
        }
        avatarPos.gameObject.SetActive(false);
        avatarAlpha = avatarPos.gameObject.GetComponent<TweenAlpha>();

        tween = gameObject.GetComponent<TweenScale>();
        tween.enabled = false;
        currentTexture = gameObject.GetComponent<UITexture>();

        // Sibling buttons in hierarchy order. ButtonClick reaches the previous hero at index
        // heroRunners - 1, so the button named N must sit at position N - 1 here.
        heroesBut = transform.parent.GetComponentsInChildren<ChooseHeroLine>();
        if (starsLabel != null)
        {
            starsLabel.text = stars.ToString();
            crutchLabel.text = crutch.ToString();
        }
    }

    void Update()
    {

    }

    public void ButtonClick()
    {
        SoundPlayer.Instance.Play("click", 1);
        if (!chosen)
        {
            // heroRunners 0 means no hero is chosen yet, so there is nothing to deactivate.
            if (LevelSelect.heroRunners != 0)
            {
                heroesBut[LevelSelect.heroRunners - 1].Deactivate();
            }
            chosen = true;
            LevelSelect.locked = locked;
            // The object's name must parse as the hero number, starting at 1.
            LevelSelect.heroRunners = int.Parse(gameObject.name);

            tween.enabled = true;
            tween.duration = 0.3f;
            tween.PlayForward();

            avatarAlpha.ResetToBeginning();

            avatarPos.gameObject.SetActive(true);
            avatarPos.enabled = true;
            avatarPos.ResetToBeginning();
            avatarPos.Play();

            currentTexture.mainTexture = on;

            // Raising depth by 2 draws the chosen button above its neighbours; Deactivate lowers
            // it by the same amount, so the two calls must stay paired.
            gameObject.GetComponent<UIWidget>().depth += 2;
            locker.GetComponent<UIWidget>().depth += 2;
            child.depth += 2;
        }
        else Deactivate();
    }

    public void Deactivate()
    {
        chosen = false;
        // Clearing a choice leaves LevelSelect marked locked with no hero, whatever this hero's
        // own lock state is.
        LevelSelect.locked = true;
        LevelSelect.heroRunners = 0;

        tween.enabled = true;
        tween.duration = 0.1f;
        tween.PlayReverse();

        avatarAlpha.enabled = true;
        avatarAlpha.ResetToBeginning();
        avatarAlpha.Play();

        currentTexture.mainTexture = off;

        gameObject.GetComponent<UIWidget>().depth -= 2;
        locker.GetComponent<UIWidget>().depth -= 2;
        child.depth -= 2;
    }

    /// <summary>
    /// Polled each second for a locked Santa hero; once the pref reads 1, it unlocks the visuals
    /// and cancels its own polling.
    /// </summary>
    void IfFullPackBought()
    {
        if (PlayerPrefs.GetInt("Santa") == 1)
        {
            locked = false;
            avatarPos.gameObject.GetComponent<UITexture>().mainTexture = avatarOpen;
            locker.SetActive(false);
            if (needToOpen != null)
            {
                needToOpen.SetActive(false);
            }
            CancelInvoke("IfFullPackBought");
        }
    }
}
