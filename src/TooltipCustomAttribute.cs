using System;

/// <summary>
/// Inspector caption of a field: a title, a description and, for a field holding an enum value
/// kept as a number or text, the enum it takes its values from.
/// </summary>
[AttributeUsage(AttributeTargets.Field | AttributeTargets.Property, AllowMultiple = false)]
public class TooltipCustomAttribute : Attribute
{
    public readonly string Title;
    public readonly string Description;
    public readonly Type EnumType;

    public TooltipCustomAttribute(string title, string description, Type enumType = null)
    {
        Title = title;
        Description = description;
        EnumType = enumType;
    }
}
