/*
 * Recycles a fixed pool of template copies to display a long vertical list that can be dragged and
 * keeps coasting, slowed by drag. Build clones enough copies to cover the container plus extras.
 * Raising ElementsCount activates pooled copies and raises OnNewElement so the caller fills them.
 * Move clamps a scroll delta at the list ends and moves the first copy, then ReorderChildren
 * stacks the rest after it. When a copy passes a margin, ReorderChildren wraps it to the other end
 * and asks the caller, through OnNewElement, to refill it. Reversed order stacks copies upward
 * instead of downward.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using UnityEngine;
using UnityEngine.EventSystems;

public class ScrollView : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
{
	public event Action<int, GameObject, int> OnNewElement;	// element index in list, element new version, element index in UI
	/// <summary>
	/// Raised when the list comes within 30 units of its end. Each event fires again only after the
	/// list has moved away from that border.
	/// </summary>
	public event Action OnTopReached;
	public event Action OnBottomReached;

	[SerializeField] private GameObject m_Template;
	[SerializeField] private float m_Spacing;
	/// <summary>
	/// Pooled copies beyond the visible count. Half of this, in integer division, widens each wrap
	/// margin.
	/// </summary>
	[SerializeField] private int m_ExtraChildrenCount;
	/// <summary>
	/// Velocity lost per second while coasting.
	/// </summary>
	[SerializeField] private float m_Drag;

	[Space]
	[SerializeField] private bool m_ReversedOrder;

	private float m_ContainerHeight;
	private float m_ElementsHeight;
	private int m_VisiblesCount;
	private float m_TopMargin;
	private float m_BottomMargin;
	private List<RectTransform> m_ChildrenInternal;
	private ReadOnlyCollection<RectTransform> m_Children;

	/// <summary>
	/// Pool slot currently at the head of the stack. The pool is used as a ring.
	/// </summary>
	private int m_FirstIndex;
	/// <summary>
	/// List index shown by the head slot.
	/// </summary>
	private int m_FirstElementIndex;
	private int m_ElementsCount;
	private float velocity;

	private bool onTopBorder;
	private bool onBottomBorder;

	private GameObject template => m_Template;
	private float spacing => m_Spacing;
	private int extraChildrenCount => m_ExtraChildrenCount;
	private float drag => m_Drag;

	private bool reversedOrder => m_ReversedOrder;

	/// <summary>
	/// Zero means not yet measured, so a zero-height rect is re-read on every access.
	/// </summary>
	private float containerHeight
	{
		get
		{
			if (m_ContainerHeight == 0f)
			{
				m_ContainerHeight = (transform as RectTransform).rect.height;
			}
			return m_ContainerHeight;
		}
	}
	private float elementsHeight
	{
		get
		{
			if (m_ElementsHeight == 0f)
			{
				m_ElementsHeight = (template.transform as RectTransform).rect.height;
			}
			return m_ElementsHeight;
		}
	}
	private int visiblesCount
	{
		get
		{
			if (m_VisiblesCount == 0)
			{
				// Round up
				m_VisiblesCount = Mathf.CeilToInt(containerHeight / elementsHeight) + 1;
			}
			return m_VisiblesCount;
		}
	}
	private float topMargin
	{
		get
		{
			if (m_TopMargin == 0f)
			{
				if (reversedOrder == false)
				{
					// Example: element 100 and 3 extras give 100 * (1 + 1) = 200, so the head copy
					// wraps once it has scrolled two rows above the origin.
					m_TopMargin = elementsHeight * (1 + extraChildrenCount / 2);
				}
				else
				{
					m_TopMargin = containerHeight + elementsHeight * (extraChildrenCount / 2);
				}
			}
			return m_TopMargin;
		}
	}
	private float bottomMargin
	{
		get
		{
			if (m_BottomMargin == 0f)
			{
				if (reversedOrder == false)
				{
					// Example: container 500, element 100 and 3 extras give -600.
					m_BottomMargin = -(containerHeight + elementsHeight * (extraChildrenCount / 2));
				}
				else
				{
					m_BottomMargin = -elementsHeight * (1 + extraChildrenCount / 2);
				}
			}
			return m_BottomMargin;
		}
	}
	private List<RectTransform> childrenInternal
	{
		get
		{
			if (m_ChildrenInternal == null)
			{
				m_ChildrenInternal = new List<RectTransform>();
				// The list is assigned before Build runs, so Build's own reads of this property do
				// not recurse.
				Build();
			}
			return m_ChildrenInternal;
		}
	}
	public ReadOnlyCollection<RectTransform> Children
	{
		get
		{
			if (m_Children == null)
			{
				m_Children = childrenInternal.AsReadOnly();
			}
			return m_Children;
		}
	}

	private int firstIndex
	{
		get { return m_FirstIndex; }
		set
		{
			if (value < 0 || value >= usedElementsCount) return;

			m_FirstIndex = value;
		}
	}
	private int lastIndex
	{
		get
		{
			if (usedElementsCount <= 0) return -1;

			// Ring wrap example: 6 used slots with head 4 gives (4 + 5) % 6 = 3. A result of -1
			// tells Update, Move and ReorderChildren there is nothing to scroll.
			return (firstIndex + usedElementsCount - 1) % usedElementsCount;
		}
	}
	private int firstElementIndex
	{
		get { return m_FirstElementIndex; }
		set
		{
			// Keeps the window inside the list. With 20 items and 8 slots, valid values are 0 to
			// 12.
			if (value < 0 || value > ElementsCount - usedElementsCount) return;

			m_FirstElementIndex = value;
		}
	}
	private int lastElementIndex => firstElementIndex + usedElementsCount - 1;
	public int ElementsCount
	{
		get
		{
			return m_ElementsCount;
		}
		set
		{
			// Smaller values are ignored. Only Clear sets the count back to zero.
			if (value < m_ElementsCount) return;

			// Each newly used slot i, up to the new count and within the pool, is activated and
			// reported as list index i.
			for (int i = m_ElementsCount, count = childrenInternal.Count; i < count; ++i)
			{
				if (i < value)
				{
					childrenInternal[i].gameObject.SetActive(true);

					OnNewElement?.Invoke(i, childrenInternal[i].gameObject, i);
				}
			}

			m_ElementsCount = value;

			// A zero delta restacks all copies under the head and lets both wrap checks run.
			ReorderChildren(0f);
		}
	}
	/// <summary>
	/// Slots holding list items: the smaller of the item count and the pool size.
	/// </summary>
	private int usedElementsCount => Mathf.Min(ElementsCount, childrenInternal.Count);
	private bool dragging { get; set; }
	private bool built { get; set; }


	private void Awake()
	{
		// Build reaches childrenInternal, which creates the list and calls Build again. The built
		// flag makes that inner call return at once.
		Build();
	}

	public void Clear()
	{
		m_ElementsCount = 0;

		// Returns every slot to its build-time position and hides it, then resets the ring head
		// and window start.
		for (int i = 0, count = childrenInternal.Count; i < count; ++i)
		{
			var childRt = childrenInternal[i];
			var posY = (elementsHeight + spacing) * i;
			if (reversedOrder == false)
			{
				posY = -posY;
			}
			childRt.anchoredPosition = new Vector2(0f, posY);
			childRt.gameObject.SetActive(false);
		}

		m_FirstIndex = 0;
		m_FirstElementIndex = 0;
	}
	private void Build()
	{
		if (built) return;
		built = true;

		template.SetActive(false);

		var templateRT = template.transform as RectTransform;

		// Pool size is the visible count plus the extras, and it never changes afterward.
		for (int i = 0, count = visiblesCount + extraChildrenCount; i < count; ++i)
		{
			var newChild = Instantiate<GameObject>(template, templateRT.parent).transform as RectTransform;
			// Example: element 100 and spacing 10 put slot 2 at -220, or +220 when reversed.
			var posY = (elementsHeight + spacing) * i;
			if (reversedOrder == false)
			{
				posY = -posY;
			}
			newChild.anchoredPosition = new Vector2(0f, posY);

			childrenInternal.Add(newChild);
		}

		firstIndex = 0;
	}

	public void OnBeginDrag(PointerEventData data)
	{
		dragging = true;
	}
	public void OnDrag(PointerEventData data)
	{
		Move(data.delta.y);
	}
	public void OnEndDrag(PointerEventData data)
	{
		dragging = false;
	}

	private void Update()
	{
		// Coasting is skipped when the list is empty, while a finger is dragging, or once velocity
		// is about zero.
		if (lastIndex < 0 || dragging || Mathf.Approximately(velocity, 0f))
		{
			return;
		}

		if (velocity > 0f)
		{
			// Example: velocity 300, drag 600 and a 0.1 s frame leave 240. Clamping at zero stops
			// the motion rather than reversing it.
			velocity = Mathf.Max(0f, velocity - (drag * Time.smoothDeltaTime));
		}
		else
		{
			velocity = Mathf.Min(0f, velocity + (drag * Time.smoothDeltaTime));
		}

		Move(velocity);
	}

	private void Move(float delta)
	{
		if (lastIndex < 0) return;

		if (dragging)
		{
			// Velocity blends 10% toward each drag delta, so releasing the finger carries momentum
			// into Update.
			velocity = Mathf.Lerp(velocity, delta, 0.1f);
		}

		// Save the first and last element of the loop
		var firstChild = childrenInternal[firstIndex];
		var lastChild = childrenInternal[lastIndex];

		if (reversedOrder == false)
		{
			// Scroll up
			if (delta < 0f)
			{
				// Bottom limit
				if (firstChild.anchoredPosition.y <= 0f)
				{
					delta = 0f;
				}
				else if (firstChild.anchoredPosition.y + delta <= 0f)
				{
					delta = Mathf.Min(0f, -firstChild.anchoredPosition.y);
				}

				var isOn = false;
				// Within 30 units of the limit counts as reaching the border.
				if (firstChild.anchoredPosition.y <= 30f) isOn = true;
				if (isOn && onTopBorder == false)
				{
					OnTopReached?.Invoke();
				}
				onTopBorder = isOn;
			}

			// Scroll down
			else
			{
				// Top limit
				if (lastChild.anchoredPosition.y >= -containerHeight + elementsHeight)
				{
					delta = 0f;
				}
				else if (lastChild.anchoredPosition.y + delta >= -containerHeight + elementsHeight)
				{
					delta = Mathf.Max(0f, -containerHeight + elementsHeight - lastChild.anchoredPosition.y);
				}

				var isOn = false;
				if (lastChild.anchoredPosition.y >= -containerHeight + elementsHeight - 30f) isOn = true;
				if (isOn && onBottomBorder == false)
				{
					OnBottomReached?.Invoke();
				}
				onBottomBorder = isOn;
			}
		}
		else
		{
			// Scroll up
			if (delta < 0f)
			{
				// Bottom limit
				if (lastChild.anchoredPosition.y <= containerHeight - elementsHeight)
				{
					delta = 0f;
				}
				else if (lastChild.anchoredPosition.y + delta <= containerHeight - elementsHeight)
				{
					delta = Mathf.Min(0f, containerHeight - elementsHeight - lastChild.anchoredPosition.y);
				}

				var isOn = false;
				if (lastChild.anchoredPosition.y <= containerHeight - elementsHeight + 30f) isOn = true;
				if (isOn && onTopBorder == false)
				{
					OnTopReached?.Invoke();
				}
				onTopBorder = isOn;
			}

			// Scroll down
			else
			{
				// Top limit
				if (firstChild.anchoredPosition.y >= 0f)
				{
					delta = 0f;
				}
				else if (firstChild.anchoredPosition.y + delta >= 0f)
				{
					delta = Mathf.Max(0f, -firstChild.anchoredPosition.y);
				}

				var isOn = false;
				if (firstChild.anchoredPosition.y >= -30f) isOn = true;
				if (isOn && onBottomBorder == false)
				{
					OnBottomReached?.Invoke();
				}
				onBottomBorder = isOn;
			}
		}

		// Apply to children
		if (delta == 0f) return;
		firstChild.anchoredPosition = new Vector2(0, firstChild.anchoredPosition.y + delta);
		ReorderChildren(delta);
	}
	private void ReorderChildren(float delta)
	{
		if (lastIndex < 0) return;

		var firstChild = childrenInternal[firstIndex];
		var lastChild = childrenInternal[lastIndex];

		// Reposition children
		for (int i = 1, count = childrenInternal.Count; i < count; ++i)
		{
			// Walks the ring from the head, putting slot (head + i) i rows away from the head
			// copy.
			int index = (firstIndex + i) % childrenInternal.Count;
			var child = childrenInternal[index];
			var posY = (elementsHeight + spacing) * i;
			if (reversedOrder == false)
			{
				posY = -posY;
			}
			child.anchoredPosition = new Vector2(0, firstChild.anchoredPosition.y + posY);
		}

		if (reversedOrder == false)
		{
			// Scroll down
			if (delta >= 0f)
			{
				// Do we need to move the first child after the last one ?
				if (lastElementIndex < ElementsCount - 1 && firstChild.anchoredPosition.y >= topMargin)
				{
					// Put first child after the last child
					firstChild.anchoredPosition = new Vector2(0f, lastChild.anchoredPosition.y - (elementsHeight + spacing));

					// Turn the first child into the last child
					firstIndex = (firstIndex + 1) % usedElementsCount;
					// The setter refuses values past ElementsCount - used slots, which keeps the
					// window inside the list.
					firstElementIndex++;

					// Ask the user to set his child as last element
					OnNewElement?.Invoke(lastElementIndex, childrenInternal[lastIndex].gameObject, lastIndex);
				}
			}

			// Scroll up
			if (delta <= 0f)
			{
				// Do we need to move the last child before the first one ?
				if (firstElementIndex > 0 && lastChild.anchoredPosition.y <= bottomMargin)
				{
					// Put last child before the first child
					lastChild.anchoredPosition = new Vector2(0f, firstChild.anchoredPosition.y + (elementsHeight + spacing));

					// Turn the last child into the first child
					firstIndex = lastIndex;
					firstElementIndex--;

					// Ask the user to set his child as first element
					OnNewElement?.Invoke(firstElementIndex, childrenInternal[firstIndex].gameObject, firstIndex);
				}
			}
		}
		else
		{
			// Scroll down
			if (delta >= 0f)
			{
				// Do we need to move the last child before the first one ?
				if (firstElementIndex > 0 && lastChild.anchoredPosition.y >= topMargin)
				{
					// Put last child before the first child
					lastChild.anchoredPosition = new Vector2(0f, firstChild.anchoredPosition.y - (elementsHeight + spacing));

					// Turn the last child into the first child
					firstIndex = lastIndex;
					firstElementIndex--;

					// Ask the user to set his child as first element
					OnNewElement?.Invoke(firstElementIndex, childrenInternal[firstIndex].gameObject, firstIndex);
				}
			}

			// Scroll up
			if (delta <= 0f)
			{
				// Do we need to move the first child after the last one ?
				if (lastElementIndex < ElementsCount - 1 && firstChild.anchoredPosition.y <= bottomMargin)
				{
					// Put first child after the last child
					firstChild.anchoredPosition = new Vector2(0f, lastChild.anchoredPosition.y + (elementsHeight + spacing));

					// Turn the first child into the last child
					firstIndex = (firstIndex + 1) % usedElementsCount;
					firstElementIndex++;

					// Ask the user to set his child as last element
					OnNewElement?.Invoke(lastElementIndex, childrenInternal[lastIndex].gameObject, lastIndex);
				}
			}
		}
	}
}
