/*
 * Lays out tagged text as coloured, styled words wrapped to rect.width. When Text is set to a new
 * value, Process splits the string at <style> or <style#r,g,b,a> tags into style and text pairs.
 * It breaks each text into words measured with the static Skin through TextWord, then packs them
 * into TextLine rows. Skin and rect.width must be set before Text, because both are read only
 * during that pass. ShrinkRect then fits rect to the lines, and Render draws each word
 * bottom-aligned in its row.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class RichText
{
	/// <summary>
	/// Shared by every instance. TextWord looks styles up in it, so it must be assigned before any
	/// Text is set.
	/// </summary>
	public static GUISkin Skin=null;
    public TextAlignment HAlign;
    public TextVAlignment VAlign;

    public Rect rect = new Rect(0, 0, 0, 0);
    string text = string.Empty;
    /// <summary>
    /// Rebuilt by Process on each text change; ShrinkRect and Render only read it.
    /// </summary>
    List<TextLine> Lines = new List<TextLine>();

    public string Text
    {
        get
        {
            return text;
        }
        set
        {
            // Setting the same text skips re-parsing, so changing rect.width alone does not rewrap
            // until Text changes.
            if (text != value)
            {
                text = value;
                Process();
            }
        }
    }

    /// <summary>
    /// Sizes rect to the widest line plus 10 and the summed line heights plus 8, keeping its x and
    /// y. Example: lines of 120×20 and 90×24 give 130 by 52.
    /// </summary>
    public void ShrinkRect()
    {
        float width = 0;
        float height = 0;
        foreach (TextLine l in Lines)
        {
			if (l.Size.x>width) {
				width=l.Size.x;
			}
            height += l.Size.y;
        }
		width+=10;
        height+=8;
        rect.width = width;
        rect.height = height;
    }

    /// <summary>
    /// Draws from rect's top-left, advancing x by each word's width. Each word's bottom sits on its
    /// line's bottom, so words of mixed sizes share a bottom edge. The colour is multiplied by
    /// lightness on all four channels, so values below 1 also lower alpha.
    /// </summary>
    public void Render(float lightness)
    {
        float startX = rect.x;
        float startY = rect.y;

        foreach (TextLine l in Lines)
        {
            float endY = startY + l.Size.y;

            foreach (TextWord w in l.Words)
            {
                GUI.contentColor = w.Color * lightness;
                GUI.Label(new Rect(startX, endY - w.Size.y, w.Size.x, w.Size.y), w.Text, w.Style);
                startX += w.Size.x;
            }

            startX = rect.x;
            startY = endY;
        }

        GUI.contentColor = Color.white;
    }

    void Process()
    {
        Lines.Clear();

        if (string.IsNullOrEmpty(text))
            return;
        
        // Example: "Hi <title>Big" gives styleNames [label, title] and textStrings ["Hi ", "Big"].
        // Entry n of one list belongs with entry n of the other.
        int i = 0;

        List<string> styleNames = new List<string>();
        List<string> textStrings = new List<string>();
        string styleString = string.Empty;
        string textString = string.Empty;
        if (text[0] != '<') //text before the first tag takes the plain label style
            styleNames.Add("label");

        while (true)
        {
            char c = text[i];

            if (c == '<') //Style tag
            {
                if (textString != string.Empty || styleNames.Count > textStrings.Count) //preserve the previous text; a tag with none gets an empty one, so each style keeps its text
                {
                    textStrings.Add(textString);
                    textString = string.Empty;
                }

                int endStyle = text.IndexOf('>', i); //Index of end brace
                // An unmatched '<' ends parsing. The text from it onward is dropped, while text
                // before it has already been saved.
                if (endStyle < 0)
                {
                    Debug.Log("Syntax error in parsing RitchText text: Cannot find right style parenthesis.");
                    break;
                }

                styleString = text.Substring(i + 1, endStyle - i - 1);
                styleNames.Add(styleString);

                // A tag at the very end stops the loop here. Its style gets no text, so it never
                // produces words.
                i = endStyle;
                if (i >= text.Length - 1)
                    break;
            }
            else
            {
                textString += c;
            }

            i++;

            if (i == text.Length)
            {
                if (textString != string.Empty) //preserve the previous text
                {
                    textStrings.Add(textString);
                    textString = string.Empty;
                }
                break;
            }
        }

        List<TextWord> processed = new List<TextWord>();

        int count = 0;
        Color curColor = Color.white;
        foreach (string t in textStrings)
        {
            string strStyle = styleNames[count];
            // A '#' after the style name sets a colour from four invariant-culture floats, e.g.
            // <title#1,0,0,1> for opaque red. The colour is not reset, so later segments without
            // '#' keep it. A '#' at index 0 is not read as a colour.
            if (strStyle.IndexOf('#') > 0)
            {
                string[] splitted = strStyle.Split('#');
                strStyle = splitted[0];
                string[] colorValues = splitted[1].Split(',');
                curColor.r = float.Parse(colorValues[0], System.Globalization.CultureInfo.InvariantCulture.NumberFormat);
                curColor.g = float.Parse(colorValues[1], System.Globalization.CultureInfo.InvariantCulture.NumberFormat);
                curColor.b = float.Parse(colorValues[2], System.Globalization.CultureInfo.InvariantCulture.NumberFormat);
                curColor.a = float.Parse(colorValues[3], System.Globalization.CultureInfo.InvariantCulture.NumberFormat);
            }

            // Each newline piece except the last marks its final word with BreakLine. Empty pieces
            // are skipped, so repeated newlines add no blank line. A piece that is exactly "."
            // becomes an empty word with BreakLine, which gives a blank line when it follows a
            // break.
            string[] splitByBreaks = t.Split('\n');
            for (int l = 0; l < splitByBreaks.Length; l++)
            {
                string t2 = splitByBreaks[l];
                if (t2 == string.Empty)
                    continue;

                if (t2 == ".")
                {
                    TextWord w = new TextWord(string.Empty, strStyle, curColor, Skin);
                    w.BreakLine = true;
                    processed.Add(w);
                    continue;
                }

                string[] words = t2.Split(' ');
                for (int j = 0; j < words.Length; j++)
                {
                    string str = words[j];
                    if (str != string.Empty)
                    {
                        bool breakLine = false;
                        if (l < splitByBreaks.Length - 1 && j == words.Length - 1)
                            breakLine = true;

                        // Each word keeps a trailing space, so measured widths include the gap
                        // between words.
                        str += ' ';
                        TextWord word = new TextWord(str, strStyle, curColor, Skin);
                        word.BreakLine = breakLine;
                        processed.Add(word);
                    }
                }

            }

            count++;
        }


        TextLine curLine = new TextLine();
        float curSize = 0;
        foreach (TextWord w in processed)
        {
            // Greedy wrap: a word that would push the line past rect.width starts a new one.
            // Example: width 100 and words 40, 40 and 30 reach 80 after two words; the third would
            // make 110, so it opens a second line. A word wider than the rect still gets a line of
            // its own, and a zero width puts each word on its own line.
            float check = curSize + w.Size.x;

            if (check > rect.width)
            {
                if (curLine.Words.Count > 0)
                {
                    curLine.CalcSize();
                    Lines.Add(curLine);
                }

                curLine = new TextLine();
                curSize = 0;
            }

            curLine.Words.Add(w);
            curSize += w.Size.x;
            if (w.BreakLine)
            {
                curLine.CalcSize();
                Lines.Add(curLine);
                curLine = new TextLine();
                curSize = 0;
            }
        }

        // Flushes the last row, which has no BreakLine to close it.
        if (curLine.Words.Count > 0)
        {
            curLine.CalcSize();
            Lines.Add(curLine);
        }
    }
}

/// <summary>
/// Size is computed once, at construction, from the skin style named style, falling back to "label"
/// when the skin has no such style. It is measured with an extra "I" appended, so even an empty
/// word has a height. Later changes to Text or Style do not update it.
/// </summary>
public class TextWord
{
	public string Text=string.Empty;
	public string Style="label";
	public Color Color=Color.white;
	public bool BreakLine;
	public Vector2 Size=new Vector2(0, 0);

	public TextWord (string text, string style, Color color, GUISkin skin)
	{
		Text=text; Style=style; Color=color;

        GUIStyle guiStyle = skin.FindStyle(style);
        if (guiStyle == null)
        {
            guiStyle = skin.GetStyle("label");
        }
            Size = guiStyle.CalcSize(new GUIContent(text + "I"));
	}
}

public class TextLine
{
    public List<TextWord> Words=new List<TextWord>();
    public Vector2 Size=new Vector2(0, 0);

    /// <summary>
    /// Width is the sum of the word widths and height is the tallest word; it is called once a row
    /// is complete.
    /// </summary>
    public void CalcSize()
    {
        Size = new Vector2(0, 0);
        for (int i = 0; i < Words.Count; i++)
        {
            TextWord w = Words[i];
            Size.x += w.Size.x;
            if (w.Size.y > Size.y)
                Size.y = w.Size.y;
        }
    }
}
