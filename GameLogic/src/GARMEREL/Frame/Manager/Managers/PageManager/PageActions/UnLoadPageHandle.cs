/*
 * Queued step that removes a page, first unloading every page stacked above it in the same layer;
 * it then runs the caller's callback and finishes synchronously.
 */
using System;
using System.Collections.Generic;
using GARMEREL.Frame.Manager.Managers.AsyncHandleManager;

namespace GARMEREL.Frame.Manager.Managers.PageManager.PageActions
{
    public class UnLoadPageHandle : AsyncHandleBase
    {
        private int id;
        private List<PageHandle> pageList;
        private Dictionary<PageLayerType, Stack<PageHandle>> pageStacks;
        private Action<int> releaseAction;
        private Action unloadCallback;
        private Stack<PageHandle> stack;

        public UnLoadPageHandle(int id, List<PageHandle> pageList, Dictionary<PageLayerType, Stack<PageHandle>> pageStacks, Action<int> releaseAction, Action unloadCallback)
        {
            this.id = id;
            this.pageList = pageList;
            this.pageStacks = pageStacks;
            this.releaseAction = releaseAction;
            this.unloadCallback = unloadCallback;
        }

        private void UnLoad(int id)
        {
            PageHandle handle = pageList[id];

            // 获取页面层级
            stack = pageStacks[handle.LayerType];
            // Pages above the target are unloaded recursively from the top, at most 100
            // iterations; with C, B, A listed from the top, closing A unloads C, then B, then A.
            for (int i = 0; i < 100; i++)
            {
                if (stack.Peek() != handle)
                {
                    UnLoad(stack.Peek().Id);
                }
                else
                {
                    break;
                }
            }
            stack.Pop();
            handle.UnLoad();

            // The slot is set to null rather than removed, so the other ids keep their index; the
            // id goes back to PageManager's free queue.
            pageList[handle.Id] = null;
            releaseAction.Invoke(id);
        }

        public override void OnStart()
        {
            UnLoad(id);

            unloadCallback?.Invoke();

            Finish();
        }
    }
}
