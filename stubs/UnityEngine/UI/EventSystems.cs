// Stand-in for Unity's UnityEngine.EventSystems drag handlers and PointerEventData (the host raises the drags).
namespace UnityEngine.EventSystems
{
    public class PointerEventData
    {
        // Pointer movement since the last event, in screen pixels.
        public Vector2 delta;
    }

    public interface IBeginDragHandler
    {
        void OnBeginDrag(PointerEventData eventData);
    }

    public interface IDragHandler
    {
        void OnDrag(PointerEventData eventData);
    }

    public interface IEndDragHandler
    {
        void OnEndDrag(PointerEventData eventData);
    }
}
