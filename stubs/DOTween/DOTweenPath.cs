// Stand-in for DOTween Pro's path component (DG.Tweening.DOTweenPath): DOPlay moves this object along its waypoints over its duration.
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public class DOTweenPath : MonoBehaviour
    {
        public List<Vector3> wps = new List<Vector3>();
        public float duration = 1f;
        public PathType pathType = PathType.CatmullRom;
        Tween tween;

        public void DOPlay()
        {
            if (tween != null) tween.Kill();
            tween = transform.DOPath(wps.ToArray(), duration, pathType, PathMode.Full3D, 10);
        }
    }
}
