/*
 * Renders an inspector-configured label through Unity's TextMesh. Init pushes text, scale,
 * alignment, font, size, sorting layer and order onto the mesh and renderer. It runs on Awake, and
 * on every edit-mode Update so inspector edits show at once. UpdateLabel writes text to this mesh
 * and an optional shadow mesh. AnimateFade starts a fade that FixedUpdate advances through the
 * shared m_fade and m_fadeCounter fields, tinting with m_defaultColor.
 */
using UnityEngine;

[RequireComponent(typeof(TextMesh))]
[ExecuteInEditMode]
[RequireComponent(typeof(MeshRenderer))]
public class OGLabel : MonoBehaviour
{
    public LABEL_FONT m_fontType = LABEL_FONT.PRIMARY;
    public int m_fontSortingOrder = 0;
    public FontStyle m_fontStyle = FontStyle.Normal;
    public Font FONT_PRIMARY;
    public Font FONT_SECONDARY;
    public GameObject m_shadow;
    // !! fade
    float m_fade = 0;
    /// <summary>
    /// Alpha used during the fade; AnimateFade resets it to 1.
    /// </summary>
    float m_fadeCounter = 0;
    Color m_defaultColor;

    TextMesh m_textMesh = null;

    public string m_text = "Label";
    public LABEL_SIZE m_fontSize = LABEL_SIZE.MEDIUM;
    public float m_fontSizeMultiplier = 1f;
    public SORTING_LAYER m_fontSortingLayer = SORTING_LAYER.UI;
    public TextAlignment m_textAlignment = TextAlignment.Center;
    public TextAnchor m_textAnchor = TextAnchor.MiddleCenter;
    public int FONT_SIZE_SMALL = 40;
    public int FONT_SIZE_MEDIUM = 100;
    public int FONT_SIZE_LARGE = 200;
    public Color m_textColor = Color.white;

    void Awake()
    {
        Init();
    }

    void Init()
    {
        // Get this bad boy
        m_textMesh = GetComponent<TextMesh>();
        m_textMesh.hideFlags = HideFlags.HideInInspector;
        GetComponent<MeshRenderer>().hideFlags = HideFlags.HideInInspector;

        // Read before m_textColor is written below, so fades use the color the mesh had before
        // this Init call.
        m_defaultColor = m_textMesh.color;


        // Text Mesh stuff
        transform.localScale = new Vector3(0.05f*m_fontSizeMultiplier, 0.05f*m_fontSizeMultiplier, 0.05f*m_fontSizeMultiplier);
        // Also copies m_text to any shadow, so inspector text shows in edit mode.
        UpdateLabel(m_text);
        m_textMesh.alignment = m_textAlignment;
        m_textMesh.anchor = m_textAnchor;
        m_textMesh.fontStyle = m_fontStyle;
        m_textMesh.color = m_textColor;

        // !! font
        switch (m_fontType)
        {
            case LABEL_FONT.PRIMARY:
                m_textMesh.font = FONT_PRIMARY;
                break;

            case LABEL_FONT.SECONDARY:
                m_textMesh.font = FONT_SECONDARY;
                break;
        }
        // Without a font, the renderer keeps its current material.
        if (m_textMesh.font != null) m_textMesh.GetComponent<Renderer>().material = m_textMesh.font.material;

        // !! size
        switch (m_fontSize)
        {
            // An unmatched size leaves the mesh's font size unchanged.
            case LABEL_SIZE.SMALL:
                m_textMesh.fontSize = FONT_SIZE_SMALL;
                break;

            case LABEL_SIZE.MEDIUM:
                m_textMesh.fontSize = FONT_SIZE_MEDIUM;
                break;

            case LABEL_SIZE.LARGE:
                m_textMesh.fontSize = FONT_SIZE_LARGE;
                break;
        }

		// !! sorting layer
		switch(m_fontSortingLayer)
		{
			case SORTING_LAYER.DEFAULT:
				// These strings must match sorting layer names defined in the project.
				GetComponent<Renderer>().sortingLayerName = "Default";
				break;

			case SORTING_LAYER.UI:
				GetComponent<Renderer>().sortingLayerName = "UI";
				break;

			case SORTING_LAYER.POPUP:
				GetComponent<Renderer>().sortingLayerName = "Popup";
				break;

			case SORTING_LAYER.NOTIFICATION:
				GetComponent<Renderer>().sortingLayerName = "Notification";
				break;
		}

        // !! set sorting order
        GetComponent<Renderer>().sortingOrder = m_fontSortingOrder;
    }

    /// <summary>
    /// Converts with ToString, so a float such as 3.5f may be formatted by the current culture.
    /// </summary>
    public void UpdateLabel(int text) { UpdateLabel(text.ToString()); }
    public void UpdateLabel(float text) { UpdateLabel(text.ToString()); }
    public void UpdateLabel(bool text) { UpdateLabel(text.ToString()); }
    public void UpdateLabel(string text)
    {
		// !! update mesh
		m_text = text;
		// Looked up here rather than using m_textMesh, which is null until Init has run.
		TextMesh textMesh = GetComponent<TextMesh>();
		if (textMesh != null)
		{
			textMesh.text = text;
		}

		// !! update shadow
		if (m_shadow != null)
		{
			TextMesh shadowMesh = m_shadow.GetComponent<TextMesh>();
			if (shadowMesh != null)
			{
				shadowMesh.text = text;
			}
		}
    }

    // !! update
    public void AnimateFade(float duration, float rate)
    {
        // The label stays fully opaque until only 1.5 s of the duration remain.
        m_fade = duration;
        m_fadeCounter = 1;
        
        // Restarting a fade midway snaps the label back to full opacity.
        m_textMesh.color = new Color (m_defaultColor.r, m_defaultColor.g, m_defaultColor.b, m_fadeCounter);
    }

    public virtual void FixedUpdate()
    {
        // Animate fade
        if (m_fade > 0)
        {
            // Inside FixedUpdate, Time.deltaTime returns the fixed timestep.
            m_fade -= Time.deltaTime;

            // Once time runs out, alpha is forced to 0 and the fade block stops running.
            if (m_fade < 0)
                m_textMesh.color = new Color (m_defaultColor.r, m_defaultColor.g, m_defaultColor.b, 0);
            else if (m_fade <= 1.5f)
            {
                // Alpha reaches 0 after 20 fixed steps, which is 0.4 s at a 0.02 s step.
                m_fadeCounter -= 0.05f;
                m_textMesh.color = new Color (m_defaultColor.r, m_defaultColor.g, m_defaultColor.b, m_fadeCounter);
            }
        }
    }

    public void Update()
    {
        // [ExecuteInEditMode] lets Update run in the editor, where Init re-applies inspector
        // values every frame.
        if (Application.isEditor && !Application.isPlaying)
        {
            Init();
        }
    }
}
