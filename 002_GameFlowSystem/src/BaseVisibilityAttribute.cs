using System;

/// <summary>
/// Shows the marked field in the inspector only when the named condition holds.
/// </summary>
[AttributeUsage(AttributeTargets.Field)]
public class BaseVisibilityAttribute : Attribute
{
    public string condition;
    public int variablesDepth;
}
