using System;

/// <summary>
/// Marks a field as part of the model's saved state.
/// </summary>
[AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
public class ModelPropertyAttribute : Attribute
{
}
