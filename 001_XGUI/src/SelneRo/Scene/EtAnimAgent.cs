/*
 * Animation agent for an entity that changes the animator speed and controller and fills named
 * override slots with clips, taken from the cache or from a queued bundle load.
 */
using UnityEngine;
using AssetManagement;
using System.IO;

namespace SelneRo.Scene {
    public class EtAnimAgent : EtAnimAgentLoader {
        public void  SetSpeed(float speed) {
            if(m_animator == null)return; 
            m_animator.speed = speed;
        }

        public void LuaSetController(RuntimeAnimatorController controller) {
            // Equals(null) also rejects a Unity object that has been destroyed while a reference
            // to it is still held.
            if (controller == null || controller.Equals(null)) {
                return;
            }
            InsteadController(controller, controller.name);
        }
        public void LuaSetAnimtion(AnimationClip clip,string emptyKey)
        {
			if (CanNotUse() || emptyKey == null||clip == null)
			{
				return ;
			}
			// Only a slot that already holds a clip is replaced; an empty or unknown slot is left
			// alone.
			if (overrideController[emptyKey] != null && !overrideController[emptyKey].Equals(null))
			{
				overrideController[emptyKey] = clip;
			}
		}

        public bool    NeedLodAnim(string animaPath) {
            return GetAnimClip(animaPath) == null;
        }
        /// <summary>
        /// Returns 0 when the agent cannot be used, an argument is null or the slot holds no clip;
        /// 1 when the slot's clip already has the file name of animaPath; 2 when a cached clip is
        /// swapped in at once; 3 when a load has been queued in totalLoader. For example, an
        /// animaPath ending in Run.anim against a slot holding a clip named Run returns 1.
        /// </summary>
        public int AssembleAnimation(string animaPath, string emptyKey, ActionX loadFinish = null, ActionX loadFailed = null) {
			if (CanNotUse() || emptyKey == null||animaPath == null)
			{	
				return 0;
			}
      AnimationClip raw = overrideController[emptyKey];
      if (raw != null && !raw.Equals(null)) {
        if (Path.GetFileNameWithoutExtension(animaPath) == raw.name) {
          return 1;
        }
        // The slot is cleared before the cache lookup, so when 3 is returned it stays empty until
        // the load completes, and stays empty if the load fails.
        overrideController[emptyKey] = null;

        AnimationClip clip = GetAnimClip(animaPath);
        if (clip != null) {
          overrideController[emptyKey] = clip;
          return 2;
        }

        MapftLoadWait wait = new MapftLoadWait(animaPath, typeof(AnimationClip));
        wait.onComplete = (load) =>
        {
          var clip1 = load.GetRawObject<AnimationClip>();
          if (clip1 != null) {
            this.SetCacheAnim(clip1, animaPath);
            overrideController[emptyKey] = clip1;
            if (loadFinish != null) { loadFinish(); }
          }
          else if (loadFailed != null) {
            loadFailed();
          }
        };
				totalLoader.Add(wait);
        return 3;
      }
      else {
        // loadFailed fires at once here, because there is no original clip in the slot to
        // override.
        if (loadFailed != null) {
          loadFailed();
        }
        Debug.Log("动画控制器无" + emptyKey + "原始动画\n  attempt get " + animaPath);
        return 0;
      }
    }

    public Animator animator {
      get {
        return m_animator;
      }
    }

    public bool HasController() {
      return overrideController != null;
    }

    public override void Clean() {
      base.Clean();
    }
  }
}
