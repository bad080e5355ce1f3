// Stand-in for the Unity UI event system (UnityEngine.EventSystems): plain C#, enough for the game's scripts to run.
namespace UnityEngine.EventSystems
{
    public class BaseEventData
    {
    }

    /// <summary>
    /// One pointer event. EngineHost builds it for Press/Drag/Release/Click; position is in
    /// screen pixels (1080 x 1920).
    /// </summary>
    public class PointerEventData : BaseEventData
    {
        public Vector2 position { get; set; }

        public int pointerId { get; set; }
    }

    public interface IEventSystemHandler
    {
    }

    public interface IPointerDownHandler : IEventSystemHandler
    {
        void OnPointerDown(PointerEventData eventData);
    }

    public interface IPointerUpHandler : IEventSystemHandler
    {
        void OnPointerUp(PointerEventData eventData);
    }

    public interface IPointerClickHandler : IEventSystemHandler
    {
        void OnPointerClick(PointerEventData eventData);
    }

    public interface IPointerExitHandler : IEventSystemHandler
    {
        void OnPointerExit(PointerEventData eventData);
    }

    public interface IDragHandler : IEventSystemHandler
    {
        void OnDrag(PointerEventData eventData);
    }
}
