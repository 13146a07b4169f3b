// Replacement for the NGUI user interface library (global namespace): widgets keep their state, the
// grid lays out its children, the scroll view and centring move the view, tweens run from `from` to
// `to` over `duration`, and UICamera's input delegates default to Unity's Input. Nothing is drawn.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class UIRect : MonoBehaviour
{
    public virtual float alpha { get; set; } = 1f;
}

public class UIWidget : UIRect
{
    public Color color = Color.white;
    public override float alpha { get => color.a; set => color.a = value; }
}

public class UILabel : UIWidget
{
    public string text = string.Empty;
}

public class UISprite : UIWidget
{
    public string spriteName = string.Empty;
    public UIAtlas atlas;
}

public class UI2DSprite : UIWidget
{
    public Sprite sprite2D;
}

public class UIPanel : UIRect { }

public class UIRoot : MonoBehaviour { }

public class UIButton : MonoBehaviour
{
    public bool isEnabled = true;
}

public class UIKeyNavigation : MonoBehaviour
{
    public bool startsSelected;
}

public class UIInput : MonoBehaviour
{
    public UILabel label;
    public string defaultText = string.Empty;
    public bool isSelected;
    string text = string.Empty;

    /// <summary>What the player typed; it shows on the input's label.</summary>
    public string value
    {
        get => text;
        set
        {
            text = value ?? string.Empty;
            if (label != null) label.text = text;
        }
    }
}

public class UISpriteData
{
    public string name;
}

public class UIAtlas : MonoBehaviour
{
    /// <summary>The sprites the scene gives the atlas.</summary>
    public List<UISpriteData> spriteList = new List<UISpriteData>();

    public BetterList<string> GetListOfSprites()
    {
        BetterList<string> names = new BetterList<string>();
        foreach (UISpriteData sprite in spriteList) names.Add(sprite.name);
        return names;
    }

    public UISpriteData GetSprite(string name) => spriteList.FirstOrDefault(s => s.name == name);
}

public class BetterList<T>
{
    readonly List<T> items = new List<T>();
    public int size => items.Count;
    public T this[int i] { get => items[i]; set => items[i] = value; }
    public void Add(T item) => items.Add(item);
    public int IndexOf(T item) => items.IndexOf(item);
}

/// <summary>Lays the active children out in a column, cellHeight apart.</summary>
public class UIGrid : MonoBehaviour
{
    public float cellHeight = 200f;

    public List<Transform> GetChildList()
    {
        List<Transform> list = new List<Transform>();
        for (int i = 0; i < transform.childCount; i++)
        {
            if (transform.GetChild(i).gameObject.activeSelf) list.Add(transform.GetChild(i));
        }
        return list;
    }

    public void Reposition()
    {
        List<Transform> children = GetChildList();
        for (int i = 0; i < children.Count; i++) children[i].localPosition = new Vector3(0, -i * cellHeight, 0);
    }
}

/// <summary>Moves its own transform: scrolling moves the view, ResetPosition puts it back.</summary>
public class UIScrollView : MonoBehaviour
{
    public float scrollWheelFactor = 0.25f;
    public float scrollDistance = 100f;
    Vector3? startPosition;

    Vector3 StartPosition => startPosition ??= transform.localPosition;

    public void Scroll(float delta)
    {
        Vector3 start = StartPosition;
        transform.localPosition += new Vector3(0, -delta * scrollWheelFactor * scrollDistance, 0);
    }

    public void ResetPosition() => transform.localPosition = StartPosition;
}

/// <summary>Moves the scroll view above it so that a child sits at its centre, then calls onFinished.</summary>
public class UICenterOnChild : MonoBehaviour
{
    public delegate void OnFinished();
    public OnFinished onFinished;
    public Transform centeredObject;

    public void CenterOn(Transform target)
    {
        UIScrollView view = null;
        for (Transform t = transform; t != null && view == null; t = t.parent) view = t.GetComponent<UIScrollView>();
        if (view != null)
        {
            Vector3 offset = view.transform.InverseOffset(target.position);
            view.transform.localPosition -= new Vector3(0, offset.y, 0);
        }
        centeredObject = target;
        onFinished?.Invoke();
    }
}

static class TransformOffsets
{
    /// <summary>The target's offset from the transform, in the transform's parent space.</summary>
    public static Vector3 InverseOffset(this Transform view, Vector3 target)
    {
        Vector3 scale = view.parent != null ? view.parent.lossyScale : Vector3.one;
        Vector3 d = target - view.position;
        return new Vector3(d.x / scale.x, d.y / scale.y, d.z);
    }
}

