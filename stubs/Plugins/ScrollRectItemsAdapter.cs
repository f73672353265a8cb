// Stand-in for the frame8 scroll-view adapter plug-in, with the members the game scripts call: the
// adapter makes a views holder for every item under the scroll view's content (no recycling, no layout).
using System;
using System.Collections.Generic;
using frame8.Logic.Misc.Visual.UI.ScrollRectItemsAdapter;
using UnityEngine;
using UnityEngine.UI;

namespace frame8.Logic.Misc.Visual.UI.ScrollRectItemsAdapter
{
    public interface ISRIA
    {
    }

    [Serializable]
    public class BaseParams
    {
        public ScrollRect scrollRect;
        [SerializeField] protected float _DefaultItemSize;

        public virtual void InitIfNeeded(ISRIA sria)
        {
        }
    }

    public abstract class BaseItemViewsHolder
    {
        public int ItemIndex;
        public RectTransform root;

        /// <summary>Makes the item from the prefab, activates it and collects its views.</summary>
        public virtual void Init(RectTransform rootPrefab, int itemIndex)
        {
            root = UnityEngine.Object.Instantiate(rootPrefab);
            root.gameObject.SetActive(true);
            ItemIndex = itemIndex;
            CollectViews();
        }

        public virtual void CollectViews()
        {
        }
    }

    public abstract class SRIA<TParams, TItemViewsHolder> : MonoBehaviour, ISRIA
        where TParams : BaseParams
        where TItemViewsHolder : BaseItemViewsHolder
    {
        [SerializeField] protected TParams _Params;
        readonly List<TItemViewsHolder> _Items = new List<TItemViewsHolder>();

        protected virtual void Start()
        {
            _Params.InitIfNeeded(this);
        }

        protected abstract TItemViewsHolder CreateViewsHolder(int itemIndex);

        protected abstract void UpdateViewsHolder(TItemViewsHolder newOrRecycled);

        /// <summary>Drops the old items and makes one views holder per item under the content.</summary>
        public void ResetItems(int itemsCount)
        {
            foreach (TItemViewsHolder old in _Items) Destroy(old.root.gameObject);
            _Items.Clear();
            for (int i = 0; i < itemsCount; i++)
            {
                TItemViewsHolder holder = CreateViewsHolder(i);
                holder.root.SetParent(_Params.scrollRect.content);
                _Items.Add(holder);
                UpdateViewsHolder(holder);
            }
        }

        public void InsertItems(int index, int itemsCount, bool contentPanEndEdgeStationary)
        {
            // index and contentPanEndEdgeStationary are ignored: every item is destroyed and made
            // again, unlike the frame8 adapter, which adds the new items at index.
            ResetItems(_Items.Count + itemsCount);
        }

        public void RemoveItems(int index, int itemsCount, bool contentPanEndEdgeStationary)
        {
            // This also ignores the index and rebuilds every remaining item.
            ResetItems(_Items.Count - itemsCount);
        }

        public TItemViewsHolder GetItemViewsHolderIfVisible(RectTransform withRoot)
        {
            // Returns the holder with that root whether or not it is in view, where the frame8
            // adapter gives null for an item that isn't visible.
            return _Items.Find(holder => holder.root == withRoot);
        }

        public void RequestChangeItemSizeAndUpdateLayout(TItemViewsHolder withViewsHolder, float requestedSize, bool keepItemEndEdgeStationary, bool maintainScrollPosition)
        {
            Vector2 size = withViewsHolder.root.sizeDelta;
            // Only this item's size changes: both flags are ignored and the other items aren't
            // laid out again, as the frame8 adapter would do.
            withViewsHolder.root.sizeDelta = _Params.scrollRect.horizontal ? new Vector2(requestedSize, size.y) : new Vector2(size.x, requestedSize);
        }
    }
}

namespace frame8.Logic.Misc.Visual.UI.ScrollRectItemsAdapter.Util
{
    /// <summary>A list whose items are made by the creator when first read.</summary>
    public class LazyList<T>
    {
        readonly Func<int, T> newValueCreator;
        readonly List<T> values = new List<T>();
        readonly List<bool> made = new List<bool>();

        public LazyList(Func<int, T> newValueCreator)
        {
            this.newValueCreator = newValueCreator;
        }

        public int Count { get { return values.Count; } }

        public T this[int index]
        {
            get
            {
                if (!made[index])
                {
                    values[index] = newValueCreator(index);
                    made[index] = true;
                }
                return values[index];
            }
        }

        public void InitWithNewCount(int newCount)
        {
            Clear();
            Insert(0, newCount);
        }

        public void Insert(int index, int count)
        {
            for (int i = 0; i < count; i++)
            {
                values.Insert(index, default(T));
                made.Insert(index, false);
            }
        }

        public void RemoveAt(int index)
        {
            values.RemoveAt(index);
            made.RemoveAt(index);
        }

        public void Clear()
        {
            values.Clear();
            made.Clear();
        }
    }
}

namespace frame8.ScrollRectItemsAdapter.Util.ExpandCollapseOnClick
{
    public interface ISizeChangesHandler
    {
        bool HandleSizeChangeRequest(RectTransform rt, float newSize);
    }
}

namespace frame8.ScrollRectItemsAdapter.Util.Drawer
{
    public class DrawerCommandPanel : MonoBehaviour
    {
        public static DrawerCommandPanel Instance;
        public Toggle freezeItemEndEdgeToggle;
    }
}

namespace frame8.ScrollRectItemsAdapter.Common
{
    public static class Utils
    {
        static readonly System.Random random = new System.Random();

        public static Color GetRandomColor()
        {
            return new Color((float)random.NextDouble(), (float)random.NextDouble(), (float)random.NextDouble());
        }
    }
}
