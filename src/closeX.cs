/*
 * Hides its parent object, then shows an interstitial ad.
 */
using UnityEngine;

public class closeX : MonoBehaviour {

    public void Close()
    {
        transform.parent.gameObject.SetActive(false);
        CustomeInterstitial.instance.Show();
    }

}
