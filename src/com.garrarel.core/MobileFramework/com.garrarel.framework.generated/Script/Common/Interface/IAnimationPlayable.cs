/*
 * Contract for playable animations. It can play by mode, name, RData or AnimInfo, pause, resume
 * and stop, add or remove first- and last-frame callbacks, scale speed, seek, and read frames.
 * Most operations have a twin that takes aAttachPointPath first; UpdateAnim and Play(aPlayMode)
 * have none.
 */
using System;

namespace BelmeZa
{
    public interface IAnimationPlayable
    {
        void UpdateAnim();

        void Play(AnimationController.PlayMode aPlayMode);
        void Play(string aAnimName, AnimationController.PlayMode aPlayMode);
        void Play(RData aAnimRData, AnimationController.PlayMode aPlayMode);
        void Play(AnimInfo aAnimInfo, AnimationController.PlayMode aPlayMode);

        /// <summary>
        /// These twins put the attach point path first, so Play(path, name, mode) differs from
        /// Play(name, mode) only by that leading string.
        /// </summary>
        void Play(string aAttachPointPath, string aAnimName, AnimationController.PlayMode aPlayMode);
        void Play(string aAttachPointPath, RData aAnimRData, AnimationController.PlayMode aPlayMode);
        void Play(string aAttachPointPath, AnimInfo aAnimInfo, AnimationController.PlayMode aPlayMode);

        void Pause();
        void Pause(string aAttachPointPath);

        void Resume();
        void Resume(string aAttachPointPath);

        void Stop();
        void Stop(string aAttachPointPath);

        void AddFirstFrameTriggeredEvent(Action aCallback);
        void AddFirstFrameTriggeredEvent(string aAttachPointPath, Action aCallback);
        void RemoveFirstFrameTriggeredEvent(Action aCallback);
        void RemoveFirstFrameTriggeredEvent(string aAttachPointPath, Action aCallback);

        void AddLastFrameTriggeredEvent(Action aCallback);
        void AddLastFrameTriggeredEvent(string aAttachPointPath, Action aCallback);
        void RemoveLastFrameTriggeredEvent(Action aCallback);
        void RemoveLastFrameTriggeredEvent(string aAttachPointPath, Action aCallback);

        void SetAnimTimeScale(float aTimeScale);
        void SetAnimTimeScale(string aAttachPointPath, float aTimeScale);

        /// <summary>
        /// Seeking takes a ushort index, limited to 0 to 65535, while the frame getters return int.
        /// </summary>
        void SetAnimPosition(ushort aIndex);
        void SetAnimPosition(string aAttachPointPath, ushort aIndex);

        int GetCurrentFrame();
        int GetCurrentFrame(string aAttachPointPath);

        int GetFrameCount();
        int GetFrameCount(string aAttachPointPath);
    }
}
