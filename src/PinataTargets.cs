/*
 * Holds a set of coin target transforms and exposes them through ICopyable as a dictionary under
 * one key, so the same array can be written out and read back into another instance.
 */
using System.Collections.Generic;
using UnityEngine;

public class PinataTargets : MonoBehaviour, ICopyable 
{
    const string TargetsKey = "Targets";

    [SerializeField]
    Transform[] coinTargets;
    public Transform[] CoinTargets
    {
        get
        {
            return coinTargets;
        }
    }

    void ICopyable.ConsumeCopyData(Dictionary<string, object> copyData)
    {
        coinTargets = (Transform[])copyData[TargetsKey];
    }

    Dictionary<string, object> ICopyable.GetCopyData()
    {
        var copyData = new Dictionary<string, object>();
        copyData.Add(TargetsKey, coinTargets);

        return copyData;
    }
}
