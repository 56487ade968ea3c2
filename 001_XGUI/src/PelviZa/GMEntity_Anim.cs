/*
 * Bakes an avatar animator's motion with Unity's animation recorder and then scrubs playback by
 * hand. Anim_StartRecording runs as a coroutine and waits one frame. It then records about six
 * seconds by stepping the animator through Anim_UpdateFrame, switches to playback, and reports the
 * longest stop time through recorderDone. Anim_ManuaUpdate uses that stop time as a limit and sets
 * playbackTime from currentTime on each animator that passes the tag filter. Anim_Reset clears the
 * shared flags and filters, stops playback and recording on the animators, and stops
 * recordCoroutine on mainAvatar.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace PelviZa
{
    public partial class GMEntity
    {
        IEnumerator Anim_StartRecording(Animator animator, int trigger, int integer, int integerValue)
        {
            // The first resume comes one frame after the coroutine starts; everything below then
            // runs within that frame, because there are no further yields.
            yield return null;
            animator.StopPlayback();
            animator.recorderStartTime = 0f;
            isRecord = true;
            Animator localAnimator = animator;
            // nextClip is the override clip for the next state during a transition, otherwise for
            // the current state. It is null when this animator is not the part-0 animator or no
            // override matches, and then the current clip's frame rate is used.
            AnimationClip nextClip = Anim_GetAnimatorStateClip(localAnimator, localAnimator.IsInTransition(0));
            AnimatorClipInfo currentClip = animator.GetCurrentAnimatorClipInfo(0)[0];
            float frameRete = (nextClip != null) ? nextClip.frameRate : currentClip.clip.frameRate;
            // Six seconds of frames plus two. At 30 fps this is 182 frames, and Anim_UpdateFrame
            // steps 181 times at 1/30 s, so about 6.03 s is recorded.
            int frameCount = (int)(6f * frameRete + 2f);
            localAnimator.StartRecording(frameCount);
            Anim_UpdateFrame(frameCount, localAnimator, frameRete);
            localAnimator.StopRecording();
            localAnimator.StartPlayback();
            // Keeps the largest stop time of any recording. Anim_Reset does not clear it, so it
            // only grows.
            if (recorderStopTime < localAnimator.recorderStopTime)
            {
                recorderStopTime = localAnimator.recorderStopTime;
            }
            if (recorderDone != null)
            {
                recorderDone(recorderStopTime);
            }
        }

        /// <summary>
        /// Finds the clip an AnimatorOverrideController puts in place of the state's clip. It
        /// returns null for any animator other than the part-0 animator, for controllers that are
        /// not override controllers, and when nothing matches.
        /// </summary>
        private AnimationClip Anim_GetAnimatorStateClip(Animator animator, bool isNext = false)
        {
            Animator animator2 = Anim_GetAnimator(0);
            if (animator != animator2)
            {
                return null;
            }

            AnimatorStateInfo animatorStateInfo = animator.GetCurrentAnimatorStateInfo(0);

            if (isNext)
            {
                animatorStateInfo = animator.GetNextAnimatorStateInfo(0);
            }
            if (!animator)
            {
                return null;
            }
            AnimatorOverrideController animatorOverrideController = animator.runtimeAnimatorController as AnimatorOverrideController;
            if (!animatorOverrideController)
            {
                return null;
            }
            List<KeyValuePair<AnimationClip, AnimationClip>> list = ListPool<KeyValuePair<AnimationClip, AnimationClip>>.Get();
            animatorOverrideController.GetOverrides(list);
            if (list.Count <= 0)
            {
                ListPool<KeyValuePair<AnimationClip, AnimationClip>>.Release(list);
                return null;
            }
            foreach (KeyValuePair<AnimationClip, AnimationClip> keyValuePair in list)
            {
                // A state matches when its name equals the original clip's name. The first
                // matching pair wins and its replacement clip is returned.
                if (animatorStateInfo.IsName(keyValuePair.Key.name))
                {
                    return keyValuePair.Value;
                }
            }
            return null;
        }

        /// <summary>
        /// Pose only: currentTime is not advanced here. Each animator is set to currentTime and
        /// evaluated, and this happens only while currentTime is below the recorded stop time.
        /// </summary>
        private void Anim_ManuaUpdate()
        {
            if (!isPlaying || mainAvatarAnimators == null)
            {
                return;
            }
            if (currentTime < recorderStopTime)
            {
                foreach (KeyValuePair<int, Animator> keyValuePair in mainAvatarAnimators)
                {
                    int num;
                    // A tag of -1 accepts every known type. Otherwise every bit of the type's tag
                    // must be set in tag. For example, tag 0b0110 accepts 0b0010 but rejects
                    // 0b0011.
                    if (XAvatar.typeToTag.TryGetValue(keyValuePair.Key, out num) && (tag == -1 || (tag & num) == num) && Anim_ValidAmiator(keyValuePair.Value))
                    {
                        // Returning here ends the loop, so animators later in the dictionary are
                        // not posed this frame.
                        if (!string.IsNullOrEmpty(checkClipExist) && !Anim_IsAnimationClipExist(keyValuePair.Value, checkClipExist))
                        {
                            return;
                        }
                        Animator value = keyValuePair.Value;
                        value.playbackTime = currentTime;
                        // Update(0) re-evaluates the pose at the new playbackTime without moving
                        // time forward.
                        value.Update(0f);
                    }
                }
            }
        }

        /// <summary>
        /// Steps frameCount-1 times at a fixed interval of 1/frameRete seconds, so recording does
        /// not depend on the real frame time.
        /// </summary>
        private void Anim_UpdateFrame(int frameCount, Animator animator, float frameRete)
        {
            for (int i = 0; i < frameCount - 1; i++)
            {
                Animator animator2 = animator;
                animator2.Update(1f / frameRete);
            }
        }

        public void Anim_Play()
        {
            isPlaying = true;
            Anim_Bake();
        }

        public void Anim_Stop()
        {
            isPlaying = false;
            currentTime = 0f;
        }

        /// <summary>
        /// Clears the shared playback state. Because tag becomes -1 before the loop, the filter
        /// below passes every animator whose type has a tag.
        /// </summary>
        public void Anim_Reset()
        {
            trigger = 0;
            integerValue = 0;
            integer = 0;
            checkClipExist = string.Empty;
            tag = -1;
            currentTime = 0f;
            isPlaying = false;
            recorderDone = null;
            hasBake = false;
            isRecord = false;
            foreach (KeyValuePair<int, Animator> keyValuePair in mainAvatarAnimators)
            {
                int num;
                if (!XAvatar.typeToTag.TryGetValue(keyValuePair.Key, out num))
                {
                    continue;
                }
                if (tag != -1 && (tag & num) != num)
                {
                    continue;
                }
                if (Anim_ValidAmiator(keyValuePair.Value))
                {
                    if (!string.IsNullOrEmpty(checkClipExist) && !Anim_IsAnimationClipExist(keyValuePair.Value, checkClipExist))
                    {
                        return;
                    }
                    Animator value = keyValuePair.Value;
                    value.StopPlayback();
                    value.StopRecording();
                }
            }
            // The coroutine was started on mainAvatar, so it must be stopped there.
            if (recordCoroutine != null)
            {
                mainAvatar.StopCoroutine(recordCoroutine);
                recordCoroutine = null;
            }
        }
    }
}
