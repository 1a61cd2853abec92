// Stand-in of the NGUI plug-in's widgets, written from their callers; nothing is drawn.
using UnityEngine;

public class UIWidget : MonoBehaviour {
    public Color color = Color.white;

    public float alpha {
        get { return color.a; }
        set { color.a = value; }
    }
}

public class UILabel : UIWidget {
    public string text = "";
    public Color gradientTop = Color.white;
    public Color gradientBottom = new Color(0.7f, 0.7f, 0.7f);
}

public class UITexture : UIWidget {
    float mFillAmount = 1f;

    public float fillAmount {
        get { return mFillAmount; }
        set { mFillAmount = Mathf.Clamp01(value); }
    }
}

public class UIPanel : MonoBehaviour {
    float mAlpha = 1f;

    public float alpha {
        get { return mAlpha; }
        set { mAlpha = Mathf.Clamp01(value); }
    }
}

// Moves its transform's localPosition from `from` to `to` over `duration` seconds, then turns itself off.
public class TweenPosition : MonoBehaviour {
    public Vector3 from;
    public Vector3 to;
    public float duration = 1f;
    float factor;

    void Update() {
        factor = duration > 0f ? Mathf.Clamp01(factor + Time.deltaTime / duration) : 1f;
        transform.localPosition = Vector3.LerpUnclamped(from, to, factor);
        if (factor >= 1f) {
            enabled = false;
        }
    }
}
