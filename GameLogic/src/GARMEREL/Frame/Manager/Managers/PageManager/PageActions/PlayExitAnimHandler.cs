/*
 * Queued step that plays the exit animation on the closing page and on each page stacked above it
 * that has useExitAnim set, and finishes once every animation it started has reported back.
 */
using System.Collections.Generic;
using GARMEREL.Frame.Manager.Managers.AsyncHandleManager;
using UnityEngine;

namespace GARMEREL.Frame.Manager.Managers.PageManager.PageActions
{
    public class PlayExitAnimHandler : AsyncHandleBase
    {
        private PageHandle handle;
        private Stack<PageHandle> stack;
        private string animName;
        /// <summary>
        /// max counts the animations started and count the ones finished; both start at zero.
        /// </summary>
        private int max;
        private int count;

        public PlayExitAnimHandler(PageHandle handle, Stack<PageHandle> stack, string animName)
        {
            this.handle = handle;
            this.stack = stack;
            this.animName = animName;
        }

        public override void OnStart()
        {
            // ToArray runs from the top down, so the loop covers the pages above handle first and
            // then handle itself.
            var array = stack.ToArray();
            foreach (var page in array)
            {
                if (page != handle)
                {
                    if (page.Config.useExitAnim)
                    {
                        PlayExitAnim(page);
                    }
                }
                else
                {
                    if (page.Config.useExitAnim)
                    {
                        PlayExitAnim(page);
                    }

                    //遇到自身就终止循环
                    break;
                }
            }
        }

        void PlayExitAnim(PageHandle handle)
        {
            max++;

            var go = handle.Go;
            // Activated first so that the Animator on a hidden page can run.
            go.SetActive(true);

            Animator ani = go.GetComponent<Animator>();
            Global.AnimationManager.PlayAnimWithFinishCallback(ani, animName, AnimFinish);
        }

        private void AnimFinish()
        {
            count++;
            if (count == max)
            {
                Finish();
            }
        }
    }
}
