/*
 * Queued step that plays the enter animation on whichever page is on top of the layer stack when
 * the step starts, and finishes from the animation's completion callback.
 */
using System.Collections.Generic;
using GARMEREL.Frame.Manager.Managers.AsyncHandleManager;
using UnityEngine;

namespace GARMEREL.Frame.Manager.Managers.PageManager.PageActions
{
    public class PlayTopPageAnimHandler : AsyncHandleBase
    {
        private Stack<PageHandle> stack;
        private string animName;

        public PlayTopPageAnimHandler(Stack<PageHandle> stack, string animName)
        {
            this.stack = stack;
            this.animName = animName;
        }

        public override void OnStart()
        {
            PageHandle handle = stack.Peek();

            var go = handle.Go;
            // Undoes the deactivation done in LoadPageHandle.OnLoaded.
            go.SetActive(true);

            Animator ani = go.GetComponent<Animator>();
            Global.AnimationManager.PlayAnimWithFinishCallback(ani, animName, Finish);
        }
    }
}
