/*
 * Builds a keyboard-driven list menu from the game's UI primitives. UiMenu owns a fixed frame with
 * a title bar and a description panel, plus a list of UiMenuItem rows, each a rectangle with a
 * label. The caller sets the up and down keys, adds rows, passes key presses to ProcessKey, and
 * calls Draw every frame. Draw does nothing unless Visible is true. The selection is kept as a
 * counter whose remainder by the row count is the row index. With ten or more rows, only a ten-row
 * window is drawn.
 */
using System;
using System.Collections.Generic;
using GTA;
using System.Windows.Forms;
using System.Drawing;

public class UiMenu
{
    private const int MaxItemsOnScreen = 10;
    private UIContainer _mainMenu;
    private UIText _currentDescription;
    /// <summary>
    /// This is a counter, not an index: every use takes it modulo the row count to find the
    /// selected row.
    /// </summary>
    private int _activeItem = 1000;
    private bool _visible;
    /// <summary>
    /// _minItem and _maxItem bound the half-open range of row indices drawn when the list scrolls.
    /// ProcessKey moves both together, so the range stays ten rows wide.
    /// </summary>
    private int _maxItem = MaxItemsOnScreen;
    private int _minItem;
    private Keys _menuUp;
    private Keys _menuDown;

    private readonly List<UiMenuItem> _menuItems = new List<UiMenuItem>();

    public UiMenu(string title)
    {
        _mainMenu = new UIContainer(new Point(100, 50), new Size(700, 500), Color.FromArgb(0, 0, 0, 0));
		_mainMenu.Items.Add(new UIRectangle(new Point(0, 0), new Size(1100, 90), Color.DodgerBlue));
        _mainMenu.Items.Add(new UIText(title, new Point(540,16), 1.4f, Color.WhiteSmoke, GTA.Font.HouseScript, true));
		_mainMenu.Items.Add(new UIRectangle(new Point(0, 540), new Size(1100, 100), Color.FromArgb(200, 0,0,0)));
		_mainMenu.Items.Add(new UIText("Description", new Point(6, 540), 1.2f, Color.WhiteSmoke, GTA.Font.HouseScript, false));
		_mainMenu.Items.Add(_currentDescription = new UIText("Use Numpad 8 and Numpad\n2 to navigate the menu,\nand Numpad 5 to select a\njob.", new Point(6, 580), 0.6f, Color.WhiteSmoke, GTA.Font.HouseScript, false));
    }

    public void AddItem(string name, string description)
    {
        // Each new row is placed 45 units below the one before it.
        _menuItems.Add(new UiMenuItem(name, _menuItems.Count*45, description));
        // The highlight goes back to the first item, so no earlier row stays highlighted.
        _menuItems.ForEach(m => m.Selected = false);
        // Rounds 1000 down to a multiple of the count so the index becomes 0. With 3 rows, 1000 %
        // 3 = 1, giving 999, and 999 % 3 = 0.
        _activeItem = 1000 - (1000%_menuItems.Count);
		_minItem = 0;
        _maxItem = MaxItemsOnScreen;
    }

    public void Clear()
    {
        // Only the rows are removed; the counter and the window are reset by the next AddItem.
        _menuItems.Clear();
    }

    public void Draw()
    {
        if (!_visible) return;

        // An empty menu has no row to highlight; CurrentSelection divides by the item count, so
        // it throws DivideByZeroException there.
        if (_menuItems.Count > 0)
        {
            _menuItems[_activeItem%_menuItems.Count].Selected = true;
            _currentDescription.Caption = _menuItems[_activeItem%_menuItems.Count].Description;
        }

        _mainMenu.Draw();

        // Below ten rows, every row is drawn at the slot it was given when it was added.
        if (_menuItems.Count < MaxItemsOnScreen)
        {
            foreach (var m in _menuItems)
            {
                m.Draw();
            }
        }
        else
        {
            // p counts screen slots, so the row at _minItem moves to the top slot and each later
            // row sits 45 units lower.
            var p = 0;
            for (var i = _minItem; i < _maxItem; i++)
            {
                var m = _menuItems[i];
				m.Position(p * 45);
				m.Draw();
                p++;
            }
        }
    }

