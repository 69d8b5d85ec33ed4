using System;
using UnityEngine;

/// <summary>
/// Show enums as a dropdown for multiple values
/// </summary>
[AttributeUsage(AttributeTargets.Field | AttributeTargets.Property | AttributeTargets.Enum, Inherited = true)]
public sealed class EnumFlagsAttribute : PropertyAttribute
{
}
