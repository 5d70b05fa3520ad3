/*
 * Queued step that synchronously hides the pages beneath the top of one layer's stack and then
 * finishes.
 */
using System.Collections.Generic;
using GARMEREL.Frame.Manager.Managers.AsyncHandleManager;

namespace GARMEREL.Frame.Manager.Managers.PageManager.PageActions
{
    public class HidePageHandler : AsyncHandleBase
    {
        private Stack<PageHandle> stack;

        public HidePageHandler(Stack<PageHandle> stack)
        {
            this.stack = stack;
        }

        public override void OnStart()
        {
            var array = stack.ToArray();

            // ToArray lists the top first, so index 0, the page just pushed, is skipped;
            // transparent pages are hidden and the walk goes on until the first opaque page, which
            // is hidden too.
            for (int i = 1; i < array.Length; i++)
            {
                var page = array[i];

                if (page.Config.isTransparentPage)
                {
                    page.Hide();
                }
                else
                {
                    page.Hide();
                    break;
                }
            }

            Finish();
        }
    }
}
