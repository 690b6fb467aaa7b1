/*
 * Draws one cosmetic shop entry per row of a touch list and lets the player buy it, and separately
 * places a mist object on a random side of the screen. ShopItem.Draw reads shared state on
 * Master.instance (the selected name per category, the owned names and the coin balance). When a
 * purchase is made, it changes that state, equips the item through the jumper, saves the player
 * and logs to Google Analytics. SwirlingMistPositioner acts once, on its first Update.
 * TrailDescription pairs a name with a texture.
 */
using System;
using UnityEngine;

#region ShopItem
[Serializable]
public class ShopItem : ITouchListItem
{
    public enum Category {Character, Hats, Glasses, Trail}

    public Category category = Category.Hats;

    public string name = string.Empty;
    public string description = string.Empty;
    public Texture2D icon = null;
    public int price = 0;
    public bool promo = false;

    /// <summary>
    /// Called once per row; the background box is placed absolutely at idx * height, so idx 2 with
    /// height 100 starts at y 200, while the content flows through GUILayout. Selection and
    /// ownership are matched by name, so names must differ within a category.
    /// </summary>
    public void Draw(int idx, float width, float height)
    {
        if(Master.instance.selectedItem[category] == name)
        {
            GUI.Box(new Rect(0, idx * height, width, height), string.Empty, "ThinBoxSelected");
        }
        else
        {
            GUI.Box(new Rect(0, idx * height, width, height), string.Empty, "ThinBox");
        }

        GUILayout.BeginVertical(GUILayout.Width(width), GUILayout.Height(height));

        // Equal values count as affordable, so a price of 50 with 50 coins passes.
        bool canAfford = price <= Master.instance.coins;

        GUILayout.FlexibleSpace();
        GUILayout.BeginHorizontal(GUILayout.Height(height * 0.2f));
            GUILayout.Space(0.1f * height);
            
            GUI.color = new Color(1f, 0.7f, 0.2f);
                GUILayout.Label(name, "label");
            GUI.color = Color.white;

            GUILayout.FlexibleSpace();

            // The price only shows for items that are neither owned nor promo.
            if(!Master.instance.boughtItems.Contains(name) && !promo)
            {
                GUIUtils.ImageLayout(Master.instance.mainGUI.coinIcon, 0.05f * width, 0.05f * width);

                if(!canAfford)
                    GUI.contentColor = Color.red;
                GUILayout.Label(price.ToString(), "label");
                GUI.contentColor = Color.white;
            }

            GUILayout.Space(0.1f * height);
        GUILayout.EndHorizontal();
        GUILayout.FlexibleSpace();

        GUILayout.BeginHorizontal();
        GUILayout.Space(0.1f * height);
        
        Rect r = GUILayoutUtility.GetRect(height * 0.5f, height * 0.5f);

        GUI.Box(r, new GUIContent(), "BoxDark");

        Rect r2 = new Rect(r.x + 5f, r.y + 5f, r.width - 10f, r.height - 10f);
        GUIUtils.Image(r2, icon);

        GUILayout.FlexibleSpace();

        GUI.contentColor = Color.gray;
        GUILayout.Label(description, "LabelCentered", GUILayout.Height(height * 0.5f));
        GUI.contentColor = Color.white;

        GUILayout.FlexibleSpace();

        if(!Master.instance.boughtItems.Contains(name) && canAfford && !promo)
        {
            if(GUILayout.Button("BUY", GUILayout.Width(height * 0.5f), GUILayout.Height(height * 0.5f)))
            {
                Master.instance.boughtItems.Add(name);
                Master.instance.selectedItem[category] = name;
                Master.instance.jumper.EnableApparel(category, name);
                // The canAfford check keeps price at most coins, so the balance stays at zero or
                // above, e.g. 120 - 50 leaves 70.
                Master.instance.coins -= (uint)price;
                // Saving follows the add, equip and charge, so the stored player holds both the
                // item and the new balance.
                Master.instance.SavePlayer();

                if(GoogleAnalytics.instance) //Analytics
                {
                    GoogleAnalytics.instance.LogScreen("Bought [" + name + "]");
                }

                if(XFacebook.instance) //Analytics
                {
                }
            }
        }
        else
        {
            // An invisible button of the same size keeps the row aligned when BUY is absent.
            GUILayout.Button(new GUIContent(), "label", GUILayout.Width(height * 0.5f), GUILayout.Height(height * 0.5f));
        }
        
        GUILayout.Space(0.1f * height);
        GUILayout.EndHorizontal();
        GUILayout.FlexibleSpace();
        GUILayout.BeginHorizontal();

        GUILayout.FlexibleSpace();
        
        // The status line follows a priority: Selected first, then owned or affordable rows get a
        // blank spacer that keeps the row height, and only unaffordable unowned items show the
        // gold warning.
        if(Master.instance.selectedItem[category] == name)
        {
            GUIUtils.LayoutLabelCenteredVert("Selected", "LabelSmallCentered");
        }
        else if(Master.instance.boughtItems.Contains(name))
        {
            GUIUtils.LayoutLabelCenteredVert("        ", "LabelSmallCentered");
        }
        else if(!canAfford)
        {
            GUIUtils.LayoutLabelCenteredVert("Not enough gold.", "LabelSmallCentered");
        }
        else
        {
            GUIUtils.LayoutLabelCenteredVert("        ", "LabelSmallCentered");
        }

        GUILayout.Space(0.03f * height);
        GUILayout.EndHorizontal();

        GUILayout.Space(0.03f * height);
        GUILayout.EndVertical();
    }
}
#endregion

public class SwirlingMistPositioner : MonoBehaviour
{
    bool firstTime = true;

    void Start()
    {
        firstTime = true;
    }

    void Update()
    {
        // The flag makes positioning run on the first frame only, and Start resets it.
        if(firstTime)
        {
            firstTime = false;

            // Each side has an even chance.
            if(UnityEngine.Random.value < 0.5f)
            {
                // With FH 5 and aspect 1.6 this gives x 8 turned -90 degrees about Y; the other
                // branch mirrors it to -8 turned 90.
                float xpos = Master.instance.jumper.FH * Camera.main.aspect * 1f;
                transform.position = new Vector3(xpos, transform.position.y, transform.position.z);
                transform.rotation = Quaternion.Euler(0f, -90f, 0f);
            }
            else
            {
                float xpos = Master.instance.jumper.FH * Camera.main.aspect * -1f;
                transform.position = new Vector3(xpos, transform.position.y, transform.position.z);
                transform.rotation = Quaternion.Euler(0f, 90f, 0f);
            }
        }
    }
}

#region TrailDescription
[Serializable]
public class TrailDescription
{
    public string name = string.Empty;
    public Texture image = null;
}
#endregion
