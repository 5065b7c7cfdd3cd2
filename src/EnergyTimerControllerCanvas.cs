using UnityEngine;

/// <summary>
/// Energy timer panel of the canvas menu (referenced by CanvasController.currentETCC).
/// </summary>
public class EnergyTimerControllerCanvas : MonoBehaviour
{
}
