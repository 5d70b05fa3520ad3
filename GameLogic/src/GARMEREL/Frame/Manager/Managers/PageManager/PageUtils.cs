/*
 * Helpers for placing UI pages. GenAllChildNameMap walks every descendant of a root, including
 * inactive ones, and maps each node's dotted path to its transform. AnchorPage moves a page under
 * the UIRoot layer for its layer type and keeps its position, size and scale.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

namespace GARMEREL.Frame.Manager.Managers.PageManager
{
    public class PageUtils
    {
        public static Dictionary<string, Transform> GenAllChildNameMap(GameObject root)
        {
            Dictionary<string, Transform> names = new Dictionary<string, Transform>();
            // children aren't built correctly. 0 index element will be gameobject itself
            var transforms = root.GetComponentsInChildren<Transform>(true);

            Stack<Transform> parents = new Stack<Transform>();
            Stack<string> parentNames = new Stack<string>();

            // Starts at 1 to skip the root. The loop relies on depth-first order, so the stacks
            // always hold the path from a top-level child down to the node before this one.
            for (int i = 1; i < transforms.Length; i++)
            {
                Transform child = transforms[i];

                if (parents.Count == 0)
                {
                    parents.Push(child);
                    parentNames.Push(child.name);
                    // Top-level children are stored under their plain name, so a later node with
                    // the same path overwrites the earlier one.
                    names[parentNames.Peek()] = child;
                }
                else if (child.parent == parents.Peek())
                {
                    parents.Push(child);
                    // Keys join the names with dots, e.g. "A.A1" for A1 under A.
                    parentNames.Push($"{parentNames.Peek()}.{child.name}");
                    names[parentNames.Peek()] = child;
                }
                else if (child.parent != parents.Peek())
                {
                    // The node is not a child of the stack top, so the path unwinds one level and
                    // the same node is checked again. For example, with R/A/A1 followed by R/B, B
                    // pops A1, then pops A, and is then stored as "B".
                    parents.Pop();
                    parentNames.Pop();
                    //跳过前一节点
                    i--;
                }
            }


            return names;
        }

        public static void AnchorPage(GameObject page, UIRoot uiRoot, PageLayerType type)
        {
            var pos = Vector3.zero;
            var size = Vector2.zero;
            var scale = Vector3.one;

            // Layout values are read before reparenting because SetParent keeps the world
            // position, which changes the local values. They are written back afterwards.
            RectTransform rect = page.GetComponent<RectTransform>();
            if (rect != null)
            {
                pos = rect.anchoredPosition;
                size = rect.sizeDelta;
                scale = rect.localScale;
            }
            else
            {
                pos = page.transform.localPosition;
                scale = page.transform.localScale;
            }

            // 设置父节点
            if (type == PageLayerType.Normal)
            {
                // Only Normal, Fixed and Popup get a new parent here; any other layer type keeps
                // its current parent.
                page.transform.SetParent(uiRoot.normalLayer.transform);
            }
            else if (type == PageLayerType.Fixed)
            {
                page.transform.SetParent(uiRoot.fixedLayer.transform);
            }
            else if (type == PageLayerType.Popup)
            {
                page.transform.SetParent(uiRoot.popupLayer.transform);
            }

            //还原 ui位置信息

            if (rect != null)
            {
                // The local position first puts z back to 0; the anchored position set after it
                // restores the saved place relative to the anchors.
                rect.localPosition = pos;
                rect.anchoredPosition = pos;
                rect.sizeDelta = size;
                rect.localScale = scale;
            }
            else
            {
                page.transform.localPosition = pos;
                page.transform.localScale = scale;
            }
        }
    }
}
