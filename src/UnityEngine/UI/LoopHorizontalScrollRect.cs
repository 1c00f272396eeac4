/*
 * Specializes the looping scroll rect for horizontal scrolling: items are measured by width,
 * positions map onto the x axis, and items are added or removed at either end as the viewport
 * nears or pulls away from the content's edges. Awake overrides the inspector settings and takes
 * the first child as the content.
 */
using UnityEngine;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    [DisallowMultipleComponent]
    public class LoopHorizontalScrollRect : LoopScrollRect
    {
        /// <summary>
        /// Width of one item plus spacing, taken from the grid cell when a grid layout is present
        /// and from the item's preferred width otherwise.
        /// </summary>
        protected override float GetSize(RectTransform item)
        {
            float size = contentSpacing;
            if (m_GridLayout != null)
            {
                size += m_GridLayout.cellSize.x;
            }
            else
            {
                size += LayoutUtility.GetPreferredWidth(item);
            }
            return size;
        }

        protected override float GetDimension(Vector2 vector)
        {
            return vector.x;
        }

        protected override Vector2 GetVector(float value)
        {
            // Puts the value on x with its sign flipped.
            return new Vector2(-value, 0);
        }

        protected override void Awake()
        {
            base.Awake();

			directionSign = 1;

			// These assignments replace whatever was set in the inspector.
			prefabName = "RoomButton";
			threshold = 100;
			horizontal = true;
			vertical = false;
			movementType = MovementType.Elastic;
			// The first child must exist and carry a RectTransform.
			content =  	this.gameObject.transform.GetChild (0).GetComponent<RectTransform>();

			GridLayoutGroup layout = content.GetComponent<GridLayoutGroup>();
			// A grid layout is accepted only with a fixed row count; any other constraint only
			// logs an error.
			if (layout != null && layout.constraint != GridLayoutGroup.Constraint.FixedRowCount)
			{
				Debug.LogError("[LoopHorizontalScrollRect] unsupported GridLayoutGroup constraint");
			}
        }

        protected override bool UpdateItems(Bounds viewBounds, Bounds contentBounds)
        {
            bool changed = false;
            // Adds at the end when the view's right edge passes the content's, and removes at the
            // end only once the content reaches more than threshold beyond the view.
            if (viewBounds.max.x > contentBounds.max.x)
            {
                float size = NewItemAtEnd();
                if (size > 0)
                {
                    // Threshold grows to 1.1 times any added item that is larger. With threshold
                    // 100 and a 150-wide item it becomes 165, so a new item cannot be deleted
                    // again at once and the two steps cannot alternate.
                    if (threshold < size)
                    {
                        threshold = size * 1.1f;
                    }
                    changed = true;
                }
            }
            else if (viewBounds.max.x < contentBounds.max.x - threshold)
            {
                float size = DeleteItemAtEnd();
                if (size > 0)
                {
                    changed = true;
                }
            }

            // The same add-or-remove rule runs on the left edge, and changed reports whether
            // either end moved.
            if (viewBounds.min.x < contentBounds.min.x)
            {
                float size = NewItemAtStart();
                if (size > 0)
                {
                    if (threshold < size)
                    {
                        threshold = size * 1.1f;
                    }
                    changed = true;
                }
            }
            else if (viewBounds.min.x > contentBounds.min.x + threshold)
            {
                float size = DeleteItemAtStart();
                if (size > 0)
                {
                    changed = true;
                }
            }
            return changed;
        }

    }

}