    public void ProcessKey(Keys key)
    {
        if (_menuItems.Count == 0) return;

        if (key == _menuUp)
        {
            // Nothing happens on the first row, so the selection does not wrap to the bottom.
            if (_activeItem != 0 && _activeItem % _menuItems.Count != 0)
            {
                // When the selection is already at the top of the window, the window moves up one
                // row too, which keeps the selection visible.
                if (_activeItem%_menuItems.Count <= _minItem)//if it's at the top of the screen
                {
                    _minItem--;
                    _maxItem--;
                    _menuItems[_activeItem%_menuItems.Count].Selected = false;
                    _activeItem--;
                    _menuItems[_activeItem%_menuItems.Count].Selected = true;
                    _currentDescription.Caption = _menuItems[_activeItem%_menuItems.Count].Description;
                }
                else
                {
                    _menuItems[_activeItem%_menuItems.Count].Selected = false;
                    _activeItem--;
                    _menuItems[_activeItem%_menuItems.Count].Selected = true;
                    _currentDescription.Caption = _menuItems[_activeItem%_menuItems.Count].Description;
                }
            }

        }
        else if (key == _menuDown)
        {
            // The last row is a stop in the same way. The first test checks the raw counter, the
            // second checks the index.
            if (_activeItem != _menuItems.Count-1 && _activeItem % _menuItems.Count != _menuItems.Count-1)
            {
                // Example with 12 rows and a window of 0 to 10: moving down from index 9 shifts
                // the window to 1 to 11, so index 10 shows in the bottom slot.
                if (_activeItem%_menuItems.Count >= _maxItem - 1)//if it's at the bottom of the screen
                {
                    _minItem++;
                    _maxItem++;
                    _menuItems[_activeItem%_menuItems.Count].Selected = false;
                    _activeItem++;
                    _menuItems[_activeItem%_menuItems.Count].Selected = true;
                    _currentDescription.Caption = _menuItems[_activeItem%_menuItems.Count].Description;
                }
                else
                {
                    _menuItems[_activeItem%_menuItems.Count].Selected = false;
                    _activeItem++;
                    _menuItems[_activeItem%_menuItems.Count].Selected = true;
                    _currentDescription.Caption = _menuItems[_activeItem%_menuItems.Count].Description;                    
                }
            }
        }
    }

    public Keys SetMenuUp
    {
        set { _menuUp = value; }
    }

    public Keys SetMenuDown
    {
        set { _menuDown = value; }
    }

    public bool Visible
    {
        get { return _visible; }
        set { _visible = value; }
    }

    public int CurrentSelection { get { return (_activeItem%_menuItems.Count); } }

    public int Size { get { return _menuItems.Count; } }
}

internal class UiMenuItem
{
    private readonly UIRectangle _rectangle;
    private readonly UIText _text;
    private bool _selected;
    private string _description;

    /// <summary>
    /// y is the row's offset within the list. The label sits 10 units right of and below the
    /// rectangle's corner.
    /// </summary>
    public UiMenuItem(string text, int y, string description)
    {
        _rectangle = new UIRectangle(new Point(100, y + 140), new Size(1100, 45), Color.FromArgb(120, 0, 0, 0));
        _text = new UIText(text, new Point(110, y + 150), 0.5f, Color.WhiteSmoke, GTA.Font.ChaletLondon, false);
        _description = ParseDescription(description);
    }

    private static string ParseDescription(string description)
    {
        // Turns the two-character text backslash-n into a real line break, so a description can
        // span several lines.
        return description.Replace("\\n", "\n");
    }

    public bool Selected
    {
        get
        {
            return _selected;
        }
        set
        {
            _selected = value;
            // A selected row gets a translucent white bar with black text; an unselected row gets
            // a translucent black bar with white text.
            _rectangle.Color = value ? Color.FromArgb(120, 255, 255, 255) : Color.FromArgb(120, 0, 0, 0);
            _text.Color = value ? Color.Black : Color.WhiteSmoke;
        }
    }

    public void Position(int y)
    {
        // Uses the same offsets as the constructor, so rows moved here line up with rows placed
        // when they were created.
        _rectangle.Position = new Point(100, y + 140);
        _text.Position = new Point(110, y + 150);
    }

    public string Description
    {
        get { return _description; }
        set { _description = ParseDescription(value); }
    }

    public void Draw()
    {
        _rectangle.Draw();
        _text.Draw();
    }
	
}
