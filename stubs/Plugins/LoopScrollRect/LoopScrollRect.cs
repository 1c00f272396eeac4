// Stands in for the LoopScrollRect plug-in (a recycling scroll list): a window of pooled cells over totalCount items.
using System;
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    /// <summary>
    /// Items are laid out in rows of contentConstraintCount (the content's fixed grid count, else 1). The
    /// scroll position counts rows from the first one; at most windowSize cells are out at once, taken from
    /// ResourceManager's pool named prefabName, parented under content and filled by setNewItemData. Dragging,
    /// the normalized position, the content's position or the velocity move the window. A pull past the start
    /// or the end by more than threshold reports onReachTopThreshold / onReachBottomThreshold when it is let go
    /// (a list inside a pull-down refresh, parentScrollRect, hands a pull past the start on to it instead),
    /// and scrolling forward to the last item reports reachTailNotify once for each totalCount.
    /// </summary>
    public abstract class LoopScrollRect : UIBehaviour, IInitializePotentialDragHandler, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        public enum MovementType
        {
            Unrestricted,
            Elastic,
            Clamped
        }

        public string prefabName;
        public int totalCount;
        public int windowSize = 12;
        public float threshold = 100;
        public RectTransform content;
        public bool horizontal;
        public bool vertical = true;
        public MovementType movementType = MovementType.Elastic;
        public float decelerationRate = 0.135f;
        public ScrollRectExtend parentScrollRect;

        public Action<GameObject, int> setNewItemData;
        public Action onReachTopThreshold;
        public Action onReachBottomThreshold;
        public Action reachTailNotify;

        public Vector2 velocity { get; set; }

        /// <summary>-1 when dragging up scrolls forward (vertical), 1 when dragging left does (horizontal).</summary>
        protected int directionSign = -1;
        protected GridLayoutGroup m_GridLayout;
        /// <summary>The items that have cells now: itemTypeStart up to, not including, itemTypeEnd.</summary>
        protected int itemTypeStart;
        protected int itemTypeEnd;

        readonly List<GameObject> cells = new List<GameObject>();
        float position;
        bool dragging;
        int notifiedTail = -1;
        Vector2 contentPosition;

        protected abstract float GetSize(RectTransform item);
        protected abstract float GetDimension(Vector2 vector);
        protected abstract Vector2 GetVector(float value);

        /// <summary>The plug-in's bounds-driven fill; this list fills by item window instead and never calls it.</summary>
        protected virtual bool UpdateItems(Bounds viewBounds, Bounds contentBounds)
        {
            return false;
        }

        protected float contentSpacing
        {
            get { return m_GridLayout != null ? GetDimension(m_GridLayout.spacing) : 0; }
        }

        protected int contentConstraintCount
        {
            get
            {
                if (m_GridLayout == null && content != null) m_GridLayout = content.GetComponent<GridLayoutGroup>();
                if (m_GridLayout == null || m_GridLayout.constraint == GridLayoutGroup.Constraint.Flexible) return 1;
                return Math.Max(1, m_GridLayout.constraintCount);
            }
        }

        public bool isAtBegin
        {
            get { return position <= 0; }
        }

        /// <summary>0 at the start, 1 at the end (0 when all items fit); beyond while pulled.</summary>
        public float verticalNormalizedPosition
        {
            get
            {
                float max = maxPosition();
                return max > 0 ? position / max : 0;
            }
            set { scrollTo(value * maxPosition()); }
        }

        public void RefillCells(int offset = 0)
        {
            returnAllCells();
            velocity = Vector2.zero;
            notifiedTail = -1;
            position = Mathf.Clamp(offset / contentConstraintCount, 0, maxPosition());
            updateWindow();
        }

        /// <summary>Fills the cells that are out again from their items.</summary>
        public void RefreshCells()
        {
            updateWindow();
            for (int i = 0; i < cells.Count; i++)
            {
                fill(cells[i], itemTypeStart + i);
            }
        }

        public void ClearCells()
        {
            returnAllCells();
            totalCount = 0;
            position = 0;
            velocity = Vector2.zero;
            notifiedTail = -1;
        }

        public virtual void OnInitializePotentialDrag(PointerEventData eventData)
        {
            velocity = Vector2.zero;
        }

        public virtual void OnBeginDrag(PointerEventData eventData)
        {
            dragging = true;
        }

        public virtual void OnDrag(PointerEventData eventData)
        {
            // The content follows the finger, so a finger moving up (vertical) or left (horizontal) scrolls forward.
            scrollTo(position - directionSign * GetDimension(eventData.delta) / rowSize());
        }

        public virtual void OnEndDrag(PointerEventData eventData)
        {
            dragging = false;
            release();
        }

        protected virtual void LateUpdate()
        {
            if (content != null && content.anchoredPosition != contentPosition)
            {
                // Someone else moved the content: scroll by as much.
                float moved = -directionSign * GetDimension(content.anchoredPosition - contentPosition);
                scrollTo(position + moved / rowSize());
            }
            else if (!dragging && velocity != Vector2.zero)
            {
                float deltaTime = Time.unscaledDeltaTime;
                scrollTo(position - directionSign * GetDimension(velocity) * deltaTime / rowSize());
                velocity *= Mathf.Pow(decelerationRate, deltaTime);
                if (velocity.magnitude < 1) velocity = Vector2.zero;
            }
            else
            {
                // totalCount may have changed since the last frame.
                updateWindow();
            }
        }

        protected float NewItemAtStart()
        {
            if (itemTypeStart <= 0) return 0;
            itemTypeStart--;
            GameObject cell = newCell(itemTypeStart);
            cells.Insert(0, cell);
            cell.transform.SetAsFirstSibling();
            return GetSize(cell.transform as RectTransform);
        }

        protected float NewItemAtEnd()
        {
            if (itemTypeEnd >= totalCount) return 0;
            GameObject cell = newCell(itemTypeEnd);
            itemTypeEnd++;
            cells.Add(cell);
            cell.transform.SetAsLastSibling();
            return GetSize(cell.transform as RectTransform);
        }

        protected float DeleteItemAtStart()
        {
            if (cells.Count == 0) return 0;
            GameObject cell = cells[0];
            float size = GetSize(cell.transform as RectTransform);
            cells.RemoveAt(0);
            itemTypeStart++;
            ResourceManager.Instance.ReturnObjectToPool(cell);
            return size;
        }

        protected float DeleteItemAtEnd()
        {
            if (cells.Count == 0) return 0;
            GameObject cell = cells[cells.Count - 1];
            float size = GetSize(cell.transform as RectTransform);
            cells.RemoveAt(cells.Count - 1);
            itemTypeEnd--;
            ResourceManager.Instance.ReturnObjectToPool(cell);
            return size;
        }

        GameObject newCell(int idx)
        {
            GameObject cell = ResourceManager.Instance.GetObjectFromPool(prefabName);
            cell.transform.SetParent(content, false);
            fill(cell, idx);
            return cell;
        }

        void fill(GameObject cell, int idx)
        {
            if (setNewItemData != null) setNewItemData(cell, idx);
        }

        void returnAllCells()
        {
            while (cells.Count > 0) DeleteItemAtEnd();
            itemTypeStart = itemTypeEnd = 0;
        }

        int windowRows()
        {
            return Math.Max(1, windowSize / contentConstraintCount);
        }

        float maxPosition()
        {
            int perRow = contentConstraintCount;
            int rows = (totalCount + perRow - 1) / perRow;
            return Math.Max(0, rows - windowRows());
        }

        /// <summary>One row's length in pixels; a cell with no size counts as threshold long.</summary>
        float rowSize()
        {
            float size = cells.Count > 0 ? GetSize(cells[0].transform as RectTransform) : 0;
            return size > 0 ? size : threshold;
        }

        void scrollTo(float newPosition)
        {
            if (movementType == MovementType.Clamped) newPosition = Mathf.Clamp(newPosition, 0, maxPosition());
            bool forward = newPosition > position;
            position = newPosition;
            updateWindow();
            if (forward && totalCount > 0 && position >= maxPosition() && itemTypeEnd == totalCount && notifiedTail != totalCount)
            {
                notifiedTail = totalCount;
                if (reachTailNotify != null) reachTailNotify();
            }
            if (!dragging) release();
        }

        /// <summary>Reports a pull past either end and, unless unrestricted, moves back inside.</summary>
        void release()
        {
            float max = maxPosition();
            float pulled = position < 0 ? -position : position > max ? position - max : 0;
            if (pulled == 0) return;
            bool atStart = position < 0;
            if (atStart && parentScrollRect != null) pullParent(pulled * rowSize());
            else if (pulled * rowSize() > threshold)
            {
                Action reached = atStart ? onReachTopThreshold : onReachBottomThreshold;
                if (reached != null) reached();
            }
            if (movementType == MovementType.Unrestricted) return;
            position = Mathf.Clamp(position, 0, maxPosition());
            velocity = Vector2.zero;
            updateWindow();
        }

        /// <summary>The parent's content pulled down as far and let go (the parent decides on its refresh), then back.</summary>
        void pullParent(float pixels)
        {
            var at = parentScrollRect.content.localPosition;
            parentScrollRect.content.localPosition = at - new Vector3(0, pixels, 0);
            parentScrollRect.OnEndDrag(new PointerEventData(EventSystem.current));
            parentScrollRect.content.localPosition = at;
        }

        /// <summary>Makes the cells that are out match the window at the scroll position.</summary>
        void updateWindow()
        {
            int perRow = contentConstraintCount;
            int firstRow = Mathf.Clamp(Mathf.FloorToInt(position), 0, (int)maxPosition());
            int start = firstRow * perRow;
            int end = Math.Min(totalCount, start + windowRows() * perRow);

            while (cells.Count > 0 && itemTypeStart < start) DeleteItemAtStart();
            while (cells.Count > 0 && itemTypeEnd > end) DeleteItemAtEnd();
            if (cells.Count == 0) itemTypeStart = itemTypeEnd = start;
            while (itemTypeStart > start) NewItemAtStart();
            while (itemTypeEnd < end) NewItemAtEnd();

            if (content != null)
            {
                contentPosition = GetVector((position - firstRow) * rowSize());
                content.anchoredPosition = contentPosition;
            }
        }
    }
}
