// Stand-in for 2D Toolkit (tk2d): the text meshes, sprites and UI widgets the game's views use.
// There is no renderer: a widget holds its state, and the host reads and sets it.
using System;
using System.Collections.Generic;
using UnityEngine;

public class tk2dTextMesh : MonoBehaviour
{
    [SerializeField] string _text = string.Empty;

    public string text
    {
        get { return _text; }
        set { _text = value ?? string.Empty; }
    }
}

public class tk2dSlicedSprite : MonoBehaviour { }

/// <summary>
/// A button. A click raises OnDown and OnClick, then sends SendMessageOnClickMethodName to
/// sendMessageTarget with this item, as the scene wires it.
/// </summary>
public class tk2dUIItem : MonoBehaviour
{
    public GameObject sendMessageTarget;
    public string SendMessageOnClickMethodName = string.Empty;

    public event Action OnDown;
    public event Action OnClick;

    public void SimulateClick()
    {
        if (!gameObject.activeInHierarchy) return;
        if (OnDown != null) OnDown();
        if (OnClick != null) OnClick();
        if (sendMessageTarget != null && SendMessageOnClickMethodName != string.Empty)
            sendMessageTarget.SendMessage(SendMessageOnClickMethodName, this);
    }
}

public class tk2dUITextInput : MonoBehaviour
{
    [SerializeField] string _text = string.Empty;

    public string Text
    {
        get { return _text; }
        set { _text = value ?? string.Empty; }
    }
}

public class tk2dUIProgressBar : MonoBehaviour
{
    [SerializeField] float _value;

    /// <summary>0 to 1.</summary>
    public float Value
    {
        get { return _value; }
        set { _value = Mathf.Clamp01(value); }
    }
}

public class tk2dUIScrollbar : MonoBehaviour
{
    [SerializeField] float _value;

    /// <summary>0 to 1.</summary>
    public float Value
    {
        get { return _value; }
        set { _value = Mathf.Clamp01(value); }
    }
}

public class tk2dUIToggleButton : MonoBehaviour
{
    [SerializeField] bool _isOn;

    public bool IsOn
    {
        get { return _isOn; }
        set { _isOn = value; }
    }
}

public class tk2dUIToggleButtonGroup : MonoBehaviour
{
    [SerializeField] int _selectedIndex;

    public int SelectedIndex
    {
        get { return _selectedIndex; }
        set { _selectedIndex = value; }
    }
}

/// <summary>A layout's bounds, relative to its transform.</summary>
public class tk2dUILayout : MonoBehaviour
{
    public Vector3 bMin = Vector3.zero;
    public Vector3 bMax = Vector3.one;

    public Vector3 GetMinBounds()
    {
        return transform.position + bMin;
    }

    public Vector3 GetMaxBounds()
    {
        return transform.position + bMax;
    }
}

public class tk2dUILayoutItem
{
    public bool fixedSize;

    public static tk2dUILayoutItem FixedSizeLayoutItem()
    {
        tk2dUILayoutItem item = new tk2dUILayoutItem();
        item.fixedSize = true;
        return item;
    }
}

/// <summary>Lays out child layouts in order; an added layout becomes its child.</summary>
public class tk2dUILayoutContainer : tk2dUILayout
{
    List<tk2dUILayout> layouts = new List<tk2dUILayout>();

    public void AddLayoutAtIndex(tk2dUILayout layout, tk2dUILayoutItem item, int index)
    {
        layouts.RemoveAll(l => l == null);
        layouts.Insert(Math.Min(index, layouts.Count), layout);
        layout.transform.parent = transform;
    }

    public void RemoveLayout(tk2dUILayout layout)
    {
        layouts.Remove(layout);
    }
}

public class tk2dUIScrollableArea : MonoBehaviour
{
    public tk2dUILayoutContainer ContentLayoutContainer;
    float contentLength;
    float scrollPercent;

    public float ContentLength
    {
        get { return contentLength; }
        set { contentLength = value; }
    }

    public void SetScrollPercentWithoutEvent(float percent)
    {
        scrollPercent = Mathf.Clamp01(percent);
    }
}
