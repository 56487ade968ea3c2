/*
 * Holds the settings for one drawn shape: its object, target, direction vectors, center, shape
 * kind, and size, timing and offset values.
 */
using DG.Tweening;
using UnityEngine;
using SelneRo.Fight.Util;

public class DrawLineData{
    public GameObject linObj;
    public Transform target;
    public Vector3 forward;
    public Vector3 right;
    public Vector3 center;
    public FtDrawType drawType;
    public float angle = 30;
    public float radius = 10f;
    public float length = 10f;
    public float width = 10f;
    public float distance = 10f;
    public float startTime;
    public float offSetDis;
    public float offAngle;
}