public class EventDelegate
{
    public delegate void Callback();
    readonly Callback callback;
    public EventDelegate(Callback callback) { this.callback = callback; }
    public void Execute() => callback?.Invoke();
}

/// <summary>
/// While enabled it moves its factor toward 1 (forward) or 0 (reverse) over duration, then disables
/// itself and runs onFinished. Enabled at the start, it plays forward once, as in a scene.
/// </summary>
public abstract class UITweener : MonoBehaviour
{
    public float duration = 1f;
    public List<EventDelegate> onFinished = new List<EventDelegate>();
    public float tweenFactor;
    float direction = 1f;

    public void Play(bool forward)
    {
        direction = forward ? 1f : -1f;
        enabled = true;
    }

    public void PlayForward() => Play(true);
    public void PlayReverse() => Play(false);

    void Update()
    {
        tweenFactor = duration > 0 ? Mathf.Clamp01(tweenFactor + direction * Time.deltaTime / duration) : (direction > 0 ? 1f : 0f);
        Apply(tweenFactor);
        if ((direction > 0 && tweenFactor >= 1f) || (direction < 0 && tweenFactor <= 0f))
        {
            enabled = false;
            foreach (EventDelegate d in onFinished.ToList()) d.Execute();
        }
    }

    protected abstract void Apply(float factor);
}

public class TweenAlpha : UITweener
{
    public float from = 1f;
    public float to = 1f;

    protected override void Apply(float factor)
    {
        float value = Mathf.Lerp(from, to, factor);
        UIRect rect = GetComponent<UIRect>();
        if (rect != null) rect.alpha = value;
        SpriteRenderer sprite = GetComponent<SpriteRenderer>();
        if (sprite != null) { Color c = sprite.color; c.a = value; sprite.color = c; }
    }
}

public class TweenColor : UITweener
{
    public Color from = Color.white;
    public Color to = Color.white;

    protected override void Apply(float factor)
    {
        Color value = Color.Lerp(from, to, factor);
        UIWidget widget = GetComponent<UIWidget>();
        if (widget != null) widget.color = value;
        SpriteRenderer sprite = GetComponent<SpriteRenderer>();
        if (sprite != null) sprite.color = value;
    }
}

public class TweenPosition : UITweener
{
    public Vector3 from;
    public Vector3 to;
    protected override void Apply(float factor) => transform.localPosition = Vector3.Lerp(from, to, factor);
}

public class TweenScale : UITweener
{
    public Vector3 from = Vector3.one;
    public Vector3 to = Vector3.one;
    protected override void Apply(float factor) => transform.localScale = Vector3.Lerp(from, to, factor);
}

public static class NGUITools
{
    /// <summary>Instantiates the prefab under the parent, at its origin, on the parent's layer.</summary>
    public static GameObject AddChild(this GameObject parent, GameObject prefab)
    {
        GameObject child = UnityEngine.Object.Instantiate(prefab);
        child.name = prefab.name;
        child.transform.SetParent(parent.transform, false);
        child.transform.localPosition = Vector3.zero;
        child.transform.localRotation = Quaternion.identity;
        child.transform.localScale = Vector3.one;
        child.layer = parent.layer;
        return child;
    }
}

public static class NGUIMath
{
    /// <summary>Puts a UI transform over the point that the world camera sees at worldPos.</summary>
    public static void OverlayPosition(Transform trans, Vector3 worldPos, Camera worldCam)
    {
        Vector3 screen = worldCam.WorldToScreenPoint(worldPos);
        Camera uiCam = UICamera.currentCamera ?? worldCam;
        Vector3 position = uiCam.ScreenToWorldPoint(new Vector3(screen.x, screen.y, 0));
        trans.position = new Vector3(position.x, position.y, trans.position.z);
    }
}

public class UICamera : MonoBehaviour
{
    public delegate bool GetKeyStateFunc(KeyCode key);
    public delegate float GetAxisFunc(string name);

    public bool useMouse = true;
    public static Camera currentCamera;
    public static GetKeyStateFunc GetKey = Input.GetKey;
    public static GetKeyStateFunc GetKeyDown = Input.GetKeyDown;
    public static GetKeyStateFunc GetKeyUp = Input.GetKeyUp;
    public static GetAxisFunc GetAxis = Input.GetAxis;

    void Awake()
    {
        Camera own = GetComponent<Camera>();
        if (own != null) currentCamera = own;
    }

    internal static void Clear()
    {
        currentCamera = null;
        GetKey = Input.GetKey;
        GetKeyDown = Input.GetKeyDown;
        GetKeyUp = Input.GetKeyUp;
        GetAxis = Input.GetAxis;
    }
}
