/*
 * In Awake, sets the animator's "Greeting" float to a random variant and sets it to -1 when
 * BotGameControl raises CounterFinished.
 */
using System;
using UnityEngine;

public class Greeting : MonoBehaviour
{
    private Animator animator;
    private string key = "Greeting";
    private int animationCount = 5;

    void Awake()
    {
        Init();
        StartGreeting();
        Subscribe();
    }

    void OnDestroy()
    {
        // The static event would otherwise keep a delegate to this destroyed component.
        UnSubscribe();
    }

    void Subscribe()
    {
        BotGameControl.CounterFinished += StopGreeting;
    }

    void UnSubscribe()
    {
        BotGameControl.CounterFinished -= StopGreeting;
    }

    void Init()
    {
        animator = GetComponent<Animator>();
    }

    void StartGreeting()
    {
        // Next excludes its upper bound, so with animationCount 5 this picks 1 through 5.
        animator.SetFloat(key, new System.Random().Next(1, animationCount + 1));
    }

    void StopGreeting()
    {
        animator.SetFloat(key, -1);
    }
}
