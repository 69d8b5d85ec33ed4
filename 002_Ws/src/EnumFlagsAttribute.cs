using System;
using UnityEngine;

/// <summary>
/// Show enums as a dropdown for multiple values
/// </summary>
[AttributeUsage(AttributeTargets.Field | AttributeTargets.Property, Inherited = true)]
public sealed class EnumFlagsAttribute : PropertyAttribute
{
}
