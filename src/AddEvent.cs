/*
 * Finds the Player-tagged object at Start. Only if its animator controller's name contains "v2",
 * it adds a PointerUp entry to this object's EventTrigger, and that entry raises the player's
 * forward multiplier by 0.04 on every release.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class AddEvent : MonoBehaviour
{
    private EventTrigger trigger;
    private EventTrigger.Entry entry;
    private GameObject _gameObject;
    private float coefPlayer = 0.04f;

    private void Start()
    {
        Buffering();
        if (_gameObject.GetComponent<Animator>().runtimeAnimatorController.name.Contains("v2"))
        {
            AddEventToEventTrigger(_gameObject, EventTriggerType.PointerUp, coefPlayer);
        }
    }

    private void Buffering()
    {
        _gameObject = GameObject.FindGameObjectWithTag("Player");
    }

    private void AddEventToEventTrigger(GameObject currentObject, EventTriggerType type, float _coef)
    {
        trigger = GetComponent<EventTrigger>();
        entry = new EventTrigger.Entry();
        entry.eventID = type;
        // The lambda captures currentObject and _coef, so later changes to coefPlayer do not
        // affect an entry that was already added.
        entry.callback.AddListener((eventData) =>
        {
            currentObject.GetComponent<ThirdPersonCharacter>().IncrementForwardMultiply(_coef);
        });
        trigger.triggers.Add(entry);
    }
}
