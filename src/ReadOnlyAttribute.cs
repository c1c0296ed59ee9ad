using System;

/// <summary>
/// Marks a field the inspector shows but does not let anyone edit, with an optional caption and
/// description.
/// </summary>
[AttributeUsage(AttributeTargets.Field | AttributeTargets.Property, AllowMultiple = false)]
public class ReadOnlyAttribute : Attribute
{
    public readonly string Title;
    public readonly string Description;

    public ReadOnlyAttribute()
    {
    }

    public ReadOnlyAttribute(string title)
    {
        Title = title;
    }

    public ReadOnlyAttribute(string title, string description)
    {
        Title = title;
        Description = description;
    }
}
