#if UNITY_EDITOR
using UnityEditor;
using DG.Tweening;
#endif

using UnityEngine;
using System;
using System.Collections.Generic;

public class SportLibrary : ScriptableObject
{
    [Serializable]
    public class SportCurve : ICloneable
    {
        public AnimationCurve curveFoward;          //向前速度
        public AnimationCurve curveUp;              //向上速度
        public AnimationCurve curveRight;           //向右速度

        public AnimationCurve curve3DPosX;          //绝对位置X
        public AnimationCurve curve3DPosY;          //绝对位置Y
        public AnimationCurve curve3DPosZ;          //绝对位置Z

        public AnimationCurve curveScaleX;          //缩放X
        public AnimationCurve curveScaleY;          //缩放Y
        public AnimationCurve curveScaleZ;          //缩放Z

        public AnimationCurve curveRotateX;          //旋转X
        public AnimationCurve curveRotateY;          //旋转Y
        public AnimationCurve curveRotateZ;          //旋转Z

        AnimationCurve CloneCurve(AnimationCurve curve)
        {
            AnimationCurve c = new AnimationCurve();
            if (curve != null)
            {
                for (int i = 0; i < curve.length; i++)
                {
                    c.AddKey(curve[i]);
                }
            }
            return c;
        }

        public object Clone()
        {
            SportCurve c = new SportCurve()
            {
                curveFoward = CloneCurve(curveFoward),
                curveUp = CloneCurve(curveUp),
                curveRight = CloneCurve(curveRight),

                curve3DPosX = CloneCurve(curve3DPosX),
                curve3DPosY = CloneCurve(curve3DPosY),
                curve3DPosZ = CloneCurve(curve3DPosZ),

                curveScaleX = CloneCurve(curveScaleX),
                curveScaleY = CloneCurve(curveScaleY),
                curveScaleZ = CloneCurve(curveScaleZ),

                curveRotateX = CloneCurve(curveRotateX),
                curveRotateY = CloneCurve(curveRotateY),
                curveRotateZ = CloneCurve(curveRotateZ),
            };
            return c;
        }
    }
    [Serializable]
    public class SportCurveObject : ICloneable
    {
        public int curveId;
        public string desc;
        public long creatDate;
        public bool isBuilding;

        public SportCurve sportCurve = new SportCurve();

        public object Clone() { return MemberwiseClone(); }
    }

    public List<SportCurveObject> list = new List<SportCurveObject>();
    public SportCurveObject CopyData(int index, bool isBuilding = false)
    {
        SportCurveObject temp = GetCurve(index);
        int curveId = list.Count>0? list[list.Count - 1].curveId :0;
        SportCurveObject curveObject = new SportCurveObject();
        curveObject = temp.Clone() as SportCurveObject;
        curveObject.sportCurve = temp.sportCurve.Clone() as SportCurve;
        curveObject.curveId = curveId + 1;
        System.TimeSpan ts = DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0, 0);
        curveObject.creatDate = Convert.ToInt64(ts.TotalMilliseconds);
        curveObject.isBuilding = isBuilding;
        list.Add(curveObject);

        return curveObject;
    }

    public SportCurveObject AddCurve( bool isBuilding = false)
    {
        int curveId = list.Count > 0 ? list[list.Count - 1].curveId : 0;
        SportCurveObject curveObject = new SportCurveObject();
        curveObject.curveId = curveId + 1;
        System.TimeSpan ts = DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0, 0);
        curveObject.creatDate = Convert.ToInt64(ts.TotalMilliseconds);
        curveObject.isBuilding = isBuilding;
        list.Add(curveObject);
        return curveObject;
    }
    public SportCurveObject AddCurve(AnimationCurve px, AnimationCurve py, AnimationCurve pz)
    {
        int curveId = list.Count > 0 ? list[list.Count - 1].curveId : 0;
        SportCurveObject curveObject = new SportCurveObject();
        curveObject.curveId = curveId + 1;
        curveObject.sportCurve.curve3DPosX = px;
        curveObject.sportCurve.curve3DPosY = py;
        curveObject.sportCurve.curve3DPosZ = pz;
        System.TimeSpan ts = DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0, 0);
        curveObject.creatDate = Convert.ToInt64(ts.TotalMilliseconds);
        curveObject.isBuilding = false;
        list.Add(curveObject);
        return curveObject;
    }

    public SportCurveObject AddTestCurve(bool isBuilding = false)
    {
        int curveId = list.Count > 0 ? list[list.Count - 1].curveId : 0;
        SportCurveObject curveObject = new SportCurveObject();
        curveObject.curveId = curveId + 1;
        System.Random r = new System.Random();
        int offsetT = r.Next(1, 20);

        curveObject.sportCurve.curveFoward = RandomCurve();
        curveObject.sportCurve.curveRight = RandomCurve();
        curveObject.sportCurve.curveUp = RandomCurve();
        System.TimeSpan ts = DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0, 0);
        curveObject.creatDate = Convert.ToInt64(ts.TotalMilliseconds);
        curveObject.isBuilding = isBuilding;
        list.Add(curveObject);
        return curveObject;
    }

    AnimationCurve RandomCurve()
    {
        AnimationCurve curve = new AnimationCurve();
        System.Random r = new System.Random();
        curve = AnimationCurve.Linear(r.Next(1, 20), r.Next(1, 20), r.Next(1, 20), r.Next(1, 20));
        int count = r.Next(1, 20);
        for (int j = 0; j < count; j++)
        {
            int offset = r.Next(10, 100);
            Keyframe keyframe = new Keyframe(offset, offset);
            curve.AddKey(keyframe);
        }
        return curve;
    }

    public SportCurveObject DelCurve(int id)
    {
        SportCurveObject curveObject = null;
        int index = -1;
        for (int i = 0; i < list.Count; i++)
        {
            if (list[i].curveId == id)
            {
                curveObject = list[i];
                index = i;
                break;
            }
        }
        if (curveObject != null && !curveObject.isBuilding)
        {
            list.RemoveAt(index);
        }
        return curveObject;
    }

    public SportCurveObject GetCurve(int id)
    {
        SportCurveObject curveObject = null;
        for(int i=0;i< list.Count;i++)
        {
            if (list[i].curveId == id)
            {
                curveObject = list[i];
                break;
            }
        }
        return curveObject;
    }

    public static SportLibrary sl;
    public const string assetpath = "Assets/Scripts/SerializedObjects/SportLibrary.asset";

    public static SportLibrary GetCurvelibrary()
    {
        if (sl == null)
        {
#if UNITY_EDITOR
            sl = AssetDatabase.LoadAssetAtPath(assetpath, typeof(SportLibrary)) as SportLibrary;
#endif
        }
        return sl;
    }
}
