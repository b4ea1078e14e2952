/*
 * Tracks the rider through the chain of checkpoint flags on one route. Start waits 0.3 s, then
 * finds CheckPoint_000 under the child at index route. Each frame, Update activates that
 * checkpoint once, tests whether the rider has crossed the current one, scores the crossing right
 * or wrong with a sound, and moves on to nextCheckpoint, hiding the passed flag and showing the
 * next.
 */
using UnityEngine;
using System.Collections;

public class FlagsLogic : MonoBehaviour 
{
    public GameObject start;

    CheckpointFlag curCheckPoint;
    int missedPoints;
    /// <summary>
    /// Counts crossed checkpoints; its parity also sets the expected crossing direction.
    /// </summary>
    int totalPoints;
	[HideInInspector]
	public int route;

	IEnumerator Start()
	{
		yield return new WaitForSeconds(0.3f);
        // route must be set before the 0.3 s delay ends.
        start = transform.GetChild(route).Find("CheckPoint_000").gameObject;
	}

    CheckpointFlag GetStartCheckpointFlag()
    {
        if (start == null)
        {
            return null;
        }

        return SetActiveCheckpoint(start);
    }

    bool IsCurrentPointPassed()
    {
        Vector3 curPos = Loder.rider.transform.position;
        Vector3 curCheckPointPos = curCheckPoint.transform.position;
        Vector3 curCheckPointForward = curCheckPoint.transform.forward;
        Vector3 vecToRider = curPos - curCheckPointPos;
        Vector3 right = curCheckPoint.transform.right;

        // y is zeroed so that height differences do not affect either dot product.
        curCheckPointForward.y = 0f;
        vecToRider.y = 0f;
        right.y = 0f;

        // After an odd number of crossings the forward vector is flipped, so consecutive
        // checkpoints are crossed in opposite directions.
        if (totalPoints % 2 != 0)
        {
            curCheckPointForward = -curCheckPointForward;
        }

        float dot = Vector3.Dot(curCheckPointForward, vecToRider);
        bool passed = dot > 0f;


        if (passed)
        {
            totalPoints++;

			// A crossing scores as right when the rider is on the checkpoint's left or on its
			// line, and within 20 units of it.
			dot = Vector3.Dot(vecToRider, right);
			if(dot <= 0f && Vector3.Distance(curPos,curCheckPointPos)<20)
            {
                    Camera.main.audio.PlayOneShot(SoundsController.sounder.flagRight, Loder.info.soundVolume * 3f);
                    CursorController.cursorController.best.pointsPassed += 1;
            }
            else
            {
                    Camera.main.audio.PlayOneShot(SoundsController.sounder.flagWrong, Loder.info.soundVolume * 3f);
                    missedPoints += 1;
            }
        }

        return passed; 
    }

    void Update()
    {
        // The start lookup runs only before the first crossing, and it returns null until Start
        // has found the start flag.
        if (curCheckPoint == null && totalPoints == 0)
        {
            curCheckPoint = GetStartCheckpointFlag();
        }

        if (curCheckPoint == null)
            return; 

        if (IsCurrentPointPassed())
        {
            SetDisactiveCheckpoint(curCheckPoint.gameObject);  
            if (curCheckPoint.nextCheckpoint != null)
            { 
                curCheckPoint = SetActiveCheckpoint(curCheckPoint.nextCheckpoint);
            }
        }
    }

    void SetActiveFlag(Transform flag)
    {
        flag.animation.enabled = true;
        LineRenderer line = flag.GetComponent<LineRenderer>();
        line.enabled = true;
        Transform modFlag = flag.GetChild(0);
        modFlag.renderer.enabled = true; 
    }

    CheckpointFlag SetActiveCheckpoint(GameObject checkpoint)
    {
        Transform flag = checkpoint.transform.GetChild(0);
        if (flag == null)
            return null;
        SetActiveFlag(flag);
        return checkpoint.GetComponent<CheckpointFlag>();
    }

    void SetDisactiveFlag(Transform flag)
    {
        flag.animation.enabled = false;
        LineRenderer line = flag.GetComponent<LineRenderer>();
        line.enabled = false;
        Transform modFlag = flag.GetChild(0);
        modFlag.renderer.enabled = false;
    }

    void SetDisactiveCheckpoint(GameObject checkpoint)
    {
        Transform flag = checkpoint.transform.GetChild(0);
        if (flag == null)
            return; 
        SetDisactiveFlag(flag);
    }
}
