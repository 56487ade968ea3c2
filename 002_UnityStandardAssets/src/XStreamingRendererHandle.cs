/*
 * Component holding a bound size, a mesh reference and material references, each given as a group
 * id plus an index within that group.
 */
using System;
using UnityEngine;

public class XStreamingRendererHandle : MonoBehaviour
{
    public float boundSize = -1;
    [Serializable]
    public class ReferenceInfo
    {
        public short referenceGroupId;
        public short referenceIndex;

        public ReferenceInfo() { }
        public ReferenceInfo(short groupId, short referenceId)
        {
            this.referenceGroupId = groupId;
            this.referenceIndex = referenceId;
        }

        public static ReferenceInfo Empty = new ReferenceInfo(-1, -1);
        public static bool IsNullOrEmpty(ReferenceInfo obj)
        {
            // A reference counts as empty when it is null or when either number is negative, as
            // with Empty's -1, -1.
            return obj == null || obj.referenceGroupId < 0 || obj.referenceIndex < 0;
        }
    }

    public ReferenceInfo meshId;
    public ReferenceInfo[] materialIds;
}
