/*
 * Edits one property of an object, through reflection, as a text field. BindProperty reads the
 * current value, sets the allowed characters and maximum length from the property's type, and
 * shows the value. TryCommit parses the text back to the setter's parameter type and calls the
 * setter. If that fails, the field is marked invalid, drawn over in red, and the parent
 * PropertyPanel reloads its values. Deactivate binds again, so text that was never committed is
 * replaced by the property's current value.
 */
using System;
using System.Globalization;
using System.Reflection;
using StringUtility = RetroRatRace.Utility.StringUtility;

internal class BarBase : TextField, IBinding
{
    #region Fields

    private object attachObject;
    private PropertyInfo attachProperty;
    /// <summary>
    /// False after a commit whose text did not parse or whose setter threw; BindProperty sets it
    /// back to true.
    /// </summary>
    private bool isValid = true;

    #endregion

    #region Constructors

    public BarBase
        (float x, float y, float width, float height) : base(x, y, width, height)
    {
    }

    #endregion

    #region Methods

    /// <summary>
    /// Only int, float, bool and string getters are handled; any other return type throws before
    /// the content changes.
    /// </summary>
    public void BindProperty(object target, PropertyInfo property)
    {
        attachObject = target;
        attachProperty = property;

        //Get the initial value of the field, just to help set up the item[s].
        MethodInfo getter = attachProperty.GetGetMethod();
        object value = getter.Invoke(target, null);
        if (getter.ReturnType == typeof(int))
        {
            CharacterSet = "0123456789";
            MaxLength = 11;
        }
        else if (getter.ReturnType == typeof(float))
        {
            CharacterSet = "0123456789.";
            MaxLength = 32;
        }
        else if (getter.ReturnType == typeof(bool))
        {
            CharacterSet = "01";
            MaxLength = 1;
            // A bool is shown as string-table text, one entry for true and one for false.
            if ((bool)value)
            {
                value = StringUtility.Translate("[05035]");
            }
            else
            {
                value = StringUtility.Translate("[05012]");
            }
        }
        else if (getter.ReturnType == typeof(string))
        {
            CharacterSet = StringTable.Get(20673);
        }
        else
        {
            throw new EngineException(StringUtility.Translate("[05048]"));
        }

        // The invariant culture writes a float such as 2.5 with a point, which matches the allowed
        // characters and the invariant parse in SetBoundObjectValue.
        SetContent(Convert.ToString(value, CultureInfo.InvariantCulture));
        isValid = true;
    }

    public override void DrawOverlay(Dialog dialog, Renderer2 renderer, float x, float y, float fade)
    {
        base.DrawOverlay(dialog, renderer, x, y, fade);

        //Draw invalid text?
        if (!isValid)
        {
            // The red copy of the content lies over the normal text and fades with the dialog's
            // progress.
            renderer.DrawTextLayout(0u, Height * 0.8f, x, y, Width, Height, ContentBuilder(),
                TextAlign.Center, TextStyle.Normal,
                new RgbaColor(255, 0, 0, 255).ScaleAlphaPercent(dialog.Progress),
                CaretVisible, null);
        }
    }

    /// <summary>
    /// Reading the property again discards typing that was never committed; an unbound field is
    /// left as it is.
    /// </summary>
    public override void Deactivate()
    {
        if (attachObject == null || attachProperty == null)
        {
            return;
        }
        BindProperty(attachObject, attachProperty);
    }

    public override bool TryCommit()
    {
        // After a failed commit the whole parent panel is reloaded, so Parent must be a
        // PropertyPanel or the cast throws.
        SetBoundObjectValue();
        if (!IsValid)
        {
            ((PropertyPanel)Parent).ReloadValues();
        }
        return IsValid;
    }
    #endregion

    #region Properties

    public object Target
    {
        get { return attachObject; }
    }

    public string PropertyName
    {
        get { return attachProperty.Name; }
    }

    public bool IsValid
    {
        get { return isValid; }
    }

    #endregion

    private void SetBoundObjectValue()
    {
        // The target type comes from the setter's only parameter, not from the getter.
        MethodInfo setter = attachProperty.GetSetMethod();
        ParameterInfo[] parameters = setter.GetParameters();
        Type type = parameters[0].ParameterType;
        // Starts invalid, so text that fails to parse leaves the property untouched and the field
        // flagged; only a setter call that returns normally clears the flag.
        isValid = false;
        object[] objects = new object[] { null };

        if (type == typeof(int))
        {
            int result;
            if (Int32.TryParse(Content, out result))
            {
                objects[0] = result;
                SetValueSafely(setter, objects);
            }
        }
        else if (type == typeof(float))
        {
            float result;
            if (Single.TryParse(Content, NumberStyles.Float, CultureInfo.InvariantCulture, out result))
            {
                objects[0] = result;
                SetValueSafely(setter, objects);
            }
        }
        else if (type == typeof(bool))
        {
            int result;
            if (Int32.TryParse(Content, out result))
            {
                // Any non-zero integer means true: "0" gives false, and "1" or "7" give true.
                if (result == 0)
                {
                    objects[0] = false;
                }
                else
                {
                    objects[0] = true;
                }
                SetValueSafely(setter, objects);
            }
        }
        else if (type == typeof(string))
        {
            objects[0] = Content;
            SetValueSafely(setter, objects);
        }
        else
        {
            throw new EngineException(StringUtility.Translate("[05079]"));
        }
    }

    private void SetValueSafely(MethodInfo setter, object[] objects)
    {
        // Any exception from the setter, such as ColorTintZone rejecting a non-positive alpha, is
        // swallowed and leaves isValid false.
        try
        {
            setter.Invoke(attachObject, objects);
            isValid = true;
        }
        catch (Exception)
        {
        }
    }
}
