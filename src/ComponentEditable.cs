using System;

/// <summary>
/// Marks a PlaneComponent field as one the player may edit.
/// </summary>
[AttributeUsage(AttributeTargets.Field)]
public class ComponentEditable : Attribute {
}
