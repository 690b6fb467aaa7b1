/*
 * Immediate-mode GUI helpers meant to run inside OnGUI: progress bars that crop a fill box to a
 * fraction, alignment math, outlined text, texture buttons, font rescaling for a skin, and GL line
 * drawing. Line drawing shares static state with BeginGroup and EndGroup. While a group is open,
 * DrawLine and DrawRect clip each segment to the group's local rect through
 * segment_rect_intersection and clip_test, then issue GL vertices with a material built on first
 * use. Several helpers change GUI.color or a style's text colour and set it back before returning.
 * The Layout variants reserve a rect with GUILayoutUtility and hand it to the Rect-based version.
 */
using UnityEngine;

public class GUIUtils
{
    /// <summary>
    /// Style name chosen by the last ToggledButton call; every call rewrites it before reading it,
    /// so its earlier value never matters.
    /// </summary>
    private static string toogledStyle = "Button";

    /// <summary>
    /// Reserves a width by height rect in the current layout and draws the border, then a fill
    /// cropped to percent of the padded inner width, then the value label over the whole bar.
    /// Example: width 200, border padding 2 on the left and 2 on the right, percent 0.25 gives a
    /// group 196 × 0.25 = 49 wide. The fill box is still drawn 196 wide inside it, so the group
    /// crops the fill rather than squashing it.
    /// </summary>
    public static void ProgressBarLayout(float width, float height, float percent, string value, Color color)
    {
        // Zero or negative percent becomes 0.001, so the fill group gets a thin sliver of width
        // instead of zero or a negative width.
        if (percent <= 0)
            percent = 0.001f;
        Rect position = GUILayoutUtility.GetRect(new GUIContent(string.Empty), "progressBarBorder", GUILayout.Width(width), GUILayout.Height(height));
        GUI.Box(position, string.Empty, "progressBarBorder");
        // The tint reaches only the fill box; it is reset to plain white before the label, not to
        // whatever GUI.color the caller had.
        GUI.color = color;
        // The border style's padding sets the inset, so the fill sits inside the frame.
        RectOffset offset = GUI.skin.GetStyle("progressBarBorder").padding;
        GUI.BeginGroup(new Rect(position.x + offset.left, position.y + offset.top, (position.width - offset.left - offset.right) * percent, position.height - offset.top - offset.bottom));

        GUI.Box(new Rect(0, 0, position.width - offset.left - offset.right, position.height - offset.top - offset.bottom), string.Empty, "progressBarFill");
        GUI.EndGroup();
        GUI.color = Color.white;
        GUI.Label(position, value, "progressLabel");
    }

    /// <summary>
    /// Same drawing as ProgressBarLayout, but at an explicit screen rect instead of a
    /// layout-reserved one.
    /// </summary>
    public static void ProgressBar(float x, float y, float width, float height, float percent, string value, Color color, float opacity)
    {
        if (percent <= 0)
            percent = 0.001f;
        Rect position = new Rect(x, y, width, height);
        GUI.Box(position, string.Empty, "progressBarBorder");
        GUI.color = color;
        RectOffset offset = GUI.skin.GetStyle("progressBarBorder").padding;
        GUI.BeginGroup(new Rect(position.x + offset.left, position.y + offset.top, (position.width - offset.left - offset.right) * percent, position.height - offset.top - offset.bottom));
        GUI.Box(new Rect(0, 0, position.width - offset.left - offset.right, position.height - offset.top - offset.bottom), string.Empty, "progressBarFill");
        GUI.EndGroup();
        GUI.color = Color.white;
        GUI.Label(position, value, "progressLabel");
    }

    /// <summary>
    /// Fills from the bottom up. The group covers the lower percent of the reserved rect, and the
    /// texture is shifted up by the uncovered height so it stays aligned with the full rect and
    /// only its bottom part shows. Example: height 100 and percent 0.3 give a group starting 70
    /// down and 30 tall, with the texture drawn at y = -70 inside it. Returns the whole reserved
    /// rect.
    /// </summary>
    public static Rect SimpleProgressBarVerticalLayout(float width, float height, Texture2D fill, float percent)
    {
        if (percent <= 0)
            percent = 0.001f;

        Rect position = GUILayoutUtility.GetRect(width, height);
        GUI.BeginGroup(new Rect(position.x, position.y + position.height * (1 - percent), position.width, position.height * percent));
        GUI.DrawTexture(new Rect(0, -position.height * (1 - percent), position.width, position.height), fill);
        GUI.EndGroup();

        return position;
    }

