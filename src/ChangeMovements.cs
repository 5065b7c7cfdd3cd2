/*
 * Each physics step, sets the linked DestroyBlock's three jumpAble entries from this object's x
 * position. Positive x gives -2, -2, 2, negative x gives 2, -2, -2, and the band between -1 and 1
 * overrides either with -2, 2, -2.
 */
using UnityEngine;

public class ChangeMovements : MonoBehaviour {

    public DestroyBlock dest;
    private Transform currentTransform;
    private string currentname;
    // Use this for initialization
    void Start () {
        currentTransform = transform;
        currentname = gameObject.name;
    }
	
	void FixedUpdate () {
        if (currentTransform.position.x > 0)
        {
            currentname = "ctrl_Left";
            if(dest != null)
            {
                dest.jumpAble[0] = -2;
                dest.jumpAble[1] = -2;
                dest.jumpAble[2] = 2;
            }
           
        }
        else if (currentTransform.position.x < 0)
        {
            currentname = "ctrl_Right";
            if (dest != null)
            {
                dest.jumpAble[0] = 2;
                dest.jumpAble[1] = -2;
                dest.jumpAble[2] = -2;
            }
        }

        // Runs after the sign check, so for x = 0.5 the right-side pattern is written first and
        // then replaced by the middle one; x = 0 skips the first two branches.
        if(currentTransform.position.x < 1)
        {
            if(currentTransform.position.x > -1)
            {
                if (dest != null)
                {
                    dest.jumpAble[0] = -2;
                    dest.jumpAble[1] = 2;
                    dest.jumpAble[2] =-2;
                }

            }
               
        }

       
            

    }
}
