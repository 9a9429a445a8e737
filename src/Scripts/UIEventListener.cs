/*
 * Forwards Unity EventSystem pointer and selection events on one GameObject to public delegate
 * fields. Get returns the object's existing listener or adds one, so repeated calls share a single
 * component. Click, enter, exit, down and select callbacks receive the GameObject, while drag and
 * end-drag receive the PointerEventData. Each handler does nothing while its delegate is null.
 */
using UnityEngine.UI;

using UnityEngine;
using UnityEngine.EventSystems;

//场景控件点击事件监听
public class UIEventListener : EventTrigger
{

    /// <summary>
    /// Receives the listener's own GameObject rather than the event data.
    /// </summary>
    public delegate void EventDelegate(GameObject go);
    public delegate void PointEventDelegate(PointerEventData eventData);

    public EventDelegate OnClickCallBack;
    public EventDelegate OnEnterCallBack;
    public EventDelegate OnExitCallBack;
    public EventDelegate OnSelectCallBack;
    public EventDelegate OnPointDownCallBack;
    public PointEventDelegate OnDragCallBack;
    public PointEventDelegate OnDragEndCallBack;

    /// <summary>
    /// Because the component is shared, assigning a callback with "=" replaces any earlier one on
    /// that object; "+=" adds to it.
    /// </summary>
    public static UIEventListener Get(GameObject go)
    {

        UIEventListener listener = go.GetComponent<UIEventListener>();
        if (listener == null) listener = go.AddComponent<UIEventListener>();
        return listener;
    }

    public override void OnPointerClick(PointerEventData eventData)
    {
        if (OnClickCallBack != null)
        {
            OnClickCallBack(gameObject);
        }
    }

    public override void OnPointerEnter(PointerEventData eventData)
    {
        if (OnEnterCallBack != null)
        {
            OnEnterCallBack(gameObject);
        }
    }

    public override void OnPointerExit(PointerEventData eventData)
    {
        if (OnExitCallBack != null)
        {
            OnExitCallBack(gameObject);
        }
    }

    public override void OnSelect(BaseEventData eventData)
    {
        if (OnSelectCallBack != null)
        {
            OnSelectCallBack(gameObject);
        }
    }

    public override void OnDrag(PointerEventData eventData)
    {
        if (OnDragCallBack != null)
        {
            OnDragCallBack(eventData);
        }
    }

    public override void OnEndDrag(PointerEventData eventData)
    {
        if (OnDragEndCallBack != null)
        {
            OnDragEndCallBack(eventData);
        }
    }

    public override void OnPointerDown(PointerEventData eventData)
    {
        if (OnPointDownCallBack != null)
        {
            OnPointDownCallBack(gameObject);
        }
    }


}