    /// <summary>
    /// Returns the top-left corner at which a rect the size of srcRect sits inside destRect; the
    /// position of srcRect is ignored. border insets from the chosen edge but is not used when
    /// centring, and an alignment value that matches no branch leaves that coordinate at 0.
    /// Example: destRect 800 wide at x 0 and srcRect 200 wide give 400 - 100 = 300 for Center, and
    /// 800 - 200 - 10 = 590 for Right with border 10.
    /// </summary>
    public static Vector2 GetScreenPosition(HorizontalAlignment ha, VerticalAlignment va, Rect srcRect, Rect destRect, float border)
    {
        Vector2 result = new Vector2();

        if (ha == HorizontalAlignment.Left)
            result.x = destRect.xMin + border;
        else if (ha == HorizontalAlignment.Center)
            result.x = (destRect.xMin + destRect.width * (0.5f)) - srcRect.width * (0.5f);
        else if (ha == HorizontalAlignment.Right)
            result.x = destRect.xMax - srcRect.width - border;

        if (va == VerticalAlignment.Top)
            result.y = destRect.yMin + border;
        else if (va == VerticalAlignment.Middle)
            result.y = (destRect.yMin + destRect.height * (0.5f)) - srcRect.height * (0.5f);
        else if (va == VerticalAlignment.Bottom)
            result.y = destRect.yMax - srcRect.height - border;

        return result;
    }

    /// <summary>
    /// Shared by BeginGroup, EndGroup and both DrawLine overloads. Only one bounds rect is kept, so
    /// clipping follows the most recent BeginGroup and stops at the next EndGroup.
    /// </summary>
    protected static bool clippingEnabled = false;
    protected static Rect clippingBounds = new Rect();

    /// <summary>
    /// One edge test of a parametric segment clip. Points are p1 + u·(p2 − p1), and [u1, u2] is the
    /// part still inside. p is the direction component toward the edge (negated for min edges) and
    /// q is the start's distance to that edge. If p &lt; 0 the segment enters across this edge, so
    /// the crossing r can raise u1; if p &gt; 0 it leaves, so r can lower u2. Returns false once
    /// the interval is empty, or when p is 0 (parallel) and q &lt; 0 puts the segment outside that
    /// edge.
    /// </summary>
    protected static bool clip_test(float p, float q, ref float u1, ref float u2)
    {
        float r;
        bool retVal = true;

        if (p < 0.0)
        {
            r = q / p;

            if (r > u2)
            {
                retVal = false;
            }
            else if (r > u1)
            {
                u1 = r;
            }
        }
        else if (p > 0.0)
        {
            r = q / p;

            if (r < u1)
            {
                retVal = false;
            }
            else if (r < u2)
            {
                u2 = r;
            }
        }
        else if (q < 0.0)
        {
            retVal = false;
        }

        return retVal;
    }

    /// <summary>
    /// Clips the segment in place by running clip_test against xMin, xMax, yMin and yMax in turn,
    /// with the interval starting at [0, 1]. If the segment lies wholly outside, it returns false
    /// and leaves both points unchanged. p2 is moved before p1 because both new points are computed
    /// from the original p1. Example: x runs from -10 to 10 with bounds 0..100. The xMin test gives
    /// r = -10 / -20 = 0.5, so u1 = 0.5. The xMax test gives r = 110 / 20 = 5.5, so u2 stays 1.
    /// p1.x becomes -10 + 0.5 × 20 = 0.
    /// </summary>
    protected static bool segment_rect_intersection(Rect bounds, ref Vector2 p1, ref Vector2 p2)
    {
        float u1 = 0.0f;
        float u2 = 1.0f;
        float dx = p2.x - p1.x;

        if (clip_test(-dx, p1.x - bounds.xMin, ref u1, ref u2))
        {
            if (clip_test(dx, bounds.xMax - p1.x, ref u1, ref u2))
            {
                float dy = p2.y - p1.y;

                if (clip_test(-dy, p1.y - bounds.yMin, ref u1, ref u2))
                {
                    if (clip_test(dy, bounds.yMax - p1.y, ref u1, ref u2))
                    {
                        if (u2 < 1)
                        {
                            p2.x = p1.x + u2 * dx;
                            p2.y = p1.y + u2 * dy;
                        }

                        if (u1 > 0)
                        {
                            p1.x += u1 * dx;
                            p1.y += u1 * dy;
                        }

                        return true;
                    }
                }
            }
        }

        return false;
    }

