using System;
using System.Collections.Generic;
using GARMEREL.Frame.Common.RMTimer;
using UnityEngine;

namespace GARMEREL.Frame.Manager.Managers.AnimationManager
{
    /// <summary>
    /// Plays animator states and calls back once the animator reports the state finished, polled
    /// on the Animator channel.
    /// </summary>
    public class AnimationManager : ManagerBase.ManagerBase
    {
        private class AnimItem
        {
            public Animator animator;
            public string animName;
            public Action callback;
        }

        private List<AnimItem> playing = new List<AnimItem>();

        protected override void OnInit()
        {
            timer.AddListener(TimerType.Animator, UpdateAnims);
        }

        protected override void OnAfterInit()
        {
        }

        protected override void OnDestroy()
        {
            timer.RemoveListener(TimerType.Animator, UpdateAnims);
            playing.Clear();
        }

        public void PlayAnimWithFinishCallback(Animator animator, string animName, Action callback)
        {
            animator.Play(animName, 0, 0);
            playing.Add(new AnimItem { animator = animator, animName = animName, callback = callback });
        }

        private void UpdateAnims(float deltaTime)
        {
            // A callback may start another animation, so the list is walked as a copy.
            foreach (var item in playing.ToArray())
            {
                var info = item.animator.GetCurrentAnimatorStateInfo(0);
                if (info.IsName(item.animName) && info.normalizedTime >= 1)
                {
                    playing.Remove(item);
                    item.callback?.Invoke();
                }
            }
        }
    }
}
