/*
 * Serializable record pairing one Transform with one float value.
 */
using UnityEngine;

[System.Serializable]
public class NonAffectedJoints
{
    public Transform joint;
    public float effect;
}
