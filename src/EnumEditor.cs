/*
 * Binds an enum selector to a property of another object through reflection. It reads the starting
 * value when binding and writes the selection back each time the control is activated.
 * BindProperty must run before Activate, and the property needs public get and set accessors.
 */
using System;
using System.Reflection;
using StringUtility = RetroRatRace.Utility.StringUtility;

internal class EnumEditor : EnumSelector, IBinding
{
    #region Fields

    private object attachObject;
    private PropertyInfo attachProperty;

    #endregion

    #region Constructors

    public EnumEditor(
        float x, float y, float width, float height) : base(x, y, width, height)
    {
    }

    #endregion

    #region Methods

    public void BindProperty(object target, PropertyInfo property)
    {
        attachObject = target;
        attachProperty = property;

        //Get the initial value of the field, just to help set up the item[s].
        MethodInfo getter = attachProperty.GetGetMethod();
        object value = getter.Invoke(target, null);
        // A null or non-enum value fails this test and throws before Value is assigned.
        if (!(value is Enum))
        {
            throw new EngineException(StringUtility.Translate("[05048]"));
        }
        Value = (Enum)value;
    }

    public override void Activate()
    {
        base.Activate();
        SetBoundObjectValue();
    }

    private void SetBoundObjectValue()
    {
        MethodInfo setter = attachProperty.GetSetMethod();
        ParameterInfo[] parameters = setter.GetParameters();
        Type type = parameters[0].ParameterType;
        object[] objects = new object[] { null };

        // The setter's parameter type must be exactly the runtime type of the current value.
        // Anything else, such as a different enum type, throws rather than converting.
        if (type == Value.GetType())
        {
            objects[0] = Value;
            setter.Invoke(attachObject, objects);
        }
        else
        {
            throw new EngineException(StringUtility.Translate("[05079]"));
        }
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
        get { return true; }
    }

    #endregion
}
