/*
 * Fills a scrollable grid with rows cloned from a hidden template, one row per dictionary in a
 * DataTable, and lets callers sort, resize and react to those rows. BindTable destroys the old
 * rows, builds new ones through AddNewRow, sizes the row container and then raises DataBinding.
 * Each row is wrapped in a GridRow holding its insertion id, its display slot rowIndex and any
 * values without a matching cell. UpdateRowBounds turns rowIndex into a position, so Sort
 * renumbers slots and moves controls while the rows list keeps insertion order. Entry animations
 * are queued on JQ.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Bitverse.Unity.Gui;
using Bitverse.Unity.Data;

public class GridController : MonoBehaviour
{
    /// <summary>
    /// The row colours are applied only when their alpha is above zero, so a fully transparent
    /// colour keeps the template's own look.
    /// </summary>
    public Color rowColor;
    public Color rowEnterColor;
    /// <summary>
    /// This gap is added below every row, both in row positions and in the container height.
    /// </summary>
    public int rowMargin;
    public bool disableAutoResize;
    public GridAnim anim;
    public GridAnimSpeed animSpeed;

	public object data;

	private DataTable _table;
	public DataTable table { get { return this._table; } }

    private List<GridRow> _rows;
    public List<GridRow> rows { get { return this._rows; } }

    private BitGroup _control;
    public BitControl control { get { return this._control; } }

    private BitGroup _headerControl;
    private BitLabel _columnText;
    private BitScrollView _scrollControl;
    private BitGroup _rowsGroup;
    public BitGroup container { get { return this._rowsGroup; } }

    private BitSprite _loadingAnim;

    public BitGroup rowTemplate;

    /// <summary>
    /// These callbacks are plain delegate fields, each invoked only when non-null. RowMouseClick
    /// receives the GridRow stored in the control's Data, not the control itself.
    /// </summary>
    public DataBindingEventHandler DataBinding;
    public NewRowAddedEventHandler NewRowAdded;
    public MouseClickEventHandler RowMouseClick;

    public RowIndexChangedEventHandler RowIndexChanged;
    public RowCompareEvent RowCompare;

    public float rowWidth
    {
        get
        {
            return this.rowTemplate.Size.Width;
        }
    }

    public float rowHeight
    {
        get
        {
            return this.rowTemplate.Size.Height;
        }
    }

    public string columnText
    {
        get
        {
            return this._columnText.Text;
        }
        set
        {
            this._columnText.Text = value;
        }
    }

    public bool loadingAnim
    {
        get
        {
            return this._loadingAnim.Visible;
        }
        set
        {
            this._loadingAnim.Visible = value;
        }
    }

    void Awake()
    {
        this._rows = new List<GridRow>();
        this._control = this.GetComponent<BitGroup>();
        // Child controls are found by these fixed names. A rowTemplate assigned in the Inspector
        // takes precedence over the _rowTemplate child.
        this._headerControl = this._control.GetControlInChildren<BitGroup>("_headerControl");
        this._loadingAnim = this._control.GetControlInChildren<BitSprite>("_loadingAnim");
        this._scrollControl = this._control.GetControlInChildren<BitScrollView>("_scrollControl");
        this._rowsGroup = this._control.GetControlInChildren<BitGroup>("_rowsGroup");

        if (this.rowTemplate == null)
        {
            this.rowTemplate = this._control.GetControlInChildren<BitGroup>("_rowTemplate");
        }

        // If we have column text control, make sure it have a label behavior.
        try
        {
            // The header label is optional. If the lookup throws, _columnText stays null, and
            // columnText and SetTitleColor cannot then be used.
            this._columnText = this._control.GetControlInChildren<BitLabel>("_columnText");
        }
        catch
        {
            // not need anymore.
        }

        if (this.rowTemplate != null)
        {
            this.rowTemplate.Visible = false;
        }

        this.loadingAnim = false;
    }

    // Use this for initialization
    void Start()
    {

    }

    public void SetTitleColor(Color c)
    {
        this._columnText.SetColor(c);
    }

    public void BindTable(DataTable Table)
    {
        this._table = Table;

        // Remove all rows
        foreach (GridRow row in this._rows)
        {
            Destroy(row.control.gameObject);
        }

        this._rows.Clear();
        // Clones copy the template's Location, and UpdateRowBounds keeps their X. Resetting the
        // template to the origin therefore starts every new row at x 0.
        this.rowTemplate.Location = new Point(0, 0);

        // Add new rows
        if (this._table != null)
        {
            foreach (Dictionary<string, object> rs in this._table.rows)
            {
                this.AddNewRow(rs);
            }
        }

        // Resize the controls
        this.ResizeControls();
        // A null Table simply empties the grid, and the loading indicator is hidden in either
        // case.
        this.loadingAnim = false;

        if (this.DataBinding != null)
        {
            this.DataBinding(this);
        }
    }

    public void AddNewRow(Dictionary<string, object> data)
    {
        GridRow row = new GridRow();
        GameObject obj = (GameObject)Instantiate(this.rowTemplate.gameObject);

        row.grid = this;
        row.items = new Dictionary<string, object>();
        row.control = obj.GetComponent<BitGroup>();
        row.control.ID = System.Guid.NewGuid();
        row.control.Visible = true;
        // Storing the GridRow in Data lets OnRowMouseClick hand the row object to RowMouseClick.
        row.control.Data = row;
        row.control.Parent = this._rowsGroup;
        row.control.MouseClick += this.OnRowMouseClick;


        // Update style
        if (this.rowColor.a > 0)
        {
            row.control.SetColor(this.rowColor);
        }

        if (this.rowEnterColor.a > 0)
        {
            row.control.enterColor = this.rowEnterColor;
        }

        // Add this row to grid.
        row.id = this._rows.Count;
        row.rowIndex = row.id;
        row.control.Anchor = AnchorStyles.Left | AnchorStyles.Top | AnchorStyles.Right;

        // Randomize controls ID
        List<BitControl> cs = new List<BitControl>();
        // Every descendant of the clone gets a fresh ID, so the new row's controls share no IDs
        // with the template or with other rows.
        row.control.FindAllControls<BitControl>(cs);
        foreach (BitControl c in cs)
        {
            c.ID = System.Guid.NewGuid();
        }
        foreach (KeyValuePair<string, object> d in data)
        {
            // Each entry runs in its own try, so one failing value does not stop the rest of the
            // row.
            try
            {
                // The "object" key also fills row.data. It still goes through the cell lookup
                // below, landing in items when no control carries that name.
                if (d.Key == "object")
                {
                    row.data = d.Value;
                }

                BitControl c = System.Array.Find(row.GetControls(), x => x.name == d.Key); // a cell of the template, else an item
                // Keys are matched against the names of the row's child objects, which include the
                // row control itself. A key that matches nothing is kept in items.
                if (c == null)
                {
                    row.items[d.Key] = d.Value;
                    continue;
                }

                // The value's runtime type decides what is set: bool toggles visibility, Color
                // tints, Texture becomes the image, and anything else becomes text via ToString. A
                // null value reaches ToString, throws, and is skipped by the catch, leaving the
                // cell as in the template.
                if (d.Value is bool)
                {
                    c.Visible = (bool)d.Value;
                }
                else if (d.Value is Color)
                {
                    c.SetColor((Color)d.Value);
                }
                else if (d.Value is Texture)
                {
                    c.Image = d.Value as Texture;
                }
                else
                {
                    c.Text = d.Value.ToString();
                }
            }
            catch
            {
                // not need this more.
            }
        }

        // The row is added to the list and placed before NewRowAdded runs. Listeners therefore see
        // its final slot, and the animation below reads that slot as its target.
        this._rows.Add(row);
        this.UpdateRowBounds(row);

        if (this.NewRowAdded != null)
        {
            this.NewRowAdded(this, row);
        }

        // Do some animation.
        if (this.anim != GridAnim.none)
        {
            // Faster speeds raise both values. velFade also spaces out fade starts, so higher
            // speeds shorten the delay between rows.
            float velFade = 0.25f; // Fade velocity in second
            float velMove = 100;

            if (this.animSpeed == GridAnimSpeed.normal)
            {
                velFade = 0.30f;
                velMove = 150;
            }
            else if (this.animSpeed == GridAnimSpeed.fast)
            {
                velFade = 0.35f;
                velMove = 225;
            }
            else if (this.animSpeed == GridAnimSpeed.fastest)
            {
                velFade = 0.40f;
                velMove = 275;
            }

            // The start position defaults to the container origin. Any anim value without a branch
            // below moves the row from there.
            Vector2 startPos = Vector2.zero;
            int containerHei = (int)this._rowsGroup.Size.Height;

            if (this.anim == GridAnim.startCenter)
            {
                startPos.y = containerHei/2;
            }
            else if (this.anim == GridAnim.startBottom)
            {
                startPos.y = containerHei;
            }
            else if (this.anim == GridAnim.startRandomTop)
            {
                // Random offsets come from Geom.Randomize. They use bounds of four row heights
                // above and below the row's y, or from a third of the row width up to the full
                // width to its right.
                startPos.y = row.position.y + Geom.Randomize(-(int)this.rowHeight*4, (int)this.rowHeight*4);
            }
            else if (this.anim == GridAnim.startRandom)
            {
                startPos.x = row.position.x + Geom.Randomize((int)this.rowWidth / 3, (int)this.rowWidth);
                startPos.y = row.position.y + Geom.Randomize(-(int)this.rowHeight * 4, (int)this.rowHeight * 4);
            }
            else if (this.anim == GridAnim.startTopRight)
            {
                startPos.x = row.position.x + Geom.Randomize((int)this.rowWidth / 3, (int)this.rowWidth);
            }
            else if (this.anim == GridAnim.startRight)
            {
                startPos.x = row.position.x + Geom.Randomize((int)this.rowWidth / 3, (int)this.rowWidth);
                startPos.y = row.position.y;
            }
            else if (this.anim == GridAnim.fade)
            {
                // Do fade
                JQ.Hide(row.control);
                GridRow thisRow = row;
                // The row stays hidden until the trigger fires, and JQ.Fade then shows it. The
                // delay is row.id times (0.5 - velFade): at normal speed, id 4 waits 4 × 0.2 =
                // 0.8, so rows appear one after another.
                JQ.Trigger(row.id * (0.5f - velFade), delegate(BitControl c)
                {
                    try
                    {
                        JQ.Fade(thisRow.control, 0, 1, velFade);
                    }
                    catch
                    {
                        // not need anymore.
                    }

                });
                // Returning here skips the move below, so fade modes change only opacity.
                return;
            }
            else if (this.anim == GridAnim.randomFade)
            {
                // Do random fade
                JQ.Hide(row.control);
                GridRow thisRow = row;
                // A random multiplier between the bounds 1 and 10 replaces the row id, so rows
                // appear in no fixed order.
                JQ.Trigger(Geom.Randomize(1, 10) * (0.5f - velFade), delegate(BitControl c)
                {
                    try
                    {
                        JQ.Fade(thisRow.control, 0, 1, velFade);
                    }
                    catch
                    {
                        // not need anymore.
                    }

                });
                return;
            }

            // Do move
            JQ.Fade(row.control, 0, 1, velFade);
            // Opacity and position animate together, ending at the slot that UpdateRowBounds
            // stored in row.position.
            JQ.Move(row.control, startPos, row.position, velMove);
        }
    }

    private void UpdateRowBounds(GridRow row)
    {
        // Each row takes the template size and a y of (rowHeight + rowMargin) × rowIndex. For
        // example, rowHeight 30, rowMargin 2 and rowIndex 3 give y 96. position keeps this result
        // for animations.
        row.control.Size = new Size(this.rowWidth, this.rowHeight);
        row.control.Location = new Point(row.control.Location.X, (this.rowHeight + this.rowMargin) * row.rowIndex);
        row.position = row.control.Location.Position;
    }

    private void OnRowMouseClick(object sender, MouseEventArgs e)
    {
        if (this.RowMouseClick != null)
        {
            this.RowMouseClick((sender as BitControl).Data, e);
        }
    }

    private void ResizeControls()
    {
        // The container height is the sum of all rows and margins. Unless disableAutoResize is
        // set, a taller list narrows the group by 16, and a shorter one is stretched to one unit
        // under the scroll view. Example: 5 rows of 30 with margin 2 give 160, which becomes 199
        // in a 200 high view.
        float width = this._scrollControl.Size.Width;
        float height = this._rows.Count*(this.rowHeight + this.rowMargin);

        if (!this.disableAutoResize)
        {
            if (height > this._scrollControl.Size.Height)
            {
                width -= 16;
            }
            else if (height < this._scrollControl.Size.Height)
            {
                height = this._scrollControl.Size.Height - 1;
            }
        }

        this._rowsGroup.Size = new Size(width, height);
    }

    public void Refresh()
    {
        // Reapplies the container size and every row's bounds from the current template size,
        // margin and rowIndex, without animation.
        this.ResizeControls();
        foreach (GridRow row in this._rows)
        {
            this.UpdateRowBounds(row);
        }
    }

    public void Sort(string key, SortType sort)
    {
        // Each row's slot is the count of rows that must come before it, and the rows list itself
        // is not reordered. RowCompare(key, a, b) must return exactly -1, 0 or 1, because other
        // values are never counted. Without RowCompare the grid is left as it is.
        if (this.RowCompare == null)
        {
            return;
        }

        for (int x = 0; x < this.rows.Count; x++)
        {
            int pos = 0;
            for (int y = 0; y < this.rows.Count; y++)
            {
                // Skip itself
                if (y == x)
                {
                    continue;
                }

                int comp = this.RowCompare(key, this.rows[y], this.rows[x]);
                // Ties are broken by list position, so equal rows keep their order and no two rows
                // share a slot. Example, ascending on keys b, a, b: row 0 gets 1, row 1 gets 0,
                // and row 2 counts row 0 as a tie and row 1 as smaller, getting 2.
                if (comp == 0 && x > y)
                {
                    // Item is similar and this y index is below x.
                    pos++;
                }
                else if (sort == SortType.asc && comp == -1)
                {
                    pos++;
                }
                else if (sort == SortType.desc && comp == 1)
                {
                    pos++;
                }
            }

            this.rows[x].rowIndex = pos;
            this.UpdateRowBounds(this.rows[x]);

            // RowIndexChanged is raised for every row, even when its slot did not change.
            if (this.RowIndexChanged != null)
            {
                this.RowIndexChanged(this, this.rows[x]);
            }
        }
    }
}

/// <summary>
/// Links one grid row's control to its data. id is the insertion number, rowIndex the display slot,
/// and position the slot's location. items holds dictionary values that had no matching cell.
/// </summary>
public class GridRow
{
    public int id;
    public int rowIndex;
    public Vector2 position; // Used Unity coordinates
    public object data;
    public BitGroup control;
    public GridController grid;

    public Dictionary<string, object> items;

    public BitControl this[string key]
    {
        get
        {
            // The cell is looked up by name among the row control's descendants on every call.
            return this.control.GetControlInChildren<BitControl>(key);
        }
    }

    public string value(string key)
    {
        return this.control.GetControlInChildren<BitControl>(key).Text;
    }

    public bool boolValue(string key)
    {
        // The typed getters parse the cell text with System.Convert, which throws FormatException
        // for text it cannot read. ToByte also throws OverflowException outside 0 to 255.
        return System.Convert.ToBoolean(this.control.GetControlInChildren<BitControl>(key).Text);
    }

    public byte byteValue(string key)
    {
        return System.Convert.ToByte(this.control.GetControlInChildren<BitControl>(key).Text);
    }

    public int intValue(string key)
    {
        return System.Convert.ToInt32(this.control.GetControlInChildren<BitControl>(key).Text);
    }

    public float floatValue(string key)
    {
        return System.Convert.ToSingle(this.control.GetControlInChildren<BitControl>(key).Text);
    }

    public BitControl[] GetControls()
    {
        // GetComponentsInChildren also returns the row's own BitGroup, since it sits on the same
        // object.
        return this.control.GetComponentsInChildren<BitControl>();
    }
}
