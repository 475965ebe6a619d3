/*
 * Runs a drop-down list built from Bitverse GUI controls. The component's own BitGroup is the
 * popup, clones of a hidden item template become its rows, and the separate comboBox group shows
 * the chosen text. Clicking or double-clicking the box toggles the popup under it. Hovering a row
 * moves the selBox highlight onto it, and clicking a row hides the popup and copies that row's
 * label into the box. Each add or clear resizes the popup through UpdateScrollSize, so items can
 * only be added once Awake has found the child controls.
 */
using UnityEngine;
using System.Collections.Generic;

using Bitverse.Unity.Gui;
using Bitverse.Unity.Data;

public class ComboBoxControl : MonoBehaviour
{

    public BitGroup comboBox;
    public float popupHeight;
    public float rowHeight;
    public List<string> fixItems;

    [HideInInspector]
    public BitGroup control;
    [HideInInspector]
    public List<BitGroup> items;

    private BitControl selBox;
    private BitGroup itemGroup;
    private BitGroup itemTemplate;
    private BitGroup selItem;
    private int _itemIndex = -1;

    void Awake()
    {
        this.control = this.GetComponent<BitGroup>();
        this.selBox = Gui.GetControl(this.control, "selBox");
        this.itemGroup = Gui.GetControl(this.control, "itemGroup") as BitGroup;
        this.itemTemplate = Gui.GetControl(this.control, "itemTemplate") as BitGroup;

        // Is this click
        Gui.GetButton(this.comboBox, "btn", ComboBoxMouseClick).ID = System.Guid.NewGuid();

        // Is this double click
        this.comboBox.MouseDoubleClick += this.ComboBoxMouseClick;

        // Hide controls that not need anymore.
        this.control.Visible = false;
        this.itemTemplate.Visible = false;

        // Values under 1 count as unset. The popup then keeps its designed height, and rows take
        // the template's height.
        if (this.popupHeight < 1)
        {
            this.popupHeight = this.control.Size.Height;
        }

        if (this.rowHeight < 1)
        {
            this.rowHeight = this.itemTemplate.Size.Height;
        }

        // Initialize
        this.items = new List<BitGroup>();

        if (this.fixItems != null)
        {
            foreach (string s in this.fixItems)
            {
                this.AddNewItem(s);
            }
        }
    }

    /// <summary>
    /// Content is one rowHeight per item, but never less than one row. Short lists shrink the popup
    /// to fit, and long ones are capped at popupHeight. Example: with rowHeight 20 and popupHeight
    /// 100, three items give a 65 high popup. Ten items give a 100 high popup over a 202 high
    /// itemGroup.
    /// </summary>
    private void UpdateScrollSize()
    {
        float contentHeight = this.rowHeight * this.items.Count;
        if (contentHeight < this.rowHeight)
        {
            contentHeight = this.rowHeight;
        }

        this.itemGroup.Size = new Size(this.itemGroup.Size.Width, contentHeight + 2);
        if (contentHeight < this.popupHeight)
        {
            this.control.Size = new Size(this.control.Size.Width, contentHeight + 5);
        }
        else
        {
            this.control.Size = new Size(this.control.Size.Width, this.popupHeight);
        }
    }

	public void AddNewItem(string value, Texture2D image = null)
    {
        GameObject newObj = Instantiate(this.itemTemplate.gameObject) as GameObject;
        BitGroup itemControl = newObj.GetComponent<BitGroup>();

        itemControl.Visible = true;
        itemControl.ID = System.Guid.NewGuid();
        this.itemGroup.AddControl(itemControl);

        Gui.GetControl(itemControl, "label").Text = value;
        Gui.GetControl(itemControl, "image").Image = image;

        // The y position uses the count taken before this item is added, so the n-th item
        // (counting from zero) sits at n times rowHeight.
        itemControl.Location = new Point(itemControl.Location.X, this.rowHeight * this.items.Count);
        this.items.Add(itemControl);

        // Add events.
        itemControl.MouseEnter += this.ItemMouseEnter;
        itemControl.MouseClick += this.ItemMouseClick;
        this.UpdateScrollSize();
    }

    public void ClearItems()
    {
        foreach (BitGroup item in items)
        {
            // Each Destroy is wrapped on its own, so one failure does not stop the other items
            // from being destroyed.
            try
            {
                Destroy(item.gameObject);
            }
            catch
            {
                // not need anymore.
            }
        }

        // Resetting the selection makes ItemIndex read -1, and no destroyed row stays referenced.
        this.selItem = null;
        this._itemIndex = -1;
        this.items.Clear();
        this.UpdateScrollSize();
    }

    public bool Visible
    {
        get
        {
            return this.control.Visible;
        }
        set
        {
            this.control.Visible = value;
        }
    }

    public string Text
    {
        get
        {
            return this.comboBox.Text;
        }
        set
        {
            this.comboBox.Text = value;
        }
    }

    private void ComboBoxMouseClick(object sender, MouseEventArgs e)
    {
        this.Visible = !this.Visible;
        Rect ownerRect = this.comboBox.AbsolutePosition;
        Rect r = this.control.AbsolutePosition;

        // Places the popup 4 units left of the box, overlapping its bottom edge by 4 units, in
        // absolute coordinates.
        r.x = ownerRect.x - 4;
        r.y = ownerRect.y + ownerRect.height - 4;
        this.control.AbsolutePosition = r;
    }

    private void ItemMouseEnter(object sender, Vector2 mousePos)
    {
        BitGroup bti = sender as BitGroup;
        this.selBox.Location = bti.Location;
    }

    private void ItemMouseClick(object sender, MouseEventArgs e)
    {
        this.Visible = false;

        this.selItem = sender as BitGroup;
        this.comboBox.Text = Gui.GetControl(this.selItem, "label").Text;
        // IndexOf gives the row's position in items, which follows insertion order.
        this._itemIndex = this.items.IndexOf(this.selItem);
    }

    public int ItemIndex
    {
        get
        {
            return this._itemIndex;
        }
        set
        {
            // The value must be a valid index into items, or the list indexer throws after the
            // field is already overwritten. Setting it copies the label text but neither hides the
            // popup nor moves selBox.
            this._itemIndex = value;
            this.selItem = this.items[this._itemIndex];
            this.comboBox.Text = Gui.GetControl(this.selItem, "label").Text;
        }
    }

}