    /// <summary>
    /// Opens a GUI group and clips later DrawLine calls to it. The bounds start at 0,0 because
    /// inside GUI.BeginGroup coordinates are relative to the group's corner. Pair it with EndGroup
    /// rather than GUI.EndGroup, or clipping stays on.
    /// </summary>
    public static void BeginGroup(Rect position)
    {
        clippingEnabled = true;

        clippingBounds = new Rect(0f, 0f, position.width, position.height);

        GUI.BeginGroup(position);
    }

    /// <summary>
    /// Closes the group and turns clipping off. The bounds reset to the screen size, but they go
    /// unused until the next BeginGroup replaces them.
    /// </summary>
    public static void EndGroup()
    {
        GUI.EndGroup();

        clippingBounds = new Rect(0, 0, Screen.width, Screen.height);
        clippingEnabled = false;
    }

    protected static Material lineMaterial;

    /// <summary>
    /// Draws a thin GL line in the current coordinate space. While a group is open, the line is
    /// first clipped to the group's bounds and skipped entirely if it lies outside them.
    /// </summary>
    public static void DrawLine(Vector2 pointA, Vector2 pointB, Color color)
    {
        // Clip the line if it is attempting to draw within a GUI group
        if (clippingEnabled)
        {
            if (!segment_rect_intersection(clippingBounds, ref pointA, ref pointB))
            {
                return;
            }
        }

        // Initialize the line material if necessary
        if (!lineMaterial)
        {
            // Built once, on first use, from inline shader source that blends by source alpha and
            // turns off depth writes and culling. The hide flags keep the material and its shader
            // hidden and unsaved, so they persist across scene loads.
            lineMaterial = new Material("Shader \"Lines/Colored Blended\" {" +
                                        "SubShader { Pass {   BindChannels { Bind \"Color\",color }" +
                                        "   Blend SrcAlpha OneMinusSrcAlpha   ZWrite Off Cull Off Fog { Mode Off }} } }");

            lineMaterial.hideFlags = HideFlags.HideAndDontSave;

            lineMaterial.shader.hideFlags = HideFlags.HideAndDontSave;
        }

        // Set the line material's rendering pass in preparation for drawing
        lineMaterial.SetPass(0);

        // Begin drawing lines
        GL.Begin(GL.LINES);
        // One colour applies to both vertices, so the line has no gradient.
        GL.Color(color);

        // Draw the actual line
        GL.Vertex3(pointA.x, pointA.y, 0);
        GL.Vertex3(pointB.x, pointB.y, 0);

        GL.End();
    }

    /// <summary>
    /// Draws the line as a quad thick units wide. The endpoints are clipped first and then widened
    /// by half the thickness on each side.
    /// </summary>
    public static void DrawLine(Vector2 pointA, Vector2 pointB, Color color, float thick)
    {
        // Clip the line if it is attempting to draw within a GUI group
        if (clippingEnabled)
        {
            if (!segment_rect_intersection(clippingBounds, ref pointA, ref pointB))
            {
                return;
            }
        }

        // Initialize the line material if necessary
        if (!lineMaterial)
        {
            lineMaterial = new Material("Shader \"Lines/Colored Blended\" {" +
                                        "SubShader { Pass {   BindChannels { Bind \"Color\",color }" +
                                        "   Blend SrcAlpha OneMinusSrcAlpha   ZWrite Off Cull Off Fog { Mode Off }} } }");

            lineMaterial.hideFlags = HideFlags.HideAndDontSave;

            lineMaterial.shader.hideFlags = HideFlags.HideAndDontSave;
        }

        // calculate a 4 points polygon resembling a very thick line
        float dthick = thick * 0.5f;

        // Unit direction from A to B, turned a quarter turn to give the sideways offset. Example:
        // A (0,0), B (10,0) and thick 4 give f = (1,0) and ortoVector = (0,-1), so p1 = (0,-2), p2
        // = (10,-2), p4 = (10,2) and p3 = (0,2).
        Vector2 f = pointB - pointA;
        f = f * (1f / f.magnitude);
        Vector2 ortoVector = new Vector2(f.y, -f.x);

        Vector2 p1 = pointA + ortoVector * dthick;
        Vector2 p2 = pointB + ortoVector * dthick;
        Vector2 p4 = pointB - ortoVector * dthick;
        Vector2 p3 = pointA - ortoVector * dthick;

        // Set the line material's rendering pass in preparation for drawing
        lineMaterial.SetPass(0);

        // Begin drawing lines
        GL.Begin(GL.QUADS);
        GL.Color(color);

        // Draw the actual line
        GL.Vertex3(p1.x, p1.y, 0);
        // Vertices go p1, p2, p4, p3 so the corners are visited around the edge of the quad; the
        // names pair points by side, not by drawing order.
        GL.Vertex3(p2.x, p2.y, 0);
        GL.Vertex3(p4.x, p4.y, 0);
        GL.Vertex3(p3.x, p3.y, 0);

        GL.End();
    }

