using System.Collections.Generic;
using Cinemachine;
using UnityEngine;

namespace TinyGame
{
    /// <summary>
    /// The block cameras of the runner. The switched-to camera gets the live priority and the others the idle one, so
    /// the brain blends to it.
    /// </summary>
    public static class VirtualCameraSwitcher
    {
        public const int LivePriority = 11;
        public const int IdlePriority = 10;

        private static readonly List<CinemachineVirtualCamera> s_Cameras = new List<CinemachineVirtualCamera>();
        private static CinemachineVirtualCamera s_Current;

        public static CinemachineVirtualCamera current
        {
            get { return s_Current; }
        }

        public static void Register(CinemachineVirtualCamera vcam)
        {
            if (vcam == null || s_Cameras.Contains(vcam))
            {
                return;
            }
            s_Cameras.Add(vcam);
            vcam.Priority = vcam == s_Current ? LivePriority : IdlePriority;
        }

        public static void Unregister(CinemachineVirtualCamera vcam)
        {
            s_Cameras.Remove(vcam);
            if (s_Current == vcam)
            {
                s_Current = null;
            }
        }

        public static void SwitchCamera(CinemachineVirtualCamera vcam)
        {
            if (vcam == null)
            {
                return;
            }
            Register(vcam);
            s_Cameras.RemoveAll(c => c == null);
            s_Current = vcam;
            foreach (CinemachineVirtualCamera camera in s_Cameras)
            {
                camera.Priority = camera == vcam ? LivePriority : IdlePriority;
            }
        }

        /// <summary>
        /// Switches to the registered camera at the index, in the order they were registered.
        /// </summary>
        public static void SwitchCamera(int index)
        {
            s_Cameras.RemoveAll(c => c == null);
            if (index >= 0 && index < s_Cameras.Count)
            {
                SwitchCamera(s_Cameras[index]);
            }
        }

        /// <summary>
        /// Switches to the camera whose GameObject has the name: a registered one, else one in the scene.
        /// </summary>
        public static void SwitchCamera(string name)
        {
            s_Cameras.RemoveAll(c => c == null);
            CinemachineVirtualCamera found = s_Cameras.Find(c => c.name == name);
            if (found == null)
            {
                foreach (CinemachineVirtualCamera camera in Object.FindObjectsOfType<CinemachineVirtualCamera>())
                {
                    if (camera.name == name)
                    {
                        found = camera;
                        break;
                    }
                }
            }
            SwitchCamera(found);
        }

        public static void SetFollow(Transform follow)
        {
            if (s_Current != null)
            {
                s_Current.Follow = follow;
            }
        }
    }
}
