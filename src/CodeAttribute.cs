using System;
using System.Reflection;

/// <summary>
/// Attribute class for helping values give pretty names to
/// HUD elements used in the editors.
/// </summary>
[AttributeUsage(AttributeTargets.Field, AllowMultiple = false)]
class CodeAttribute : Attribute
{
    public CodeAttribute(uint textId) { this.textId = textId;}

    /// <summary>
    /// Static retriever of the string ID attached to a value.
    /// </summary>
    /// <param name="value">The value in question.</param>
    /// <returns>A sentinel ID if the attribute is not found.</returns>
    public static uint GetTextId(object value)
    {
        if (value != null)
        {
            MemberInfo[] memberInfo = value.GetType().GetMember(value.ToString());
            if (memberInfo != null && memberInfo.Length > 0)
            {
                CodeAttribute attribute = Attribute.GetCustomAttribute(memberInfo[0], typeof(CodeAttribute)) as CodeAttribute;
                if (attribute != null) { return attribute.textId; }
            }
        }

        return StringRegistry.DefaultKey;
    }

    private uint textId;
}
