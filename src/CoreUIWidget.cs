/*
 * Keeps a static registry of live widgets and two global display levels, one for Information
 * widgets and one for Control widgets. A widget registers in Start and, if controlledGlobally,
 * takes the current level for its type. Setting either static property pushes the new level to
 * every registered, globally controlled widget of that type. Each change of type, show type,
 * display type or hidden recomputes the base hidden state in UpdateDisplay. There an explicit hide
 * wins, and otherwise the show type decides which display levels keep the widget visible.
 */
using System.Collections.Generic;
using UnityEngine;

public class CoreUIWidget : CoreUIObject
{

    [SerializeField]
    private CoreUIWidgetType _widgetType = CoreUIWidgetType.Information;
    [SerializeField]
    private CoreUIWidgetDisplayType _displayType;
    [SerializeField]
    private CoreUIWidgetShowType _showType = CoreUIWidgetShowType.Always;
    [SerializeField]
    private bool shouldBeHidden;
    public bool controlledGlobally = true;

    /// <summary>
    /// Both static levels default to the first enum value, Full, until they are set.
    /// </summary>
    private static CoreUIWidgetDisplayType _informationDisplayType;
    private static CoreUIWidgetDisplayType _controlDisplayType;
    private static List<CoreUIWidget> allWidgets = new List<CoreUIWidget>();

    private static void AddWidget(CoreUIWidget widget)
    {
        // Prevents a duplicate registry entry if AddWidget runs twice for the same widget.
        if (!allWidgets.Contains(widget))
        {
            allWidgets.Add(widget);
        }

        if (widget.controlledGlobally)
        {
            // Unknown widgets keep their serialized display type.
            switch (widget._widgetType)
            {
                case CoreUIWidgetType.Control:
                    widget.displayType = _controlDisplayType;
                    break;
                case CoreUIWidgetType.Information:
                    widget.displayType = _informationDisplayType;
                    break;
            }
        }
    }

    public static CoreUIWidgetDisplayType informationDisplayType
    {
        get
        {
            return _informationDisplayType;
        }
        set
        {
            _informationDisplayType = value;
            // Only widgets already registered are updated; a widget that has not yet run Start
            // picks the value up in AddWidget.
            foreach (CoreUIWidget widget in allWidgets)
            {
                if (widget.controlledGlobally && widget._widgetType == CoreUIWidgetType.Information)
                {
                    widget.displayType = value;
                }
            }
        }
    }

    public static CoreUIWidgetDisplayType controlDisplayType
    {
        get
        {
            return _controlDisplayType;
        }
        set
        {
            _controlDisplayType = value;
            foreach (CoreUIWidget widget in allWidgets)
            {
                if (widget.controlledGlobally && widget._widgetType == CoreUIWidgetType.Control)
                {
                    widget.displayType = value;
                }
            }
        }
    }

    public CoreUIWidgetType widgetType
    {
        get
        {
            return _widgetType;
        }
        set
        {
            _widgetType = value;
            // Only recomputes visibility; the global level for the new type is not applied here.
            UpdateDisplay();
        }
    }

    public CoreUIWidgetShowType showType
    {
        get
        {
            return _showType;
        }
        set
        {
            _showType = value;
            UpdateDisplay();
        }
    }

    public CoreUIWidgetDisplayType displayType
    {
        get
        {
            return _displayType;
        }
        set
        {
            _displayType = value;
            UpdateDisplay();
        }
    }

    /// <summary>
    /// The getter returns the widget's own hide request, not the base state that UpdateDisplay
    /// writes.
    /// </summary>
    public override bool hidden
    {
        get
        {
            return shouldBeHidden;
        }
        set
        {
            shouldBeHidden = value;
            UpdateDisplay();
        }
    }

    protected override void Start()
    {
        base.Start();
        AddWidget(this);
    }

    protected override void OnDestroy()
    {
        // Removed before base cleanup so the static setters no longer reach this widget.
        allWidgets.Remove(this);
        base.OnDestroy();
    }

    private void UpdateDisplay()
    {
        if (shouldBeHidden)
        {
            base.hidden = true;
        }
        else
        {
            // Example: MediumAndFull with displayType Minimal hides the widget and with Medium
            // shows it; Always hides only at Hidden.
            switch (showType)
            {
                case CoreUIWidgetShowType.OnlyFull:
                    base.hidden = !(displayType == CoreUIWidgetDisplayType.Full);
                    break;
                case CoreUIWidgetShowType.MediumAndFull:
                    base.hidden = !(displayType == CoreUIWidgetDisplayType.Full || displayType == CoreUIWidgetDisplayType.Medium);
                    break;
                default:
                    base.hidden = displayType == CoreUIWidgetDisplayType.Hidden;
                    break;
            }
        }
    }
}
