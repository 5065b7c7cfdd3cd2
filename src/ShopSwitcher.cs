/*
 * Keeps one store object alive across scenes and removes whichever store component the flags
 * exclude. Later copies destroy themselves.
 */
using UnityEngine;

public class ShopSwitcher : MonoBehaviour {
	public static ShopSwitcher Instance;

	public bool UnityIAPShop;
	public bool DDDStore;

	void Awake()
	{
		if (Instance) 
		{
			Destroy(gameObject);
		} 
		else 
		{
			Instance = this;
			DontDestroyOnLoad(gameObject);

			if (UnityIAPShop) {
				Destroy (GetComponent<PELLATORStoreManager> ());
			}

			if (DDDStore) {
				Destroy (GetComponent<UnityIAPShop> ());
			}
		}
	}
}