    /// <summary>
    /// Outlines the rect with four thin lines, clockwise on screen from the top-left. Each side is
    /// clipped separately while a group is open.
    /// </summary>
    public static void DrawRect(Rect rect, Color color)
    {
        Vector2 topLeft = new Vector2(rect.xMin, rect.yMin);
        Vector2 topRight = new Vector2(rect.xMax, rect.yMin);
        Vector2 bottomRight = new Vector2(rect.xMax, rect.yMax);
        Vector2 bottomLeft = new Vector2(rect.xMin, rect.yMax);

        DrawLine(topLeft, topRight, color);
        DrawLine(topRight, bottomRight, color);
        DrawLine(bottomRight, bottomLeft, color);
        DrawLine(bottomLeft, topLeft, color);
    }

    /// <summary>
    /// Public entry to the same clip for any rect, independent of the group state; note that the
    /// rect comes last here, unlike in segment_rect_intersection.
    /// </summary>
    public static bool ClipLine(ref Vector2 p1, ref Vector2 p2, Rect rect)
    {
        return segment_rect_intersection(rect, ref p1, ref p2);
    }

    /// <summary>
    /// Scales a style by Screen.height / referenceRes but never enlarges its font; styles with no
    /// font assigned are left alone. Example with reference 720: at height 540 the factor is 0.75,
    /// and size 13 becomes (int)9.75 = 9. At height 1080 the factor is 1.5, and 20 × 1.5 = 30 is
    /// capped back to 20. contentOffset is scaled without that cap. The style is changed in place,
    /// so a second call shrinks it again.
    /// </summary>
    private static void ProcessFontForStyle(GUIStyle style, float referenceRes)
    {
        if (style.font != null)
        {
            float scaleFactor = Screen.height / referenceRes;

            int currentFontSize = style.fontSize;
            style.fontSize = (int)(currentFontSize * (scaleFactor));
            style.fontSize = Mathf.Min(currentFontSize, style.fontSize);
            style.contentOffset = new Vector2(style.contentOffset.x * scaleFactor, style.contentOffset.y * scaleFactor);
            Debug.Log("Resized font size for style " + style.name + " from " + currentFontSize + " to " + style.fontSize);
        }
    }

    /// <summary>
    /// Rescales the box, button, toggle and label styles, plus every custom style whose name does
    /// not contain "NR". This changes the skin for everything that uses it.
    /// </summary>
    public static void ResizeFontSizesDependingOnResolution(GUISkin skin, float referenceRes)
    {
        ProcessFontForStyle(skin.box, referenceRes);
        ProcessFontForStyle(skin.button, referenceRes);
        ProcessFontForStyle(skin.toggle, referenceRes);
        ProcessFontForStyle(skin.label, referenceRes);

        foreach (GUIStyle style in skin.customStyles)
        {
            if (style.name.IndexOf("NR") < 0)
            {
                ProcessFontForStyle(style, referenceRes);
            }
        }
    }


    /// <summary>
    /// Wraps the label in a vertical group between two flexible spaces, so it sits centred in
    /// whatever height the surrounding layout gives it. A height of 0 or less lets the style size
    /// the label.
    /// </summary>
    public static void LayoutLabelCenteredVert(string text, string style, float height = 0f)
    {
        GUILayout.BeginVertical();
        GUILayout.FlexibleSpace();
        if (height > 0)
            GUILayout.Label(text, style, GUILayout.Height(height));
        else
            GUILayout.Label(text, style);

        GUILayout.FlexibleSpace();
        GUILayout.EndVertical();
    }

