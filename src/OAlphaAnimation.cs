/*
 * Fades a GameObject's opacity between alphaInitial and alphaTarget. ResetAnimation snaps the
 * alpha straight to alphaInitial, and DoAnimation tweens it toward alphaTarget over
 * animationDuration, passing the tween to the inherited ApplyBaseSettings. The CanvasGroup looked
 * up in Awake decides the path: if one exists, its alpha is driven; otherwise the colors of common
 * renderers are used.
 */
using UnityEngine;
using UnityEngine.UI;
 
public class OAlphaAnimation : OAnimation
{
    public float alphaInitial = 1f;
    public float alphaTarget = 1f;

    public CanvasGroup MyCanvasGroup
    {
        get;
        private set;
    }

    private void Awake()
    {
        // Looked up once here; both methods branch on this cached value, so a CanvasGroup added
        // after Awake is not used.
        MyCanvasGroup = GetComponent<CanvasGroup>();
    }

    public override void ResetAnimation()
    {
        if (MyCanvasGroup != null)
        {
            MyCanvasGroup.alpha = alphaInitial;
        }
        else
        {
            // The following blocks are independent, so every TextMesh, SpriteRenderer, Text or
            // Image present gets its alpha set. Color is a struct, so each one is copied, edited
            // and assigned back.
            var tm = gameObject.GetComponent<TextMesh>();
            if (tm != null)
            {
                Color color = tm.color;
                    
                color.a = alphaInitial;
                tm.color = color;
            }
            {
                var sr = gameObject.GetComponent<SpriteRenderer>();
                if (sr != null)
                {
                    Color color = sr.color;

                    color.a = alphaInitial;
                    sr.color = color;
                }
            }
            {
                var text = gameObject.GetComponent<Text>();
                if (text != null)
                {
                    var color = text.color;
                    color.a = alphaInitial;
                    text.color = color;
                }
            }
            {
                var image = gameObject.GetComponent<Image>();
                if (image != null)
                {
                    var color = image.color;
                    color.a = alphaInitial;
                    image.color = color;
                }
            }
        }
    }

    public override void DoAnimation()
    {
        if (MyCanvasGroup == null)
        {
            // This tween starts from the object's current alpha, not from alphaInitial.
            ApplyBaseSettings(LeanTween.alpha(gameObject, alphaTarget, animationDuration));
        }
        else
        {
            // This value tween starts explicitly at alphaInitial.
            ApplyBaseSettings(LeanTween.value(gameObject, delegate (float value, object obj)
            {
                MyCanvasGroup.alpha = value;
            }, alphaInitial, alphaTarget, animationDuration));
        }
    }
}
