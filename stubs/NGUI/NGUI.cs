// Stand-in for the NGUI UI kit: widgets, labels, sprites, buttons, panels and the scroll view with
// its spring, holding state only; nothing is drawn.
using System;
using System.Collections.Generic;
using UnityEngine;

public class UIWidget : MonoBehaviour {
    public int width = 100;
    public int height = 100;
    public Color color = Color.white;
}

public class UISprite : UIWidget {
    public string spriteName = "";
}

public class UILabel : UIWidget {
    public string text = "";
    /// <summary>Sizes the widget to its text: 20 units a character.</summary>
    public void AssumeNaturalSize() { width = text.Length * 20; }
}

public class UIButton : MonoBehaviour {
    public GameObject tweenTarget;
    /// <summary>Click handlers, added by the host.</summary>
    public readonly List<Action> onClick = new List<Action>();

    /// <summary>Host: a click, which reaches the handlers only while the button is enabled and visible.</summary>
    public bool Click() {
        if (!isActiveAndEnabled) return false;
        foreach (Action a in onClick.ToArray()) a();
        return true;
    }
}

public class UIPanel : MonoBehaviour {
    public float alpha = 1f;
}

public static class NGUITools {
    public static void SetActive(GameObject go, bool state) {
        if (go != null) go.SetActive(state);
    }
}

/// <summary>While enabled, moves its object toward target each frame.</summary>
public class SpringPanel : MonoBehaviour {
    public Vector3 target;

    void Update() {
        Vector3 pos = Vector3.Lerp(transform.localPosition, target, 0.25f);
        if (Vector3.Distance(pos, target) < 0.5f) pos = target;
        transform.localPosition = pos;
    }
}

public class UIScrollView : MonoBehaviour {
    /// <summary>Host: a drag moves the object by dy; the spring lets go while dragging.</summary>
    public void Drag(float dy) {
        SpringPanel spring = GetComponent<SpringPanel>();
        if (spring != null) spring.enabled = false;
        Vector3 pos = transform.localPosition;
        pos.y += dy;
        transform.localPosition = pos;
    }

    /// <summary>Host: on release the spring holds the object where it now is.</summary>
    public void Release() {
        SpringPanel spring = GetComponent<SpringPanel>();
        if (spring == null) return;
        spring.target = transform.localPosition;
        spring.enabled = true;
    }
}

public class UIDragScrollView : MonoBehaviour {
    public UIScrollView scrollView;

    public void Drag(float dy) { scrollView.Drag(dy); }
    public void Release() { scrollView.Release(); }
}