    /// <summary>
    /// With qualitiAllows, draws the text four times in outColor, shifted by offset left, right, up
    /// and down, then once on top in inColor at the original spot. position steps by -o, +2o, -o on
    /// x and then the same on y, ending where it began. The style's normal text colour is swapped
    /// and then restored; this path does not touch GUI.color.
    /// </summary>
    public static void DrawOutlinedText(Rect position, string text, GUIStyle style, Color inColor, Color outColor, float offset, bool qualitiAllows)
    {
        if (qualitiAllows)
        {
            Color backupColor = style.normal.textColor;
            style.normal.textColor = outColor;
            position.x -= offset;
            GUI.Label(position, text, style);
            position.x += 2.0f * offset;
            GUI.Label(position, text, style);
            position.x -= offset;
            position.y -= offset;
            GUI.Label(position, text, style);
            position.y += 2.0f * offset;
            GUI.Label(position, text, style);
            position.y -= offset;
            style.normal.textColor = inColor;
            GUI.Label(position, text, style);
            style.normal.textColor = backupColor;
        }
        else
        {
            // Single label tinted by GUI.color with no outline; the tint is reset to white
            // afterwards.
            GUI.color = inColor;

            GUI.Label(position, text, style);

            GUI.color = Color.white;
        }
    }

    /// <summary>
    /// Reserves space sized for the text in style alone, so the outline offset is not part of the
    /// reserved rect.
    /// </summary>
    public static void DrawOutlinedTextLayout(string text, GUIStyle style, Color inColor, Color outColor, float offset, bool qualityAllows, params GUILayoutOption[] options)
    {
        Rect rect = GUILayoutUtility.GetRect(new GUIContent(text), style, options);

        DrawOutlinedText(rect, text, style, inColor, outColor, offset, qualityAllows);
    }

    public static void Image(Rect rect, Texture2D tex)
    {
        GUI.DrawTexture(rect, tex);
    }

    public static void ImageLayout(Texture2D tex, float width, float height)
    {
        Rect rect = GUILayoutUtility.GetRect(width, height);

        Image(rect, tex);
    }

    /// <summary>
    /// The button uses the skin's "Image" style with empty content and only supplies the click. The
    /// texture is drawn after it, so it lies on top, over the same rect.
    /// </summary>
    public static bool TextureButton(Rect rect, Texture2D tex)
    {
        bool clicked = GUI.Button(rect, new GUIContent(), "Image");

        GUI.DrawTexture(rect, tex);

        return clicked;
    }

    public static bool TextureButtonLayout(Texture2D tex, float width, float height)
    {
        Rect rect = GUILayoutUtility.GetRect(width, height);
        return TextureButton(rect, tex);
    }

    /// <summary>
    /// The toggled flag only picks the style, "ToggledButton" or "ButtonIcons". The method keeps no
    /// toggle state and returns only whether the button was pressed. The icon is inset 5 pixels on
    /// each side.
    /// </summary>
    public static bool ToggledButton(Rect rect, Texture2D image, bool toggled)
    {
        toogledStyle = "ButtonIcons";
        if (toggled)
        {
            toogledStyle = "ToggledButton";
        }

        bool pressed = GUI.Button(rect, new GUIContent(), toogledStyle);
        Rect iconRect = new Rect(rect.x + 5, rect.y + 5, rect.width - 10, rect.height - 10);
        GUI.DrawTexture(iconRect, image);
        return pressed;
    }
    /// <summary>
    /// The rect is measured with the "Button" style, even though ToggledButton draws with its own
    /// styles.
    /// </summary>
    public static bool ToogledButtonLayout(Texture2D image, bool toggled, params GUILayoutOption[] options)
    {
        Rect rect = GUILayoutUtility.GetRect(new GUIContent(), "Button", options);
        return ToggledButton(rect, image, toggled);
    }

    /// <summary>
    /// Draws with the default button style, with the image inset 5 pixels on each side.
    /// </summary>
    public static bool Button(Rect rect, Texture2D image)
    {
        bool pressed = GUI.Button(rect, new GUIContent());
        Rect iconRect = new Rect(rect.x + 5, rect.y + 5, rect.width - 10, rect.height - 10);
        GUI.DrawTexture(iconRect, image);
        return pressed;
    }
    public static bool ButtonLayout(Texture2D image, params GUILayoutOption[] options)
    {
        Rect rect = GUILayoutUtility.GetRect(new GUIContent(), "Button", options);
        return Button(rect, image);
    }
}
