/*
 * Moves a block by shifting its transform by each displacement times the manager's
 * blockSpeedScale. When the Tail first enters view, it reports the end to the manager if the root
 * has no default prefabs left.
 */
using UnityEngine;

namespace TinyGame
{
    public class TPlatformBlock : TBlock
    {
        public override void Awake()
        {
            base.Awake();
            this.onTailEnterSight = () =>
            {
                if (!IsValid()) return;
                if (blockRoot.isBlockEnd)
                {
                    TinyGameManager.instance.OnBlockRootEnd(this);
                }
            };
        }

        public override void Move(Vector3 displacement)
        {
            base.Move(displacement);
            transform.position += displacement * TinyGameManager.instance.blockSpeedScale;
        }
    }
}
