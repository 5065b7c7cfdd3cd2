/*
 * Places a UI pointer where the line from the screen center toward a world target meets the
 * ellipse inscribed in the screen, so a far-off target is marked near the edge. Start caches the
 * half screen size and its squares, and Update recomputes the offset each frame.
 */
using UnityEngine;

public class Arrows : MonoBehaviour
{
    public Transform m_Target;
    public RectTransform m_Pointer;
    public Camera m_Camera;

    private float pointerX;
    private float pointerY;
    private float sqrScreenW;
    private float sqrScreenH;
    private float targetScreenX;
    private float targetScreenY;
    private float sqrTargetX;
    private float sqrTargetY;
    private int numTests = 1000000;
    private float screenW;
    private float screenH;

    private void Start()
    {
        screenW = Screen.width / 2f;
        screenH = Screen.height / 2f;
        sqrScreenW = screenW * screenW;
        sqrScreenH = screenH * screenH;
    }

    private void Update()
    {
        Debug.LogError("m_Camera.WorldToScreenPoint(m_Target.position).x = " + m_Camera.WorldToScreenPoint(m_Target.position).x);
        targetScreenX = m_Camera.WorldToScreenPoint(m_Target.position).x - screenW;
        targetScreenY = m_Camera.WorldToScreenPoint(m_Target.position).y - screenH;
        sqrTargetX = targetScreenX * targetScreenX;
        sqrTargetY = targetScreenY * targetScreenY;

        // Scaling the offset (tx, ty) by s so that (s*tx)^2/W^2 + (s*ty)^2/H^2 = 1 gives s^2 =
        // W^2*H^2/(H^2*tx^2 + W^2*ty^2), so each coordinate below is |s*t| pulled one pixel inward
        // with its sign restored.
        float denominator = sqrScreenH * sqrTargetX + sqrScreenW * sqrTargetY;
        pointerX = (Mathf.Sqrt(sqrScreenW * sqrScreenH * sqrTargetX / denominator) - 1f) * Mathf.Sign(targetScreenX);
        pointerY = (Mathf.Sqrt(sqrScreenW * sqrScreenH * sqrTargetY / denominator) - 1f) * Mathf.Sign(targetScreenY);

        // A target inside the ellipse on both axes gets the pointer on itself; e.g. on 1920x1080
        // an offset of (100, 50) yields an ellipse point near (716, 358), so the pointer uses
        // (100, 50).
        if (Mathf.Abs(pointerX) > Mathf.Abs(targetScreenX) && Mathf.Abs(pointerY) > Mathf.Abs(targetScreenY))
        {
            pointerX = targetScreenX;
            pointerY = targetScreenY;
        }

        m_Pointer.anchoredPosition = new Vector2(pointerX, pointerY);
    }
}
