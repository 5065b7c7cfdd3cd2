/*
 * Hides the assigned object on Awake and shows it again when HandleAction receives true; false
 * leaves it as it is.
 */
using UnityEngine;


public class buttHider : MonoBehaviour {
    public GameObject butt;

    void Awake()
        {
            butt.SetActive(false);
        }

	void HandleAction(bool obj)
    {
        if(obj)
                {
        butt.SetActive(true);
                }
    }
}
