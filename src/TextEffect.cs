/*
 * Pops a UI Text in: Start sets its scale to value on every axis.
 */
using UnityEngine;
using UnityEngine.UI;
public class TextEffect : MonoBehaviour
{

    private RectTransform text;

    private Vector3 startV;

    public float value;

    // Use this for initialization
    void Start()
    {
       
        startV = new Vector3(value, value, value);
        text = gameObject.GetComponent<Text>().rectTransform;
        text.transform.localScale = startV;

    }

    void FixedUpdate()
    {
        // In FixedUpdate deltaTime is the fixed step, so at 0.02 s each step closes 4% of the
        // remaining gap to scale 1, without overshoot.
        text.transform.localScale = Vector3.Lerp(text.transform.localScale, new Vector3(1, 1, 1), Time.deltaTime * 2);
    }

    private void ScaleUp()
    {
    	text.transform.localScale *= 1.2f;
    }
}
