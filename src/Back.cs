/*
 * Fills and orders a records panel. It shows the player's saved record and name, then sorts the
 * child rows by the score label in each row's fifth child and moves them into rank order. The
 * parent is hidden in Awake and toggled by OpenRecord and BackRecord, so Start runs on the first
 * activation.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class back : MonoBehaviour 
{
    public UILabel recLabel;
    public UILabel nameLabel;

    List<Transform> firstArray = new List<Transform>();
    List<Transform> afterSortArray = new List<Transform>();
    List<int> scores = new List<int>();

    private Vector3[] pos;
    int yourRecord;
    void Awake()
    {
        transform.parent.gameObject.SetActive(false);
    }

    void Start()
    {
        yourRecord = PlayerPrefsHelper.GetInt("Record", 0);
        recLabel.text = "" + yourRecord;
        if (PlayerPrefsHelper.HasKey("YourName"))
        {
            nameLabel.text = PlayerPrefsHelper.GetString("YourName", "");
        }
        

        // The array holds eight positions, so the panel must have no more than eight child rows.
        // Each score label must parse as an integer, or int.Parse throws.
        Vector3[] positions = new Vector3[8];
        for (int i = 0; i < transform.childCount; i++)
        {
            positions[i] = transform.GetChild(i).position;

            firstArray.Add(transform.GetChild(i));
            afterSortArray.Add(transform.GetChild(i));

            scores.Add(int.Parse(transform.GetChild(i).GetChild(4).GetComponent<LocalizedUILabel>().text));
        }


        // The sort is ascending by score, so afterSortArray[0] holds the lowest score.
        afterSortArray.Sort(new back.sort());

        for (int i = 0; i < afterSortArray.Count; i++)
        {
            // The highest score takes the first child's position and rank 1. With three rows, the
            // lowest goes to the third row's position and is labelled "3".
            afterSortArray[i].transform.position = positions[afterSortArray.Count - 1 - i];

            afterSortArray[i].transform.GetChild(0).GetComponent<UILabel>().text = "" + (afterSortArray.Count - i);
        }
        // The lowest-scoring row is hidden.
        afterSortArray[0].gameObject.SetActive(false);
    }
    public void BackRecord()
    {
        transform.parent.gameObject.SetActive(false);
    }

    public void OpenRecord()
    {
        transform.parent.gameObject.SetActive(true);
    }

    private class sort : IComparer<Transform>
    {
        int IComparer<Transform>.Compare(Transform _objA, Transform _objB)
        {
            int a = int.Parse(_objA.GetChild(4).GetComponent<LocalizedUILabel>().text);
            int b = int.Parse(_objB.GetChild(4).GetComponent<LocalizedUILabel>().text);
            return a.CompareTo(b);
        }
    }
}
