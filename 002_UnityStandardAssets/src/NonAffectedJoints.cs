/*
 * Serializable pair of a joint transform and a float effect value.
 */
using System;
using UnityEngine;
using Random = UnityEngine.Random;

[Serializable]
public class NonAffectedJoints
{
    public Transform joint;
    public float effect;
}
