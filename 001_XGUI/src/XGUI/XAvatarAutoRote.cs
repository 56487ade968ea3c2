/*
 * Spins the object about its own Y axis at speed degrees per second.
 */
using UnityEngine;

namespace XGUI
{
    public class XAvatarAutoRote : MonoBehaviour
    {
        public  float speed = 20;

        void Update()
        {
            transform.Rotate(new Vector3(0, speed * Time.deltaTime, 0));
        }
    }
}
