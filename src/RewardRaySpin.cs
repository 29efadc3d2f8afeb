/*
 * Spins this object without stopping: a tagged MEC loop resets its rotation, turns it to -360
 * degrees on z over 25 seconds, then repeats.
 */
using Rotorz.Tile;
using UnityEngine;
using DG.Tweening;
using MEC;
using System.Collections.Generic;

public class RewardRaySpin : MonoBehaviour
{
    private string spinTag;

    private void Awake() {
        // A tag built from the hash code keeps each instance's coroutines apart from those of
        // other spinners.
        spinTag = this.GetHashCode() + "Spin";
    }

    // Start is called before the first frame update
    void Start()
    {
        Timing.RunCoroutine(Spin(), spinTag);
    }

    IEnumerator<float> Spin() {
        float spinTime = 25;
        while(true) {
            transform.localEulerAngles = Vector3.zero;
            yield return Timing.WaitUntilDone(Timing.RunCoroutine(transform.RotateEulerTo(new Vector3(0, 0, -360), spinTime, spinTag), spinTag));
        }
    }
}
