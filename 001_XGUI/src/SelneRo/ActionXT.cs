using UnityEngine;

namespace SelneRo
{
    // The callback that receives a loaded object's transform (null when the load failed).
    public delegate void ActionXT(Transform trans);
}
